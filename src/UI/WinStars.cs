/*
 * Plays the star rating at the end of a level. Start hides the stars and builds a paused sequence
 * that darkens the backdrop. For each of the first total stars, the sequence pops the star in with
 * its sound and spawns a VFX shortly after. Animate plays the sequence, so total must be set
 * before Start runs. The sequence ignores the game's time scale, so it plays even when time is
 * stopped.
 */
namespace UI
{
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	using DG.Tweening.Core;
	using DG.Tweening.Plugins;
	using DG.Tweening.Plugins.Options;
	using LorvaTor;
	using LorvaTor.Injection;
	using Sound;
	
	
	public class WinStars : MonoBehaviour
	{
		[Inject(false)]
		private GameSound gameSound;
		
		
		[Header("Items")]
		public Image star1;
		public Image star2;
		public Image star3;
		public CanvasGroup black;
		
		
		[Header("VFX")]
		public VfxSpawner spawner1;
		public VfxSpawner spawner2;
		public VfxSpawner spawner3;
		public Vfx vfx;
		
		
		[Header("VFX")]
		public AudioClip clipStar1;
		public AudioClip clipStar2;
		public AudioClip clipStar3;
		
		
		[HideInInspector]
		public float total = 3;
		public float delayPerStar = .6f;
		public float timePerStar = .3f;
		private Sequence sequence;
		
		
		public float GetTotalTime ()
		{
			// The defaults give 3 * .3 + 2 * .6 = 2.1 s. The .6 s start delay used in Start is not
			// included.
			return total * timePerStar + (total - 1) * delayPerStar;
		}
		
		
		private void Start ()
		{
			Injector.Inject(this);
			
			black.alpha = 0;
			Animations.fade.SetAlpha(star1, 0);
			Animations.fade.SetAlpha(star2, 0);
			Animations.fade.SetAlpha(star3, 0);
			
			float startDelay = .6f;
			float vfxDelayRatio = .25f;
			
			sequence = DOTween.Sequence();
			sequence.SetUpdate(isIndependentUpdate:true);
			
			sequence.InsertCallback(.0f, delegate {
				// The backdrop fades to full over 3 s.
				black.DOFade(1f, 3).SetEase(Ease.OutQuint).SetUpdate(isIndependentUpdate:true);
			});
			
			// Star 1
			if (total > 0) {
				sequence.InsertCallback(startDelay, delegate {
					Animations.pop.PopFadeIn(star1.transform, time:timePerStar, to:1.5f);
					Audio(clipStar1);
				});
				
				sequence.InsertCallback(startDelay + timePerStar * vfxDelayRatio, delegate {
					spawner1.Spawn(vfx);
				});
			}
			
			// Star 2
			if (total > 1) {
				sequence.InsertCallback(startDelay + delayPerStar, delegate {
					Animations.pop.PopFadeIn(star2.transform, time:timePerStar, to:1.5f);
					Audio(clipStar2);
				});
				
				sequence.InsertCallback(startDelay + timePerStar * vfxDelayRatio + delayPerStar, delegate {
					spawner2.Spawn(vfx);
				});
			}
			
			// Star 3
			if (total > 2) {
				sequence.InsertCallback(startDelay + delayPerStar * 2, delegate {
					Animations.pop.PopFadeIn(star3.transform, time:timePerStar, to:1.5f);
					Audio(clipStar3);
				});
				
				sequence.InsertCallback(startDelay + timePerStar * vfxDelayRatio + delayPerStar * 2, delegate {
					spawner3.Spawn(vfx);
				});
			}
			
			sequence.Pause();
		}
		
		
		// Start the animation
		public void Animate ()
		{
			sequence.Play();
		}
		
		
		private void Audio (AudioClip clip, float volume=1, float delay=0)
		{
			// Sound is skipped when no GameSound was injected or the clip is unset.
			if (gameSound == null || clip == null) return;
			
			// A positive delay defers the play through Delay.DelayCallTo; the calls in Start pass
			// none.
			if (delay > 0) {
				Delay.DelayCallTo(delegate() {
					gameSound.PlayUI(clip, volume);
				}, delay, transform);
			}
			else {
				gameSound.PlayUI(clip, volume);
			}
		}
	}
}
