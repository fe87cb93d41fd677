/*
 * Keeps the hero inside a leash circle of radius around the center anchor. It either steps toward
 * a destination clamped to that circle or walks back to the anchor, moving walkSpeed units per
 * second.
 */
using UnityEngine;

namespace App
{
    public class HeroMovement : Ability
    {
        public Stat walkSpeed = new Stat(3);
        public Stat radius = new Stat(3);

        [HideInInspector]
        public bool isMoving;
        [HideInInspector]
        public Vector3 center;

        void Start()
        {
            center = transform.position;
        }

        public override float GetSpeed()
        {
            // Animation speed is half the walk speed, capped at 2: walk 3 gives 1.5 and walk 6
            // gives 2.
            return Mathf.Min(walkSpeed.value * 0.5f, 2);
        }

        public bool MoveInRangeOf(Vector3 destination, float range)
        {
            Vector3 origin = transform.position;
            Vector3 direction = destination - origin;
            float d = direction.magnitude;
            // Already within range, so the hero does not move.
            if (d < range)
                return false;

            Vector3 dest = destination;
            Vector3 toCenter = destination - center;
            // A destination outside the circle is clamped onto its edge: with the anchor at the
            // origin and radius 3, (5,0,0) becomes (3,0,0).
            if (toCenter.magnitude > radius.value)
                dest = center + toCenter.normalized * radius.value;

            // Within 0.1 of the clamped point counts as arrived, which stops jitter at the circle
            // edge.
            if ((dest - transform.position).magnitude < 0.1f) {
                return false;
            }

            transform.position = Vector3.MoveTowards(transform.position, dest, Time.deltaTime * walkSpeed.value);
            return true;
        }

        public bool MoveTowardsCenter()
        {
            if (transform.position == center)
                return false;
            Vector3 pos = Vector3.MoveTowards(transform.position, center, Time.deltaTime * walkSpeed.value);
            // Snaps onto the anchor within 0.1, so the exact equality check above can end the
            // walk.
            transform.position = (pos - center).magnitude < 0.1f ? center : pos;
            return true;
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(center, 0.2f);
            Gizmos.DrawWireSphere(center, radius.value);
            Gizmos.DrawLine(center, transform.position);
        }
    }
}
