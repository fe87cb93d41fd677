using System.Collections.Generic;
using DG.Tweening;
using LorvaTor;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// A stat bar whose fill is not linear: the model's keys (display values, ascending) split the
	/// bar into equal steps, and a value is placed inside the step its keys surround. With keys 0, 10,
	/// 100 the value 10 fills half the bar and 55 three quarters. It keeps the value and the fill; it
	/// draws nothing.
	/// </summary>
	public class FlexibleSlider : MonoBehaviour
	{
		[ReadOnly]
		public float value;
		[ReadOnly]
		[Range(0, 1)]
		public float fill;

		private IList<float> keys;
		private Tweener tween;

		public void SetModel(IList<float> keys)
		{
			this.keys = keys;
			SetFill(value);
		}

		public void SetValue(float value)
		{
			if (tween != null)
				tween.Kill();
			tween = null;

			SetFill(value);
		}

		public void SetAnimatedValue(float value, float duration)
		{
			if (tween != null)
				tween.Kill();

			tween = DOTween.To(() => this.value, SetFill, value, duration).SetEase(Ease.OutQuint).SetUpdate(true);
		}

		void SetFill(float value)
		{
			this.value = value;
			fill = GetFill(value);
		}

		float GetFill(float value)
		{
			if (keys == null || keys.Count < 2)
				return Mathf.Clamp01(value);

			int steps = keys.Count - 1;
			if (value <= keys[0])
				return 0;

			for (int i = 0; i < steps; i++)
			{
				if (value <= keys[i + 1])
					return (i + Mathf.InverseLerp(keys[i], keys[i + 1], value)) / steps;
			}

			return 1;
		}
	}
}
