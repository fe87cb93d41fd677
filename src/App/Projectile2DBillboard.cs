/*
 * Keeps the sprite facing the camera and rolls it in screen space so it lines up with the path
 * from its screen position to the projectile's destination.
 */
using UnityEngine;

namespace App
{
	public class Projectile2DBillboard : MonoBehaviour
	{
		public Projectile projectile;

		private void Update()
		{
			Vector3 position = Camera.main.WorldToScreenPoint(transform.position);
			Vector3 end = Camera.main.WorldToScreenPoint(projectile.destination);
			float angle = Mathf.Rad2Deg * Mathf.Atan2(position.y - end.y, position.x - end.x);

			transform.rotation = Camera.main.transform.rotation * Quaternion.Euler(0, 0, angle);
		}
	}
}
