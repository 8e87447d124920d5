// Stand-in for Unity's maths types.
using System;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static readonly Vector3 one = new Vector3(1, 1, 1);
    public static readonly Vector3 up = new Vector3(0, 1, 0);
    public static readonly Vector3 forward = new Vector3(0, 0, 1);
    public float magnitude
    {
        get { return ((N.Vector3)this).Length(); }
    }

    public static float Distance(Vector3 a, Vector3 b)
    {
        return (a - b).magnitude;
    }

    public static float Angle(Vector3 from, Vector3 to)
    {
        var cos = N.Vector3.Dot(N.Vector3.Normalize(from), N.Vector3.Normalize(to));
        return (float)(Math.Acos(Math.Clamp(cos, -1, 1)) * 180 / Math.PI);
    }

    public static implicit operator N.Vector3(Vector3 v)
    {
        return new N.Vector3(v.x, v.y, v.z);
    }

    public static implicit operator Vector3(N.Vector3 v)
    {
        return new Vector3(v.X, v.Y, v.Z);
    }

    public static Vector3 operator +(Vector3 a, Vector3 b)
    {
        return N.Vector3.Add(a, b);
    }

    public static Vector3 operator -(Vector3 a, Vector3 b)
    {
        return N.Vector3.Subtract(a, b);
    }

    public static Vector3 operator *(Vector3 a, float d)
    {
        return (N.Vector3)a * d;
    }

    public static Vector3 operator *(float d, Vector3 a)
    {
        return (N.Vector3)a * d;
    }
}

public struct Vector2
{
    public float x;
    public float y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
}

public struct Quaternion
{
    private N.Quaternion _q;

    private Quaternion(N.Quaternion q)
    {
        _q = q;
    }

    public static readonly Quaternion identity = new Quaternion(N.Quaternion.Identity);

    public static Quaternion Euler(float x, float y, float z)
    {
        return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
    }

    public Vector3 eulerAngles
    {
        get
        {
            var q = _q;
            var x = Math.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1));
            var y = Math.Atan2(2 * (q.W * q.Y + q.X * q.Z), 1 - 2 * (q.X * q.X + q.Y * q.Y));
            var z = Math.Atan2(2 * (q.W * q.Z + q.X * q.Y), 1 - 2 * (q.X * q.X + q.Z * q.Z));
            return new Vector3(Degrees(x), Degrees(y), Degrees(z));
        }
    }

    public static Quaternion Inverse(Quaternion rotation)
    {
        return new Quaternion(N.Quaternion.Inverse(rotation._q));
    }

    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        // A zero forward vector gives NaN here, while Unity logs a message and returns identity.
        var z = N.Vector3.Normalize(forward);
        var x = N.Vector3.Normalize(N.Vector3.Cross(upwards, z));
        var y = N.Vector3.Cross(z, x);
        return new Quaternion(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b)
    {
        return new Quaternion(a._q * b._q);
    }

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
        return N.Vector3.Transform(point, rotation._q);
    }

    private static float Degrees(double radians)
    {
        return (float)((radians * 180 / Math.PI + 360) % 360);
    }
}

public static class Mathf
{
    public const float Deg2Rad = (float)(Math.PI / 180);

    public static float Clamp(float value, float min, float max)
    {
        return Math.Clamp(value, min, max);
    }

    public static int Clamp(int value, int min, int max)
    {
        return Math.Clamp(value, min, max);
    }

    public static float Max(float a, float b)
    {
        return Math.Max(a, b);
    }

    public static int RoundToInt(float f)
    {
        return (int)Math.Round(f);
    }

    public static float MoveTowards(float current, float target, float maxDelta)
    {
        return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    }
}

public static class Random
{
    private static readonly System.Random _random = new System.Random();

    public static float value
    {
        // NextSingle never returns 1, while Unity's Random.value can.
        get { return _random.NextSingle(); }
    }

    public static Vector3 insideUnitSphere
    {
        get
        {
            var point = new Vector3(value * 2 - 1, value * 2 - 1, value * 2 - 1);
            return point.magnitude <= 1 ? point : insideUnitSphere;
        }
    }
}

public class AnimationCurve
{
    private float[] _keys;

    public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
    {
        return new AnimationCurve { _keys = new[] { timeStart, valueStart, timeEnd, valueEnd } };
    }

    public float Evaluate(float time)
    {
        var t = Math.Clamp((time - _keys[0]) / (_keys[2] - _keys[0]), 0, 1);
        return _keys[1] + (_keys[3] - _keys[1]) * t * t * (3 - 2 * t);
    }
}

/// <summary>
/// Has no alpha field, unlike Unity's Color.
/// </summary>
public struct Color
{
    public float r;
    public float g;
    public float b;
}

public struct Rect
{
    public float x;
    public float y;
    public float width;
    public float height;

    public Rect(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }
}
