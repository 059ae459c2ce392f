// Stand-in for the JigLibX physics library (JigLibX.Collision): collision skins (primitives with
// their surface materials, owned by a body or static), the collision system that holds the skins
// taking part, materials, and the contact callback a skin raises when its body touches scenery.
using System;
using System.Collections.Generic;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;
using Microsoft.Xna.Framework;

namespace JigLibX.Collision
{
    /// <summary>
    /// Raised for a moving body's skin (skin0) touching a static skin (skin1); returning false
    /// ignores that contact.
    /// </summary>
    public delegate bool CollisionCallbackFn(CollisionSkin skin0, CollisionSkin skin1);

    /// <summary>Material ids; the game always passes its own MaterialProperties.</summary>
    public class MaterialTable
    {
        public enum MaterialID { UserDefined = 1 }
    }

    /// <summary>How a surface bounces (elasticity) and grips (static and dynamic roughness).</summary>
    public struct MaterialProperties
    {
        public float Elasticity;
        public float StaticRoughness;
        public float DynamicRoughness;

        public MaterialProperties(float elasticity, float staticRoughness, float dynamicRoughness)
        {
            Elasticity = elasticity;
            StaticRoughness = staticRoughness;
            DynamicRoughness = dynamicRoughness;
        }
    }

    /// <summary>Prepares JigLibX's contact tables; this stand-in has nothing to prepare.</summary>
    public static class CollisionInfo
    {
        public static void Setup()
        {
        }
    }

    /// <summary>A filter over skins.</summary>
    public abstract class CollisionSkinPredicate1
    {
        public abstract bool ConsiderSkin(CollisionSkin skin0);
    }

    /// <summary>The primitives of one body (or of static scenery when the owner is null).</summary>
    public class CollisionSkin
    {
        readonly List<Primitive> primitives = new List<Primitive>();
        readonly List<MaterialProperties> materials = new List<MaterialProperties>();

        public event CollisionCallbackFn callbackFn;

        public CollisionSkin(Body owner)
        {
            Owner = owner;
        }

        public Body Owner { get; private set; }

        public int NumPrimitives
        {
            get { return primitives.Count; }
        }

        public void AddPrimitive(Primitive prim, int materialID, MaterialProperties matProps)
        {
            primitives.Add(prim);
            materials.Add(matProps);
        }

        public Primitive GetPrimitiveLocal(int prim)
        {
            return primitives[prim];
        }

        /// <summary>Moves every primitive by transform (its position and rotation applied after their own).</summary>
        public void ApplyLocalTransform(Transform transform)
        {
            foreach (Primitive prim in primitives)
                prim.Transform = prim.Transform.Within(transform);
        }

        /// <summary>
        /// Mass (density times the primitives' volumes), centre of mass in the skin's frame, and the
        /// solid inertia tensor about the skin's origin and about the centre of mass.
        /// </summary>
        public void GetMassProperties(PrimitiveProperties primitiveProperties, out float mass,
            out Vector3 centerOfMass, out Matrix inertiaTensor, out Matrix inertiaTensorCoM)
        {
            mass = 0f;
            centerOfMass = Vector3.Zero;
            float[] masses = new float[primitives.Count];
            Vector3[] centres = new Vector3[primitives.Count];
            for (int i = 0; i < primitives.Count; i++)
            {
                masses[i] = primitiveProperties.MassOrDensity * primitives[i].Volume;
                centres[i] = primitives[i].Transform.ToOuter(primitives[i].LocalCentre);
                mass += masses[i];
                centerOfMass += centres[i] * masses[i];
            }
            if (mass > 0f)
                centerOfMass /= mass;

            float[,] aboutOrigin = new float[3, 3];
            float[,] aboutCentre = new float[3, 3];
            for (int i = 0; i < primitives.Count; i++)
            {
                if (masses[i] <= 0f)
                    continue;
                Vector3 moments = primitives[i].SolidInertia(masses[i]);
                AddRotated(aboutOrigin, moments, primitives[i].Transform.Orientation);
                AddRotated(aboutCentre, moments, primitives[i].Transform.Orientation);
                AddOffset(aboutOrigin, masses[i], centres[i]);
                AddOffset(aboutCentre, masses[i], centres[i] - centerOfMass);
            }
            inertiaTensor = ToMatrix(aboutOrigin);
            inertiaTensorCoM = ToMatrix(aboutCentre);
        }

        // Principal moments along the rows of orientation (the primitive's axes in the skin frame).
        static void AddRotated(float[,] tensor, Vector3 moments, Matrix orientation)
        {
            Vector3[] axes = { orientation.Right, orientation.Up, orientation.Backward };
            float[] m = { moments.X, moments.Y, moments.Z };
            for (int k = 0; k < 3; k++)
            {
                float[] a = { axes[k].X, axes[k].Y, axes[k].Z };
                for (int r = 0; r < 3; r++)
                    for (int c = 0; c < 3; c++)
                        tensor[r, c] += m[k] * a[r] * a[c];
            }
        }

        // Parallel axis term of a point mass at offset.
        static void AddOffset(float[,] tensor, float mass, Vector3 offset)
        {
            float[] d = { offset.X, offset.Y, offset.Z };
            float lengthSquared = offset.LengthSquared();
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    tensor[r, c] += mass * ((r == c ? lengthSquared : 0f) - d[r] * d[c]);
        }

