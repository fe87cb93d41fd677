/*
 * Checks the title screen from a fresh start: the save syncing before Play is ready, the update
 * popup for a newer reported version, the one-second delay before a change is written and read
 * back at restart, and the intro leading into the training level. Each test steps simulated time
 * and reads the top scene and the screen text.
 */
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Jobs
{
    public class TitleJobs : StartTest
    {
        [Fact]
        public void TitleShowsAndPlayGetsReadyOnceTheSaveSyncs()
        {
            RunUntilTitleReady();

            Assert.Equal("Title", Top);
            Assert.True(Main.saveController.initialized);
        }

        [Fact]
        public void NewerVersionShowsTheUpdatePopup()
        {
            // A reported latest version of 1.1 makes the title show InformationPopup with the
            // version-check title and button terms.
            Internet.LatestVersion = "1.1";
            RunUntil(() => Top == "InformationPopup");
            Run(1);

            Assert.Contains("text Title: \"" + Term("version_check_title") + "\"", Screen());
            Assert.Contains("text OkText: \"" + Term("version_check_button") + "\"", Screen());
        }

        [Fact]
        public void SaveIsWrittenASecondAfterAChangeAndReadAtTheNextStart()
        {
            RunUntilTitleReady();
            var file = Path.Combine(dataDir, "save");
            var before = File.ReadAllBytes(file);

            Main.wallet.Add(App.Store.Currency.soft, 50, new App.Wallet.UpdateReason("test"));
            // Half a second after the change the file is unchanged; a second later it has been
            // rewritten, and the restart reads 300 + 50 = 350.
            Run(0.5f);
            Assert.Equal(before, File.ReadAllBytes(file));
            Run(1);
            Assert.NotEqual(before, File.ReadAllBytes(file));

            Restart();
            RunUntilTitleReady();
            Assert.Equal(350, Main.wallet.soft);
        }

        [Fact]
        public void FirstPlayShowsTheIntroThenAsksForTheTrainingLevel()
        {
            Runtime.RegisterScene("Gameplay", () => new GameObject("Gameplay"));
            RunUntilTitleReady();

            Click("Play");
            Run(1);
            Assert.Equal("Story", Top);

            // Three seconds past the intro's length let the Gameplay scene load.
            Run(Start.StoryScene.IntroSeconds + 3);
            Assert.True(Main.data.introWatched);
            Assert.Same(Start.Assets.trainingLevel, Main.data.level);
            Assert.Equal("Gameplay", Top);
        }
    }
}
