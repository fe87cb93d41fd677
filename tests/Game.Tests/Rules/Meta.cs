/*
 * Tests the meta-game services on a launched Main object: achievements and their step rewards,
 * timers and the daily reward on network time, tutorials, and NTP lookups. Each test launches Main
 * through World.Launch with the services it needs and drives frames; for persistence it writes the
 * save with World.Written, wipes the engine and bindings with World.Restart and launches again to
 * read the same state back. ProbeTutorial gives TutorialManager a state class to find by name, and
 * its counters record which step hooks ran. Dispose restores TimeUtils.ntpServers because several
 * tests point it at local hosts.
 */
using System;
using System.Collections.Generic;
using App;
using LorvaTor;
using LorvaTor.Achievements;
using UI;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace App
{
    // A tutorial of the probe type: TutorialManager finds a state class by its type's name, and each step runs its
    // Step_<id> method.
    public class ProbeTutorial : TutorialState
    {
        /// <summary>
        /// Counters the tests read to see how often each step hook was called.
        /// </summary>
        public int stepsRun, pagesTurned;
        void Step_probe() => stepsRun++;
        /// <summary>
        /// Hook for the second page of a step whose id is pages.
        /// </summary>
        void Step_pages_2() => pagesTurned++;
    }
}

namespace Game.Tests.Rules
{
    // The rules of the meta-game: achievements, timers on trusted time, the daily reward, tutorials, network time.
    public class Meta : EngineTest
    {
        /// <summary>
        /// Captured once when the class loads, before any test replaces it, so Dispose can put the
        /// static host list back.
        /// </summary>
        static readonly string[] ntpServers = TimeUtils.ntpServers;

        public override void Dispose()
        {
            TimeUtils.ntpServers = ntpServers;
            base.Dispose();
        }

        // Two achievement assets as the game holds them: a counter, and one with steps at 1 and 3.
        static (Achievement, AchievementSteps) Achievements(GameObject main)
        {
            // kills completes at a total of 3; wins has reward steps at 1 and 3, and InitSteps is
            // called by hand because this asset is built in code.
            var kills = ScriptableObject.CreateInstance<Achievement>();
            kills.name = "kill_enemies";
            kills.total = 3;
            var wins = ScriptableObject.CreateInstance<AchievementSteps>();
            wins.name = "win_levels";
            wins.steps = new List<AchievementSteps.Step> { new AchievementSteps.Step { at = 1 }, new AchievementSteps.Step { at = 3 } };
            wins.InitSteps(); // as OnEnable does when the asset loads
            var list = ScriptableObject.CreateInstance<LorvaTor.Achievements.AchievementList>();
            list.achievements = new List<Achievement> { kills, wins };
            // The manager is bound with this list before Main wakes; a relaunch calls this again
            // and gets fresh asset instances, which the restart checks then read.
            main.Service<AchievementManager>(m => m.achievements = list);
            return (kills, wins);
        }

        static Level Level(string id, int starsRequired)
        {
            var level = ScriptableObject.CreateInstance<Level>();
            level.id = id;
            level.starsRequired = starsRequired;
            level.difficulties.Add(new DifficultyParameters());
            return level;
        }

        [Fact]
        public void An_achievement_progresses_and_completes_its_steps_wait_for_collection_and_its_state_survives_a_restart()
        {
            Achievement kills = null;
            AchievementSteps wins = null;
            // Launch runs its callback before Main wakes, so kills and wins are set before any
            // assertion uses them.
            var main = World.Launch(m => (kills, wins) = Achievements(m));
            var manager = main.GetComponent<AchievementManager>();
            var events = new List<string>();
            manager.onAchievementIncrement.AddListener((a, progress, total) => events.Add($"{a.name} {progress}/{total}"));
            manager.onAchievementComplete.AddListener(a => events.Add(a.name + " complete"));
            manager.onAchievementStep.AddListener((a, step) => events.Add(a.name + " " + step.id));

            // Progress is capped at the total: 1, then 1 + 5 held at 3, and the third Increment
            // changes nothing; the expected events hold just one increment and one completion for
            // these three calls.
            kills.Increment();
            kills.Increment(5);
            kills.Increment();
            Assert.True(kills.IsComplete());
            Assert.Equal(3, kills.Progress);

            // Reaching the step at 1 raises the step event before the increment event, as the
            // order of the expected list shows.
            wins.Increment();
            Assert.True(wins.HasStepReward());
            Assert.False(wins.SetProgress(2)); // the step's reward waits to be collected
            wins.GetRewardStep().state.collected = true; // as GameRewards.Collect does, and saves
            manager.Save();
            // Progress moves on to 2 only once the step is marked collected and the manager has
            // saved.
            Assert.True(wins.SetProgress(2));
            Assert.Equal(new[] { "kill_enemies 1/3", "kill_enemies complete", "win_levels step_1", "win_levels 1/3", "win_levels 2/3" }, events);

            // The relaunch must read back progress 2 and the collected step from the written file.
            World.Written();
            World.Restart();
            World.Launch(m => (kills, wins) = Achievements(m));
            Assert.True(kills.IsComplete());
            Assert.Equal(2, wins.Progress);
            Assert.True(wins.steps[0].state.collected);
            // With step 1 collected and step 3 not yet reached, no reward is pending, and
            // SetProgress(3) then completes the achievement.
            Assert.False(wins.HasStepReward());
            Assert.True(wins.SetProgress(3));
            Assert.True(wins.IsComplete());
        }

