/*
 * Each frame aims at target's position when one is set, else at the stored point. SetTarget keeps
 * that point, so it is used again once the target is cleared or destroyed, while SetTargetPosition
 * drops the target.
 */
using UnityEngine;
using LorvaTor;

namespace App
{
    // Turns the object (a unit, a turret) towards its target, or towards a point when it has none
    public class TargetFollower : MonoBehaviour
    {
        [Tooltip("Degrees per second")]
        public float rotationSpeed = 360;
        [ReadOnly]
        public Target target;

        Vector3 targetPosition;

        public void SetTarget(Target target)
        {
            this.target = target;
        }

        // Vector3.zero for none
        public void SetTargetPosition(Vector3 position)
        {
            target = null;
            targetPosition = position;
        }

        void Update()
        {
            Vector3 to;
            if (target != null)
            {
                to = target.position;
            }
            else if (targetPosition != Vector3.zero)
            {
                to = targetPosition;
            }
            else
            {
                return;
            }

            Vector3 direction = to - transform.position;
            // A point within 0.01 units (0.0001 squared) gives no usable direction, so the
            // rotation is left as it is.
            if (direction.sqrMagnitude < 0.0001f)
            {
                return;
            }

            // Turns at most rotationSpeed times deltaTime degrees per frame, up and down as well:
            // at 360 and 60 fps, 6 degrees.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), rotationSpeed * Time.deltaTime);
        }
    }
}
