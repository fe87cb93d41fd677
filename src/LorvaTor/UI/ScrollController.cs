/*
 * Lets one drag drive either a horizontal-only or a vertical-only ScrollRect, choosing one by the
 * direction in which the drag starts. A DragListener on the current rect's GameObject reports
 * begin, drag and end to this controller, which forwards them to the current rect and disables the
 * other rect. If the current rect changes during a drag, moving the listener waits until the drag
 * has ended.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LorvaTor.UI
{
    /// <summary>
    /// Enables both horizontal and vertical scrolling
    /// </summary>
    public class ScrollController : MonoBehaviour
    {
        public ScrollRect horizontal;
        public ScrollRect vertical;
        /// <summary>
        /// Any pointer whose id is above this value is ignored by all three drag callbacks, and the
        /// value is copied to the DragListener.
        /// </summary>
        public int ignorePointersAbove;

        /// <summary>
        /// Receives the forwarded drag events. It stays null until a setter picks a rect.
        /// </summary>
        protected ScrollRect current;
        protected DragListener currentListener;
        protected bool isDragging;
        /// <summary>
        /// Set when the current rect changed during a drag, so that OnEndDrag finishes the drag and
        /// then moves the listener.
        /// </summary>
        protected bool swapListenerOnEndDrag;

        // Use this for initialization
        private void Start()
        {
            Validate();

            // Horizontal wins when both rects are assigned. With neither, current stays null and
            // every drag callback returns early.
            if (horizontal != null) SetHorizontal();
            else if (vertical != null) SetVertical();
        }

        protected void Validate()
        {
            if (horizontal != null && horizontal.vertical)
            {
                Debug.LogError("The horizontal scrollrect must not be vertical!");
            }
            if (vertical != null && vertical.horizontal)
            {
                Debug.LogError("The vertical scrollrect must not be horizontal!");
            }
        }

        /// <summary>
        /// Set the vertical scroll rect as the current one
        /// </summary>
        public void SetVertical()
        {
            // Each setter falls back to the other when its own rect is missing. With both missing,
            // neither calls the other, so they cannot recurse.
            if (vertical == null)
            {
                if (horizontal != null) SetHorizontal();
                return;
            }
            if (horizontal != null) horizontal.enabled = false;
            vertical.enabled = true;
            SetCurrent(vertical);
        }

        /// <summary>
        /// Is the vertical value being used?
        /// </summary>
        public bool IsVertical()
        {
            return current != null && current == vertical;
        }

        /// <summary>
        /// Set the horizontal scroll rect as the current one
        /// </summary>
        public void SetHorizontal()
        {
            if (horizontal == null)
            {
                if (vertical != null) SetVertical();
                return;
            }
            horizontal.enabled = true;
            if (vertical != null) vertical.enabled = false;
            SetCurrent(horizontal);
        }

        /// <summary>
        /// Is the horizontal value being used? 
        /// </summary>
        public bool IsHorizontal()
        {
            return current != null && current == horizontal;
        }

        /// <summary>
        /// Sets the scroll rect while handling the scroll listener
        /// </summary>
        protected void SetCurrent(ScrollRect scroller)
        {
            current = scroller;
            // The listener is moved only when it sits on a GameObject other than the new current
            // rect's.
            if (currentListener == null || currentListener.gameObject != current.gameObject)
            {
                if (isDragging)
                {
                    swapListenerOnEndDrag = true; // Changing scroll listener parent mid-drag causes the drag event to stop
                }
                else
                {
                    swapListenerOnEndDrag = false;
                    SetDragListener();
                }
            }
        }

        /// <summary>
        /// Allows OnDrag events to happen on the current horizontal o vertical scroll rect
        /// </summary>
        protected void SetDragListener()
        {
            // The old listener is disabled and emptied of every listener on its three events, so
            // only the new one forwards to this controller.
            if (currentListener != null)
            {
                currentListener.enabled = false;
                currentListener.onBeginDrag.RemoveAllListeners();
                currentListener.onDrag.RemoveAllListeners();
                currentListener.onEndDrag.RemoveAllListeners();
            }
            currentListener = current.GetComponent<DragListener>();
            if (currentListener == null)
            {
                currentListener = current.gameObject.AddComponent<DragListener>();
            }
            currentListener.enabled = true;
            currentListener.ignorePointerAbove = ignorePointersAbove;
            currentListener.onBeginDrag.AddListener(OnBeginDrag);
            currentListener.onDrag.AddListener(OnDrag);
            currentListener.onEndDrag.AddListener(OnEndDrag);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.pointerId > ignorePointersAbove) return;
            if (current == null || !enabled) return; // Not Initialized
            isDragging = true;
            // Decide which scrollrect to control
            float deltaX = Mathf.Abs(eventData.position.x - eventData.pressPosition.x);
            float deltaY = Mathf.Abs(eventData.position.y - eventData.pressPosition.y);
            if (deltaY > deltaX)
            {
                SetVertical();
            }
            else
            {
                SetHorizontal();
            }
            if (current != null)
            {
                current.OnBeginDrag(eventData);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.pointerId > ignorePointersAbove) return;
            if (current == null || !enabled) return; // Not Initialized
            current.OnDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.pointerId > ignorePointersAbove) return;
            if (current == null || !enabled) return; // Not Initialized
            isDragging = false;
            // After a switch during the drag, each end-drag handler on the new current object,
            // which includes its ScrollRect, is told the drag ended. DragListener components there
            // are skipped, and then the listener is moved onto that object.
            if (swapListenerOnEndDrag)
            {
                var handlers = current.gameObject.GetComponents<IEndDragHandler>();
                foreach (var item in handlers)
                {
                    if (item is DragListener) continue;
                    item.OnEndDrag(eventData);
                }
                SetDragListener();
                swapListenerOnEndDrag = false;
            }
            else
            {
                current.OnEndDrag(eventData);
            }
        }
    }
}
