/*
 * Pauses a target's LaneFollower through Apply, which reuses the one StunEffect on the object or
 * adds it; Update counts the time down each frame, and LateUpdate resumes the follower and removes
 * the component once the time runs out.
 */
using UnityEngine;

namespace App
{
    // Stops an enemy on its lane for a time; a new stun keeps the longer of the two
    public class StunEffect : MonoBehaviour
    {
        public float duration;
        LaneFollower laneFollower;

        void Update()
        {
            duration -= Time.deltaTime;
        }

        void LateUpdate()
        {
            if (duration <= 0)
            {
                laneFollower.Resume();
                Destroy(this);
            }
        }

        public static bool Apply(Component target, float duration, Transform source)
        {
            if (target == null)
            {
                return false;
            }

            var laneFollower = target.GetComponent<LaneFollower>();
            if (laneFollower == null)
            {
                // A target that does not move on a lane gets no stun and the call reports false.
                return false;
            }

            var stun = target.GetComponent<StunEffect>();
            if (stun == null)
            {
                stun = target.gameObject.AddComponent<StunEffect>();
            }

            stun.laneFollower = laneFollower;
            // With 0.5 s left, a new 2 s stun leaves 2 s; a new 0.3 s stun keeps 0.5 s.
            stun.duration = Mathf.Max(stun.duration, duration);
            laneFollower.Pause();
            return true;
        }
    }
}
