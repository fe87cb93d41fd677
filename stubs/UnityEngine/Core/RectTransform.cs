// Stand-in for Unity's UnityEngine.RectTransform (the engine is not on this machine): anchors, pivot,
// anchoredPosition and sizeDelta, with the rect and local position worked out from the parent's rect.
namespace UnityEngine;

/// <summary>
/// Keeps anchors, pivot, sizeDelta and anchoredPosition as plain properties and works out rect and
/// localPosition again from the parent's rect on every read, so they follow the parent without
/// stored state; a parent that is not a RectTransform counts as size zero.
/// </summary>
public sealed class RectTransform : Transform
{
    internal RectTransform() { }

    public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    public Vector2 anchoredPosition { get; set; }

    public Vector3 anchoredPosition3D
    {
        get => new Vector3(anchoredPosition.x, anchoredPosition.y, localPos.z);
        set
        {
            anchoredPosition = new Vector2(value.x, value.y);
            localPos.z = value.z;
        }
    }

    private Vector2 ParentSize() => parentRef is RectTransform p ? p.rect.size : Vector2.zero;

    public Rect rect
    {
        get
        {
            var size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ParentSize());
            return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
        }
    }

    // Where the pivot sits in the parent's space when anchoredPosition is zero.
    private Vector2 AnchorReference()
    {
        if (parentRef is not RectTransform p) return Vector2.zero;
        var pr = p.rect;
        var t = new Vector2(anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x, anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y);
        return pr.min + Vector2.Scale(t, pr.size);
    }

    public override Vector3 localPosition
    {
        get
        {
            var r = AnchorReference();
            return new Vector3(r.x + anchoredPosition.x, r.y + anchoredPosition.y, localPos.z);
        }
        set
        {
            var r = AnchorReference();
            anchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
            localPos = value;
        }
    }

    public Vector2 offsetMin
    {
        get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
        set
        {
            var offset = value - offsetMin;
            sizeDelta -= offset;
            anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
        }
    }

    public Vector2 offsetMax
    {
        get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
        set
        {
            var offset = value - offsetMax;
            sizeDelta += offset;
            anchoredPosition += Vector2.Scale(offset, pivot);
        }
    }
}
