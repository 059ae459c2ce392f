// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): BoundingSphere.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>A sphere given by its Center and Radius.</summary>
    [Serializable]
    public struct BoundingSphere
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
    }
}
