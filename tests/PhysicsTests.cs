/*
 * Checks the physics setup a level uses by building one mountain slice as an immovable triangle
 * mesh and dropping a sphere just above its slope. The slice is set up in the same order as a
 * level's quadrants, and the sphere is added to the same JigLibXPhysics. After two seconds of
 * fixed 1/60 s steps, the sphere must rest at about distance 1 from the surface. After two more
 * seconds it must still rest there and have moved down the slope toward +X.
 */
using System;
using AvatarWrapper.PhysicObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace AvatarWrapper.Tests
{
    public class PhysicsTests
    {
        [Fact]
        public void ASphereDroppedOnAMountainSliceLandsOnItAndSlidesDownTheSlope()
        {
            GameHarness game = new GameHarness();
            JigLibXPhysics physics = new JigLibXPhysics(game.Game.Content, game.Game, null);

            // The first Matterhorn slice, joined to the physics as a level's quadrants are: it
            // falls 30 degrees along +X, from 6500 at x = -5000.
            Quadrant.Init();
            Quadrant slice = new Quadrant();
            slice.Load(-1, -1, 1, game.Game.Content.Load<Model>("Mountains\\Matterhorn\\Matterhorn8x8_01"));
            slice.mountainSlice = new TriangleMeshObject(physics, slice.model, Matrix.Identity, Vector3.Zero);
            // The mesh is made immovable, so only the sphere moves under gravity.
            slice.mountainSlice.body.Immovable = true;
            slice.Sync(physics);
            slice.Activate();

            float slope = MathHelper.ToRadians(30);
            // At x the surface lies at 6500 − (x + 5000)·tan 30°. Subtracting that gives the
            // vertical gap, and multiplying by cos 30° turns it into the distance perpendicular to
            // the slope.
            Func<Vector3, float> aboveSurface = p => (p.Y - 6500f + (p.X + 5000f) * (float)Math.Tan(slope)) * (float)Math.Cos(slope);
            // The sphere starts 3 units vertically above the surface at x = −4900, about 2.6 units
            // perpendicular to it. It therefore falls about 1.6 before resting, where a distance
            // of 1 matches the size argument 1f.
            SphereObject sphere = new SphereObject(physics, physics.sphereModel, 1f, Matrix.Identity,
                                                   new Vector3(-4900, 6500f - 100f * (float)Math.Tan(slope) + 3, -4400));
            physics.AddPhysicsObject(sphere);

            TimeSpan step = TimeSpan.FromSeconds(1 / 60.0);
            // Every update receives the same 1/60 s elapsed time, so 120 updates make two seconds.
            GameTime frame = new GameTime(TimeSpan.Zero, step, TimeSpan.Zero, step);
            for (int i = 0; i < 120; i++)
                physics.Update(frame);
            Vector3 landed = sphere.body.Position;
            // A distance within 5% of 1 means the sphere is lying on the slice, neither sinking
            // into it nor floating.
            Assert.InRange(aboveSurface(landed), 0.95f, 1.05f);

            for (int i = 0; i < 120; i++)
                physics.Update(frame);
            Vector3 later = sphere.body.Position;
            Assert.InRange(aboveSurface(later), 0.95f, 1.05f);
            // The surface falls toward +X, so sliding down it must raise X by more than 2 in the
            // second two seconds.
            Assert.True(later.X > landed.X + 2, "the sphere did not slide down the slope: " + landed + " -> " + later);
        }
    }
}
