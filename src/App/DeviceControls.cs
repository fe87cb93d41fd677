using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.Events;

namespace App
{
	/// <summary>
	/// The device's back key (Escape): raises onEscape and, while sceneControllerActions is on,
	/// calls Escape() on the controller of the scene loaded last.
	/// </summary>
	public class DeviceControls : MonoBehaviour
	{
		[Tooltip("Back key calls Escape() on the top scene's controller")]
		public bool sceneControllerActions = true;

		[Header("Events")]
		public UnityEvent onEscape = new UnityEvent();

		[Inject(false)]
		private Scenes scenes;

		private void Start()
		{
			Injector.Inject(this);
		}

		private void Update()
		{
			if (!Input.GetKeyDown(KeyCode.Escape)) return;

			onEscape.Invoke();

			if (!sceneControllerActions) return;

			SceneResult top = scenes.GetLastLoaded();
			if (top != null && top.controller != null) top.controller.Escape();
		}
	}
}
