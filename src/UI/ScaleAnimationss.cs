/*
 * Tweens a UI element to a uniform scale on unscaled time. The Image overload forwards its
 * RectTransform, and running tweens are not killed first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ScaleAnimationss
    {

        public Tweener ScaleTo(Image target, float to, float time = 0.3f, Ease ease = Ease.OutQuint)
        {
            return ScaleTo(target.GetComponent<RectTransform>(), to, time, ease);
        }

        public Tweener ScaleTo(RectTransform target, float to, float time = 0.3f, Ease ease = Ease.OutQuint)
        {
            Tweener t = target.DOScale(to, time).SetEase(ease);
            return t.SetUpdate(true);
        }
    }
}
