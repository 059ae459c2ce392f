/*
 * One cell of a grid that splits the world: it holds pickups, a mountain-slice physics object, a
 * world-space bounding box and a pickup fade value. Init must run before Load, because SetupXY
 * reads the static coords table. Activate and Deactivate add the slice's body and skin to the
 * physics system or remove them, and IsActive makes a repeated call do nothing. Contains tests a
 * sphere against the cell's box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using AvatarWrapper.PhysicObjects;

namespace AvatarWrapper
{
    class Quadrant
    {
        /// <summary>
        /// Cell edge length in world units; together with Offset, grid x 0 spans -3750 to -2500 and
        /// x 3 spans 0 to 1250.
        /// </summary>
        const int SquareSize = 1250;
        const int QuadSizeOffset = 0;
        private BoundingBox box;
        public List<LanvaVikPickup> pickups;
        public TriangleMeshObject mountainSlice;
        public float X;
        public float Y;
        public Vector2 Position = Vector2.Zero;
        public int Index;
        public bool IsOnSide;
        public float curPickupAlpha;
        public float destPickupAlpha;
        public bool IsActive;

        private static Vector2[] coords;

        public Model model;
        /// <summary>
        /// Moves curPickupAlpha toward destPickupAlpha by 0.001875 per ms and snaps to it once
        /// within one step, so a full 0-to-1 fade takes about 533 ms.
        /// </summary>
        public void UpdateQuadrantFade(GameTime gameTime)
        {
            float trans = (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.0625) * 0.03f;

            if (MathHelper.Distance(curPickupAlpha, destPickupAlpha) <= trans)
            {
                curPickupAlpha = destPickupAlpha;
                return;
            }
            if (curPickupAlpha < destPickupAlpha)
            {
                curPickupAlpha += trans;
                return;
            }
            else
            {
                curPickupAlpha -= trans;
                return;
            }
        }

        private Vector3 Offset = new Vector3(-3750, 0, -3750);

        /// <summary>
        /// Fills 64 positions row by row with 0.5 spacing; for example, entry 9 is (0.5, 0.5).
        /// </summary>
        public static void Init()
        {
            coords = new Vector2[64];

            int i = 0;
            for (int y = 0; y < 8; y++)
            {
                for (int x = 0; x < 8; x++)
                {
                    coords[i] = new Vector2(x * 0.5f, y * 0.5f);
                    i++;
                }
            }
        }

        void SetupXY()
        {
            // Index is 1-based here, so Index 1 reads coords[0]; Index 0 would be out of range.
            this.Position = coords[Index-1];
            this.X = this.Position.X;
            this.Y = this.Position.Y;
            // With 0.5 spacing, coordinate 3 is reached at column or row 6. For example, Index 7
            // gives coords[6] = (3, 0), which counts as a side cell.
            this.IsOnSide = X == 0 || X == 3 || Y == 0 || Y == 3;
        }

        public void Sync(JigLibXPhysics jiglibx)
        {
            this.mountainSlice.JigLibX = jiglibx;
        }

        /// <summary>
        /// The IsActive check keeps the skin from being added to the collision system twice.
        /// </summary>
        public void Activate()
        {
            if (!this.IsActive)
            {
                this.mountainSlice.body.SetActive();
                this.mountainSlice.body.EnableBody();
                JigLibX.Physics.PhysicsSystem.CurrentPhysicsSystem.CollisionSystem.AddCollisionSkin(this.mountainSlice.collision);
                IsActive = true;
            }
        }

        public void Deactivate()
        {
            if (this.IsActive)
            {
                this.mountainSlice.body.DisableBody();
                this.mountainSlice.body.SetInactive();

                JigLibX.Physics.PhysicsSystem.CurrentPhysicsSystem.CollisionSystem.RemoveCollisionSkin(this.mountainSlice.collision);
                IsActive = false;
            }
        }

        /// <summary>
        /// Grid x and y set the bounding box independently of the Position that SetupXY takes from
        /// index. The box spans heights -1000 to 7000.
        /// </summary>
        public void Load(int x, int y, int index, Model m)
        {
            this.model = m;
            this.Index = index;
            SetupXY();

            box = new BoundingBox(new Vector3(SquareSize * x, -1000, SquareSize * y) + Offset,
                new Vector3(SquareSize * x + SquareSize,
                    7000, SquareSize * y + SquareSize) + Offset);

            pickups = new List<LanvaVikPickup>();
        }

        public void AddPickup(LanvaVikPickup pickup)
        {
            this.pickups.Add(pickup);
        }

        /// <summary>
        /// val starts as Disjoint and is then overwritten by the box test.
        /// </summary>
        public ContainmentType Contains(BoundingSphere sphere)
        {
            ContainmentType val = ContainmentType.Disjoint;
            box.Contains(ref sphere, out val);
            return val;
        }

        /// <summary>
        /// Draws the cell's box outline in colour c for visual checking.
        /// </summary>
        public void Draw(GraphicsDevice gd, Matrix view, Matrix proj, Color c)
        {
            BoundingBoxRenderer.Render(box, gd, view, proj, c);
        }
    }
}