        [Fact]
        public void A_sign_in_kept_from_before_the_cloud_provider_starts_still_reads_and_writes_its_copy()
        {
            // Authenticating before Launch leaves the user signed in before the cloud provider is
            // added.
            Social.localUser.Authenticate((bool success) => { }); // the player still signed in from before
            var main = World.Launch(m => { m.Add<SaveProviderGoogleCloud>(); m.Service<GameSocial>(); });
            main.GetComponent<SaveManager>().Set("wallet", new WalletState { soft = 12 });
            World.Written();
            // The write must still reach the file under SavedGames with the cloud provider added.
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "SavedGames", "save")));
        }

        [Fact]
        public void A_timer_ends_on_trusted_time_and_survives_a_restart()
        {
            // Clock starts the local time responder and binds TimeManager; WaitForTime then blocks
            // in real time until network time is valid.
            var main = World.Launch(m => { m.Clock(); m.Service<Timers>(); });
            main.WaitForTime();
            var timers = main.GetComponent<Timers>();
            var gift = timers.Create(2, "gift");
            // With unique set, the stored id differs from the name given, as the check after the
            // restart shows.
            var pack = timers.Create(600, "pack", unique: true);
            int ended = 0;
            gift.onEnd.AddListener(t => ended++);
            World.Run(1);
            Assert.Equal(1f, gift.remaining, 1);
            Assert.Equal(0, ended);
            // The 2 s gift ends exactly once, somewhere between 2 and 2.1 s of game time.
            World.Run(1.1f);
            Assert.Equal(1, ended);
            timers.Save();
            World.Written();

            World.Restart();
            main = World.Launch(m => { m.Clock(); m.Service<Timers>(); });
            main.WaitForTime();
            // One frame after launch lets the restored timers come up before Get is called.
            Runtime.Frame();
            var again = main.GetComponent<Timers>().Get(pack.id);
            Assert.NotEqual("pack", pack.id);
            Assert.Equal(pack.start, again.start);
            Assert.InRange(again.remaining, 590, 601); // the first run's frames ran ahead of the real clock
            // An ended timer is still stored under its name after the restart.
            Assert.NotNull(main.GetComponent<Timers>().Get("gift"));
        }

        [Fact]
        public void The_daily_reward_waits_for_its_level_comes_first_at_once_then_after_its_time()
        {
            // Star requirements 0, 3 and 5 with notBeforeLevel 3: the test expects no eligibility
            // with no stars, and eligibility once 3 + 2 = 5 stars reach l3's requirement.
            var levels = new[] { Level("l1", 0), Level("l2", 3), Level("l3", 5) };
            var main = World.Launch(m =>
            {
                m.Clock();
                m.Service<Timers>();
                m.Service<LevelManager>(l => l.levels = levels);
                m.Service<DailyRewardManager>(d => d.notBeforeLevel = 3);
            });
            var daily = main.GetComponent<DailyRewardManager>();
            // The daily timer appears after network time arrives on a background thread, so this
            // waits in real time.
            Assert.True(World.RunReal(() => daily.timer != null));
            Runtime.Frame();
            Assert.False(daily.IsEligible());
            levels[0].difficulties[0].stars = 3;
            levels[1].difficulties[0].stars = 2;
            Assert.True(daily.IsEligible());
            Assert.True(daily.timer.remaining <= 0); // the first gift ever comes without waiting

            int changes = 0;
            daily.onTimerChange.AddListener(() => changes++);
            // After NewTimer, one second of frames leaves unlockMinute minutes less one second and
            // raises onTimerChange once.
            daily.NewTimer(); // after the gift is taken
            World.Run(1);
            Assert.Equal(1, changes);
            Assert.Equal(daily.unlockMinute * 60 - 1, daily.timer.remaining, 0);
            // The save must no longer mark the next gift as the first ever.
            Assert.False(main.GetComponent<SaveManager>().Get<DailyRewardManager.RewardState>(DailyRewardManager.STORAGEKEY).firstRewardEver);
        }

        // The probe type with these steps, the manager that holds it, and the tutorial scene with its dialog.
        static (TutorialType, GameObject, TutorialScene) Probe(params TutorialStep[] steps)
        {
            // The asset's name matches the ProbeTutorial class, by which the manager finds its
            // state class, and its id probe is what the save lists once it completes.
            var type = ScriptableObject.CreateInstance<TutorialType>();
            type.name = "ProbeTutorial";
            type.id = "probe";
            type.steps.AddRange(steps);
            var main = World.Launch(m => m.Service<TutorialManager>(t => t.types.Add(type)));
            // The overlay stays asleep while its dialog, button, text and overlay listener are
            // wired, then wakes with them set, and one frame lets it start.
            var overlay = World.Asleep("Tutorials");
            var scene = overlay.Add<TutorialScene>(s =>
            {
                var bubble = overlay.Child("Dialog");
                s.dialog = bubble.Add<DialogBox>(d => { d.button = bubble.Add<Button>(); d.text = bubble.Add<I2.Loc.Localize>(); });
                s.overlayButton = overlay.Child("Overlay").Add<LorvaTor.UI.PointerListener>();
            });
            overlay.SetActive(true);
            Runtime.Frame();
            return (type, main, scene);
        }

        [Fact]
        public void A_tutorial_state_enters_runs_its_steps_completes_into_the_save_and_exits_after_its_delay()
        {
            var (type, main, scene) = Probe(new TutorialStep { id = "probe" });
            var tutorials = main.GetComponent<TutorialManager>();
            TutorialState entered = null, started = null;
            tutorials.onTutorial.AddListener(s => entered = s);

            // Run must call the start callback and raise onTutorial with the same state, reach
            // Update, run Step_probe once and show the dialog.
            var state = tutorials.Run<ProbeTutorial>(s => started = s);
            Assert.Same(state, entered);
            Assert.Same(state, started);
            Assert.Equal(StatePhase.Update, state.Phase);
            Assert.Equal(1, state.stepsRun);
            Assert.True(scene.dialog.isShown);
            Assert.Same(state, tutorials.Run<ProbeTutorial>()); // already running

            bool exited = false;
            state.onExitComplete += s => exited = true;
            // Next past the only step completes the type and writes probe into the save's
            // completed list at once; onExitComplete then follows only after about two seconds.
            state.Next();
            Assert.True(type.isComplete);
            Assert.Equal(StatePhase.Exit, state.Phase);
            Assert.Contains("probe", main.GetComponent<SaveManager>().Get<TutorialManager.SaveState>(TutorialManager.STORAGE_KEY).completed);
            World.Run(1.9f);
            Assert.False(exited);
            World.Run(0.2f);
            Assert.True(exited);
            Assert.Equal(StatePhase.Complete, state.Phase);
            Assert.Null(tutorials.Run<ProbeTutorial>()); // done for good
        }

        // A step of several messages runs its hook Step_<id>_<page> once a page, after other such steps too
        [Fact]
        public void A_tutorial_steps_page_hook_runs_once_a_page_turn()
        {
            // Two steps share the id pages with two messages each; Next moves past the first, and
            // one page turn in the second must call Step_pages_2 once.
            var (_, main, scene) = Probe(new TutorialStep { id = "pages", messages = 2 }, new TutorialStep { id = "pages", messages = 2 });
            var state = main.GetComponent<TutorialManager>().Run<ProbeTutorial>();
            state.Next();
            // TryNext turns the dialog's page and reports that it did.
            Assert.True(scene.dialog.TryNext());
            Assert.Equal(2, scene.dialog.messageIndex);
            Assert.Equal(1, state.pagesTurned);
        }

        [Fact]
        public void Network_time_comes_from_the_next_host_when_one_fails_on_the_main_thread()
        {
            Internet.Start();
            var results = new List<(DateTime time, bool success, int thread)>();
            foreach (var hosts in new[] { new[] { "127.0.0.2", "127.0.0.1" }, new[] { "127.0.0.2" } })
            {
                TimeUtils.ntpServers = hosts;
                int count = results.Count;
                // Each callback records the thread it ran on; every result must arrive on the
                // test's own thread.
                TimeUtils.GetNetworkTime((time, success) => results.Add((time, success, Environment.CurrentManagedThreadId)));
                // Each lookup gets up to 30 real seconds, so a failing host has time to time out.
                Assert.True(World.RunReal(() => results.Count > count, 30));
            }
            Assert.True(results[0].success);
            // A success must carry a time within 5 seconds of the machine's UTC clock.
            Assert.InRange((results[0].time - DateTime.UtcNow).TotalSeconds, -5, 5);
            Assert.False(results[1].success);
            Assert.All(results, r => Assert.Equal(Environment.CurrentManagedThreadId, r.thread));
        }
    }
}
