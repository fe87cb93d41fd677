// Stand-in for Unity's standard image effects (UnityStandardAssets.ImageEffects), a renderer add-on: nothing is
// drawn here, so the blur only keeps its settings.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        public float blurSize;
    }
}
