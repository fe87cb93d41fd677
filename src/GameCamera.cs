/*
 * Gives game code one place to control the camera. It forwards centring and zoom requests to the
 * CameraMovement and CameraZoom components on the same object, and toggles gesture input on and
 * off. Awake makes the movement's camera the current camera.
 */
using UnityEngine;
using LorvaTor;
using LorvaTor.Injection;
using static LorvaTor.Easing;
using App;

public class GameCamera : MonoBehaviour {

	public Camera cam;

	void Awake() {
		cam = GetComponent <CameraMovement> ().target;
		Camera.SetupCurrent(cam);
	}

	void Start () {
		Injector.Inject (this);
	}

	void OnDestroy() {
	}

	// External Methods

	public void SetInteractive(bool interactive) {
		GetComponent <CameraGestures> ().enabled = interactive;
	}

	public void CenterOn(Transform target, float zoom = -1) {
		GetComponent <CameraMovement> ().MoveTo (target.position);

		if (zoom >= 0) {
			// While the zoom tween runs, the target is re-centred on every update.
			ZoomTo (zoom, 0.6f, Ease.SineOut).OnUpdate (value => {
				CenterOn(target);
			});
		}
	}

	public void CenterOnEdges(Transform target, Vector2 viewportPadding) {
		var move = GetComponent <CameraMovement> ();
		if (cam.IsNearEdges (target.transform.position, viewportPadding)) {
			move.MoveTo(target.position);
		}
	}

	public void CenterWhenBottomLeft(Transform target) {

		var move = GetComponent <CameraMovement> ();
		// Viewport coordinates run from 0 to 1, starting at the bottom-left, so the camera
		// re-centres when the target is in the lower-left corner of the screen.
		var viewport = (Vector2) cam.WorldToViewportPoint (target.position);

		if (viewport.x < 0.4f && viewport.y < 0.2f) {
			move.MoveTo(target.position);
		}

	}

	public Tween ZoomTo(float scale, float time = 1, Ease ease = Ease.SineInOut) {
		return GetComponent <CameraZoom>().ZoomTo (scale, time, ease);
	}

	public bool IsOnViewport(Transform target) {
		return cam.IsOnViewport (target.position);
	}
}
