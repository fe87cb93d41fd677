// Stand-in for Unity's UnityEngine.Screen and UnityEngine.Input (the engine is not on this machine): a phone
// screen of fixed size held in landscape; keys come from the typed command `key` (down for one frame).
using System.Collections.Generic;

namespace UnityEngine;

public class Screen
{
    public static int width => 1920;
    public static int height => 1080;
    public static float dpi => 320f;
}

public enum KeyCode
{
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
    UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319
}

public class Input
{
    private static readonly HashSet<KeyCode> next = new HashSet<KeyCode>();
    private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

    // The typed command `key`: the key goes down in the next frame and up after it.
    internal static void Press(KeyCode key) => next.Add(key);

    internal static void BeginFrame()
    {
        down.Clear();
        down.UnionWith(next);
        next.Clear();
    }

    internal static void EndFrame() => down.Clear();

    internal static void ResetAll()
    {
        next.Clear();
        down.Clear();
    }

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetKey(KeyCode key) => down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => false;
}
