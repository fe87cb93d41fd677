/*
 * Load reads the RewardState, then waits for the first update of the timers before trusting the
 * timer saved under timerID; when there is none, NewTimer makes one. An invalid time from
 * TimeManager re-arms that wait. NewTimer replaces the shared timer. OnApplicationPause reads it
 * to schedule a notification, and only when IsEligible passes its star check.
 */
using System.Collections.Generic;
using LorvaTor;
using LorvaTor.Achievements;
using LorvaTor.Injection;
using UnityEngine;

namespace App
{
	/// <summary>
	/// The daily gift, MissionManager's twin: a timer gates it, and once collected NewTimer starts
	/// the wait again. The first gift ever comes without waiting.
	/// </summary>
	public class DailyRewardManager : BaseManager
	{

		public const string STORAGEKEY = "dailyReward";

		[Tooltip("One of them is given at random")]
		public List<Pack> packs = new List<Pack>();

		public UnityEngine.Events.UnityEvent onTimerChange = new UnityEngine.Events.UnityEvent();
		public UnityEngine.Events.UnityEvent onGetReward = new UnityEngine.Events.UnityEvent();

		public string timerID = "dailyReward";
		public TimerState timer;
		public float unlockMinute = 24 * 60;

		[Tooltip("Reward will not be available before the player completes this level (set to -1 to always enable).")]
		public int notBeforeLevel = 3;

		public Achievement rewardsAchievement;

		public RewardState state = new RewardState();

		[Inject(false)]
		protected TimeManager time;

		[Inject(false)]
		protected Timers timers;
		protected bool timersReady;

		[Inject(false)]
		protected Notification notification;
		[Inject(false)]
		protected LevelManager levelManager;
		[Inject(false)]
		protected GameAnalytics analytics;


		private void Awake()
		{
			// This matches the key that Load and Save pass to storage.
			storageKey = STORAGEKEY;
		}

		private void OnApplicationPause(bool pauseStatus)
		{

			// Only going into the background schedules anything; resuming does nothing.
			if (!pauseStatus) return;

			// Schedule a notification for when the next reward is available
			if (timer != null && timer.remaining > 0 && IsEligible())
			{
				// The remaining seconds are truncated: 90.7 becomes 90.
				notification.newRewardAvailable((int)timer.remaining);
			}
		}

		public void NewTimer()
		{
			// Drops any earlier timer under the same id before creating the new one.
			if (timers.Get(timerID) != null) timers.Remove(timerID);

			// Minutes to seconds: the default 24 * 60 gives 86400.
			float time = unlockMinute * 60;

			// Make sure the first reward is given instantly (so player doesn't have to wait)
			if (state.firstRewardEver)
			{
				time = 0;
				// The flag is cleared and saved at once, so a restart does not give a second free
				// reward.
				state.firstRewardEver = false;
				Save();
			}

			timer = timers.Create(time, timerID);
			timers.Save();
			onTimerChange.Invoke();
		}

		protected void InitListeners()
		{

			time.UpdateTime();
			time.onInvalid.AddListener(OnInvalidTime);

			timers.onUpdate.AddListener(OnFirstTimerUpdate);
		}

		protected void RemoveListeners()
		{
			time.onInvalid.RemoveListener(OnInvalidTime);

			timers.onUpdate.RemoveListener(OnFirstTimerUpdate);
		}

		protected void OnInvalidTime()
		{
			// Only a timer that was ready is reset, so repeated invalid events add the listener
			// once.
			if (!timersReady) return;
			timersReady = false;
			timers.onUpdate.AddListener(OnFirstTimerUpdate);
		}

		protected void OnFirstTimerUpdate()
		{

			timersReady = true;
			// This is a one-shot listener: later updates of the timers do not come here.
			timers.onUpdate.RemoveListener(OnFirstTimerUpdate);

			TimerState timer = timers.Get(timerID);
			if (timer == null)
			{
				NewTimer();
				return;
			}

			this.timer = timer;
			onTimerChange.Invoke();
		}

		protected override void Load()
		{
			// Removing first keeps a second Load from registering the handlers twice.
			RemoveListeners();

			state = storage.Get<RewardState>(STORAGEKEY);
			if (state == null)
			{
				state = new RewardState();
				Save();
			}

			InitListeners();

			LoadComplete();
		}

		public override void Save()
		{
			storage.Set(STORAGEKEY, state);
		}

		/// <summary>
		/// Picks the pack to give, at random among packs.
		/// </summary>
		public Pack GetAReward()
		{
			Pack pack = packs.Item();

			onGetReward.Invoke();
			analytics.DailyRewardOpen();

			return pack;
		}

		public bool CheckIsValid()
		{
			// Offline, the time is refreshed and the check fails. Online, it passes without any
			// check of the time.
			var reachable = Application.internetReachability != NetworkReachability.NotReachable;
			if (!reachable)
			{
				time.UpdateTime();
				return false;
			}

			return true;
		}

		public bool IsEligible()
		{
			if (levelManager == null) return false;
			if (!levelManager.loaded) return false;
			// 0 or -1 turns the gate off.
			if (notBeforeLevel <= 0) return true;

			// The level number counts from 1: 3 reads levels[2]. The gate compares the total of
			// stars with that level's starsRequired, not with whether it was completed.
			var levelToReach = levelManager.levels[notBeforeLevel - 1];

			if (levelManager.GetStarAmount() < levelToReach.starsRequired)
			{
				return false;
			}

			return true;
		}

		[System.Serializable]
		public class RewardState
		{
			public bool firstRewardEver = true;
		}

	}
}
