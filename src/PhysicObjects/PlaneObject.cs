/*
 * Builds a static ground plane: a new body plus a collision skin holding one plane with an upward
 * normal at distance d. The skin is registered directly with the current physics system's
 * collision system and has no owning body. ApplyEffects does nothing.
 */
using JigLibX.Collision;
using JigLibX.Geometry;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace AvatarWrapper.PhysicObjects
{
    class PlaneObject : PhysicObject
    {

        public PlaneObject(JigLibXPhysics jigLibX, Model model, float d)
            : base(jigLibX, model)
        {
            body = new JigLibX.Physics.Body();
            collision = new CollisionSkin(null);

           collision.AddPrimitive(new JigLibX.Geometry.Plane(Vector3.Up, d), 1,
                new MaterialProperties(0.2f, 0.7f, 0.6f));

           // global:: is needed because the inherited JigLibX field hides the JigLibX namespace
           // inside this class.
           global::JigLibX.Physics.PhysicsSystem.CurrentPhysicsSystem.CollisionSystem.AddCollisionSkin(collision);
        }

        public override void ApplyEffects(BasicEffect effect)
        {
        }
    }
}
