/*
 * Short feedback tweens on a Transform's scale or position. Each can first complete any tweens
 * already running on the target, uses the shared curves when Animations.curves is set, and ignores
 * Time.timeScale.
 */
using UnityEngine;
using LorvaTor;

using DG.Tweening;

namespace UI{
	
	public class FeedbackAnimations{
		//+++++++++++++++       FEEDBACK ANIMATIONS        +++++++++++++
		public Tweener Bloop(Transform target, float time = 0.25f, float fromScale = 1.1f, float toScale = 1, bool killTweens = true){

			//Kill tweenings
			if(killTweens){
				// DOKill(true) completes running tweens, so they jump to their end values before
				// the new one starts.
				target.DOKill(true);
			}
			
			target.localScale = new Vector3(fromScale, fromScale, fromScale);
			
			if(Animations.curves != null){
				return target.DOScale(toScale, time).SetEase(Animations.curves.bloop).SetUpdate(true);
			}else{
				return target.DOScale(toScale, time).SetEase(Ease.OutQuint).SetUpdate(true);
			}
		}
		
		public Tweener PopScale(Transform target, float time = 0.5f, float fromScale = 1.1f, TweenCallback onComplete = null, float toScale = 1, bool killTweens = true){

			//Kill tweenings
			if(killTweens){
				target.DOKill(true);
			}
			
			// Time is split into a quarter and three quarters: time 0.5 gives 0.125 s to
			// fromScale, then 0.375 s to toScale. The returned tweener covers only the first part,
			// and onComplete runs after the second.
			return target.DOScale(fromScale, time * 0.25f)
				.SetEase(Ease.InOutQuint)
				.SetUpdate(true)
					.OnComplete(()=>
						{
							target.DOScale(toScale, time * 0.75f)
								.SetEase(Ease.OutBack)
								.SetUpdate(true)
								.OnComplete(onComplete);
						}
					);
		}
		
		
		public Tweener ErrorScale(Transform target, float scale = 1, float time = 0.2f, bool killTweens = true){
			// A negative scale means the current x scale is used as the rest size.
			if(scale < 0){
				scale = target.localScale.x;
			}

			//Kill tweenings
			if(killTweens){
				target.DOKill(true);
			}
			
			// Starts at 80 percent, so scale 1 begins at 0.8 and springs back to 1.
			target.localScale = new Vector3(scale * .8f, scale * .8f, scale * .8f);
			
			if(Animations.curves != null){
				return target.DOScale(scale, time).SetEase(Animations.curves.error).SetUpdate(true);
			}else{
				return target.DOScale(scale, time).SetEase(Ease.OutElastic).SetUpdate(true);
			}
		}
		
		public Tweener Error(Transform target, float amplitude = 3.5f, float time = 0.4f, bool killTweens = true){
			//Kill tweenings
			if(killTweens){
				target.DOKill(true);
			}
			
			// Shakes with vibrato 15 and randomness 90, with no snapping, and the shake fades out
			// over time.
			return target.DOShakePosition(time, amplitude, 15, 90, false, true).SetUpdate(true);
		}
	}
}
