/*
 * Owns a physics world and the objects in it. The constructor sets up the physics system with a
 * grid collision system, registers a disabled debug drawer as a game component and loads shape
 * models from content. Each frame, Update clears the debug drawer's vertices, steps the simulation
 * by the elapsed seconds, then lets each object update. Draw has each object draw before calling
 * SunBurn.Render with the camera's view and projection.
 */
using System.Collections.Generic;
using System.Linq;
using JigLibX.Physics;
using JigLibX.Collision;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    public class JigLibXPhysics
    {
        /// <summary>
        /// Objects are updated and drawn each frame in insertion order; AddPhysicsObject appends to
        /// this list.
        /// </summary>
        public List<PhysicObjects.PhysicObject> PhysicsObjects;

        CameraComponent camera;

        public PhysicsSystem PhysicsSystem;
        DebugDrawer debugDrawer;

        public Model boxModel;
        public Model sphereModel;
        public Model capsuleModel;
        public Model terrainModel;
        public Model carModel;
        public Model wheelModel;
        public Model staticModel;
        public Model planeModel;
        public Model pinModel;

        Game game;

        public void AddPhysicsObject(PhysicObjects.PhysicObject physicObject)
        {
            PhysicsObjects.Add(physicObject);
        }

        public CameraComponent Camera
        {
            get { return this.camera; }
        }

        public DebugDrawer DebugDrawer
        {
            get { return this.debugDrawer; }
        }

        public Game Game
        {
            get { return this.game; }
        }

        public JigLibXPhysics(ContentManager content, Game game, CameraComponent cam)
        {
            this.game = game;
            this.camera = cam;
            //the "world"
            PhysicsObjects = new List<PhysicObjects.PhysicObject>();
            
            //create the JigLib physics system
            PhysicsSystem = new PhysicsSystem();
            PhysicsSystem.CollisionSystem = new CollisionSystemGrid(32, 32, 32, 30, 30, 30);
            // Freezing lets bodies that come to rest stop being simulated until disturbed; sweep
            // tests check the path a body moves along during a step, not just its end position.
            PhysicsSystem.EnableFreezing = true;
            PhysicsSystem.SolverType = PhysicsSystem.Solver.Normal;
            PhysicsSystem.CollisionSystem.UseSweepTests = true;

            debugDrawer = new DebugDrawer(game);
            // Registered but disabled, so it draws nothing until Enabled is set; Update still
            // clears its vertex data every frame.
            debugDrawer.Enabled = false;
            game.Components.Add(debugDrawer);
            debugDrawer.DrawOrder = 1;

            //Load the models from the .x assests used by the physics engine
            boxModel = content.Load<Model>("JigLibX\\box");
            sphereModel = content.Load<Model>("JigLibX\\sphere");
            capsuleModel = content.Load<Model>("JigLibX\\capsule");

            staticModel = content.Load<Model>("JigLibX\\staticmesh");
            planeModel = content.Load<Model>("JigLibX\\plane");
            pinModel = content.Load<Model>("JigLibX\\pin");
        }

        public void Update(GameTime gameTime)
        {
            //Clear the debug drawer data
            debugDrawer.ClearVertexData();

            //Update the JigLibX physics system
            PhysicsSystem.Integrate((float)gameTime.ElapsedGameTime.TotalSeconds);

            //Update the physics world 
            foreach (PhysicObjects.PhysicObject physicsObject in PhysicsObjects)
            {
                // Runs after Integrate, so each object updates from this step's simulation
                // results.
                physicsObject.Update(gameTime);
            }
        }

        public void Draw(GameTime gameTime)
        {
            //Render the physics objects
            foreach (PhysicObjects.PhysicObject physicsObject in PhysicsObjects)
            {
                physicsObject.Draw(gameTime);
            }

            SunBurn.Render(gameTime, Camera.View, Camera.Projection);
        }

        

        class ImmovableSkinPredicate : CollisionSkinPredicate1
        {
            public override bool ConsiderSkin(CollisionSkin skin0)
            {
                // Accepts only skins attached to a movable body; a skin with no owner, or whose
                // owner is immovable, is skipped.
                if (skin0.Owner != null && !skin0.Owner.Immovable)
                    return true;
                return false;
            }
        }
    }
}
