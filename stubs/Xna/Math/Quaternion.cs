// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): Quaternion.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    /// <summary>A rotation quaternion (X, Y, Z vector part, W scalar part).</summary>
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Quaternion(Vector3 vectorPart, float scalarPart) { X = vectorPart.X; Y = vectorPart.Y; Z = vectorPart.Z; W = scalarPart; }

        public static Quaternion Identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public float LengthSquared() { return X * X + Y * Y + Z * Z + W * W; }
        public float Length() { return (float)Math.Sqrt(LengthSquared()); }

        public void Normalize()
        {
            float inv = 1f / Length();
            X *= inv; Y *= inv; Z *= inv; W *= inv;
        }

        public static Quaternion Normalize(Quaternion q) { q.Normalize(); return q; }

        public static Quaternion Conjugate(Quaternion q) { return new Quaternion(-q.X, -q.Y, -q.Z, q.W); }

        public static Quaternion Inverse(Quaternion q)
        {
            float inv = 1f / q.LengthSquared();
            return new Quaternion(-q.X * inv, -q.Y * inv, -q.Z * inv, q.W * inv);
        }

        public static float Dot(Quaternion a, Quaternion b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z + a.W * b.W; }

        /// <summary>Rotation of angle radians about a unit-length axis.</summary>
        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
        {
            float s = (float)Math.Sin(angle * 0.5f);
            return new Quaternion(axis.X * s, axis.Y * s, axis.Z * s, (float)Math.Cos(angle * 0.5f));
        }

        /// <summary>Roll about Z, then pitch about X, then yaw about Y.</summary>
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            float sy = (float)Math.Sin(yaw * 0.5f), cy = (float)Math.Cos(yaw * 0.5f);
            float sp = (float)Math.Sin(pitch * 0.5f), cp = (float)Math.Cos(pitch * 0.5f);
            float sr = (float)Math.Sin(roll * 0.5f), cr = (float)Math.Cos(roll * 0.5f);
            return new Quaternion(
                cy * sp * cr + sy * cp * sr,
                sy * cp * cr - cy * sp * sr,
                cy * cp * sr - sy * sp * cr,
                cy * cp * cr + sy * sp * sr);
        }

        /// <summary>The rotation held in the upper 3x3 of a (row-vector) rotation matrix.</summary>
        public static Quaternion CreateFromRotationMatrix(Matrix m)
        {
            float trace = m.M11 + m.M22 + m.M33;
            float s;
            if (trace > 0f)
            {
                s = (float)Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((m.M23 - m.M32) / s, (m.M31 - m.M13) / s, (m.M12 - m.M21) / s, 0.25f * s);
            }
            if (m.M11 >= m.M22 && m.M11 >= m.M33)
            {
                s = (float)Math.Sqrt(1f + m.M11 - m.M22 - m.M33) * 2f;
                return new Quaternion(0.25f * s, (m.M12 + m.M21) / s, (m.M13 + m.M31) / s, (m.M23 - m.M32) / s);
            }
            if (m.M22 > m.M33)
            {
                s = (float)Math.Sqrt(1f + m.M22 - m.M11 - m.M33) * 2f;
                return new Quaternion((m.M12 + m.M21) / s, 0.25f * s, (m.M23 + m.M32) / s, (m.M31 - m.M13) / s);
            }
            s = (float)Math.Sqrt(1f + m.M33 - m.M11 - m.M22) * 2f;
            return new Quaternion((m.M13 + m.M31) / s, (m.M23 + m.M32) / s, 0.25f * s, (m.M12 - m.M21) / s);
        }

        /// <summary>Hamilton product a * b (the rotation b followed by the rotation a).</summary>
        public static Quaternion Multiply(Quaternion a, Quaternion b) { return a * b; }

        /// <summary>Spherical interpolation along the shorter arc.</summary>
        public static Quaternion Slerp(Quaternion a, Quaternion b, float amount)
        {
            float cos = Dot(a, b);
            float sign = 1f;
            if (cos < 0f) { cos = -cos; sign = -1f; }
            float wa, wb;
            if (cos > 0.9999f)
            {
                wa = 1f - amount;
                wb = amount * sign;
            }
            else
            {
                float angle = (float)Math.Acos(cos);
                float invSin = 1f / (float)Math.Sin(angle);
                wa = (float)Math.Sin((1f - amount) * angle) * invSin;
                wb = (float)Math.Sin(amount * angle) * invSin * sign;
            }
            return new Quaternion(wa * a.X + wb * b.X, wa * a.Y + wb * b.Y, wa * a.Z + wb * b.Z, wa * a.W + wb * b.W);
        }

        /// <summary>Normalized linear interpolation along the shorter arc.</summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float amount)
        {
            float wb = Dot(a, b) < 0f ? -amount : amount, wa = 1f - amount;
            Quaternion q = new Quaternion(wa * a.X + wb * b.X, wa * a.Y + wb * b.Y, wa * a.Z + wb * b.Z, wa * a.W + wb * b.W);
            q.Normalize();
            return q;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
                a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
                a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W,
                a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z);
        }

        public static bool operator ==(Quaternion a, Quaternion b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

        public bool Equals(Quaternion other) { return this == other; }
        public override bool Equals(object obj) { return obj is Quaternion && this == (Quaternion)obj; }
        public override int GetHashCode() { return HashCode.Combine(X, Y, Z, W); }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Z:{2} W:{3}}}", X, Y, Z, W);
        }
    }
}
