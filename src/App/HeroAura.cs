/*
 * Draws orbiting aura particles around the hero and around each tower within radius, calling
 * overridable hooks as towers enter or leave range. Auras are kept in a dictionary keyed by target
 * transform. DestroyAura only queues keys, and CleanAurasList drops them at the start of the next
 * Update, because DestroyAura runs while the dictionary is being enumerated. A radius of zero
 * tears every aura down. The hero's own aura orbits at the full radius and starts hidden.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App
{

    public class HeroAura : MonoBehaviour
    {
        public Transform auraPrefab;
        public Color color = Color.red;
        public float vfxRadius = 2;
        public float vfxSpeed = 0.02f;
        public Vector3 vfxOffset = new Vector3(0, 1, 0);
        public Stat radius = new Stat(8);
        [HideInInspector]
        public List<Tower> towers;

        Dictionary<Transform, Transform> auras = new Dictionary<Transform, Transform>();
        List<Transform> aurasToRemove = new List<Transform>();
        float angle;
        Transform main;

        /// <summary>
        /// A static counter shared by all auras, so successive instances start at one of four orbit
        /// phases and overlapping orbits spread apart.
        /// </summary>
        public static int ID = 0;

        protected void Start()
        {
            angle = 0;
            // The fifth aura gets ID 4; 4 % 4 = 0, so it starts at angle 0 like the first.
            switch (ID++ % 4) {
                case 0:
                    angle = 0;
                    break;
                case 1:
                    angle = Mathf.PI;
                    break;
                case 2:
                    angle = Mathf.PI * 0.5f;
                    break;
                case 3:
                    angle = Mathf.PI * 1.5f;
                    break;
            }
        }

        void Update()
        {
            CleanAurasList();
            if (radius.value == 0) {
                DestroyAllAura();
                return;
            }

            // The hero's own entry is keyed by its transform. Creating it here also rebuilds it
            // after a zero radius cleared the dictionary.
            if (!auras.ContainsKey(transform)) {
                main = CreateAura(transform);
                ShowMain(false);
            }

            foreach (Tower tower in towers) {
                if (tower == null)
                    continue;
                Transform target = tower.transform;
                // The comparison is strict, so a tower exactly at the radius counts as out of
                // range.
                bool isInRange = (this.transform.position - target.position).magnitude < radius.value;
                if (auras.ContainsKey(target)) {
                    if (!isInRange)
                        DestroyAura(target);
                } else {
                    if (isInRange)
                        CreateAura(target);
                }
            }

            // The angle grows per frame, not per second, so orbit speed follows the frame rate.
            angle += vfxSpeed;
            float x = Mathf.Cos(angle);
            float z = Mathf.Sin(angle);

            foreach (Transform target in auras.Keys) {
                if (target == null) {
                    DestroyAura(target);
                    continue;
                }
                Transform aura = auras[target];
                // The hero's aura traces the full effect radius (8 by default) to show the range;
                // tower auras orbit at vfxRadius.
                float r = target == transform ? radius.value : vfxRadius;
                Vector3 pos = target.position + vfxOffset + new Vector3(x * r, 0, z * r);
                aura.position = pos;
            }
        }

        protected virtual void AddTargetEffects(Transform target) { }

        protected virtual void RemoveTargetEffects(Transform target) { }

        public void ShowMain(bool show = true)
        {
            if (main != null)
                main.gameObject.SetActive(show);
        }

        Transform CreateAura(Transform target)
        {
            Transform aura = Instantiate(auraPrefab);
            ParticleSystem ps = aura.GetComponent<ParticleSystem>();
            if (ps != null)
                ps.startColor = color;
            // The hero's own transform never receives effects; only towers do.
            if (target != transform) {
                AddTargetEffects(target);
            }

            auras.Add(target, aura);
            return aura;
        }

        void DestroyAura(Transform target)
        {
            Transform aura = auras[target];
            // Skips the hooks for the hero and for destroyed targets.
            if (target != transform && target != null) {
                RemoveTargetEffects(target);
            }
            if (aura != null) {
                Destroy(aura.gameObject);
            }
            // Only queued here, so callers may call this while enumerating auras.
            aurasToRemove.Add(target);
        }

        void DestroyAllAura()
        {
            if (auras.Count == 0)
                return;
            foreach (Transform target in auras.Keys) {
                DestroyAura(target);
            }
            // Cleared at once because every entry is gone. Keys left in the queue are removed
            // harmlessly next frame, since Remove on a missing key does nothing.
            auras.Clear();
        }

        void CleanAurasList()
        {
            foreach (Transform target in aurasToRemove) {
                auras.Remove(target);
            }
            aurasToRemove.Clear();
        }

        void OnDestroy()
        {
            DestroyAllAura();
        }
    }
}
