/*
 * Zooms a camera by easing its field of view toward a target clamped to [minFov, maxFov]. It also
 * exposes that progress as zoomScale, from 0 at minFov to 1 at maxFov.
 */
using UnityEngine;
using App;
using DG.Tweening;

public class CameraDistance : MonoBehaviour {

	public Camera target = null;
	private float targetFov = 0;

	[Header("FieldOfView based zooming")]
	public float minFov = 10f;
	public float maxFov = 18f;

	[Tooltip("Lerp speed damping (higher is slower)")]
	public float damping = 10f;

	[HideInInspector]
	public float zoomScale = 1;

	private float referenceAspect = 1.7777778f;

	void Awake() {
		// Narrower screens widen the maximum field of view. For example, aspect 1.5 gives 1 +
		// 0.2778 * 0.4, which rounds to 1.11, so maxFov 18 becomes 19.98.
		float scale = Mathf.Round(((1f + (referenceAspect - Camera.main.aspect) * 0.4f) * 100f)) / 100f;
		maxFov *= scale;
		target.fieldOfView = targetFov = maxFov;
	}
	
	void Update () {
		float dt = Time.unscaledDeltaTime;
		target.fieldOfView = Mathf.Lerp (target.fieldOfView, targetFov, dt * damping);
		zoomScale = (target.fieldOfView - minFov) / (maxFov - minFov);
		
		float dif = Mathf.Abs (target.fieldOfView - targetFov);
		// The value snaps once within 0.01, so the lerp does not creep forever.
		if (dif < 0.01) {
			target.fieldOfView = targetFov;
		}
	}

	public void ZoomBy(float scale, float speed = 1) {
		// A pinch scale below 1 widens the view; for example, scale 0.9, speed 1 and a target of
		// 15 give 16.5 before clamping.
		targetFov = targetFov + targetFov * (1 - scale) * speed;
		targetFov = Mathf.Clamp (targetFov, minFov, maxFov);
	}

	public void Reset() {
		targetFov = minFov;
	}
}
