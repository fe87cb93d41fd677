/*
 * Turns Unity pointer callbacks on a UI object into UnityEvents. It also records whether the
 * pointer is pressed on the object and whether it is over it. A release counts as a normal
 * pointer-up only when the press started here and the pointer is still inside; any other release
 * raises onPointerUpOutside. Two normal releases closer together than doubleTapTime also raise
 * onDoubleTap.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LorvaTor.UI
{
    /// <summary>
    /// Events listener for UI buttons
    /// </summary>
    public class PointerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [ReadOnly] public bool isDown;
        [ReadOnly] public bool pointerInside;
        [ReadOnly] public PointerEventData pointerEvent;
        [Tooltip("Maximum time in seconds for double tap to trigger")] public float doubleTapTime = 0.45f;
        [Header("Events")] public UnityEvent onClick = new UnityEvent();
        public UnityEvent onDoubleTap = new UnityEvent();
        public UnityEvent onPointerDown = new UnityEvent();
        public UnityEvent onPointerUp = new UnityEvent();
        public UnityEvent onPointerUpOutside = new UnityEvent();
        public UnityEvent onPointerEnter = new UnityEvent();
        public UnityEvent onPointerExit = new UnityEvent();
        private float lastTapTime;
        /// <summary>
        /// Returns the listener already on the target's GameObject or adds a new one, so repeated
        /// calls share a single component.
        /// </summary>
        public static PointerListener CheckIn(Graphic target)
        {
            PointerListener listener = target.GetComponent<PointerListener>();
            if (listener == null)
            {
                listener = target.gameObject.AddComponent<PointerListener>();
            }
            return listener;
        }

        private void Awake()
        {
            this.enabled = true;
            isDown = false;
        }

        public void OnPointerUpOutside()
        {
            isDown = false;
            this.onPointerUpOutside.Invoke();
        }

        public void OnDoubleTap()
        {
            this.onDoubleTap.Invoke();
        }

        public void OnPointerClick(PointerEventData e)
        {
            if (!this.enabled)
            {
                return;
            }
            this.pointerEvent = e;
            this.onClick.Invoke();
        }

        public void OnPointerDown(PointerEventData e)
        {
            if (!this.enabled)
            {
                return;
            }
            this.pointerEvent = e;
            this.isDown = true;
            this.onPointerDown.Invoke();
        }

        public void OnPointerUp(PointerEventData e)
        {
            if (!this.enabled)
            {
                return;
            }
            this.pointerEvent = e;
            // A release with no press here, or after the pointer has left, goes to
            // OnPointerUpOutside, which clears isDown. In that case neither tap timing nor
            // onPointerUp runs.
            if (!this.isDown || !this.pointerInside)
            {
                this.OnPointerUpOutside();
                return;
            }
            // Timing uses Time.fixedTime. With 0.45, a tap at 10.0 is stored and a tap at 10.3
            // (gap 0.3) fires onDoubleTap. lastTapTime then becomes -0.45, so a third tap cannot
            // pair with the second. A value of zero or less turns double tap off.
            if (doubleTapTime > 0)
            {
                if ((Time.fixedTime - lastTapTime) < doubleTapTime)
                {
                    this.OnDoubleTap();
                    lastTapTime = -doubleTapTime;
                }
                else
                {
                    lastTapTime = Time.fixedTime;
                }
            }
            this.onPointerUp.Invoke();
            this.isDown = false;
        }

        public void OnPointerEnter(PointerEventData e)
        {
            // pointerInside is set before the enabled check, so it stays current even while the
            // component is disabled.
            this.pointerInside = true;
            if (!this.enabled)
            {
                return;
            }
            this.onPointerEnter.Invoke();
        }

        public void OnPointerExit(PointerEventData e)
        {
            this.pointerInside = false;
            if (!this.enabled)
            {
                return;
            }
            this.onPointerExit.Invoke();
        }
    } 

}
