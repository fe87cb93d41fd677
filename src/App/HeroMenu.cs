/*
 * Holds the selected hero between Show and Hide, and shows the unit info panel with it.
 * HudInteractivity calls Show on a hero tap, Teleport on a path tap and Hide on other taps.
 */
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.Events;

namespace App
{
    // The selected hero: its info shows until it is sent somewhere or the player taps elsewhere
    public class HeroMenu : MonoBehaviour
    {
        [ReadOnly]
        public Hero hero;

        [Header("Events")]
        public UnityEvent onShow = new UnityEvent();
        public UnityEvent onTeleport = new UnityEvent();

        [Inject(true)]
        Hud hud;
        [Inject(true)]
        Gameplay gameplay;

        void Start()
        {
            Injector.Inject(this);
        }

        public void Show(Hero hero)
        {
            this.hero = hero;
            hud.unitInfo.Show(hero.transform);
            onShow.Invoke();
        }

        public void Hide()
        {
            // With no hero, the unit info panel is left as it is.
            if (hero == null)
            {
                return;
            }

            hero = null;
            hud.unitInfo.Hide();
        }

        public void Teleport(Vector3 to)
        {
            if (hero == null)
            {
                return;
            }

            // onTeleport fires only when gameplay accepts the move, but Hide runs either way.
            if (gameplay.TeleportHero(hero, to))
            {
                onTeleport.Invoke();
            }
            Hide();
        }
    }
}
