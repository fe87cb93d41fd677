/*
 * Hands the curve collection assigned in the inspector to the static Animations.curves and keeps
 * this object alive across scene loads.
 */
using UnityEngine;

namespace UI
{
    public class AnimationsSetup : MonoBehaviour
    {
        public AnimationCurves curvesCollection;

        private void Awake()
        {
            Animations.curves = curvesCollection;
            DontDestroyOnLoad(this.gameObject);
        }

        private void OnDestroy()
        {
        }
    }
}
