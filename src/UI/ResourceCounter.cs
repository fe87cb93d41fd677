using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// The icon and amount of one resource. AnimateTo counts the amount to a new value; while the
	/// counter is locked it refuses to start, so the amount waits for whoever holds the lock, but a
	/// count that is already running goes on. Amounts are rounded unless round is off (prices in
	/// money).
	/// </summary>
	public class ResourceCounter : BaseCounter
	{
		public Image icon;
		public App.Store.Resource type;
		public bool round = true;

		private bool locked;
		private Tweener tween;

		public void Lock(bool locked = true)
		{
			this.locked = locked;
		}

		public bool IsLocked()
		{
			return locked;
		}

		public override void SetValue(float value)
		{
			if (tween != null)
				tween.Kill();
			tween = null;

			Display(value);
		}

		/// <summary>
		/// Returns null, and leaves the amount as it is, while the counter is locked.
		/// </summary>
		public Tweener AnimateTo(float to, float time, Ease ease = Ease.OutQuint)
		{
			if (locked)
				return null;

			if (tween != null)
				tween.Kill();

			tween = DOTween.To(() => current, Display, to, time).SetEase(ease).SetUpdate(true);
			return tween;
		}

		private void Display(float value)
		{
			current = value;
			SetText(Format(value));
		}

		protected override string Format(float value)
		{
			if (round)
				return base.Format(value);

			return value.ToString("0.##");
		}
	}
}
