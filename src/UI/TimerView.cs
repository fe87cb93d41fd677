using LorvaTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// Shows the time left on a TimerState, refreshed every frame, and raises onComplete once when it
	/// reaches zero. A timer that has not started yet shows its whole length.
	/// </summary>
	public class TimerView : MonoBehaviour
	{
		public Text text;

		[Header("Events")]
		public UnityEvent onComplete = new UnityEvent();

		[ReadOnly]
		public float time;

		private TimerState state;
		private bool completed;

		public void SetState(TimerState state)
		{
			this.state = state;
			completed = false;
			UpdateTime();
		}

		void Update()
		{
			if (state != null)
				UpdateTime();
		}

		void UpdateTime()
		{
			time = state.pending ? state.total : Mathf.Max(0f, state.remaining);

			if (text != null)
				text.text = TimeUtils.Format(Mathf.CeilToInt(time));

			if (time > 0)
			{
				completed = false;
			}
			else if (!completed)
			{
				completed = true;
				onComplete.Invoke();
			}
		}
	}
}
