/*
 * Overlay that tutorial states drive. It shows the dialog, moves a 2D spotlight and optional 3D
 * lights onto targets, and places invisible trigger buttons over real UI. A full-screen overlay
 * button either blocks input (Lock) or catches any tap (ClickAnywhere). ClickAnywhere and
 * SetTrigger each start an interactive lock that saves the earlier lock state and restores it
 * after their single callback fires. The active trigger follows its target every frame. Start
 * binds the scene for injection, which is how tutorial states reach it.
 */
using System;
using DG.Tweening;
using LorvaTor;
using LorvaTor.UI;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UI
{
	/// <summary>
	/// Tutorial scene - Overlay controller
	///
	/// There is three layers
	/// 3D 		- 3D lights/beams 		- 0/1
	/// main 	- scenery				- 2
	/// 2D		- 2D spotlight			- 3
	/// top 	- arrows/trigger/dialog - 4
	/// </summary>
	public class TutorialScene : BaseScene
	{
		// --
		[Serializable]
		public class BoolEvent : UnityEvent<bool> {}

		// --
		[Header("Tutorial Overlay")]
		public DialogBox dialog;
		[Tooltip("Big overlay button that either block all interactions or listen for any interaction")]
		public PointerListener overlayButton;

		// --
		[Header("Triggers")]
		public Button trigger_box;
		public Button trigger_wide;
		public Button trigger_big;

		// Training
		[Header("Training tutorial")]
		public Transform	waveInputAnchor;
		[Tooltip("3D Arrow")]
		public TutorialArrow arrow;

		//
		[Header("Hero tutorial")]
		public Transform heroMoveLevel1;
		public Transform heroMoveLevel2;

		//
		[Header("LevelSelect tutorial")]
		public CanvasGroup levelSelectDemo;

		// --
		[Header("2D spotlight")]
		public TutorialSpot spot;

		// --
		[Header("3D lights")]
		public TutorialLights lights;

		//
		private Transform tempTarget;

		// Events
		private UnityAction clickCallback;
		private UnityAction triggerCallback;
		private Button trigger;
		private Transform triggerTarget;

		//
		private bool isLocked;
		/// <summary>
		/// True while a click-anywhere or trigger callback is waiting; plain Lock calls are refused
		/// during this time so they cannot hide the overlay that the callback depends on.
		/// </summary>
		private bool isInInteractiveLock;
		/// <summary>
		/// The lock state from before the interactive lock began, restored when it ends.
		/// </summary>
		private bool wasLocked;

		// --
		[Header("Events")]
		public BoolEvent onLock = new BoolEvent();

		protected override void Start()
		{
			base.Start();
			Injector.Bind<TutorialScene>(this);
		}

		protected override void OnDestroy()
		{
			Injector.Unbind<TutorialScene>();
			spot = null;
			dialog = null;
			base.OnDestroy();
		}

		public void Lock(bool locked)
		{
			if (isInInteractiveLock)
			{
				Debug.LogError("Interactive lock active (Trigger or click anywhere)");
				return;
			}
			if (isLocked == locked) return;
			isLocked = locked;

			if (!locked)
			{
				// Unlocking while a callback still waits leaves the overlay up and does not raise
				// onLock, even though isLocked is already false.
				if (clickCallback != null || trigger != null) return;
			}

			overlayButton.gameObject.SetActive(locked);
			onLock.Invoke(locked);
		}

		private void Update()
		{
			// Re-placing the trigger every frame keeps it over a target that moves, such as an
			// item in a scrolling list.
			if (trigger != null) UpdateTriggerPosition();
		}

		// Reset scene
		public void HideAll()
		{
			if (spot == null) return;

			HideSpotlight();
			dialog.Hide();
		}

		public Tweener Spotlight2D(Transform target, float scale = 1, float moveTime = 0.8f)
		{
			return spot.Show(target, scale, moveTime);
		}

		public Tweener SpotlightOn(Transform target, float scale = 1, Light sceneLight = null, float moveTime = 0.8f)
		{
			lights.Show(target, sceneLight);
			return spot.Show(target, scale, moveTime, true);
		}

		public Transform GetSpotTarget(Vector3 position)
		{
			// One GameObject is created lazily and reused, so each call moves the same transform,
			// including any target returned earlier.
			if (tempTarget == null) tempTarget = new GameObject().transform;
			tempTarget.transform.position = position;
			return tempTarget;
		}

		/// <summary>
		/// Hide the spot light
		/// </summary>
		public Tweener HideSpotlight()
		{
			if (spot == null) return null;
			if (lights != null) lights.Hide();
			return spot.Hide();
		}

		// Interactive lock where it locks entire scene and relies on tutorial to unlock
		private bool StartInteractiveLock()
		{
			if (clickCallback != null)
			{
				Debug.LogError("ClickAnywhere() was already listening");
				return false;
			}
			if (trigger != null)
			{
				Debug.LogError("Trigger button was still active");
				return false;
			}
			// Lock(true) is called before the flag is set because Lock refuses to run while the
			// flag is on.
			wasLocked = isLocked;
			Lock(true);
			isInInteractiveLock = true;
			overlayButton.gameObject.SetActive(true);
			return true;
		}
		private void EndInteractiveLock()
		{
			// The flag is cleared first so Lock is accepted. For example, if the scene was
			// unlocked before a trigger, wasLocked is false and the overlay is hidden again.
			isInInteractiveLock = false;
			Lock(wasLocked);
			overlayButton.gameObject.SetActive(isLocked);
		}

		/// <summary>
		/// On click anywhere on screen (any button/click will be overriden)
		/// will lock the controller, and allow user to still interact with it
		/// with any adjustments / stuff
		///
		/// this also adds a ClickCatcher and pointer emitter that dispatches the click
		///
		/// Only way to unlock is by using this callback
		/// </summary>
		public void ClickAnywhere(UnityAction callback)
		{
			StartInteractiveLock();
			clickCallback = callback;
			overlayButton.onClick.RemoveAllListeners();
			overlayButton.onClick.AddListener(OnClickAnywhere);
		}

		// Revert to last state
		private void OnClickAnywhere()
		{
			// The callback is copied before clearing so that it can register a new ClickAnywhere,
			// as multi-page dialogs do, without that new registration being wiped.
			UnityAction listener = clickCallback;
			ClearClickAnywhere();
			if (listener != null) listener();
		}

		private void ClearClickAnywhere()
		{
			if (clickCallback == null) return;
			clickCallback = null;
			overlayButton.onClick.RemoveListener(OnClickAnywhere);
			EndInteractiveLock();
		}

		/// <summary>
		/// Create an invisible button anchored to a world position
		/// (Only one trigger can be active at a time)
		/// </summary>
		public Button SetTrigger(Button button, UnityEngine.Events.UnityAction callback, Transform target = null)
		{
			if (!StartInteractiveLock()) return null;
			trigger = button;
			triggerCallback = callback;
			triggerTarget = target;
			trigger.gameObject.SetActive(true);
			overlayButton.gameObject.SetActive(true);
			UpdateTriggerPosition();
			trigger.onClick.AddListener(OnTriggerClick);
			return trigger;
		}

		private void UpdateTriggerPosition()
		{
			if (triggerTarget == null) return;
			trigger.transform.position = triggerTarget.position;
		}

		private void OnTriggerClick()
		{
			// The trigger is cleared and the lock ended before the callback runs, so the callback
			// can set the next trigger at once.
			UnityAction listener = triggerCallback;
			ClearTrigger();
			EndInteractiveLock();
			if (listener != null) listener();
		}

		protected void ClearTrigger()
		{
			if (trigger == null) return;
			// All listeners are removed from the shared trigger button, so other code's listeners
			// on it are dropped too.
			trigger.onClick.RemoveAllListeners();
			trigger.gameObject.SetActive(false);
			trigger = null;
			triggerCallback = null;
		}
	}
}
