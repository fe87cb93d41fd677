using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // A job test: the start's world (Game.Boot), driven as the player drives it through the typed commands.
    public abstract class StartTest : EngineTest
    {
        protected StartTest()
        {
            Internet.LatestVersion = Application.version;
            Start.Game.Boot();
        }

        public override void Dispose()
        {
            Internet.LatestVersion = null;
            base.Dispose();
        }

        protected static App.Main Main => App.Main.instance;

        // Runs the frames of that many seconds of game time. The stand-in's web requests answer in real
        // time, on another thread, so each frame leaves them a moment.
        protected static void Run(float seconds)
        {
            for (int frames = (int)Math.Round(seconds / Runtime.FrameStep); frames > 0; frames--)
            {
                Runtime.Frame();
                Thread.Sleep(1);
            }
        }

        // Runs frames until done (within ten seconds of real time, as what waits for a web answer may).
        protected static void RunUntil(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "timed out");
                Run(Runtime.FrameStep);
            }
        }

        // Until the title screen offers Play.
        protected static void RunUntilTitleReady() => RunUntil(() => Screen().Contains("text PlayText: \"" + Term("title_play") + "\""));

        // A typed command; it fails the test when the command complains (no such object, ...).
        protected static void Type(string command)
        {
            var output = new StringWriter();
            Runtime.Execute(command, output);
            Assert.Equal("", output.ToString());
        }

        protected static void Click(string name) => Type("click " + name);

        // The scene loaded last.
        protected static string Top => SceneManager.GetSceneAt(SceneManager.sceneCount - 1).name;

        // What `show` prints: the loaded scenes, the visible texts and buttons.
        protected static string Screen()
        {
            var output = new StringWriter();
            Runtime.Execute("show", output);
            return output.ToString();
        }

        protected static string Term(string key) => I2.Loc.LocalizationManager.GetTermTranslation(key);

        // Quits and starts again on the same data folder.
        protected static void Restart()
        {
            Runtime.Reset();
            foreach (var name in new[] { "bindingsByType", "bindingsByName" })
                ((IDictionary)typeof(Injector).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            Start.Game.Boot();
        }
    }
}
