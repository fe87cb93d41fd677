using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
	/// <summary>
	/// The feedback of a button: a bloop when it is clicked, or when Ok() plays it without a click.
	/// </summary>
	public class ButtonEffects : MonoBehaviour, IPointerClickHandler
	{
		public void OnPointerClick(PointerEventData eventData)
		{
			Ok();
		}

		public void Ok()
		{
			Animations.feedback.Bloop(transform);
		}
	}
}
