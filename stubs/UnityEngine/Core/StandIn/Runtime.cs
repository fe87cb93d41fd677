// Stand-in for the part of Unity that runs the game (the engine is not on this machine): the frame loop with
// a fixed step, scene builders by name, a fresh world for tests, and the typed commands that are the
// stand-in's input device and screen (wait, click, drag, pinch, key, pause, show, quit).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn;

public static class Runtime
{
    public const float FrameStep = 1f / 30;

    // Raised every frame after the MonoBehaviour Updates, with Time.deltaTime.
    public static event Action<float> onFrame;
    // Raised by Reset so that stand-ins with static state clear it.
    public static event Action onReset;
    // A drag from the typed commands: the object's name (or null) and the delta in pixels.
    public static event Action<string, Vector2> onDrag;
    // A pinch from the typed commands: the scale factor.
    public static event Action<float> onPinch;

    // Pointer input from the commands, delivered inside the next frame before the Updates (as the event
    // system does in Unity).
    private static readonly List<Action> pendingInput = new List<Action>();

    // Runs one frame: Time advances by FrameStep (deltaTime = FrameStep * Time.timeScale), then pending
    // Starts, FixedUpdates, input, Updates, onFrame, coroutines, LateUpdates, end-of-frame coroutines, the
    // objects destroyed this frame go, and the scene loads asked for are done.
    public static void Frame()
    {
        if (Engine.inFrame) throw new InvalidOperationException("Runtime.Frame called from inside a frame.");
        Engine.RunFrame(FrameStep);
    }

    internal static void DeliverInput()
    {
        var actions = pendingInput.ToArray();
        pendingInput.Clear();
        foreach (var action in actions)
        {
            try { action(); }
            catch (Exception e) { Engine.Report(e, null); }
        }
    }

    internal static void RaiseFrame(float deltaTime) => Raise(onFrame, deltaTime);

    private static void Raise<T>(Action<T> handlers, T value)
    {
        if (handlers == null) return;
        foreach (Action<T> h in handlers.GetInvocationList())
        {
            try { h(value); }
            catch (Exception e) { Engine.Report(e, null); }
        }
    }

    // Runs round(seconds / FrameStep) frames (in unscaled time, so it also ends while Time.timeScale is 0),
    // fewer if the game quits.
    public static void Wait(float seconds)
    {
        int frames = (int)Math.Round(seconds / FrameStep);
        for (int i = 0; i < frames && !Engine.quitRequested; i++) Frame();
    }

    // The builder that creates the root objects of scene `name` when SceneManager loads it; objects created
    // inside it belong to that scene, and their Awake/OnEnable run once it returns.
    public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

    // Stand-in extra: the phone sends the app to the background (true) or brings it back (false);
    // scripts get OnApplicationPause and OnApplicationFocus.
    public static void Pause(bool paused)
    {
        Engine.Broadcast("OnApplicationFocus", !paused);
        Engine.Broadcast("OnApplicationPause", paused);
    }

