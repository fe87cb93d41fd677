using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.Events;

namespace App
{
	/// <summary>
	/// The device's back key (Escape): raises onEscape and, while sceneControllerActions is on,
	/// calls Escape() on the controller of the scene on top.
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

			// The top scene is the last loaded one still shown: the hub's section scenes, loaded after
			// it, hand their section to the hub and hide their own root.
			for (int i = scenes.loadedScenes.Count - 1; i >= 0; i--)
			{
				SceneController top = scenes.loadedScenes[i].controller;
				if (top != null && !top.gameObject.activeInHierarchy) continue;
				if (top != null) top.Escape();
				return;
			}
		}
	}
}
