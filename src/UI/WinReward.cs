/*
 * Drives the reward panel on the win screen. Init stores a Reward and hides the panel's parent
 * when there is none. Otherwise SetReward picks the icon and localized name, and a paused DOTween
 * sequence is built for Animate to play. Hide kills that sequence, then builds and plays a closing
 * one in its place, so sequence always holds the latest animation. Reward is the small value
 * object the panel shows, built from a pack, from a category and amount, or from a GameReward.
 */
namespace UI
{
	using UnityEngine;
	using UnityEngine.UI;
	using I2.Loc;
	using DG.Tweening;
	using DG.Tweening.Core;
	using DG.Tweening.Plugins;
	using DG.Tweening.Plugins.Options;
	using App;
	using LorvaTor;
	using LorvaTor.Injection;
	
	
	public class WinReward : MonoBehaviour
	{
		[Header("VFX Layout")]
		public Image background;
		public VfxRenderer vfx;
		public CanvasGroup rays;
		
		[Header("Reward Layout")]
		public CanvasGroup rewardFadeGroup;
		public Image hardImage;
		public Image softImage;
		public Image packImage;
		public Text value;
		
		[Header("Text Layout")]
		public CanvasGroup textFadeGroup;
		public Localize title;
		public Localize rewardName;
		public Localize noRewardText;
		public Localize packSlotsFull;
		public Localize packInstant;
		
		private Sequence sequence;
		public Reward reward;
		
		
		// Initial state
		private void Awake ()
		{
			// Both groups start transparent, and the show sequence fades them in.
			textFadeGroup.alpha = 0;
			rewardFadeGroup.alpha = 0;
			
			packSlotsFull.gameObject.SetActive(false);
			packInstant.gameObject.SetActive(false);
		}
		
		
		// Inject
		private void Start ()
		{
			Injector.Inject(this);
		}
		
		
		// Set the object as the reward
		public void Init (Reward reward)
		{
			this.reward = reward;
			rays.gameObject.SetActive(reward != null);
			
			if (reward == null) {
				// With no reward the whole parent object is disabled and no sequence is built.
				transform.parent.gameObject.SetActive(false);
				return;
			}
			
			noRewardText.gameObject.SetActive(reward == null);
			title.gameObject.SetActive(reward != null);
			rewardName.gameObject.SetActive(reward != null);
			
			SetReward();
			ShowSequence();
		}
		
		
		// Start the animation
		public void Animate ()
		{
			sequence.Play();
		}
		
		
		// Magic number cornucopia galore
		private void ShowSequence ()
		{
			sequence = DOTween.Sequence();
			// The background scales from (1,0,1) to full size, so it opens vertically.
			sequence.Append(Animations.pop.PopFadeIn(background.transform, new Vector3(1, 0, 1), Vector3.one));
			
			// At 0.9 s into the sequence the text fades in over 0.75 s. A present reward also
			// shows its VFX and pops its icon group.
			sequence.InsertCallback(.9f, delegate() {
				Animations.fade.FadeIn(textFadeGroup, .75f, Ease.OutQuint, 1f, 0f);
				
				if (reward != null) {
					vfx.Show();

					// Skipped while another tween runs on the group, such as HideReward's fade.
					if (!DOTween.IsTweening(rewardFadeGroup)) {
						Animations.pop.PopFadeIn(rewardFadeGroup.transform, 2.4f, .8f, 1f, Ease.OutBack, 1f);
					}
				}
			});
			
			sequence.Pause();
		}
		
		
		private void HideSequence ()
		{
			sequence = DOTween.Sequence();
			// These fades start at once, outside the sequence; only the background collapse waits.
			Animations.fade.FadeOut(textFadeGroup, .5f, Ease.InQuint, 0f);
			
			if (reward != null) {
				rewardFadeGroup.DOKill();
				Animations.fade.FadeOut(rewardFadeGroup, .5f, Ease.InQuint, 0f);
			}
			
			// After 0.5 s, when the fades end, the background collapse is appended, flattening it
			// back toward (1,0,1).
			sequence.InsertCallback(.5f, delegate() {
				sequence.Append(Animations.pop.PopFadeOut(background.transform, new Vector3(1, 0, 1), .8f, Ease.InBack, 0f));
			});
			
			sequence.Pause();
		}
		
		
		// Set the image and text based on the gamereward
		private void SetReward ()
		{
			if (reward == null) return;
			string term = string.Empty;
			
			switch (reward.category) {
				case GameReward.Categories.hard: {
					hardImage.gameObject.SetActive(true);
					term = "store_currency_hard";
					// For example, a value of 50 shows "50x".
					value.text = string.Empty + reward.value + "x";
					value.gameObject.SetActive(true);
					break;
				}
				
				case GameReward.Categories.soft:
				// Any category other than hard or pack is shown as soft currency.
				default: {
					softImage.gameObject.SetActive(true);
					term = "store_currency_soft";
					value.text = string.Empty + reward.value + "x";
					value.gameObject.SetActive(true);
					break;
				}
				
				case GameReward.Categories.pack: {
					packImage.gameObject.SetActive(true);
					
					// A pack reward without a pack keeps the pack image visible but returns before
					// a name term is set.
					if (reward.pack == null)
						return;
					
					packImage.sprite = reward.pack.icon;
					term = Localization.GetPack(reward.pack);
					break;
				}
			}
			
			rewardName.SetTerm(term);
		}
		
		
		// What is says on the tinnnn
		public void Hide ()
		{
			sequence.Kill();
			HideSequence();
			Animate();
		}
		
		
		public void HideReward ()
		{
			// Killing first stops a running pop, so it cannot override the 0.7 s fade to zero.
			rewardFadeGroup.DOKill();
			rewardFadeGroup.DOFade(0, .7f);
		}
		
		
		public void SetPackSlotsFull ()
		{
			packSlotsFull.gameObject.SetActive(true);
		}
		
		
		public void SetInstantOpen ()
		{
			packInstant.gameObject.SetActive(true);
		}
		
		
		// Reward object identity
		public class Reward
		{
			public GameReward.Categories category;
			public float value;
			
			public Pack pack;
			public bool openNow;
			
			
			// If this is a pack reward
			public Reward (Pack pack) {
				this.category = GameReward.Categories.pack;
				this.pack = pack;
				// A pack always counts as one item.
				this.value = 1;
			}
			
			
			public Reward (GameReward.Categories category, float value) {
				this.category = category;
				this.value = value;
			}
			
			
			// Create it from the gamereward
			public Reward (GameReward gameReward) {
				this.category = gameReward.category;
				this.value = gameReward.value;
				this.pack = gameReward.pack;
			}
		}
	}
}
