// Stand-in for Unity's UnityEngine.Events (the engine is not on this machine): UnityEvent with 0 to 4
// arguments, UnityAction, runtime listeners, and persistent listeners (the ones a scene or prefab wires;
// here a scene builder adds them with AddPersistentListener) which Instantiate remaps to the clone.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);
public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

// One persistent listener: a method of a target object, by name (with an optional fixed argument, as the
// inspector allows) or as a delegate bound to the target.
internal sealed class PersistentCall
{
    public Object target;
    public string methodName;
    public bool hasArgument;
    public object argument;
    public Delegate call;

    public PersistentCall CloneFor(Object newTarget)
    {
        var copy = (PersistentCall)MemberwiseClone();
        copy.target = newTarget;
        if (call != null && newTarget != null && call.Target is Object && !ReferenceEquals(newTarget, call.Target))
            copy.call = Delegate.CreateDelegate(call.GetType(), newTarget, call.Method);
        return copy;
    }
}

[Serializable]
public abstract class UnityEventBase
{
    internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
    private readonly List<Delegate> runtimeCalls = new List<Delegate>();

    public int GetPersistentEventCount() => persistentCalls.Count;
    public Object GetPersistentTarget(int index) => persistentCalls[index].target;
    public string GetPersistentMethodName(int index) => persistentCalls[index].methodName;

    // Stand-in extra, for scene builders: call target's method `methodName` when the event fires. The method
    // takes the event's arguments, or none.
    public void AddPersistentListener(Object target, string methodName) =>
        persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

    // Stand-in extra: as above, the method taking one fixed argument (int, float, string, bool or an Object).
    public void AddPersistentListener(Object target, string methodName, object argument) =>
        persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = true, argument = argument });

    // Stand-in extra: a persistent listener given as a delegate on a target object (call.Target).
    public void AddPersistentListener(Delegate call) =>
        persistentCalls.Add(new PersistentCall { target = call.Target as Object, methodName = call.Method.Name, call = call });

    public void RemoveAllListeners() => runtimeCalls.Clear();

    protected void AddCall(Delegate call)
    {
        if (call != null) runtimeCalls.Add(call);
    }

    protected void RemoveCall(Delegate call)
    {
        int i = runtimeCalls.IndexOf(call);
        if (i >= 0) runtimeCalls.RemoveAt(i);
    }

    protected abstract Type[] ArgumentTypes { get; }

    // Persistent listeners first, then runtime ones, as Unity does; a list copied first so that listeners
    // may add or remove listeners.
    protected void InvokeAll(object[] args)
    {
        foreach (var pc in persistentCalls.ToArray())
        {
            if (!Object.IsAlive(pc.target) && (pc.call == null || pc.call.Target is Object)) continue;
            if (pc.call != null) Run(pc.call, args);
            else InvokeByName(pc, args);
        }
        // A listener of a destroyed object is skipped, as Unity's invokable calls skip it.
        foreach (var call in runtimeCalls.ToArray())
            if (!(call.Target is Object target) || Object.IsAlive(target)) Run(call, args);
    }

    private static void Run(Delegate call, object[] args)
    {
        try { call.DynamicInvoke(args); }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    private void InvokeByName(PersistentCall pc, object[] args)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var type = pc.target.GetType();
        if (pc.hasArgument)
        {
            foreach (var m in type.GetMethods(flags))
            {
                var ps = m.GetParameters();
                if (m.Name == pc.methodName && ps.Length == 1 && (pc.argument == null || ps[0].ParameterType.IsInstanceOfType(pc.argument)))
                {
                    m.Invoke(pc.target, BindingFlags.DoNotWrapExceptions, null, new[] { pc.argument }, null);
                    return;
                }
            }
        }
        else
        {
            var method = type.GetMethod(pc.methodName, flags, null, ArgumentTypes, null);
            if (method != null)
            {
                method.Invoke(pc.target, BindingFlags.DoNotWrapExceptions, null, args, null);
                return;
            }
            method = type.GetMethod(pc.methodName, flags, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(pc.target, BindingFlags.DoNotWrapExceptions, null, null, null);
                return;
            }
            var property = type.GetProperty(pc.methodName, flags);
            if (property != null && property.CanWrite && args.Length == 1)
            {
                property.SetValue(pc.target, args[0]);
                return;
            }
        }
        Debug.LogError($"Persistent listener: no method {type.Name}.{pc.methodName} to call.");
    }
}

[Serializable]
public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) => AddCall(call);
    public void RemoveListener(UnityAction call) => RemoveCall(call);
    public void AddPersistentListener(UnityAction call) => AddPersistentListener((Delegate)call);
    public void Invoke() => InvokeAll(Array.Empty<object>());
    protected override Type[] ArgumentTypes => Type.EmptyTypes;
}

[Serializable]
public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call) => AddCall(call);
    public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
    public void AddPersistentListener(UnityAction<T0> call) => AddPersistentListener((Delegate)call);
    public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    protected override Type[] ArgumentTypes => new[] { typeof(T0) };
}

[Serializable]
public class UnityEvent<T0, T1> : UnityEventBase
{
    public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
    public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
    public void AddPersistentListener(UnityAction<T0, T1> call) => AddPersistentListener((Delegate)call);
    public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 });
    protected override Type[] ArgumentTypes => new[] { typeof(T0), typeof(T1) };
}

[Serializable]
public class UnityEvent<T0, T1, T2> : UnityEventBase
{
    public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
    public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
    public void AddPersistentListener(UnityAction<T0, T1, T2> call) => AddPersistentListener((Delegate)call);
    public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(new object[] { arg0, arg1, arg2 });
    protected override Type[] ArgumentTypes => new[] { typeof(T0), typeof(T1), typeof(T2) };
}

[Serializable]
public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
{
    public void AddListener(UnityAction<T0, T1, T2, T3> call) => AddCall(call);
    public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => RemoveCall(call);
    public void AddPersistentListener(UnityAction<T0, T1, T2, T3> call) => AddPersistentListener((Delegate)call);
    public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) => InvokeAll(new object[] { arg0, arg1, arg2, arg3 });
    protected override Type[] ArgumentTypes => new[] { typeof(T0), typeof(T1), typeof(T2), typeof(T3) };
}
