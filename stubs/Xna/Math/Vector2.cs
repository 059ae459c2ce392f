// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): Vector2.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>A 2D float vector.</summary>
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public float X;
        public float Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(); } }
        public static Vector2 One { get { return new Vector2(1f, 1f); } }
        public static Vector2 UnitX { get { return new Vector2(1f, 0f); } }
        public static Vector2 UnitY { get { return new Vector2(0f, 1f); } }

        public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }

        public void Normalize()
        {
            float inv = 1f / Length();
            X *= inv;
            Y *= inv;
        }

        public static Vector2 Add(Vector2 a, Vector2 b) { return a + b; }
        public static Vector2 Subtract(Vector2 a, Vector2 b) { return a - b; }

        public static float Distance(Vector2 a, Vector2 b) { return (a - b).Length(); }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float amount)
        {
            return new Vector2(MathHelper.Lerp(a.X, b.X, amount), MathHelper.Lerp(a.Y, b.Y, amount));
        }

        public static Vector2 SmoothStep(Vector2 a, Vector2 b, float amount)
        {
            return new Vector2(MathHelper.SmoothStep(a.X, b.X, amount), MathHelper.SmoothStep(a.Y, b.Y, amount));
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

        public bool Equals(Vector2 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector2 && this == (Vector2)obj; }
        /// <summary>
        /// Hashes with HashCode.Combine, so the values differ from XNA's, which adds the
        /// components' hash codes. Equal vectors still hash alike.
        /// </summary>
        public override int GetHashCode() { return HashCode.Combine(X, Y); }
    }
}
