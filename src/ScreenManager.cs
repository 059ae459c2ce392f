/*
 * Runs the stack of GameScreens. The last screen in the list is the top one. Each frame, Update
 * reads the pads once into an InputState, then walks a copy of the list from the top down: every
 * screen is updated, the first screen that is transitioning on or active gets the input and takes
 * the focus from the screens below it, and every such screen that is not a popup covers the screens
 * below it. Draw draws every screen that is not hidden, bottom to top. The manager also owns what
 * the screens share: the sprite batch, the fonts and a blank texture for fading.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarWrapper
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen instances. It keeps
    /// the screens in a stack, routes input to the topmost active screen, updates every screen and
    /// draws the visible ones.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields
        /// <summary>
        /// The one screen manager of the game, for code that has no screen at hand.
        /// </summary>
        public static ScreenManager screenManager;
        /// <summary>
        /// The game the screen manager belongs to, for objects built outside any screen.
        /// </summary>
        public static Game sGame;

        /// <summary>
        /// The button prompts shown over the screens; set by the game after creating both.
        /// </summary>
        public ButtonPromptsComponent buttonComponent;

        /// <summary>
        /// All screens, bottom first.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// Working copy of the screens for one Update or Draw pass, so screens may add or remove
        /// screens while the pass runs.
        /// </summary>
        List<GameScreen> screensToVisit = new List<GameScreen>();

        InputState input = new InputState();

        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D blankTexture;

        /// <summary>
        /// Set once LoadContent has run; screens added after that load their content at once.
        /// </summary>
        bool isContentLoaded;
        #endregion

        #region Properties
        /// <summary>
        /// A sprite batch shared by all the screens, so each does not need its own.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }
        /// <summary>
        /// The font of menus and body text, shared by all the screens.
        /// </summary>
        public SpriteFont Font
        {
            get { return font; }
        }
        /// <summary>
        /// The same font as Font, for static code and code outside the screens.
        /// </summary>
        public static SpriteFont sFont { get; private set; }
        /// <summary>
        /// The font of titles and headers.
        /// </summary>
        public static SpriteFont Font_Header { get; private set; }
        /// <summary>
        /// The display font of the prompts on the upsell screen.
        /// </summary>
        public static SpriteFont Font_Traktor { get; private set; }
        /// <summary>
        /// The large display font of the scores and the countdown numbers.
        /// </summary>
        public static SpriteFont Font_Traktor_Large { get; private set; }
        #endregion

        #region Initialization
        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            screenManager = this;
            sGame = game;
        }

        /// <summary>
        /// Loads the shared content, then the content of any screen added before. This runs while
        /// the game initializes its components, before the game's own LoadContent, so the fonts
        /// and the sprite batch exist before the game's loader thread starts.
        /// </summary>
        protected override void LoadContent()
        {
            ContentManager content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = content.Load<SpriteFont>("Fonts\\MenuFont");
            sFont = font;
            Font_Header = content.Load<SpriteFont>("Fonts\\Header");
            Font_Traktor = content.Load<SpriteFont>("Fonts\\Traktor");
            Font_Traktor_Large = content.Load<SpriteFont>("Fonts\\TraktorLarge");
            blankTexture = content.Load<Texture2D>("blank");

            isContentLoaded = true;

            foreach (GameScreen screen in screens.ToArray())
            {
                screen.LoadContent();
            }
        }

        /// <summary>
        /// Unloads the content of every screen still on the stack.
        /// </summary>
        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens.ToArray())
            {
                screen.UnloadContent();
            }
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Reads the input and lets each screen run its logic, top screen first.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            input.Update();

            screensToVisit.Clear();
            screensToVisit.AddRange(screens);

            // Without the window's focus no screen has it either.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            for (int i = screensToVisit.Count - 1; i >= 0; i--)
            {
                GameScreen screen = screensToVisit[i];

                // A screen removed by one above it earlier in this pass is done.
                if (!screens.Contains(screen))
                    continue;

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // A screen that removed itself in its update takes neither input nor the focus.
                if (!screens.Contains(screen))
                    continue;

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // The first screen from the top that is on its way in or in gets the input;
                    // the screens below it have lost the focus.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }

                    // A popup leaves the screens below it visible; anything else covers them.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        /// <summary>
        /// Draws every screen that is not hidden, from the bottom up.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            screensToVisit.Clear();
            screensToVisit.AddRange(screens);

            for (int i = 0; i < screensToVisit.Count; i++)
            {
                GameScreen screen = screensToVisit[i];

                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Puts a new screen on top of the stack, controlled by the given player (or by any player
        /// when null), and loads its content.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            screens.Add(screen);

            // Before the manager has loaded its own content, LoadContent loads the screen's too.
            if (isContentLoaded)
                screen.LoadContent();
        }

        /// <summary>
        /// Takes a screen off the stack at once and unloads its content. Screens normally call
        /// GameScreen.ExitScreen instead, so they can transition off first.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // A screen removed twice (an exit during its own exit) unloads once.
            if (!screens.Remove(screen))
                return;

            if (isContentLoaded)
                screen.UnloadContent();
        }

        /// <summary>
        /// Returns a copy of the screens on the stack, bottom first. It is a copy, so screens are
        /// added and removed only through AddScreen and RemoveScreen.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Restarts the clock of every screen (GameScreen.TimeSinceStart) at the current tick
        /// count. ExitScreen calls it, so the screen that gets the focus back waits its input
        /// delay again and does not act on the press that closed the screen above it.
        /// </summary>
        public void ResetGameScreenTime()
        {
            int now = Environment.TickCount;
            for (int i = 0; i < screens.Count; i++)
            {
                screens[i].TimeSinceStart = now;
            }
        }

        /// <summary>
        /// Draws a black rectangle over the whole screen, alpha (0 to 255) opaque, to fade the
        /// screens drawn so far, as popups and transitions do.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin();
            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color(0, 0, 0, (byte)MathHelper.Clamp(alpha, 0, 255)));
            spriteBatch.End();
        }
        #endregion
    }
}
