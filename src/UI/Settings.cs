/*
 * A settings popup that shows the app version and reflects sign-in state on the achievements
 * button. It routes to achievements, the intro story, the privacy page, credits and save deletion.
 * Start subscribes to sign-in and sign-out events, and OnDestroy unsubscribes. Deleting the save
 * goes through a confirm popup, and only a confirmed choice clears the data and changes to the
 * title scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LorvaTor.Injection;
using LorvaTor;

namespace UI
{
	public class Settings : BasePopupScene
	{
		public const string SCENE = "Settings";

		[Inject(false)]
		private App.GameSocial social;
		[Inject(false)]
		private SaveManager saveManager;
		public Button achievementButton;
		public CanvasGroup achievementButtonGroup;

		public Text versionText;

		protected override void Start()
		{
			base.Start();

			if (achievementButton != null) achievementButton.onClick.AddListener(OnAchievementClick);

			social.onSignInResult.AddListener(OnSocialSignIn);
			social.onSignOut.AddListener(OnSocialSignOut);

			// Applies the current state immediately, because the events report only later changes.
			OnSocialSignIn(social.isAuthenticated);

			// An Application.version of 1.2.0 shows as v1.2.0.
			if (versionText != null) versionText.text = "v" + Application.version;
		}

		protected override void OnDestroy()
		{
			if (social != null)
			{
				social.onSignInResult.RemoveListener(OnSocialSignIn);
				social.onSignOut.RemoveListener(OnSocialSignOut);
			}

			base.OnDestroy();
		}

		protected override void OnHideComplete()
		{
			base.OnHideComplete();
		}


		public void Close()
		{
			visibility.Hide();
		}

		public void DeleteGame()
		{
			ConfirmPopup.ShowConfirmPopup(scenes, OnConfirmDelete);
		}

		protected void OnConfirmDelete(bool confirmed, ConfirmPopup popup)
		{
			// Cancelling leaves the save untouched. On confirm, the save is cleared before the
			// scene changes.
			if (!confirmed) return;
			saveManager.Clear();
			scenes.Change("Title");
		}

		/// <summary>
		/// A failed sign-in is handled the same way as a sign-out: the achievements group drops to
		/// half alpha and stops taking input.
		/// </summary>
		public void OnSocialSignIn(bool success)
		{
			if (success)
			{
				if (achievementButtonGroup != null)
				{
					achievementButtonGroup.alpha = 1f;
					achievementButtonGroup.interactable = true;
				}
			}
			else OnSocialSignOut();
		}

		public void OnSocialSignOut()
		{
			if (achievementButtonGroup != null)
			{
				achievementButtonGroup.alpha = 0.5f;
				achievementButtonGroup.interactable = false;
			}
		}

		public void OnAchievementClick()
		{
			// Requires an AchievementsSocial component on the same GameObject as the social
			// object.
			social.GetComponent<App.AchievementsSocial>().OpenAchievementUI();
		}

		public void OnIntroClick()
		{
			StoryPlayer.Show(scenes, StoryType.INTRO);
		}

		public void OnPrivacyClick()
		{
			// The privacy page address is read from a localized string, so it can differ by
			// language.
			Application.OpenURL(App.Localization.Localize("privacy_policy_url"));
		}

		public void LaunchCredits()
		{
			scenes.Push("Credits", null, null, null, false);
		}
	}
}
