// Stand-in for Unity's coroutine types (the engine is not on this machine): YieldInstruction, WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, WaitUntil, WaitWhile, CustomYieldInstruction,
// Coroutine and AsyncOperation. StandIn/Scheduler.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine;

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class WaitForEndOfFrame : YieldInstruction { }

public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() { }
}

public class WaitForSecondsRealtime : CustomYieldInstruction
{
    private double waitUntil = -1;
    public float waitTime { get; set; }

    public WaitForSecondsRealtime(float time) { waitTime = time; }

    public override bool keepWaiting
    {
        get
        {
            if (waitUntil < 0) waitUntil = Time.realtimeSinceStartupAsDouble + waitTime;
            if (Time.realtimeSinceStartupAsDouble < waitUntil) return true;
            waitUntil = -1;
            return false;
        }
    }
}

public sealed class WaitUntil : CustomYieldInstruction
{
    private readonly Func<bool> predicate;
    public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => !predicate();
}

public sealed class WaitWhile : CustomYieldInstruction
{
    private readonly Func<bool> predicate;
    public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => predicate();
}

public sealed class Coroutine : YieldInstruction
{
    internal enum Wait { NextFrame, Seconds, EndOfFrame, Custom, Routine, Operation }

    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string methodName;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal bool done;
    internal Wait wait;
    internal double until;
    internal int frame;
    internal object target;

    internal Coroutine() { }
}

// A job that ends later (a scene load, a web request). Other stand-ins finish it with Complete().
public class AsyncOperation : YieldInstruction
{
    private Action<AsyncOperation> onCompleted;

    public bool isDone { get; protected internal set; }
    public float progress { get; protected internal set; }
    public int priority { get; set; }
    /// <summary>
    /// Complete sets progress to 1 and isDone to true whatever this holds. In Unity, a scene load
    /// with this set false stops at progress 0.9 and stays unfinished until it is set true.
    /// </summary>
    public bool allowSceneActivation { get; set; } = true;

    public event Action<AsyncOperation> completed
    {
        add { if (isDone) value(this); else onCompleted += value; }
        remove { onCompleted -= value; }
    }

    protected internal void Complete()
    {
        if (isDone) return;
        progress = 1f;
        isDone = true;
        var handlers = onCompleted;
        onCompleted = null;
        handlers?.Invoke(this);
    }
}
