using UnityEngine;

namespace UI
{
	/// <summary>
	/// Keeps a UI element over the screen position of a world object, held inside the screen by
	/// offsetPadding.
	/// </summary>
	public class FollowObject : MonoBehaviour
	{
		public Transform target;
		public RectOffset offsetPadding = new RectOffset(0, 0, 0, 0);

		void LateUpdate()
		{
			if (target == null || Camera.main == null)
				return;

			Vector3 screen = Camera.main.WorldToScreenPoint(target.position);
			screen.x = Mathf.Clamp(screen.x, offsetPadding.left, Screen.width - offsetPadding.right);
			screen.y = Mathf.Clamp(screen.y, offsetPadding.bottom, Screen.height - offsetPadding.top);
			screen.z = 0;
			transform.position = screen;
		}
	}
}
