/*
 * Start runs an endless coroutine. Each pass clones every unit at the enemy's position, under the
 * same parent, on the same lane and towards the same target node, then reports them together
 * through onSpawn.
 */
using System.Collections;
using UnityEngine;

namespace App
{
    /// <summary>
    /// An enemy that brings more enemies on its lane while it walks: every interval seconds the units
    /// appear where it stands and walk on from its next node.
    /// </summary>
    [RequireComponent(typeof(LaneFollower))]
    public class EnemySpawnerAbility : Ability
    {
        public LaneFollower[] units = new LaneFollower[0];
        [Tooltip("Seconds between two spawns")]
        public float interval = 5;
        public WaveFormation formation;

        [Header("Events")]
        public SpawnEvent onSpawn = new SpawnEvent();

        LaneFollower laneFollower;

        void Start()
        {
            laneFollower = GetComponent<LaneFollower>();
            StartCoroutine(Run());
        }

        IEnumerator Run()
        {
            while (true)
            {
                // The wait comes first, so the first group appears interval seconds after Start,
                // not at once.
                yield return new WaitForSeconds(interval);
                Spawn();
            }
        }

        void Spawn()
        {
            // Without a lane, a target or units this pass is skipped, but the loop goes on and
            // tries again next interval.
            if (laneFollower.lane == null || laneFollower.target == null || units.Length == 0)
            {
                return;
            }

            int count = units.Length;
            var group = new Transform[count];
            for (int i = 0; i < count; i++)
            {
                LaneFollower o = Instantiate(units[i], transform.position, transform.rotation);
                o.transform.SetParent(transform.parent);
                o.lane = laneFollower.lane;
                o.target = laneFollower.target;
                // With a formation, each clone's offset comes from its index among the count.
                // Without one, every clone takes the spawner's own offset.
                o.offset = formation != null ? formation.GetOffset(i, count) : laneFollower.offset;
                group[i] = o.transform;
            }
            onSpawn.Invoke(group);
        }
    }
}
