/*
 * Extension tweens on ColorTweaks that animate its saturation or add value and push each step to
 * the material. They all run on unscaled time and are targeted at the ColorTweaks, so
 * DOTween.Kill(target) stops them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UI {
    public static class ColorAnimations {
        public static Tweener DoSaturation(this LorvaTor.UI.ColorTweaks target, float to, float time = 0.3f) {
            target.enabled = true;
            return DOTween.To(
                        () => target.saturation,
                        x => {
                            target.saturation = x;
                            target.UpdateMaterial();
                        },
                        to,
                        time
                    )
                    .SetEase( Ease.OutQuint )
                    .SetUpdate( true )
                    .SetTarget( target );
        }

        public static Tweener DoAdd(this LorvaTor.UI.ColorTweaks target, float to, float time = 0.3f) {
            target.enabled = true;
            return DOTween.To(
                        () => target.add,
                        x => {
                            target.add = x;
                            // Unlike DoSaturation, this skips the material refresh while no
                            // material is assigned.
                            if ( target.material != null ) {
                                target.UpdateMaterial();
                            }
                        },
                        to,
                        time
                    )
                    .SetEase( Ease.OutQuint )
                    .SetUpdate( true )
                    .SetTarget( target );
        }

        public static Tweener DoFlash(this LorvaTor.UI.ColorTweaks target, float time = 0.55f, TweenCallback onComplete = null, float to = 1, float end = 0) {
            // Kills earlier tweens on the target, then ramps add up to `to` in 30% of time and
            // back down to `end` in the remaining 70%. With the default 0.55 s that is 0.165 s up,
            // then 0.385 s down. The returned tweener covers only the first ramp, and onComplete
            // fires after the second.
            DOTween.Kill( target );
            return DoAdd( target, to, time * 0.3f )
                   .SetEase( Ease.InQuint )
                   .OnComplete(
                        () =>
                        DoAdd( target, end, time * 0.7f )
                                  .SetEase( Ease.OutQuart )
                                  .OnComplete( onComplete )
                    )
                   .SetUpdate( true );
        }
    }
}
