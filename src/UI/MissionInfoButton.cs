/*
 * A button that reopens the mission popup for the mission in progress, without an accept callback,
 * so the popup has no start button. It hides itself at Start when there is no current mission.
 */
using UnityEngine;
using UnityEngine.UI;
using LorvaTor;
using LorvaTor.UI;
using LorvaTor.Injection;

namespace UI
{
	public class MissionInfoButton : MonoBehaviour
	{
		public Button button;

		[Inject(false)]
		private App.MissionManager missionManager;

		[Inject(false)]
		private LorvaTor.Scenes scenes;

		void Awake()
		{
			button.onClick.AddListener(OnClick);
		}

		void Start()
		{
			Injector.Inject(this);

			if (missionManager.CurrentMission == null)
			{
				gameObject.SetActive(false);
			}
		}

		private void OnClick()
		{
			if (missionManager.CurrentMission == null)
			{
				return;
			}

			scenes.Push("MissionPopup", delegate(SceneResult result)
			{
				MissionPopup missionPopup = result.controller as MissionPopup;
				// This re-checks after the scene loads and closes the popup if the current mission
				// was cleared in the meantime.
				if (missionManager.CurrentMission == null)
				{
					scenes.Remove("MissionPopup");
					return;
				}
				missionPopup.SetMission(missionManager.CurrentMission);
			});
		}
	}
}
