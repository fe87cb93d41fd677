// Stand-in for Unity's UnityEngine.MonoBehaviour (the engine is not on this machine): the script life cycle
// (driven by UnityEngine.StandIn.Engine), coroutines and Invoke.
using System;
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    internal readonly Messages messages;
    internal bool awoken, enableCalled, started;

    public MonoBehaviour()
    {
        messages = Messages.For(GetType());
    }

    public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

    public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

    public Coroutine StartCoroutine(string methodName, object value)
    {
        var method = Messages.Find(GetType(), methodName, value == null ? 0 : 1) ?? Messages.Find(GetType(), methodName, 0);
        if (method == null)
        {
            Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
            return null;
        }
        var routine = method.Invoke(this, method.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
        return routine == null ? null : Coroutines.Start(this, routine, methodName);
    }

    public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.routine == routine);

    public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);

    public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);

    public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

    public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);

    public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);

    public void CancelInvoke() => Invokes.Cancel(this, null);

    public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);

    public bool IsInvoking() => Invokes.IsInvoking(this, null);

    public bool IsInvoking(string methodName) => Invokes.IsInvoking(this, methodName);
}
