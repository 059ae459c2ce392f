// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): Plane.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>The plane Normal . p + D = 0; the side the normal points to is the front.</summary>
    [Serializable]
    public struct Plane : IEquatable<Plane>
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d) { Normal = normal; D = d; }

        public Plane(float a, float b, float c, float d) { Normal = new Vector3(a, b, c); D = d; }

        /// <summary>The plane through three points, front side where (p2-p1) x (p3-p1) points.</summary>
        public Plane(Vector3 point1, Vector3 point2, Vector3 point3)
        {
            Normal = Vector3.Normalize(Vector3.Cross(point2 - point1, point3 - point1));
            D = -Vector3.Dot(Normal, point1);
        }

        /// <summary>Signed distance of a point (for a unit normal).</summary>
        public float DotCoordinate(Vector3 value) { return Vector3.Dot(Normal, value) + D; }

        public float DotNormal(Vector3 value) { return Vector3.Dot(Normal, value); }

        public PlaneIntersectionType Intersects(BoundingSphere sphere)
        {
            float distance = DotCoordinate(sphere.Center);
            if (distance > sphere.Radius) return PlaneIntersectionType.Front;
            if (distance < -sphere.Radius) return PlaneIntersectionType.Back;
            return PlaneIntersectionType.Intersecting;
        }

        public PlaneIntersectionType Intersects(BoundingBox box)
        {
            Vector3 center = (box.Min + box.Max) * 0.5f, half = (box.Max - box.Min) * 0.5f;
            float reach = Math.Abs(Normal.X) * half.X + Math.Abs(Normal.Y) * half.Y + Math.Abs(Normal.Z) * half.Z;
            float distance = DotCoordinate(center);
            if (distance > reach) return PlaneIntersectionType.Front;
            if (distance < -reach) return PlaneIntersectionType.Back;
            return PlaneIntersectionType.Intersecting;
        }

        public static bool operator ==(Plane a, Plane b) { return a.Normal == b.Normal && a.D == b.D; }
        public static bool operator !=(Plane a, Plane b) { return !(a == b); }

        public bool Equals(Plane other) { return this == other; }
        public override bool Equals(object obj) { return obj is Plane && this == (Plane)obj; }
        public override int GetHashCode() { return HashCode.Combine(Normal, D); }
        public override string ToString() { return "{Normal:" + Normal + " D:" + D + "}"; }
    }
}
