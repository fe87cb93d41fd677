/*
 * Shows achievement toasts one at a time, and the component's own active flag marks whether a
 * toast is on screen. Step and completion events from the manager are queued as items that each
 * hold an achievement and a star range. Next fills the icon and title from the head of the queue,
 * and Show slides the panel in and animates the stars. After a fixed stay, Hide slides the panel
 * out, and OnHideComplete either starts the next item or deactivates the object.
 */
using DG.Tweening;

using I2.Loc;

using LorvaTor;
using LorvaTor.Achievements;
using LorvaTor.Injection;

using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using UnityEngine.Events;

namespace UI{
	public class AchievementToaster : MonoBehaviour {

		/// <summary>
		/// One queued toast: stars below fromStep start lit, and stars from fromStep up to toStep
		/// (not including toStep) animate on.
		/// </summary>
		public class ToasterItem{

			public Achievement achievement;
			public int fromStep;
			public int toStep;
		}

		[Header("Sprites")]
		public Sprite starOff;
		public Sprite starOn;

		[Header("Layout")]
		public Image[] starImages;
		public RectTransform container;
		public Localize title;
		public Image icon;
		public Image iconOverlay;

		[Inject(false)]
		private AchievementManager manager;

		private ToasterItem currentItem;

		private RectTransform rectTransform;
		private Queue<ToasterItem> queue = new Queue<ToasterItem>();

		private Sequence sequenceStar;

		// Use this for initialization
		void Start () {
			// Injection must run before the listeners below, because they read manager.
			Injector.Inject(this);
			// Starting inactive lets the first Enqueue call Next directly.
			gameObject.SetActive(false);
			rectTransform = GetComponent<RectTransform>();

			manager.onAchievementStep.AddListener(OnAchievementStep);
			manager.onAchievementComplete.AddListener(OnAchievementComplete);
		}


		private void OnDestroy(){
			AnimationHelper.ClearAnchor(rectTransform);
		}


		private void OnAchievementStep(AchievementSteps achievement, AchievementSteps.Step step){
			// A step found at index 1 gives fromStep 1 and toStep 2, so star 0 starts lit and only
			// star 1 animates.
			int index = achievement.steps.LastIndexOf(step);
			Enqueue(achievement, index, index + 1);
		}


		private void OnAchievementComplete(Achievement achievement){
			//Already toasted with "OnAchievementStep" callback
			if(achievement is AchievementSteps){
				return;
			}
			Enqueue(achievement, 0, 3);
		}


		private void Enqueue(Achievement achievement, int fromStep, int toStep){
			ToasterItem item = new ToasterItem();
			item.achievement = achievement;
			item.fromStep = fromStep;
			item.toStep = toStep;

			queue.Enqueue(item);

			//A toast being shown takes the next one when it hides
			if(!gameObject.activeSelf){
				Next();
			}
		}


		private void Next(){
			currentItem = queue.Dequeue();

			//Get llaves de traducción, título y descripción
			if(currentItem.achievement.icon != null){
				icon.sprite = currentItem.achievement.icon;
			}

			if(currentItem.achievement.iconOverlay != null){
				iconOverlay.enabled = true;
				iconOverlay.sprite = currentItem.achievement.iconOverlay;
			}else{
				iconOverlay.enabled = false;
			}

			title.SetTerm(App.Localization.GetAchievement(currentItem.achievement));

			Show();
		}


		private void Show(){
			ResetStars();

			float time = 1;
			float stayTime = 2;

			gameObject.SetActive(true);
			// Returns the panel to its first recorded anchored position and kills its tweens, so
			// each toast slides from the same spot.
			AnimationHelper.ResetAnchor(rectTransform);
			Animations.slide.SlideIn(rectTransform, new Vector2(0, 100), time, Ease.Unset, -1, 1)
				.SetEase(Ease.OutBack)
				.OnComplete(()=>
					{
						AnimateStars();
						// The last of three stars finishes at 1.5 s, before Hide starts 2 s after
						// the slide in completes.
						Animations.DelayCallTo(Hide, stayTime, transform);
					}
				);
		}


		private void Hide(){
			float time = 1;
			Animations.slide.SlideOut(rectTransform, new Vector2(0, 30), time, Ease.Unset, -1, 0)
				.OnComplete(OnHideComplete)
			;

		}


		private void OnHideComplete(){
			if(queue.Count > 0){
				Next();
			}else{
				gameObject.SetActive(false);
			}
		}


		private void ResetStars(){
			//If there are image assigned
			if(starImages.Length == 3 && starImages[2] != null){
				//and we dont draw extra stars if not needed
				for(int i = 0; i < 3; i ++){
					if(i < currentItem.fromStep){
						starImages[i].sprite = starOn;
					}else{
						starImages[i].sprite = starOff;
					}
				}
			}
		}


		private void AnimateStars(){

			float delay = 0.25f;

			//If there are image assigned
			if(starImages.Length == 3 && starImages[2] != null){
				//and we dont draw extra stars if not needed
				//Only animate what needed to animate
				for(int i = currentItem.fromStep; i < currentItem.toStep; i ++){
					// Each delay is 0.5 s later than the one before: with fromStep 0 and toStep 3,
					// stars start at 0.25, 0.75 and 1.25 s.
					AnimateStar(i, delay);
					delay += 0.5f;
				}
			}
		}


		private void AnimateStar(int starIndex, float delay){
			Image star = starImages[starIndex];

			float popTime = 0.05f;
			float shrinkTime = 0.2f;

			sequenceStar = DOTween.Sequence();
			sequenceStar.InsertCallback(delay, () => 
				{
					// SetUpdate(true) makes these tweens ignore Time.timeScale.
					star.rectTransform.DOScale(1.25f, popTime)
						.SetEase(Ease.OutSine)
						.SetUpdate(true);
				}
			).SetUpdate(true);

			sequenceStar.InsertCallback(delay + popTime, () => 
				{
					// The lit sprite is swapped in at the peak of the 1.25 pop, then the star
					// shrinks back to 1 over 0.2 s.
					star.sprite = starOn;

					star.rectTransform
						.DOScale(1f, shrinkTime)
						.SetEase(Ease.InOutSine)
						.SetUpdate(true);
					
				}
			).SetUpdate(true);
		}
	}
}
