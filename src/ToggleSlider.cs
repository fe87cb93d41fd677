using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A slider that is also an on/off switch: a tap at the minimum brings back returnValue (or the
/// maximum when returnValue is the minimum), any other tap keeps the value in returnValue and goes
/// to the minimum. Every change of the slider is raised again as onValueChanged.
/// </summary>
public class ToggleSlider : MonoBehaviour, IPointerClickHandler
{
	[System.Serializable]
	public class FloatEvent : UnityEvent<float> { }

	public Slider slider;
	public float returnValue;

	[Header("Events")]
	public FloatEvent onValueChanged = new FloatEvent();

	void Awake()
	{
		slider.onValueChanged.AddListener(OnSliderChanged);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (slider.value <= slider.minValue)
		{
			slider.value = returnValue > slider.minValue ? returnValue : slider.maxValue;
		}
		else
		{
			returnValue = slider.value;
			slider.value = slider.minValue;
		}
	}

	void OnSliderChanged(float value)
	{
		onValueChanged.Invoke(value);
	}
}
