// Stand-in for Unity's UnityEngine.Transform (the engine is not on this machine): parent and children,
// sibling order, local and world position, rotation and scale, and the point/direction maths on them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine;

public enum Space { World = 0, Self = 1 }

public class Transform : Component, IEnumerable
{
    internal Transform parentRef;
    internal readonly List<Transform> children = new List<Transform>();
    internal Vector3 localPos;
    internal Quaternion localRot = Quaternion.identity;
    internal Vector3 localScl = Vector3.one;

    internal Transform() { }

    // ---- hierarchy ----

    public Transform parent
    {
        get => parentRef;
        set => SetParent(value, true);
    }

    public Transform root
    {
        get
        {
            var t = this;
            while (t.parentRef != null) t = t.parentRef;
            return t;
        }
    }

    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];

    /// <summary>
    /// Iterates a copy of the children taken when the loop starts, so a child that is reparented
    /// inside a foreach does not change which children are visited. Unity's enumerator reads the
    /// live child list by index, so there moving a child out during the loop makes the next one be
    /// skipped.
    /// </summary>
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

    public void SetParent(Transform p) => SetParent(p, true);

    public void SetParent(Transform p, bool worldPositionStays)
    {
        if (p == null) p = null;
        if (p == parentRef) return;
        for (var t = p; t != null; t = t.parentRef)
            if (t == this)
            {
                Debug.LogError("Cannot make a transform a child of itself or of its own children.");
                return;
            }
        var go = gameObjectRef;
        bool wasActive = go.activeInHierarchy;
        Vector3 worldPos = position, worldScale = lossyScale;
        Quaternion worldRot = rotation;
        var scene = Engine.SceneOf(go);
        if (parentRef != null) parentRef.children.Remove(this);
        else go.sceneData?.roots.Remove(go);
        parentRef = p;
        if (p != null)
        {
            p.children.Add(this);
            go.sceneData = null;
        }
        else
        {
            go.sceneData = scene;
            scene.roots.Add(go);
        }
        if (worldPositionStays)
        {
            rotation = worldRot;
            position = worldPos;
            var parentScale = p != null ? p.lossyScale : Vector3.one;
            localScl = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
        }
       
        bool nowActive = go.activeInHierarchy;
        if (wasActive && !nowActive) Engine.Deactivate(go);
        else if (!wasActive && nowActive) Engine.Activate(go);
    }

    private static float Div(float a, float b) => b == 0f ? a : a / b;

    public int GetSiblingIndex() =>
        parentRef != null ? parentRef.children.IndexOf(this) : gameObjectRef.sceneData?.roots.IndexOf(gameObjectRef) ?? 0;

    public void SetSiblingIndex(int index)
    {
        if (parentRef != null) Move(parentRef.children, this, index);
        else if (gameObjectRef.sceneData != null) Move(gameObjectRef.sceneData.roots, gameObjectRef, index);
    }

    private static void Move<T>(List<T> list, T item, int index)
    {
        list.Remove(item);
        list.Insert(Math.Clamp(index, 0, list.Count), item);
    }

    public void SetAsFirstSibling() => SetSiblingIndex(0);

    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

    // A child by name, or a path of names separated by '/'; inactive children count too.
    public Transform Find(string n)
    {
        if (n == null) return null;
        var t = this;
        foreach (var part in n.Split('/'))
        {
            if (part.Length == 0) continue;
            Transform next = null;
            if (part == "..") next = t.parentRef;
            else foreach (var child in t.children) if (child.gameObjectRef.name == part) { next = child; break; }
            if (next == null) return null;
            t = next;
        }
        return t;
    }

    // ---- local values ----

    public virtual Vector3 localPosition
    {
        get => localPos;
        set { localPos = value; }
    }

    public Quaternion localRotation
    {
        get => localRot;
        set { localRot = value; }
    }

    public Vector3 localScale
    {
        get => localScl;
        set { localScl = value; }
    }

    public Vector3 localEulerAngles
    {
        get => localRot.eulerAngles;
        set => localRotation = Quaternion.Euler(value);
    }

    // ---- world values ----

    public Vector3 position
    {
        get => parentRef == null ? localPosition : parentRef.TransformPoint(localPosition);
        set => localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => parentRef == null ? localRot : parentRef.rotation * localRot;
        set => localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
    }

    public Vector3 eulerAngles
    {
        get => rotation.eulerAngles;
        set => rotation = Quaternion.Euler(value);
    }

    /// <summary>
    /// The scale components multiply straight down the parent chain and rotations are ignored, so
    /// under a rotated parent with non-uniform scale this gives a plain per-axis product. Unity's
    /// lossyScale comes from the world matrix, where such a parent mixes the axes.
    /// </summary>
    public Vector3 lossyScale => parentRef == null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl);

    public Vector3 forward
    {
        get => rotation * Vector3.forward;
        set => rotation = Quaternion.LookRotation(value);
    }

    public Vector3 right
    {
        get => rotation * Vector3.right;
        set => rotation = Quaternion.FromToRotation(Vector3.right, value);
    }

    public Vector3 up
    {
        get => rotation * Vector3.up;
        set => rotation = Quaternion.FromToRotation(Vector3.up, value);
    }

    // ---- conversions ----

    public Vector3 TransformPoint(Vector3 p)
    {
        var inParent = localPosition + localRot * Vector3.Scale(localScl, p);
        return parentRef == null ? inParent : parentRef.TransformPoint(inParent);
    }

    public Vector3 InverseTransformPoint(Vector3 p)
    {
        var inParent = parentRef == null ? p : parentRef.InverseTransformPoint(p);
        var v = Quaternion.Inverse(localRot) * (inParent - localPosition);
        return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
    }

    public Vector3 TransformDirection(Vector3 d) => rotation * d;

    public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;


    // ---- movement ----

    public void Translate(Vector3 translation) => Translate(translation, Space.Self);

    public void Translate(Vector3 translation, Space relativeTo) =>
        position += relativeTo == Space.World ? translation : TransformDirection(translation);

    public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

    public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
    {
        var q = Quaternion.Euler(eulers);
        if (relativeTo == Space.Self) localRotation = localRot * q;
        else rotation = q * rotation;
    }

    public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) =>
        Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

    public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
    {
        var q = Quaternion.AngleAxis(angle, relativeTo == Space.Self ? TransformDirection(axis) : axis);
        rotation = q * rotation;
    }

    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        var q = Quaternion.AngleAxis(angle, axis);
        position = point + q * (position - point);
        rotation = q * rotation;
    }

    public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

    public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);

    public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

    public void LookAt(Vector3 worldPosition, Vector3 worldUp)
    {
        var dir = worldPosition - position;
        if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, worldUp);
    }

    // AddComponent<RectTransform> on an object with a plain Transform: the transform becomes a RectTransform.
    internal static RectTransform ToRect(GameObject go)
    {
        var old = go.transformRef;
        var rt = new RectTransform { gameObjectRef = go, parentRef = old.parentRef, localRot = old.localRot, localScl = old.localScl };
        rt.localPosition = old.localPos;
        rt.children.AddRange(old.children);
        foreach (var child in rt.children) child.parentRef = rt;
        if (old.parentRef != null) old.parentRef.children[old.parentRef.children.IndexOf(old)] = rt;
        go.components[go.components.IndexOf(old)] = rt;
        go.transformRef = rt;
        old.destroyed = true;
        return rt;
    }
}
