using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    /// <summary>
    /// BackgroundScreen is a separate screen component which draws a background image.
    /// It always sits at the bottom of the screen manager, so all other screens are on top of it.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        #region Fields

        private static Texture2D backgroundTexture;

        private static volatile bool isLoaded = false;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public static void Load(ContentManager content)
        {
            backgroundTexture = content.Load<Texture2D>(@"UI\Backing02");

            isLoaded = true;
        }
        /// <summary>
        /// Loads graphics for the background screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        public override void Draw(GameTime gameTime)
        {
            if (!isLoaded)
            {
                return;
            }
            // Draw the background rectangle.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            byte fade = TransitionAlpha;

            spriteBatch.Begin(SpriteBlendMode.None);

            spriteBatch.Draw(backgroundTexture, fullscreen, new Color(fade, fade, fade));

            spriteBatch.End();
        }
        #endregion
    }
}
