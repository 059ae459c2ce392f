/*
 * Moves the game from one set of screens to another. Load tells every current screen to exit and
 * puts a loading screen on top. The loading screen waits until it is fully on and the only screen
 * left; having drawn itself alone once, it removes itself on the next update and adds the screens
 * it was given. Adding them loads their content, which may take a while, so a slow load first shows
 * "Loading..." with a spinning icon, and the game's clock is reset afterwards so the time spent
 * loading does not reach the new screens as one long frame.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarWrapper
{
    /// <summary>
    /// The loading screen coordinates transitions between screens: the old screens transition
    /// off, then the new screens are loaded and shown.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        #region Fields
        /// <summary>
        /// The spinning loading icon, shared with the saving popup.
        /// </summary>
        public static Texture2D loadingTex;

        const string loadingMessage = "Loading...";

        bool loadingIsSlow;
        bool otherScreensAreGone;
        GameScreen[] screensToLoad;

        /// <summary>
        /// How far the loading icon has turned.
        /// </summary>
        float rotation;
        #endregion

        #region Initialization
        /// <summary>
        /// The constructor is private: loading screens are started through Load.
        /// </summary>
        private LoadingScreen(bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Loads the loading icon; the game's loader thread calls this.
        /// </summary>
        public static void Load(ContentManager content)
        {
            loadingTex = content.Load<Texture2D>("UI\\Loading");
        }

        /// <summary>
        /// Activates the loading screen: every current screen exits, and once they are gone the
        /// given screens are added for the controlling player.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer,
                                params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            LoadingScreen loadingScreen = new LoadingScreen(loadingIsSlow, screensToLoad);

            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Once the previous screens are gone, swaps this screen for the screens to load.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                    bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            rotation += (float)gameTime.ElapsedGameTime.TotalSeconds * 5;

            if (otherScreensAreGone)
            {
                ScreenManager manager = ScreenManager;

                manager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                        manager.AddScreen(screen, ControllingPlayer);
                }

                // The screens may have taken long to load; do not let the game try to catch up
                // on the time that passed.
                manager.Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Notes when this is the only screen left, and shows the loading message for a slow
        /// load, so that it is on screen while the new screens load.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The new screens are added by the next Update, after one frame in which this screen
            // was drawn alone.
            if (ScreenState == ScreenState.Active && ScreenManager.GetScreens().Length == 1)
                otherScreensAreGone = true;

            if (!loadingIsSlow)
                return;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Color color = new Color(Color.White, TransitionAlpha);

            Vector2 textSize = font.MeasureString(loadingMessage);
            Vector2 textPosition = new Vector2(SafeRect.Center.X - textSize.X / 2,
                                               SafeRect.Center.Y - textSize.Y / 2);

            spriteBatch.Begin();

            spriteBatch.DrawString(font, loadingMessage, textPosition, color);

            // The icon spins below the message, once the loader thread has loaded it.
            if (loadingTex != null)
            {
                spriteBatch.Draw(loadingTex,
                                 new Vector2(SafeRect.Center.X, textPosition.Y + textSize.Y + loadingTex.Height),
                                 null, color, rotation,
                                 new Vector2(loadingTex.Width / 2, loadingTex.Height / 2), 1,
                                 SpriteEffects.None, 0);
            }

            spriteBatch.End();
        }
        #endregion
    }
}
