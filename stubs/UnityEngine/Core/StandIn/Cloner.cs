// Stand-in for Unity's Object.Instantiate (the engine is not on this machine): clones a GameObject tree
// with its components by copying serialized fields the way Unity's serializer does (public or
// [SerializeField], not [NonSerialized]/static/readonly; [Serializable] classes, lists and arrays deep),
// points references into the original tree at their clones, shares assets, remaps persistent event
// listeners and drops runtime ones, then runs the clone's Awake/OnEnable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine.StandIn;

/// <summary>
/// Clones in two passes: CloneTree first builds the whole GameObject tree with blank components and
/// records every original-to-clone pair in map, and only after that are fields copied, so a
/// reference to any object of the original tree, even a later sibling, resolves to its clone while
/// references outside the tree stay shared. TryCopy chooses how each serialized value is copied
/// from its declared type, recursing through CopyObjectFields for arrays, lists and inlined
/// classes. Anything that is neither a GameObject nor a Component, ScriptableObjects included, goes
/// through CloneAsset instead. The field list of each type is cached statically and reused by every
/// cloning.
/// </summary>
internal sealed class Cloner
{
    /// <summary>
    /// Unity's own serializer stops at 10 levels, so here nested classes, arrays and lists are
    /// given up on sooner, and the deeper field keeps its constructor's value.
    /// </summary>
    private const int MaxDepth = 7; // Unity stops inlining serializable classes at a fixed depth too
    private static readonly Assembly engineAssembly = typeof(Object).Assembly;
    private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

