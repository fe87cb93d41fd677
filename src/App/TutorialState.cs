/*
 * Base class for every tutorial. It is a state that the manager's state machine enters, updates
 * and exits, and it walks its type's steps by calling a private Step_<id> method for each step
 * through reflection. After the method runs, localised dialog text is shown; dialog-type steps
 * then wait for taps and advance only when the dialog hides. Complete marks the type done once and
 * raises onComplete. Exit gives back escape handling and starts an unscaled-time countdown of
 * exitDelay, after which ExitComplete clears the scene and raises onExitComplete.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace App
{
	/// <summary>
	/// Tutorial state.
	/// </summary>
	public abstract class TutorialState : IState
	{
		public Action<TutorialState> onComplete;
		public Action<TutorialState> onStart;
		public Action<TutorialState> onExitComplete;

		public TutorialType type;
		public TutorialSteps steps;
		public TutorialStep currentStep;

		/// <summary>
		/// Measured in unscaled time, so a paused time scale does not hold the exit back.
		/// </summary>
		public float exitDelay = 2f;
		public bool cancelled;

		protected StatePhase phase;
		/// <summary>
		/// Counted down in Update. With exitDelay 2, ExitComplete runs about two seconds after
		/// Exit; with 0 the countdown never starts and Update never calls ExitComplete.
		/// </summary>
		protected float completeExitIn;

		[Inject(required = false)] protected TutorialScene scene;
		[Inject(required = false)] protected DeviceControls deviceControls;

		// Overlay controller
		protected DialogBox dialog;

		//
		protected TutorialState()
		{
		}

		public StatePhase Phase { get { return phase; } }

		public virtual void Init(TutorialType type)
		{
			Injector.Inject(this);
			// Depends on TutorialScene having bound itself in its Start before any tutorial is
			// initialised.
			dialog = scene.dialog;
			this.type = type;

			//
			InitSteps();
		}

		public virtual bool CanStart()
		{
			return true;
		}

		/// <summary>
		/// Reset this instance and all states
		/// </summary>
		public virtual void Reset()
		{
			type.isComplete = false;
			if (steps != null) steps.Reset();
		}

		/// <summary>
		/// Called from state machine
		/// </summary>
		public virtual void Update()
		{
			// The countdown only decreases while the state machine keeps calling Update on this
			// state.
			if (completeExitIn > 0)
			{
				completeExitIn -= Time.unscaledDeltaTime;
				if (completeExitIn <= 0) ExitComplete();
			}
		}

		public virtual void Skip()
		{
			Complete();
		}

		/// <summary>
		/// Cancel the state - should not exit and be cancelled
		/// </summary>
		public virtual void Cancel()
		{
			// Cancel exits without the delay and without Complete, so the type is not marked as
			// done.
			cancelled = true;
			Exit();
			ExitComplete();
		}

		protected virtual void Complete(bool exit = true)
		{
			// The guard means onComplete fires only once when Complete(false) is followed by
			// Complete(), as in the mission and pack tutorials.
			if (!type.isComplete)
			{
				type.isComplete = true;
				if (onComplete != null) onComplete(this);
			}
			if (exit) Exit();
		}

		/// <summary>
		/// Called from state machine
		/// </summary>
		public virtual void Enter()
		{
			phase = StatePhase.Enter;
			if (steps != null) steps.Start();
			if (onStart != null) onStart(this);

			// Prevent tutorial escape until tutorial is complete
			if (deviceControls != null)
			{
				// Scene escape actions stay off until Exit, and escape is routed to
				// OnEscapePressed.
				deviceControls.sceneControllerActions = false;
				deviceControls.onEscape.AddListener(OnEscapePressed);
			}

			// (Not required - but possible)
			EnterTransition();
		}

		/// <summary>
		/// Trans in scene
		/// </summary>
		protected virtual void EnterTransition()
		{
			EnterComplete();
		}

		/// <summary>
		/// Trans in complete, active
		/// </summary>
		protected virtual void EnterComplete()
		{
			if (phase == StatePhase.Enter) phase = StatePhase.Update;
		}

		/// <summary>
		/// Called from state machine (May occur when skipped)
		/// </summary>
		public virtual void Exit()
		{
			phase = StatePhase.Exit;

			//
			if (deviceControls != null)
			{
				deviceControls.sceneControllerActions = true;
				deviceControls.onEscape.RemoveListener(OnEscapePressed);
			}

			//
			ExitTransition();
		}

		/// <summary>
		/// Trans out scene
		/// </summary>
		protected virtual void ExitTransition()
		{
			completeExitIn = exitDelay;
		}

		/// <summary>
		/// Trans in out complete, inactive
		/// </summary>
		protected virtual void ExitComplete()
		{
			phase = StatePhase.Complete;
			// Cleared so that the manager's completion handler cannot fire after the state has
			// exited.
			onComplete = null;
			if (scene != null) scene.HideAll();
			scene = null;
			if (onExitComplete != null) onExitComplete(this);
		}

		// Some steps can call Next on tutorial when triggers or waiting for more events
		protected virtual void InitSteps()
		{
			// A type without steps leaves steps null, so Enter starts nothing.
			if (type.steps == null || type.steps.Count == 0) return;
			steps = new TutorialSteps(type);
			steps.onStep = OnStep;
			steps.onComplete = OnStepsComplete;
		}

		public virtual void Next()
		{
			if (steps == null) Debug.LogError("No steps");
			steps.Next();
		}

		// Complete and exit state
		protected virtual void OnStepsComplete()
		{
			Complete();
		}

		protected virtual void OnStep(TutorialStep step)
		{
			currentStep = step;
			// For example, step id mission_1 calls Step_mission_1. A missing method is logged only
			// for auto steps.
			bool required = step.type == TutorialStep.StepType.auto;
			RunMethod("Step_" + step.id, required);

			if (step.showDialog)
			{
				ShowStepDialog(step);
			}
			else
			{
				// Hide any dialog if step does not use any dialog
				dialog.Hide();
				if (step.type == TutorialStep.StepType.dialog)
				{
					// Not an error..
					Debug.LogWarning("Step " + step.id + " will be waiting ShowStepDialog()");
				}
			}
		}

		// Methods are named 'Step_id(Layman)'
		protected void RunMethod(string methodName, bool required)
		{
			Type thisType = GetType();
			MethodInfo method = thisType.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance);

			// Note: Missing methods is common if the state wasnt connected to anything
			if (method == null && required) Debug.LogError("Method '" + methodName + "' not found on " + thisType);
			if (method != null) method.Invoke(this, null);
		}

		// Show a tutorial step text dialog
		protected void ShowStepDialog(TutorialStep step)
		{
			// Dialog-type steps block and advance on a tap anywhere; other steps leave the dialog
			// interactable while their own triggers drive progress.
			bool blocking = step.type == TutorialStep.StepType.dialog;

			// LANG: Tutorial dialog . tuto_stepid
			if (step.messages > 1)
			{
				// multiple
				List<string> dialogKeys = new List<string>();
				for (int i = 0; i < step.messages; i++)
				{
					// With id mission_2 and 3 messages, the keys are Tutorial/tuto_mission_2_1
					// through Tutorial/tuto_mission_2_3.
					dialogKeys.Add("Tutorial/tuto_" + step.id + "_" + (i + 1));
				}
				dialog.Show(dialogKeys, blocking);
				dialog.OnChange.RemoveListener(OnDialogStepChange);
				dialog.OnChange.AddListener(OnDialogStepChange);
			}
			else
			{
				// one
				dialog.Show("Tutorial/tuto_" + step.id, blocking);
			}

			if (step.type == TutorialStep.StepType.dialog)
			{
				// Prevent button
				dialog.SetInteractable(false);

				// Catch click
				scene.ClickAnywhere(OnClickAnywhere);
				dialog.OnHide.AddListener(OnDialogStep);
			}
			else
			{
				dialog.SetInteractable(true);
			}
		}

		// User clicked anywhere on screen
		private void OnClickAnywhere()
		{
			// ClickAnywhere fires only once, so it is registered again while pages remain or when
			// TryNext did not move on. After the last page no further tap is caught, and the step
			// waits for the dialog's hide to reach OnDialogStep.
			bool isNext = dialog.TryNext();
			dialog.button.GetComponent<ButtonEffects>().Ok();

			// More pages or if it was not a next page (last)
			if (dialog.HasNext() || !isNext)
			{
				scene.ClickAnywhere(OnClickAnywhere);
			}
		}

		// block escape while tutorial is still focused
		protected virtual void OnEscapePressed()
		{
			if (steps.currentStep.type == TutorialStep.StepType.dialog)
			{
				// During dialog steps, escape acts like a tap on the overlay.
				scene.overlayButton.onClick.Invoke();
			}
		}

		protected virtual void OnDialogStepChange()
		{
			// Optional per-page hook named Step_<id>_<messageIndex>; when no such method exists,
			// nothing is logged.
			RunMethod("Step_" + currentStep.id + "_" + dialog.messageIndex, false);
		}

		protected virtual void OnDialogStep()
		{
			// Removed before advancing so that a later dialog hide cannot advance the steps a
			// second time.
			dialog.OnHide.RemoveListener(OnDialogStep);
			steps.Next();
		}
	}
}
