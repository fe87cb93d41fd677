// Stand-in for Unity's UnityEngine.Time (the engine is not on this machine): the clock advances by a fixed
// frame step (UnityEngine.StandIn.Runtime.FrameStep) each frame, so runs repeat exactly.
namespace UnityEngine;

public class Time
{
    internal static double timeD, unscaledTimeD, fixedTimeD;
    internal static float frameDelta, frameUnscaledDelta;
    internal static bool inFixedUpdate;
    private static float scale = 1f;

    public static float deltaTime => inFixedUpdate ? fixedDeltaTime : frameDelta;
    public static float unscaledDeltaTime => inFixedUpdate ? fixedUnscaledDeltaTime : frameUnscaledDelta;
    public static float time => (float)timeAsDouble;
    public static double timeAsDouble => inFixedUpdate ? fixedTimeD : timeD;
    public static float unscaledTime => (float)unscaledTimeD;
    public static double unscaledTimeAsDouble => unscaledTimeD;
    public static float fixedTime => (float)fixedTimeD;
    public static double fixedTimeAsDouble => fixedTimeD;
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float fixedUnscaledDeltaTime => scale > 0f ? fixedDeltaTime / scale : fixedDeltaTime;
    // Unscaled frame time, not the wall clock, so that runs repeat.
    public static float realtimeSinceStartup => (float)unscaledTimeD;
    public static double realtimeSinceStartupAsDouble => unscaledTimeD;
    public static int frameCount { get; internal set; }

    public static float timeScale
    {
        get => scale;
        set
        {
            if (value < 0f) { Debug.LogError("Time.timeScale can't be negative"); return; }
            scale = value;
        }
    }

    internal static void ResetClock()
    {
        timeD = unscaledTimeD = fixedTimeD = 0;
        frameDelta = frameUnscaledDelta = 0f;
        inFixedUpdate = false;
        scale = 1f;
        fixedDeltaTime = 0.02f;
        frameCount = 0;
    }
}
