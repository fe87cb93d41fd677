using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

using UnityEngine.Events;

using System;

using LorvaTor;
using LorvaTor.Achievements;

using DG.Tweening;

using UI;

using App;
using static App.Store;

/// <summary>
/// Attach this to the given item 
/// </summary>
/// 

namespace UI{
	[ExecuteInEditMode]
	public class AchievementListItem : MonoBehaviour {

		public ItemEvent onAction = new ItemEvent();
		
		[ReadOnly]
		public int index;
		[HideInInspector]
		public RectTransform currentFooter;

		[Header("Achievement")]
		public Achievement achievement;
		public Level level;

		[Header("Vfx")]
		[ReadOnly]
		public Resource output;
		[ReadOnly]
		public Pack outputPack;
		
		[Header("Display")]
		public Localize titleHolder;
		public Localize descriptionHolder;

		public RectTransform levelHolder;
		public Image iconHolder;
		public Image iconOverlayHolder;

		public Footers progressFooters;
		public Button collectButton;

		[Header("Rewards")]
		[ReadOnly]
		public GameReward reward; 
		[ReadOnly]
		public AchievementSteps.Step rewardStep; 

		[Tooltip("When the 'Collect' button is clicked")]
		public ItemEvent onClick = new ItemEvent();
		public NotificationEvent onNotificationAdd = new NotificationEvent();

		[ReadOnly]
		public int value = 10;

		[Serializable]
		public class Footers{
			[Header("Icons")]
			public ResourceIcons resourceIcons;

			[Header("Ready To Collect")]
			public RectTransform collect;
			public Text collectAmount;
			public Image collectIcon;


			[Header("In Progress")]
			public RectTransform inProgress;
			public Text inProgressAmount;
			public Image inProgressIcon;
			public ProgressCounter inProgressCounter;


			[Header("Completed")]
			public RectTransform completed;

		}
		[Serializable]
		public class Level{
			[ReadOnly]
			public int level;

			[Header("Icons")]
			public Sprite icon_StarOn;
			public Sprite icon_StarOff;
		}

		[Serializable]
		public class ItemEvent : UnityEvent<AchievementListItem>{}
		public class NotificationEvent : UnityEvent<int>{}

		public void Awake(){
			
			//If they are active in edition mode, disable
			progressFooters.collect.gameObject.SetActive(false);
			progressFooters.completed.gameObject.SetActive(false);
			progressFooters.inProgress.gameObject.SetActive(false);

		}

		void OnDestroy(){
			if(achievement != null){
				achievement.onChange.RemoveListener(RefreshContent);
			}
		}


		public void Init(){

			RefreshContent(achievement);
			achievement.onChange.RemoveListener(RefreshContent);
			achievement.onChange.AddListener(RefreshContent);

			if(achievement.icon != null){
				iconHolder.sprite = achievement.icon;
			}

			if(achievement.iconOverlay != null){
				iconOverlayHolder.enabled = true;
				iconOverlayHolder.sprite = achievement.iconOverlay;
			}else{
				iconOverlayHolder.enabled = false;
			}

		}

		public void RefreshContent(Achievement theAchievement){

			ResfreshLevel();
			RefreshFooter();
			RefreshDescription();
		}

		public void RefreshDescription(){

			//Get llaves de traducción, título y descripción
			string titleKey = App.Localization.GetAchievement(achievement);

			titleHolder.GetComponent<Localize>().SetTerm(titleKey);
			descriptionHolder.GetComponent<Localize>().SetTerm(titleKey + "_desc");

			Text descriptionHolderText = descriptionHolder.GetComponent<Text>();

			//Some products have placeholder for extra filling of words
			if(descriptionHolderText == null || !descriptionHolderText.text.Contains("{0}")){
				return;
			}

			string extra = string.Empty;

			int theLevel = level.level;

			if(currentFooter == progressFooters.collect){
				theLevel --;
			}

			switch(achievement.descriptionFillingType){
				case Achievement.DescriptionFilling.NextAmountToReach:
					float requiredAmount = 0;

					if(achievement is AchievementSteps){
						AchievementSteps achievementSteps = achievement as AchievementSteps;

						int nextStep = Mathf.Clamp(theLevel, 0, 2);
						if(nextStep > 0){
							requiredAmount = achievementSteps.steps[nextStep].at - achievementSteps.steps[nextStep - 1].at;
						}else{
							requiredAmount = achievementSteps.steps[nextStep].at;
						}

					}else{
						requiredAmount = achievement.total;
					}

					extra = string.Empty + requiredAmount;
					break;
				case Achievement.DescriptionFilling.EasyMediumHard:
					extra = App.Localization.Localize("difficulty_easy");
					if(theLevel == 1){
						extra = App.Localization.Localize("difficulty_normal");
					}else if(theLevel >= 2){
						extra = App.Localization.Localize("difficulty_hard");
					}
					break;
				default:
					break;
			}

			descriptionHolderText.text = string.Format(descriptionHolderText.text, extra);
			
		}

