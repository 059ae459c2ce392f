// Stand-in for the JigLibX physics library (JigLibX.Geometry): the collision primitives. Moving
// bodies are made of spheres, capsules and boxes, which collide through the spheres that bound
// them; static scenery is made of planes, heightmaps and triangle meshes, which report where such
// a sphere touches them.
using System;
using System.Collections.Generic;
using JigLibX.Math;
using JigLibX.Utils;
using Microsoft.Xna.Framework;

namespace JigLibX.Geometry
{
    /// <summary>How mass is spread through a primitive.</summary>
    public class PrimitiveProperties
    {
        public enum MassDistributionEnum { Solid }
        public enum MassTypeEnum { Density }

        public PrimitiveProperties(MassDistributionEnum massDistribution, MassTypeEnum massType, float massOrDensity)
        {
            MassOrDensity = massOrDensity;
        }

        internal float MassOrDensity { get; private set; }
    }

    /// <summary>Where a sphere overlaps a static primitive: push-out direction and depth.</summary>
    internal struct SurfaceContact
    {
        public Vector3 Normal;
        public float Depth;

        public SurfaceContact(Vector3 normal, float depth)
        {
            Normal = normal;
            Depth = depth;
        }
    }

    /// <summary>A shape placed in its skin's frame by Transform.</summary>
    public abstract class Primitive
    {
        protected Primitive(Vector3 position, Matrix orientation)
        {
            Transform = new Transform(position, orientation);
        }

        public Transform Transform { get; set; }

        /// <summary>Volume of a solid primitive (0 for static scenery).</summary>
        internal virtual float Volume { get { return 0f; } }

        /// <summary>Centre of mass in the primitive's own frame.</summary>
        internal virtual Vector3 LocalCentre { get { return Vector3.Zero; } }

        /// <summary>Principal moments of inertia about LocalCentre, along the primitive's own axes.</summary>
        internal virtual Vector3 SolidInertia(float mass) { return Vector3.Zero; }

        /// <summary>The spheres standing for this primitive when it moves, in its own frame.</summary>
        internal virtual void AddBoundingSpheres(List<BoundingSphere> spheres) { }

        /// <summary>Contacts of a sphere (in this primitive's frame) with this static primitive.</summary>
        internal virtual void Collide(Vector3 centre, float radius, List<SurfaceContact> contacts) { }

        /// <summary>Contact of a sphere with the triangle a, b, c (either side), if they overlap.</summary>
        internal static void CollideTriangle(Vector3 centre, float radius, Vector3 a, Vector3 b, Vector3 c,
            List<SurfaceContact> contacts)
        {
            Vector3 faceNormal = Vector3.Cross(b - a, c - a);
            float area2 = faceNormal.Length();
            if (area2 < 1e-12f)
                return;
            faceNormal /= area2;

            float height = Vector3.Dot(centre - a, faceNormal);
            if (MathF.Abs(height) >= radius)
                return;

            Vector3 closest = ClosestOnTriangle(centre, a, b, c, faceNormal, height);
            Vector3 away = centre - closest;
            float distance = away.Length();
            if (distance >= radius)
                return;

            // A centre lying on the triangle gets pushed to the side its plane puts it on.
            Vector3 normal = distance > 1e-6f ? away / distance : (height >= 0f ? faceNormal : -faceNormal);
            contacts.Add(new SurfaceContact(normal, radius - distance));
        }

        static Vector3 ClosestOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c, Vector3 n, float height)
        {
            // The foot of p on the triangle's plane is the answer when it lies inside all three edges.
            Vector3 foot = p - n * height;
            if (Vector3.Dot(Vector3.Cross(b - a, foot - a), n) >= 0f &&
                Vector3.Dot(Vector3.Cross(c - b, foot - b), n) >= 0f &&
                Vector3.Dot(Vector3.Cross(a - c, foot - c), n) >= 0f)
                return foot;

            // Otherwise the nearest point lies on an edge.
            Vector3 best = ClosestOnSegment(p, a, b);
            Vector3 other = ClosestOnSegment(p, b, c);
            if (Vector3.DistanceSquared(p, other) < Vector3.DistanceSquared(p, best))
                best = other;
            other = ClosestOnSegment(p, c, a);
            if (Vector3.DistanceSquared(p, other) < Vector3.DistanceSquared(p, best))
                best = other;
            return best;
        }

