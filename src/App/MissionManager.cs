/*
 * Runs a timed daily-mission cycle. Mission state is persisted through the save manager, and the
 * countdown lives in a shared timer store under timerID. Load restores the state and subscribes to
 * the time and timer events. The first timer update then waits for the workshop to load before it
 * finds or creates the timer and hooks its end event. Each time the timer ends, a mission index is
 * chosen for the player's level and the timer restarts. Callers accept a mission, complete it for
 * its reward, and mark the offer as seen.
 */
using System.Collections.Generic;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;

namespace App
{
	public class MissionManager : BaseManager
	{

		/// <summary>
		/// Key for the saved MissionState, which Awake also assigns to the base storageKey.
		/// </summary>
		public const string STORAGEKEY = "dailyMission";

		public List<MissionAsset> missions = new List<MissionAsset>();

		public UnityEngine.Events.UnityEvent onTimerChange;

		public string timerID = "dailyMission";
		public TimerState timer;
		/// <summary>
		/// Length of one mission period in minutes, so the default 0.5 gives a 30 second timer.
		/// </summary>
		public float unlockMinute = 0.5f;

		[Tooltip("Mission will not be available before the player completes this level (set to -1 to always enable).")]
		public int notBeforeLevel = 4;

		public MissionState state = new MissionState();

		[Inject(false)]
		protected TimeManager time;

		[Inject(false)]
		protected Workshop workshop;

		[Inject(false)]
		protected Timers timers;
		/// <summary>
		/// True once DOFirstTimerUdpate has bound the timer. OnInvalidTime sets it back to false so
		/// that setup runs again.
		/// </summary>
		protected bool timersReady;

		[Inject(false)]
		protected SaveManager saveManager;
		[Inject(false)]
		protected Notification notification;
		[Inject(false)]
		protected LevelManager levelManager;


		private void Awake()
		{
			storageKey = STORAGEKEY;
		}

		private void OnApplicationPause(bool pauseStatus)
		{

			// Only acts when the app goes to the background. Notification cancels all pending
			// notifications on resume.
			if (!pauseStatus) return;

			// Schedule a notification for when the next mission is available
			if (timer != null && timer.remaining > 0 && IsEligible())
			{
				// Remaining seconds are cast to int, so 12.8 s schedules the alert 12 s ahead.
				notification.newMissionAvailable((int)timer.remaining);
			}
		}

		private void OnTimerEnd(TimerState timer)
		{
			// The end event can fire with time still left, so only a timer at or past zero starts
			// a new mission.
			if (timer.remaining > 0) return;

			state.availableMissionIndex = GetMisionIndex(GetAvailableMissions().Item());
			// The overshoot is carried into the next period. With a 30 s period and remaining -45,
			// -45 % 30 is -15 in C#, so the timer resets to 15 s and stays on its schedule.
			timers.Reset(timer, unlockMinute * 60 + timer.remaining % (unlockMinute * 60));
			state.hasBeenSeen = false;

			onTimerChange.Invoke();
			timers.Save();
			Save();
		}

		protected void NewTimer()
		{
			// Removes any timer with the same id so that Create does not add a second one.
			if (timers.Get(timerID) != null) timers.Remove(timerID);

			float time = unlockMinute * 60;

			// Make sure the first mission is built instantly (so player doesn't have to wait)
			if (state.firstMissionEver)
			{
				// Only the very first timer starts at zero. The flag is cleared and saved before
				// the timer exists, so a restart never grants a second instant mission.
				time = 0;
				state.firstMissionEver = false;
				Save();
			}

			timers.Create(time, timerID);
			timers.Save();
		}

		protected void InitListeners()
		{

			// Called from Load after RemoveListeners. The removal before each add stops repeated
			// loads from stacking duplicate UnityEvent listeners.
			time.UpdateTime();
			time.onInvalid.AddListener(OnInvalidTime);

			timers.onUpdate.AddListener(OnFirstTimerUpdate);
		}

		protected void RemoveListeners()
		{
			time.UpdateTime();
			time.onInvalid.RemoveListener(OnInvalidTime);

			timers.onUpdate.RemoveListener(OnFirstTimerUpdate);
		}

		protected void OnInvalidTime()
		{
			if (!timersReady) return;
			timersReady = false;
			timers.onUpdate.AddListener(OnFirstTimerUpdate);
		}

		protected void OnFirstTimerUpdate()
		{
			// Defers the setup until the workshop is loaded, because choosing a mission reads the
			// player level from the workshop.
			workshop.WhenLoaded(DOFirstTimerUdpate);
		}

