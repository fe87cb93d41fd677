// Stand-in for Unity's engine core (the engine is not on this machine): the world of live objects, the
// MonoBehaviour life cycle (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy),
// destruction at the end of the frame, and the frame itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn;

// The Unity messages that a script type declares (private ones and those of base classes too).
internal sealed class Messages
{
    private static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
    private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

    public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;

    public static Messages For(Type type)
    {
        if (cache.TryGetValue(type, out var m)) return m;
        m = new Messages
        {
            Awake = Find(type, "Awake", 0), OnEnable = Find(type, "OnEnable", 0), Start = Find(type, "Start", 0),
            Update = Find(type, "Update", 0), LateUpdate = Find(type, "LateUpdate", 0),
            FixedUpdate = Find(type, "FixedUpdate", 0), OnDisable = Find(type, "OnDisable", 0),
            OnDestroy = Find(type, "OnDestroy", 0),
        };
        cache[type] = m;
        return m;
    }

    // A method of that name with that many parameters, or with -1 any count (0 or 1 preferred).
    public static MethodInfo Find(Type type, string name, int parameterCount)
    {
        if (methods.TryGetValue((type, name, parameterCount), out var found)) return found;
        if (parameterCount < 0) found = Find(type, name, 0) ?? Find(type, name, 1);
        else
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount) { found = m; break; }
                if (found != null) break;
            }
        }
        methods[(type, name, parameterCount)] = found;
        return found;
    }
}

// A scene's record; Scene is a handle on it.
internal sealed class SceneData
{
    public int handle;
    public string name = "";
    public string path = "";
    public int buildIndex = -1;
    public bool isLoaded;
    public bool valid = true;
    public readonly List<GameObject> roots = new List<GameObject>();
}

internal static class Engine
{
    internal static readonly List<GameObject> gameObjects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
    private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
    private static readonly List<Object> destroyQueue = new List<Object>();
    private static readonly List<(Object obj, double due)> delayedDestroy = new List<(Object, double)>();
    private static readonly List<GameObject> pendingActivation = new List<GameObject>();
    private static int suspendDepth;

    internal static bool inFrame;
    internal static bool silent; // set while Reset tears the world down: game errors are not reported
    internal static bool quitRequested;

    internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
    internal static SceneData activeScene, buildingScene;
    internal static readonly SceneData dontDestroyScene = new SceneData { handle = -1, name = "DontDestroyOnLoad", isLoaded = true };
    private static int lastSceneHandle;

    internal static SceneData NewScene(string name, string path)
    {
        var data = new SceneData { handle = ++lastSceneHandle, name = name, path = path };
        loadedScenes.Add(data);
        if (activeScene == null) activeScene = data;
        return data;
    }

    internal static SceneData ActiveScene() => activeScene ??= NewSceneLoaded("");

    private static SceneData NewSceneLoaded(string name)
    {
        var data = NewScene(name, "");
        data.isLoaded = true;
        return data;
    }

    internal static SceneData SceneOf(GameObject go)
    {
        var t = go.transformRef;
        while (t.parentRef != null) t = t.parentRef;
        return t.gameObjectRef.sceneData;
    }

    // ---- creation ----

    internal static void CreateGameObject(GameObject go, bool rect)
    {
        var t = rect ? new RectTransform() : new Transform();
        t.gameObjectRef = go;
        go.transformRef = t;
        go.components.Add(t);
        gameObjects.Add(go);
        var scene = buildingScene ?? ActiveScene();
        go.sceneData = scene;
        scene.roots.Add(go);
    }

