// Stand-in for the Unity engine: its value types (vectors, quaternions, colours, rays) and Random, written from
// how src/ calls them. Not Unity's code.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator *(float d, Vector2 a) { return a * d; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    /// <summary>
    /// No == operator is declared, so equality is the struct's exact field-by-field Equals; Unity's
    /// Vector3 == treats vectors within a tiny distance of each other as equal.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        /// <summary>Length 1 in the same direction; a zero vector stays zero.</summary>
        public Vector3 normalized
        {
            get
            {
                float length = magnitude;
                return length > 1e-5f ? this * (1 / length) : zero;
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }

        public override string ToString()
        {
            return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    /// <summary>
    /// A rotation; Euler angles in degrees apply z, then x, then y, and positive x tilts forward down.
    /// </summary>
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        /// <summary>
        /// This property has only a setter: unlike Unity, a rotation's Euler angles cannot be read
        /// back.
        /// </summary>
        public Vector3 eulerAngles
        {
            set { this = Euler(value.x, value.y, value.z); }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return axis(new Vector3(0, 1, 0), y) * axis(new Vector3(1, 0, 0), x) * axis(new Vector3(0, 0, 1), z);
        }

        private static Quaternion axis(Vector3 axis, float degrees)
        {
            double half = degrees * Math.PI / 360;
            Vector3 v = axis * (float)Math.Sin(half);
            return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
        }

        /// <summary>Faces along forward with no roll; a zero vector gives identity.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            if (f.magnitude == 0)
                return identity;
            double toDegrees = 180 / Math.PI;
            return Euler((float)(-Math.Asin(f.y) * toDegrees), (float)(Math.Atan2(f.x, f.z) * toDegrees), 0);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            double angle = Math.Acos(Math.Min(dot, 1f));
            double sin = Math.Sin(angle);
            float wa = sin < 1e-4 ? 1 - t : (float)(Math.Sin((1 - t) * angle) / sin);
            float wb = sin < 1e-4 ? t : (float)(Math.Sin(t * angle) / sin);
            return new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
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
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Random
    {
        /// <summary>
        /// There is no InitState, so runs cannot be repeated from a fixed seed as Unity's
        /// Random.InitState allows.
        /// </summary>
        private static readonly System.Random sRandom = new System.Random();

        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max itself is never returned; Unity's float Range may
            // return max.
            return min + (float)sRandom.NextDouble() * (max - min);
        }

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max)
        {
            return max > min ? sRandom.Next(min, max) : min;
        }
    }
}
