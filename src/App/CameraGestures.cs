/*
 * Turns LeanTouch input into camera changes. Each frame a non-zero drag delta is mapped onto the
 * ground plane as (x, 0, y), scaled by moveSpeed and passed to CameraMovement. Pinch events, while
 * zoomEnabled, become relative zoom steps on CameraZoom. Handlers are attached in OnEnable and
 * removed in OnDisable.
 */
using UnityEngine;
using Lean;
using static LorvaTor.Easing;
using LorvaTor;

namespace App {
	public class CameraGestures : MonoBehaviour {

		public CameraZoom cameraZoom;
		public CameraMovement cameraMovement;
		public float zoomSpeed = 1f;
		public float moveSpeed = 0.025f;
		public bool zoomEnabled = true;

		// LifeCycle

		protected virtual void OnEnable() {
			LeanTouch.OnFingerUp += OnFingerUp;
			LeanTouch.OnPinch += OnPinch;
		}

		protected virtual void OnDisable() {
			LeanTouch.OnFingerUp -= OnFingerUp;
			LeanTouch.OnPinch -= OnPinch;
		}

		void LateUpdate() {

			if (LeanTouch.DragDelta.magnitude > 0) {
				cameraMovement.MoveBy (new Vector3 (LeanTouch.DragDelta.x, 0, LeanTouch.DragDelta.y) * moveSpeed);
			}
		}

		// LeanTouch

		public void OnFingerUp(LeanFinger finger) {
		}

		public void OnPinch(float pinch) {
			if (!zoomEnabled) {
				return;
			}

			// A pinch factor of 1 means no change, so only the difference is applied; for example,
			// 1.1 with zoomSpeed 1 adds 0.1 to the zoom target.
			cameraZoom.ZoomBy((pinch - 1) * zoomSpeed);
		}

	}
}
