/*
 * Turns a model's HeightMapInfo tag into static JigLibX terrain collision. The height grid is
 * copied cell by cell into a JigLibX Array2D, and a Heightmap primitive is built centred at the
 * given X/Z shift with terrainScale as the cell size on both axes. The skin is then added straight
 * to the current collision system. Rendering uses per-pixel lighting.
 */
using JigLibX.Geometry;
using JigLibX.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using JigLibX.Collision;

namespace AvatarWrapper.PhysicObjects
{
    public class HeightmapObject : PhysicObject
    {
        public HeightmapObject(JigLibXPhysics jiglibx, Model model, Vector2 shift)
            : base(jiglibx, model)
        {
            body = new Body();
            // The skin has no owner body and the body is never enabled, so the terrain takes part
            // in collisions but is never moved by the simulation.
            collision = new CollisionSkin(null);

            HeightMapInfo hInfo = model.Tag as HeightMapInfo;
            JigLibX.Utils.Array2D heights = new JigLibX.Utils.Array2D(hInfo.heights.GetLength(0), hInfo.heights.GetLength(1));
            for (int i = 0; i < hInfo.heights.GetLength(0); i++)
                for (int j = 0; j < hInfo.heights.GetLength(1); j++)
                    heights.SetAt(i, j, hInfo.heights[i, j]);

            body.MoveTo(new Vector3(shift.X, 0, shift.Y), Matrix.Identity);
            collision.AddPrimitive(new Heightmap(heights, shift.X, shift.Y, hInfo.terrainScale, hInfo.terrainScale),
                (int)MaterialTable.MaterialID.UserDefined, new MaterialProperties(0.7f,0.7f,0.6f));

            PhysicsSystem.CurrentPhysicsSystem.CollisionSystem.AddCollisionSkin(collision);
        }

        public override void ApplyEffects(BasicEffect effect)
        {
            effect.PreferPerPixelLighting = true;
        }
    }
}
