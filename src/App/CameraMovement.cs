/*
 * Keeps a top-down camera rig inside a level box. Each frame the screen corners are projected onto
 * the y = 0 plane to measure how far the visible area reaches from the rig on each side. The
 * target position is then clamped so that area stays within the levelBounds box, and the transform
 * is eased toward it. Awake also sets the zoom-out limit on CameraZoom so the whole level width
 * fits on screen, and centres the rig on the level's X.
 */
using LorvaTor;
using static LorvaTor.Easing;
using UnityEngine;

namespace App {
	public class CameraMovement : MonoBehaviour {

		public Camera target;
		public CameraZoom cameraZoom;

		public BoxCollider levelBounds;
		float viewportTop;
		float viewportBottom;
		float viewportLeft;
		float viewportRight;

		float levelTop;
		float levelBottom;
		float levelLeft;
		float levelRight;

		[ReadOnly]
		public Vector3 position = Vector3.zero;

		public float damping = 10;

		void Awake() {

			var levelCenter = levelBounds.transform.position + levelBounds.center;
			
			// Top is the low-z edge and bottom the high-z edge. Left is +x and right is -x,
			// matching the clamping in LateUpdate.
			levelTop = levelCenter.z - levelBounds.size.z * 0.5f;
			levelBottom = levelCenter.z + levelBounds.size.z * 0.5f;
			levelLeft = levelCenter.x + levelBounds.size.x * 0.5f;
			levelRight = levelCenter.x - levelBounds.size.x * 0.5f;
			UpdateViewport ();

			// Zoom out to fit bounds
			var bestZoom = (0.98f * (viewportLeft + viewportRight) / levelBounds.size.x);
			
			cameraZoom.minimum = bestZoom;
			cameraZoom.SetZoom (bestZoom, true);

			// Start centered on the X axis
			transform.position = new Vector3 (levelCenter.x, 0, transform.position.z);
		}

		public void MoveBy(Vector3 vector, bool instant = false) {
			// Dividing by zoom * 8 makes drags pan less when zoomed in. At zoom 2, a vector of 16
			// moves the target 1 unit.
			MoveTo (position + vector/(cameraZoom.zoom*8), instant);
		}

		/// <summary>
		/// Only the target is stored; LateUpdate eases the transform toward it unless instant snaps
		/// it now. Clamping still applies in the next LateUpdate.
		/// </summary>
		public void MoveTo(Vector3 to, bool instant = false) {
			position = to;
			if (instant) {
				transform.position = position;
			}
		}

		void UpdateViewport() {
			Ray ray;
			Vector3 pos;

			Vector3 topLeft = Vector3.zero;
			Vector3 bottomLeft = Vector3.zero;
			Vector3 topRight = Vector3.zero;

			// Rays from the screen corners are intersected with the horizontal plane through the
			// origin. A corner whose ray misses the plane keeps Vector3.zero.
			ray = target.ScreenPointToRay(new Vector3(0, target.pixelHeight-1, 0));
			if (MathUtils.LinePlaneIntersection (out pos, ray.origin, ray.direction, Vector3.up, Vector3.zero)) {
				topLeft = pos;
			}

			ray = target.ScreenPointToRay(new Vector3(0, 0, 0));
			if (MathUtils.LinePlaneIntersection (out pos, ray.origin, ray.direction, Vector3.up, Vector3.zero)) {
				bottomLeft = pos;
			}

			ray = target.ScreenPointToRay(new Vector3(target.pixelWidth-1, target.pixelHeight-1, 0));
			if (MathUtils.LinePlaneIntersection (out pos, ray.origin, ray.direction, Vector3.up, Vector3.zero)) {
				topRight = pos;
			}

			// Each extent is the distance from the rig to where a screen edge meets the ground.
			// These distances depend on the current zoom, so they are recomputed every frame.
			viewportTop = transform.position.z - topLeft.z;
			viewportBottom = bottomLeft.z - transform.position.z;
			viewportLeft = topLeft.x - transform.position.x;
			viewportRight = transform.position.x - topRight.x;
		}
		
		void LateUpdate() {
			UpdateViewport ();

			// Each check keeps the target's edge on that side within the level; for example, the
			// top edge (position.z - viewportTop) may not pass below levelTop.
			if (position.z - viewportTop < levelTop) {
				position.z = levelTop + viewportTop;
			}
			if (position.z + viewportBottom > levelBottom) {
				position.z = levelBottom - viewportBottom;
			}
			
			// Invert besause boss level is upside down
			if (position.x + viewportLeft > levelLeft) {
				position.x = levelLeft - viewportLeft;
			}
			if (position.x - viewportRight < levelRight) {
				position.x = levelRight + viewportRight;
			}

			// Unscaled time keeps the camera easing while the game is paused via timeScale. At 60
			// fps with damping 10, about a sixth of the remaining distance is covered per frame.
			transform.position = Vector3.Lerp(transform.position, position, Time.unscaledDeltaTime * damping);
			
		}

		public void OnDrawGizmos() {
			if (!cameraZoom || !levelBounds) {
				return;
			}

			// In edit mode LateUpdate does not run, so the extents are refreshed here for the
			// gizmo lines.
			if (!Application.isPlaying) {
				UpdateViewport();
			}
			
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(transform.position, transform.position + new Vector3(0, 0, -viewportTop));
			Gizmos.DrawLine(transform.position, transform.position + new Vector3(0, 0, viewportBottom));
			Gizmos.DrawLine(transform.position, transform.position + new Vector3(viewportLeft, 0, 0));
			Gizmos.DrawLine(transform.position, transform.position + new Vector3(-viewportRight, 0, 0));
			
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube(levelBounds.transform.position + levelBounds.center, levelBounds.size);
		}
	}
}
