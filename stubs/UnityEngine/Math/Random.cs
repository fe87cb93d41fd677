// Stand-in for Unity's UnityEngine.Random (the engine is not on this machine): a seeded xorshift128
// generator, so that a run repeats exactly; InitState sets the seed as in Unity.
using System;

namespace UnityEngine;

public static class Random
{
    struct State
    {
        internal uint s0, s1, s2, s3;
    }

    static State s_State = Seeded(0);

    static Random() { UnityEngine.StandIn.Runtime.onReset += () => s_State = Seeded(0); }

    static State Seeded(int seed)
    {
        // Each word from the previous one, the way Mersenne Twister spreads a seed.
        var st = new State();
        unchecked
        {
            st.s0 = (uint)seed;
            st.s1 = 1812433253u * st.s0 + 1u;
            st.s2 = 1812433253u * st.s1 + 1u;
            st.s3 = 1812433253u * st.s2 + 1u;
        }
        return st;
    }

    public static void InitState(int seed) => s_State = Seeded(seed);

    [Obsolete("Use Random.InitState instead.")]
    public static int seed { get => (int)s_State.s0; set => InitState(value); }

    static uint NextUInt()
    {
        uint t = s_State.s0;
        t ^= t << 11;
        t ^= t >> 8;
        s_State.s0 = s_State.s1;
        s_State.s1 = s_State.s2;
        s_State.s2 = s_State.s3;
        s_State.s3 ^= (s_State.s3 >> 19) ^ t;
        return s_State.s3;
    }

    // 0..1, both ends included, as Unity's value.
    public static float value => (NextUInt() & 0x7FFFFFu) / (float)0x7FFFFF;

    // The float form includes max; the int form excludes it (and answers min when the two are equal).
    public static float Range(float min, float max) => min + (max - min) * value;
    public static int Range(int min, int max)
    {
        if (min == max) return min;
        if (min < max) return (int)(min + NextUInt() % (uint)((long)max - min));
        return (int)(min - NextUInt() % (uint)((long)min - max));
    }

    public static Vector3 onUnitSphere
    {
        get
        {
            float z = Range(-1f, 1f), angle = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
            return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
        }
    }
    public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
    public static Vector2 insideUnitCircle
    {
        get
        {
            float angle = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value);
            return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
        }
    }
}
