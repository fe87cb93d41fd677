/*
 * Helper extensions for GameObject and Transform: detecting destroyed objects, finding children by
 * name and destroying all children.
 */
using UnityEngine;
using System;

namespace LorvaTor
{
    public static class UnityExtensions
    {
        public static bool IsDestroyed(this GameObject gameObject)
        {
            // Unity's overloaded == reports a destroyed object as null while the C# reference is
            // still set; this is true only in that state, and false for a real null reference or a
            // live object.
            return gameObject == null && !ReferenceEquals(gameObject, null);
        }

        /// <summary>
        /// Depth-first search: each child's name is checked before descending into it, and the
        /// first match wins. Without recursive, only direct children are searched.
        /// </summary>
        public static Transform GetChildByName(this Transform transform, string gameObjectName, bool recursive = false)
        {
            int childCount = transform.childCount;
            Transform child = null;

            for (int i = 0; i < childCount; i++)
            {
                child = transform.GetChild(i);
                if(child.gameObject.name == gameObjectName)
                {
                    return child;
                }
                else if(recursive && child.childCount > 0)
                {
                    child = GetChildByName(child, gameObjectName, true);
                    if(child != null)
                    {
                        return child;
                    }
                }
            }

            return null;
        }

        public static void Clear(this Transform transform)
        {
            // Walks from the last index down. Object.Destroy takes effect at the end of the frame,
            // so the children remain and are still counted until then.
            for (var i = transform.childCount-1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
