/*
 * Checks the hub reached from the title: its sections, navigation by menu and by swipe, help
 * tooltips, settings, deleting the save, the back key, level locks and the loadout's choices. The
 * constructor sets up every test the same way. It registers Gameplay as a bare object, marks the
 * tutorials done and the intro watched, clicks Play, then waits for the hub to have a current
 * section with no Loading scene left. Section reads that section's index.
 */
using System.Linq;
using App;
using UI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests.Jobs
{
    // The hub, the level map and the loadout, as the player reaches them: the tutorials done, Play on the title.
    public class HubJobs : StartTest
    {
        public HubJobs()
        {
            // A factory that builds only an empty object named Gameplay, so the loadout test can
            // reach that scene and check Top without a real level.
            Runtime.RegisterScene("Gameplay", () => new GameObject("Gameplay"));
            RunUntilTitleReady();
            Main.tutorials.SetAllComplete(); // the training and the hub tutorials done
            Main.data.introWatched = true;
            Click("Play");
            // Hub.main is tested first because currentSection is read through it. The Loading
            // check waits for the scene change to finish.
            RunUntil(() => Hub.main != null && Hub.main.currentSection != null && !Main.scenes.HasInstance("Loading"));
            Run(1);
        }

        static int Section => Hub.main.currentSection.index;

        [Fact]
        public void HubShowsItsSectionsByMenuAndBySwipe()
        {
            // The names are sorted so the order of loading does not matter; exactly these six
            // scenes must be loaded.
            Assert.Equal(new[] { "Achievements", "Hub", "LevelSelect", "Packs", "Shop", "Workshop" },
                Main.scenes.loadedScenes.Select(s => s.sceneName).OrderBy(name => name));
            Assert.Equal(LevelSelect.SECTION_INDEX, Section);
            // The starting wallet is expected to show 300 coins and 150 gems.
            Assert.Contains("text Coins: \"300\"", Screen());
            Assert.Contains("text Gems: \"150\"", Screen());

            Click("MenuShop");
            Run(1);
            Assert.Equal(Shop.SECTION_INDEX, Section);
            // The hub's current section and its scroll snap must agree after a menu tap.
            Assert.Equal(Shop.SECTION_INDEX, Hub.main.scrollSnap.currentIndex);

            // A horizontal drag of -300 from the Shop is expected to land on Packs.
            Type("drag - -300 0");
            Run(1);
            Assert.Equal(Packs.SECTION_INDEX, Section);
            Assert.Contains("text MenuPacksTitle: \"" + Term("menu_packs") + "\"", Screen());
        }

        // Help shows the section's tooltips and those of every section, hides them again, and follows the section
        [Fact]
        public void HelpShowsTheSectionsTooltipsUntilTurnedOffOrTheSectionChanges()
        {
            // The fragment leaves out the object name, so it matches any text object that shows
            // the term.
            string Help(string term) => "Text: \"" + Term(term) + "\"";
            Click("Help");
            Run(1);
            Assert.Contains(Help("help_levelselect"), Screen());
            Assert.Contains(Help("help_menu"), Screen());
            Assert.DoesNotContain(Help("help_shop"), Screen());
            Click("Help");
            Run(1);
            Assert.DoesNotContain(Help("help_levelselect"), Screen());
            Assert.DoesNotContain(Help("help_menu"), Screen());

            // Help is turned on, then the section changes, which must hide the level map's
            // tooltips. Turning Help on again in the Shop shows the Shop's.
            Click("Help");
            Run(1);
            Click("MenuShop");
            Run(1);
            Assert.DoesNotContain(Help("help_levelselect"), Screen());
            Click("Help");
            Run(1);
            Assert.Contains(Help("help_shop"), Screen());
        }

        [Fact]
        public void SettingsOpenOverTheHubMuteTheMusicAndClose()
        {
            Click("Settings");
            Run(1);
            Assert.Equal("Settings", Top);
            // Hub gestures are off while Settings is on top and come back on when it closes.
            Assert.False(Hub.main.gestures.enabled);
            Click("Music");
            // The music toggle takes effect at once, with no wait.
            Assert.Equal(Sound.GameSound.DB_MUTE, Main.sound.GetVolume("Music"));

            Click("Close");
            Run(1);
            Assert.False(Main.scenes.HasInstance("Settings"));
            Assert.True(Hub.main.gestures.enabled);
        }

        // The save cleared, the Title shows it: Play starts again with the intro
        [Fact]
        public void DeleteGameConfirmedInTheHubGoesToTheTitle()
        {
            Click("Settings");
            Run(1);
            Click("DeleteGame");
            Run(1);
            Click("Confirm");
            RunUntilTitleReady();
            Assert.False(Main.scenes.HasInstance("Hub"));
            Click("Play");
            Run(1);
            // The cleared save no longer has the intro watched, so Play shows Story rather than
            // the hub.
            Assert.Equal("Story", Top);
        }

        [Fact]
        public void BackKeyGoesToTitle()
        {
            Type("key escape");
            RunUntil(() => Top == "Title");
            Assert.False(Main.scenes.HasInstance("Hub"));
        }

        [Fact]
        public void OpenLevelOpensTheLoadoutAndLockedLevelItsPopup()
        {
            var training = Start.Assets.levels[0].difficulties[0].state;
            // Two stars fall short of the three the second level asks for, so it shows the lock
            // popup.
            training.stars = 2; // a first win with lives lost: the second level asks for three stars
            Click("Level2");
            Run(1);
            Assert.Equal("InformationPopup", Top);
            Assert.Contains("text Description: \"" + Term("level_lock") + "\"", Screen());
            Click("Ok");
            Run(1);

            // With three stars, Level2 opens the Loadout, which records that level in
            // Main.data.level.
            training.stars = 3;
            Click("Level2");
            Run(1);
            Assert.Equal("Loadout", Top);
            Assert.Same(Start.Assets.levels[1], Main.data.level);
        }

        // The first level asks for a star: the map's next level to unlock has none before it to scroll to
        [Fact]
        public void TheLevelMapShowsWithItsFirstLevelLocked()
        {
            // One star required and none earned leaves index 0 as the next level to unlock.
            Start.Assets.levels[0].starsRequired = 1;
            var map = Object.FindObjectOfType<LevelSelectMap>();
            map.Setup();
            RunUntil(() => map.setupDone);
            Assert.Equal(0, map.nextUnlockable);
            // No assertion follows: the handler must only not throw.
            Hub.main.onSectionChangeComplete.Invoke(Hub.main.currentSection); // as the hub's snap stops on the map
        }

        [Fact]
        public void LoadoutKeepsTheChoicesAndPlayAsksForTheLevel()
        {
            Start.Assets.levels[0].difficulties[0].state.stars = 3;
            Click("Level1");
            Run(1);
            var tower = Start.Assets.towers.list[1];
            var hero = Start.Assets.heroes.list[0];

            // The loadout's buttons are named by unit id.
            Click(tower.id);
            Click(hero.id);
            Click("Normal");
            Click("Play");
            RunUntil(() => Top == "Gameplay");

            Assert.Same(tower, Main.loadout.towers[0]);
            Assert.Same(hero, Main.loadout.heroes[0]);
            // Four tower slots: the chosen tower in the first and null in the other three.
            Assert.Equal(new[] { tower.id, null, null, null }, Main.loadout.data.towers);
            Assert.Equal(Level.Difficulty.normal, Main.data.difficulty);
            Assert.Same(Start.Assets.levels[0], Main.data.level);
        }
    }
}