    internal static Component AddComponent(GameObject go, Type type)
    {
        if (!Object.IsAlive(go)) throw new MissingReferenceException("The GameObject has been destroyed.");
        if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
        {
            Debug.LogError($"AddComponent: cannot add a component of type {type?.Name}.");
            return null;
        }
        if (type == typeof(Transform)) return go.transformRef;
        if (type == typeof(RectTransform)) return go.transformRef as RectTransform ?? Transform.ToRect(go);
        if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
        {
            Debug.LogError($"Can't add component '{type.Name}' to {go.name} because such a component is already added to the game object!");
            return null;
        }
        foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (var needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                if (needed != null && go.GetComponent(needed) == null) AddComponent(go, needed);
        var c = (Component)Activator.CreateInstance(type, true);
        Attach(go, c);
        if (c is MonoBehaviour mb && go.activeInHierarchy)
        {
            if (suspendDepth > 0) pendingActivation.Add(go);
            else AwakeAndEnable(mb);
        }
        return c;
    }

    internal static void Attach(GameObject go, Component c)
    {
        c.gameObjectRef = go;
        go.components.Add(c);
        if (c is MonoBehaviour mb) behaviours.Add(mb);
    }

    // ---- life cycle ----

    // While suspended (a scene builder or a clone at work), objects that become active wait, so that their
    // fields are all set before Awake, as when Unity loads a scene or a prefab.
    internal static void Suspend() => suspendDepth++;

    internal static void Resume()
    {
        if (--suspendDepth > 0) return;
        var pending = pendingActivation.ToArray();
        pendingActivation.Clear();
        foreach (var go in pending) ActivateTree(go);
    }

    internal static void Activate(GameObject go)
    {
        if (suspendDepth > 0) pendingActivation.Add(go);
        else ActivateTree(go);
    }

    private static void ActivateTree(GameObject go)
    {
        if (go.destroyed || !go.activeInHierarchy) return;
        foreach (var c in go.components.ToArray())
        {
            if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObjectRef == go) AwakeAndEnable(mb);
            if (!go.activeInHierarchy) return;
        }
        foreach (var child in go.transformRef.children.ToArray())
            if (child.gameObjectRef.activeSelfFlag) ActivateTree(child.gameObjectRef);
    }

    private static void AwakeAndEnable(MonoBehaviour mb)
    {
        if (!mb.awoken)
        {
            mb.awoken = true;
            Call(mb, mb.messages.Awake);
            if (mb.destroyed || !mb.gameObjectRef.activeInHierarchy) return;
        }
        if (mb.enabledFlag && !mb.enableCalled)
        {
            mb.enableCalled = true;
            Call(mb, mb.messages.OnEnable);
            if (!mb.started) startQueue.Add(mb);
        }
    }

    internal static void Deactivate(GameObject go)
    {
        foreach (var c in go.components.ToArray())
        {
            if (c is not MonoBehaviour mb) continue;
            Coroutines.StopAll(mb);
            if (!mb.enableCalled) continue;
            mb.enableCalled = false;
            Call(mb, mb.messages.OnDisable);
        }
        foreach (var child in go.transformRef.children.ToArray()) Deactivate(child.gameObjectRef);
    }

    internal static void EnabledChanged(Behaviour b)
    {
        if (b is not MonoBehaviour mb || mb.destroyed || mb.gameObjectRef == null) return;
        if (!mb.awoken || !mb.gameObjectRef.activeInHierarchy) return;
        if (mb.enabledFlag && !mb.enableCalled)
        {
            mb.enableCalled = true;
            Call(mb, mb.messages.OnEnable);
            if (!mb.started) startQueue.Add(mb);
        }
        else if (!mb.enabledFlag && mb.enableCalled)
        {
            mb.enableCalled = false;
            Call(mb, mb.messages.OnDisable);
        }
    }

    private static void RunStarts()
    {
        while (startQueue.Count > 0)
        {
            var batch = startQueue.ToArray();
            startQueue.Clear();
            foreach (var mb in batch)
            {
                if (mb.destroyed || mb.started || !mb.enableCalled) continue;
                mb.started = true;
                if (Call(mb, mb.messages.Start) is IEnumerator routine && mb.gameObjectRef.activeInHierarchy) mb.StartCoroutine(routine);
            }
        }
    }

    private static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.started && mb.enableCalled;

