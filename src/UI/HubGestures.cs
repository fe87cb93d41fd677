/*
 * Turns horizontal finger swipes from LeanTouch into next or previous page moves on the snapper.
 * Swipes are ignored while the component is disabled, while the snapper is moving, or while the
 * scroll controller is in vertical mode; Hub disables this component to block swipes.
 */
using UnityEngine;
using Lean;
using LorvaTor.UI;

namespace UI
{
    public class HubGestures : MonoBehaviour
    {
        public ScrollRectSnap snap;
        public UnityEngine.UI.ScrollRect scrollRect;
        public LorvaTor.UI.ScrollController scrollControl;

        private void Start()
        {
            LeanTouch.OnFingerSwipe += OnSwipe;
        }

        private void OnDestroy()
        {
            LeanTouch.OnFingerSwipe -= OnSwipe;
        }

        private void OnSwipe(LeanFinger touch)
        {
            // Ignore swipe from other fingers
            if (touch.Index >= 1)
                return;

            if (!enabled)
                return;

            // Ignore if snap is currently scrolling
            if (snap.direction.x != 0)
                return;

            // Ignore of vertical scroll (=vertical gesture handling)
            if (scrollControl.IsVertical())
                return;

            // Too vertical
            if (Mathf.Abs(touch.SwipeDelta.y) > 100f
              || (Mathf.Abs(touch.SwipeDelta.y) > 40f && Mathf.Abs(touch.SwipeDelta.x) < 15f))
                return;

            // A leftward swipe (negative x) advances to the next page.
            if (touch.SwipeDelta.x < 0)
                snap.Next();
            else
                snap.Previous();
        }
    }
}
