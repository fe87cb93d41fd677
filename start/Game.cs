// The start's part of Unity's player: the scenes and the data are made in code here, the game's own
// start-up calls keep their form. Boot starts the internet stand-in, registers every scene builder (a
// static method marked [Scene("Name")] anywhere in this assembly), builds the game data afresh, calls the
// [RuntimeInitializeOnLoadMethod] methods and loads "Main" as the first scene, as Unity's player does.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace Start
{
    /// <summary>Marks a static, parameterless method that builds the root objects of the scene of that name.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class SceneAttribute : Attribute
    {
        public readonly string name;
        public SceneAttribute(string name) => this.name = name;
    }

    public static class Game
    {
        public const string FirstScene = "Main";

        /// <summary>The terms file that the Main scene's LanguageSource loads (copied beside the program).</summary>
        public static string TermsPath => Path.Combine(AppContext.BaseDirectory, "terms.txt");

        public static void Boot()
        {
            Internet.Start();
            LorvaTor.TimeUtils.ntpServers = new[] { "127.0.0.1" };

            foreach (var method in typeof(Game).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                foreach (var scene in method.GetCustomAttributes<SceneAttribute>())
                {
                    var build = (Action)method.CreateDelegate(typeof(Action));
                    Runtime.RegisterScene(scene.name, () => Build(build));
                }

            Assets.Build();

            Initialize(RuntimeInitializeLoadType.BeforeSceneLoad);
            SceneManager.LoadScene(FirstScene);
            Initialize(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        // A scene load as Unity's: the builder makes the objects, the placeholder rule fills what it left
        // blank, then (once this returns) the scene's objects wake.
        static void Build(Action build)
        {
            var marker = new GameObject("~building");
            var scene = marker.scene;
            UnityEngine.Object.DestroyImmediate(marker);
            build();
            var roots = UnityEngine.Object.FindObjectsOfType<Transform>()
                .Where(t => t.parent == null && t.gameObject.scene == scene).Select(t => t.gameObject).ToList();
            foreach (var root in roots) Placeholders.Fill(root);
        }

        static void Initialize(RuntimeInitializeLoadType when)
        {
            foreach (var type in typeof(App.Main).Assembly.GetTypes())
                foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (attribute != null && attribute.loadType == when) method.Invoke(null, null);
                }
        }
    }
}
