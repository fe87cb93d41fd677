// Stand-in for Unity's UnityEngine.Quaternion (the engine is not on this machine).
// Unity's conventions: Euler(x, y, z) turns about z, then x, then y (q = qy * qx * qz); angles in degrees.
using System;

namespace UnityEngine;

/// <summary>
/// Unity's Quaternion also has ToAngleAxis, SetLookRotation, SetFromToRotation, Set and an index
/// operator; this stub has none of them.
/// </summary>
[Serializable]
public struct Quaternion : IEquatable<Quaternion>
{
    public const float kEpsilon = 1E-06f;
    public float x;
    public float y;
    public float z;
    public float w;

    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

    public static Quaternion Euler(float x, float y, float z)
    {
        Quaternion qx = AngleAxisRad(x * Mathf.Deg2Rad, 1, 0, 0);
        Quaternion qy = AngleAxisRad(y * Mathf.Deg2Rad, 0, 1, 0);
        Quaternion qz = AngleAxisRad(z * Mathf.Deg2Rad, 0, 0, 1);
        return qy * qx * qz;
    }
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

    public Vector3 eulerAngles
    {
        get
        {
            // Rotation matrix entries of R = Ry * Rx * Rz, then the ZXY angles back out of it.
            float m12 = 2f * (y * z - w * x);
            float sx = Mathf.Clamp(-m12, -1f, 1f);
            float ax = Mathf.Asin(sx), ay, az;
            if (Mathf.Abs(sx) < 0.9999999f)
            {
                float m02 = 2f * (x * z + w * y), m22 = 1f - 2f * (x * x + y * y);
                float m10 = 2f * (x * y + w * z), m11 = 1f - 2f * (x * x + z * z);
                ay = Mathf.Atan2(m02, m22);
                az = Mathf.Atan2(m10, m11);
            }
            else
            {
                float m20 = 2f * (x * z - w * y), m00 = 1f - 2f * (y * y + z * z);
                ay = Mathf.Atan2(-m20, m00);
                az = 0f;
            }
            return new Vector3(Wrap(ax * Mathf.Rad2Deg), Wrap(ay * Mathf.Rad2Deg), Wrap(az * Mathf.Rad2Deg));
        }
        set => this = Euler(value);
    }

    static float Wrap(float degrees)
    {
        float r = Mathf.Repeat(degrees, 360f);
        return r >= 360f ? 0f : r;
    }

    static Quaternion AngleAxisRad(float radians, float ax, float ay, float az)
    {
        float s = Mathf.Sin(radians * 0.5f);
        return new Quaternion(ax * s, ay * s, az * s, Mathf.Cos(radians * 0.5f));
    }

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        if (axis.sqrMagnitude < Vector3.kEpsilon * Vector3.kEpsilon) return identity;
        Vector3 n = axis.normalized;
        return AngleAxisRad(angle * Mathf.Deg2Rad, n.x, n.y, n.z);
    }

    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        // For a zero forward vector, Unity logs a "Look rotation viewing vector is zero" message
        // and then returns identity; this stub returns identity without logging.
        if (forward.sqrMagnitude < Vector3.kEpsilon * Vector3.kEpsilon) return identity;
        Vector3 zAxis = forward.normalized;
        Vector3 xAxis = Vector3.Cross(upwards, zAxis);
        if (xAxis.sqrMagnitude < Vector3.kEpsilon * Vector3.kEpsilon)
        {
            // Up is parallel to forward: turn from z onto forward by the shortest arc.
            return FromToRotation(Vector3.forward, zAxis);
        }
        xAxis.Normalize();
        Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
        return FromBasis(xAxis, yAxis, zAxis);
    }

    // The rotation whose matrix has the columns a, b, c.
    internal static Quaternion FromBasis(Vector3 a, Vector3 b, Vector3 c)
    {
        float m00 = a.x, m10 = a.y, m20 = a.z, m01 = b.x, m11 = b.y, m21 = b.z, m02 = c.x, m12 = c.y, m22 = c.z;
        float trace = m00 + m11 + m22;
        Quaternion q;
        if (trace > 0f)
        {
            float s = Mathf.Sqrt(trace + 1f) * 2f;
            q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
        }
        else if (m00 > m11 && m00 > m22)
        {
            float s = Mathf.Sqrt(1f + m00 - m11 - m22) * 2f;
            q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
        }
        else if (m11 > m22)
        {
            float s = Mathf.Sqrt(1f + m11 - m00 - m22) * 2f;
            q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
        }
        else
        {
            float s = Mathf.Sqrt(1f + m22 - m00 - m11) * 2f;
            q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
        }
        return Normalize(q);
    }

    public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
    {
        Vector3 a = fromDirection.normalized, b = toDirection.normalized;
        float d = Vector3.Dot(a, b);
        if (d >= 1f - kEpsilon) return identity;
        if (d <= -1f + kEpsilon)
        {
            Vector3 axis = Vector3.Cross(Vector3.right, a);
            if (axis.sqrMagnitude < kEpsilon) axis = Vector3.Cross(Vector3.up, a);
            return AngleAxis(180f, axis);
        }
        Vector3 c = Vector3.Cross(a, b);
        return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
    }

    public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

    public static float Angle(Quaternion a, Quaternion b)
    {
        float dot = Mathf.Min(Mathf.Abs(Dot(a, b)), 1f);
        return dot > 1f - kEpsilon ? 0f : Mathf.Acos(dot) * 2f * Mathf.Rad2Deg;
    }

    public static Quaternion Inverse(Quaternion rotation)
    {
        float n = Dot(rotation, rotation);
        if (n < kEpsilon) return identity;
        return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
    }

    public static Quaternion Normalize(Quaternion q)
    {
        float m = Mathf.Sqrt(Dot(q, q));
        return m < Mathf.Epsilon ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
    }
    public void Normalize() => this = Normalize(this);
    public Quaternion normalized => Normalize(this);

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
    {
        if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
        return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
    }
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
    {
        a = Normalize(a);
        b = Normalize(b);
        float cos = Dot(a, b);
        if (cos < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); cos = -cos; }
        if (cos > 0.9995f) return LerpUnclamped(a, b, t);
        float theta = Mathf.Acos(cos);
        float sin = Mathf.Sin(theta);
        float wa = Mathf.Sin((1f - t) * theta) / sin, wb = Mathf.Sin(t * theta) / sin;
        return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
    }
    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
    {
        float angle = Angle(from, to);
        if (angle == 0f) return to;
        return SlerpUnclamped(from, to, Mathf.Min(1f, maxDegreesDelta / angle));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        // v + 2w(u x v) + 2u x (u x v), u the vector part.
        float tx = 2f * (q.y * v.z - q.z * v.y), ty = 2f * (q.z * v.x - q.x * v.z), tz = 2f * (q.x * v.y - q.y * v.x);
        return new Vector3(
            v.x + q.w * tx + (q.y * tz - q.z * ty),
            v.y + q.w * ty + (q.z * tx - q.x * tz),
            v.z + q.w * tz + (q.x * ty - q.y * tx));
    }

    public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 1f - kEpsilon;
    public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

    public bool Equals(Quaternion other) => x == other.x && y == other.y && z == other.z && w == other.w;
    public override bool Equals(object other) => other is Quaternion q && Equals(q);
    public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
    public override string ToString() => $"({x:F5}, {y:F5}, {z:F5}, {w:F5})";
}
