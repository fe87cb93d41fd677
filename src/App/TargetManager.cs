using UnityEngine;
using LorvaTor;

namespace App
{
    /// <summary>
    /// Finds what a unit attacks: among the live targets within radius, the one nearest to the end of
    /// its lane. The sphere is centred on rangeCollider's centre when there is one (a hero guards a
    /// point), else on the unit.
    /// </summary>
    public class TargetManager : MonoBehaviour
    {
        [ReadOnly]
        public float radius;
        public SphereCollider rangeCollider;

        public Target GetTarget()
        {
            Vector3 center = rangeCollider != null ? rangeCollider.transform.TransformPoint(rangeCollider.center) : transform.position;
            Target best = null;
            float bestDistance = float.PositiveInfinity;

            foreach (var collider in Physics.OverlapSphere(center, radius))
            {
                var target = collider.GetComponent<Target>();
                if (target == null || !target.enabled)
                {
                    continue;
                }

                var health = target.GetComponent<Health>();
                if (health != null && health.dead)
                {
                    continue;
                }

                var laneFollower = target.GetComponent<LaneFollower>();
                float distance = laneFollower != null ? laneFollower.distanceToEnd : (target.position - center).magnitude;
                if (distance < bestDistance)
                {
                    best = target;
                    bestDistance = distance;
                }
            }

            return best;
        }
    }
}
