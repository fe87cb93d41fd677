/*
 * Runs a short tutorial that spotlights a hero whose workshop bonus has reached the trigger level.
 * Enter turns off HUD interaction, the speed control and the first wave indicator. The first step
 * picks the hero and focuses the camera and spotlight on it, or exits when no hero qualifies. The
 * last step completes the tutorial, and Exit restores the HUD and indicator and re-enables every
 * foundation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;
using LorvaTor;
using static LorvaTor.Easing;

namespace App
{
    public class AuraTutorial : BaseGameTutorial
    {
        /// <summary>
        /// Compared against workshop bonus plus one, so with the value 3 a bonus of 2 qualifies;
        /// GameplayTutorials uses the same threshold to decide whether to launch this tutorial.
        /// </summary>
        public static int TRIGGERLEVEL = 3;

        WaveIndicator indicator;
        Hero hero;

        /// <summary>
        /// Walks the heroes in play in order and returns the first one that reaches the threshold,
        /// or null if none does; for example, bonuses 0, 1 and 2 select the third hero.
        /// </summary>
        public Hero GetHero()
        {
            foreach (var hero in gameplay.heroes)
            {
                if (workshop.GetBonus(hero.type) + 1 >= TRIGGERLEVEL)
                {
                    return hero;
                }
            }
            return null;
        }
        
        public override void Enter()
        {
            hud.interactivity.Enable(false);
            hud.speed.SetEnabled(false);
            indicator = hud.waveIndicators.indicators[0];
            indicator.enabled = false;
            indicator.gameObject.SetActive(false);
            base.Enter();
            EnterComplete();
        }

        void Step_hero_aura_1()
        {
            hero = GetHero();
            // GameplayTutorials checks loadout types while this checks heroes in play, so a miss
            // here ends the tutorial at once instead of focusing on nothing.
            if (hero == null)
            {
                Exit();
                return;
            }

            hud.interactivity.TouchHero(hero.transform.GetChild(0));
            SetWorldFocus(hero.transform);
            scene.SpotlightOn(hero.transform);
        }

        void Step_hero_aura_2()
        {
        }
        
        void Step_hero_aura_3()
        {
        }

        void Step_hero_aura_4()
        {
            Complete(false);
        }

        public override void Exit()
        {
            SetWorldFocus(null);
            scene.HideSpotlight();
            base.Exit();
            indicator.enabled = true;
            indicator.gameObject.SetActive(true);
            hud.interactivity.Enable(true);
            hud.speed.SetEnabled(true);

            foreach (var foundation in gameplay.foundations)
            {
                foundation.enabled = true;
            }

            // Set after base.Exit has run, as HeroTutorial also does.
            completeExitIn = 2f;
        }
    }
}