		public void ResfreshLevel(){
			level.level = 0;

			if(achievement is AchievementSteps){

				AchievementSteps achievementSteps = achievement as AchievementSteps;

				float progress = achievement.state.progress;
				
				if(achievementSteps.steps.Count > 3){
					Debug.LogError("An Achievement should not contain more than 3 steps.");
				}

				for(int i = 0; i < 3; i++){
					if(progress >= achievementSteps.steps[i].at){
						level.level ++;
					}
				}
			}else{
				
				//Achievement rules don't match 
				//Achievement shoult be fullfilled, then is already completed
				//This is handled in the footer method
				if(achievement.state.progress >= 1){
					level.level = 3;
				}
			}

			//No level holder assigned to draw the number of stars on the UI
			if(levelHolder == null){
				return;
			}

			for(int i = 0; i < 3; i++){
				Image thisStarImage = levelHolder.GetChild(i).GetComponent<Image>();

				if(thisStarImage != null){
					if(i < level.level){
						thisStarImage.sprite = level.icon_StarOn;
					}else{
						thisStarImage.sprite = level.icon_StarOff;
					}
				}
			}
		}

		public void RefreshFooter(){

			if(achievement is AchievementSteps){
				
				AchievementSteps achievementSteps = achievement as AchievementSteps;

				for(int i = 0; i < level.level; i++){
					if(!achievementSteps.steps[i].state.collected && achievementSteps.steps[i].reward != null){

						//We activate/ deactivate here the footers, to make sure all of them don't share the same state
						SetFooterTo(progressFooters.collect);
						return;
					}
				}

				if(level.level >= 3){
					SetFooterTo(progressFooters.completed);
					return;
				}
			}else{
				if(achievement.IsComplete()){
					if(achievement.state.collected){
						SetFooterTo(progressFooters.completed);
					}else{
						SetFooterTo(progressFooters.collect);
					}
					return;
				}
			}

			SetFooterTo(progressFooters.inProgress);
		}

		protected virtual void SetFooterTo(RectTransform footer){
			
			RectTransform oldFooter = currentFooter;
			
			if(currentFooter != null){
				currentFooter.gameObject.SetActive(false);

				if(currentFooter == progressFooters.collect){
					collectButton.GetComponent<Button>().onClick.RemoveListener(OnButtonClick);
				}
			}
			
			currentFooter = footer;
			currentFooter.gameObject.SetActive(true);

			//At this point the visual footer is asignet
			if(footer == progressFooters.collect){
				FooterCollect();
			}else if(footer == progressFooters.inProgress){
				FooterInProgress();
			}

			if(currentFooter == progressFooters.collect){
				collectButton.GetComponent<Button>().onClick.AddListener(OnButtonClick);
			}
			
			//Notification calculation
			//If it was a complete footer, and the 'wnat to collect' is asigned, substract because of the UI delay
			//if not, just rely in the assignet 
			if(oldFooter == progressFooters.collect){
				
				//There is a notification, but it is about to be collected, display delayed
				//Preventing flooding of notifications
				if(currentFooter == progressFooters.collect){
					Animations.slide.SlideIn(progressFooters.collect, Vector2.left * 150, 1.5f, Ease.OutQuint, 0.4f);
				}else{
					//there is a notification, and won't be collected ( was in infinite times achievement for example )
					onNotificationAdd.Invoke(-1);
				}

			}else if(currentFooter == progressFooters.collect){
				onNotificationAdd.Invoke(1);
			}

		}

