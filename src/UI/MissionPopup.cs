/*
 * A popup that displays a mission's title, description, icon and reward, plus a start button when
 * given an accept callback. It stays hidden until SetMission fills it in and calls Show. The
 * callback runs only after the popup finishes hiding, and only if the start button closed it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using I2.Loc;
using LorvaTor;

namespace UI
{
	public class MissionPopup : BasePopupScene
	{
		public const string SCENE = "MissionPopup";

		[Header("General Layout")]
		public Button button;

		[Header("Mission Layout")]
		public Localize missionTitle;
		public Localize missionDescription;
		public Image missionIcon;

		[Header("Reward Layout")]
		public WinMissionReward missionReward;

		private bool startButtonClicked = false;
		private App.MissionAsset mission;
		private UnityAction<App.MissionAsset> acceptCallback;

		protected override void Awake()
		{
			base.Awake();
			visibility.showOnStart = false;
		}

		public void SetMission(App.MissionAsset mission, UnityAction<App.MissionAsset> acceptCallback = null)
		{
			background.SetColor(PopupBackground.BGColor.blue);
			this.acceptCallback = acceptCallback;
			this.mission = mission;

			if (missionTitle != null)
			{
				missionTitle.SetTerm(mission.Properties.MissionTitle);
			}

			if (missionDescription != null)
			{
				// The description term is the title term with "_desc" appended.
				missionDescription.SetTerm(mission.Properties.MissionTitle + "_desc");
			}

			if (missionIcon != null && mission.Properties.MissionIcon != null)
			{
				missionIcon.sprite = mission.Properties.MissionIcon;
			}

			if (missionReward != null && mission.Properties.Reward != null)
			{
				missionReward.SetReward(mission.Properties.Reward);
			}

			// Without a callback the start button is hidden; nothing here turns it back on.
			if (acceptCallback == null)
			{
				button.gameObject.SetActive(false);
			}

			visibility.Show();
		}

		public void StartMission()
		{
			startButtonClicked = true;
			Close();
		}

		protected override void OnHideComplete()
		{
			// Nothing is accepted when the popup closed without StartMission or before SetMission
			// supplied a mission.
			if (startButtonClicked && acceptCallback != null && mission != null)
			{
				acceptCallback(mission);
			}
			base.OnHideComplete();
		}
	}
}
