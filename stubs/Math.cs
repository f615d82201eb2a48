// Engine stand-in: the vector, rotation, colour and random types that the game's scripts use (2D game:
// rotations are about z).
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 up => new Vector2(0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public float sqrMagnitude => x * x + y * y + z * z;
        public void Normalize()
        {
            float m = magnitude;
            if (m > 1e-5f) { x /= m; y /= m; z /= m; } else { x = y = z = 0; }
        }
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            if (m <= maxDelta || m == 0) return target;
            return current + d * (maxDelta / m);
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    /// <summary>A rotation; the game only turns about z, so it is kept as that angle in degrees.</summary>
    public struct Quaternion
    {
        internal float z;
        /// <summary>
        /// Any default Quaternion, new Quaternion() included, is the no-turn rotation here, whereas
        /// in Unity the default value is all zeros and not the identity.
        /// </summary>
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = Normal(z) };
        public Vector3 eulerAngles => new Vector3(0, 0, z);
        internal static float Normal(float a)
        {
            a %= 360f;
            return a < 0 ? a + 360f : a;
        }
        public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(0, 0, a.z + b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            double r = q.z * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);
        public const float Rad2Deg = (float)(180 / Math.PI);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Abs(float f) => Math.Abs(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        internal static System.Random rng = new System.Random();
        /// <summary>Integer range: max exclusive (min exclusive when max is the smaller).</summary>
        public static int Range(int min, int max) => max == min ? min : max > min ? rng.Next(min, max) : rng.Next(max + 1, min + 1);
        /// <summary>Float range: max inclusive.</summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }
}
