/*
 * Builds a physics body whose collision skin is one sphere of the given radius at the body origin.
 * It gives the body mass 10, places it at position plus the offset SetMass returns, and enables
 * it. The model is scaled by the radius.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX;
using JigLibX.Collision;
using JigLibX.Physics;
using JigLibX.Geometry;

namespace AvatarWrapper.PhysicObjects
{
    public class SphereObject : PhysicObject
    {
        public SphereObject(JigLibXPhysics jigLibX, Model model, float radius, Matrix orientation, Vector3 position) : 
            base(jigLibX, model)
        {            
            body = new Body();
            collision = new CollisionSkin(body);
           

            // Vector3.Zero × 5 is still zero; the material values are elasticity 0.5, static
            // roughness 0.7 and dynamic roughness 0.6.
            collision.AddPrimitive(
                new Sphere(Vector3.Zero * 5f, radius), (int)MaterialTable.MaterialID.UserDefined,
                new MaterialProperties(0.5f, 0.7f, 0.6f));

            body.CollisionSkin = collision;

            Vector3 com = SetMass(10f);  // set the mass

            // move the body into position and update
            body.MoveTo(position + com, orientation);
            body.EnableBody();

            scale = Vector3.One * radius;
        }

        public override void ApplyEffects(BasicEffect effect)
        {
            effect.DiffuseColor = color;
        }

        public override void Draw(GameTime gameTime)
        {            
            base.Draw(gameTime);
        }
    }
}
