using UnityEngine;

namespace App
{
    // How the units of one spawn stand apart on the lane
    public class WaveFormation : ScriptableObject
    {
        [Tooltip("Offset between two units: x across the lane, y up, z along it")]
        public Vector3 spacing = new Vector3(1, 0, 0);

        // The group is centred on the lane
        public Vector3 GetOffset(int index, int count)
        {
            return spacing * (index - (count - 1) * 0.5f);
        }
    }
}
