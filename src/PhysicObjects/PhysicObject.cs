/*
 * Base for game components that pair a JigLibX body and collision skin with an optional model.
 * Subclasses create body and collision and implement ApplyEffects. SetMass derives mass and
 * inertia from the skin and returns its centre of mass. GetWorld builds the model's world matrix
 * from the root bone, the scale, the first skin primitive's orientation when a skin is attached,
 * and the body's pose.
 */
using System;

using JigLibX.Geometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace AvatarWrapper.PhysicObjects
{
    public abstract class PhysicObject : DrawableGameComponent
    {
        /// <summary>
        /// One Random is shared by every instance to pick the colour components.
        /// </summary>
        protected static Random random = new Random();

        /// <summary>
        /// The body field and the PhysicsBody property refer to the same object; subclasses assign
        /// it in their constructors.
        /// </summary>
        public JigLibX.Physics.Body body;

        public JigLibX.Physics.Body PhysicsBody
        {
            get { return body; }
            set { body = value; }
        }
        public JigLibX.Collision.CollisionSkin collision;

        public JigLibX.Collision.CollisionSkin PhysicsSkin
        {
            get { return collision; }
        }

        protected Vector3 scale = Vector3.One;
        public bool CastsShadows = true;
        public Model model;
        protected Vector3 color;
        public bool IsDrawn = true;

        /// <summary>
        /// Because this field is named JigLibX, subclasses must write global::JigLibX to reach the
        /// namespace.
        /// </summary>
        public JigLibXPhysics JigLibX = null;

        /// <summary>
        /// Cache of the model's absolute bone transforms, reallocated only when the bone count
        /// changes.
        /// </summary>
        Matrix[] boneTransforms;
        int boneCount;

        

        /// <summary>
        /// Each colour component comes from random.Next(255), which gives 0 to 254, divided by 255
        /// into 0 to about 0.996. For example, 128 becomes about 0.502.
        /// </summary>
        public PhysicObject(JigLibXPhysics jiglibx, Model model)
          : base(ScreenManager.sGame)
        {
            this.JigLibX = jiglibx;
            this.model = model;
            this.color = new Vector3(random.Next(255), random.Next(255), random.Next(255));
            color /= 255.0f;
        }

        /// <summary>
        /// This constructor leaves the JigLibX field null and the model null, so GetWorld returns
        /// the identity matrix.
        /// </summary>
        public PhysicObject(JigLibXPhysics jigLibX)
          : base(jigLibX.Game)
        {
            this.model = null;
            this.color = new Vector3(random.Next(255), random.Next(255), random.Next(255));
            color /= 255.0f;
        }

        public abstract void ApplyEffects(BasicEffect effect);

        /// <summary>
        /// Mass is passed as a density for a solid mass distribution, so the skin works out the
        /// total mass and the inertia about the centre of mass. The body receives both values, and
        /// the centre of mass is returned for the caller to use. collision and body must already be
        /// set.
        /// </summary>
        protected Vector3 SetMass(float mass)
        {
            PrimitiveProperties primitiveProperties = new
                PrimitiveProperties(PrimitiveProperties.MassDistributionEnum.Solid,
                PrimitiveProperties.MassTypeEnum.Density, mass);

            float junk; Vector3 com; Matrix it, itCom;
            collision.GetMassProperties(primitiveProperties, out junk,
                out com, out it, out itCom);

            body.BodyInertia = itCom;
            body.Mass = junk;

            return com;
        }

        /// <summary>
        /// Returns the identity matrix when there is no model. XNA multiplies row vectors, so the
        /// factors apply left to right: root bone, scale, primitive orientation, body orientation,
        /// then translation.
        /// </summary>
        public Matrix GetWorld()
        {    
            Matrix world = Matrix.Identity;
            if (model != null)
            {
                if (boneTransforms == null ||
                boneCount != model.Bones.Count)
                {
                    boneTransforms = new Matrix[model.Bones.Count];
                    boneCount = model.Bones.Count;
                }

                model.CopyAbsoluteBoneTransformsTo(boneTransforms);

                // Only primitive 0's local orientation is used, even when the skin holds more
                // primitives.
                if (body.CollisionSkin != null)
                {
                    world = boneTransforms[model.Root.Index]
                        * Matrix.CreateScale(scale) 
                        * body.CollisionSkin.GetPrimitiveLocal(0).Transform.Orientation
                      * body.transform.Orientation
                      * Matrix.CreateTranslation(body.transform.Position);
                }
                else
                {
                    world = boneTransforms[model.Root.Index] 
                        * Matrix.CreateScale(scale)
                        * body.transform.Orientation *
                      Matrix.CreateTranslation(body.transform.Position);
                }
            }
            return world;
        }

        public override void Draw(GameTime gameTime)
        {
            if (!IsDrawn)
                return;

            if (model != null)
            {
                if (boneTransforms == null ||
                boneCount != model.Bones.Count)
                {
                    boneTransforms = new Matrix[model.Bones.Count];
                    boneCount = model.Bones.Count;
                }

                model.CopyAbsoluteBoneTransformsTo(boneTransforms);

                if (body.CollisionSkin != null)
                {
                    Matrix world = boneTransforms[model.Root.Index]
                        * Matrix.CreateScale(scale)
                        * body.CollisionSkin.GetPrimitiveLocal(0).Transform.Orientation
                      * body.transform.Orientation
                      * Matrix.CreateTranslation(body.transform.Position);
                }
                else
                {
                    Matrix world = boneTransforms[model.Root.Index]
                        * Matrix.CreateScale(scale)
                        * body.transform.Orientation *
                      Matrix.CreateTranslation(body.transform.Position);
                }
            }

            if (collision != null)
            {
                int numPrims = collision.NumPrimitives;
                for (int i = 0; i < numPrims; ++i)
                {
                    
                }
            }
            base.Draw(gameTime);
        }

        
    }
}
