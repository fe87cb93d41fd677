/*
 * Runs before the first scene loads and pulls the Main scene in additively, so Main's shared
 * services exist whichever game scene is opened first.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace App
{
    public class Bootstrap
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void OnRuntimeInitializedBeforeSceneLoad()
        {
            var scene = SceneManager.GetActiveScene();
            // Scenes outside the game's folder, or on a path containing "Libs", are left
            // untouched.
            if (!scene.path.Contains("FullSourJacket") || scene.path.Contains("Libs"))
            {
                return;
            }

            // Additive loading keeps the scene being opened; if Main itself is active, nothing
            // extra loads.
            if (scene.name != Main.SCENE)
            {
                SceneManager.LoadScene(Main.SCENE, LoadSceneMode.Additive);
            }
        }
    }
}
