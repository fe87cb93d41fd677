using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// Shows a progress as "value/Total", and as the fill of a bar when there is one.
	/// </summary>
	public class ProgressCounter : BaseCounter
	{
		public Slider bar;

		private int total;

		public int Total
		{
			set
			{
				total = value;
				SetValue(current);
			}
		}

		public override void SetValue(float value)
		{
			current = Mathf.Clamp(value, 0, total);
			SetText(Format(current) + "/" + total);

			if (bar != null)
			{
				bar.minValue = 0;
				bar.maxValue = total;
				bar.value = current;
			}
		}
	}
}
