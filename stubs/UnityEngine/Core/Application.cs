// Stand-in for Unity's UnityEngine.Application (the engine is not on this machine): the device is an Android
// phone with a reachable network, or the platform that the environment variable GAME_PLATFORM names (a
// RuntimePlatform name, e.g. LinuxEditor; isEditor for the *Editor ones); persistentDataPath comes from the
// environment variable GAME_DATA_DIR (default: a folder under the user's home); OpenURL prints the URL; Quit
// ends the stand-in's run loop.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine;

public enum RuntimePlatform
{
    OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
    LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
}

public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

public class Application
{
    public static string persistentDataPath
    {
        get
        {
            var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "tower-defence-game");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    public static RuntimePlatform platform =>
        Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), true, out RuntimePlatform p) ? p : RuntimePlatform.Android;
    public static bool isEditor => platform.ToString().EndsWith("Editor");
    public static bool isPlaying => true;
    public static string version => "1.0";
    public static string bundleIdentifier => "com.lorvator.sourtowers";
    public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
    public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

    // Unity quits after the frame: OnApplicationQuit reaches the scripts, then the run loop ends.
    public static void Quit()
    {
        if (Engine.quitRequested) return;
        Engine.quitRequested = true;
        Engine.Broadcast("OnApplicationQuit", null);
    }
}
