/*
 * Attaches a tooltip to a UI element. The tooltip is either a prefab instance made on each Show or
 * one linked instance that is reused. Clicks arrive directly or through a PointerListener and call
 * Toggle, which routes to Show or Hide. Optional listeners hide the tooltip on pointer down or
 * drag start. A static current field lets a replacing area close the tooltip of the previous area.
 * A showTime above zero splits the time between showing and a delayed automatic hide.
 */
using LorvaTor;
using LorvaTor.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    public class TooltipArea : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
    {
        /// <summary>
        /// The last area that showed with replace on. Another replacing Show fast-hides it, and
        /// Hide clears it only when it still points to this area.
        /// </summary>
        public static TooltipArea current;

        [ReadOnly]
        public bool isVisible;


        [Header("Text")]
        public string description;

        public Tooltip.Direction direction;


        [Header("Components")]
        [Tooltip("Optional if tooltip instance is linked")]
        public Tooltip prefab;

        [Tooltip("Leave null and the tooltip will spawn in the same Transform as this object")]
        public RectTransform container;

        [Header("Optional")]
        [Tooltip("Optional if tooltip prefab is used")]
        public Tooltip tooltip;

        [Tooltip("Optional pointer listener")]
        public PointerListener pointerListener;

        /// <summary>
        /// Values at or below 0 leave the tooltip open until it is hidden explicitly.
        /// </summary>
        [Tooltip("Tooltip will automatically hide after a delay, -1 for manually hidden tooltips")]
        public float showTime = -1;

        [Tooltip("The Button that will hide the tooltip if clicked. Can be left null")]
        public PointerListener hidePointerListener;

        [Tooltip("The Object that will hide the tooltip if dragged. Can be left null")]
        public DragListener hideDragListener;

        [Tooltip("Will set the position of the tooltip?")]
        public bool setPosition = true;

        [Tooltip("Tooltip will replace other active tooltip")]
        public bool replace = true;

        public Vector2 anchorOffset = Vector2.zero;

        [Header("Events")]
        public TooltipAreaEvent onToggle = new TooltipAreaEvent();

        /// <summary>
        /// Cleared in Start when a tooltip instance is already linked. After that the same instance
        /// is reused and never destroyed.
        /// </summary>
        protected bool instanciate = true;
        protected Delay hideDelay;

        /// <summary>
        /// The fade-out length for an automatic hide, taken from showTime. At -1 the tooltip's
        /// default hide time is used.
        /// </summary>
        protected float hideTime = -1;

        [System.Serializable]
        public class TooltipAreaEvent : UnityEvent<TooltipArea>
        {

        }

        protected virtual void Start()
        {
            if (hidePointerListener != null)
            {
                hidePointerListener.onPointerDown.AddListener(Hide);
            }

            if (hideDragListener != null)
            {
                hideDragListener.onBeginDrag.AddListener(Hide);
            }

            if (tooltip != null)
            {
                instanciate = false;
            }

            if (pointerListener != null)
            {
                pointerListener.onClick.AddListener(Toggle);
            }

        }

        protected virtual void OnDestroy()
        {
            if (hidePointerListener != null)
            {
                hidePointerListener.onPointerDown.RemoveListener(Hide);
            }

            if (hideDragListener != null)
            {
                hideDragListener.onBeginDrag.RemoveListener(Hide);
            }

        }

        public void Toggle()
        {
            if (!enabled)
            {
                return;
            }

            if (isVisible)
            {
                // A manual hide while an automatic one is pending drops the shortened hide time
                // and uses the default instead.
                if (hideDelay != null)
                {
                    hideTime = -1;
                }

                Hide(false);
            }
            else
            {
                // An area without description text logs and does not show, and onToggle is not
                // raised.
                if (description.IsNullOrEmpty())
                {
                    Debug.Log ("No description in " + gameObject.name);
                    return;
                }

                Show();
            }

            onToggle.Invoke(this);
        }

        public void Show()
        {
            isVisible = true;

            //If is replace, hides the other visible tooltip
            if (replace)
            {
                // Fast-hides the other area's tooltip so that only one replacing tooltip is on
                // screen.
                if (current != null)
                {
                    current.Hide(true);
                }

                current = this;
            }

            if (instanciate)
            {
                //If already has a tooltip, fast hide it
                if (tooltip != null)
                {
                    // An instance still held from an earlier show is removed at once, before the
                    // new one is made.
                    tooltip.FastHide();
                }

                tooltip = Instantiate(prefab.gameObject).GetComponent <Tooltip>();
                tooltip.transform.SetParent(container != null ? container : transform.parent, false);
            }


            // Instantiated tooltips are destroyed on hide, while a linked one is only deactivated
            // so it can be shown again.
            tooltip.destroyOnHide = instanciate;

            //If has a fixed position
            if (setPosition)
            {
                tooltip.SetPosition(transform.position, anchorOffset);
            }
                
        
            tooltip.SetDescription(description);

            // The show animation and the automatic hide split showTime 70/30. With showTime 5, the
            // show animates for 3.5 seconds, the delay fires at 3.5 seconds, and the fade-out
            // lasts 1.5 seconds.
            if (showTime > 0)
            {
                var time = showTime * 0.7f;
                hideTime = showTime * 0.3f;

                tooltip.Show(direction, time);

                hideDelay = Delay.DelayCallTo(OnHideDelay, time, transform);
            }
            else
            {
                tooltip.Show(direction, 0.8f);
            }
 
        }

        void OnHideDelay()
        {
            // Cleared first so that Hide does not try to cancel the delay that is currently
            // firing.
            hideDelay = null;

            Hide(false);
        }

        public void Hide(bool fastHide)
        {
            isVisible = false;

            // Any pending automatic hide is cancelled so it cannot fire after this hide.
            if (hideDelay != null)
            {
                hideDelay.Cancel(false);
                hideDelay = null;
            }

            if (tooltip != null)
            {
                // A fast hide finishes synchronously, so the reference is released right away. The
                // animated paths release it in the Hide callback.
                if (fastHide)
                {
                    tooltip.FastHide();
                    OnTooltipHidden();
                }
                else if (hideTime > 0)
                {
                    tooltip.Hide(OnTooltipHidden, hideTime);
                }
                else
                {
                    tooltip.Hide(OnTooltipHidden);
                }
            }

            if (current == this)
            {
                current = null;
            }

        }

        public void Hide()
        {
            Hide(false);
        }

        /// <summary>
        /// Matches the pointer and drag listener event signature so Hide can be registered as their
        /// listener.
        /// </summary>
        public void Hide(PointerEventData data)
        {
            Hide();
        }

        void OnTooltipHidden()
        {
            // Only instantiated tooltips are forgotten, because they are destroyed on hide. A
            // linked instance is kept.
            if (instanciate)
            {
                tooltip = null;
            }
        }

        /// <summary>
        /// Moves the Toggle listener from the old pointer listener to one on target. This also
        /// makes OnPointerClick ignore direct clicks from then on.
        /// </summary>
        public PointerListener SetPointerTo(Graphic target)
        {
            if (pointerListener != null)
            {
                pointerListener.onClick.RemoveListener(Toggle);
            }

            pointerListener = PointerListener.CheckIn(target);
            pointerListener.onClick.AddListener(Toggle);

            return pointerListener;
        }

		public virtual void OnPointerClick (PointerEventData e)
		{
			// When a pointer listener exists it already calls Toggle, so handling the click here
			// as well would toggle twice.
			if (pointerListener != null)
			{
				return;
			}

			Toggle();
		}

        public void OnPointerDown(PointerEventData e)
        {
        }
    }
}