    private readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);

    internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
    {
        if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
        if (parent == null) parent = null;
        var cloner = new Cloner();
        if (original is ScriptableObject || (original is not GameObject && original is not Component))
            return cloner.CloneAsset(original);

        var sourceGo = original as GameObject ?? ((Component)original).gameObjectRef;
        Engine.Suspend();
        try
        {
            var root = cloner.CloneTree(sourceGo, null);
            root.name = sourceGo.name + "(Clone)";
            foreach (var pair in cloner.map)
                if (pair.Key is Component c) cloner.CopyFields(c, (Component)pair.Value);
            var t = root.transformRef;
            if (parent != null) t.SetParent(parent, false);
            if (position.HasValue)
            {
                t.rotation = rotation ?? Quaternion.identity;
                t.position = position.Value;
            }
            else if (parent != null && worldSpace)
            {
                t.rotation = sourceGo.transformRef.rotation;
                t.position = sourceGo.transformRef.position;
            }
            if (root.activeInHierarchy) Engine.Activate(root);
        }
        finally { Engine.Resume(); }
        return cloner.map[original];
    }

    private GameObject CloneTree(GameObject source, Transform parent)
    {
        var st = source.transformRef;
        var go = new GameObject(source.name, st is RectTransform, source.activeSelfFlag)
        {
            tag = source.tag, layer = source.layer,
        };
        map[source] = go;
        var t = go.transformRef;
        map[st] = t;
        if (parent != null)
        {
            go.sceneData.roots.Remove(go);
            go.sceneData = null;
            t.parentRef = parent;
            parent.children.Add(t);
        }
        foreach (var c in source.components)
        {
            if (c is Transform || c.destroyed) continue;
            var copy = (Component)Activator.CreateInstance(c.GetType(), true);
            Engine.Attach(go, copy);
            map[c] = copy;
        }
        foreach (var child in st.children) CloneTree(child.gameObjectRef, t);
        return go;
    }

    private Object CloneAsset(Object original)
    {
        var type = original.GetType();
        var copy = (Object)Activator.CreateInstance(type, true);
        map[original] = copy;
        CopyObjectFields(original, copy, type, 0);
        copy.name = original.name + "(Clone)";
        if (copy is ScriptableObject)
        {
            var m = Messages.For(type);
            Engine.Call(copy, m.Awake);
            Engine.Call(copy, m.OnEnable);
        }
        return copy;
    }

    private void CopyFields(Component source, Component target)
    {
        if (source is Transform st)
        {
            var tt = (Transform)target;
            tt.localRot = st.localRot;
            tt.localScl = st.localScl;
            tt.localPos = st.localPos;
            if (source is RectTransform sr && target is RectTransform tr)
            {
                tr.anchorMin = sr.anchorMin;
                tr.anchorMax = sr.anchorMax;
                tr.pivot = sr.pivot;
                tr.sizeDelta = sr.sizeDelta;
                tr.anchoredPosition3D = sr.anchoredPosition3D;
            }
        }
        if (source is Behaviour sb) ((Behaviour)target).enabledFlag = sb.enabledFlag;
        CopyObjectFields(source, target, source.GetType(), 0);
    }

    // Copies the serialized fields declared below Object/Component/Behaviour/MonoBehaviour/ScriptableObject.
    private void CopyObjectFields(object source, object target, Type type, int depth)
    {
        foreach (var f in SerializedFields(type))
        {
            bool engine = f.DeclaringType.Assembly == engineAssembly;
            if (TryCopy(f.GetValue(source), f.FieldType, engine, depth, out var value)) f.SetValue(target, value);
        }
    }

    // The fields Unity would serialize; for the engine's own stand-in types (UI, renderers, ...), whose state
    // Unity keeps natively, every instance field that holds data.
    private static FieldInfo[] SerializedFields(Type type)
    {
        if (fieldCache.TryGetValue(type, out var cached)) return cached;
        var list = new List<FieldInfo>();
        for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
             && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Transform) && t != typeof(RectTransform)
             && t != typeof(UnityEventBase); t = t.BaseType)
        {
            foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                bool engine = t.Assembly == engineAssembly;
                if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                list.Add(f);
            }
        }
        cached = list.ToArray();
        fieldCache[type] = cached;
        return cached;
    }

    private static bool IsEngineType(Type t) => t.Assembly == engineAssembly;

    // A copy of a serialized value: false when Unity would not serialize a field of that type (the clone then
    // keeps the value its constructor gave it).
    private bool TryCopy(object value, Type type, bool engine, int depth, out object result)
    {
        result = null;
        if (typeof(Object).IsAssignableFrom(type))
        {
            var o = value as Object;
            if (!Object.IsAlive(o)) return true;
            result = map.TryGetValue(o, out var clone) ? clone : o;
            return true;
        }
        if (type.IsEnum || (type.IsPrimitive && type != typeof(IntPtr) && type != typeof(UIntPtr)))
        {
            result = value;
            return true;
        }
        if (type == typeof(string))
        {
            result = value ?? (engine ? null : "");
            return true;
        }
        if (typeof(Delegate).IsAssignableFrom(type) || type.IsPointer) return false;
        if (type.IsValueType && engine)
        {
            result = value;
            return true;
        }
        if (typeof(UnityEventBase).IsAssignableFrom(type))
        {
            if (value == null) return false;
            var source = (UnityEventBase)value;
            var copy = (UnityEventBase)Activator.CreateInstance(value.GetType(), true);
            foreach (var pc in source.persistentCalls)
            {
                var target = pc.target != null && map.TryGetValue(pc.target, out var mapped) ? mapped : pc.target;
                var arg = pc.argument is Object ao && map.TryGetValue(ao, out var mappedArg) ? mappedArg : pc.argument;
                var call = pc.CloneFor(target);
                call.argument = arg;
                copy.persistentCalls.Add(call);
            }
            result = copy;
            return true;
        }
        if (depth >= MaxDepth) return false;
        if (type.IsArray)
        {
            if (type.GetArrayRank() != 1) return false;
            var element = type.GetElementType();
            var source = (Array)value;
            var copy = Array.CreateInstance(element, source?.Length ?? 0);
            for (int i = 0; i < copy.Length; i++)
            {
                if (!TryCopy(source.GetValue(i), element, engine, depth + 1, out var item)) return false;
                copy.SetValue(item, i);
            }
            result = value == null && engine ? null : copy;
            return true;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var element = type.GetGenericArguments()[0];
            var copy = (IList)Activator.CreateInstance(type);
            if (value != null)
                foreach (var v in (IList)value)
                {
                    if (!TryCopy(v, element, engine, depth + 1, out var item)) return false;
                    copy.Add(item);
                }
            result = value == null && engine ? null : copy;
            return true;
        }
        if (engine && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            if (value == null) return true;
            var args = type.GetGenericArguments();
            var copy = (IDictionary)Activator.CreateInstance(type);
            foreach (DictionaryEntry e in (IDictionary)value)
            {
                if (!TryCopy(e.Key, args[0], true, depth + 1, out var k) || !TryCopy(e.Value, args[1], true, depth + 1, out var v)) return false;
                copy[k] = v;
            }
            result = copy;
            return true;
        }
        if (type.IsInterface || type.IsAbstract || type == typeof(object)) return false;
        // Unity serializes fields whose type is a [Serializable] generic class of the game, but
        // here such a field is skipped and the clone keeps its constructor's value.
        if (type.IsGenericType && !IsEngineType(type)) return false;
        if (!IsEngineType(type) && (!type.IsSerializable || type.Namespace?.StartsWith("System") == true)) return false;
        if (type.IsValueType && IsEngineType(type))
        {
            result = value;
            return true;
        }
        if (value == null && engine) return true;
        // A [Serializable] class or struct of the game (or of the engine): copied field by field, as Unity
        // inlines it (a null one comes back as a new instance, as from Unity's serializer).
        var instance = type.IsValueType ? Activator.CreateInstance(type) : CreateInstance(type);
        if (instance == null) return false;
        if (value != null) CopyObjectFields(value, instance, type, depth + 1);
        result = instance;
        return true;
    }

    private static object CreateInstance(Type type)
    {
        try { return Activator.CreateInstance(type, true); }
        catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
    }
}
