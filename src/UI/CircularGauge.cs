using LorvaTor;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// A radial gauge from 0 to 1. Value sets it at once; Fill sets the value it eases towards, a
	/// little each frame. It keeps the shown value; it draws nothing.
	/// </summary>
	public class CircularGauge : MonoBehaviour
	{
		[Tooltip("Share of the remaining distance covered per second")]
		public float speed = 8f;

		[ReadOnly]
		public float current;
		[ReadOnly]
		public float target;

		public float Value
		{
			set { current = target = Mathf.Clamp01(value); }
		}

		public void Fill(float value)
		{
			target = Mathf.Clamp01(value);
		}

		void Update()
		{
			current = Mathf.Lerp(current, target, Mathf.Clamp01(speed * Time.deltaTime));
		}
	}
}
