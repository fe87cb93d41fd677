/*
 * Drives the daily mission button in the hub. It waits for levels and the workshop to load, and
 * hides itself when the mission manager reports the player ineligible. Otherwise it switches
 * between a countdown timer and a pulsing, selectable button, depending on whether a mission index
 * is available. When an unseen mission is available and the level select section is showing, it
 * plays a one-off alert animation, marks the mission seen and falls back into the looping pulse.
 * Selecting it opens the mission popup, and accepting a mission sets the level and pushes the
 * loadout scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LorvaTor;
using LorvaTor.UI;
using LorvaTor.Injection;
using App;
using Sound;
using DG.Tweening;
using I2.Loc;

namespace UI
{
	public class DailyMission : MonoBehaviour
	{
		/// <summary>
		/// Fires from CheckAvailable only when isAvailable changes from false to true, not on every
		/// check.
		/// </summary>
		public UnityEvent onAvailable = new UnityEvent();
	
		public ConnectionCallout noConnectionCalloutPrefab;
		public AudioClip alertClip;
	
		[Header("Layout")]
		public TimerView timerView;
	
		public Button button;
		public GameObject selectText;
		public Image packImage;
		public GameObject packImageHolder;
		public Image missionImage;
		public MissionPopup missionPopup;

		/// <summary>
		/// Becomes true only after eligibility has been checked and a mission index exists; it is
		/// reset to false whenever levels or missions are not loaded.
		/// </summary>
		[ReadOnly]
		public bool isAvailable = false;
	
		/// <summary>
		/// World position of the mission image taken in Awake, before any tween moves it; StopAnim
		/// snaps the image back here.
		/// </summary>
		private Vector3 giftImageBasePos;
		/// <summary>
		/// Anchored position taken in Awake; the end of NotifAnim tweens the image back to this
		/// point.
		/// </summary>
		private Vector3 missionImageBaseAnchPos;
		/// <summary>
		/// Handles to the looping pulse tweens started by AutoAnimate, so StopAnim can kill them.
		/// </summary>
		private List<Tweener> animTweeners = new List<Tweener>();
		private bool isAnimating = false;
		/// <summary>
		/// Stops CheckAvailable from reporting availability before CheckElligible has had a chance
		/// to deactivate this object.
		/// </summary>
		private bool elligibleChecked = false;
		private Sequence collectSequence;

		// Dependencies

		[Inject(false)]
		private App.MissionManager missionManager;

		[Inject(false)]
		private Hub hub;

		[Inject(false)]
		private LorvaTor.Scenes scenes;

		[Inject(false)]
		private App.GameData gameData;

		[Inject(false)]
		private App.LevelManager levels;

		[Inject(false)]
		private Workshop workshop;

		[Inject(false)]
		private GameSound gameSound;
	
		// Initializers

		void Awake()
		{
			if (timerView != null)
			{
				timerView.text.enabled = false;
			}
	
			if (packImage != null)
			{
				packImageHolder.gameObject.SetActive(false);
			}
	
			if (missionImage != null)
			{
				// Both base positions are read here so they describe the resting layout, not a
				// mid-animation state.
				giftImageBasePos = missionImage.rectTransform.position;
			}
	
			if (missionImage != null)
			{
				missionImageBaseAnchPos = missionImage.rectTransform.anchoredPosition;
			}
		}

		void Start()
		{
			// Injected fields are null until this call, so it must come before SetupLayout and
			// SetListeners, which use them.
			Injector.Inject(this);
	
			SetupLayout();
			SetListeners();
	
			// If levels are already loaded the workshop check runs now; otherwise it waits for
			// onLoaded.
			if (levels.loaded)
			{
				CheckWorkshop();
			}
			else
			{
				levels.onLoaded.AddListener(CheckWorkshop);
			}
		}

		void OnDestroy()
		{
			RemoveListeners();
		}

		// Event Handlers

		private void CheckWorkshop()
		{
			// CheckAvailable returns early until CheckElligible has run, so the two are queued in
			// this order.
			workshop.WhenLoaded(CheckElligible);
			workshop.WhenLoaded(CheckAvailable);
		}

		/// <summary>
		/// One-shot handler: it unsubscribes itself from the map's onSetupComplete, then retries
		/// the alert with a 0.5 second delay.
		/// </summary>
		private void OnLevelSelectComplete()
		{
			((hub.GetSectionByIndex(LevelSelect.SECTION_INDEX) as LevelSelect).GetCurrentMap()).onSetupComplete.RemoveListener(OnLevelSelectComplete);
			TrySelfSelectDelay(hub.currentSection, 0.5f);
		}

		private void TrySelfSelect(HubSection hubSection)
		{
			TrySelfSelectDelay(hubSection, 0);
		}

		/// <summary>
		/// Plays the alert only when a state exists, the button is available, the section is
		/// LevelSelect, and a mission index is set but not yet seen. If the map is still being set
		/// up, it defers to OnLevelSelectComplete instead.
		/// </summary>
		private void TrySelfSelectDelay(HubSection hubSection, float delay)
		{
			if (missionManager.state == null || !isAvailable)
			{
				return;
			}

			if (hubSection is LevelSelect)
			{
				if (missionManager.state.availableMissionIndex >= 0 && !missionManager.state.hasBeenSeen)
				{
					LevelSelect levelSelect = (hub.GetSectionByIndex(LevelSelect.SECTION_INDEX) as LevelSelect);
	

					if (levelSelect.GetCurrentMap().setupDone)
					{
						Delay.DelayCallTo(NotifAnim, delay, transform);
					}
					else
					{
						// Removing before adding leaves a single subscription, even if this runs
						// several times while setup is pending.
						levelSelect.GetCurrentMap().onSetupComplete.RemoveListener(OnLevelSelectComplete);
						levelSelect.GetCurrentMap().onSetupComplete.AddListener(OnLevelSelectComplete);
					}
				}
			}
		}

		private void CheckElligible()
		{
			if (!missionManager.IsEligible())
			{
				// Deactivating makes activeSelf false, which later keeps CheckAvailable from
				// raising onAvailable.
				gameObject.SetActive(false);
			}
			elligibleChecked = true;
		}

		private void CheckAvailable()
		{
			// Any missing load resets isAvailable to false, so a later successful check can raise
			// onAvailable again.
			if (levels == null || !levels.loaded || !missionManager.isLoaded || !elligibleChecked)
			{
				isAvailable = false;
				return;
			}
			// The !isAvailable test limits onAvailable to the false-to-true edge; repeated calls
			// while a mission stays available do nothing.
			if (gameObject.activeSelf && HasMission() && !isAvailable)
			{
				isAvailable = true;
				onAvailable.Invoke();
			}
		}

		private void SetListeners()
		{
			if (timerView != null)
			{
				timerView.onComplete.AddListener(UpdateLayout);
			}
	
			// A timer change rebuilds the whole layout, whereas the timer view finishing only
			// refreshes it.
			missionManager.onTimerChange.AddListener(SetupLayout);
	
			hub.onSectionChange.AddListener(TrySelfSelect);
		}

		private void RemoveListeners()
		{
			missionManager.onTimerChange.RemoveListener(SetupLayout);

			hub.onSectionChange.RemoveListener(TrySelfSelect);
			levels.onLoaded.RemoveListener(CheckWorkshop);
	
			workshop.onLoad.RemoveListener(CheckElligible);
			workshop.onLoad.RemoveListener(CheckAvailable);
		}

		/// <summary>
		/// Pushes the manager's timer into the timer view, then refreshes. It returns silently when
		/// the timer or the layout objects are missing.
		/// </summary>
		private void SetupLayout()
		{
			if (timerView == null || selectText == null || missionManager.timer == null)
			{
				return;
			}
	
			timerView.SetState(missionManager.timer);
	
			UpdateLayout();
		}

		/// <summary>
		/// Re-evaluates availability first so that TrySelfSelect sees the current isAvailable. It
		/// then toggles between button mode (select text, pulse) and timer mode (countdown text
		/// visible).
		/// </summary>
		private void UpdateLayout()
		{
			CheckAvailable();

			if (missionManager.state == null)
			{
				return;
			}

			TrySelfSelect(hub.currentSection);

			if (HasMission())
			{
				SetAsButton(true);
				selectText.SetActive(true);
				timerView.text.enabled = false;
			}
			else
			{
				SetAsButton(false);
				selectText.SetActive(false);
				timerView.text.enabled = true;
			}
		}

		/// <summary>
		/// A negative index means no mission. This reads missionManager.state directly, so the
		/// state must be set.
		/// </summary>
		private bool HasMission()
		{
			return missionManager.state.availableMissionIndex >= 0;
		}

		/// <summary>
		/// The isAnimating flag stops the pulse from being started twice or stopped when idle.
		/// Turning button mode off also resets the button scale.
		/// </summary>
		private void SetAsButton(bool state)
		{
			if (button == null)
			{
				return;
			}
	
			if (state)
			{
				if (!isAnimating)
					AutoAnimate();
			}
			else
			{
				if (isAnimating)
					StopAnim();
				button.transform.localScale = Vector3.one;
			}
		}

		protected void OnInformationPopup(InformationPopup popup)
		{
			popup.title.SetTerm("mission");
			popup.description.SetTerm("mission_lock");

			popup.ok.SetTerm("mission_lock_close");
		}
	
		/// <summary>
		/// Without a mission this shows a locked information popup. If CheckIsValid fails, it shows
		/// the no-connection callout. Otherwise it pauses the pulse while the mission popup opens.
		/// </summary>
		public void Select()
		{
			if (!HasMission())
			{
				InformationPopup.Show(scenes, null, OnInformationPopup);

				return;
			}

			if (!missionManager.CheckIsValid())
			{
				ConnectionCallout.SpawnNoConnection(noConnectionCalloutPrefab, hub.transform);
				return;
			}
		
			SetAsButton(false);
	
			// The scene callback restarts the pulse, and removes the popup again if the mission
			// index became negative while it loaded.
			scenes.Push("MissionPopup", delegate(SceneResult result)
			{
				SetAsButton(true);
				MissionPopup missionPopup = result.controller as MissionPopup;
				this.missionPopup = missionPopup;
				if (missionManager.state.availableMissionIndex < 0)
				{
					scenes.Remove("MissionPopup");
					return;
				}
				MissionAsset mission = missionManager.missions[missionManager.state.availableMissionIndex];
				// Passing OnAcceptMission lets the popup's start button lead into the loadout.
				missionPopup.SetMission(mission, OnAcceptMission);
			});
		}
	
		public void OnAcceptMission(MissionAsset mission)
		{
			// A mission with no level is ignored, and nothing is accepted.
			if (mission.Properties.MissionLevel == null)
			{
				return;
			}
			missionManager.AcceptMission(mission);
			gameData.level = mission.Properties.MissionLevel;
			scenes.Push("Loadout");
		}

		/// <summary>
		/// Alert timeline: over the first 0.15s the image grows to twice its size, moves to a fixed
		/// offset and brightens. At 0.15s it starts a yoyo wobble plus a 0.55s shake. At 0.70s it
		/// rotates, scales and moves back over 0.35s, and the pulse restarts when the move
		/// completes.
		/// </summary>
		private void NotifAnim()
		{
			StopAnim();
	
			isAnimating = true;
			RectTransform rt = missionImage.rectTransform;
			ColorTweaks color = missionImage.GetComponent<ColorTweaks>();
	
			float tiltTime = 0.15f;
			float shakeTime = 0.55f;
			float rotateTime = 0.05f;
			float scaleBackTime = 0.35f;
	
			// The sequence targets the image's RectTransform, so the DOKill on that transform in
			// StopAnim also cancels the pending callbacks.
			Sequence seq = DOTween.Sequence().SetTarget(rt);
			rt.DOScale(2f, tiltTime).SetEase(Ease.InOutSine);
			rt.DOAnchorPos(new Vector2(-24.4f, -14.5f), tiltTime).SetEase(Ease.InOutSine);
			color.SetAdd(0);
			color.SetSaturation(1f);
			Audio(alertClip);
			ColorAnimations.DoSaturation(color, 2f, tiltTime * 2f).SetEase(Ease.Linear);
			ColorAnimations.DoAdd(color, 0.7f, tiltTime * 2f).SetEase(Ease.Linear);
	
	
			seq.InsertCallback(tiltTime, delegate()
			{
				rt.DORotate(Vector3.forward * 5f, rotateTime, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops((int)(shakeTime / rotateTime), LoopType.Yoyo);
				rt.DOShakeAnchorPos(shakeTime, 3f, 20);
			});
	
			seq.InsertCallback(tiltTime + shakeTime, delegate()
			{
				rt.DORotate(Vector3.zero, rotateTime, RotateMode.Fast).SetEase(Ease.InOutSine);
				rt.DOScale(1f, scaleBackTime).SetEase(Ease.InOutSine);
				rt.DOAnchorPos(missionImageBaseAnchPos, scaleBackTime).SetEase(Ease.InOutSine).OnComplete(AutoAnimate);
				ColorAnimations.DoSaturation(color, 1f, scaleBackTime).SetEase(Ease.Linear);
				ColorAnimations.DoAdd(color, 0f, scaleBackTime).SetEase(Ease.Linear);
			});

			// Marking the mission seen here prevents TrySelfSelectDelay from replaying the alert.
			missionManager.SetAsSeen();
		}

		/// <summary>
		/// Kills all pulse and alert tweens and restores neutral colour, scale, position and
		/// rotation. It returns early, leaving isAnimating unchanged, unless both button and image
		/// exist.
		/// </summary>
		private void StopAnim()
		{
			if (button == null || missionImage == null)
			{
				return;
			}
	
			isAnimating = false;
			foreach(var anim in animTweeners) anim.Kill();
			missionImage.rectTransform.DOKill();
	
			ColorTweaks color = missionImage.GetComponent<ColorTweaks>();
			if (color != null)
			{
				DOTween.Kill(color);
				color.SetAdd(0f);
				color.SetSaturation(1f);
			}
	
			button.transform.localScale = Vector3.one;
			missionImage.rectTransform.localScale = Vector3.one;
			missionImage.rectTransform.position = giftImageBasePos;
			missionImage.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
		}

		/// <summary>
		/// Starts endless yoyo loops, each 0.9s one way: saturation to 2, add to 0.4525 (0.3 +
		/// 0.1525) and image scale to 1.1.
		/// </summary>
		private void AutoAnimate()
		{
			if (missionImage == null || button == null)
			{
				return;
			}
	
			isAnimating = true;
			animTweeners.Clear();
			float scale = 1.1f;
			float time = 0.9f;
	
	
			ColorTweaks color = missionImage.GetComponent<ColorTweaks>();
			if (color != null)
			{
				animTweeners.Add(ColorAnimations.DoSaturation(color, 2f, time).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo));
				animTweeners.Add(ColorAnimations.DoAdd(color, 0.3f + 0.1525f, time).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo));
			}
	
			animTweeners.Add(missionImage.transform.DOScale(scale, time).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo));
		}
	
		/// <summary>
		/// Plays a UI clip through gameSound, either immediately or after a delay tied to this
		/// transform. It does nothing without a sound service or clip.
		/// </summary>
		private void Audio(AudioClip clip, float volume = 1, float delay = 0)
		{
			if (gameSound == null || clip == null)
			{
				return;
			}
	
			if (delay > 0)
			{
				Delay.DelayCallTo(delegate()
				{
					gameSound.PlayUI(clip, volume);
				}, delay, transform);
			}
			else
			{
				gameSound.PlayUI(clip, volume);
			}
		}
	}
}
