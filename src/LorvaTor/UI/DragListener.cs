using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace LorvaTor.UI
{
    /// <summary>
    /// Raises the drag events of its object as UnityEvents, so that another component can take over
    /// the drag. Pointers whose id is above ignorePointerAbove are ignored.
    /// </summary>
    public class DragListener : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [System.Serializable]
        public class DragEvent : UnityEvent<PointerEventData> { }

        public int ignorePointerAbove;

        [Header("Events")]
        public DragEvent onBeginDrag = new DragEvent();
        public DragEvent onDrag = new DragEvent();
        public DragEvent onEndDrag = new DragEvent();

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (Ignores(eventData)) return;
            onBeginDrag.Invoke(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (Ignores(eventData)) return;
            onDrag.Invoke(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (Ignores(eventData)) return;
            onEndDrag.Invoke(eventData);
        }

        private bool Ignores(PointerEventData eventData)
        {
            return !enabled || eventData.pointerId > ignorePointerAbove;
        }
    }
}
