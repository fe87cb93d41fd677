using UnityEngine;

namespace App
{
    // What towers and heroes attack; projectiles and beams aim at its position
    public class Target : MonoBehaviour
    {
        [Tooltip("Aim point, from the object's position")]
        public Vector3 offset;

        public Vector3 position
        {
            get { return transform.position + offset; }
        }
    }
}
