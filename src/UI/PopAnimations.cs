/*
 * Provides scale-based pop, swap and pop-with-fade effects for UI transforms, all on unscaled
 * time. Scale arguments of zero or less fall back to the current local x scale. The fade variants
 * hand the alpha part to Animations.fade and do the scaling here.
 */
using DG.Tweening;
using UnityEngine;

namespace UI
{
    public class PopAnimations
    {
        public Tweener Pop(Transform target, float time = 0.3f, float fromScale = 1.3f, float scale = 1)
        {
            if (scale <= 0) scale = target.localScale.x;
            DOTween.Kill(target);
            // With scale 1 and fromScale 1.3, the target jumps to 1.3 and OutBack eases it down to
            // 1, dipping slightly below on the way.
            target.localScale = new Vector3(scale * fromScale, scale * fromScale, scale * fromScale);
            Tweener t = target.DOScale(scale, time).SetEase(Ease.OutBack);
            return t.SetUpdate(true);
        }

        public Tweener PopIn(Transform target, float time = 0.3f, float toScale = 1, float fromScale = 0)
        {
            if (toScale <= 0) toScale = target.localScale.x;
            // The object is activated before scaling so the tween plays on a visible object; scale
            // starts at fromScale, which is 0 by default.
            target.gameObject.SetActive(true);
            target.DOKill();
            target.localScale = new Vector3(fromScale, fromScale, fromScale);
            Tweener t = target.DOScale(toScale, time).SetEase(Ease.OutBack);
            return t.SetUpdate(true);
        }

        public Tweener PopOut(Transform target, float time = 0.3f, float toScale = 0, bool disableWhenComplete = true)
        {
            target.DOKill();
            Tweener t = target.DOScale(toScale, time).SetEase(Ease.InBack);
            // The object is disabled only when the tween completes, so a later DOKill without
            // completion, such as the one in PopIn, skips this callback.
            if (disableWhenComplete)
                t.OnComplete(() =>
                {
                    target.gameObject.SetActive(false);
                });
            return t.SetUpdate(true);
        }

        public Tweener PopInOut(Transform target, float time = 0.5f, float fromScale = 1.3f, float scale = 1)
        {
            if (scale <= 0) scale = target.localScale.x;
            DOTween.Kill(target);
            // The returned tween covers only the growth to scale times fromScale; the shrink back
            // to scale is started from its completion callback as a separate tween.
            Tweener t = target.DOScale(scale * fromScale, time * 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                target.DOScale(scale, time * 0.5f).SetEase(Ease.OutBack);
            });
            return t.SetUpdate(true);
        }

        public Tweener PopSwap(Transform inItem, Transform outItem, float time = 0.3f, float scale = 1, Ease outEase = Ease.OutQuint, float from = 0, bool disableOutItem = true)
        {
            // The outgoing item shrinks to zero over three quarters of the time, and outEase
            // replaces the InBack ease that PopOut sets.
            Animations.pop.PopOut(outItem, time * 0.75f, 0, disableOutItem).SetEase(outEase);
            return Animations.pop.PopIn(inItem, time, scale, from);
        }

        public Tweener Pop(RectTransform target, Vector2 pop, float time = 0.3f)
        {
            // The tween's destination comes from AnimationHelper.GetAnchor. The element is offset
            // by pop from there, and ClearAnchor runs once it settles back.
            Vector2 orgAnchor = AnimationHelper.GetAnchor(target);
            target.anchoredPosition = orgAnchor + pop;
            target.DOKill();
            Tweener t = target.DOAnchorPos(orgAnchor, time).SetEase(Ease.OutBack).OnComplete(() =>
            {
                AnimationHelper.ClearAnchor(target);
            });
            return t.SetUpdate(true);
        }

        public Tweener PopDown(RectTransform target, float pop = 10, float time = 0.3f)
        {
            // A positive pop starts the element that many units below its anchor before it springs
            // back up.
            return Pop(target, new Vector2(0, -pop), time);
        }

        public Tweener PopFadeIn(Transform target, float time = 0.28f, float from = 0.8f, float to = 1, Ease ease = Ease.OutBack, float toAlpha = 1f)
        {
            if (to <= 0) to = target.localScale.x;
            // Running tweens are completed first, so their end scale cannot override the from
            // scale set next.
            target.DOKill(true);
            target.localScale = new Vector3(from, from, from);
            // The fade runs from alpha 0 and is skipped when toAlpha is zero or less.
            if (toAlpha > 0) Animations.fade.FadeIn(target, time, Ease.OutQuint, toAlpha, 0);
            Tweener t = target.DOScale(to, time).SetEase(ease);
            return t.SetUpdate(true);
        }

        public Tweener PopFadeIn(Transform target, Vector3 from, Vector3 to, float time = 0.28f, Ease ease = Ease.OutBack, float toAlpha = 1f)
        {
            target.DOKill(target);
            target.localScale = from;
            // OutBack is swapped for OutQuint on the fade, because a back ease would push alpha
            // past its target.
            if (toAlpha > 0) Animations.fade.FadeIn(target, time, ease == Ease.OutBack ? Ease.OutQuint : ease, toAlpha, 0);
            Tweener t = target.DOScale(to, time).SetEase(ease);
            return t.SetUpdate(true);
        }

        public Tweener PopFadeOut(Transform target, float time = 0.3f, float to = 0.9f, Ease ease = Ease.InBack, float toAlpha = 0)
        {
            target.DOKill();
            // A negative toAlpha skips the fade and zero fades fully out; InBack becomes InCubic
            // for the fade.
            if (toAlpha >= 0) Animations.fade.FadeOut(target, time, ease == Ease.InBack ? Ease.InCubic : ease, toAlpha);
            Tweener t = target.DOScale(to, time).SetEase(ease);
            return t.SetUpdate(true);
        }

        public Tweener PopFadeOut(Transform target, Vector3 to, float time = 0.3f, Ease ease = Ease.InBack, float toAlpha = 0)
        {
            target.DOKill();
            if (toAlpha >= 0) Animations.fade.FadeOut(target, time, Ease.InQuint, toAlpha);
            Tweener t = target.DOScale(to, time).SetEase(ease);
            return t.SetUpdate(true);
        }
    }
}
