using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using App;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The small builders that the library and rules tests share: objects whose fields are set before they wake (as a
    // loaded scene's are), the Main object's services bound as Main.Awake binds them, and frames run until something
    // happens.
    static class World
    {
        // An object that stays asleep until SetActive(true), so that its components' fields can be set first.
        public static GameObject Asleep(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
        {
            var c = go.AddComponent<T>();
            set?.Invoke(c);
            return c;
        }

        // A service on the Main object, bound under its type as Main.Bind<T> does.
        public static T Service<T>(this GameObject main, Action<T> set = null) where T : Component
        {
            var c = main.Add(set);
            Injector.Bind<T>(c);
            return c;
        }

        public static GameObject Child(this GameObject parent, string name, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        // Frames for up to `seconds` of game time, until `done`; its last answer.
        public static bool Run(Func<bool> done, float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Runtime.FrameStep) && !done(); i++) Runtime.Frame();
            return done();
        }

        public static void Run(float seconds) => Run(() => false, seconds);

        // Frames at a real pace, for what a background thread answers (the network).
        public static bool RunReal(Func<bool> done, double seconds = 20)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < seconds)
            {
                Runtime.Frame();
                Thread.Sleep(5);
            }
            return done();
        }

        // The Main object with the save chain that Main binds (SaveManager, Scenes, and SaveController with the
        // file provider) and what `add` puts on it; it wakes and runs until the save is loaded.
        public static GameObject Launch(Action<GameObject> add = null)
        {
            var main = Asleep("Main");
            Object.DontDestroyOnLoad(main);
            main.Service<SaveManager>();
            main.Service<Scenes>();
            main.Add<SaveProviderFile>();
            var controller = main.Service<SaveController>();
            add?.Invoke(main);
            main.SetActive(true);
            Assert.True(Run(() => controller.initialized, 2), "the save is loaded");
            return main;
        }

        // TimeManager's trusted time comes from the local NTP responder (the setting points TimeUtils at it).
        public static TimeManager Clock(this GameObject main)
        {
            Internet.Start();
            TimeUtils.ntpServers = new[] { "127.0.0.1" };
            return main.Service<TimeManager>();
        }

        public static void WaitForTime(this GameObject main) =>
            Assert.True(RunReal(() => main.GetComponent<TimeManager>().isValid), "the network time arrives");

        // Until the save is written: the write follows one second without updates.
        public static void Written() => Run(1.2f);

        // The game starts again: a fresh engine world and no bindings; the data folder (the save file) stays.
        public static void Restart()
        {
            Runtime.Reset();
            foreach (var name in new[] { "bindingsByType", "bindingsByName" })
                ((IDictionary)typeof(Injector).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }
    }
}
