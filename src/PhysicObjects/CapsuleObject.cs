/*
 * Builds a physics capsule with mass 10 and a matching render scale for a PhysicObject model. The
 * capsule geometry is added to a new collision skin on a new body. The body is then placed at its
 * centre of mass, the skin is shifted back by the same amount so the shape keeps its position, and
 * the body is enabled in the simulation.
 */
using JigLibX.Geometry;
using JigLibX.Physics;
using JigLibX.Math;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Collision;

namespace AvatarWrapper.PhysicObjects
{
    public class CapsuleObject : PhysicObject
    {
        public CapsuleObject(JigLibXPhysics jigLibX, Model model, float radius, float length, Matrix orientation, Vector3 position)
            : base(jigLibX, model)
        {
            body = new Body();
            collision = new CollisionSkin(body);

            collision.AddPrimitive(new Capsule(Vector3.Transform(new Vector3(-0.5f, 0, 0), orientation), orientation, radius, length), (int)MaterialTable.MaterialID.UserDefined,
                new MaterialProperties(0.8f, 0.7f, 0.6f));

            body.CollisionSkin = collision;

            // SetMass returns the centre of mass in local space. Moving the body by +com and the
            // skin by -com places the body origin at that centre while the capsule stays where it
            // was defined.
            Vector3 com = SetMass(10);

            body.MoveTo(position + com, Matrix.Identity);
            collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));
            body.EnableBody();

            scale = new Vector3(radius, radius, length/2);
        }

        public override void ApplyEffects(BasicEffect effect)
        {
            effect.DiffuseColor = color;
        }
    }
}
