// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): BoundingSphere.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>A sphere given by its Center and Radius.</summary>
    [Serializable]
    public struct BoundingSphere : IEquatable<BoundingSphere>
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            if (radius < 0f)
                throw new ArgumentException("The radius must not be negative.", "radius");
            Center = center;
            Radius = radius;
        }

        public ContainmentType Contains(Vector3 point)
        {
            return Vector3.DistanceSquared(point, Center) <= Radius * Radius
                ? ContainmentType.Contains : ContainmentType.Disjoint;
        }

        public bool Intersects(BoundingSphere sphere)
        {
            float reach = Radius + sphere.Radius;
            return Vector3.DistanceSquared(Center, sphere.Center) <= reach * reach;
        }

        public bool Intersects(BoundingBox box) { return box.Intersects(this); }

        public static bool operator ==(BoundingSphere a, BoundingSphere b) { return a.Center == b.Center && a.Radius == b.Radius; }
        public static bool operator !=(BoundingSphere a, BoundingSphere b) { return !(a == b); }

        public bool Equals(BoundingSphere other) { return this == other; }
        public override bool Equals(object obj) { return obj is BoundingSphere && this == (BoundingSphere)obj; }
        public override int GetHashCode() { return HashCode.Combine(Center, Radius); }
        public override string ToString() { return "{Center:" + Center + " Radius:" + Radius + "}"; }
    }
}
