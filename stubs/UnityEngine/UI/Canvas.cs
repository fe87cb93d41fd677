// Stand-in for Unity's UnityEngine.Canvas and UnityEngine.UI.CanvasScaler (the engine is not on this
// machine): they keep their settings; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] int m_SortingOrder;
        [SerializeField] float m_ScaleFactor = 1f;

        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public float scaleFactor { get => m_ScaleFactor; set => m_ScaleFactor = value; }

        // Unity rebuilds the layout of every canvas here; the stand-in lays nothing out.
        public static void ForceUpdateCanvases() { }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    [DisallowMultipleComponent]
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
    }
}