    // A fresh world for a test: every object goes (DontDestroyOnLoad ones too; errors in their OnDisable/
    // OnDestroy are not reported), scenes are unloaded and their builders forgotten, Time starts again at 0
    // with timeScale 1, PlayerPrefs forget their cache, and onReset lets other stand-ins clear their state.
    public static void Reset()
    {
        Engine.ResetWorld();
        SceneManager.ResetAll();
        EventSystem.ResetAll();
        Time.ResetClock();
        Input.ResetAll();
        PlayerPrefs.ClearCache();
        pendingInput.Clear();
        var handlers = onReset;
        if (handlers == null) return;
        foreach (Action h in handlers.GetInvocationList())
        {
            try { h(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    // ---- typed commands ----

    // One typed command; false when the game is to end (`quit`, or the game called Application.Quit).
    public static bool Execute(string line, TextWriter output)
    {
        var parts = (line ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return !Engine.quitRequested;
        var inv = CultureInfo.InvariantCulture;
        try
        {
            switch (parts[0].ToLowerInvariant())
            {
                case "wait":
                    Wait(parts.Length > 1 ? float.Parse(parts[1], inv) : FrameStep);
                    break;
                case "click":
                    Click(string.Join(" ", parts.Skip(1)), output);
                    break;
                case "drag":
                    if (parts.Length < 4) throw new FormatException("drag NAME DX DY");
                    Drag(string.Join(" ", parts.Skip(1).Take(parts.Length - 3)),
                        new Vector2(float.Parse(parts[^2], inv), float.Parse(parts[^1], inv)), output);
                    break;
                case "pinch":
                    float scale = float.Parse(parts[1], inv);
                    pendingInput.Add(() => Raise(onPinch, scale));
                    Frame();
                    break;
                case "key":
                    if (parts.Length < 2 || !Enum.TryParse(parts[1], true, out KeyCode key)) throw new FormatException("key escape");
                    Input.Press(key);
                    Frame();
                    break;
                case "pause": // the phone sends the app to the background (on) or brings it back (off)
                    if (parts.Length < 2 || parts[1] != "on" && parts[1] != "off") throw new FormatException("pause on|off");
                    Pause(parts[1] == "on");
                    break;
                case "show":
                    Show(output);
                    break;
                case "quit":
                    Application.Quit();
                    return false;
                default:
                    output.WriteLine("unknown command: " + line.Trim() + " (commands: wait S, click NAME, drag NAME DX DY, pinch F, key escape, pause on|off, show, quit)");
                    break;
            }
        }
        catch (FormatException e)
        {
            output.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
        }
        catch (IndexOutOfRangeException)
        {
            output.WriteLine("bad command: " + line.Trim());
        }
        return !Engine.quitRequested;
    }

    // Executes each line as it arrives; between lines the game runs at real-time pace. From a file or pipe,
    // frames run only through `wait` until the input ends, so a piped session repeats exactly. After the
    // input ends the game runs on until it quits.
    public static void Run(TextReader input, TextWriter output)
    {
        bool redirected = !ReferenceEquals(input, Console.In) || Console.IsInputRedirected;
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            try
            {
                string line;
                while ((line = input.ReadLine()) != null) lines.Add(line);
            }
            catch (IOException) { }
            finally { lines.CompleteAdding(); }
        }) { IsBackground = true, Name = "typed commands" };
        reader.Start();
        var clock = Stopwatch.StartNew();
        long framesRun = 0;
        while (!Engine.quitRequested)
        {
            if (lines.TryTake(out var line))
            {
                if (!Execute(line, output)) break;
                output.Flush();
                clock.Restart();
                framesRun = 0;
                continue;
            }
            if (redirected && !lines.IsCompleted)
            {
                try
                {
                    if (lines.TryTake(out line, Timeout.Infinite))
                    {
                        if (!Execute(line, output)) break;
                        output.Flush();
                    }
                }
                catch (InvalidOperationException) { }
                clock.Restart();
                framesRun = 0;
                continue;
            }
            var due = TimeSpan.FromSeconds(framesRun * (double)FrameStep) - clock.Elapsed;
            if (due > TimeSpan.Zero)
            {
                if (lines.TryTake(out line, due))
                {
                    if (!Execute(line, output)) break;
                    output.Flush();
                    clock.Restart();
                    framesRun = 0;
                }
                continue;
            }
            Frame();
            framesRun++;
        }
        output.Flush();
    }

    // The active object of that name that is drawn last (popups and later scenes are on top); "NAME#N" points
    // at the Nth of them in the order `show` lists them, for the clones of a list (items of a menu).
    private static GameObject FindTarget(string name)
    {
        int hash = name.LastIndexOf('#'), n = 0, count = 0;
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
        GameObject found = null;
        foreach (var go in Engine.ActiveGameObjects()) if (go.name == name && (n <= 0 || ++count <= n)) found = go;
        return n > 0 && count < n ? null : found;
    }

    private static PointerEventData Pointer(GameObject go) => new PointerEventData(EventSystem.current)
    {
        button = PointerEventData.InputButton.Left,
        pointerId = -1,
        pointerCurrentRaycast = new RaycastResult { gameObject = go },
        pointerPressRaycast = new RaycastResult { gameObject = go },
        position = ScreenPosition(go),
        pressPosition = ScreenPosition(go),
    };

    private static Vector2 ScreenPosition(GameObject go)
    {
        var p = go.transform.position;
        return new Vector2(p.x, p.y);
    }

    // A pointer press and release on the object, as Unity's input module gives them: down to the first
    // handler up the hierarchy, up to the pressed object, click when that is the click handler.
    private static void Click(string name, TextWriter output)
    {
        var go = FindTarget(name);
        if (go == null)
        {
            output.WriteLine($"click: no active object named '{name}'");
            return;
        }
        if (ExecuteEvents.GetEventHandler<IPointerClickHandler>(go) == null && ExecuteEvents.GetEventHandler<IPointerDownHandler>(go) == null)
            output.WriteLine($"click: '{name}' takes no clicks");
        pendingInput.Add(() =>
        {
            if (!go) return;
            var data = Pointer(go);
            data.eligibleForClick = true;
            data.clickCount = 1;
            data.clickTime = Time.unscaledTime;
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerEnterHandler);
            data.pointerEnter = go;
            var pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed;
            data.rawPointerPress = go;
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (clickHandler != null && data.pointerPress == clickHandler && data.eligibleForClick)
                ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler);
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            if (go) ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerExitHandler);
        });
        Frame();
    }