    // One frame, in Unity's order. Runtime.Frame calls it.
    internal static void RunFrame(float step)
    {
        inFrame = true;
        try
        {
            Time.frameUnscaledDelta = step;
            Time.frameDelta = step * Time.timeScale;
            Time.unscaledTimeD += step;
            Time.timeD += Time.frameDelta;
            Time.frameCount++;
            Input.BeginFrame();
            RunStarts();
            // This catches up with as many fixed steps as the frame's scaled time needs, with no
            // limit, unlike Unity, which caps the time one frame may add by Time.maximumDeltaTime.
            while (Time.fixedDeltaTime > 0f && Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-7)
            {
                Time.fixedTimeD += Time.fixedDeltaTime;
                Time.inFixedUpdate = true;
                try
                {
                    foreach (var mb in behaviours.ToArray())
                        if (mb.messages.FixedUpdate != null && Runs(mb)) Call(mb, mb.messages.FixedUpdate);
                }
                finally { Time.inFixedUpdate = false; }
            }
            Runtime.DeliverInput();
            foreach (var mb in behaviours.ToArray())
                if (mb.messages.Update != null && Runs(mb)) Call(mb, mb.messages.Update);
            Invokes.Run();
            Runtime.RaiseFrame(Time.deltaTime);
            Coroutines.RunPhase(false);
            foreach (var mb in behaviours.ToArray())
                if (mb.messages.LateUpdate != null && Runs(mb)) Call(mb, mb.messages.LateUpdate);
            Coroutines.RunPhase(true);
            ProcessDestroys();
            SceneManager.ProcessPending();
            ProcessDestroys();
            gameObjects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            assets.RemoveAll(a => a.destroyed);
        }
        finally
        {
            inFrame = false;
            Input.EndFrame();
        }
    }

    // ---- calls into game code ----

    internal static object Call(Object target, MethodInfo method, params object[] args)
    {
        if (method == null) return null;
        try { return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
        catch (Exception e)
        {
            Report(e, target);
            return null;
        }
    }

    internal static void Report(Exception e, Object context)
    {
        if (!silent) Debug.LogException(e, context);
    }

    internal static bool SendMessage(GameObject go, string methodName, object value)
    {
        if (!go.activeInHierarchy) return false;
        bool received = false;
        foreach (var c in go.components.ToArray())
        {
            if (c is not MonoBehaviour mb || mb.destroyed) continue;
            var method = value != null ? Messages.Find(mb.GetType(), methodName, 1) ?? Messages.Find(mb.GetType(), methodName, 0)
                : Messages.Find(mb.GetType(), methodName, -1);
            if (method == null) continue;
            received = true;
            if (method.GetParameters().Length == 0) Call(mb, method);
            else
            {
                var p = method.GetParameters()[0].ParameterType;
                Call(mb, method, value ?? (p.IsValueType ? Activator.CreateInstance(p) : null));
            }
        }
        return received;
    }

    // OnApplicationQuit / OnApplicationPause / OnApplicationFocus to every script on an active object.
    internal static void Broadcast(string methodName, object value)
    {
        foreach (var mb in behaviours.ToArray())
        {
            if (mb.destroyed || !mb.gameObjectRef.activeInHierarchy) continue;
            var method = Messages.Find(mb.GetType(), methodName, value == null ? 0 : 1);
            if (method != null) Call(mb, method, value == null ? null : new[] { value });
        }
    }

    // ---- destruction ----

    internal static void ScheduleDestroy(Object obj, float t)
    {
        if (t > 0f) delayedDestroy.Add((obj, Time.timeD + t));
        else destroyQueue.Add(obj);
    }

    private static void ProcessDestroys()
    {
        for (int i = 0; i < delayedDestroy.Count; i++)
        {
            if (delayedDestroy[i].due > Time.timeD) continue;
            destroyQueue.Add(delayedDestroy[i].obj);
            delayedDestroy.RemoveAt(i--);
        }
        while (destroyQueue.Count > 0)
        {
            var batch = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (var o in batch) DestroyNow(o);
        }
    }

    internal static void DestroyNow(Object o)
    {
        if (!Object.IsAlive(o)) return;
        switch (o)
        {
            case GameObject go: DestroyGameObject(go); break;
            case Transform: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); break;
            case Component c: DestroyComponent(c); break;
            case ScriptableObject so:
                var m = Messages.For(so.GetType());
                Call(so, m.OnDisable);
                Call(so, m.OnDestroy);
                so.destroyed = true;
                break;
            default: o.destroyed = true; break;
        }
    }

    private static void Collect(GameObject go, List<GameObject> tree)
    {
        tree.Add(go);
        foreach (var child in go.transformRef.children) Collect(child.gameObjectRef, tree);
    }

