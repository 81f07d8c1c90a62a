// Stand-in for the Unity engine's math types (UnityEngine): Vector3, Quaternion, Color, Mathf.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static readonly Vector3 zero = new Vector3(0, 0, 0), up = new Vector3(0, 1, 0), down = new Vector3(0, -1, 0), forward = new Vector3(0, 0, 1);
        /// <summary>
        /// Any index other than 0 or 1 gives z here; Unity throws IndexOutOfRangeException outside
        /// 0..2.
        /// </summary>
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude < 1e-5f ? zero : this / magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    // Rotations as Unity composes them: Euler applies z, then x, then y (degrees).
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);
        const float Rad = (float)(Math.PI / 180);

        static Quaternion Axis(Vector3 axis, float degrees)
        {
            float s = (float)Math.Sin(degrees * Rad / 2);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(degrees * Rad / 2));
        }

        public static Quaternion Euler(float x, float y, float z) => Axis(Vector3.up, y) * Axis(new Vector3(1, 0, 0), x) * Axis(Vector3.forward, z);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

        public Vector3 eulerAngles
        {
            get
            {
                float m02 = 2 * (x * z + w * y), m12 = 2 * (y * z - w * x), m22 = 1 - 2 * (x * x + y * y);
                float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
                return new Vector3(Wrap(Math.Asin(Math.Clamp(-m12, -1, 1))), Wrap(Math.Atan2(m02, m22)), Wrap(Math.Atan2(m10, m11)));
            }
        }

        static float Wrap(double radians) => (float)((radians / Rad + 360) % 360);

        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = forward.normalized;
            return Euler((float)(-Math.Asin(f.y) / Rad), (float)(Math.Atan2(f.x, f.z) / Rad), 0);
        }

        internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        /// <summary>
        /// t is not clamped here, while Unity clamps t to 0..1 before interpolating.
        /// </summary>
        internal static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
            var q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        /// <summary>
        /// t is not clamped here, unlike Unity's Color.Lerp, which clamps t to 0..1.
        /// </summary>
        public static Color Lerp(Color p, Color q, float t) => new Color(p.r + (q.r - p.r) * t, p.g + (q.g - p.g) * t, p.b + (q.b - p.b) * t, p.a + (q.a - p.a) * t);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static float InverseLerp(float a, float b, float value) => a == b ? 0 : Clamp((value - a) / (b - a), 0, 1);
    }
}
