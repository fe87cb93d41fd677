/*
 * A serializable spawn setting that instantiates prefab with a world offset and uniform scale. It
 * parents the result either beside a transform or inside it. Spawn without arguments requires
 * origin.
 */
using System;
using LorvaTor;
using DG.Tweening;
using LorvaTor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [Serializable]
    public class Vfx
    {
        public GameObject prefab;

        [Tooltip("If mobile has a different prefab (optional)")]
        public GameObject mobilePrefab;

        [Tooltip("Position offset (optional)")]
        public Vector3 offset;
        [Tooltip("Origin to use Spawn() (optional)")]
        public Transform origin;

        [Tooltip("Some FX prefabs does not like scaling!")]
        public float scale = 1;


        public void Spawn()
        {
            if (origin != null)
            {
                SpawnFrom(origin);            
            }
            else
            {
                Debug.LogError("Please set origin");
            }
        }

        public GameObject SpawnFrom(Transform from)
        {
            // Parents the effect to from's parent, so it becomes a sibling of from and not its
            // child.
            return Spawn(from.position, from.parent, Quaternion.identity);
        }

        public GameObject SpawnInto(Transform into)
        {
            return Spawn(into.position, into.transform, Quaternion.identity);
        }

        public GameObject Spawn(Vector3 position, Transform into , Quaternion rotation)
        {
            // A missing prefab returns null, so callers must handle the case where nothing is
            // spawned.
            if (prefab == null)
            {
                return null;
            }

            var vfx = UnityEngine.Object.Instantiate(prefab, position + offset, rotation);

            // SetParent keeps the world position here, so the offset stays in world space. The
            // scale is then set locally under the new parent.
            vfx.transform.SetParent(into);
            vfx.transform.localScale = new Vector3 (scale, scale, scale);
            
            return vfx;               
        }
    }
}
