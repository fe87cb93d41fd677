// Stand-in for Unity's coroutine scheduler and MonoBehaviour.Invoke (the engine is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.StandIn;

// Runs coroutines the way Unity does: the first step at once, later steps after Update (or at the
// end of the frame for WaitForEndOfFrame); a yielded IEnumerator runs nested.
internal static class Coroutines
{
    private static readonly List<Coroutine> running = new List<Coroutine>();

    internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
    {
        if (routine == null) throw new NullReferenceException("routine is null");
        if (!owner || !owner.gameObject.activeInHierarchy)
        {
            Debug.LogError($"Coroutine couldn't be started because the the game object '{owner?.name}' is inactive!");
            return null;
        }
        var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
        co.stack.Push(routine);
        running.Add(co);
        Step(co);
        return co;
    }

    internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
    {
        foreach (var co in running)
            if (co.owner == (object)owner && !co.done && match(co)) co.done = true;
    }

    internal static void StopAll(MonoBehaviour owner) => Stop(owner, c => true);

    internal static void Clear()
    {
        foreach (var co in running) co.done = true;
        running.Clear();
    }

    internal static void RunPhase(bool endOfFrame)
    {
        foreach (var co in running.ToArray())
        {
            if (co.done) continue;
            // This loop ends a coroutine when its owner is destroyed, but not when the owner's
            // GameObject is inactive. Unity stops a behaviour's coroutines when its GameObject is
            // deactivated.
            if (!co.owner) { co.done = true; continue; }
            if (Ready(co, endOfFrame)) Step(co);
        }
        running.RemoveAll(c => c.done);
    }

    private static bool Ready(Coroutine co, bool endOfFrame)
    {
        if (endOfFrame) return co.wait == Coroutine.Wait.EndOfFrame;
        if (co.wait == Coroutine.Wait.EndOfFrame || co.frame >= Time.frameCount) return false;
        return co.wait switch
        {
            Coroutine.Wait.Seconds => Time.timeAsDouble >= co.until,
            Coroutine.Wait.Custom => !((CustomYieldInstruction)co.target).keepWaiting,
            Coroutine.Wait.Routine => ((Coroutine)co.target).done,
            Coroutine.Wait.Operation => ((AsyncOperation)co.target).isDone,
            _ => true,
        };
    }

    private static void Step(Coroutine co)
    {
        while (!co.done)
        {
            var top = co.stack.Peek();
            bool moved;
            try { moved = top.MoveNext(); }
            catch (Exception e)
            {
                co.done = true;
                Engine.Report(e, co.owner);
                return;
            }
            if (co.done) return;
            if (!moved)
            {
                co.stack.Pop();
                if (co.stack.Count == 0) { co.done = true; return; }
                continue;
            }
            var yielded = top.Current;
            co.frame = Time.frameCount;
            co.target = yielded;
            switch (yielded)
            {
                case WaitForSeconds w:
                    co.wait = Coroutine.Wait.Seconds;
                    co.until = Time.timeAsDouble + w.seconds;
                    return;
                case WaitForEndOfFrame:
                    co.wait = Coroutine.Wait.EndOfFrame;
                    return;
                case CustomYieldInstruction custom:
                    if (!custom.keepWaiting) continue;
                    co.wait = Coroutine.Wait.Custom;
                    return;
                case IEnumerator nested:
                    co.stack.Push(nested);
                    continue;
                case Coroutine other:
                    if (other.done) continue;
                    co.wait = Coroutine.Wait.Routine;
                    return;
                case AsyncOperation operation:
                    if (operation.isDone) continue;
                    co.wait = Coroutine.Wait.Operation;
                    return;
                default:
                    co.wait = Coroutine.Wait.NextFrame;
                    return;
            }
        }
    }
}

// MonoBehaviour.Invoke and InvokeRepeating, on game time.
internal static class Invokes
{
    private sealed class Entry
    {
        public MonoBehaviour owner;
        public string methodName;
        public double due;
        public float rate;
        public bool cancelled;
    }

    private static readonly List<Entry> entries = new List<Entry>();

    internal static void Add(MonoBehaviour owner, string methodName, float time, float rate) =>
        entries.Add(new Entry { owner = owner, methodName = methodName, due = Time.timeAsDouble + time, rate = rate });

    internal static void Cancel(MonoBehaviour owner, string methodName)
    {
        foreach (var e in entries)
            if (e.owner == (object)owner && (methodName == null || e.methodName == methodName)) e.cancelled = true;
    }

    internal static bool IsInvoking(MonoBehaviour owner, string methodName) =>
        entries.Exists(e => !e.cancelled && e.owner == (object)owner && (methodName == null || e.methodName == methodName));

    internal static void Clear() => entries.Clear();

    internal static void Run()
    {
        foreach (var e in entries.ToArray())
        {
            if (e.cancelled) continue;
            if (!e.owner) { e.cancelled = true; continue; }
            if (Time.timeAsDouble < e.due) continue;
            if (e.rate > 0f) e.due += e.rate; else e.cancelled = true;
            var method = Messages.Find(e.owner.GetType(), e.methodName, 0);
            if (method == null) Debug.LogError($"Trying to Invoke method: {e.owner.GetType().Name}.{e.methodName} couldn't be called.");
            else Engine.Call(e.owner, method);
        }
        entries.RemoveAll(e => e.cancelled);
    }
}
