/*
 * Base for in-game tutorials: it receives gameplay, loadout, workshop, HUD and the tutorial
 * launcher through injection and shares camera and spotlight focus helpers. SetWorldFocus records
 * the focused transform, centres the camera and turns the scene spotlight on, or clears both when
 * given null. The recorded focus lets a click on the dialog bubble re-centre the camera, and that
 * link exists only after Init has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;
using LorvaTor;
using static LorvaTor.Easing;
using LorvaTor.UI;
using LorvaTor.Injection;

namespace App
{
    public class BaseGameTutorial : TutorialState
    {
        [Inject(false)]
        public GameplayTutorials context;
        [Inject(false)]
        public Gameplay gameplay;
        [Inject(false)]
        public Loadout loadout;
        [Inject(false)]
        public Workshop workshop;
        [Inject(false)]
        public Hud hud;

        /// <summary>
        /// Last transform passed to SetWorldFocus, or null after focus was cleared; OnBubbleClick
        /// only re-centres while this is set.
        /// </summary>
        protected Transform currentWorldFocus;

        public override void Init(TutorialType type)
        {
            base.Init(type);
            dialog.OnBubbleClick.AddListener(OnBubbleClick);
        }

        /// <summary>
        /// Toggles the enabled flag of each foundation component in play.
        /// </summary>
        public void EnableFoundations(bool enabled)
        {
            foreach (var foundation in gameplay.foundations)
            {
                foundation.enabled = enabled;
            }
        }

        void OnBubbleClick()
        {
            if (currentWorldFocus != null)
            {
                gameplay.gameCamera.CenterOn(currentWorldFocus);
            }
        }

        /// <summary>
        /// Returns the spotlight tween so callers can chain on it; a null target hides the
        /// spotlight and forgets the focus, so later bubble clicks do nothing.
        /// </summary>
        protected Tweener SetWorldFocus(Transform target, Light sceneLight = null, float spotlightScale = 1)
        {
            if (target != null)
            {
                currentWorldFocus = target;
                gameplay.gameCamera.CenterOn(target);
                return scene.SpotlightOn(target, spotlightScale, sceneLight);
            }
            else
            {
                currentWorldFocus = null;
                return scene.HideSpotlight();
            }
        }

        /// <summary>
        /// Turns a world position into a spotlight target transform through the scene, then focuses
        /// it like the transform overload, dropping the returned tween.
        /// </summary>
        protected void SetWorldFocus(Vector3 position, Light sceneLight = null, float spotlightScale = 1)
        {
            var t = scene.GetSpotTarget(position);
            SetWorldFocus(t, sceneLight, spotlightScale);
        }
    }
}
