// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): Ray.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A half-line from Position along Direction. Intersects returns the ray parameter t of the
    /// first hit (the point Position + t * Direction; 0 when Position is already inside), or null.
    /// </summary>
    [Serializable]
    public struct Ray : IEquatable<Ray>
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction) { Position = position; Direction = direction; }

        public float? Intersects(BoundingBox box)
        {
            float tNear = 0f, tFar = float.MaxValue;
            if (!Slab(Position.X, Direction.X, box.Min.X, box.Max.X, ref tNear, ref tFar)
                || !Slab(Position.Y, Direction.Y, box.Min.Y, box.Max.Y, ref tNear, ref tFar)
                || !Slab(Position.Z, Direction.Z, box.Min.Z, box.Max.Z, ref tNear, ref tFar))
                return null;
            return tNear;
        }

        /// <summary>Narrows [tNear, tFar] to where the ray lies between min and max on one axis.</summary>
        static bool Slab(float origin, float direction, float min, float max, ref float tNear, ref float tFar)
        {
            if (Math.Abs(direction) < 1e-7f)
                return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
            tNear = Math.Max(tNear, t1);
            tFar = Math.Min(tFar, t2);
            return tNear <= tFar;
        }

        public float? Intersects(BoundingSphere sphere)
        {
            Vector3 offset = Position - sphere.Center;
            float c = offset.LengthSquared() - sphere.Radius * sphere.Radius;
            if (c <= 0f)
                return 0f;
            float a = Direction.LengthSquared(), b = Vector3.Dot(offset, Direction);
            float discriminant = b * b - a * c;
            if (b >= 0f || discriminant < 0f || a == 0f)
                return null;
            return (-b - (float)Math.Sqrt(discriminant)) / a;
        }

        public float? Intersects(Plane plane)
        {
            float along = Vector3.Dot(plane.Normal, Direction);
            if (Math.Abs(along) < 1e-7f)
                return null;
            float t = -plane.DotCoordinate(Position) / along;
            return t < 0f ? (float?)null : t;
        }

        public static bool operator ==(Ray a, Ray b) { return a.Position == b.Position && a.Direction == b.Direction; }
        public static bool operator !=(Ray a, Ray b) { return !(a == b); }

        public bool Equals(Ray other) { return this == other; }
        public override bool Equals(object obj) { return obj is Ray && this == (Ray)obj; }
        public override int GetHashCode() { return HashCode.Combine(Position, Direction); }
        public override string ToString() { return "{Position:" + Position + " Direction:" + Direction + "}"; }
    }
}
