// Stand-in for Unity's UnityEngine.Debug, LogType, Gizmos and MissingReferenceException (the engine is not on
// this machine): logs go to the console (errors and exceptions to standard error); drawing does nothing.
using System;

namespace UnityEngine;

public class MissingReferenceException : Exception
{
    public MissingReferenceException() { }
    public MissingReferenceException(string message) : base(message) { }
}

public class Debug
{
    private static void Write(string prefix, object message, bool error)
    {
        var text = prefix + (message?.ToString() ?? "Null");
        if (error) Console.Error.WriteLine(text);
        else Console.Out.WriteLine(text);
    }

    public static void Log(object message) => Write("", message, false);
    /// <summary>
    /// The context object is ignored in this stub, as in every overload that takes one, unlike
    /// Unity, where it links the console entry to that object.
    /// </summary>
    public static void Log(object message, Object context) => Write("", message, false);
    public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args), false);
    public static void LogFormat(Object context, string format, params object[] args) => Write("", string.Format(format, args), false);
    public static void LogWarning(object message) => Write("Warning: ", message, false);
    public static void LogWarning(object message, Object context) => Write("Warning: ", message, false);
    public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args), false);
    public static void LogWarningFormat(Object context, string format, params object[] args) => Write("Warning: ", string.Format(format, args), false);
    public static void LogError(object message) => Write("Error: ", message, true);
    public static void LogError(object message, Object context) => Write("Error: ", message, true);
    public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args), true);
    public static void LogErrorFormat(Object context, string format, params object[] args) => Write("Error: ", string.Format(format, args), true);
    public static void LogException(Exception exception) => Write("Exception: ", exception, true);
    public static void LogException(Exception exception, Object context) => Write("Exception: ", exception, true);
}

// Editor drawing: no effect here.
public class Gizmos
{
    public static Color color { get; set; } = Color.white;
    public static void DrawLine(Vector3 from, Vector3 to) { }
    public static void DrawRay(Vector3 from, Vector3 direction) { }
    public static void DrawSphere(Vector3 center, float radius) { }
    public static void DrawWireSphere(Vector3 center, float radius) { }
    public static void DrawWireCube(Vector3 center, Vector3 size) { }
}
