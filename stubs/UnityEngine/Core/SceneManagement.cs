// Stand-in for Unity's UnityEngine.SceneManagement (the engine is not on this machine): scenes by name,
// built by the builders registered with UnityEngine.StandIn.Runtime.RegisterScene; loaded single or additive,
// at once or async, unloaded; sceneLoaded/sceneUnloaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode { Single = 0, Additive = 1 }

public struct Scene : IEquatable<Scene>
{
    internal readonly SceneData data;

    internal Scene(SceneData data) { this.data = data; }

    public int handle => data?.handle ?? 0;
    public string name
    {
        get => data?.name;
        set { if (data != null) data.name = value; }
    }
    public string path => data?.path;
    public int buildIndex => data?.buildIndex ?? -1;
    public bool isLoaded => data != null && data.valid && data.isLoaded;

    public bool IsValid() => data != null && data.valid;

    public GameObject[] GetRootGameObjects()
    {
        var list = new List<GameObject>();
        GetRootGameObjects(list);
        return list.ToArray();
    }

    public void GetRootGameObjects(List<GameObject> rootGameObjects)
    {
        if (!IsValid()) throw new ArgumentException("The scene is invalid.");
        if (!data.isLoaded) throw new ArgumentException("The scene is not loaded.");
        rootGameObjects.Clear();
        foreach (var go in data.roots) if (!go.destroyed) rootGameObjects.Add(go);
    }

    public static bool operator ==(Scene lhs, Scene rhs) => ReferenceEquals(lhs.data, rhs.data);
    public static bool operator !=(Scene lhs, Scene rhs) => !(lhs == rhs);
    public bool Equals(Scene other) => this == other;
    public override bool Equals(object other) => other is Scene s && this == s;
    public override int GetHashCode() => handle;
    public override string ToString() => name ?? "";
}

public static class SceneManager
{
    private sealed class Pending
    {
        public string name;
        public LoadSceneMode mode;
        public AsyncOperation operation;
        public SceneData unload;
    }

    private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
    private static readonly List<string> buildOrder = new List<string>();
    private static readonly List<Pending> pending = new List<Pending>();
    private static int loading; // > 0 while a scene is being loaded

    public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
    public static event UnityAction<Scene> sceneUnloaded;

    public static int sceneCount => Engine.loadedScenes.Count;

    internal static void Register(string name, Action build)
    {
        if (!builders.ContainsKey(name)) buildOrder.Add(name);
        builders[name] = build;
    }

    internal static void ResetAll()
    {
        builders.Clear();
        buildOrder.Clear();
        pending.Clear();
        loading = 0;
        sceneLoaded = null;
        sceneUnloaded = null;
    }

    public static Scene GetActiveScene() => new Scene(Engine.ActiveScene());

    public static bool SetActiveScene(Scene scene)
    {
        if (!scene.isLoaded) return false;
        Engine.activeScene = scene.data;
        return true;
    }

    public static Scene GetSceneAt(int index)
    {
        if (index < 0 || index >= Engine.loadedScenes.Count) throw new ArgumentException("Invalid index: " + index);
        return new Scene(Engine.loadedScenes[index]);
    }

    public static Scene GetSceneByName(string name)
    {
        foreach (var s in Engine.loadedScenes) if (s.name == name || s.path == name) return new Scene(s);
        return default;
    }

    // Unity loads a scene asked for during a frame (or a scene load) at the end of that frame; asked for from
    // outside the frame loop (the start, a test), it is loaded at once.
    public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
    {
        if (!Known(sceneName)) return;
        if (Engine.inFrame || loading > 0) pending.Add(new Pending { name = sceneName, mode = mode });
        else Load(sceneName, mode, null);
    }

    // Done at the end of the frame it is asked in (or of the next frame), unless allowSceneActivation is off.
    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
    {
        if (!Known(sceneName)) return null;
        var op = new AsyncOperation();
        pending.Add(new Pending { name = sceneName, mode = mode, operation = op });
        return op;
    }

    [Obsolete] public static bool UnloadScene(string sceneName) => UnloadScene(GetSceneByName(sceneName));

    [Obsolete]
    public static bool UnloadScene(Scene scene)
    {
        if (!scene.isLoaded) return false;
        Unload(scene.data);
        return true;
    }

    public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

    /// <summary>
    /// This stub lets the last loaded scene be unloaded, while Unity refuses, logging an error and
    /// returning null.
    /// </summary>
    public static AsyncOperation UnloadSceneAsync(Scene scene)
    {
        if (!scene.isLoaded)
        {
            Debug.LogError("Scene to unload is invalid");
            return null;
        }
        var op = new AsyncOperation();
        pending.Add(new Pending { unload = scene.data, operation = op });
        return op;
    }

    private static bool Known(string sceneName)
    {
        if (sceneName != null && builders.ContainsKey(sceneName)) return true;
        Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
        return false;
    }

    // Runs at the end of each frame: the loads and unloads asked for, in order.
    internal static void ProcessPending()
    {
        while (pending.Count > 0)
        {
            var p = pending[0];
            if (p.unload == null && p.operation != null && !p.operation.allowSceneActivation)
            {
                p.operation.progress = 0.9f;
                return;
            }
            pending.RemoveAt(0);
            if (p.unload != null)
            {
                if (p.unload.isLoaded) Unload(p.unload);
                p.operation.Complete();
            }
            else Load(p.name, p.mode, p.operation);
        }
    }

    private static void Load(string sceneName, LoadSceneMode mode, AsyncOperation op)
    {
        loading++;
        try
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in Engine.loadedScenes.ToArray()) Unload(s);
            // Every scene gets a path built from its name under Assets/Scenes, whereas in Unity
            // the path is the real location of the scene asset.
            var data = Engine.NewScene(sceneName, "Assets/Scenes/" + sceneName + ".unity");
            data.buildIndex = buildOrder.IndexOf(sceneName);
            if (mode == LoadSceneMode.Single || Engine.activeScene == null) Engine.activeScene = data;
            Engine.Suspend();
            var outer = Engine.buildingScene;
            Engine.buildingScene = data;
            try { builders[sceneName](); }
            catch (Exception e) { Engine.Report(e, null); }
            finally
            {
                Engine.buildingScene = outer;
                data.isLoaded = true;
                Engine.Resume();
            }
            try { sceneLoaded?.Invoke(new Scene(data), mode); }
            catch (Exception e) { Engine.Report(e, null); }
            op?.Complete();
        }
        finally { loading--; }
    }

    private static void Unload(SceneData data)
    {
        Engine.loadedScenes.Remove(data);
        if (Engine.activeScene == data) Engine.activeScene = Engine.loadedScenes.Count > 0 ? Engine.loadedScenes[0] : null;
        foreach (var root in data.roots.ToArray()) Engine.DestroyNow(root);
        data.isLoaded = false;
        data.valid = false;
        try { sceneUnloaded?.Invoke(new Scene(data)); }
        catch (Exception e) { Engine.Report(e, null); }
    }
}
