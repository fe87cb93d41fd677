// Stand-in for Unity's UnityEngine.UI.ScrollRect (the engine is not on this machine): drags move the content,
// the content keeps inside the viewport (clamped, or elastic as Unity's), inertia carries it on after a drag,
// the normalized positions are read from and written to the content's place in the viewport, and
// onValueChanged is raised in LateUpdate when the content moved, as in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this one takes no scroll-wheel input, because it does not
    /// implement IScrollHandler, and it has no scrollbars to update.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_Elasticity = 0.1f;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public MovementType movementType { get => m_MovementType; set => m_MovementType = value; }
        public float elasticity { get => m_Elasticity; set => m_Elasticity = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public float decelerationRate { get => m_DecelerationRate; set => m_DecelerationRate = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        Vector2 m_Velocity;
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }

        bool m_Dragging;
        Vector2 m_ContentStartPosition;
        Vector2 m_DragTotal;
        Vector2 m_PrevPosition;
        Bounds m_ViewBounds, m_ContentBounds, m_PrevViewBounds, m_PrevContentBounds;
        bool m_HasPrev;

        RectTransform viewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        float ScaleFactor
        {
            get
            {
                Canvas canvas = GetComponentInParent<Canvas>();
                return canvas != null && canvas.scaleFactor > 0f ? canvas.scaleFactor : 1f;
            }
        }

        void UpdateBounds()
        {
            Rect view = viewRect.rect;
            m_ViewBounds = new Bounds(view.center, view.size);
            if (m_Content == null) { m_ContentBounds = new Bounds(); return; }

            // The content's rectangle in the viewport's space.
            Rect r = m_Content.rect;
            // Unity bounds all four of the content's corners; two opposite corners give the same
            // box only while the content is unrotated, or turned by a multiple of 90 degrees,
            // relative to the viewport.
            Vector3 a = viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)));
            Vector3 b = viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)));
            var bounds = new Bounds(a, Vector3.zero);
            bounds.Encapsulate(b);

            // Content smaller than the view counts as filling it, around the content's pivot, as in Unity.
            Vector3 size = bounds.size, center = bounds.center;
            Vector2 pivot = m_Content.pivot;
            Vector3 excess = m_ViewBounds.size - size;
            if (excess.x > 0f) { center.x -= excess.x * (pivot.x - 0.5f); size.x = m_ViewBounds.size.x; }
            if (excess.y > 0f) { center.y -= excess.y * (pivot.y - 0.5f); size.y = m_ViewBounds.size.y; }
            size.z = 0f;
            center.z = 0f;
            m_ContentBounds = new Bounds(center, size);
        }

        Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted) return offset;
            Vector2 min = m_ContentBounds.min, max = m_ContentBounds.max;
            if (m_Horizontal)
            {
                min.x += delta.x;
                max.x += delta.x;
                float maxOffset = m_ViewBounds.max.x - max.x, minOffset = m_ViewBounds.min.x - min.x;
                if (minOffset < -0.001f) offset.x = minOffset;
                else if (maxOffset > 0.001f) offset.x = maxOffset;
            }
            if (m_Vertical)
            {
                min.y += delta.y;
                max.y += delta.y;
                float maxOffset = m_ViewBounds.max.y - max.y, minOffset = m_ViewBounds.min.y - min.y;
                if (maxOffset > 0.001f) offset.y = maxOffset;
                else if (minOffset < -0.001f) offset.y = minOffset;
            }
            return offset;
        }

        static float RubberDelta(float overStretching, float viewSize)
            => (1f - 1f / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1f)) * viewSize * Mathf.Sign(overStretching);

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition)
            {
                m_Content.anchoredPosition = position;
                UpdateBounds();
            }
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition
        {
            get => GetNormalizedPosition(0);
            set => SetNormalizedPosition(value, 0);
        }
        public float verticalNormalizedPosition
        {
            get => GetNormalizedPosition(1);
            set => SetNormalizedPosition(value, 1);
        }

        float GetNormalizedPosition(int axis)
        {
            UpdateBounds();
            float contentSize = m_ContentBounds.size[axis], viewSize = m_ViewBounds.size[axis];
            float contentMin = m_ContentBounds.min[axis], viewMin = m_ViewBounds.min[axis];
            if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
                return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            UpdateBounds();
            float hiddenLength = m_ContentBounds.size[axis] - m_ViewBounds.size[axis];
            float contentBoundsMinPosition = m_ViewBounds.min[axis] - value * hiddenLength;
            float shift = contentBoundsMinPosition - m_ContentBounds.min[axis];
            if (Mathf.Abs(shift) > 0.01f)
            {
                Vector2 position = m_Content.anchoredPosition;
                position[axis] += shift;
                m_Content.anchoredPosition = position;
                m_Velocity[axis] = 0f;
                UpdateBounds();
            }
        }

        public virtual void StopMovement() => m_Velocity = Vector2.zero;

        /// <summary>
        /// Any button clears the velocity here, while Unity clears it only for the left button.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => m_Velocity = Vector2.zero;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !isActiveAndEnabled || m_Content == null) return;
            UpdateBounds();
            m_DragTotal = Vector2.zero;
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !isActiveAndEnabled) return;
            UpdateBounds();
            // Unity measures the drag by mapping the pointer's screen position into the viewport's
            // local space through the event camera. This sums screen-pixel deltas divided by the
            // parent canvas's scale factor, or by 1 when there is no canvas or the factor is not
            // positive. The camera's projection and any rotation or scale between the canvas and
            // the viewport therefore play no part.
            m_DragTotal += eventData.delta / ScaleFactor;
            Vector2 position = m_ContentStartPosition + m_DragTotal;
            Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
            position += offset;
            if (m_MovementType == MovementType.Elastic)
            {
                if (offset.x != 0f) position.x -= RubberDelta(offset.x, m_ViewBounds.size.x);
                if (offset.y != 0f) position.y -= RubberDelta(offset.y, m_ViewBounds.size.y);
            }
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            UpdateBounds();
            float deltaTime = Time.unscaledDeltaTime;
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                Vector2 position = m_Content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (m_MovementType == MovementType.Elastic && offset[axis] != 0f)
                    {
                        float speed = m_Velocity[axis];
                        position[axis] = Mathf.SmoothDamp(m_Content.anchoredPosition[axis], m_Content.anchoredPosition[axis] + offset[axis],
                            ref speed, m_Elasticity, Mathf.Infinity, deltaTime);
                        if (Mathf.Abs(speed) < 1f) speed = 0f;
                        m_Velocity[axis] = speed;
                    }
                    else if (m_Inertia)
                    {
                        m_Velocity[axis] *= Mathf.Pow(m_DecelerationRate, deltaTime);
                        if (Mathf.Abs(m_Velocity[axis]) < 1f) m_Velocity[axis] = 0f;
                        position[axis] += m_Velocity[axis] * deltaTime;
                    }
                    else
                    {
                        m_Velocity[axis] = 0f;
                    }
                }
                if (m_MovementType == MovementType.Clamped)
                {
                    offset = CalculateOffset(position - m_Content.anchoredPosition);
                    position += offset;
                }
                SetContentAnchoredPosition(position);
            }

            if (m_Dragging && m_Inertia && deltaTime > 0f)
            {
                Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10f);
            }

            if (!m_HasPrev || m_ViewBounds != m_PrevViewBounds || m_ContentBounds != m_PrevContentBounds || m_Content.anchoredPosition != m_PrevPosition)
            {
                if (m_HasPrev) m_OnValueChanged.Invoke(normalizedPosition);
                m_PrevPosition = m_Content.anchoredPosition;
                m_PrevViewBounds = m_ViewBounds;
                m_PrevContentBounds = m_ContentBounds;
                m_HasPrev = true;
            }
        }
    }
}
