/*
 * Plays one animated movie. Play shows the object, fades the cover image out, triggers the
 * animator and starts the audio clip. Hide fades the cover back in and the audio out, then
 * deactivates the object and raises onHideComplete.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using LorvaTor;
using LorvaTor.UI;
using LorvaTor.Injection;

namespace UI
{
	[RequireComponent(typeof(Animator), typeof(AudioSource))]
	public class MoviePlayer : MonoBehaviour
	{
		[Header("Layout")]
		public Animator animator;
		public Image foreground;
		public PointerListener overlayButton;

		[Header("Audio")]
		public AudioClip audioClip;
		public AudioSource source;

		bool hiding = false;

		[Inject(false)]
		private Sound.GameSound gameSound;

		[Header("Event")]
		public UnityEvent onHideComplete = new UnityEvent();
		
		private void Awake()
		{
			gameObject.SetActive(false);

			if (overlayButton != null)
			{
				overlayButton.onClick.AddListener(Hide);
			}

			foreground.gameObject.SetActive(true);
		}

		private void Start()
		{
			Injector.Inject(this);
		}

		public void Play()
		{
			// Start does not run while the object is inactive, so injection is repeated here
			// before gameSound is used.
			Injector.Inject(this);

			gameObject.SetActive(true);

			foreground.DOFade(0, 0.5f);

			Trigger("Play");

			if (audioClip != null)
			{
				gameSound.Play(audioClip, null, volume: 1, source: source);	
			}
		}

		public void Hide()
		{
			// Ignores repeated Hide calls, such as several overlay clicks, while the fade is still
			// running.
			if (hiding)
			{
				return;
			}

			float time = 0.5f;

			hiding = true;

			foreground.DOKill();
			foreground.DOFade(1, time);

			// SetUpdate(true) keeps the audio fade running when Time.timeScale is 0. It outlasts
			// the 0.5 s image fade by 0.2 s, and its completion ends the hide.
			DOTween.To(() => source.volume, x => source.volume = x, 0, time + 0.2f)
				.SetUpdate(true)
				.OnComplete(OnHideComplete);
		}

		public void OnHideComplete()
		{
			gameObject.SetActive(false);
			hiding = false;
			onHideComplete.Invoke();
		}

		private void Trigger(string trigger)
		{
			animator.SetTrigger(Animator.StringToHash(trigger));
		}
	}

}
