/*
 * Slides RectTransforms in from an offset or out to an offset while fading, built on
 * Animations.move and Animations.fade. The Back and Smooth variants only fix the duration and
 * ease.
 */
using DG.Tweening;
using UnityEngine;

namespace UI
{
    public class SlideAnimations
    {
        public Tweener SlideInBack(RectTransform target, Vector2 startOffset, float delay = 0, float toAlpha = 1f)
        {
            return SlideIn(target, startOffset, 0.5f, Ease.OutBack, delay, toAlpha).SetUpdate(true);
        }

        public Tweener SlideInSmooth(RectTransform target, Vector2 startOffset, float delay = 0, float toAlpha = 1f)
        {
            return SlideIn(target, startOffset, 1f, Ease.OutQuint, delay, toAlpha).SetUpdate(true);
        }

        public Tweener SlideIn(RectTransform target, Vector2 startOffset, float time = 0.7f, Ease ease = Ease.OutQuint, float delay = 0, float toAlpha = 1f)
        {
            target.DOKill();
            if (toAlpha > 0) Animations.fade.FadeIn(target, time, Ease.OutQuint, toAlpha, 0).SetDelay(delay);
            // The current anchored position is captured as the destination, so the element starts
            // offset by startOffset and returns to where it was.
            Tweener t = Animations.move.MoveFromTo(target, target.anchoredPosition + startOffset, target.anchoredPosition, time, ease).SetDelay(delay);
            return t.SetUpdate(true);
        }

        public Tweener SlideOut(RectTransform target, Vector2 endOffset, float time = 0.7f, Ease ease = Ease.InQuint, float delay = 0, float toAlpha = 0f)
        {
            target.DOKill();
            // This fade is not given delay, so it starts at once.
            if (toAlpha >= 0) Animations.fade.FadeOut(target, time, ease == Ease.InBack ? Ease.InQuint : ease, toAlpha);
            // When fading, the move waits an extra third of time and lasts half of it: with time
            // 0.7 and no delay, it runs from about 0.23 to 0.58 seconds.
            Tweener t = Animations.move.MoveFromTo(target, target.anchoredPosition, target.anchoredPosition + endOffset, time * 0.5f, ease).SetDelay(delay + (toAlpha >= 0 ? time * 0.33f : 0));
            return t.SetUpdate(true);
        }
    }
}
