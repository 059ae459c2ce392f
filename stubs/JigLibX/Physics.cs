// Stand-in for the JigLibX physics library (JigLibX.Physics): the physics system and its bodies.
// Integrate moves every enabled, active, movable body whose skin is in the collision system:
// gravity and the forces added since the last step accelerate it (semi-implicit Euler, in sub-steps
// short enough that it moves at most half its smallest radius per sub-step), then its primitives'
// bounding spheres are pushed out of the static skins they overlap, the inward speed is reversed
// times the combined elasticity, and the sliding speed is reduced by friction (roughness times the
// normal speed change; a body at rest sticks while its static roughness holds). No joints, no
// solver, no rotation from contacts.
using System;
using System.Collections.Generic;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using Microsoft.Xna.Framework;

namespace JigLibX.Physics
{
    /// <summary>The world the bodies move in.</summary>
    public class PhysicsSystem
    {
        public enum Solver { Normal }

        const float MaxSubStep = 1f / 120f;
        const int MaxSubSteps = 64;

        readonly List<Body> bodies = new List<Body>();
        readonly List<BoundingSphere> localSpheres = new List<BoundingSphere>();
        readonly List<BoundingSphere> worldSpheres = new List<BoundingSphere>();
        readonly List<MaterialProperties> sphereMaterials = new List<MaterialProperties>();
        readonly List<BodyContact> contacts = new List<BodyContact>();
        readonly Dictionary<CollisionSkin, bool> answers = new Dictionary<CollisionSkin, bool>();

        /// <summary>Becomes the current system.</summary>
        public PhysicsSystem()
        {
            Gravity = new Vector3(0f, -9.81f, 0f);
            CurrentPhysicsSystem = this;
        }

        /// <summary>The system bodies join when they are enabled.</summary>
        public static PhysicsSystem CurrentPhysicsSystem { get; set; }

        public CollisionSystem CollisionSystem { get; set; }

        /// <summary>Kept; bodies here never freeze.</summary>
        public bool EnableFreezing { get; set; }

        /// <summary>Kept; there is no contact solver here.</summary>
        public Solver SolverType { get; set; }

        public Vector3 Gravity { get; set; }

        internal void AddBody(Body body)
        {
            if (!bodies.Contains(body))
                bodies.Add(body);
            if (CollisionSystem != null && body.CollisionSkin != null)
                CollisionSystem.AddCollisionSkin(body.CollisionSkin);
        }

        internal void RemoveBody(Body body)
        {
            bodies.Remove(body);
            if (CollisionSystem != null && body.CollisionSkin != null)
                CollisionSystem.RemoveCollisionSkin(body.CollisionSkin);
        }

        /// <summary>Advances every moving body by dt seconds; forces added before it are then cleared.</summary>
        public void Integrate(float dt)
        {
            foreach (Body body in bodies.ToArray())
            {
                if (dt > 0f && CollisionSystem != null && body.IsBodyEnabled && body.IsActive && !body.Immovable &&
                    body.CollisionSkin != null && CollisionSystem.Contains(body.CollisionSkin))
                    Step(body, dt);
                body.ClearForces();
            }
        }

        void Step(Body body, float dt)
        {
            CollisionSkin skin = body.CollisionSkin;
            localSpheres.Clear();
            sphereMaterials.Clear();
            skin.GetBoundingSpheres(localSpheres, sphereMaterials);
            float smallestRadius = float.MaxValue;
            foreach (BoundingSphere sphere in localSpheres)
                smallestRadius = MathF.Min(smallestRadius, sphere.Radius);

            Vector3 acceleration = Gravity + (body.Mass > 0f ? body.Force / body.Mass : Vector3.Zero);
            // Below this approach speed a contact is resting: it stops instead of bouncing.
            float restingSpeed = acceleration.Length() / 30f;
            answers.Clear();

            float left = dt;
            for (int n = 1; left > 0f; n++)
            {
                float h = MathF.Min(left, MaxSubStep);
                float speed = body.Velocity.Length();
                if (speed * h > 0.5f * smallestRadius)
                    h = 0.5f * smallestRadius / speed;
                if (n == MaxSubSteps)
                    h = left;
                left -= h;

                Vector3 start = body.Position;
                body.Velocity += acceleration * h;
                body.Position = start + body.Velocity * h;
                body.Turn(h);

                worldSpheres.Clear();
                Transform frame = body.transform;
                foreach (BoundingSphere sphere in localSpheres)
                    worldSpheres.Add(new BoundingSphere(frame.ToOuter(sphere.Center), sphere.Radius));
                contacts.Clear();
                CollisionSystem.FindContacts(skin, worldSpheres, sphereMaterials, answers, contacts);
                if (contacts.Count > 0)
                    Respond(body, start, h, restingSpeed);
            }
        }