        static Matrix ToMatrix(float[,] t)
        {
            Matrix m = Matrix.Identity;
            m.M11 = t[0, 0]; m.M12 = t[0, 1]; m.M13 = t[0, 2];
            m.M21 = t[1, 0]; m.M22 = t[1, 1]; m.M23 = t[1, 2];
            m.M31 = t[2, 0]; m.M32 = t[2, 1]; m.M33 = t[2, 2];
            return m;
        }

        /// <summary>Static scenery: no owner, or an immovable one.</summary>
        internal bool IsStatic
        {
            get { return Owner == null || Owner.Immovable; }
        }

        /// <summary>The skin's frame in the world: its owner's transform, or none for ownerless scenery.</summary>
        internal Transform WorldTransform
        {
            get { return Owner != null ? Owner.transform : Transform.Identity; }
        }

        internal MaterialProperties GetMaterial(int prim)
        {
            return materials[prim];
        }

        /// <summary>The spheres bounding the primitives, in the skin's frame, with their materials.</summary>
        internal void GetBoundingSpheres(List<BoundingSphere> spheres, List<MaterialProperties> sphereMaterials)
        {
            for (int i = 0; i < primitives.Count; i++)
            {
                int first = spheres.Count;
                primitives[i].AddBoundingSpheres(spheres);
                for (int s = first; s < spheres.Count; s++)
                {
                    spheres[s] = new BoundingSphere(primitives[i].Transform.ToOuter(spheres[s].Center), spheres[s].Radius);
                    sphereMaterials.Add(materials[i]);
                }
            }
        }

        /// <summary>Asks every handler of callbackFn; false from any of them rejects the contact.</summary>
        internal bool AcceptsContactWith(CollisionSkin other)
        {
            if (callbackFn == null)
                return true;
            bool accepted = true;
            foreach (CollisionCallbackFn handler in callbackFn.GetInvocationList())
                accepted &= handler(this, other);
            return accepted;
        }
    }

    /// <summary>One contact of a moving body with scenery, in world terms, with the combined material.</summary>
    internal struct BodyContact
    {
        public Vector3 Normal;
        public float Depth;
        public MaterialProperties Material;
    }

    /// <summary>The skins taking part in collision.</summary>
    public abstract class CollisionSystem
    {
        readonly List<CollisionSkin> skins = new List<CollisionSkin>();
        readonly List<SurfaceContact> scratch = new List<SurfaceContact>();

        /// <summary>Kept; this stand-in sub-steps fast bodies instead of sweeping.</summary>
        public bool UseSweepTests { get; set; }

        public void AddCollisionSkin(CollisionSkin collisionSkin)
        {
            if (!skins.Contains(collisionSkin))
                skins.Add(collisionSkin);
        }

        public void RemoveCollisionSkin(CollisionSkin collisionSkin)
        {
            skins.Remove(collisionSkin);
        }

        internal bool Contains(CollisionSkin collisionSkin)
        {
            return skins.Contains(collisionSkin);
        }

        /// <summary>
        /// Contacts of a body's spheres (world frame) with every static skin. The first time in a
        /// step that the body touches a skin, its callback decides (remembered in answers) whether
        /// those contacts count.
        /// </summary>
        internal void FindContacts(CollisionSkin bodySkin, List<BoundingSphere> worldSpheres,
            List<MaterialProperties> sphereMaterials, Dictionary<CollisionSkin, bool> answers,
            List<BodyContact> contacts)
        {
            for (int k = 0; k < skins.Count; k++)
            {
                CollisionSkin other = skins[k];
                if (other == bodySkin || !other.IsStatic)
                    continue;
                int first = contacts.Count;
                Transform skinFrame = other.WorldTransform;
                for (int p = 0; p < other.NumPrimitives; p++)
                {
                    Primitive prim = other.GetPrimitiveLocal(p);
                    Transform frame = prim.Transform.Within(skinFrame);
                    MaterialProperties surface = other.GetMaterial(p);
                    for (int s = 0; s < worldSpheres.Count; s++)
                    {
                        scratch.Clear();
                        prim.Collide(frame.ToInner(worldSpheres[s].Center), worldSpheres[s].Radius, scratch);
                        foreach (SurfaceContact found in scratch)
                        {
                            BodyContact contact;
                            contact.Normal = Vector3.TransformNormal(found.Normal, frame.Orientation);
                            contact.Depth = found.Depth;
                            contact.Material = Combine(sphereMaterials[s], surface);
                            contacts.Add(contact);
                        }
                    }
                }
                if (contacts.Count == first)
                    continue;
                bool accepted;
                if (!answers.TryGetValue(other, out accepted))
                {
                    accepted = bodySkin.AcceptsContactWith(other);
                    answers[other] = accepted;
                }
                if (!accepted)
                    contacts.RemoveRange(first, contacts.Count - first);
            }
        }

        static MaterialProperties Combine(MaterialProperties a, MaterialProperties b)
        {
            return new MaterialProperties(a.Elasticity * b.Elasticity,
                a.StaticRoughness * b.StaticRoughness, a.DynamicRoughness * b.DynamicRoughness);
        }
    }

    /// <summary>JigLibX's grid-accelerated collision system; here the plain list of skins.</summary>
    public class CollisionSystemGrid : CollisionSystem
    {
        public CollisionSystemGrid(int nx, int ny, int nz, float dx, float dy, float dz)
        {
        }
    }
}
