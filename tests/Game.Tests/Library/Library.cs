/*
 * Tests the LorvaTor library on its own: the injector filling [Inject] fields, the scene stack
 * pushing, changing and removing registered scenes, the save manager's encrypted file, camera
 * viewport checks, timer states, tweens and delays. Most tests create GameObjects or launch a
 * World and step frames with Runtime.Frame or World.Run. Timers and tweens are driven by explicit
 * times or frame steps instead.
 */
using System;
using System.IO;
using App;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Library
{
    // The LorvaTor library's jobs: injection, the scene stack, the encrypted save, timers, tweens and delays.
    public class LorvaTorJobs : EngineTest
    {
        [Fact]
        public void Bound_services_reach_inject_fields_also_when_bound_after_the_inject()
        {
            var scenes = new GameObject("Main").AddComponent<Scenes>();
            Injector.Bind<Scenes>(scenes);
            var popup = new GameObject("Popup").AddComponent<SceneController>();
            // Fields are filled on a later frame, so the assert comes after Runtime.Frame.
            Runtime.Frame();
            Assert.Same(scenes, popup.scenes);

            // A service that binds itself in its own Start (as Hub does) reaches a field injected before it.
            Injector.Unbind<Scenes>();
            // Created while nothing is bound; the bind a frame later must still reach its field.
            var early = new GameObject("Early").AddComponent<SceneController>();
            Runtime.Frame();
            Injector.Bind(scenes);
            Runtime.Frame();
            Assert.Same(scenes, early.scenes);

            // A private field of a base class is injected into its subclass too.
            var derived = new DerivedClient();
            // Inject called directly on a plain object fills the private field declared in
            // BaseClient.
            derived.Inject();
            Assert.Same(scenes, derived.injected);
        }

        class BaseClient
        {
            /// <summary>
            /// Private and declared only in the base class, so injection must look through base
            /// types to find it.
            /// </summary>
            [Inject] private Scenes scenes;
            public Scenes injected => scenes;
        }

        class DerivedClient : BaseClient { }

        [Fact]
        public void Scenes_push_change_and_remove_a_registered_scene_with_its_controller()
        {
            var scenes = World.Launch().GetComponent<Scenes>();
            Runtime.RegisterScene("Popup", () => new GameObject("Popup").AddComponent<SceneController>());
            Runtime.RegisterScene("Other", () => new GameObject("Other").AddComponent<SceneController>());
            string removed = null;
            scenes.onSceneRemoved.AddListener(name => removed = name);

            SceneResult popup = null;
            scenes.Push("Popup", r => popup = r);
            // Push reports through its callback once the scene loads; World.Run waits up to a
            // second for it.
            Assert.True(World.Run(() => popup != null, 1));
            Assert.True(scenes.HasInstance("Popup"));
            Assert.Equal("Popup", popup.controller.sceneName);
            Runtime.Frame();
            // The controller's scenes field is injected a frame after loading.
            Assert.Same(scenes, popup.controller.scenes);

            SceneResult again = null;
            // Pushing a scene that is already present returns null and hands the callback the
            // existing scene, not a second copy.
            Assert.Null(scenes.Push("Popup", r => again = r));
            Assert.Equal(popup.scene, again.scene);

            // A popup that hides unloads its scene.
            popup.controller.visibility.Hide();
            // Hiding the controller unloads its scene within 0.2 seconds and raises onSceneRemoved
            // with its name.
            World.Run(0.2f);
            Assert.False(scenes.HasInstance("Popup"));
            Assert.Equal("Popup", removed);
            Assert.Null(scenes.GetLoadedSceneByName("Popup"));

            SceneResult other = null;
            scenes.Push("Popup");
            World.Run(0.2f);
            // Change replaces the whole stack: the pushed popup goes and only Other stays loaded.
            scenes.Change("Other", r => other = r);
            Assert.True(World.Run(() => other != null, 1));
            Assert.False(scenes.HasInstance("Popup"));
            Assert.NotNull(other.controller);
            Assert.Equal(new[] { "Other" }, scenes.loadedScenes.ConvertAll(s => s.sceneName));

            scenes.Remove("Other");
            World.Run(0.2f);
            Assert.False(scenes.HasInstance("Other"));
            Assert.Equal("Other", removed);
            Assert.Empty(scenes.loadedScenes);

            // A scene removed before its promise sees it loaded gives no scene, not another one.
            SceneResult gone = null;
            // Removed one frame after Push, before it loads; the callback still runs, but with an
            // invalid scene.
            scenes.Push("Popup", r => gone = r);
            Runtime.Frame();
            scenes.Remove("Popup");
            Runtime.Frame();
            Assert.False(gone.scene.IsValid());
        }

        [Fact]
        public void A_saved_value_comes_back_through_the_encrypted_file_and_a_wrong_key_gives_no_save()
        {
            var saves = World.Launch().GetComponent<SaveManager>();
            // Three kinds of value: an object, an int and a float.
            saves.Set("wallet", new WalletState { soft = 12, hard = 3 });
            saves.Set("count", 4);
            saves.Set("volume", 0.5f);
            World.Written();
            World.Restart();
            saves = World.Launch().GetComponent<SaveManager>();
            var wallet = saves.Get<WalletState>("wallet");
            Assert.Equal(12, wallet.soft);
            Assert.Equal(3, wallet.hard);
            Assert.Equal((4, 0.5f), (saves.Get<int>("count"), saves.Get<float>("volume")));

            World.Restart();
            var other = new Save();
            other.Set("wallet", new WalletState());
            other.BeforeWriting();
            // A save encrypted under a different key from the game's reads back with no wallet.
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "save"), Crypto.Encrypt(BytesUtils.ToBytes(other), "another key"));
            Assert.Null(World.Launch().GetComponent<SaveManager>().Get<WalletState>("wallet"));
        }

        [Fact]
        public void A_point_behind_the_camera_is_off_its_viewport()
        {
            var camera = new GameObject("Camera").AddComponent<Camera>();
            Assert.True(camera.IsOnViewport(new Vector3(0, 0, 5)));
            Assert.False(camera.IsOnViewport(new Vector3(0, 0, -5)));
            // A point behind the camera still counts as near the edges with a 0.1 margin each way.
            Assert.True(camera.IsNearEdges(new Vector3(0, 0, -5), new Vector2(0.1f, 0.1f)));
        }

        [Fact]
        public void A_timer_state_counts_down_and_ends_once()
        {
            var timer = new TimerState { total = 2 };
            int ended = 0;
            timer.onEnd.AddListener(t => ended++);
            var start = new DateTime(2024, 5, 1, 12, 0, 0);
            // Total is in seconds: after 0.5 of 2, remaining is 1.5 and progress is 0.25.
            timer.Start(start);

            timer.Update(start.AddSeconds(0.5));
            Assert.Equal(1.5f, timer.remaining, 3);
            Assert.Equal(0.25f, timer.progress, 3);
            Assert.Equal(0, ended);

            timer.Update(start.AddSeconds(2.5));
            // The first update past the end fires onEnd; the second does not fire it again, though
            // remaining keeps falling below 0.
            timer.Update(start.AddSeconds(3));
            Assert.True(timer.remaining < 0);
            Assert.Equal(1, ended);

            // Restarting lets the timer end a second time.
            timer.Start(start.AddSeconds(3));
            timer.Update(start.AddSeconds(6));
            Assert.Equal(2, ended);
        }

        [Fact]
        public void Tweens_reach_their_end_value_and_call_back_under_every_easing()
        {
            foreach (Easing.Ease ease in Enum.GetValues(typeof(Easing.Ease)))
            {
                // Every easing maps 0 to 0 and 1 to 1.
                Assert.Equal(0f, Easing.Get(ease)(0), 3);
                Assert.Equal(1f, Easing.Get(ease)(1), 3);

                int started = 0, completed = 0;
                var tween = new Tween(2, 12, 0.5f).SetEase(ease).OnStart(() => started++).OnComplete(() => completed++);
                // Twenty frame steps must carry the half-second tween from 2 to 12, with OnStart
                // and OnComplete called once each.
                for (int i = 0; i < 20; i++) tween.Update(Runtime.FrameStep);
                Assert.True(tween.IsComplete(), ease.ToString());
                Assert.Equal(12f, tween.value, 3);
                Assert.Equal((1, 1), (started, completed));
            }

            // A yoyo (MaterialAlpha's) goes back to its start and keeps going.
            var yoyo = new Tween(0, 1, 0.5f).SetYoyo(true);
            // After thirty frame steps the yoyo must be back at 0 and still not complete.
            for (int i = 0; i < 30; i++) yoyo.Update(Runtime.FrameStep);
            Assert.Equal(0f, yoyo.value, 3);
            Assert.False(yoyo.IsComplete());
        }

        [Fact]
        public void A_delay_calls_back_once_after_its_time_also_while_the_game_is_paused()
        {
            var context = new GameObject("Popup").transform;
            int called = 0;
            // With time scale 0 the game is paused, yet the delay fires between 0.4 and 0.6
            // seconds of run time.
            Time.timeScale = 0;
            var delay = Delay.DelayCallTo(() => called++, 0.5f, context);
            World.Run(0.4f);
            Assert.Equal(0, called);
            World.Run(0.2f);
            Assert.Equal(1, called);
            // A delay that has fired compares equal to null.
            Assert.True(delay == null);

            // A zero delay calls back at once and returns null.
            Assert.Null(Delay.DelayCallTo(() => called++, 0, context));
            Assert.Equal(2, called);
        }
    }
}
