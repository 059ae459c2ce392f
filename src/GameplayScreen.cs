/*
 * The level: the player's avatar slides down the mountain of LevelSettings.environ for RoundTime,
 * collecting the Acme Man Blast and dodging the Ekyu Young Stench. LoadGameContent (before the
 * level is chosen) builds what does not depend on it: the camera, the physics and the HUD
 * managers. LoadContent then builds the level: the mountain's quadrants get their collision
 * meshes, the pickups are laid along the fall line from the start (none in Free Play), the pickup
 * thread is started and the avatar is dropped at the top as a physics body. Only the quadrants
 * around the avatar take part in collision, and only the pickups of the quadrant it is in are
 * checked, by the pickup thread. The score is the number of Acme Man Blast: every pickup adds or
 * takes one. Air time and grind time are the bonus points the HUD shows beside it. When the time
 * is up, LevelEndScreen replaces the game with the score. Unload frees all of it before the
 * player leaves; Restart frees it and builds it again for a new run.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using JigLibX.Collision;
using AvatarWrapper.PhysicObjects;
#endregion

namespace AvatarWrapper
{
    /// <summary>
    /// The game itself: one timed run down a mountain.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Constants
        /// <summary>
        /// The length of a round, in milliseconds.
        /// </summary>
        const int RoundTime = 90000;

        /// <summary>
        /// Lightnings the player may call in one round (unlimited in Free Play).
        /// </summary>
        const int LightningsPerRound = 5;

        /// <summary>
        /// The upward speed a lightning strike gives the avatar, in units per second.
        /// </summary>
        const float LightningLift = 30f;

        /// <summary>
        /// The radius of the avatar's physics sphere.
        /// </summary>
        const float AvatarRadius = 1f;

        /// <summary>
        /// The avatar is dropped this high above the ground at the start.
        /// </summary>
        const float DropHeight = 2f;

        /// <summary>
        /// Where the avatar starts, on X and Z: near the top edge of the mountain, in the middle
        /// of a row of quadrants. The mountain falls away along +X.
        /// </summary>
        static readonly Vector2 StartPoint = new Vector2(-4900, -3125);

        /// <summary>
        /// The left stick pushes the avatar with this acceleration, in units per second per
        /// second, as long as it is slower than MaxSteerSpeed in that direction. Across the
        /// mountain that takes it at most MaxSteerSpeed * RoundTime (1350 units) from the fall
        /// line, short of the sides (1875 units away).
        /// </summary>
        const float SteerAcceleration = 20f;
        const float MaxSteerSpeed = 15f;

        /// <summary>
        /// The quadrants this close to the avatar take part in collision.
        /// </summary>
        const float ActiveRadius = 100f;

        /// <summary>
        /// Pickups laid on each quadrant the fall line crosses, none nearer the start than
        /// StartClearance.
        /// </summary>
        const int ManBlastsPerQuadrant = 3;
        const int YoungStenchPerQuadrant = 2;
        const float StartClearance = 50f;

        /// <summary>
        /// An Acme Man Blast lies at most this far to either side of the fall line; an Ekyu Young
        /// Stench lies between the two distances, to one side.
        /// </summary>
        const float ManBlastSpread = 4f;
        const float YoungStenchNear = 15f;
        const float YoungStenchFar = 50f;

        /// <summary>
        /// Pickups hover this high above the ground.
        /// </summary>
        const float PickupHeight = 1.5f;

        /// <summary>
        /// The avatar must have been off the ground this long for a landing to sound and rumble.
        /// </summary>
        const int BodyHitAirTime = 200;

        /// <summary>
        /// After the game (re)gains the focus, A and Start wait this long (milliseconds), so the
        /// press that closed the screen above does not act here too.
        /// </summary>
        const int InputDelay = 300;

        /// <summary>
        /// How dark the screen gets while a lightning strikes.
        /// </summary>
        const float MaxScreenDim = 0.5f;
        #endregion

        #region Static Fields
        /// <summary>
        /// The avatar chosen on the avatar selection screen.
        /// </summary>
        public static AvatarDescription playerDescription;

        /// <summary>
        /// True until the first level end; the high score screen then sets its default scores.
        /// </summary>
        public static bool LevelEndScreen_SetDefaultScores = true;

        /// <summary>
        /// The HUD's air time and grind time pictures, also shown by the controls screen.
        /// </summary>
        public static Texture2D UI_AirTime;
        public static Texture2D UI_GrindTime;
        static Texture2D UI_Lightning;

        static Game game;
        static JigLibXPhysics physics;
        static CameraComponent camera;
        static LightningManager lightningManager;
        static MotivationManager motivationManager;
        static CountdownManager countdownManager;
        static LanvaVikPickupHUDAnimationManager pickupHUD;

        /// <summary>
        /// The quadrants of the level being played, a copy of the mountain's list (the pickup
        /// thread clears its list when it is freed).
        /// </summary>
        static List<Quadrant> quadrants;

        /// <summary>
        /// How to Play is shown before the first level of a session only.
        /// </summary>
        static bool haveShownHowToPlay;

        static Random random = new Random();
        #endregion

        #region Fields
        bool isRestart;

        Avatar avatar;
        SphereObject avatarBody;

        int score;
        double timeLeft;
        int lightningsLeft;

        /// <summary>
        /// The quadrant the avatar is in, as last handed to the pickup thread.
        /// </summary>
        int selectedQuad;

        /// <summary>
        /// Set by the avatar's collision callback during the physics step.
        /// </summary>
        bool touchedGround;
        bool isOnGround;
        int timeOffGround;
        #endregion

        #region Initialization
        /// <summary>
        /// A new game.
        /// </summary>
        public GameplayScreen()
            : this(false)
        {
        }

        /// <summary>
        /// A game; a restart is a new run after Restart, which skips How to Play.
        /// </summary>
        public GameplayScreen(bool isRestart)
        {
            this.isRestart = isRestart;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0);
        }

        /// <summary>
        /// Loads the HUD pictures; the game's loader thread calls this.
        /// </summary>
        public static void LoadBackgroundTextures(ContentManager content)
        {
            UI_AirTime = content.Load<Texture2D>(@"UI\AirTime");
            UI_GrindTime = content.Load<Texture2D>(@"UI\GrindTime");
            UI_Lightning = content.Load<Texture2D>(@"UI\LightingUI");
            LanvaVikPickupHUDAnimationManager.Load(content.Load<Texture2D>(@"UI\Acme_Menu"));
        }

        /// <summary>
        /// Builds what every level shares: the camera, the physics and the HUD managers. It runs
        /// before the level is chosen, so nothing here depends on it. A game still loaded is
        /// unloaded first.
        /// </summary>
        public static void LoadGameContent(ContentManager content, GraphicsDevice graphicsDevice, Game g)
        {
            Unload();

            game = g;
            camera = new CameraComponent(graphicsDevice);
            physics = new JigLibXPhysics(content, g, camera);

            lightningManager = new LightningManager();
            motivationManager = new MotivationManager(graphicsDevice);
            countdownManager = new CountdownManager();
            pickupHUD = new LanvaVikPickupHUDAnimationManager(graphicsDevice);
        }

        /// <summary>
        /// Frees the running game and builds the shared parts again (LoadGameContent unloads
        /// first), for a new run of the same level: a GameplayScreen(true) follows.
        /// </summary>
        public static void Restart(ContentManager content, Game g)
        {
            LoadGameContent(content, g.GraphicsDevice, g);
        }

        /// <summary>
        /// Frees the game before the player leaves it: the quadrants leave the collision system,
        /// the pickup thread lets go of them, and the physics and SunBurn's scene are cleared.
        /// </summary>
        public static void Unload()
        {
            if (quadrants != null)
            {
                foreach (Quadrant quad in quadrants)
                {
                    if (quad.mountainSlice != null)
                        quad.Deactivate();
                }
                quadrants = null;
            }

            ThreadedPickupCollisionDetection.Free();

            if (physics != null)
            {
                game.Components.Remove(physics.DebugDrawer);
                physics.PhysicsObjects.Clear();
                physics = null;
            }

            if (SunBurn.renderManager != null)
                SunBurn.renderManager.Clear();
        }

        /// <summary>
        /// Builds the level of LevelSettings.environ and drops the avatar at its top.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // The mountain: each quadrant collides through a mesh of its slice and is drawn by
            // SunBurn until the scene is cleared. The quadrants outlive the level, so the mesh is
            // built the first time the level is played and only pointed at the new physics after
            // (Unload took every slice out of the old one).
            quadrants = new List<Quadrant>(StaticMountainManager.GetMountainQuadrants(LevelSettings.environ));
            foreach (Quadrant quad in quadrants)
            {
                if (quad.mountainSlice == null)
                {
                    quad.mountainSlice = new TriangleMeshObject(physics, quad.model, Matrix.Identity, Vector3.Zero);
                    quad.mountainSlice.body.Immovable = true;
                }
                quad.Sync(physics);
                quad.pickups.Clear();
                quad.curPickupAlpha = 0;
                quad.destPickupAlpha = 0;
                SunBurn.SubmitRenderableObject(quad.model, Matrix.Identity, true, true, ObjectLifeSpan.Scene);
            }

            if (!MainMenuScreen.FREEPLAY)
                PlacePickups();

            // The avatar's body, dropped at the top.
            float groundHeight;
            GetGroundHeight(StartPoint.X, StartPoint.Y, out groundHeight);
            Vector3 start = new Vector3(StartPoint.X, groundHeight + AvatarRadius + DropHeight, StartPoint.Y);

            avatarBody = new SphereObject(physics, physics.sphereModel, AvatarRadius, Matrix.Identity, start);
            avatarBody.PhysicsSkin.callbackFn += AvatarTouchedGround;
            physics.AddPhysicsObject(avatarBody);

            avatar = new Avatar(playerDescription != null ? playerDescription : AvatarDescription.CreateRandom());
            avatar.StartAnimation(AvatarAnimationPreset.Stand0, true);
            UpdateAvatar(start);
            camera.Reset(avatar.Position);

            // The quadrants around the start take part in collision before the first step, and
            // the pickup thread starts on them.
            UpdateQuadrants(null, start);
            ThreadedPickupCollisionDetection.PlayerPosition = start;
            ThreadedPickupCollisionDetection.SelectedQuadIndex = selectedQuad;
            ThreadedPickupCollisionDetection.SetData(quadrants);
            ThreadedPickupCollisionDetection.StartThread();
            lock (ThreadedPickupCollisionDetection.locker)
            {
                ThreadedPickupCollisionDetection.CurCollisionIndex = 0;
            }

            GrindManager.Reset();

            score = 0;
            timeLeft = RoundTime;
            lightningsLeft = LightningsPerRound;

            SoundComponent.StartMusic(GameMusic.GameplayMusic);

            if (MainMenuScreen.ShowHowToPlayAtStartup && !haveShownHowToPlay && !isRestart)
            {
                haveShownHowToPlay = true;
                ScreenManager.AddScreen(new ControlsMenuScreen(ControlsMenuScreen.State.Startup), Control.ControllingPlayer);
            }
        }

        /// <summary>
        /// Lays the pickups on the quadrants the fall line from the start crosses: the Acme Man
        /// Blast on the line, the Ekyu Young Stench beside it.
        /// </summary>
        void PlacePickups()
        {
            foreach (Quadrant quad in quadrants)
            {
                Vector3 min, max;
                GetBounds(quad, out min, out max);
                if (StartPoint.Y < min.Z || StartPoint.Y > max.Z || StartPoint.X + StartClearance > max.X)
                    continue;
                min.X = Math.Max(min.X, StartPoint.X + StartClearance);

                for (int i = 0; i < ManBlastsPerQuadrant; i++)
                {
                    float offset = ((float)random.NextDouble() * 2 - 1) * ManBlastSpread;
                    AddPickup(quad, min, max, offset, true);
                }
                for (int i = 0; i < YoungStenchPerQuadrant; i++)
                {
                    float offset = MathHelper.Lerp(YoungStenchNear, YoungStenchFar, (float)random.NextDouble());
                    AddPickup(quad, min, max, random.Next(2) == 0 ? -offset : offset, false);
                }
            }
        }

        /// <summary>
        /// Adds a pickup at a random place between min.X and max.X, offset from the fall line.
        /// </summary>
        void AddPickup(Quadrant quad, Vector3 min, Vector3 max, float offset, bool isManBlast)
        {
            float x = MathHelper.Lerp(min.X, max.X, (float)random.NextDouble());
            float z = StartPoint.Y + offset;
            float height;
            if (GetGroundHeight(quad, x, z, out height))
                quad.AddPickup(new LanvaVikPickup(new Vector3(x, height + PickupHeight, z), isManBlast));
        }
        #endregion

        #region Mountain Geometry
        /// <summary>
        /// The corners of the box around a quadrant's slice, from the geometry its model carries.
        /// </summary>
        static void GetBounds(Quadrant quad, out Vector3 min, out Vector3 max)
        {
            Vector3[] vertices = (quad.model.Tag as Dictionary<string, object>)["Vertices"] as Vector3[];
            min = new Vector3(float.MaxValue);
            max = new Vector3(float.MinValue);
            foreach (Vector3 v in vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
        }

        /// <summary>
        /// The height of the mountain at (x, z), from the quadrant whose slice lies there.
        /// </summary>
        static bool GetGroundHeight(float x, float z, out float height)
        {
            foreach (Quadrant quad in quadrants)
            {
                if (GetGroundHeight(quad, x, z, out height))
                    return true;
            }
            height = 0;
            return false;
        }

        /// <summary>
        /// The height of a quadrant's slice at (x, z): the triangle below the point, seen from
        /// above, is interpolated there. False when the slice does not reach the point.
        /// </summary>
        static bool GetGroundHeight(Quadrant quad, float x, float z, out float height)
        {
            Dictionary<string, object> data = quad.model.Tag as Dictionary<string, object>;
            Vector3[] vertices = data["Vertices"] as Vector3[];
            int[] indices = data["Indices"] as int[];

            for (int i = 0; i + 2 < indices.Length; i += 3)
            {
                Vector3 a = vertices[indices[i]];
                Vector3 b = vertices[indices[i + 1]];
                Vector3 c = vertices[indices[i + 2]];

                // Barycentric weights of (x, z) in the triangle's outline on the ground.
                float det = (b.Z - c.Z) * (a.X - c.X) + (c.X - b.X) * (a.Z - c.Z);
                if (det == 0)
                    continue;
                float wa = ((b.Z - c.Z) * (x - c.X) + (c.X - b.X) * (z - c.Z)) / det;
                float wb = ((c.Z - a.Z) * (x - c.X) + (a.X - c.X) * (z - c.Z)) / det;
                float wc = 1 - wa - wb;
                if (wa >= 0 && wb >= 0 && wc >= 0)
                {
                    height = wa * a.Y + wb * b.Y + wc * c.Y;
                    return true;
                }
            }
            height = 0;
            return false;
        }
        #endregion

        #region Update
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!IsActive || physics == null)
                return;

            bool acceptButtons = Millisecs >= TimeSinceStart + InputDelay;
            if (acceptButtons && Control.Input.buttonhit_start)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(null), Control.ControllingPlayer);
                return;
            }

            GamePadState gamePadState = GamePad.GetState(Control.ControllingPlayer);

            Steer(gamePadState);
            if (acceptButtons && Control.Input.buttonhit_A)
                CallLightning();

            physics.Update(gameTime);
            Vector3 playerPosition = avatarBody.PhysicsBody.Position;

            UpdateGroundContact(gameTime);
            UpdateQuadrants(gameTime, playerPosition);
            CollectPickups(playerPosition);

            GrindManager.Update(gameTime);

            UpdateAvatar(playerPosition);
            avatar.Update(gameTime);
            camera.Update(gameTime, avatar.Position, gamePadState);

            lightningManager.Update(gameTime);
            ParticleEngine.Update(gameTime);
            pickupHUD.Update(gameTime);
            motivationManager.Update(gameTime, score, avatar.Position, camera.View, camera.Projection);

            timeLeft -= gameTime.ElapsedGameTime.TotalMilliseconds;
            countdownManager.Update(gameTime, (int)timeLeft, timeLeft > 0);

            if (timeLeft <= 0)
                EndLevel();
        }

        /// <summary>
        /// The left stick pushes the avatar the way it points on the screen, gently: down or up
        /// the mountain (X) only while the avatar is slower than MaxSteerSpeed that way, and
        /// across it (Z) likewise, so that in one round it cannot reach the mountain's sides.
        /// </summary>
        void Steer(GamePadState gamePadState)
        {
            Vector2 stick = gamePadState.ThumbSticks.Left;
            Vector3 push = camera.Right * stick.X + camera.Forward * stick.Y;
            if (push.LengthSquared() > 1)
                push.Normalize();

            JigLibX.Physics.Body body = avatarBody.PhysicsBody;
            Vector3 force = Vector3.Zero;
            if (push.X * body.Velocity.X < Math.Abs(push.X) * MaxSteerSpeed)
                force.X = push.X;
            if (push.Z * body.Velocity.Z < Math.Abs(push.Z) * MaxSteerSpeed)
                force.Z = push.Z;

            if (force != Vector3.Zero)
            {
                body.AddWorldForce(force * SteerAcceleration * body.Mass);
                body.SetActive();
            }
        }

        /// <summary>
        /// A lightning strikes the avatar and throws it up into the air, with thunder, rumble and
        /// sparks. Without lightnings left only a dry thunder sounds.
        /// </summary>
        void CallLightning()
        {
            if (!MainMenuScreen.FREEPLAY && lightningsLeft <= 0)
            {
                SoundComponent.PlaySound(GameSound.DryThunder);
                return;
            }
            if (!MainMenuScreen.FREEPLAY)
                lightningsLeft--;

            JigLibX.Physics.Body body = avatarBody.PhysicsBody;
            lightningManager.AddLightning(body.Position);
            SoundComponent.PlaySound(GameSound.Thunder);
            RumbleComponent.SetVibration(Control.ControllingPlayer, 1f, TimeSpan.FromMilliseconds(500));
            for (int i = 0; i < 10; i++)
                ParticleEngine.AddParticle(body.Position, RandomVector(5f), ParticleType.Lightning);

            body.Velocity += Vector3.Up * LightningLift;
            body.SetActive();
        }

        /// <summary>
        /// Called by the physics when the avatar touches the mountain.
        /// </summary>
        bool AvatarTouchedGround(CollisionSkin skin0, CollisionSkin skin1)
        {
            touchedGround = true;
            return true;
        }

        /// <summary>
        /// Touching the ground counts as grinding; landing after some time in the air sounds a
        /// body hit and rumbles.
        /// </summary>
        void UpdateGroundContact(GameTime gameTime)
        {
            if (touchedGround)
            {
                GrindManager.DidCollision();
                if (timeOffGround >= BodyHitAirTime)
                {
                    SoundComponent.PlaySound(GameSound.BodyHit);
                    RumbleComponent.SetVibration(Control.ControllingPlayer, 0.4f, TimeSpan.FromMilliseconds(150));
                }
                timeOffGround = 0;
            }
            else
            {
                timeOffGround += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
            }
            isOnGround = touchedGround;
            touchedGround = false;
        }

        /// <summary>
        /// The quadrants near the avatar take part in collision and show their pickups; the
        /// others leave it. The quadrant the avatar is in becomes the selected one (it stays the
        /// same while the avatar is above or outside them all).
        /// </summary>
        void UpdateQuadrants(GameTime gameTime, Vector3 playerPosition)
        {
            BoundingSphere around = new BoundingSphere(playerPosition, ActiveRadius);
            BoundingSphere at = new BoundingSphere(playerPosition, 0.01f);
            bool found = false;

            for (int i = 0; i < quadrants.Count; i++)
            {
                Quadrant quad = quadrants[i];
                if (quad.Contains(around) != ContainmentType.Disjoint)
                    quad.Activate();
                else
                    quad.Deactivate();

                if (!found && quad.Contains(at) != ContainmentType.Disjoint)
                {
                    selectedQuad = i;
                    found = true;
                }

                quad.destPickupAlpha = quad.IsActive ? 1 : 0;
                if (gameTime != null)
                    quad.UpdateQuadrantFade(gameTime);
            }
        }

        /// <summary>
        /// Counts the pickups the pickup thread found taken in the selected quadrant, then hands
        /// it the avatar's new position and quadrant.
        /// </summary>
        void CollectPickups(Vector3 playerPosition)
        {
            Quadrant quad = quadrants[ThreadedPickupCollisionDetection.SelectedQuadIndex];
            lock (ThreadedPickupCollisionDetection.locker)
            {
                for (int i = 0; i < ThreadedPickupCollisionDetection.CurCollisionIndex; i++)
                {
                    int index = ThreadedPickupCollisionDetection.CurrentIndexesOfCollisions[i];
                    if (index >= quad.pickups.Count || !quad.pickups[index].IsTaken)
                        continue;
                    if (quad.pickups[index].IsManBlast)
                        AddManBlast();
                    else
                        AddYoungStench();
                }
                ThreadedPickupCollisionDetection.CurCollisionIndex = 0;
            }

            ThreadedPickupCollisionDetection.PlayerPosition = playerPosition;
            ThreadedPickupCollisionDetection.SelectedQuadIndex = selectedQuad;
            ThreadedPickupCollisionDetection.Event.Set();
        }

        /// <summary>
        /// One more Acme Man Blast: the score, its burst, the HUD animation, its sound and
        /// sparkles.
        /// </summary>
        void AddManBlast()
        {
            score++;
            ManBlastEffect.Activate();
            pickupHUD.AddAnimation(avatar.Position, camera.View, camera.Projection);
            SoundComponent.PlaySound(GameSound.LanvaVikPickup);
            for (int i = 0; i < 10; i++)
            {
                ParticleEngine.AddParticle(avatarBody.PhysicsBody.Position, RandomVector(3f),
                    ParticleType.GoodPickup1, ParticleType.GoodPickup2, ParticleType.GoodPickup3, ParticleType.GoodPickup4);
            }
        }

        /// <summary>
        /// An Ekyu Young Stench takes an Acme Man Blast away (the score stays at least 0), with
        /// the HUD's loss and a cloud of stench.
        /// </summary>
        void AddYoungStench()
        {
            if (score > 0)
                score--;
            pickupHUD.AddLoss();
            RumbleComponent.SetVibration(Control.ControllingPlayer, 0.75f, TimeSpan.FromMilliseconds(300));
            for (int i = 0; i < 10; i++)
            {
                ParticleEngine.AddParticle(avatarBody.PhysicsBody.Position, RandomVector(2f),
                    ParticleType.StinkCloud, ParticleType.BigStinkCloud, ParticleType.StinkCloudSmall, ParticleType.BadPickup);
            }
        }

        /// <summary>
        /// Puts the avatar's feet under the body's centre and turns it the way it slides.
        /// </summary>
        void UpdateAvatar(Vector3 playerPosition)
        {
            avatar.Position = playerPosition - Vector3.Up * AvatarRadius;

            Vector3 velocity = avatarBody.PhysicsBody.Velocity;
            Vector3 level = new Vector3(velocity.X, 0, velocity.Z);
            if (level.LengthSquared() > 1)
                avatar.Orientation = Matrix.CreateWorld(Vector3.Zero, Vector3.Normalize(level), Vector3.Up);
        }

        /// <summary>
        /// The time is up: the level end screen replaces the game, with the score.
        /// </summary>
        void EndLevel()
        {
            ExitScreen();
            ScreenManager.AddScreen(new LevelEndScreen(score), Control.ControllingPlayer);
        }

        static Vector3 RandomVector(float size)
        {
            return new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1,
                               (float)random.NextDouble() * 2 - 1) * size;
        }
        #endregion

        #region Draw
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            if (physics == null)
                return;

            Matrix view = camera.View;
            Matrix projection = camera.Projection;

            // The pickups of the quadrants near the avatar go to SunBurn with this frame.
            foreach (Quadrant quad in quadrants)
            {
                if (quad.curPickupAlpha <= 0)
                    continue;
                foreach (LanvaVikPickup pickup in quad.pickups)
                    pickup.Draw(gameTime);
            }

            // The physics objects, SunBurn's scene and the sky dome.
            physics.Draw(gameTime);

            avatar.View = view;
            avatar.Projection = projection;
            avatar.Draw(gameTime, isOnGround);

            lightningManager.Draw(gameTime, view, projection);
            LightningEffect.Draw(gameTime, avatar.Position, camera.Position, view, projection);
            ManBlastEffect.Draw(gameTime, avatar.Position, camera.Position, view, projection);
            ParticleEngine.Draw(gameTime, view, projection);

            DrawHud();
        }

        /// <summary>
        /// The HUD: the score and the lightnings left at the top left, the time left at the top
        /// right, the air time and grind time bonus points as GrindManager counts them at the
        /// bottom left, then the pickup animations, the judges' comments and the countdown.
        /// </summary>
        void DrawHud()
        {
            SpriteFont font = ScreenManager.Font;
            Rectangle safe = SafeRect;
            Color color = GetColor(Color.White);

            SpriteBatch.Begin();

            if (lightningManager.ScreenDimVal > 0)
                SpriteBatch.Draw(Blank, ScreenRect, new Color(Color.Black, lightningManager.ScreenDimVal * MaxScreenDim));

            DrawOutlinedString(SpriteBatch, font, "Acme Man Blast: " + score,
                new Vector2(safe.Left, safe.Top), Color.White, Color.Black);

            string timeText = "Time left: " + (int)Math.Ceiling(Math.Max(timeLeft, 0) / 1000);
            DrawOutlinedString(SpriteBatch, font, timeText,
                new Vector2(safe.Right - font.MeasureString(timeText).X, safe.Top), Color.White, Color.Black);

            SpriteBatch.Draw(UI_Lightning, new Rectangle(safe.Left, safe.Top + 50, 40, 40), color);
            DrawOutlinedString(SpriteBatch, font,
                "Lightning: " + (MainMenuScreen.FREEPLAY ? "unlimited" : lightningsLeft.ToString()),
                new Vector2(safe.Left + 50, safe.Top + 50), Color.White, Color.Black);

            SpriteBatch.Draw(UI_AirTime, new Rectangle(safe.Left, safe.Bottom - 100, 40, 40), color);
            DrawOutlinedString(SpriteBatch, font, "Air time: " + (int)GrindManager.AirTime,
                new Vector2(safe.Left + 50, safe.Bottom - 100), Color.White, Color.Black);

            SpriteBatch.Draw(UI_GrindTime, new Rectangle(safe.Left, safe.Bottom - 50, 40, 40), color);
            DrawOutlinedString(SpriteBatch, font, "Grind time: " + (int)GrindManager.GrindTime,
                new Vector2(safe.Left + 50, safe.Bottom - 50), Color.White, Color.Black);

            pickupHUD.Draw(SpriteBatch);
            motivationManager.Draw(SpriteBatch);
            countdownManager.Draw(SpriteBatch);

            SpriteBatch.End();
        }
        #endregion
    }
}
