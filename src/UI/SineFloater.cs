/*
 * Gently floats a RectTransform. Start creates looping scale and position tweens and stores them,
 * so enabling the object resumes them and disabling it pauses them.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UI;

namespace UI {
    public class SineFloater : MonoBehaviour {
        public float delay = 0;
        [Header("Position")]
        public bool position = true;
        public float time = 2.5f;
        public Vector2 positionOffset = new Vector2(0, 3);
        [Header("Scale")]
        public bool scale = true;
        [Range(0.1f, 10)]
        public float scaleTime = 1.3f;
        public float scaleFrom = 0.95f;
        public float scaleTo = 1.3f;

        /// <summary>
        /// Holds every tween Animate created. Play, Rewind and the enable hooks act on all of them.
        /// </summary>
        protected List<Tweener> tweens = new List<Tweener>();

        // Use this for initialization
        void Start() {
            Animate();
        }

        public void Rewind() {
            foreach ( Tweener tween in tweens ) {
                // Passing true also resets each tween's start delay.
                tween.Rewind( true );
            }
        }

        public void Play() {
            foreach ( Tweener tween in tweens ) {
                tween.Play();
            }
        }

        void OnEnable() {
            // On first enable this runs before Start, so the list is still empty and nothing
            // plays.
            Play();
        }

        void OnDisable() {
            foreach ( Tweener tween in tweens ) {
                tween.Pause();
            }
        }

        /// <summary>
        /// Each call appends new tweens without stopping earlier ones.
        /// </summary>
        virtual public void Animate() {
            float initialScale = transform.localScale.x;
            RectTransform rectTransform = GetComponent<RectTransform>();
            if ( scale ) {
                // Goes back and forth between the current scale and scaleFrom times it, for
                // example 1 to 0.95 and back, ignoring time scale.
                tweens.Add(
                    rectTransform.DOScale( initialScale * scaleFrom, scaleTime )
                                 .SetEase( Ease.InOutSine )
                                 .SetLoops( -1, LoopType.Yoyo )
                                 .SetUpdate( true )
                                 .SetDelay( delay )
                );
            }
            if ( position ) {
                // Moves by positionOffset and back, by default 3 units up. The random extra delay
                // of up to half a second keeps floaters out of step.
                tweens.Add(
                    rectTransform.DOAnchorPos( rectTransform.anchoredPosition + positionOffset, time )
                                 .SetEase( Ease.InOutSine )
                                 .SetLoops( -1, LoopType.Yoyo )
                                 .SetUpdate( true )
                                 .SetDelay( delay + Random.value * 0.5f )
                );
            }
        }
    }
}