        // Corrects the sub-step that ended in contact: the velocity loses its inward part (and some
        // sliding), the step is redone from its start with that velocity, and what still overlaps
        // is pushed out along the contact normals.
        void Respond(Body body, Vector3 start, float h, float restingSpeed)
        {
            contacts.Sort((a, b) => b.Depth.CompareTo(a.Depth));
            Vector3 velocity = body.Velocity;
            foreach (BodyContact contact in contacts)
            {
                Vector3 n = contact.Normal;
                float normalSpeed = Vector3.Dot(velocity, n);
                if (normalSpeed >= 0f)
                    continue;
                float elasticity = -normalSpeed > restingSpeed ? contact.Material.Elasticity : 0f;
                float normalChange = -(1f + elasticity) * normalSpeed;
                velocity += n * normalChange;

                Vector3 sliding = velocity - n * Vector3.Dot(velocity, n);
                float slidingSpeed = sliding.Length();
                if (slidingSpeed <= 0f)
                    continue;
                float friction = slidingSpeed <= contact.Material.StaticRoughness * normalChange
                    ? slidingSpeed
                    : MathF.Min(slidingSpeed, contact.Material.DynamicRoughness * normalChange);
                velocity -= sliding * (friction / slidingSpeed);
            }

            Vector3 moved = start + velocity * h;
            // The depths were measured at the first guess; contacts sharing a direction
            // (neighbouring triangles) are pushed out only once.
            Vector3 push = moved - body.Position;
            foreach (BodyContact contact in contacts)
            {
                float depth = contact.Depth - Vector3.Dot(push, contact.Normal);
                if (depth > 0f)
                    push += contact.Normal * depth;
            }
            body.Position += push;
            body.Velocity = velocity;
        }
    }

    /// <summary>A rigid body: a transform, velocities, mass and the skin it collides with.</summary>
    public class Body
    {
        /// <summary>Position and orientation; Position and Orientation read and write this same field.</summary>
        public Transform transform = new Transform(Vector3.Zero, Matrix.Identity);

        PhysicsSystem system;

        public Body()
        {
            Mass = 1f;
            BodyInertia = Matrix.Identity;
            IsActive = true;
        }

        public CollisionSkin CollisionSkin { get; set; }
        public float Mass { get; set; }
        public Matrix BodyInertia { get; set; }
        public bool Immovable { get; set; }
        public bool IsActive { get; private set; }
        public bool IsBodyEnabled { get; private set; }
        public Vector3 Velocity { get; set; }
        public Vector3 AngularVelocity { get; set; }
        internal Vector3 Force { get; private set; }

        public Vector3 Position
        {
            get { return transform.Position; }
            set { transform.Position = value; }
        }

        /// <summary>Places the body and stops it.</summary>
        public void MoveTo(Vector3 pos, Matrix orientation)
        {
            transform.Position = pos;
            transform.Orientation = orientation;
            Velocity = Vector3.Zero;
            AngularVelocity = Vector3.Zero;
        }

        /// <summary>Joins the current physics system (with its skin, if it has one).</summary>
        public void EnableBody()
        {
            if (IsBodyEnabled)
                return;
            IsBodyEnabled = true;
            system = PhysicsSystem.CurrentPhysicsSystem;
            if (system != null)
                system.AddBody(this);
        }

        /// <summary>Leaves the physics system (with its skin).</summary>
        public void DisableBody()
        {
            if (!IsBodyEnabled)
                return;
            IsBodyEnabled = false;
            if (system != null)
                system.RemoveBody(this);
            system = null;
        }

        public void SetActive()
        {
            IsActive = true;
        }

        public void SetInactive()
        {
            IsActive = false;
        }

        /// <summary>Adds a force (through the centre of mass) for the next Integrate.</summary>
        public void AddWorldForce(Vector3 force)
        {
            Force += force;
        }

        internal void ClearForces()
        {
            Force = Vector3.Zero;
        }

        /// <summary>Turns the orientation by the angular velocity over h seconds.</summary>
        internal void Turn(float h)
        {
            float rate = AngularVelocity.Length();
            if (rate <= 0f)
                return;
            Matrix turned = transform.Orientation * Matrix.CreateFromAxisAngle(AngularVelocity / rate, rate * h);
            // Re-square the axes so repeated turns don't skew the matrix.
            Vector3 right = Vector3.Normalize(turned.Right);
            Vector3 up = Vector3.Normalize(turned.Up - right * Vector3.Dot(turned.Up, right));
            Vector3 backward = Vector3.Cross(right, up);
            turned.Right = right;
            turned.Up = up;
            turned.Backward = backward;
            transform.Orientation = turned;
        }
    }
}
