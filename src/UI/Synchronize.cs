/*
 * Pauses the game by setting Time.timeScale to 0 on Start and fades in a message after 1.5 s.
 * Remove restores the saved time scale and closes the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LorvaTor;

namespace UI {
	public class Synchronize : SceneController {

		public const string SCENE = "Synchronize";

		public Text message;
		public I2.Loc.Localize localize;
		public CanvasGroup messageContainer;

		private float currentTimeScale = 1f;

		protected override void Start ()
		{
			base.Start ();

			currentTimeScale = Time.timeScale;
			Time.timeScale = 0f;
			messageContainer.alpha = 0f;


			// SetUpdate(true) runs the fade on unscaled time; at time scale 0 it would otherwise
			// never advance.
			Animations.fade.FadeIn(messageContainer, 0.8f, Ease.OutQuint, 1f, 0f)
					.SetUpdate(true)
					.SetDelay(1.5f);
		}

		public void Remove ()
		{
			// The game stays paused until Remove is called.
			Time.timeScale = currentTimeScale;
			scenes.Remove (SCENE);
		}
	}
}
