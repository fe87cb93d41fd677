using System.Collections.Generic;
using UnityEngine;

namespace LorvaTor
{
    public static class ListExtensions
    {
        /// <summary>
        /// A random item of the list.
        /// </summary>
        public static T Item<T>(this List<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }
    }
}
