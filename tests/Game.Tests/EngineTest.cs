/*
 * Each test gets a fresh world. It makes a new temporary folder named by a GUID and exports it
 * through GAME_DATA_DIR. It also resets Runtime and empties the Injector's two static binding
 * dictionaries, both on construction and on Dispose. Every test shares these statics and that
 * environment variable, so the assembly attribute runs the tests one at a time.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using LorvaTor.Injection;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test starts in a fresh world: an empty engine, no bindings, and its own data folder.
    public abstract class EngineTest : IDisposable
    {
        protected readonly string dataDir;

        protected EngineTest()
        {
            dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            Runtime.Reset();
            ClearBindings();
        }

        public virtual void Dispose()
        {
            Runtime.Reset();
            ClearBindings();
            // An IOException during cleanup is swallowed, so a folder that cannot be deleted does
            // not fail a test that has already passed.
            try { Directory.Delete(dataDir, true); } catch (IOException) { }
        }

        static void ClearBindings()
        {
            foreach (var name in new[] { "bindingsByType", "bindingsByName" })
            {
                // Public and NonPublic are both given, so the field is found whatever its access.
                var field = typeof(Injector).GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);
                (field.GetValue(null) as IDictionary).Clear();
            }
        }
    }
}
