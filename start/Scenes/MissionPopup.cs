// The daily mission's popup (UI.MissionPopup), which the hub's DailyMission widget (and MissionInfoButton)
// push and then fill with SetMission: the mission's title and description (terms <MissionTitle> and
// <MissionTitle>_desc), its icon, its reward (WinMissionReward: coins, gems or a pack, with the amount), the
// StartMission button (hidden when the popup only informs) and Close.
using UI;

namespace Start
{
    static class MissionPopupScene
    {
        [Scene(MissionPopup.SCENE)]
        static void Build()
        {
            var popup = Ui.Popup<MissionPopup>(MissionPopup.SCENE);
            Ui.Label(popup.window, "Title", "mission");
            popup.missionTitle = Ui.Label(popup.window, "MissionTitle");
            popup.missionDescription = Ui.Label(popup.window, "MissionDescription");
            popup.missionIcon = Ui.Image(popup.window, "MissionIcon");
            var reward = popup.missionReward = Ui.Add<WinMissionReward>(popup.window, "Reward");
            reward.softImage = Ui.Image(reward, "RewardCoins");
            reward.hardImage = Ui.Image(reward, "RewardGems");
            reward.packImage = Ui.Image(reward, "RewardPack");
            reward.value = Ui.Text(reward, "RewardAmount");
            popup.button = Ui.Button(popup.window, "StartMission", popup.StartMission, "mission_start");
            Ui.Button(popup.window, "Close", popup.Close, "mission_close");
        }
    }
}
