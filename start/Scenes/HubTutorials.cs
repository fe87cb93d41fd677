// The hub's tutorials: the App.HubTutorials part of the hub (Add, called by the hub's builder), which holds
// every hub TutorialType and launches the one that fits where the player is, and the overlay it pushes before
// it runs one (UI.TutorialScene, scene "HubTutorials"), as the hub tutorial states read it: the 2D spotlight
// (a dark overlay with a hole), the overlay that blocks the screen or catches a tap anywhere
// ("TutorialOverlay"), the invisible trigger buttons put over the real ones (TriggerBox, TriggerWide,
// TriggerBig), the level select tutorial's demo and the dialog bubble with its character, text and next sign.
using UI;
using UnityEngine;

namespace Start
{
    public static class HubTutorialsScene
    {
        /// <summary>The hub's HubTutorials with the hub tutorial types.</summary>
        public static App.HubTutorials Add(Component hub)
        {
            var tutorials = Ui.Add<App.HubTutorials>(hub, "Tutorials");
            tutorials.packTutorial = Assets.Tutorial("PackTutorial");
            tutorials.achievementTutorial = Assets.Tutorial("AchievementTutorial");
            tutorials.workshopTutorial = Assets.Tutorial("WorkshopTutorial");
            tutorials.upgradeHero = Assets.Tutorial("UpgradeHeroTutorial");
            tutorials.upgradeTower = Assets.Tutorial("UpgradeTowerTutorial");
            tutorials.upgradeAbility = Assets.Tutorial("UpgradeAbilityTutorial");
            tutorials.dailyRewardTutorial = Assets.Tutorial("DailyRewardTutorial");
            tutorials.missionTutorial = Assets.Tutorial("MissionTutorial");
            tutorials.levelSelectTutorial = Assets.Tutorial("LevelSelectTutorial");
            return tutorials;
        }

        [Scene(App.HubTutorials.SCENE)]
        static void Build()
        {
            var scene = Ui.Root<TutorialScene>(App.HubTutorials.SCENE, 20);

            GameplayTutorialsScene.Overlay(scene);

            scene.levelSelectDemo = Ui.Group(scene, "LevelSelectDemo");
            Ui.Label(scene.levelSelectDemo, "LevelSelectDemoText", "Tutorial/tuto_level_select_demo");
            scene.levelSelectDemo.gameObject.SetActive(false);
        }
    }
}
