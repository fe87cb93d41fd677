/*
 * Pushes a yes/no popup scene and reports the choice, with the popup instance, through onConfirm.
 * Both buttons and Escape take the same path: record the result, invoke the callback, then hide.
 * ShowConfirmPopup sets the time scale to 1 while the scene loads and restores the caller's value
 * in the load callback.
 */
using System;
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using DG.Tweening;

namespace UI
{
	public class ConfirmPopup : BasePopupScene
	{
		public const string SCENE = "ConfirmPopup";
		public Action<bool, ConfirmPopup> onConfirm;

		[HideInInspector, Header("Confirm popup")]
		public bool confirmed;

		public Localize title;
		public Localize description;
		public Localize redLocalize;
		public Localize greenLocalize;

		public Text titleText;
		public Text descriptionText;
		public Text redText;
		public Text greenText;

		public Button redButton;
		public Button greenButton;
		public Image redImage;
		public Image greenImage;





		public static void ShowConfirmPopup(LorvaTor.Scenes scenes, Action<bool, ConfirmPopup> OnConfirm, Action<ConfirmPopup> OnPopup = null)
		{
			float timeScale = Time.timeScale;
			Time.timeScale = 1f;

			scenes.Push(ConfirmPopup.SCENE, result =>
			{
				ConfirmPopup popup = result.controller as ConfirmPopup;
				// OnPopup runs after the confirm handler is attached, so callers can adjust texts
				// or call Enable on a popup that is already wired.
				popup.onConfirm += OnConfirm;
				Time.timeScale = timeScale;
				if (OnPopup != null) OnPopup(popup);
			});
		}



		protected override void Start()
		{
			base.Start();
		}

		public void Confirm()
		{
			confirmed = true;
			if (onConfirm != null) onConfirm(confirmed, this);

			visibility.Hide();
		}

		public void Cancel()
		{
			confirmed = false;
			if (onConfirm != null)  onConfirm(confirmed, this);

			visibility.Hide();
		}

		/// <summary>
		/// With a delay, the buttons first get the opposite state and a delayed call then sets the
		/// requested one. For example, Enable(true, 1f) disables both buttons now and enables them
		/// after 1 second.
		/// </summary>
		public void Enable(bool value = true, float delay = 0f)
		{
			if (delay != 0f)
			{
				Enable(!value);
				Animations.DelayCallTo(() => Enable(value), delay, transform);
				return;
			}
			redButton.interactable = value;
			greenButton.interactable = value;
		}

		/// <summary>
		/// Escape counts as a cancel, so the callback receives false.
		/// </summary>
		public override void Escape()
		{
			Cancel();
		}
	}
}
