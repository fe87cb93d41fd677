using Lean;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;

namespace App
{
    /// <summary>
    /// The player's taps on the level: a foundation opens the tower menu, a hero opens the hero
    /// menu, a resource is picked up, a path takes the selected hero there, anything else closes the
    /// menus. Tutorials switch it off.
    /// </summary>
    public class HudInteractivity : MonoBehaviour
    {
        public TowerMenu towerMenu;
        [ReadOnly]
        public bool interactive = true;

        [Inject(true)]
        Hud hud;
        [Inject(true)]
        Gameplay gameplay;

        void Start()
        {
            Injector.Inject(this);
        }

        void OnEnable()
        {
            LeanTouch.OnFingerTap += OnFingerTap;
        }

        void OnDisable()
        {
            LeanTouch.OnFingerTap -= OnFingerTap;
        }

        public void Enable(bool enabled)
        {
            interactive = enabled;
        }

        public void TouchFoundation(TowerFoundation foundation)
        {
            if (!interactive)
            {
                return;
            }

            hud.heroMenu.Hide();
            towerMenu.Show(foundation);
        }

        // touched: the hero or one of its parts
        public void TouchHero(Transform touched)
        {
            var hero = touched.GetComponentInParent<Hero>();
            if (hero == null)
            {
                return;
            }

            hud.circleMenu.Hide();
            hud.heroMenu.Show(hero);
        }

        // Foundations take their taps themselves (TowerFoundation.OnPointerClick)
        void OnFingerTap(LeanFinger finger)
        {
            if (!interactive || finger.IsOverGui || gameplay == null || gameplay.gameCamera == null)
            {
                return;
            }

            RaycastHit hit;
            if (Physics.Raycast(gameplay.gameCamera.cam.ScreenPointToRay(finger.ScreenPosition), out hit))
            {
                var pickup = hit.collider.GetComponentInParent<ResourcePickup>();
                if (pickup != null)
                {
                    gameplay.PickupResource(pickup);
                    return;
                }

                if (hit.collider.GetComponentInParent<Hero>() != null)
                {
                    TouchHero(hit.transform);
                    return;
                }

                if (hit.collider.GetComponentInParent<TowerFoundation>() != null)
                {
                    return;
                }

                if (hud.heroMenu.hero != null && gameplay.paths.Contains(hit.collider as MeshCollider))
                {
                    hud.heroMenu.Teleport(hit.point);
                    return;
                }
            }

            hud.circleMenu.Hide();
            hud.heroMenu.Hide();
            hud.unitInfo.Hide();
        }
    }
}
