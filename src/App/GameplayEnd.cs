/*
 * Carries a session from the moment Gameplay.End calls Init to the end screen. It halts play,
 * fills in the result, then either opens the last-chance popup or runs the end sequence. That
 * sequence collects the pickups still lying around, plays the hud vignette, grants rewards, takes
 * a screenshot and pushes WinLevel with it as the background; once that is shown it logs analytics
 * and removes the gameplay scenes. Fields are injected in Init rather than Start.
 */
using UI;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;

namespace App
{
	[RequireComponent(typeof(Gameplay))]
	public class GameplayEnd : MonoBehaviour
	{
		[Inject] LevelManager levelManager;
		[Inject] Scenes scenes;
		[Inject] Sound.GameSound gameSound;
		[Inject] PackManager packs;
		[Inject] Wallet wallet;
		[Inject] Hud hud;
		[Inject] MissionManager missions;
		[Inject] GameAnalytics analytics;
		[Inject] GameRewards rewards;

		public static float endDelay = 2f;
		public static float endDelayWithResources = 2.7f;

		Gameplay gameplay;
		GameResult result;
		WinChancePopup lastChance;

		void Start()
		{
			gameplay = GetComponent<Gameplay>();
			// Stays disabled until Init runs.
			enabled = false;
		}

		public void Init(bool won)
		{
			// Ending twice is refused; LastChance sets state back to PLAY, so a later End passes
			// this check again.
			if (gameplay.state == Gameplay.GameplayState.END)
			{
				Debug.LogWarning("Already ending gameplay");
				return;
			}

			Injector.Inject(this);
			enabled = true;

			gameplay.Pause();
			gameplay.state = Gameplay.GameplayState.END;
			gameplay.onEnd.Invoke(gameplay);
			// Snaps the scale to 1 and drops the tween that Pause started, then eases to 0 over 2
			// s.
			gameplay.speed.Set(1, 0);
			gameplay.speed.Set(0, 2).SetEase(Easing.SineInOut);
			gameplay.state = Gameplay.GameplayState.END;

			result = gameplay.data.result;
			result.won = won;
			result.stars = 0;
			// Fraction of waves called early: 3 of 12 gives 0.25. A wavesTotal of 0 makes this
			// float division yield NaN or infinity rather than throw.
			result.wavesEarlyPercent = ((float)result.wavesCalledEarly) / result.wavesTotal;

			// A win sets stars before the end screen; a loss shows the popup only while
			// hasOneLastChance holds.
			if (won) { SetStars(); ShowEndScreen(); }
			else if (gameplay.hasOneLastChance) { ShowLastChance(); }
			else { ShowEndScreen(); }
		}

		void SetReward()
		{
			if (missions.CurrentMission != null)
			{
				if (result.won)
				{
					result.missionReward = missions.CompleteMission();
					// A mission reward that includes a pack is flagged to open now instead of
					// going through rewards.Give.
					if (result.missionReward.pack != null)
					{
						result.openNow = true;
					}
					else
					{
						rewards.Give(result.mission);
					}
				}
				else
				{
					missions.ClearMission();
				}
			}
			else
			{
				var isFull = packs.IsFull();
				result.pack = rewards.Give(result, gameplay);

				// if user reward pack but slot was already full, we open the forced one
				if (isFull && result.pack != null)
				{
					result.pack = rewards.allSlotsFullPack;
					result.openNow = true;
				}
			}
		}

		void SetStars()
		{
			// Compares remaining life with starting life. With 10 lives, 10 left gives 3 stars, 6
			// to 9 gives 2 and 1 to 5 gives 1, because 10 / 2 is 5 in integer division.
			result.stars = GetNumberOfStars(gameplay.life, result.livesTotal);
			var parameters = gameplay.difficultyParameters;
			// The best score is saved only when it improves and no mission is active.
			if (result.stars > parameters.stars && missions.CurrentMission == null)
			{
				parameters.stars = result.stars;
				levelManager.Save();
			}
		}

		int GetNumberOfStars(int life, int maxLife)
		{
			if (life == maxLife) { return 3; }
			if (life > maxLife / 2) { return 2; }
			if (life > 0) { return 1; }
			return 0;
		}

		void ShowLastChance()
		{
			scenes.Push("WinChancePopup", sceneResult =>
			{
				lastChance = sceneResult.controller as WinChancePopup;
				lastChance.onComplete += OnChancePopupComplete;
			});
		}

		void OnChancePopupComplete(WinChancePopup popup)
		{
			// A positive answer only records the use here; nothing else in this class resumes
			// play.
			if (popup.positive)
			{
				gameplay.data.result.lastChanceUsed = true;
				lastChance = null;
				return; // User has chance
			}
			ShowEndScreen();
		}

		void ShowEndScreen()
		{
			UI.Animations.DelayCallTo(OnShowEndScreen, 0.5f, transform);
		}

		void OnShowEndScreen()
		{
			bool hasResources = false;
			// Each remaining pickup is collected so it counts in the result; finding any lengthens
			// the wait from 2 to 2.7 s.
			foreach (var resourcePickup in FindObjectsOfType<ResourcePickup>())
			{
				hasResources = true;
				gameplay.PickupResource(resourcePickup);
			}

			var delay = hasResources ? endDelayWithResources : endDelay;
			// The vignette plays over the second half of the wait.
			var vignette = hud.EndVignette(result.won, delay * 0.5f);
			vignette.SetDelay(delay * 0.5f);
			UI.Animations.DelayCallTo(EndScreenDelayComplete, delay, transform);
		}

		void EndScreenDelayComplete()
		{
			gameplay.onEndComplete.Invoke(gameplay);
			// Rewards are granted only after onEndComplete has fired.
			SetReward();
			gameplay.gameCamera.GetComponent<Screenshot>().Take(OnScreenshotComplete);
			gameplay.speed.Set(0.1f, 0.5f);
			gameSound.StopMusic();
		}

		void OnScreenshotComplete(Texture2D screenshot)
		{
			scenes.Push("WinLevel", (result) =>
            {
                var winLevel = result.controller as WinLevel;
                winLevel.background.SetFreezeFrame(screenshot, OnEndScreenshotDisplayed);
            });
		}

		void OnEndScreenshotDisplayed()
		{
			analytics.LevelEnd(gameplay.data);
			// Restores a scale of 1 before the gameplay scenes are removed.
			gameplay.speed.Set(1, 0);
			gameplay.Destroy();
		}
	}
}
