using UnityEngine;

namespace App
{
    // An enemy walking a lane, beside its LaneFollower, Health and Target
    public class Enemy : MonoBehaviour
    {
        public EnemyType type;
        [Tooltip("Lives lost when it reaches the end of its lane")]
        public Stat lifeCost = new Stat(1);
    }
}