		private void DOFirstTimerUdpate()
		{

			timersReady = true;
			// Unsubscribes first, so this setup runs once per timer update cycle.
			timers.onUpdate.RemoveListener(OnFirstTimerUpdate);

			TimerState timer = timers.Get(timerID);
			if (timer == null)
			{
				NewTimer();
				timer = timers.Get(timerID);
			}

			if (timer == null)
			{
				Debug.LogWarning("Timer '" + timerID + "' failed to create");
				return;
			}

			this.timer = timer;
			onTimerChange.Invoke();
			timer.onEnd.AddListener(OnTimerEnd);

			// A timer that ran out while the app was closed ends at once here. A remaining value
			// of exactly 0 is not handled at this step.
			if (timer.remaining < 0) OnTimerEnd(timer);
		}

		protected override void Load()
		{
			RemoveListeners();

			// A missing save yields null, so a default state is created and written back
			// immediately.
			state = saveManager.Get<MissionState>(STORAGEKEY);
			if (state == null)
			{
				state = new MissionState();
				Save();
			}

			InitListeners();

			isLoaded = true;
			onLoad.Invoke();
		}

		public override void Save()
		{
			saveManager.Set(STORAGEKEY, state);
		}

		public override void Clear()
		{
			base.Clear();
			NewTimer();
		}

		/** END timers **/

		/* Missions */
		public MissionAsset CurrentMission { get; private set; }

		/// <summary>
		/// A mission fits when the player level lies in its inclusive range: level 5 fits min 3,
		/// max 5. If none fit, one entry from missions is used, so the list is never empty while
		/// missions has entries.
		/// </summary>
		public List<MissionAsset> GetAvailableMissions()
		{
			List<MissionAsset> availableMissions = new List<MissionAsset>();
			int playerLevel = workshop.GetPlayerLevel();

			foreach (var mission in missions)
			{
				if (playerLevel >= mission.Properties.MissionMinPlayerLevel && playerLevel <= mission.Properties.MissionMaxPlayerLevel)
				{
					availableMissions.Add(mission);
				}
			}

			if (availableMissions.Count == 0)
			{
				Debug.LogWarning("No missions availables for playerLevel " + playerLevel);
				availableMissions.Add(missions.Item());
			}

			return availableMissions;
		}

		public int GetMisionIndex(MissionAsset mission)
		{
			// Returns -1 when the mission is not in the missions list.
			return missions.IndexOf(mission);
		}

		public void AcceptMission(MissionAsset mission)
		{
			CurrentMission = mission;
		}

		public void AccelerateMissionTimer()
		{
			// Needs timer to be set, which only happens in DOFirstTimerUdpate.
			timer.End();
		}

		public GameReward CompleteMission()
		{
			if (CurrentMission == null) return null;
			// An index of -1 means no mission is on offer until the timer next ends.
			state.availableMissionIndex = -1;

			// The reward is read before CurrentMission is cleared.
			GameReward reward = CurrentMission.Properties.Reward;
			CurrentMission = null;

			Save();

			return reward;
		}

		public void ClearMission()
		{
			CurrentMission = null;
		}

		public bool CheckIsValid()
		{
			// When offline it asks the time manager to refresh and reports the mission as not
			// valid.
			var reachable = Application.internetReachability != NetworkReachability.NotReachable;
			if (!reachable)
			{
				time.UpdateTime();
				return false;
			}

			return true;
		}

		public void SetAsSeen()
		{
			bool needSave = false;
			if (!state.hasBeenSeen)
			{
				needSave = true;
			}

			state.hasBeenSeen = true;

			// Saves only when the state changes from unseen to seen.
			if (needSave) Save();
		}

		public bool IsEligible()
		{
			if (levelManager == null) return false;
			if (!levelManager.loaded) return false;
			if (notBeforeLevel <= 0) return true;

			// levels is indexed from 0, so notBeforeLevel 4 reads levels[3]. Eligibility then
			// depends on the total stars reaching that level's starsRequired.
			var levelToReach = levelManager.levels[notBeforeLevel - 1];

			if (levelManager.GetStarAmount() < levelToReach.starsRequired)
			{
				return false;
			}

			return true;
		}

		/** END missions **/

		[System.Serializable]
		public class MissionState
		{
			public bool hasBeenSeen = false;
			public int availableMissionIndex = -1;
			public bool firstMissionEver = true;
		}

	}
}
