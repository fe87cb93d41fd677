/*
 * Tests world positions against a camera's viewport, where the visible area maps to 0..1 in x and
 * y and a negative z means the point is behind the camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorvaTor
{
	public static class CameraExtensions
	{
		public static bool IsOnViewport(this Camera camera, Vector3 worldPosition)
		{
			var viewportPoint = camera.WorldToViewportPoint(worldPosition);
			if (viewportPoint.z < 0)
				return false;
			if (viewportPoint.x < 0)
				return false;
			if (viewportPoint.x > 1)
				return false;
			if (viewportPoint.y < 0)
				return false;
			if (viewportPoint.y > 1)
				return false;
			return true;
		}

		/// <summary>
		/// Padding is a fraction of the viewport: padding.x 0.1 flags x below 0.1 or above 0.9.
		/// Points behind the camera always count as near an edge.
		/// </summary>
		public static bool IsNearEdges(this Camera camera, Vector3 worldPosition, Vector2 padding)
		{
			var viewportPoint = camera.WorldToViewportPoint(worldPosition);
			if (viewportPoint.z < 0)
				return true;
			if (viewportPoint.x < padding.x)
				return true;
			if (viewportPoint.x > 1-padding.x)
				return true;
			if (viewportPoint.y < padding.y)
				return true;
			if (viewportPoint.y > 1-padding.y)
				return true;
			return false;
		}
	}
}
