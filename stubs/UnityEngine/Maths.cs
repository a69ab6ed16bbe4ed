// Stand-in for the game engine (UnityEngine), not the engine: the maths types the scripts use,
// written from their calls. See the README.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Epsilon = float.Epsilon;
        public const float Rad2Deg = 57.29578f;

        public static float Abs(float f) { return Math.Abs(f); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
        }
    }

    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public float sqrMagnitude { get { return x * x + y * y; } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }

        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    }

    [Serializable]
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    [Serializable]
    public struct Quaternion
    {
        private const float Deg2Rad = (float)(Math.PI / 180.0);

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// <summary>
        /// Degrees, applied z, then x, then y.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return Axis(0f, 1f, 0f, y) * Axis(1f, 0f, 0f, x) * Axis(0f, 0f, 1f, z);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        private static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            var half = degrees * Deg2Rad * 0.5f;
            var s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        /// <summary>
        /// Up is world up; a zero direction is logged and gives identity.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward.sqrMagnitude < 1E-12f)
            {
                Debug.Log("Look rotation viewing vector is zero");
                return identity;
            }
            var flat = (float)Math.Sqrt(forward.x * forward.x + forward.z * forward.z);
            return Euler(-(float)Math.Atan2(forward.y, flat) / Deg2Rad, (float)Math.Atan2(forward.x, forward.z) / Deg2Rad, 0f);
        }

        public Vector3 eulerAngles
        {
            get
            {
                var m02 = 2f * (x * z + w * y);
                var m22 = 1f - 2f * (x * x + y * y);
                var m12 = 2f * (y * z - w * x);
                var m10 = 2f * (x * y + w * z);
                var m11 = 1f - 2f * (x * x + z * z);
                return new Vector3(
                    Wrap((float)Math.Asin(Mathf.Clamp(-m12, -1f, 1f)) / Deg2Rad),
                    Wrap((float)Math.Atan2(m02, m22) / Deg2Rad),
                    Wrap((float)Math.Atan2(m10, m11) / Deg2Rad));
            }
        }

        private static float Wrap(float degrees)
        {
            degrees %= 360f;
            return degrees < 0f ? degrees + 360f : degrees;
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var p = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
            return new Vector3(p.x, p.y, p.z);
        }
    }

    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1f, 1f, 1f); } }
    }
}