        static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float lengthSquared = ab.LengthSquared();
            if (lengthSquared < 1e-12f)
                return a;
            float t = MathHelper.Clamp(Vector3.Dot(p - a, ab) / lengthSquared, 0f, 1f);
            return a + ab * t;
        }
    }

    /// <summary>A solid sphere centred on its position.</summary>
    public class Sphere : Primitive
    {
        readonly float radius;

        public Sphere(Vector3 pos, float radius)
            : base(pos, Matrix.Identity)
        {
            this.radius = radius;
        }

        internal override float Volume
        {
            get { return 4f / 3f * MathF.PI * radius * radius * radius; }
        }

        internal override Vector3 SolidInertia(float mass)
        {
            return new Vector3(0.4f * mass * radius * radius);
        }

        internal override void AddBoundingSpheres(List<BoundingSphere> spheres)
        {
            spheres.Add(new BoundingSphere(Vector3.Zero, radius));
        }
    }

    /// <summary>
    /// A cylinder of the given length with hemispherical ends, its axis running from its position
    /// along the orientation's Backward (local +Z).
    /// </summary>
    public class Capsule : Primitive
    {
        readonly float radius;
        readonly float length;

        public Capsule(Vector3 pos, Matrix orient, float radius, float length)
            : base(pos, orient)
        {
            this.radius = radius;
            this.length = length;
        }

        internal override float Volume
        {
            get { return MathF.PI * radius * radius * (length + 4f / 3f * radius); }
        }

        internal override Vector3 LocalCentre
        {
            get { return new Vector3(0f, 0f, 0.5f * length); }
        }

        internal override Vector3 SolidInertia(float mass)
        {
            // Cylinder plus a sphere split between the two ends.
            float cylinderMass = mass * length / (length + 4f / 3f * radius);
            float capsMass = mass - cylinderMass;
            float r2 = radius * radius;
            float across = cylinderMass * (3f * r2 + length * length) / 12f
                + capsMass * (0.4f * r2 + 0.25f * length * length);
            float along = cylinderMass * 0.5f * r2 + capsMass * 0.4f * r2;
            return new Vector3(across, across, along);
        }

        internal override void AddBoundingSpheres(List<BoundingSphere> spheres)
        {
            // End spheres plus enough between them that no gap is wider than the radius.
            int count = System.Math.Max(2, (int)MathF.Ceiling(length / radius) + 1);
            for (int i = 0; i < count; i++)
                spheres.Add(new BoundingSphere(new Vector3(0f, 0f, length * i / (count - 1)), radius));
        }
    }

    /// <summary>A solid box with one corner at its position and the given side lengths.</summary>
    public class Box : Primitive
    {
        readonly Vector3 sideLengths;

        public Box(Vector3 pos, Matrix orient, Vector3 sideLengths)
            : base(pos, orient)
        {
            this.sideLengths = sideLengths;
        }

        internal override float Volume
        {
            get { return sideLengths.X * sideLengths.Y * sideLengths.Z; }
        }

        internal override Vector3 LocalCentre
        {
            get { return sideLengths * 0.5f; }
        }

        internal override Vector3 SolidInertia(float mass)
        {
            Vector3 s = sideLengths * sideLengths;
            return new Vector3(s.Y + s.Z, s.X + s.Z, s.X + s.Y) * (mass / 12f);
        }

        internal override void AddBoundingSpheres(List<BoundingSphere> spheres)
        {
            spheres.Add(new BoundingSphere(LocalCentre, 0.5f * sideLengths.Length()));
        }
    }

    /// <summary>The solid half-space below Normal . p + D = 0.</summary>
    public class Plane : Primitive
    {
        readonly Vector3 normal;
        readonly float d;

        public Plane(Vector3 n, float d)
            : base(Vector3.Zero, Matrix.Identity)
        {
            normal = Vector3.Normalize(n);
            this.d = d;
        }

        internal override void Collide(Vector3 centre, float radius, List<SurfaceContact> contacts)
        {
            float distance = Vector3.Dot(normal, centre) + d;
            if (distance < radius)
                contacts.Add(new SurfaceContact(normal, radius - distance));
        }
    }

    /// <summary>
    /// A height field: heights[i, j] is the height (Y) at x = x0 + (i - (nx - 1) / 2) * dx,
    /// z = z0 + (j - (nz - 1) / 2) * dz, so (x0, z0) is its centre; each cell is two triangles.
    /// </summary>
    public class Heightmap : Primitive
    {
        readonly Array2D heights;
        readonly float xMin, zMin, dx, dz;

        public Heightmap(Array2D heights, float x0, float z0, float dx, float dz)
            : base(Vector3.Zero, Matrix.Identity)
        {
            this.heights = heights;
            this.dx = dx;
            this.dz = dz;
            xMin = x0 - 0.5f * (heights.Nx - 1) * dx;
            zMin = z0 - 0.5f * (heights.Nz - 1) * dz;
        }

        Vector3 Corner(int i, int j)
        {
            return new Vector3(xMin + i * dx, heights.GetAt(i, j), zMin + j * dz);
        }

        internal override void Collide(Vector3 centre, float radius, List<SurfaceContact> contacts)
        {
            int iFrom = System.Math.Max(0, (int)MathF.Floor((centre.X - radius - xMin) / dx));
            int iTo = System.Math.Min(heights.Nx - 2, (int)MathF.Floor((centre.X + radius - xMin) / dx));
            int jFrom = System.Math.Max(0, (int)MathF.Floor((centre.Z - radius - zMin) / dz));
            int jTo = System.Math.Min(heights.Nz - 2, (int)MathF.Floor((centre.Z + radius - zMin) / dz));
            for (int i = iFrom; i <= iTo; i++)
                for (int j = jFrom; j <= jTo; j++)
                {
                    Vector3 a = Corner(i, j), b = Corner(i + 1, j), c = Corner(i, j + 1), e = Corner(i + 1, j + 1);
                    CollideTriangle(centre, radius, a, c, b, contacts);
                    CollideTriangle(centre, radius, b, c, e, contacts);
                }
        }
    }

    /// <summary>Three vertex indices of one mesh triangle.</summary>
    public struct TriangleVertexIndices
    {
        public int I0, I1, I2;

        public TriangleVertexIndices(int i0, int i1, int i2)
        {
            I0 = i0;
            I1 = i1;
            I2 = i2;
        }
    }

    /// <summary>A static mesh of triangles, collided on both faces.</summary>
    public class TriangleMesh : Primitive
    {
        Vector3[] corners = new Vector3[0];   // three per triangle
        BoundingBox[] bounds = new BoundingBox[0];   // per triangle
        BoundingBox meshBounds;

        public TriangleMesh()
            : base(Vector3.Zero, Matrix.Identity)
        {
        }

        /// <summary>Takes the triangles; the cell settings of JigLibX's octree are not needed here.</summary>
        public void CreateMesh(List<Vector3> vertices, List<TriangleVertexIndices> triangleVertexIndices,
            int maxTrianglesPerCell, float minCellSize)
        {
            int count = triangleVertexIndices.Count;
            corners = new Vector3[count * 3];
            bounds = new BoundingBox[count];
            meshBounds = new BoundingBox(new Vector3(float.MaxValue), new Vector3(float.MinValue));
            for (int t = 0; t < count; t++)
            {
                TriangleVertexIndices tri = triangleVertexIndices[t];
                Vector3 a = vertices[tri.I0], b = vertices[tri.I1], c = vertices[tri.I2];
                corners[t * 3] = a;
                corners[t * 3 + 1] = b;
                corners[t * 3 + 2] = c;
                bounds[t] = new BoundingBox(Vector3.Min(a, Vector3.Min(b, c)), Vector3.Max(a, Vector3.Max(b, c)));
                meshBounds.Min = Vector3.Min(meshBounds.Min, bounds[t].Min);
                meshBounds.Max = Vector3.Max(meshBounds.Max, bounds[t].Max);
            }
        }

        internal override void Collide(Vector3 centre, float radius, List<SurfaceContact> contacts)
        {
            BoundingBox around = new BoundingBox(centre - new Vector3(radius), centre + new Vector3(radius));
            if (!Overlaps(around, meshBounds))
                return;
            for (int t = 0; t < bounds.Length; t++)
                if (Overlaps(around, bounds[t]))
                    CollideTriangle(centre, radius, corners[t * 3], corners[t * 3 + 1], corners[t * 3 + 2], contacts);
        }

        // XNA's BoundingBox.Intersects(BoundingBox), which the XNA stand-in leaves out: the game does not call it.
        static bool Overlaps(BoundingBox a, BoundingBox b)
        {
            return a.Min.X <= b.Max.X && a.Max.X >= b.Min.X &&
                   a.Min.Y <= b.Max.Y && a.Max.Y >= b.Min.Y &&
                   a.Min.Z <= b.Max.Z && a.Max.Z >= b.Min.Z;
        }
    }
}
