// Stand-in for Unity's UnityEngine.GameObject (the engine is not on this machine): hierarchy through its
// Transform, active self / in hierarchy, tags, layers, Find, components and SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine;

public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

public sealed class GameObject : Object
{
    internal Transform transformRef;
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelfFlag = true;
    internal bool dying;
    internal SceneData sceneData; // the scene of a root object (children take their root's)

    public GameObject() : this("New Game Object") { }

    public GameObject(string name) : this(name, Type.EmptyTypes) { }

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
        Engine.CreateGameObject(this, rect);
        foreach (var type in components)
            if (type != typeof(Transform) && type != typeof(RectTransform)) AddComponent(type);
    }

    // For the cloner: a bare object with its transform, placed in a scene, not yet active.
    internal GameObject(string name, bool rect, bool active)
    {
        this.name = name;
        activeSelfFlag = active;
        Engine.CreateGameObject(this, rect);
    }

    public GameObject gameObject => this;
    public Transform transform => transformRef;
    public bool activeSelf => activeSelfFlag;
    public int layer { get; set; }
    /// <summary>
    /// Any string is accepted as a tag in this stub, while Unity throws a UnityException when a tag
    /// that is not defined in the project is assigned.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public Scene scene => new Scene(Engine.SceneOf(this));

    public bool activeInHierarchy
    {
        get
        {
            if (destroyed) return false;
            for (var t = transformRef; t != null; t = t.parentRef)
                if (!t.gameObjectRef.activeSelfFlag) return false;
            return true;
        }
    }

    public void SetActive(bool value)
    {
        if (activeSelfFlag == value || destroyed) return;
        bool was = activeInHierarchy;
        activeSelfFlag = value;
        bool now = activeInHierarchy;
        if (was && !now) Engine.Deactivate(this);
        else if (!was && now) Engine.Activate(this);
    }

    public bool CompareTag(string tag) => this.tag == tag;

    public static GameObject Find(string name) => Engine.FindGameObject(name);

    /// <summary>
    /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
    /// UnityException.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag)
    {
        foreach (var go in Engine.ActiveGameObjects()) if (go.tag == tag) return go;
        return null;
    }

    /// <summary>
    /// A tag that is not defined gives an empty array in this stub, whereas Unity throws a
    /// UnityException.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
        var found = new List<GameObject>();
        foreach (var go in Engine.ActiveGameObjects()) if (go.tag == tag) found.Add(go);
        return found.ToArray();
    }

    public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component GetComponent(Type type)
    {
        foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
        return null;
    }

    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

    public Component[] GetComponents(Type type)
    {
        var list = new List<Component>();
        AddComponents(this, type, list);
        return list.ToArray();
    }

    public T[] GetComponents<T>()
    {
        var list = new List<T>();
        GetComponents(list);
        return list.ToArray();
    }

    public void GetComponents<T>(List<T> results)
    {
        results.Clear();
        foreach (var c in components) if (!c.destroyed && c is T t) results.Add(t);
    }

    public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

    public Component GetComponentInChildren(Type type, bool includeInactive)
    {
        if (!includeInactive && !activeInHierarchy) return null;
        var own = GetComponent(type);
        if (own != null) return own;
        foreach (var child in transformRef.children)
        {
            var found = child.gameObjectRef.GetComponentInChildren(type, includeInactive);
            if (found != null) return found;
        }
        return null;
    }

    public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);

    public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

    public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
    {
        var list = new List<Component>();
        CollectInChildren(this, type, includeInactive, list);
        return list.ToArray();
    }

    public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

    public T[] GetComponentsInChildren<T>(bool includeInactive)
    {
        var list = new List<T>();
        GetComponentsInChildren(includeInactive, list);
        return list.ToArray();
    }

    public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

    public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
    {
        results.Clear();
        var list = new List<Component>();
        CollectInChildren(this, typeof(T), includeInactive, list);
        foreach (var c in list) results.Add((T)(object)c);
    }

    public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);

    public Component GetComponentInParent(Type type, bool includeInactive)
    {
        for (var t = transformRef; t != null; t = t.parentRef)
        {
            if (!includeInactive && !t.gameObjectRef.activeInHierarchy) continue;
            var found = t.gameObjectRef.GetComponent(type);
            if (found != null) return found;
        }
        return null;
    }

    public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T), false);

    public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

    public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
    {
        var list = new List<Component>();
        for (var t = transformRef; t != null; t = t.parentRef)
            if (includeInactive || t.gameObjectRef.activeInHierarchy) AddComponents(t.gameObjectRef, type, list);
        return list.ToArray();
    }

    public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

    public T[] GetComponentsInParent<T>(bool includeInactive)
    {
        var list = new List<T>();
        GetComponentsInParent(includeInactive, list);
        return list.ToArray();
    }

    public void GetComponentsInParent<T>(bool includeInactive, List<T> results)
    {
        results.Clear();
        foreach (var c in GetComponentsInParent(typeof(T), includeInactive)) results.Add((T)(object)c);
    }

    private static void AddComponents(GameObject go, Type type, List<Component> list)
    {
        foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
    }

    private static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
    {
        if (!includeInactive && !go.activeInHierarchy) return;
        AddComponents(go, type, list);
        foreach (var child in go.transformRef.children) CollectInChildren(child.gameObjectRef, type, includeInactive, list);
    }

    // Calls every method of that name on the MonoBehaviours of this object (disabled ones too).
    public void SendMessage(string methodName, object value, SendMessageOptions options)
    {
        if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            Debug.LogError($"SendMessage {methodName} has no receiver!");
    }

    public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
}
