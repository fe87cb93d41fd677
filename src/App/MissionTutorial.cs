/*
 * Walks the player from the level select map into a daily mission. The first step waits for every
 * hub section and then for the current map's setup before advancing. Tapping the spotlit daily
 * mission button presses it and waits for the mission popup scene, whose panel and start button
 * are then spotlit. The tutorial is marked complete, without exiting, as soon as the start button
 * is shown. Tapping start exits and then starts the mission.
 */
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
	/// <summary>
	/// A basic tutorial
	/// </summary>
	public class MissionTutorial : BaseHubTutorial
	{
		private LevelSelect		levelSelect;
		private DailyMission	dailyMission;
		private MissionPopup	missionPopup;

		//
		public MissionTutorial()
		{
		}

		#region Steps

		private void Step_mission_0()
		{
			dailyMission = hub.dailyMission;
			hub.WhenAllSectionLoaded(OnAllSectionLoaded);
		}

		/// <summary>
		/// The map may already be set up by the time the hub finishes loading, so setupDone is
		/// checked first; otherwise the step would wait for an event that has already fired.
		/// </summary>
		private void OnAllSectionLoaded()
		{
			levelSelect = hub.GetSectionByIndex(HubHome.Section.LevelSelect) as LevelSelect;
			LevelSelectMap map = levelSelect.GetCurrentMap();
			if (map.setupDone)
			{
				OnSetupComplete();
				return;
			}
			map.onSetupComplete.AddListener(OnSetupComplete);
		}

		private void OnSetupComplete()
		{
			// Removing the listener keeps a later map setup from calling Next a second time.
			levelSelect.GetCurrentMap().onSetupComplete.RemoveListener(OnSetupComplete);

			//
			Delay.DelayCallTo(Next, 0.01f, scene.transform);
		}

		//
		private void Step_mission_1()
		{
			scene.Spotlight2D(dailyMission.transform, 1f, 0.8f);
			scene.SetTrigger(scene.trigger_wide, OnMissionOpen, dailyMission.transform);
		}

		private void OnMissionOpen()
		{
			dailyMission.button.onClick.Invoke();
			scenes.onSceneLoaded.AddListener(OnSceneLoaded);
		}

		private void OnSceneLoaded(SceneResult result)
		{
			// onSceneLoaded fires for every scene, so other controllers are ignored and the
			// listener stays until a MissionPopup arrives.
			if (!(result.controller is MissionPopup)) return;
			scenes.onSceneLoaded.RemoveListener(OnSceneLoaded);
			missionPopup = result.controller as MissionPopup;
			Next();
		}

		private void Step_mission_2()
		{
			scene.spot.DarkenCenter(false);
			scene.Spotlight2D(missionPopup.transform, 0.6f, 0.8f);
		}

		private void Step_mission_3()
		{
			scene.spot.ClearCenter();
			scene.Spotlight2D(missionPopup.button.transform, 0.6f, 0.8f);

			// Allow user playing around if ClickAnywhere() was used
			Delay.DelayCallTo(() => scene.HideSpotlight(), 1f, scene.transform);

			// Start mission
			scene.SetTrigger(scene.trigger_wide, OnMissionStart, missionPopup.button.transform);

			//
			Complete(false);
		}

		private void OnMissionStart()
		{
			Complete();
			missionPopup.StartMission();
		}

		#endregion
	}
}