    // A drag of (dx, dy) pixels starting on the object ("-" for none): the drag handlers up its hierarchy
    // get begin, drag and end within the first of two frames, and onDrag tells the touch stand-in.
    private static void Drag(string name, Vector2 delta, TextWriter output)
    {
        GameObject go = null;
        if (name != "-" && name.Length > 0)
        {
            go = FindTarget(name);
            if (go == null)
            {
                output.WriteLine($"drag: no active object named '{name}'");
                return;
            }
        }
        pendingInput.Add(() =>
        {
            Raise(onDrag, (go != null ? go.name : null, delta));
            if (go == null) return;
            var data = Pointer(go);
            var target = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (target == null) return;
            data.pointerDrag = target;
            data.useDragThreshold = true;
            ExecuteEvents.Execute(target, data, ExecuteEvents.initializePotentialDrag);
            data.dragging = true;
            ExecuteEvents.Execute(target, data, ExecuteEvents.beginDragHandler);
            data.position += delta;
            data.delta = delta;
            ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler);
            data.dragging = false;
            ExecuteEvents.Execute(target, data, ExecuteEvents.endDragHandler);
        });
        Frame();
        Frame(); // scripts that poll the touch state in Update see the drag in this second frame
    }

    private static void Raise(Action<string, Vector2> handlers, (string name, Vector2 delta) e)
    {
        if (handlers == null) return;
        foreach (Action<string, Vector2> h in handlers.GetInvocationList())
        {
            try { h(e.name, e.delta); }
            catch (Exception ex) { Engine.Report(ex, null); }
        }
    }

    // ---- show: the loaded scenes, then the visible texts and the things that take clicks ----

    private static object Member(object target, string name)
    {
        var t = target.GetType();
        var p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
        if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(target);
        return t.GetField(name, BindingFlags.Instance | BindingFlags.Public)?.GetValue(target);
    }

    private static bool IsA(object o, string typeName)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType) if (t.FullName == typeName) return true;
        return false;
    }

    // Hidden: under a CanvasGroup whose alpha is 0, or a disabled Canvas.
    private static bool Visible(GameObject go)
    {
        for (var t = go.transform; t != null; t = t.parent)
            foreach (var c in t.gameObject.GetComponents<Component>())
            {
                if (IsA(c, "UnityEngine.CanvasGroup") && c is Behaviour { enabled: true } && Member(c, "alpha") is float a && a <= 0f) return false;
                if (IsA(c, "UnityEngine.Canvas") && c is Behaviour { enabled: false }) return false;
            }
        return true;
    }

    private static bool Interactable(GameObject go, Component c)
    {
        if (Member(c, "interactable") is false) return false;
        for (var t = go.transform; t != null; t = t.parent)
            foreach (var g in t.gameObject.GetComponents<Component>())
                if (IsA(g, "UnityEngine.CanvasGroup") && g is Behaviour { enabled: true } && Member(g, "interactable") is false) return false;
        return true;
    }

    private static void Show(TextWriter output)
    {
        var active = SceneManager.GetActiveScene();
        var names = new List<string>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            var s = SceneManager.GetSceneAt(i);
            names.Add(s == active ? s.name + " (active)" : s.name);
        }
        output.WriteLine("scenes: " + string.Join(", ", names));
        foreach (var scene in Engine.loadedScenes.Append(Engine.dontDestroyScene))
        {
            var lines = new List<string>();
            foreach (var root in scene.roots.ToArray()) Describe(root, lines);
            if (lines.Count == 0) continue;
            output.WriteLine($"[{scene.name}]");
            foreach (var l in lines) output.WriteLine("  " + l);
        }
    }

    private static void Describe(GameObject go, List<string> lines)
    {
        if (!go.activeInHierarchy || !Visible(go)) return;
        foreach (var c in go.GetComponents<Component>())
        {
            if (c is Behaviour { enabled: false }) continue;
            if (IsA(c, "UnityEngine.UI.Text") && Member(c, "text") is string text && text.Length > 0)
                lines.Add($"text {go.name}: \"{text.Replace("\n", "\\n")}\"");
            else if (IsA(c, "UnityEngine.UI.Toggle"))
                lines.Add($"toggle {go.name}: {(Member(c, "isOn") is true ? "on" : "off")}{(Interactable(go, c) ? "" : " (not interactable)")}");
            else if (c is IPointerClickHandler)
                lines.Add($"button {go.name}{(Interactable(go, c) ? "" : " (not interactable)")}");
        }
        foreach (Transform child in go.transform) Describe(child.gameObject, lines);
    }
}
