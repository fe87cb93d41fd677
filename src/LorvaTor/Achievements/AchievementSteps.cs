/*
 * Extends an achievement with ordered steps, each unlocked once the achievement's progress reaches
 * the step's `at` threshold; the largest threshold becomes the achievement's total. SetProgress
 * checks which steps were crossed between the last accepted progress and the new value, marks a
 * reward as pending for any crossed step not yet collected, and fires the step event before the
 * change, complete or increment events. While a reward is pending and blockIfPending is set,
 * further progress is refused. Each step's collected flag lives in a Step.State object;
 * GetSaveState gathers these into a SaveState list, and Load links them back by index, both
 * recomputing the pending flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace LorvaTor.Achievements
{
	public class AchievementSteps : Achievement
	{
		public class StepEvent : UnityEvent<AchievementSteps, Step>{}

		[Serializable]
		public class Step
		{
			public string id;
			[Tooltip("Specific reward for this achievement step")]
			public Reward reward;

			[HideInInspector] 
			public int index = -1;

			[Tooltip("At what Achievement.progress value the step is unlocked")]
			public float at = 1;

			[NonSerialized]
			[ReadOnly]
			public State state = new State();

			[Serializable]
			public class State
			{
				[ReadOnly]
				public bool collected;				
			}
		}

		[NonSerialized]
		[ReadOnly]
		public SaveState stepsState;

		[Tooltip("Blocks the achievement progress if a reward is pending.")]
		public bool blockIfPending = true;

		[Header("Steps")]
		public List<Step> steps = new List<Step>();

		public StepEvent onStepComplete = new StepEvent();

		protected bool pendingStepReward;
		protected float lastProgress;

		[Serializable]
		public class SaveState : AchievementState
		{
			public List<Step.State> steps;
		}

		protected override void OnEnable ()
		{
			base.OnEnable ();

			InitSteps();

			lastProgress = state.progress;

		}

		/// <summary>
		/// Sets total to the largest `at` (it stays 0 with no steps), numbers each step by list
		/// position and fills a blank id from its 1-based position; for example, steps at 5, 10 and
		/// 3 give total 10, and an unnamed second step becomes "step_2".
		/// </summary>
		public void InitSteps()
		{
			total = 0;
			int index = 0;
			foreach (var step in steps)
			{
				if(step.at > total)
				{
					total = step.at;
				}

				step.index = index;

				if(string.IsNullOrEmpty(step.id))
				{
					step.id = "step_"+(index+1);
				}

				++index;
			}
		}

		/// <summary>
		/// Uses the cached total without recalculating, so edits to step thresholds after InitSteps
		/// only count once GetMax(true) is called.
		/// </summary>
		public override bool IsComplete ()
		{
			total = GetMax();
			return state.progress >= total;
		}

		public override void Complete()
		{
			SetProgress( GetMax(), false );
		}

		public float GetMax(bool recalculate = false)
		{
			if(!recalculate)
			{
				return total;
			}

			total = 0f;
			foreach (var step in steps)
			{
				if(step.at > total)
				{
					total = step.at;
				}
			}
			return total;
		}

		public override bool SetProgress (float progress, bool allowLower = false)
		{
			if(!registered)
			{
				Debug.LogError("Achievement "+this+" not registered in an AchievementManager!");
			}

			if(!state.active)
			{
				return false;
			}

			if(blockIfPending && HasStepReward())
			{
				return false;
			}

			progress = ValidateProgress(progress, allowLower);

			if(state.progress == progress)
			{
				return false;
			}

			state.progress = progress;

			// Reward steps as needed
			foreach (var step in steps)
			{
				// Only steps inside the half-open range (lastProgress, progress] fire: going from
				// 2 to 5 fires steps at 3 and 5 but not at 2. When progress moves lower, the range
				// is empty and no step fires.
				if(step.at > lastProgress && step.at <= progress)
				{
					CheckForReward(step);
					onStepComplete.Invoke(this,step);
				}
			}

			onChange.Invoke(this);

			if(IsComplete())
			{
				onComplete.Invoke(this);
			}
			else
			{
				// Both values are truncated to int for this event, so progress 2.7 of 10 is
				// reported as 2 of 10.
				onIncrement.Invoke(this, (int)progress, (int)total);
			}

			// Updated only after a successful change, so the next call measures crossings from the
			// last accepted value.
			lastProgress = progress;

			return true;
		}

		public Step GetStep(int index)
		{
			return steps[index];
		}

		public override void Reset ()
		{
			foreach (var step in steps)
			{
				step.state.collected = false;
			}

			base.Reset();
		}

		public bool HasStepReward()
		{
			return pendingStepReward;
		}

		/// <summary>
		/// Returns the first match in list order, not the one with the lowest threshold.
		/// </summary>
		public Step GetRewardStep()
		{
			foreach (var step in steps)
			{
				if(state.progress >= step.at && !step.state.collected)
				{
					return step;
				}
			}
			return null;
		}

		protected void CheckForReward(Step step)
		{
			if(state.progress >= step.at && !step.state.collected)
			{
				pendingStepReward = true;
			}
		}

		/// <summary>
		/// The pending flag is cleared first and then rebuilt from each step's restored collected
		/// state.
		/// </summary>
		public override void Load (AchievementState loadState)
		{
			pendingStepReward = false;

			if(loadState is SaveState)
			{
				state = stepsState = loadState as SaveState;

				// Re-link the state object so we don't lose it
				int count = steps.Count;
				Step step;
				Step.State stepState;
				for (int i = 0; i < count; ++i)
				{
					step = GetStep(i);
					if(step != null)
					{
						// A missing or short saved list leaves that step's current state object in
						// place.
						stepState = stepsState.steps != null && i < stepsState.steps.Count ? stepsState.steps[i] : null;
						if(stepState != null)
						{
							step.state = stepState;
						}

						CheckForReward(step);
					}
				}

				onChange.Invoke(this);
			}
			else
			{
				base.Load (loadState);
			}

			// Keeping lastProgress equal to the loaded progress stops steps already below it from
			// firing again on the next SetProgress.
			lastProgress = state.progress = loadState.progress;
		}

		/// <summary>
		/// On the first call it builds a SaveState, copies the base state into it and swaps it in
		/// as `state`, so later progress writes land in the saved object. The list holds references
		/// to each step's own state object, so later collected changes show up in it without
		/// rebuilding; it is rebuilt only when the step count changes.
		/// </summary>
		public override AchievementState GetSaveState ()
		{
			if(stepsState == null)
			{
				stepsState = new SaveState();
				stepsState.Copy(state);
				state = stepsState;
			}

			bool genList = false;
			if(stepsState.steps == null || stepsState.steps.Count != steps.Count)
			{
				genList = true;
				stepsState.steps = new List<Step.State>();
			}

			pendingStepReward = false;

			foreach (var step in steps)
			{
				if(genList)
				{
					stepsState.steps.Add(step.state);
				}

				CheckForReward(step);
			}

			return stepsState;
		}
	}
}
