// The one generic placeholder rule. Art, sounds and fonts are not on this machine, and a scene file would
// hold a reference in every field; so after a scene builder runs (and for the prefabs and the data) each
// serialized field of the game's own components and assets that the builder left empty gets what Unity's
// serializer or a blank asset would give it:
// - a blank engine asset: Sprite, Texture, AudioClip (one second long), Material, Font, Shader, Mesh;
// - for a plain engine component or a GameObject (Text, Image, Button, Transform, AudioSource, Animator,
//   ...), a blank, inactive child object of that name holding it (so that it shows and takes nothing);
// - an empty string, list or array, a new UnityEvent or AnimationCurve, a new [Serializable] class of the
//   game (filled the same way), as Unity's serializer never leaves these null.
// Never the game's own MonoBehaviours, ScriptableObjects or plug-in components: what a job reads, a builder
// sets; nor a reference field marked [HideInInspector] or [ReadOnly], which the code fills at run time.
// Only the roots that are active when the builder returns are walked (with all their children).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace Start
{
    public static class Placeholders
    {
        static readonly Assembly engine = typeof(UnityEngine.Object).Assembly;
        static readonly Assembly game = typeof(App.Main).Assembly;
        const int MaxDepth = 4;

        /// <summary>The game's components on root and below it, inactive ones too.</summary>
        public static void Fill(GameObject root)
        {
            foreach (var behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
                if (behaviour.GetType().Assembly == game) FillFields(behaviour, behaviour.gameObject, 0);
        }

        /// <summary>A data asset: asset fields only (it has no objects to hold components).</summary>
        public static void Fill(ScriptableObject asset) => FillFields(asset, null, 0);

        static void FillFields(object target, GameObject owner, int depth)
        {
            for (var type = target.GetType(); type != null && type.Assembly == game; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))) continue;
                    var value = field.GetValue(target);
                    if (value is UnityEngine.Object asset ? asset == null : value == null)
                    {
                        bool hidden = field.IsDefined(typeof(HideInInspector), true) || field.IsDefined(typeof(LorvaTor.ReadOnlyAttribute), true);
                        value = hidden && typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) ? null : Blank(field.FieldType, field.Name, owner, depth);
                        if (value != null) field.SetValue(target, value);
                    }
                    else if (depth < MaxDepth && IsGameClass(field.FieldType)) FillFields(value, owner, depth + 1);
                    else if (depth < MaxDepth && value is IList list && !(value is UnityEngine.Object))
                        foreach (var item in list)
                            if (item != null && IsGameClass(item.GetType())) FillFields(item, owner, depth + 1);
                }
        }

        static bool IsGameClass(Type type) => type.Assembly == game && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(type);

        static object Blank(Type type, string name, GameObject owner, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(AnimationCurve)) return AnimationCurve.Linear(0, 0, 1, 1);
            if (typeof(UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract) return Activator.CreateInstance(type, true);
            if (IsGameClass(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && depth < MaxDepth)
            {
                var instance = Activator.CreateInstance(type);
                FillFields(instance, owner, depth + 1);
                return instance;
            }
            if (type.Assembly != engine || type.Namespace == null || !type.Namespace.StartsWith("UnityEngine")) return null;
            if (type == typeof(Sprite)) return Named(Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)), name);
            if (type == typeof(Texture) || type == typeof(Texture2D)) return Named(new Texture2D(1, 1, TextureFormat.RGBA32, false), name);
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            if (type == typeof(Material)) return Named(new Material(Shader.Find("Standard")), name);
            if (type == typeof(Shader)) return Shader.Find("Standard");
            if (type == typeof(Font)) return new Font(name);
            if (type == typeof(Mesh)) return Named(new Mesh(), name);
            if (owner == null || type.IsAbstract) return null;
            if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type == typeof(Component)
                || type == typeof(Behaviour) || type == typeof(MonoBehaviour))) return null;

            var child = owner.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            child.SetActive(false);
            if (type == typeof(GameObject)) return child;
            return child.GetComponent(type) ?? child.AddComponent(type);
        }

        static UnityEngine.Object Named(UnityEngine.Object asset, string name)
        {
            asset.name = name;
            return asset;
        }
    }
}
