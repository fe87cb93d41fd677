using UnityEngine;
using System.Collections.Generic;

namespace LorvaTor.Achievements
{
	/// <summary>
	/// Registers the achievements of its list, relays their events, and keeps their states in the
	/// save by achievement name (the id is the online one).
	/// </summary>
	public class AchievementManager : BaseManager
	{
		public const string STORAGE_KEY = "achievements";

		public AchievementList achievements;

		[Header("Events")]
		public Achievement.AchievementEvent onAchievementComplete = new Achievement.AchievementEvent();
		public Achievement.IncrementEvent onAchievementIncrement = new Achievement.IncrementEvent();
		public AchievementSteps.StepEvent onAchievementStep = new AchievementSteps.StepEvent();

		private void Awake()
		{
			storageKey = STORAGE_KEY;

			foreach (Achievement achievement in achievements.achievements)
			{
				if(achievement == null) continue;

				achievement.registered = true;
				achievement.onChange.AddListener(OnAchievementChange);
				achievement.onComplete.AddListener(onAchievementComplete.Invoke);
				achievement.onIncrement.AddListener(onAchievementIncrement.Invoke);

				AchievementSteps steps = achievement as AchievementSteps;
				if(steps != null)
				{
					steps.onStepComplete.AddListener(onAchievementStep.Invoke);
				}
			}
		}

		private void OnAchievementChange(Achievement achievement)
		{
			// Progress is kept as it changes; loading does not write back
			if(isLoaded) Save();
		}

		protected override void Load()
		{
			Dictionary<string, AchievementState> states = storage.Get<Dictionary<string, AchievementState>>(STORAGE_KEY);

			foreach (Achievement achievement in achievements.achievements)
			{
				if(achievement == null) continue;

				AchievementState state;
				if(states == null || !states.TryGetValue(achievement.name, out state))
				{
					// Not in the save: starts over
					achievement.Reset();
					state = achievement.GetSaveState();
				}

				achievement.Load(state);
			}

			LoadComplete();
		}

		public override void Save()
		{
			Dictionary<string, AchievementState> states = new Dictionary<string, AchievementState>();

			foreach (Achievement achievement in achievements.achievements)
			{
				if(achievement == null) continue;
				states[achievement.name] = achievement.GetSaveState();
			}

			storage.Set(STORAGE_KEY, states);
		}
	}
}
