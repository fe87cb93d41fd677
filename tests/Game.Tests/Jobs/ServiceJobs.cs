/*
 * Drives the running game from the title screen through cloud saves, social sign-in, the Settings
 * popup, music, notifications and network time, and checks the save files, the screen text and the
 * game's services. Each test starts a fresh game with RunUntilTitleReady, then steps simulated
 * time with Run and RunUntil between clicks, because most effects land a frame or more after the
 * input. Music and SocialSwitch are shared helpers: one reads the music volume, the other toggles
 * sign-in from an open Settings popup. The last test sets GAME_PLATFORM and clears it in finally,
 * so later tests start with it unset.
 */
using System;
using System.IO;
using System.Linq;
using Area730.Notifications;
using LorvaTor;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs
{
    // Cloud save, social sign-in, settings and the services seen in the output, from the title screen.
    public class ServiceJobs : StartTest
    {
        /// <summary>
        /// Music channel's current volume as Main.sound reports it; compared below with DB_MUTE
        /// after muting, and with a fresh SoundState's value after a new save.
        /// </summary>
        static float Music => Main.sound.GetVolume("Music");

        // Settings' social switch, then a second.
        static void SocialSwitch()
        {
            // Expects Settings to be open already; the following second lets sign-in or sign-out
            // and any cloud comparison settle before the caller asserts.
            Click("SocialSwitch");
            Run(1);
        }

        [Fact]
        public void CloudKeepsACopyBesideTheFileAndTheSocialSwitchOffersTheChoiceOfTwoSaves()
        {
            RunUntilTitleReady();
            // Two more seconds after the title let the save be written; the device file and the
            // copy under SavedGames must then hold the same bytes.
            Run(2);
            var file = Path.Combine(dataDir, "save");
            var cloud = Path.Combine(dataDir, "SavedGames", "save");
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(cloud));

            Click("Settings");
            Run(1);
            SocialSwitch(); // off: the cloud copy is left behind
            // Changing the music while signed out rewrites only the device file, so the two copies
            // now differ.
            Click("Music");
            Click("Close");
            Run(2);
            Assert.NotEqual(File.ReadAllBytes(file), File.ReadAllBytes(cloud));

            Click("Settings");
            Run(1);
            SocialSwitch(); // on: signed in again, the saves are compared
            // Signing back in with differing copies opens the conflict popup, with its right side
            // labelled with the Google provider term.
            Assert.Equal("CloudConflictPopup", Top);
            Assert.Contains("text RightProvider: \"" + Term("save_provider_google") + "\"", Screen());
            // Keeping the right side, the cloud copy that still holds the new save's defaults,
            // closes the popup and undoes the music change made above.
            Click("RightKeep");
            Click("RightConfirm");
            Run(1);
            Assert.False(Main.scenes.HasInstance("CloudConflictPopup"));
            Assert.Equal(new Sound.SoundState().musicVolume, Music); // a new save's
        }

        [Fact]
        public void SignedInAtStartAchievementProgressIsReportedAndLoadedBack()
        {
            RunUntilTitleReady();
            // Sign-in happens at start without any click.
            Assert.True(Main.social.isAuthenticated);

            var achievement = Start.Assets.watchAdsAchievement;
            achievement.Increment(1);
            UnityEngine.SocialPlatforms.IAchievement[] online = null;
            // The result is read straight after the call, so the callback must run before
            // LoadAchievements returns; otherwise online stays null and Assert.Single fails.
            Social.LoadAchievements(loaded => online = loaded);
            var reported = Assert.Single(online, a => a.id == achievement.online.googlePlayId);
            // Reported percentage is progress over total times 100, to three decimal places; for
            // example, a progress of 1 of 10 would report 10.
            Assert.Equal(100.0 * achievement.Progress / achievement.total, reported.percentCompleted, 3);

            Click("Settings");
            Run(1);
            // Removing \r lets the \n match on either line ending, and the \n shows the button
            // name ends there, with no "(not interactable)" suffix.
            Assert.Contains("button Achievements\n", Screen().Replace("\r", ""));
            Click("Achievements"); // the service's own achievements screen
            SocialSwitch();
            Assert.False(Main.social.isAuthenticated);
            // Once signed out, the Achievements button stays on screen but is not interactable.
            Assert.Contains("button Achievements (not interactable)", Screen());
        }

        [Fact]
        public void VolumesAreKeptInTheSaveCreditsRollAndDeletingClearsTheSaveToDefaults()
        {
            RunUntilTitleReady();
            Click("Settings");
            Run(1);
            // Music is toggled off here; the restart below shows that the save kept it muted.
            Click("Music");
            Click("Credits");
            Run(1);
            Assert.Equal("Credits", Top);
            Assert.Contains("text CreditsTitle(Clone): \"" + Term("Credits/sweetTeam") + "\"", Screen());
            // Sixteen seconds let the credits roll end and return to Settings.
            Run(16);
            Assert.Equal("Settings", Top);
            Click("Close");
            Run(2);

            // Restart reads the save written after Close, so the muted volume must come back.
            Restart();
            RunUntilTitleReady();
            Assert.Equal(Sound.GameSound.DB_MUTE, Music);
            // A new save must undo both changes: the intro flag and 50 coins on top of the 300 a
            // new save holds.
            Main.data.introWatched = true;
            Main.wallet.Add(App.Store.Currency.soft, 50, new App.Wallet.UpdateReason("test"));

            Click("Settings");
            Run(1);
            Click("DeleteGame");
            Run(1);
            Click("Confirm");
            Run(2);
            Assert.Equal(new Sound.SoundState().musicVolume, Music); // a new save's
            // 300 and not 350: the added coins went with the deleted save.
            Assert.Equal(300, Main.wallet.soft);
            Assert.False(Main.data.introWatched);
            Assert.Equal("Title", Top);
        }

        [Fact]
        public void MusicAskedForAgainPlaysOnAndARollThatEndsLeavesNoLoop()
        {
            RunUntilTitleReady();
            var sound = Main.sound;
            // A mono clip of 6 × 44100 samples at 44100 Hz lasts six seconds.
            var clip = AudioClip.Create("music_win", 6 * 44100, 1, 44100, false);
            sound.PlayMusic(clip, 1, false);
            Run(4);
            sound.PlayMusic(clip, 1, false); // already playing: it goes on and ends at six seconds
            // Four seconds plus three is seven, past the six-second clip, so it has ended only if
            // the second call did not restart it.
            Run(3);
            Assert.False(sound.musicSource.isPlaying);
            sound.PlayMusic(clip, 1, false); // ended: it plays again
            Assert.True(sound.musicSource.isPlaying);

            var go = new GameObject("Roll");
            var source = go.AddComponent<AudioSource>();
            var roll = go.AddComponent<RollSound>();
            // The start clip and the loop clip are the same one-second clip.
            roll.start = roll.roll = AudioClip.Create("roll", 44100, 1, 44100, false);
            roll.StartRoll();
            roll.EndRoll(); // while the start clip plays
            Run(2);
            // Two seconds after EndRoll, no loop keeps the source playing.
            Assert.False(source.isPlaying);
        }

        [Fact]
        public void NotificationsAreScheduledInTheBackgroundAndCancelledOnReturn()
        {
            RunUntilTitleReady();
            // The test waits for packs to report a valid state before adding one.
            RunUntil(() => Main.packs.IsInValidState());
            Start.Assets.levels[0].difficulties[0].stars = 3; // the mission and the daily reward are open
            Main.packs.Add(Start.Assets.packs[0], App.PackTier.Tier1);
            Assert.NotNull(Main.packs.Unlock(Main.packs.packItems[0]));
            // Both timers must exist before the pause, because each feeds a notification.
            RunUntil(() => Main.missionManager.timer != null && Main.dailyRewardManager.timer != null);
            Main.dailyRewardManager.NewTimer(); // the first reward taken: the next one comes in a day
            Run(1);

            Type("pause on");
            // Titles are sorted before the comparison, so the expected terms are listed in the
            // order their translated titles sort, not by key.
            Assert.Equal(new[] { "Notification/newReward_title", "Notification/newMission_title", "Notification/packReady_title" }.Select(Term),
                AndroidNotifications.scheduled.Select(n => n.title).OrderBy(title => title));
            Type("pause off");
            // Unpausing cancels every scheduled notification.
            Assert.Empty(AndroidNotifications.scheduled);
        }

        [Fact]
        public void TrustedTimeComesFromTheLocalResponderAndIsInvalidWhileNtpCannotBeReached()
        {
            RunUntil(() => Main.time.isValid);
            // Only valid time is awaited, not the title; it must lie within five seconds of the
            // system clock.
            Assert.InRange((Main.time.GetDateTime() - DateTime.UtcNow).TotalSeconds, -5, 5);

            TimeUtils.ntpServers = new[] { "127.0.0.2" }; // nothing answers there
            // Invalidate, then UpdateTime, forces a fresh request to the server that does not
            // answer; waiting until isUpdating clears lets that request fail.
            Main.time.Invalidate();
            Main.time.UpdateTime();
            RunUntil(() => !Main.time.isUpdating);
            Assert.False(Main.time.isValid);
            // Failed time reads as INVALID_TIME, and packs report an invalid state.
            Assert.Equal(TimeManager.INVALID_TIME, Main.time.GetDateTime());
            Assert.False(Main.packs.IsInValidState());

            TimeUtils.ntpServers = new[] { "127.0.0.1" };
            // With the server answering again, one update interval plus a second reaches the next
            // retry, which must make the time valid again.
            Run(Main.time.networkUpdateInterval + 1); // the next try
            RunUntil(() => Main.time.isValid);
        }

        // The rule under both cloud jobs: two saves that differ wait for the player's choice, Cancel offers both
        // again, and the chosen one loads. Here at start, on the editor, beside the device's file.
        [Fact]
        public void TwoSavesThatDifferWaitForTheChoiceAndTheChosenOneLoads()
        {
            // On the editor platform the cloud copy is kept in save_editor_cloud beside the device
            // file; finally clears the variable so other tests keep the default platform.
            Environment.SetEnvironmentVariable("GAME_PLATFORM", "LinuxEditor");
            try
            {
                RunUntilTitleReady();
                Run(2);
                var file = Path.Combine(dataDir, "save");
                var cloud = Path.Combine(dataDir, "save_editor_cloud");
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(cloud));
                // These bytes are written back over the cloud copy after the coins are saved,
                // which leaves the file at 350 coins and the cloud copy at 300.
                var older = File.ReadAllBytes(cloud);
                Main.wallet.Add(App.Store.Currency.soft, 50, new App.Wallet.UpdateReason("test"));
                Run(2);
                File.WriteAllBytes(cloud, older);

                Restart();
                // At restart the conflict popup opens before the save controller initializes, with
                // the device file on the left and the cloud copy on the right.
                RunUntil(() => Top == "CloudConflictPopup");
                Run(1);
                Assert.False(Main.saveController.initialized);
                Assert.Contains("text LeftCoins: \"350\"", Screen());
                Assert.Contains("text RightCoins: \"300\"", Screen());
                // Choosing a side hides the other side's Keep; Cancel, Escape and a tap on the
                // overlay follow, after which both Keep buttons are offered again.
                Click("LeftKeep");
                Assert.DoesNotContain("RightKeep", Screen());
                Click("LeftCancel");
                Type("key escape");
                Click("Overlay");
                Run(1);
                Assert.Contains("button RightKeep", Screen());

                Click("RightKeep");
                Click("RightConfirm");
                // Confirming the right side loads the 300-coin cloud copy and lets start-up
                // finish.
                RunUntilTitleReady();
                Run(1);
                Assert.Equal(300, Main.wallet.soft);
                Assert.False(Main.scenes.HasInstance("CloudConflictPopup"));
            }
            finally { Environment.SetEnvironmentVariable("GAME_PLATFORM", null); }
        }
    }
}
