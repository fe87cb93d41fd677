/*
 * Owns Time.timeScale during play. Set applies a scale at once or starts a tween, and Update
 * advances that tween with unscaled time, so it keeps moving even as the scale nears 0.
 */
using LorvaTor;
using UnityEngine;

namespace App
{
	[RequireComponent(typeof(Gameplay))]
	public class GameplaySpeed : MonoBehaviour
	{
		public float scale
		{
			get { return tween != null ? tween.end : Time.timeScale; }
			set { Set(value); }
		}

		Tween tween;

		void OnDestroy()
		{
			Time.timeScale = 1;
		}

		void Update()
		{
			if (tween != null && !tween.IsComplete())
			{
				float value = tween.Update(Time.unscaledDeltaTime);
				// Values at or below 0.05 snap to 0, so a tween toward 0 ends in a full stop.
				Time.timeScale = value <= 0.05 ? 0 : value;
			}
		}

		public Tween Set(float scale, float time = 0.5f)
		{
			scale = Mathf.Max(0, scale);
			if (time <= 0)
			{
				Time.timeScale = scale;
				return tween = null;
			}

			if (tween == null) { tween = new Tween(); }
			tween.Reset(Time.timeScale, scale, time).SetEase(Easing.SineInOut);
			GetComponent<Gameplay>().onChangeSpeed.Invoke(GetComponent<Gameplay>());
			return tween;
		}
	}
}
