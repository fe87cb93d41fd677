/*
 * Turns a horizontal ScrollRect into a pager whose pages are the children of container and snaps
 * to a page when a drag ends. Page i maps to the normalized position i / (itemCount - 1). While
 * isActive, Update eases horizontalNormalizedPosition toward that target and damps the rect's own
 * velocity. A drag longer than scrollTreshold pages steps one page in its direction; a shorter one
 * returns to the current page. itemCount is read once in Awake, so children added later are not
 * counted.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace LorvaTor.UI
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectSnap : MonoBehaviour, IEndDragHandler, IBeginDragHandler, IDragHandler
    {
        public int currentIndex;
        /// <summary>
        /// The child last chosen by SnapTo. When a snap finishes, the container is shifted so this
        /// child lines up exactly.
        /// </summary>
        [HideInInspector]
        public RectTransform currentContent;
        public RectTransform container;
        [Tooltip("When snapping to a page, the lerp speed. Zero will move instantly")] public float lerpSpeed = 12f;
        /// <summary>
        /// Compared with the drag length measured in pages, so 0.25 means a quarter of a page.
        /// </summary>
        [Tooltip("How much of a page a user can trigger a next page scroll. IE: 0.15 = under 20% of the page, the page will return to the current one")] public float scrollTreshold = 0.25f;
        public bool useOffsetMax = true;
        public bool setsWidth = true;
        public bool setsHeight;
        /// <summary>
        /// Set to (1,0) or (-1,0) by the last page change, and reset to zero once the snap is
        /// within 0.1 of its target.
        /// </summary>
        [ReadOnly]
        public Vector2 direction;
        public int ignorePointersAbove;
        [Header("Events")]
        public PageEvent OnChange = new PageEvent();
        public UnityEvent OnStop = new UnityEvent();
        public UnityEvent onScrollStart = new UnityEvent();
        public UnityEvent onScrollEnd = new UnityEvent();

        [Serializable]
        public class PageEvent : UnityEvent<int> { }

        private ScrollRect scrollRect;
        private int itemCount;
        private double horizontalTarget;
        /// <summary>
        /// The snap counts as done once it is closer than this to its target.
        /// </summary>
        private const float NOT_MOVING = 0.0001f;
        private bool isActive;
        private Vector2 scrollPosition;
        private Vector2 scrollEndPosition;
        private Vector2 scrollBeginPosition;

        protected virtual void Awake()
        {
            itemCount = container.childCount;
            scrollRect = GetComponent<ScrollRect>();
            scrollRect.onValueChanged.AddListener(onScroll);
            direction = Vector2.zero;
        }

        protected virtual void Start()
        {
            if (setsWidth || setsHeight)
            {
                SetChildSize();
            }
            // On start the rect jumps straight to currentIndex without easing.
            horizontalTarget = GetHoritontalTarget(currentIndex);
            scrollRect.horizontalNormalizedPosition = (float)horizontalTarget;
        }

        protected virtual void onScroll(Vector2 position)
        {
            scrollPosition = position;
        }

        protected virtual void Update()
        {
            if (isActive)
            {
                // Velocity shrinks toward zero each frame so the rect's inertia does not fight the
                // easing.
                scrollRect.velocity = Vector2.Lerp(scrollRect.velocity, Vector2.zero, Time.unscaledDeltaTime * 10f);
                float distance = (float)horizontalTarget - scrollRect.horizontalNormalizedPosition;

                if (Mathf.Abs(distance) <= 0.1f)
                {
                    direction = Vector2.zero;
                }

                // When the snap finishes, the target is set exactly, the container is aligned to
                // currentContent and OnStop fires. A lerpSpeed of zero or less finishes on the
                // first frame.
                if (Mathf.Abs(distance) < NOT_MOVING || lerpSpeed <= 0f)
                {
                    scrollRect.horizontalNormalizedPosition = (float)horizontalTarget;
                    isActive = false;
                    if (currentContent != null)
                    {
                        // Forces the canvas layout to update before world positions are read for
                        // the alignment.
                        Canvas.ForceUpdateCanvases();
                        container.anchoredPosition = GetContainerPosition(currentContent);
                    }
                    OnStop.Invoke();
                }
                else
                {
                    // Each frame covers lerpSpeed × unscaled delta of the remaining distance,
                    // which is about 20% per frame for 12 at 60 fps. Unscaled time keeps the snap
                    // moving when timeScale is zero.
                    scrollRect.horizontalNormalizedPosition = Mathf.Lerp(
                            scrollRect.horizontalNormalizedPosition,
                            (float)horizontalTarget,
                            Time.unscaledDeltaTime * lerpSpeed
                         );
                }
            }
        }

        public void SetChildSize()
        {
            RectTransform rt;
            // Each page gets this object's width and/or height, and the axis not set keeps its own
            // sizeDelta.
            Rect parentRect = GetComponent<RectTransform>().rect;
            int count = container.childCount;
            for (int i = 0; i < count; i++)
            {
                rt = container.GetChild(i).GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(
                    setsWidth ? parentRect.width : rt.sizeDelta.x, 
                    setsHeight ? parentRect.height : rt.sizeDelta.y
                );
            }
        }

        public void SnapTo(int index)
        {
            // With 5 pages, SnapTo(7) goes to 4 and SnapTo(-1) goes to 0. OnChange fires only when
            // the index really changes.
            index = Mathf.Clamp(index, 0, itemCount - 1);
            bool changed = currentIndex != index;
            int prevIndex = currentIndex;
            currentIndex = index;
            currentContent = container.GetChild(currentIndex) as RectTransform;
            horizontalTarget = GetHoritontalTarget(index);
            isActive = true;
            if (changed)
            {
                int dir = prevIndex < currentIndex ? 1 : -1;
                if (prevIndex == currentIndex) dir = 0;
                direction = new Vector2(dir, 0);
                OnChange.Invoke(currentIndex);
            }
        }

        protected double GetHoritontalTarget(int index)
        {
            // One or zero pages give a target of 0, which avoids dividing by zero. With 5 pages,
            // index 3 gives 3/4 = 0.75.
            if (itemCount <= 1) return 0;
            return (((double)index) / ((double)itemCount - 1));
        }

        protected Vector2 GetContainerPosition(RectTransform content)
        {
            if (content != null)
            {
                // Both points are taken in the scroll rect's local space, and their x difference
                // moves the current child to where the container sits. The y position is kept.
                return new Vector2(
                    scrollRect.transform.InverseTransformPoint(container.position).x -
                    scrollRect.transform.InverseTransformPoint(content.position).x,
                    container.anchoredPosition.y
                );
            }
            return Vector2.zero;
        }

        public void Stop()
        {
            isActive = false;
        }

        public int Next()
        {
            SnapTo(currentIndex + 1);
            return currentIndex;
        }

        public int Previous()
        {
            SnapTo(currentIndex - 1);
            return currentIndex;
        }

        protected int GetIndexFromHorizontal(float normalizeHorizontalPosition)
        {
            // The inverse of the target mapping: 0.7 with 5 pages gives round(2.8) = 3.
            return Mathf.RoundToInt(normalizeHorizontalPosition * (itemCount - 1));
        }

        // Events

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.pointerId > ignorePointersAbove) return;
            // Starting a drag stops any snap in progress so that the user's drag takes over.
            isActive = false;
            scrollBeginPosition = new Vector2(scrollRect.horizontalNormalizedPosition, scrollRect.verticalNormalizedPosition);
            onScrollStart.Invoke();
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.pointerId > ignorePointersAbove) return;
            isActive = false;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.pointerId > ignorePointersAbove) return;
            scrollEndPosition = new Vector2(scrollRect.horizontalNormalizedPosition, scrollRect.verticalNormalizedPosition);
            // Distance is measured in pages: with 5 pages, moving from 0.25 to 0.35 gives 0.5,
            // which is above 0.25, so the pager steps forward. Moving to 0.28 gives 0.15, so it
            // snaps back.
            float dx = (scrollEndPosition.x - scrollBeginPosition.x) * itemCount;
            float rate = dx > 0 ? 1 : -1;
            if (Mathf.Abs(dx) > scrollTreshold)
            {
                SnapTo(currentIndex + (int)rate);
            }
            else
            {
                SnapTo(currentIndex);
            }
            onScrollEnd.Invoke();
        }
    }
}