		protected virtual void FooterInProgress(){

			if(level.level >= 3){
				Debug.LogError("An achievemement (" + achievement.name + ") was asigned a 'InProgressFooter' while it is level " + level.level + ". It should not happen.");
				return;
			}

			currentFooter = progressFooters.inProgress;

			GameReward iprGameReward = null;

			if(achievement is AchievementSteps){
				AchievementSteps achievementSteps = achievement as AchievementSteps;

				//We just assign the right step when a definitive reward exists, otherwise the achievement would be it't own reward
				rewardStep = achievementSteps.steps[level.level];
				iprGameReward = rewardStep.reward as GameReward;
		
			}else{
				//Just assign the individual reward if it is not a definitive package
				iprGameReward = achievement.reward as GameReward;
			}

			if(iprGameReward != null){
				progressFooters.inProgressAmount.text = iprGameReward.value + "X";
				
				switch(iprGameReward.category){
					case GameReward.Categories.soft:
						progressFooters.inProgressIcon.sprite = progressFooters.resourceIcons.soft;
						break;
					case GameReward.Categories.hard:
						progressFooters.inProgressIcon.sprite = progressFooters.resourceIcons.hard;
						break;
					case GameReward.Categories.pack:
						progressFooters.inProgressIcon.sprite = iprGameReward.pack.icon;
						break;
					default: 
						break;
				}

			}else{
				progressFooters.inProgressAmount.text = "error_no_reward";
				progressFooters.inProgressIcon.sprite = null;
			}

			int iprMaxValue = 0;
			int iprMinValue = 0;
			float iprCurrentValue = 0;


			if(achievement is AchievementSteps){

				AchievementSteps theAchievementSteps = (AchievementSteps)achievement;
				AchievementSteps.Step achievementStep = theAchievementSteps.steps[level.level];
				iprMaxValue = (int)achievementStep.at;

				//Prevent error for not going back negative or out of bounds
				if(level.level > 0){
					iprMinValue = (int)theAchievementSteps.steps[(level.level - 1)].at;
				}
			}else{
				iprMaxValue = (int)achievement.total;
			}

			iprCurrentValue = achievement.Progress;

			progressFooters.inProgressCounter.Total = iprMaxValue - iprMinValue;
			progressFooters.inProgressCounter.SetValue(iprCurrentValue - iprMinValue);
			
			//To make sure this value is assigned to the right object refrence
			currentFooter = progressFooters.inProgress;
		}

		protected virtual void FooterCollect(){
			//Set the current footer
			currentFooter = progressFooters.collect;
			currentFooter.GetComponent<CanvasGroup>().alpha = 1f;
			Animations.fade.FadeIn(progressFooters.collect, 0.3f, Ease.OutQuint);
			
			reward = null;
			rewardStep = null;
			
			//Refresh stored values
			if(achievement is AchievementSteps){
				AchievementSteps achievementSteps = achievement as AchievementSteps;
				
				//Get the first un-collected achievement to obtain the amount and icon from
				//No step is stored locally and index is just used once so it's fine
				int index = 0;
				for(index = 0; index < level.level; index++){
					if(!achievementSteps.steps[index].state.collected){
						rewardStep = achievementSteps.steps[index];
						reward = rewardStep.reward as GameReward;
						break;
					}
				}
				
			}else{
				//Depending on what we want to collect
				reward = achievement.reward as GameReward;
			}
			
			
			//Ignore if there's no information for rewards
			if(reward != null){
				
				progressFooters.collectAmount.text = reward.value + "x";
				//For the instantiation 
				value = (int)reward.value;
				
				switch(reward.category){
					
					case GameReward.Categories.soft:
						progressFooters.collectIcon.sprite = progressFooters.resourceIcons.soft;
						output = Resource.soft;
						outputPack = null;
						break;
						
					case GameReward.Categories.hard:
						progressFooters.collectIcon.sprite = progressFooters.resourceIcons.hard;
						output = Resource.hard;
						outputPack = null;
						break;
						
					case GameReward.Categories.pack:
						progressFooters.collectIcon.sprite = reward.pack.icon;
						output = Resource.pack;
						outputPack = reward.pack;
						break;
						
					default: 
						break;
				}
			}

			collectButton.interactable = true;
		}

		protected virtual void OnButtonClick(){
			onClick.Invoke(this);
		}
	}
}
