/*
 * Follows levels to their end. It covers the first Play into the training level with its tutorial,
 * the tutorials that start inside a level, the last-chance popup after a defeat, and the result
 * screen with its reward followed by the Hub or the outro. Play accepts an optional mission first
 * and marks training plus any named tutorials complete. It then sets the level, easy difficulty,
 * the first four towers and the requested heroes, and waits for Gameplay in PLAY. Two tests
 * Restart, then check what the save kept into the next run.
 */
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests.Jobs
{
    // The training level and its tutorial from the first Play, the gameplay tutorials where their code starts
    // them, the last chance on defeat, and the end of a level: the result screen, the reward, then the Hub or
    // the outro.
    public class LevelEndJobs : StartTest
    {
        Gameplay gameplay;

        /// <summary>
        /// The first level asset; Final is the second.
        /// </summary>
        static Level Training => Start.Assets.levels[0];
        static Level Final => Start.Assets.levels[1];

        static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

        static bool Complete(string tutorial) => Main.tutorials.GetById(tutorial).isComplete;

        // A level started as the Loadout starts it, once the training and the given tutorials are done
        void Play(Level level, int heroes = 0, params string[] tutorialsDone) => Play(level, null, heroes, tutorialsDone);

        // The same for a mission accepted as its popup's StartMission accepts it
        void Play(Level level, MissionAsset mission, int heroes = 0, params string[] tutorialsDone)
        {
            RunUntilTitleReady();
            if (mission != null) Main.missionManager.AcceptMission(mission);
            // training is appended to every list, so the training tutorial never runs over these
            // levels.
            foreach (var id in tutorialsDone.Append("training")) Main.tutorials.SetComplete(Main.tutorials.GetById(id));
            Main.data.level = level;
            Main.data.difficulty = Level.Difficulty.easy;
            Main.loadout.towers.Set(Start.Assets.towers.list.Take(4).ToList());
            Main.loadout.heroes.Set(Start.Assets.heroes.list.Take(heroes).ToList());
            Main.scenes.Change(Gameplay.SCENE, null, "Loading");
            RunUntil(() => (gameplay = Object.FindObjectOfType<Gameplay>()) != null && gameplay.state == Gameplay.GameplayState.PLAY);
            Run(1);
        }

        /// <summary>
        /// Passes only when the dialog shows the localized text for the given tutorial step.
        /// </summary>
        static void Says(string step) => Assert.Contains("text DialogText: \"" + Term("Tutorial/tuto_" + step) + "\"", Screen());

        // Taps anywhere to close the tutorial's dialogs
        static void Tap(int dialogs)
        {
            for (int i = 0; i < dialogs; i++)
            {
                Click("TutorialOverlay");
                Run(1);
            }
        }

        // A tap on the foundation, then on the menu's item to select it and again to confirm it
        static void Build(string foundation, int item = 1)
        {
            Click(foundation);
            Click("Item(Clone)#" + item);
            Click("Item(Clone)#" + item);
            Run(1);
        }

        [Fact]
        public void FirstPlayTrainsOnTheTrainingLevelAndLaterPlaysGoToTheHub()
        {
            RunUntilTitleReady();
            Click("Play");
            // On a fresh save the first Play goes into training, not the hub.
            RunUntil(() => Screen().Contains(Term("Tutorial/tuto_welcome")));
            var sun = GameObject.Find("SunLight").GetComponent<Light>();
            // The sun's intensity is taken before the tutorial's spotlight, so it can be compared
            // once the spotlight is gone.
            float daylight = sun.intensity;
            Tap(3);
            Says("foundations");
            Build("TowerFoundation1");
            Assert.NotNull(GameObject.Find("TowerFoundation1").GetComponent<TowerFoundation>().tower);
            Run(1); // the spotlight hidden, the sun comes back and the object light goes
            Assert.Equal(daylight, sun.intensity);
            Assert.Null(GameObject.Find("ObjectLight"));
            Tap(1);
            Click("WaveIndicator(Clone)");
            Run(0.5f);
            Click("WaveIndicator(Clone)");
            Run(2);
            Assert.True(Complete("training"));
            RunUntil(() => Screen().Contains(Term("Tutorial/tuto_second_tower")));
            Tap(1);
            RunUntil(() => Top == "WinLevel");
            Run(5);
            Click("Continue");
            RunUntil(() => Loaded("Hub"));

            // After Restart, training must still read complete, and Play goes straight to the Hub.
            Restart();
            RunUntilTitleReady();
            Assert.True(Complete("training"));
            Click("Play");
            RunUntil(() => Loaded("Hub"));
        }

        [Fact]
        public void HeroTutorialSendsTheHeroOnTheFirstLevel()
        {
            Play(Final, heroes: 1);
            Says("hero_intro_1");
            Tap(1);
            // The hero's object name is the drag target, so the zero-offset drag taps it.
            Type("drag " + gameplay.heroes[0].name + " 0 0");
            Says("hero_move_2");
            Type("drag Path3 0 0");
            Run(1);
            Assert.Equal(1, gameplay.data.result.teleport);
            Assert.True(Complete("hero"));
        }

        [Fact]
        public void AuraTutorialShowsAHeroOfLevelThree()
        {
            RunUntilTitleReady();
            // The title must be ready before Main.workshop is set. The hero's bonus is set one
            // below TRIGGERLEVEL, and "hero" is passed as done, so the aura tutorial is the one
            // that runs.
            Main.workshop.bonuses[Start.Assets.heroes.list[0].id] = AuraTutorial.TRIGGERLEVEL - 1;
            Play(Final, 1, "hero");
            Says("hero_aura_1");
            Tap(4);
            Assert.True(Complete("aura"));
        }

        [Fact]
        public void LevelUpTutorialUpgradesTheTowerWithTheCandiesItGives()
        {
            // hero and aura are done, so building the first tower starts the level-up tutorial.
            Play(Final, 0, "hero", "aura");
            Build("TowerFoundation1");
            Says("tower_level_up_1");
            Tap(1);
            Click("TowerFoundation1");
            Click("Item(Clone)#1");
            Says("tower_level_up_4");
            Tap(2);
            Click("TriggerBox");
            Run(1);
            // The tap on TriggerBox performs the upgrade, leaving the tower at level 1.
            Assert.Equal(1, GameObject.Find("TowerFoundation1").GetComponent<TowerFoundation>().tower.level);
            Assert.True(Complete("levelUp"));
        }

        // The level is lost: with no tower built, the enemies of the final level take more lives than it has
        void Lose(MissionAsset mission = null)
        {
            Play(Final, mission, 0, "hero", "aura", "levelUp");
            Click("WaveIndicator(Clone)");
            Run(0.5f);
            Click("WaveIndicator(Clone)");
            // The defeat offers the last chance before any result screen.
            RunUntil(() => Top == "WinChancePopup");
            Run(3);
        }

        [Fact]
        public void LastChanceByVideoGivesFiveLives()
        {
            Lose();
            Click("Video");
            RunUntil(() => gameplay.state == Gameplay.GameplayState.PLAY && !Loaded("WinChancePopup"));
            Assert.Equal(5, gameplay.life);
            // The video gives five lives and leaves the 150 hard untouched.
            Assert.Equal(150, Main.wallet.hard);
        }

        [Fact]
        public void LastChanceFor150HardGivesFiveLives()
        {
            Lose();
            Click("Buy");
            Click("Buy"); // a second tap before the popup goes
            Run(2);
            Assert.Equal(5, gameplay.life);
            // Worked numbers: 150 hard minus one charge of 150 is 0, so the second tap charged
            // nothing.
            Assert.Equal(0, Main.wallet.hard);
            Assert.False(Loaded("WinChancePopup"));
        }

        // The defeat, or the mission failed, then Continue to the Hub (no outro: the final level is not won)
        [Theory]
        [InlineData(false, "win_fail")]
        [InlineData(true, "win_fail_mission")]
        public void LastChanceCancelledShowsTheDefeatThenContinueGoesToTheHub(bool mission, string title)
        {
            // An accepted mission turns the defeat title into win_fail_mission.
            Lose(mission ? Start.Assets.missions[0] : null);
            Click("Cancel");
            RunUntil(() => Top == "WinLevel");
            Run(1);
            Assert.Contains("text Title: \"" + Term(title) + "\"", Screen());
            Run(5);
            Click("Continue");
            Run(1);
            // Story is not loaded, so no outro plays after a level that was not won.
            Assert.False(Loaded("Story"));
            RunUntil(() => Loaded("Hub"));
        }

        [Fact]
        public void AWinSavesTheStarsAndThePackShowsTheResultThenTheHub()
        {
            Play(Training);
            gameplay.End(true);
            RunUntil(() => Top == "WinLevel");
            Run(5);
            Assert.Contains("text Title: \"" + Term("win_win") + "\"", Screen());
            Click("Continue");
            RunUntil(() => Loaded("Hub"));

            Restart();
            RunUntilTitleReady();
            // After Restart, the first difficulty holds 3 stars and one pack item waits in the
            // slots.
            Assert.Equal(3, Training.difficulties[0].stars);
            Assert.Single(Main.packs.packItems);
        }

        [Fact]
        public void AWinWithThePackSlotsFullOpensThePack()
        {
            Play(Training);
            // Add returns false once every slot is full, so the empty loop fills them all.
            while (Main.packs.Add(Start.Assets.packs[0], PackTier.Tier1)) { }
            gameplay.End(true);
            RunUntil(() => Top == "WinLevel");
            Run(5);
            Click("OpenPack");
            RunUntil(() => Top == "PackPopup");
            Run(1);
            Assert.Contains("text PackName: \"" + Term("pack_small") + "\"", Screen());
            // The opened pack must raise the soft currency above its starting 300.
            Assert.True(Main.wallet.soft > 300);
        }

        [Fact]
        public void TheFinalLevelWonPlaysTheOutroBeforeTheHub()
        {
            Play(Final, 0, "hero", "aura", "levelUp");
            gameplay.End(true);
            RunUntil(() => Top == "WinLevel");
            Run(5);
            Click("Continue");
            // Two seconds before the outro's length runs out, Story is still on top; only
            // afterwards does the Hub load.
            Run(Start.StoryScene.OutroSeconds - 2);
            Assert.Equal("Story", Top);
            RunUntil(() => Loaded("Hub"));
        }
    }
}
