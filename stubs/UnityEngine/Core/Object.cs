// Stand-in for Unity's UnityEngine.Object (the engine is not on this machine): instance ids, names,
// Unity's null for destroyed objects, Destroy at the end of the frame, Instantiate and FindObjectOfType.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine;

public class Object
{
    private static int lastInstanceId;
    private readonly int instanceId = ++lastInstanceId;
    private string objectName = "";

    // Set once the object is gone: from then on it compares equal to null, as in Unity.
    internal bool destroyed;

    public string name
    {
        // Reading the name of a destroyed object still gives the name in this stub, while Unity
        // throws a MissingReferenceException.
        get => this is Component c && c.gameObjectRef != null ? c.gameObjectRef.name : objectName;
        set
        {
            if (this is Component c && c.gameObjectRef != null) c.gameObjectRef.name = value;
            else objectName = value ?? "";
        }
    }

    public int GetInstanceID() => instanceId;

    public override int GetHashCode() => instanceId;

    public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);

    public override string ToString() => IsAlive(this) ? $"{name} ({GetType().FullName})" : "null";

    internal static bool IsAlive(Object o) => (object)o != null && !o.destroyed;

    public static bool operator ==(Object x, Object y)
    {
        bool xAlive = IsAlive(x), yAlive = IsAlive(y);
        if (!xAlive || !yAlive) return xAlive == yAlive;
        return ReferenceEquals(x, y);
    }

    public static bool operator !=(Object x, Object y) => !(x == y);

    public static implicit operator bool(Object exists) => IsAlive(exists);

    // Destroys the object at the end of the current frame (or after t seconds of game time).
    public static void Destroy(Object obj, float t)
    {
        if (!IsAlive(obj)) return;
        Engine.ScheduleDestroy(obj, t);
    }

    public static void Destroy(Object obj) => Destroy(obj, 0f);

    public static void DestroyImmediate(Object obj)
    {
        if (!IsAlive(obj)) return;
        Engine.DestroyNow(obj);
    }

    public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

    public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);

    public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);

    public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
        Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
        Cloner.Instantiate(original, null, true, position, rotation);

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
        Cloner.Instantiate(original, parent, true, position, rotation);

    public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
        (T)Instantiate((Object)original, parent, worldPositionStays);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
        (T)Instantiate((Object)original, position, rotation);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
        (T)Instantiate((Object)original, position, rotation, parent);

    // Only objects on active GameObjects of loaded scenes, and live ScriptableObjects, are found.
    public static Object FindObjectOfType(Type type)
    {
        foreach (var o in Engine.FindObjects(type)) return o;
        return null;
    }

    public static Object[] FindObjectsOfType(Type type) => new List<Object>(Engine.FindObjects(type)).ToArray();

    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

    public static T[] FindObjectsOfType<T>() where T : Object
    {
        var found = new List<T>();
        foreach (var o in Engine.FindObjects(typeof(T))) found.Add((T)o);
        return found.ToArray();
    }
}
