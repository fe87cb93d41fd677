/*
 * SineFloater variant whose Animate shapes both loops with inspector curves and restarts each
 * cycle instead of playing it back and forth.
 */
using UnityEngine;
using DG.Tweening;
using UI;

namespace UI {
    public class CustomFloater : SineFloater {
        [Header("Curves")]
        public AnimationCurve scaleCurve;
        public AnimationCurve positionCurve;

        override public void Animate() {
            float initialScale = transform.localScale.x;
            RectTransform rectTransform = GetComponent<RectTransform>();
            if ( scale ) {
                // Scales toward initialScale times scaleFrom. With Restart, each loop jumps back
                // to the start, so only the curve can bring the value back.
                tweens.Add(
                    rectTransform.DOScale( initialScale * scaleFrom, scaleTime )
                                 .SetEase( scaleCurve )
                                 .SetLoops( -1, LoopType.Restart )
                                 .SetUpdate( true )
                                 .SetDelay( delay )
                );
            }

            if ( position ) {
                // Up to half a second of random extra delay keeps several floaters out of step.
                tweens.Add(
                    rectTransform.DOAnchorPos( rectTransform.anchoredPosition + positionOffset, time )
                                 .SetEase( positionCurve )
                                 .SetLoops( -1, LoopType.Restart )
                                 .SetUpdate( true )
                                 .SetDelay( delay + Random.value * 0.5f )
                );
            }
        }
    }
}
