// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe (the engine is not on this machine):
// Evaluate is Hermite interpolation between the keys by their tangents, clamped outside them.
using System;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Unity's Keyframe also carries inWeight, outWeight and weightedMode; here a key holds only time,
/// value and the two tangents.
/// </summary>
[Serializable]
public struct Keyframe
{
    public float time;
    public float value;
    public float inTangent;
    public float outTangent;

    public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
    public Keyframe(float time, float value, float inTangent, float outTangent)
    {
        this.time = time;
        this.value = value;
        this.inTangent = inTangent;
        this.outTangent = outTangent;
    }
}

/// <summary>
/// Unity's curve also has preWrapMode, postWrapMode, AddKey and MoveKey, and it can use weighted
/// tangents; here Evaluate always clamps beyond the end keys and uses plain Hermite tangents.
/// </summary>
[Serializable]
public class AnimationCurve
{
    [SerializeField] List<Keyframe> m_Keys = new List<Keyframe>();

    public AnimationCurve() { }
    public AnimationCurve(params Keyframe[] keys)
    {
        m_Keys.AddRange(keys);
        Sort();
    }

    public Keyframe[] keys
    {
        get => m_Keys.ToArray();
        set { m_Keys = new List<Keyframe>(value); Sort(); }
    }
    public int length => m_Keys.Count;
    public Keyframe this[int index] => m_Keys[index];

    void Sort() => m_Keys.Sort((a, b) => a.time.CompareTo(b.time));

    public float Evaluate(float time)
    {
        int n = m_Keys.Count;
        if (n == 0) return 0f;
        if (time <= m_Keys[0].time) return m_Keys[0].value;
        if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
        int i = 0;
        while (m_Keys[i + 1].time < time) i++;
        Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
        float dt = k1.time - k0.time;
        if (dt <= 0f) return k1.value;
        if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
        float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
        float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
        return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0
            + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
    }

    public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
    {
        if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
        float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
        return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
    }
}
