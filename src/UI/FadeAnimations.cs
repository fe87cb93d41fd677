/*
 * Fades UI elements through DOTween on a CanvasGroup, Graphic or Image. Each tween runs on
 * unscaled time, so it still plays when Time.timeScale is zero. The Transform overloads pick a
 * component and forward to the typed overloads, and the other animation classes reach these
 * methods through Animations.fade.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class FadeAnimations
    {
        public void SetAlpha(Graphic target, float alpha = 0)
        {
            // Only alpha is replaced, through Animations.ColorAlpha, and the colour is kept; the
            // default of 0 makes the graphic fully transparent.
            target.color = Animations.ColorAlpha(target.color, alpha);
        }

        public Tweener FadeIn(Transform target, float time = 0.3f, Ease ease = Ease.OutQuint, float to = 1f, float from = 0f)
        {
            // A CanvasGroup is checked before a Graphic, which is the reverse of the order in
            // FadeOut.
            if (target.GetComponent<CanvasGroup>() != null)
            {
                return FadeIn(target.GetComponent<CanvasGroup>(), time, Ease.OutQuint, to, from);
            }
            if (target.GetComponent<Graphic>() != null)
            {
                return FadeIn(target.GetComponent<Graphic>(), time, Ease.OutQuint, to, from);
            }
            // When the target has neither component, the method logs and returns null.
            Debug.Log("Nothing to fade on '" + target.gameObject.name + "', please add a CanvasGroup or Image.");
            return null;
        }

        public Tweener FadeIn(Graphic target, float time = 0.3f, Ease ease = Ease.OutQuint, float to = 1f, float from = 0f)
        {
            // A negative from keeps the current alpha and any running tweens. Otherwise alpha is
            // snapped to from and earlier tweens on the graphic are killed without completing, so
            // they cannot overwrite it.
            if(from >= 0)
            {
                SetAlpha(target, from);
                target.DOKill();
            }
            // The object is activated so a hidden graphic can be seen; the CanvasGroup overload
            // does not change active state.
            target.gameObject.SetActive(true);

            Tweener t = target.DOFade(to, time).SetEase(ease);
            return t.SetUpdate(true);
        }

        public Tweener FadeIn(CanvasGroup target, float time = 0.3f, Ease ease = Ease.OutQuint, float to = 1f, float from = 0f)
        {
            if (from >= 0)
            {
                target.alpha = from;
                target.DOKill();
            }

            Tweener t = target.DOFade(to, time).SetEase(ease);
            return t.SetUpdate(true);
        }

        /// <summary>
        /// The fade starts from the current alpha and leaves other running tweens alone.
        /// </summary>
        public Tweener FadeTo(Image target, float to = 1f, float time = 0.3f, Ease ease = Ease.OutQuint)
        {
            Tweener t = target.DOFade(to, time).SetEase(ease);
            return t.SetUpdate(true);
        }

        public Tweener FadeFromTo(Image target, float from = 0f, float to = 1f, float time = 0.3f, Ease ease = Ease.OutQuint)
        {
            // Running fades are killed first, then alpha is set to from with red, green and blue
            // unchanged.
            target.DOKill();

            Color startColor = new Color(target.color.r, target.color.g, target.color.b, from);
            target.color = startColor;

            Tweener t = target.DOFade(to, time).SetEase(ease);
            return t.SetUpdate(true);
        }

        public Tweener FadeOut(Transform target, float time = 0.3f, Ease ease = Ease.InQuint, float to = 0f)
        {
            if (target.GetComponent<Image>() != null)
            {
                return FadeOut(target.GetComponent<Image>(), time, ease, to);
            }
            if (target.GetComponent<CanvasGroup>() != null)
            {
                return FadeOut(target.GetComponent<CanvasGroup>(), time, ease, to);
            }
            Debug.Log("Nothing to fade on '" + target.gameObject.name + "', please add a CanvasGroup or Image.");
            return null;
        }

        public Tweener FadeOut(Image image, float time = 0.3f, Ease ease = Ease.InQuint, float to = 0f)
        {
            // Earlier tweens are killed so that a running fade-in cannot fight this fade.
            image.DOKill();
            Tweener t = image.DOFade(to, time).SetEase(ease);
            return t.SetUpdate(true);
        }

        public Tweener FadeOut(CanvasGroup group, float time = 0.3f, Ease ease = Ease.InQuint, float to = 0f)
        {
            group.DOKill();
            Tweener t = group.DOFade(to, time).SetEase(ease);
            return t.SetUpdate(true);
        }
    }
}
