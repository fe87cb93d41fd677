// Prefabs made in code. The stand-in has no prefab assets, so every prefab lives under one inactive
// DontDestroyOnLoad root: its objects never wake, Find/FindObjectOfType don't see them, scene loads keep
// them, and Instantiate gives an active clone that wakes as usual. Data builders (Assets' hooks) make them.
using System;
using UnityEngine;

namespace Start
{
    public static class Prefabs
    {
        public static GameObject root { get; private set; }

        /// <summary>A fresh, empty prefab root (Assets.Build calls this first).</summary>
        internal static void Reset()
        {
            root = new GameObject("Prefabs");
            root.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(root);
        }

        /// <summary>A new prefab with the given components (a RectTransform one for UI prefabs).</summary>
        public static GameObject New(string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(root.transform, false);
            return go;
        }

        /// <summary>A new prefab holding a component of type T; its fields may be set freely (it never wakes).</summary>
        public static T New<T>(string name) where T : Component => New(name).AddComponent<T>();
    }
}
