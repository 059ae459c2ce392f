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

        public static bool operator ==(BoundingSphere a, BoundingSphere b) { return a.Center == b.Center && a.Radius == b.Radius; }
        public static bool operator !=(BoundingSphere a, BoundingSphere b) { return !(a == b); }

        public bool Equals(BoundingSphere other) { return this == other; }
        public override bool Equals(object obj) { return obj is BoundingSphere && this == (BoundingSphere)obj; }
        public override int GetHashCode() { return HashCode.Combine(Center, Radius); }
        public override string ToString() { return "{Center:" + Center + " Radius:" + Radius + "}"; }
    }
}
