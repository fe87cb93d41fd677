/*
 * Loops a RectTransform's alpha back and forth between from and to forever, on unscaled time after
 * delay, starting once in Start.
 */
using UnityEngine;
using DG.Tweening;
using UI;

namespace UI {
    public class SineAlpha : MonoBehaviour {
        public float delay = 0;
        [Range(0.1f, 10)]
        public float time = 1.3f;
        [Range(0, 1)]
        public float from = 0.6f;
        [Range(0, 1)]
        public float to = 1f;

        // Use this for initialization
        void Start() {
            Animate();
        }

        public void Animate() {
            // Each half-cycle takes time seconds with in-out sine easing.
            Animations.fade.FadeIn( GetComponent<RectTransform>(), time, Ease.InOutSine, to, from ).SetLoops( -1, LoopType.Yoyo ).SetUpdate( true ).SetDelay( delay );
        }


    }
}
