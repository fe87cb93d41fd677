// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour (the engine is not on this machine):
// the parts attached to a GameObject, and the enabled switch that drives OnEnable/OnDisable.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine;

public class Component : Object
{
    internal GameObject gameObjectRef;

    public GameObject gameObject => gameObjectRef;
    public Transform transform => gameObjectRef?.transformRef;

    public string tag
    {
        get => gameObjectRef.tag;
        set => gameObjectRef.tag = value;
    }

    /// <summary>
    /// Compares the two strings only and does not check that the tag is defined, unlike Unity,
    /// which reports an undefined tag as an error.
    /// </summary>
    public bool CompareTag(string tag) => gameObjectRef.tag == tag;

    public Component GetComponent(Type type) => gameObjectRef.GetComponent(type);
    public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
    public Component[] GetComponents(Type type) => gameObjectRef.GetComponents(type);
    public T[] GetComponents<T>() => gameObjectRef.GetComponents<T>();
    public void GetComponents<T>(List<T> results) => gameObjectRef.GetComponents(results);
    public Component GetComponentInChildren(Type type) => gameObjectRef.GetComponentInChildren(type);
    public Component GetComponentInChildren(Type type, bool includeInactive) => gameObjectRef.GetComponentInChildren(type, includeInactive);
    public T GetComponentInChildren<T>() => gameObjectRef.GetComponentInChildren<T>();
    public T GetComponentInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentInChildren<T>(includeInactive);
    public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObjectRef.GetComponentsInChildren(type, includeInactive);
    public T[] GetComponentsInChildren<T>() => gameObjectRef.GetComponentsInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);
    public void GetComponentsInChildren<T>(List<T> results) => gameObjectRef.GetComponentsInChildren(results);
    public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObjectRef.GetComponentsInChildren(includeInactive, results);
    public Component GetComponentInParent(Type type) => gameObjectRef.GetComponentInParent(type);
    public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>();
    public T GetComponentInParent<T>(bool includeInactive) => gameObjectRef.GetComponentInParent<T>(includeInactive);
    public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => gameObjectRef.GetComponentsInParent(type, includeInactive);
    public T[] GetComponentsInParent<T>() => gameObjectRef.GetComponentsInParent<T>();
    public T[] GetComponentsInParent<T>(bool includeInactive) => gameObjectRef.GetComponentsInParent<T>(includeInactive);
    public void GetComponentsInParent<T>(bool includeInactive, List<T> results) => gameObjectRef.GetComponentsInParent(includeInactive, results);

    public void SendMessage(string methodName) => gameObjectRef.SendMessage(methodName);
    public void SendMessage(string methodName, object value) => gameObjectRef.SendMessage(methodName, value);
    public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObjectRef.SendMessage(methodName, value, options);
    public void SendMessage(string methodName, SendMessageOptions options) => gameObjectRef.SendMessage(methodName, options);
}

public class Behaviour : Component
{
    internal bool enabledFlag = true;

    public bool enabled
    {
        get => enabledFlag;
        set
        {
            if (enabledFlag == value) return;
            enabledFlag = value;
            Engine.EnabledChanged(this);
        }
    }

    public bool isActiveAndEnabled => enabledFlag && gameObjectRef != null && gameObjectRef.activeInHierarchy &&
        (this is not MonoBehaviour mb || mb.enableCalled);
}
