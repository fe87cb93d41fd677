/*
 * Covers the meta game around the levels: the daily mission, workshop upgrades, achievements and
 * their toasts, the hub tutorials, and the rules for which missions open. ToHub marks every
 * tutorial done and resets only the ones named. It then sets the intro watched and three stars on
 * the first level, clicks Play, and waits for the hub. The tests click named objects and check
 * wallet amounts, workshop bonuses, and the tutorial ids stored under TutorialManager's storage
 * key. Playing and Win reach and end a level, while Taps and Trigger click and then wait.
 */
using System.Linq;
using App;
using LorvaTor.Achievements;
using UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests.Jobs
{
    // The daily mission, the workshop, the achievements and the hub tutorials, as a player reaches them: the first
    // level won with all its stars (three, which open the second level), Play on the title.
    public class MetaJobs : StartTest
    {
        /// <summary>
        /// The order matters: Take(5) gives the five tutorials that run on arrival in the hub, and
        /// Skip(5) the four of the achievements and the workshop.
        /// </summary>
        static readonly string[] HubTutorials = { "PackTutorial", "WorkshopTutorial", "LevelSelectTutorial", "DailyRewardTutorial", "MissionTutorial",
            "AchievementTutorial", "UpgradeHeroTutorial", "UpgradeTowerTutorial", "UpgradeAbilityTutorial" };

        // To the hub, every tutorial done but the ones named.
        void ToHub(params string[] tutorials)
        {
            RunUntilTitleReady();
            Main.tutorials.SetAllComplete();
            // Reset reopens only the named tutorials after SetAllComplete has closed them all.
            foreach (var name in tutorials) Main.tutorials.Reset(Start.Assets.Tutorial(name));
            Main.data.introWatched = true;
            // Three stars on the first level open the second one.
            Start.Assets.levels[0].difficulties[0].stars = 3;
            Click("Play");
            RunUntil(() => Hub.main != null && Hub.main.currentSection != null && !Main.scenes.HasInstance("Loading"));
            Run(1);
        }

        static Gameplay Playing()
        {
            Gameplay gameplay = null;
            // The assignment inside the condition returns the instance found in PLAY state.
            RunUntil(() => (gameplay = Object.FindObjectOfType<Gameplay>()) != null && gameplay.state == Gameplay.GameplayState.PLAY);
            return gameplay;
        }

        static void Win(Gameplay gameplay)
        {
            gameplay.End(true);
            RunUntil(() => Top == "WinLevel");
        }

        static float Wallet(Store.Resource resource) => Main.wallet.Get(resource);

        static void Taps(int count)
        {
            // Each tap is followed by 1.5 seconds, so the next dialog can appear before the next
            // click.
            for (int i = 0; i < count; i++) { Click("TutorialOverlay"); Run(1.5f); }
        }

        static void Trigger(string name, float seconds = 2)
        {
            Click(name);
            Run(seconds);
        }

        /// <summary>
        /// Reads the saved state rather than the live manager, so true means the completion was
        /// written to the save.
        /// </summary>
        static bool Saved(string id) => Main.saveManager.Get<TutorialManager.SaveState>(TutorialManager.STORAGE_KEY).completed.Contains(id);

        [Fact]
        public void DailyMissionIsAcceptedPlayedByItsRulesAndRewarded()
        {
            ToHub();
            RunUntil(() => Hub.main.dailyMission.isAvailable);
            Click("DailyMission");
            Run(1);
            Assert.Contains("text MissionTitle: \"" + Term("mission_1") + "\"", Screen());
            Click("StartMission");
            Run(1);
            Assert.Equal("Loadout", Top);
            Assert.Same(Start.Assets.missions[0], Main.missionManager.CurrentMission);

            Click("Play");
            var gameplay = Playing();
            // The level starts with the mission's 1 life rather than the level's own count.
            Assert.Equal(1, gameplay.life); // the mission's lives, not the level's
            Assert.Same(Start.Assets.levels[1], gameplay.currentLevel);
            float hard = Wallet(Store.Resource.hard);
            Win(gameplay);
            // Winning the mission pays 10 hard.
            Assert.Equal(hard + 10, Wallet(Store.Resource.hard));
            // -1 marks that no daily mission is left available after this one.
            Assert.Equal(-1, Main.missionManager.state.availableMissionIndex);

            // A mission whose lives add to the level's
            var mission = Start.Assets.missions[0];
            // Switching the lives modifier to ADD: the expected life becomes the level's normal
            // life plus the mission's 1.
            mission.Properties.Parameters.LivesModifierType = MissionParameter.ResourcesModifierTypeEnum.ADD;
            Assert.Equal(mission.Properties.MissionLevel.GetParameters(Level.Difficulty.normal).life + 1, mission.GetDifficultyParams().life);
        }

        [Fact]
        public void WorkshopPopupRaisesAUnitsBonusWhichAppliesInPlay()
        {
            ToHub();
            var archer = Start.Assets.towers.list[0];
            Main.workshop.AddItem(archer, 1); // from a pack: 2 cards, the price of the first bonus
            Click("MenuWorkshop");
            Run(1);
            Click(archer.id);
            Run(1);
            Assert.Equal(WorkshopPopup.SCENE, Top);
            Click("Upgrade");
            Run(3);
            // Worked numbers: bonus 1, the cards spent down to 0, and 100 soft taken from the
            // starting 300.
            Assert.Equal(1, Main.workshop.GetBonus(archer));
            Assert.Equal(0, Main.workshop.GetItem(archer));
            Assert.Equal(300 - 100, Wallet(Store.Resource.soft));

            Click("Close");
            Click("MenuLevels");
            Run(1);
            Click("Level1");
            Run(1);
            Click("Play");
            Playing();
            Click("TowerFoundation1");
            Click("Item(Clone)#1");
            Click("Item(Clone)#1");
            // Single throws unless exactly one tower exists, so a second build would fail here
            // too.
            var tower = Object.FindObjectsOfType<Tower>().Single();
            Assert.Same(archer, tower.type);
            // The expected damage is the base 4 multiplied by 1.2 at bonus 1, compared to three
            // decimal places.
            Assert.Equal(4 * 1.2f, ((ArcherCannonAbility)tower.attack).damage.value, 3);
        }

        [Fact]
        public void AchievementsProgressInPlayAndTheirRewardIsCollected()
        {
            ToHub();
            var winGames = (AchievementSteps)Start.Assets.achievements.achievements.Find(a => a.name == "winGames");
            Click("Level1");
            Run(1);
            Click("Play");
            Win(Playing());
            // One win brings winGames' progress to 1.
            Assert.Equal(1, winGames.Progress);

            Run(6);
            Click("Continue");
            RunUntil(() => Hub.main != null && Hub.main.currentSection != null && !Main.scenes.HasInstance("Loading"));
            Click("MenuAchievements");
            Run(1);
            Click("CollectButton#1");
            Run(2);
            // The collected reward adds 100 soft to the starting 300.
            Assert.Equal(300 + 100, Wallet(Store.Resource.soft));
            Assert.True(winGames.steps[0].state.collected);
            // The saved achievement dictionary must carry the progress, not only the live object.
            Assert.True(Main.saveManager.Get<System.Collections.Generic.Dictionary<string, AchievementState>>(AchievementManager.STORAGE_KEY)["winGames"].progress >= 1);
        }

        // Two achievements completed at once: the first toast stays its time, then the second shows
        [Fact]
        public void AchievementsCompletedTogetherAreToastedInTurn()
        {
            ToHub();
            // Only achievements without steps are taken, so Complete finishes each one outright.
            var done = Start.Assets.achievements.achievements.Where(a => !(a is AchievementSteps)).Take(2).ToList();
            string Toast(Achievement a) => "text ToastTitle: \"" + Term(Localization.GetAchievement(a)) + "\"";
            done.ForEach(a => a.Complete());
            // After 1.5 seconds the first toast shows; 3 seconds later the second has replaced it.
            Run(1.5f);
            Assert.Contains(Toast(done[0]), Screen());
            Run(3);
            Assert.Contains(Toast(done[1]), Screen());
        }

        [Fact]
        public void APackRewardIsOpenedAndShownWhenItsAchievementIsCollected()
        {
            var winLevel2 = Start.Assets.levels[1].achievements.winLevel; // its reward: a medium pack
            ToHub();
            winLevel2.Complete();
            Click("MenuAchievements");
            Run(1);
            float soft = Wallet(Store.Resource.soft);
            Click("CollectButton#1");
            Run(2);
            Assert.Equal("PackPopup", Top);
            Assert.Contains("text PackName: \"" + Term("pack_medium") + "\"", Screen());
            // The medium pack is opened at collection, so the wallet rises and no pack item is
            // left waiting.
            Assert.True(Wallet(Store.Resource.soft) > soft);
            Assert.Empty(Main.packs.packItems);
            Assert.True(winLevel2.state.collected);
        }

        [Fact]
        public void HubTutorialsOfTheWorkshopAndAchievementsRunWhereTheyStartAndAreSaved()
        {
            // Only the four tutorials of the achievements and the workshop are reset.
            ToHub(HubTutorials.Skip(5).ToArray());
            var fighter = Start.Assets.heroes.list[0];
            // 5 fighter cards and 500 more soft are enough for the two upgrades that follow.
            Main.workshop.AddItem(fighter, 5); // enough cards for two levels
            Main.wallet.Add(Store.Currency.soft, 500, null);

            Click("MenuAchievements");
            Run(2);
            Taps(2);
            Run(1);
            Assert.True(Saved("achievements"));

            Click("MenuWorkshop");
            Run(2);
            Trigger("TriggerBig"); // the first upgradeable unit, the hero: its popup
            Assert.Equal(WorkshopPopup.SCENE, Top);
            Taps(2);
            Run(1);
            // Both upgrade tutorials are saved once their two dialogs close.
            Assert.True(Saved("upgradeHero") && Saved("upgradeTower"));

            Click("Upgrade");
            Run(3);
            // The hero's second level is expected to start the ability tutorial, which one tap
            // then completes.
            Click("Upgrade"); // the hero's second level starts the ability's tutorial
            Run(3);
            Taps(1);
            Run(1);
            Assert.Equal(2, Main.workshop.GetBonus(fighter));
            Assert.True(Saved("upgradeAbility"));
        }

        // The hero raised twice from the popup that the hero's upgrade tutorial points at: that tutorial runs on
        [Fact]
        public void AHerosSecondLevelDuringItsUpgradeTutorialLeavesThatTutorialToItsEnd()
        {
            ToHub("UpgradeHeroTutorial", "UpgradeTowerTutorial", "UpgradeAbilityTutorial");
            var fighter = Start.Assets.heroes.list[0];
            Main.workshop.AddItem(fighter, 5);
            Main.wallet.Add(Store.Currency.soft, 500, null);

            Click("MenuWorkshop");
            Run(2);
            Trigger("TriggerBig");
            // Both upgrades happen before the tutorial's dialogs are closed. The two taps
            // afterwards must still complete and save both tutorials.
            Trigger("Upgrade", 3);
            Trigger("Upgrade", 3);
            Assert.Equal(2, Main.workshop.GetBonus(fighter));
            Taps(2);
            Run(1);
            Assert.True(Saved("upgradeHero") && Saved("upgradeTower"));
        }

        // The developers' aid sets the saved bonuses while an override shows every tower at another level
        [Fact]
        public void UnlockAllSetsTheSavedBonusesUnderAnOverride()
        {
            RunUntilTitleReady();
            var workshop = Main.workshop;
            workshop.overrideTowersBonus = 2;
            // Wait returns false if UnlockAll is still running after 10 seconds, so the test fails
            // with "UnlockAll ends" instead of hanging.
            Assert.True(System.Threading.Tasks.Task.Run(() => workshop.UnlockAll(1)).Wait(10000), "UnlockAll ends");
            workshop.overrideTowersBonus = -1;
            // With the override back at -1, every tower reads the bonus 1 that UnlockAll saved,
            // not the override's 2.
            Assert.All(Start.Assets.towers.list, tower => Assert.Equal(1, workshop.GetBonus(tower)));
        }

        [Fact]
        public void HubTutorialsOnArrivalRunInTurnAndAreSaved()
        {
            // The five arrival tutorials are reset, and the test walks through them in the order
            // they appear.
            ToHub(HubTutorials.Take(5).ToArray());
            // The packs: to the section, open the pack, then speed it up with the gems given
            Run(2);
            Trigger("TriggerBox");
            Trigger("TriggerWide");
            Taps(3);
            Run(1);
            Trigger("TriggerWide");
            // The 8 seconds give the sped-up pack time to open before its saved state is checked.
            Trigger("TriggerWide", 8);

            Assert.True(Saved("pack"));
            Click("Ok"); // the opened pack's cards
            Run(2);
            Trigger("TriggerBox");

            // The workshop, back to the levels
            Taps(3);
            Trigger("TriggerBox", 3);
            Assert.True(Saved("workshop"));

            // The level map, to the first level's loadout
            Taps(2);
            Trigger("TriggerBox");
            Assert.Equal("Loadout", Top);
            Taps(2);
            Run(1);
            Assert.True(Saved("levelSelect"));

            // The daily reward, where a section change starts it
            Click("Close");
            Run(1);
            Click("MenuWorkshop");
            Run(3);
            Trigger("TriggerBox", 4);
            Assert.True(Saved("dailyReward"));
            Click("Ok"); // the daily pack's cards
            Run(2);
            Click("Close"); // no video for a second gift
            Run(2);
            Taps(1);
            Run(1);

            // The daily mission
            Click("MenuLevels");
            Run(2);
            Trigger("TriggerWide");
            // The wide trigger on the level map opens the mission popup, and a second one accepts
            // the mission into the Loadout.
            Assert.Equal(MissionPopup.SCENE, Top);
            Taps(1);
            Assert.True(Saved("mission"));
            Trigger("TriggerWide");
            Assert.Equal("Loadout", Top);
            Assert.NotNull(Main.missionManager.CurrentMission);
        }

        [Fact]
        public void MissionsOpenWithTheLastLevelAndFitThePlayersLevel()
        {
            RunUntilTitleReady();
            var missions = Main.missionManager;
            // Without three stars on the first level, missions are not yet eligible.
            Assert.False(missions.IsEligible());
            Start.Assets.levels[0].difficulties[0].stars = 3; // the stars the last level asks
            Assert.True(missions.IsEligible());

            // The expected player level of 3 comes from two towers and a hero, each at its first
            // level.
            Assert.Equal(3, Main.workshop.GetPlayerLevel()); // two towers and a hero at their first level
            Assert.Equal(new[] { "Mission_1" }, missions.GetAvailableMissions().Select(m => m.name));
            // Each new unit's card is expected to open the next mission: one tower opens
            // Mission_2, and a hero plus a tower open Mission_3.
            Main.workshop.AddItem(Start.Assets.towers.list[2], 1);
            Assert.Equal(new[] { "Mission_1", "Mission_2" }, missions.GetAvailableMissions().Select(m => m.name));
            Main.workshop.AddItem(Start.Assets.heroes.list[1], 1);
            Main.workshop.AddItem(Start.Assets.towers.list[3], 1);
            Assert.Equal(new[] { "Mission_1", "Mission_2", "Mission_3" }, missions.GetAvailableMissions().Select(m => m.name));
        }
    }
}
