/*
 * Tracks whether its GameObject is shown or hidden and runs pluggable show and hide transitions,
 * each of which receives a callback to call when it finishes. Show and Hide set the flags, fire
 * onShow or onHide and start the transition. ShowComplete and HideComplete clear the in-progress
 * flags and fire the completion callbacks; HideComplete may also deactivate the object and run a
 * queued Show. Calls made before Start only record showOnStart or hideOnStart, which Start then
 * applies. ShowIn and HideIn set timers that Update counts down.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace LorvaTor
{
	/// <summary>
	/// Visibility behaviour requiring a callback to hide/show
	/// </summary>
	public class Visibility : MonoBehaviour
	{
		public Action onShow = null;
		public Action onHide = null;
		public Action onShowComplete = null;
		public Action onHideComplete = null;

		public bool waitHideToShow = false;
		public bool disableWhenHidden = true;
		public bool showOnStart = true;
		public bool hideOnStart = false;

		[ReadOnly]
		public bool isVisible;
		[ReadOnly]
		public bool isShowing;
		[ReadOnly]
		public bool isHiding;

		[HideInInspector]
		public bool showWhenHidden = false;

		protected bool isStarted;

		protected float hideIn;
		protected float showIn;

		/// <summary>
		/// Each transition gets a completion callback it must invoke when done; when null,
		/// completion runs at once.
		/// </summary>
		protected Action<Action> showTransition = null;
		protected Action<Action> hideTransition = null;

		protected virtual void Start()
		{
			isStarted = true;

			if(showOnStart)
			{
				Show();
			}
			else if(hideOnStart)
			{
				// Marking the object visible gets past Hide's early exit, so the hide path runs
				// and can deactivate the object.
				isVisible = true; // Hide instantly
				Hide();
			}
			else if(!isVisible && disableWhenHidden)
			{
				gameObject.SetActive(false);
			}
		}

		protected virtual void Update()
		{
			// Only one timer runs at a time; ShowIn and HideIn each clear the other, and the show
			// timer is checked first.
			if(showIn > 0)
			{
				showIn -= Time.deltaTime;
				if(showIn <= 0)
					Show();
			}
			else if(hideIn > 0)
			{
				hideIn -= Time.deltaTime;
				if(hideIn <= 0)
					Hide();
			}
		}

		public void SetTransitions(Action<Action> show, Action<Action> hide)
		{
			showTransition = show;
			hideTransition = hide;
		}

		public void Set(bool visible)
		{
			if(visible)
			{
				Show();
			}
			else
			{
				Hide();
			}
		}

		public virtual void Show()
		{
			hideIn = 0;
			showIn = 0;

			// Start is not called on an inactive GameObject, so activating it here lets a Show
			// made before Start take effect when Start runs.
			gameObject.SetActive(true); // Ensure we need to be active during animations

			if(!isStarted)
			{
				showOnStart = true;
				hideOnStart = false;
				return;
			}

			// With waitHideToShow set, a Show during a hide is queued and runs from HideComplete.
			if(isHiding && waitHideToShow)
			{
				showWhenHidden = true;
				return;
			}

			if(isVisible)
				return;

			isVisible = true;
			isHiding = false;

			if(!isShowing)
			{
				isShowing = true;
				if(onShow != null)
					onShow();

				StartShow();
			}
		}

		public virtual void ShowIn(float seconds)
		{
			showIn = seconds;
			hideIn = 0;

			if(showIn <= 0)
				Show();
		}

		protected virtual void StartShow()
		{
			if(showTransition != null)
				showTransition(ShowComplete);
			else
				ShowComplete();
		}

		public virtual void ShowComplete()
		{
			if(onShowComplete != null)
				onShowComplete();

			isShowing = false;
		}

		public virtual void Hide()
		{
			hideIn = 0;
			showIn = 0;

			if(!isStarted)
			{
				hideOnStart = true;
				showOnStart = false;
				return;
			}

			if(!isVisible)
				return;

			isVisible = false;
			isShowing = false;

			if(!isHiding)
			{
				isHiding = true;

				if(onHide != null)
					onHide();

				StartHide();
			}
		}

		/// <summary>
		/// Pretends the object is visible and not hiding, so the full hide path runs even if it is
		/// already hidden or mid-hide.
		/// </summary>
		public virtual void ForceHide()
		{
			isVisible = true;
			isHiding = false;
			Hide();
		}

		public virtual void HideIn(float seconds)
		{
			hideIn = seconds;
			showIn = 0;

			if(hideIn <= 0)
				Hide();
		}

		/// <summary>
		/// Skips transitions and the onShow and onHide callbacks; only the completion path runs, so
		/// Instant(false) can still deactivate the object.
		/// </summary>
		public virtual void Instant(bool visible)
		{
			isVisible = visible;

			if(visible)
			{
				ShowComplete();
			}
			else
			{
				HideComplete();
			}
		}

		protected virtual void StartHide()
		{
			if(hideTransition != null)
				hideTransition(HideComplete);
			else
				HideComplete();
		}

		public virtual void HideComplete()
		{
			isHiding = false;

			if(disableWhenHidden)
			{
				gameObject.SetActive(false);
			}

			if(onHideComplete != null)
				onHideComplete();

			if(showWhenHidden)
			{
				showWhenHidden = false;
				Show();
			}
		}

		/// <summary>
		/// When visible, hides and then shows again after HideComplete through showWhenHidden;
		/// otherwise it just shows.
		/// </summary>
		public void HideAndShow()
		{
			if(isVisible)
			{
				showWhenHidden = true;
				Hide();
			}
			else
				Show();
		}

	}
}
