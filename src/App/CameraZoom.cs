/*
 * Zooms by sliding the camera along its own forward direction from the start position recorded in
 * Awake. The zoom field is the clamped target, and currentZoom follows it each Update, either by
 * damped lerp or by driving an active Tween. currentZoom then sets the camera's local offset.
 * SetZoom, ZoomBy and ZoomTo are the external entry points, and each of them cancels or replaces
 * any running tween.
 */
using LorvaTor;
using static LorvaTor.Easing;
using UnityEngine;

namespace App {
	public class CameraZoom : MonoBehaviour {

		public Camera target;

		Transform cameraTransform;
		Vector3 startPosition;
		Vector3 startDirection;
		float startDistance;
		Tween tween;

		public float minimum = 1;
		public float maximum = 2;
		public float damping = 10;
		[ReadOnly]
		public float currentZoom = 1;
		[ReadOnly]
		public float zoom = 1;

		// LifeCycle

		void Awake() {
			SetInitialPosition ();
		}

		public void SetInitialPosition() {
			cameraTransform = target.transform;

			startPosition = cameraTransform.localPosition;
			// The forward direction is stored in the parent's space so it can be combined with the
			// local start position.
			startDirection = cameraTransform.parent.InverseTransformDirection(cameraTransform.forward).normalized;
			startDistance = cameraTransform.localPosition.magnitude;

			currentZoom = zoom;
		}

		public void Update() {
			UpdateZoom ();
			UpdateCameraPosition ();
		}

		// Zoom

		public void UpdateZoom() {
			if (tween==null) {
				// With no tween running, currentZoom approaches the target exponentially using
				// unscaled time.
				currentZoom = Mathf.Lerp(currentZoom, zoom, Time.unscaledDeltaTime * damping);
			}
			else {
				currentZoom = tween.Update(Time.unscaledDeltaTime);
				
				if (tween.IsComplete()) {
					ClearTween();
				}
			}
		}

		void ClearTween() {
			if (tween == null) {
				return;
			}

			tween = null;
		}

		// Camera

		public void UpdateCameraPosition() {
			// At zoom 1 the camera sits at its start position. At zoom 2 it moves forward by half
			// of startDistance, and at zoom 4 by three quarters of it.
			cameraTransform.localPosition = startPosition + startDirection * (startDistance) * (1 - 1 / currentZoom);
	    }

		// External Methods

		public void ZoomBy(float amount) {
			ClearTween ();

			SetZoom (zoom + amount);
		}

		public void SetZoom(float value, bool instant = false) {
			// Any requested value is limited to [minimum, maximum]; CameraMovement raises minimum
			// at startup to fit the level.
			value = Mathf.Clamp (value, minimum, maximum);

			zoom = value;

			if (instant) {
				currentZoom = value;
			}
			
			ClearTween ();
		}

		public Tween ZoomTo(float scale, float time = 1, Ease ease = Ease.SineInOut) {
			// Scale is a 0..1 fraction mapped linearly onto [minimum, maximum]; for example,
			// minimum 1, maximum 2 and scale 0.5 give 1.5.
			scale = Mathf.Clamp (scale, 0, 1);

			var value = GetZoomFromScale (scale);

			if (time > 0) {
				// Animate zoom
				zoom = Mathf.Clamp (value, minimum, maximum);
				tween = new Tween (currentZoom, zoom, time).SetEase(ease);
			}
			else {
				// Instantly apply the value
				SetZoom(value, true);
			}

			// When time is not positive, SetZoom clears the tween, so this returns null.
			return tween;
		}

		float GetZoomFromScale(float scale) {
			return minimum + scale * (maximum - minimum);
		}

		public void OnDrawGizmos() {
			if (cameraTransform == null) {
				return;
			}
			
			Gizmos.color = Color.yellow - new Color(0, 0, 0, 0.4f);
			var point = cameraTransform.parent.TransformPoint(startPosition);

			Gizmos.DrawSphere(cameraTransform.position, 0.3f);
			if (currentZoom > 1) {
				Gizmos.DrawSphere(point, 0.3f);
			}
			
			Gizmos.DrawLine(cameraTransform.position, point);
		}
	}
}
