/*
 * Moves UI RectTransforms and world Transforms with DOTween on unscaled time; MoveFromTo snaps to
 * a start point and then hands off to MoveTo.
 */
using DG.Tweening;
using UnityEngine;

namespace UI
{
    public class MoveAnimations
    {
        public Tweener MoveTo(UnityEngine.UI.Image target, Vector2 to, float time = 0.3f, Ease ease = Ease.OutQuint)
        {
            return MoveTo(target.GetComponent<RectTransform>(), to, time, ease).SetUpdate(true);
        }

        public Tweener MoveTo(RectTransform target, Vector2 to, float time = 0.3f, Ease ease = Ease.OutQuint)
        {
            DOTween.Kill(target);
            Tweener t = target.DOAnchorPos(to, time).SetEase(ease);
            return t.SetUpdate(true);
        }

        public Tweener MoveFromTo(RectTransform target, Vector2 from, Vector2 to, float time = 0.3f, Ease ease = Ease.OutQuint)
        {
            // Earlier tweens are completed, so their final positions are applied and then at once
            // overwritten by from.
            target.DOKill(true);
            target.anchoredPosition = from;
            return MoveTo(target, to, time, ease).SetUpdate(true);
        }

        public Tweener MoveAndRotateTo(Transform target, Vector3 to, float time = 1.2f, Ease ease = Ease.InOutBack, bool kill = true)
        {
            if (kill) target.DOKill();

            // dir is 1 when moving right, so the target tilts to -20 degrees on z for 45% of the
            // time and then back to zero for another 45%.
            int dir = (to.x > target.position.x ? 1 : -1);
            target.DOLocalRotate(new Vector3(0, 0, 20 * -dir), time * 0.45f).SetEase(Ease.InOutQuint).OnComplete(() =>
            {
                target.DOLocalRotate(Vector3.zero, time * 0.45f).SetEase(Ease.InOutQuint);
            }).SetUpdate(true);

            // Y ends at 90% of to.y while X ends at to.x; only the X tween is returned to the
            // caller.
            target.DOMoveY(to.y * 0.9f, time).SetEase(Ease.InOutBack).SetUpdate(true);
            return target.DOMoveX(to.x, time).SetEase(Ease.InOutBack).SetUpdate(true);
        }
    }
}
