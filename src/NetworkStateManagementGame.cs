/*
 * Sets up the game with a 1280x720 back buffer, the SunBurn renderer, the screen manager and a set
 * of service components, including the shared button-prompt component. LoadContent puts the static
 * asset loads of many subsystems into one handler on loadEvent, fires it once through StartLoad,
 * and then pushes the splash screen, so the splash is added while MultithreadedLoading runs the
 * loads. MenuContentLoaded is raised partway through that sequence, after the menu assets and
 * before quadrant, collision and mountain setup. A storage-cancel handler shows a notice from a
 * thread-pool thread.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarWrapper
{
    class NetworkStateManagementGame : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;
        /// <summary>
        /// Volatile so that the write made inside the loading work is seen by readers on other
        /// threads.
        /// </summary>
        public static volatile bool MenuContentLoaded = false;

        /// <summary>
        /// Constructs a new NetworkStateManagementGame object.
        /// </summary>
        public NetworkStateManagementGame()
        {
            Content.RootDirectory = "Content";

            // Create the graphics device manager.
            graphics = new GraphicsDeviceManager(this);

            // Set up for a 1280x720 screen.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            // SunBurn is initialised with the device manager before any component is added; its
            // content is loaded later in the load handler.
            SunBurn.Init(Services, graphics, this);

            // Instantiate the screen manager object, which is a regular game
            // component that takes care of managing our gamescreens.
            screenManager = new ScreenManager(this);

            // Add the screen manager to our Components collection.
            Components.Add(screenManager);
            buttonComponent = new ButtonPromptsComponent(this);
            Components.Add(buttonComponent);
            // The screen manager and the static buttonComponent field share one prompt component
            // instance.
            screenManager.buttonComponent = buttonComponent;

            // Add a GamerServicesComponent to our Components collection.
            Components.Add(new GamerServicesComponent(this));

            Components.Add(new HighscoreComponent(this, null, "The MANLY Game for MANLY Men"));
            Components.Add(new ControlManager(this));
            Components.Add(new StorageComponent(this));
            Components.Add(new AwardComponent(this));
            Components.Add(new TellAFriendComponent(this));
            Components.Add(new BuyMeComponent(this));
            Components.Add(new RumbleComponent(this));
            Components.Add(new SoundComponent(this));

            // When storage selection is cancelled, a thread-pool task tries for up to 5000 ms to
            // show a message box, so the handler itself returns without waiting on the Guide.
            StorageComponent.OnCancel += (sender, e) =>
            {
                ThreadPool.QueueUserWorkItem

                (

                    delegate
                    {
                        bool messageShown = false;
                        int time = Environment.TickCount;
                        while (messageShown == false && Environment.TickCount < time + 5000)
                        {
                            // Sleep(0) yields the rest of the time slice between polls instead of
                            // blocking.
                            Thread.Sleep(0);
                            if (!Guide.IsVisible)
                            {
                                // BeginShowMessageBox can throw if the Guide becomes busy between
                                // the check and the call; the exception is dropped and the loop
                                // retries until the 5-second window ends, after which no message
                                // is shown.
                                try
                                {
                                    Guide.BeginShowMessageBox("Storage Device", "No storage device selected! Saving will be disabled until you select a storage device from the Options menu.",
                                                            new string[] { "Continue" }, 0, MessageBoxIcon.Alert, null, null);
                                    messageShown = true;
                                }
                                catch { }
                            }
                        }
                    }
                );
            };
        }


        public static ButtonPromptsComponent buttonComponent;

        /// <summary>
        /// Holds the one-shot load handler; StartLoad invokes it and then clears it.
        /// </summary>
        private static event EventHandler loadEvent;

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();

            // Input control is initialised before content loading starts.
            Control.Init();

            loadEvent += (sender, e) =>
            {
                MultithreadedLoading.Load(delegate
                {
                    BackgroundScreen.Load(Content);
                    MainMenuScreen.LoadMoreStaticContent(Content);
                    AwardComponent.LoadContent(screenManager.SpriteBatch);
                    ControlsMenuScreen.Load(Content, GraphicsDevice);
                    SoundComponent.Load(Content);
                    BloomComponent.LoadContent(this);
                    Avatar.Initialize(GraphicsDevice, Content);
                    Avatar.LoadContent();
                    SunBurn.Load(this, Content, Components, Services);
                    LanvaVikPickup.Load(Content);
                    // The prompt list and textures are created here, so prompts can only be added
                    // once this step has run.
                    ButtonPromptsComponent.Initialize(Content, screenManager.SpriteBatch);
                    ParticleEngine.Load(this, Content, GraphicsDevice);
                    CylinderDrawingComponent.Load(Content, GraphicsDevice);
                    MotivationManager.Load(screenManager.Font);
                    LoadingScreen.Load(Content);
                    MessageBoxScreen.Load(Content);
                    LevelEndScreen.Load(Content);
                    SkyDome.Load(Content, graphics.GraphicsDevice.Viewport.AspectRatio);
                    Sprite.Load(GraphicsDevice);
                    GameplayScreen.LoadBackgroundTextures(Content);
                    LightningEffect.Load(Content, GraphicsDevice);
                    ManBlastEffect.Load(Content, GraphicsDevice);
                    MenuScreen_MainMenu.LoadStaticContent(Content);
                    GameAdv.Load(Content, GraphicsDevice);
                    // Menu assets are ready at this point; the remaining steps set up gameplay
                    // data.
                    MenuContentLoaded = true;

                    Quadrant.Init();

                    JigLibX.Collision.CollisionInfo.Setup();
                    StaticMountainManager.StartLoading(Content);                    
                });
            };

            // Loading is started before the splash screen is added.
            StartLoad();
            screenManager.AddScreen(new SplashScreen(), null);
        }

        public static void StartLoad()
        {
            loadEvent(null, null);
            // With the field null, another StartLoad call would throw a NullReferenceException
            // unless a handler has been added again.
            loadEvent = null;
        }


        /// <summary>
        /// UnloadContent will be called once per game.
        /// </summary>
        protected override void UnloadContent()
        {
            base.UnloadContent();
        }


        /// <summary>
        /// Draws the game from background to foreground.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);

            // The real drawing happens inside the screen manager component.
            base.Draw(gameTime);
        }
    }
}
