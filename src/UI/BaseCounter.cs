using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// A number shown in a Text. SetValue keeps the value and writes it, SetText writes any text.
	/// </summary>
	public class BaseCounter : MonoBehaviour
	{
		public Text counter;

		protected float current;

		public float value
		{
			get { return current; }
			set { SetValue(value); }
		}

		public virtual void SetValue(float value)
		{
			current = value;
			SetText(Format(value));
		}

		public void SetText(string text)
		{
			if (counter != null)
				counter.text = text;
		}

		protected virtual string Format(float value)
		{
			return Mathf.RoundToInt(value).ToString();
		}
	}
}
