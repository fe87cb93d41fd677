/*
 * Teaches the first hero move on the first hero in play. Enter disables HUD interaction, the speed
 * control, the first wave indicator and every foundation. The steps spotlight the hero, point an
 * arrow at it and wait for the hero menu to open, then point at a move destination and wait for a
 * teleport. Exit re-enables the indicator and foundations, with null checks in case Enter never
 * set them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;
using LorvaTor;
using Ease = LorvaTor.Easing.Ease;

namespace App
{
    public class HeroTutorial : BaseGameTutorial
    {
        WaveIndicator indicator;
        Hero hero;

        public override void Enter()
        {
            // Indexes the first hero directly, so at least one hero must be in play.
            hero = gameplay.heroes[0];
            hud.interactivity.Enable(false);
            hud.speed.SetEnabled(false);
            indicator = hud.waveIndicators.indicators[0];
            indicator.enabled = false;
            foreach (var foundation in gameplay.foundations)
            {
                foundation.enabled = false;
            }
            base.Enter();
            EnterComplete();
        }

        void Step_hero_intro_1()
        {
            SetWorldFocus(hero.transform);
            scene.SpotlightOn(hero.transform);
        }

        void Step_hero_move_1()
        {
            gameplay.gameCamera.CenterOn(hero.transform, 0.7f);
            scene.arrow.Show(hero.transform, new Vector3(333.03f, 8.75f, 11), new Vector3(0f, 1.0f, -2f));
            // Interaction comes back only here, so the player can open the hero menu the arrow
            // points at.
            hud.interactivity.Enable(true);
            hud.heroMenu.onShow.AddListener(OnShowHero);
        }

        void OnShowHero()
        {
            // Removes itself on the first show, so Next fires only once even if the menu opens
            // again.
            hud.heroMenu.onShow.RemoveListener(OnShowHero);
            Next();
        }

        void Step_hero_move_2()
        {
            SetWorldFocus(null);
            hud.heroMenu.onTeleport.AddListener(OnTeleportHero);
            gameplay.gameCamera.ZoomTo(0, 1, Ease.SineInOut);
            // The training level uses the first move target, and any other level uses the second.
            Transform arrowTarget = (gameplay.currentLevel == context.trainingLevel) ?
                scene.heroMoveLevel1 :
                scene.heroMoveLevel2;
            scene.arrow.Show(arrowTarget, new Vector3(333.03f, 8.75f, 11), new Vector3(0, 1.0f, -2f));
        }

        void OnTeleportHero()
        {
            // The speed control stays off until the hero has actually teleported.
            hud.speed.SetEnabled(true);
            Complete(false);
            scene.arrow.Hide();
            // Unsubscribes so later teleports do not call Complete and Next again.
            hud.heroMenu.onTeleport.RemoveListener(OnTeleportHero);
            Next();
        }

        public override void Exit()
        {
            base.Exit();

            // Null checks let Exit run safely when Enter never ran or gameplay was not injected.
            if (indicator != null)
            {
                indicator.enabled = true;
            }
            if (gameplay != null)
            {
                foreach (var foundation in gameplay.foundations)
                {
                    foundation.enabled = true;
                }
            }

            completeExitIn = 2f;
        }
    }
}