    private static void DestroyGameObject(GameObject go)
    {
        if (go.dying) return;
        var tree = new List<GameObject>();
        Collect(go, tree);
        foreach (var g in tree) g.dying = true;
        if (go.activeInHierarchy) Deactivate(go);
        foreach (var g in tree)
            foreach (var c in g.components.ToArray())
            {
                if (c is not MonoBehaviour mb) continue;
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
                if (mb.awoken && !mb.destroyed) Call(mb, mb.messages.OnDestroy);
            }
        var parent = go.transformRef.parentRef;
        if (parent != null) parent.children.Remove(go.transformRef);
        else go.sceneData?.roots.Remove(go);
        tree.Clear();
        Collect(go, tree);
        foreach (var g in tree)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
        }
    }

    private static void DestroyComponent(Component c)
    {
        if (c is MonoBehaviour mb)
        {
            if (mb.enableCalled)
            {
                mb.enableCalled = false;
                Call(mb, mb.messages.OnDisable);
            }
            Coroutines.StopAll(mb);
            Invokes.Cancel(mb, null);
            if (mb.awoken) Call(mb, mb.messages.OnDestroy);
        }
        c.gameObjectRef.components.Remove(c);
        c.destroyed = true;
    }

    internal static void DontDestroyOnLoad(Object target)
    {
        var go = target as GameObject ?? (target as Component)?.gameObjectRef;
        if (!Object.IsAlive(go)) return;
        if (go.transformRef.parentRef != null)
        {
            Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            return;
        }
        MoveRoot(go, dontDestroyScene);
    }

    internal static void MoveRoot(GameObject go, SceneData scene)
    {
        if (go.sceneData == scene) return;
        go.sceneData?.roots.Remove(go);
        go.sceneData = scene;
        scene.roots.Add(go);
    }

    // ---- finding ----

    // Every object of the loaded scenes and DontDestroyOnLoad, depth first, the inactive ones too.
    internal static List<GameObject> AllGameObjects(bool activeOnly)
    {
        var list = new List<GameObject>();
        foreach (var scene in loadedScenes) foreach (var root in scene.roots.ToArray()) Walk(root, activeOnly, list);
        foreach (var root in dontDestroyScene.roots.ToArray()) Walk(root, activeOnly, list);
        return list;
    }

    internal static List<GameObject> ActiveGameObjects() => AllGameObjects(true);

    private static void Walk(GameObject go, bool activeOnly, List<GameObject> list)
    {
        if (go.destroyed || (activeOnly && !go.activeSelfFlag)) return;
        list.Add(go);
        foreach (var child in go.transformRef.children) Walk(child.gameObjectRef, activeOnly, list);
    }

    internal static IEnumerable<Object> FindObjects(Type type)
    {
        if (type == typeof(GameObject) || type.IsAssignableFrom(typeof(GameObject)))
            foreach (var go in ActiveGameObjects()) yield return go;
        if (type.IsInterface || typeof(Component).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(Component)))
            foreach (var go in ActiveGameObjects())
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
        if (type.IsInterface || typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(ScriptableObject)))
            foreach (var so in assets.ToArray())
                if (!so.destroyed && type.IsInstanceOfType(so)) yield return so;
    }

    internal static GameObject FindGameObject(string name)
    {
        if (name == null) return null;
        if (!name.Contains('/'))
        {
            foreach (var go in ActiveGameObjects()) if (go.name == name) return go;
            return null;
        }
        bool rooted = name.StartsWith("/");
        var path = name.TrimStart('/');
        int slash = path.IndexOf('/');
        string first = slash < 0 ? path : path.Substring(0, slash), rest = slash < 0 ? null : path.Substring(slash + 1);
        foreach (var go in ActiveGameObjects())
        {
            if (go.name != first || (rooted && go.transformRef.parentRef != null)) continue;
            var found = rest == null ? go.transformRef : go.transformRef.Find(rest);
            if (found != null && found.gameObjectRef.activeInHierarchy) return found.gameObjectRef;
        }
        return null;
    }

    // ---- reset ----

    internal static void ResetWorld()
    {
        silent = true;
        try
        {
            foreach (var go in gameObjects.ToArray())
                if (go.transformRef.parentRef == null) DestroyNow(go);
            foreach (var go in gameObjects.ToArray()) DestroyNow(go);
        }
        finally { silent = false; }
        gameObjects.Clear();
        behaviours.Clear();
        startQueue.Clear();
        destroyQueue.Clear();
        delayedDestroy.Clear();
        pendingActivation.Clear();
        suspendDepth = 0;
        Coroutines.Clear();
        Invokes.Clear();
        foreach (var s in loadedScenes) { s.isLoaded = false; s.valid = false; }
        loadedScenes.Clear();
        dontDestroyScene.roots.Clear();
        activeScene = buildingScene = null;
        quitRequested = false;
        inFrame = false;
    }
}
