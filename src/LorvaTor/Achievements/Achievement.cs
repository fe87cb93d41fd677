/*
 * Tracks progress toward total in a state object that the save keeps. SetProgress clamps and
 * stores the value, then raises onChange and either onComplete or onIncrement, and Increment and
 * Complete both go through it. An AchievementManager sets registered and hooks these events, and
 * Load puts the saved state object itself in place, which GetSaveState hands back.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

namespace LorvaTor.Achievements
{
	public class Achievement : ScriptableObject
	{
		public class AchievementEvent : UnityEvent<Achievement>{}
		public class IncrementEvent : UnityEvent<Achievement, int, int>{}

		public enum DescriptionFilling
		{
			None,
			NextAmountToReach,
			EasyMediumHard
		}

		[Serializable]
		public class OnlineIds
		{
			public string googlePlayId;
		}

		public string id;
		[Tooltip("Localization term: Achievements/<title> and Achievements/<title>_desc")]
		public string title;
		public Sprite icon;
		public Sprite iconOverlay;
		[Tooltip("What fills the {0} of the description")]
		public DescriptionFilling descriptionFillingType;
		public Reward reward;

		[Tooltip("Progress at which the achievement is complete")]
		public float total = 1;

		public OnlineIds online = new OnlineIds();

		[NonSerialized]
		[ReadOnly]
		public AchievementState state = new AchievementState();

		[NonSerialized]
		[ReadOnly]
		public bool registered;

		public AchievementEvent onChange = new AchievementEvent();
		public AchievementEvent onComplete = new AchievementEvent();
		public IncrementEvent onIncrement = new IncrementEvent();

		public float Progress
		{
			get { return state.progress; }
		}

		protected virtual void OnEnable()
		{
			if(state == null)
			{
				state = new AchievementState();
			}
		}

		public virtual bool IsComplete()
		{
			return state.progress >= total;
		}

		public virtual void Complete()
		{
			SetProgress(total);
		}

		public void Increment(float amount = 1)
		{
			SetProgress(state.progress + amount);
		}

		public virtual bool SetProgress(float progress, bool allowLower = false)
		{
			if(!registered)
			{
				Debug.LogError("Achievement "+this+" not registered in an AchievementManager!");
			}

			// An inactive achievement ignores every progress change.
			if(!state.active)
			{
				return false;
			}

			progress = ValidateProgress(progress, allowLower);

			// No events fire when the clamped value is unchanged, so a second Complete raises
			// nothing.
			if(state.progress == progress)
			{
				return false;
			}

			state.progress = progress;

			onChange.Invoke(this);

			if(IsComplete())
			{
				onComplete.Invoke(this);
			}
			else
			{
				// Progress is cut to whole numbers: 2.7 of 5 reports (2, 5).
				onIncrement.Invoke(this, (int)progress, (int)total);
			}

			return true;
		}

		/// <summary>
		/// Keeps the progress between 0 and total, and never below the current one unless allowLower.
		/// </summary>
		protected float ValidateProgress(float progress, bool allowLower)
		{
			if(!allowLower && progress < state.progress)
			{
				progress = state.progress;
			}

			// With progress 3 of 5, a call with 2 gives 3 and one with 7 gives 5; with allowLower,
			// -1 gives 0.
			return Mathf.Clamp(progress, 0, total);
		}

		public virtual void Reset()
		{
			state.progress = 0;
			// Leaves active as it is.
			state.collected = false;
			state.collectedReward = null;
		}

		public virtual void Load(AchievementState loadState)
		{
			state = loadState;
			onChange.Invoke(this);
		}

		public virtual AchievementState GetSaveState()
		{
			return state;
		}
	}
}
