// The result screen of a level (UI.WinLevel), pushed over the level's freeze frame: the header with the
// crown and the title, the player's currencies, the lives left and the kill count, the stars (UI.WinStars),
// the reward (UI.WinReward: a pack, or currency for a mission), and the buttons: Continue (back to the Hub,
// the outro first after the final level), OpenPack (a reward opened at once when the slots are full) and
// the video pack (a pack for a rewarded video). The result screen does not close on a tap beside it.
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    static class WinLevelScene
    {
        [Scene(WinLevel.SCENE)]
        static void Build()
        {
            var win = Ui.Popup<WinLevel>(WinLevel.SCENE);
            win.overlayClickHides = false;
            win.background.freezeFrame = Ui.Add<RawImage>(win.background, "FreezeFrame");
            win.background.freezeFrame.transform.SetAsFirstSibling();
            win.mainResources = WinChancePopupScene.Resources(win);
            win.rays = Ui.Group(win.window, "Rays");

            win.header = Ui.Panel(win.window, "Header");
            win.header.gameObject.AddComponent<CanvasGroup>();
            win.crownImage = Ui.Image(win.header, "Crown");
            win.title = Ui.Label(win.header, "Title");

            win.lives = WinChancePopupScene.Counter(win.window, "Lives", App.Store.Resource.lives);
            win.lives.gameObject.AddComponent<CanvasGroup>();
            win.resources = WinChancePopupScene.Counter(win.window, "Kills", App.Store.Resource.game);
            win.resources.gameObject.AddComponent<CanvasGroup>();

            win.starsHolder = Ui.Panel(win.window, "Stars").gameObject;
            win.stars = win.starsHolder.AddComponent<WinStars>();
            win.stars.black = Ui.Group(win.stars, "StarsShade");
            win.stars.star1 = Ui.Image(win.stars, "Star1");
            win.stars.star2 = Ui.Image(win.stars, "Star2");
            win.stars.star3 = Ui.Image(win.stars, "Star3");
            win.stars.spawner1 = Ui.Add<VfxSpawner>(win.stars.star1, "Vfx");
            win.stars.spawner2 = Ui.Add<VfxSpawner>(win.stars.star2, "Vfx");
            win.stars.spawner3 = Ui.Add<VfxSpawner>(win.stars.star3, "Vfx");
            win.stars.clipStar1 = Assets.Clip("star_1", 0.5f);
            win.stars.clipStar2 = Assets.Clip("star_2", 0.5f);
            win.stars.clipStar3 = Assets.Clip("star_3", 0.5f);

            win.winReward = Reward(win);

            win.continueButton = Action(win, "Continue", win.Continue, "win_continue");
            win.openPackButton = Action(win, "OpenPack", win.OpenPack, "win_open_pack");
            win.videoPackButton = Action(win, "VideoPack", null, "win_video_pack");
            win.videoPackGiftImage = Ui.Image(win.videoPackButton, "Gift");
            win.videoPackImage = Ui.Image(win.window, "VideoPackImage");
            win.videoPack = Assets.packs[1];

            win.winMusic = Assets.Clip("music_win", 6);
            win.failMusic = Assets.Clip("music_fail", 6);
            win.firstLevel = Assets.levels[0];
            win.finalLevel = Assets.levels[Assets.levels.Count - 1];
        }

        static CanvasGroup Action(WinLevel win, string name, UnityEngine.Events.UnityAction onClick, string term) =>
            Ui.Button(win.window, name, onClick, term).gameObject.AddComponent<CanvasGroup>();

        // The reward sits in a holder of its own: WinReward hides its parent when there is no reward.
        static WinReward Reward(WinLevel win)
        {
            var reward = Ui.Add<WinReward>(Ui.Panel(win.window, "RewardHolder"), "Reward");
            reward.background = Ui.Image(reward, "RewardBackground");
            reward.rays = Ui.Group(reward, "RewardRays");

            var camera = new GameObject("RewardVfxCamera").AddComponent<Camera>();
            camera.gameObject.AddComponent<VfxSpawner>();
            reward.vfx = Ui.Add<VfxRenderer>(reward, "RewardVfx");
            reward.vfx.image = reward.vfx.gameObject.AddComponent<RawImage>();
            reward.vfx.source = camera;
            var sparkles = Ui.Object(reward.vfx, "Sparkles");
            sparkles.SetActive(false);
            reward.vfx.vfx = new Vfx { prefab = sparkles };

            reward.rewardFadeGroup = Ui.Group(reward, "RewardItem");
            reward.hardImage = Hidden(Ui.Image(reward.rewardFadeGroup, "Hard"));
            reward.softImage = Hidden(Ui.Image(reward.rewardFadeGroup, "Soft"));
            reward.packImage = Hidden(Ui.Image(reward.rewardFadeGroup, "Pack"));
            reward.value = Hidden(Ui.Text(reward.rewardFadeGroup, "Value"));

            reward.textFadeGroup = Ui.Group(reward, "RewardText");
            reward.title = Ui.Label(reward.textFadeGroup, "RewardTitle", "win_reward");
            reward.rewardName = Ui.Label(reward.textFadeGroup, "RewardName");
            reward.noRewardText = Ui.Label(reward.textFadeGroup, "NoReward", "win_no_reward");
            reward.packSlotsFull = Ui.Label(reward.textFadeGroup, "PackSlotsFull", "win_pack_slots_full");
            reward.packInstant = Ui.Label(reward.textFadeGroup, "PackInstant", "win_pack_instant");
            return reward;
        }

        static T Hidden<T>(T component) where T : Component
        {
            component.gameObject.SetActive(false);
            return component;
        }
    }
}
