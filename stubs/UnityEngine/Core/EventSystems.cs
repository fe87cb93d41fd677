// Stand-in for Unity's UnityEngine.EventSystems (the engine is not on this machine): EventSystem, UIBehaviour,
// the pointer/drag/scroll/select handler interfaces, the event data classes and ExecuteEvents. The typed
// commands of UnityEngine.StandIn.Runtime (click, drag) are the pointer that calls them.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems;

/// <summary>
/// This stub defines only part of Unity's handler set: Unity also has interfaces such as
/// IMoveHandler, ICancelHandler and IUpdateSelectedHandler, with matching ExecuteEvents functions.
/// </summary>
public interface IEventSystemHandler { }
public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

public abstract class AbstractEventData
{
    public bool used { get; private set; }
    public virtual void Use() { used = true; }
}

public class BaseEventData : AbstractEventData
{
    /// <summary>
    /// The event system argument is dropped, so this data offers no selectedObject or
    /// currentInputModule, which Unity's BaseEventData reaches through the system it is given.
    /// </summary>
    public BaseEventData(EventSystem eventSystem) { }
}

public struct RaycastResult
{
    public GameObject gameObject;
    public float distance;
    public Vector3 worldPosition;
    public Vector2 screenPosition;
}

public class PointerEventData : BaseEventData
{
    public enum InputButton { Left = 0, Right = 1, Middle = 2 }

    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

    public GameObject pointerEnter { get; set; }
    public GameObject pointerPress { get; set; }
    public GameObject rawPointerPress { get; set; }
    public GameObject pointerDrag { get; set; }
    public RaycastResult pointerCurrentRaycast { get; set; }
    public RaycastResult pointerPressRaycast { get; set; }
    public bool eligibleForClick { get; set; }
    public int pointerId { get; set; }
    public Vector2 position { get; set; }
    public Vector2 delta { get; set; }
    public Vector2 pressPosition { get; set; }
    public float clickTime { get; set; }
    public int clickCount { get; set; }
    public Vector2 scrollDelta { get; set; }
    public bool useDragThreshold { get; set; } = true;
    public bool dragging { get; set; }
    public InputButton button { get; set; }
}

// Base of the UI components (engine-rest writes them): the life cycle messages as overridable methods.
public abstract class UIBehaviour : MonoBehaviour
{
    protected virtual void Awake() { }
    protected virtual void OnEnable() { }
    protected virtual void Start() { }
    protected virtual void OnDisable() { }
    protected virtual void OnDestroy() { }
    public virtual bool IsActive() => isActiveAndEnabled;
    public bool IsDestroyed() => this == null;
}

/// <summary>
/// Unlike Unity's EventSystem, this one does no input processing, raycasting or selection tracking;
/// it only keeps the list of enabled systems that current reads.
/// </summary>
public class EventSystem : UIBehaviour
{
    private static readonly List<EventSystem> systems = new List<EventSystem>();

    public static EventSystem current
    {
        get => systems.Count > 0 ? systems[0] : null;
        // Here any system given becomes current, even one that was never enabled, whereas Unity
        // moves only a system already in its list to the front.
        set
        {
            systems.Remove(value);
            if (value != null) systems.Insert(0, value);
        }
    }

    public int pixelDragThreshold { get; set; } = 10;

    protected override void OnEnable()
    {
        base.OnEnable();
        systems.Add(this);
    }

    protected override void OnDisable()
    {
        systems.Remove(this);
        base.OnDisable();
    }

    internal static void ResetAll() => systems.Clear();
}

public static class ExecuteEvents
{
    public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

    public static T ValidateEventData<T>(BaseEventData data) where T : class =>
        data as T ?? throw new ArgumentException($"Invalid type: {data.GetType()} passed to event expecting {typeof(T)}");

    public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IDropHandler> dropHandler { get; } = (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IScrollHandler> scrollHandler { get; } = (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d));
    public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
    public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
    public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);

    // Handlers are the enabled components of an active object; errors in one are logged, as Unity does.
    private static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
    {
        var list = new List<T>();
        if (target == null || !target.activeInHierarchy) return list;
        foreach (var c in target.GetComponents<Component>())
            if (c is T handler && (c is not Behaviour b || b.isActiveAndEnabled)) list.Add(handler);
        return list;
    }

    public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
    {
        var handlers = Handlers<T>(target);
        foreach (var h in handlers)
        {
            try { functor(h, eventData); }
            catch (Exception e) { Debug.LogException(e); }
        }
        return handlers.Count > 0;
    }

    public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
    {
        for (var t = root != null ? root.transform : null; t != null; t = t.parent)
            if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
        return null;
    }

    public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

    public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
    {
        for (var t = root != null ? root.transform : null; t != null; t = t.parent)
            if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
        return null;
    }
}
