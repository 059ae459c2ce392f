/*
 * Creates a physics-driven bowling pin on one JigLibX body, with a collision skin that combines a
 * capsule, a small box and a sphere. The pin is placed at the given position and orientation and
 * drawn at ten times model scale.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Collision;
using JigLibX.Math;
using JigLibX.Utils;
using JigLibX.Geometry;
using JigLibX.Physics;

namespace AvatarWrapper.PhysicObjects
{
    public class BowlingPin : PhysicObject
    {
        // This constructor accepts a JigLibXPhysics engine,
        // a Xna model for visualization, the objects orientation [a matrix],
        // and the objects position [a vector].
        public BowlingPin(JigLibXPhysics jigLibX, Model model, Matrix orientation, Vector3 position)
            : base(jigLibX, model)
        {
            // Create the body and collision skin.
            body = new Body();
            collision = new CollisionSkin(body);
            // Create the inner capsule box.
            Primitive capsulePrim = new Capsule(Vector3.Zero, Matrix.Identity, 0.1f, 1.3f);
            // The box corner sits at -0.1 with sides of 0.2, which centres it on the origin
            // alongside the capsule (radius 0.1, length 1.3). The sphere, radius 0.3, is offset
            // 0.3 along Z.
            Primitive boxPrim = new Box(new Vector3(-0.1f, -0.1f, -0.1f), Matrix.Identity,
                new Vector3(0.2f, 0.2f, 0.2f));
            Primitive sphere = new Sphere(new Vector3(0.0f, 0.0f, 0.3f), 0.3f);

            // Add them to the collision skin.
            collision.AddPrimitive(capsulePrim, (int)MaterialTable.MaterialID.UserDefined,
                new MaterialProperties(0.1f, 0.5f, 0.5f));
            collision.AddPrimitive(boxPrim, (int)MaterialTable.MaterialID.UserDefined,
                new MaterialProperties(0.1f, 0.5f, 0.5f));
            collision.AddPrimitive(sphere, (int)MaterialTable.MaterialID.UserDefined,
                new MaterialProperties(0.1f, 0.5f, 0.5f));
            // Finally, set the body skin to the new collision skin.
            body.CollisionSkin = collision;

            // Set the mass.
            Vector3 com = SetMass(0.5f);
            body.MoveTo(position, orientation);
            // The vector SetMass returns is subtracted from every primitive through the local
            // transform, which moves the skin so that point lies on the body origin.
            collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));
            // The body is enabled only after it has been placed and its skin offset, so it first
            // simulates from the requested pose.
            body.EnableBody();

            // Since we don't use the model scale in the current usage, we'll set
            // the scale of the PhysicObject directly.
            scale = Vector3.One*10;
        }

        public override void ApplyEffects(BasicEffect effect)
        {
            effect.DiffuseColor = color;
        }
    }
}
