/*
 * Fades and scales a CanvasGroup in and out, and deactivates the object while it is hidden. Awake
 * records the group's authored alpha and x scale so that Show can return to them. Show and Hide
 * both wait 0.2 seconds, and they start their scale tween only when the fade actually starts.
 */
using LorvaTor.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class Rays : MonoBehaviour
    {

        public bool startsHidden = true;

		float alpha;
		float scale;

		CanvasGroup group;

		void Awake()
        {
			group = GetComponent<CanvasGroup>();
			// These are cached before startsHidden zeroes the alpha, so Show still knows the
			// authored target.
			alpha = group.alpha;
			// Only the x scale is kept, and DOScale later applies it uniformly to all three axes.
			scale = transform.localScale.x;

            if (startsHidden)
            {
                group.alpha = 0;
                gameObject.SetActive(false); 
            }
        }

        public Tweener Show(float time = 2, float scaleTime = 2)
        {        
            gameObject.SetActive(true);

            if (scaleTime > 0)
            {
                // Collapses the object at once so the delayed scale-up grows from nothing. With
                // scaleTime 0 the current scale is left as it is.
                transform.localScale = Vector3.zero;
            }

            return group.DOFade(alpha, time).SetEase(Ease.OutQuint).SetDelay (0.2f).OnStart(
                delegate
                {
                    if (scaleTime > 0)
                    {
                        transform.DOScale (scale, scaleTime).SetEase(Ease.OutQuint);
                    }
                }
            );
        }
        public Tweener Hide(float time = 2, float scaleTime = 2)
        {
            return group.DOFade(0, time).SetEase(Ease.InQuint).SetDelay (0.2f).OnStart(
                delegate
                {
                    if (scaleTime > 0)
                    {
                        transform.DOScale (0, scaleTime).SetEase(Ease.InQuint);
                    }
                }
            ).OnComplete(() => gameObject.SetActive(false));         
        }
    }
}
