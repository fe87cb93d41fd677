using UnityEngine;

namespace App
{
    // The circle on the ground that shows a tower's reach, one unit wide at scale 1
    public class RangeVFX : MonoBehaviour
    {
        public void SetSize(float diameter)
        {
            transform.localScale = Vector3.one * diameter;
        }
    }
}
