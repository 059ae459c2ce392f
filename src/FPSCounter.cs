/*
 * Measures frames per second by counting calls to UpdateManual and dividing by the real time they
 * span, refreshing the value after each interval of just over one second, and draws it as an
 * integer at the top of the screen. As a component it does both from Draw, so the count reflects
 * drawn frames. The counters are static, so every instance shares one count.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    public class FPSCounter : DrawableGameComponent
    {
        private static float updateInterval = 1.0f;
        private static float timeSinceLastUpdate = 0.0f;
        private static float framecount = 0;

        private static float fps = 0;
        public static float FPS
        {
            get { return fps; }
        }

        public FPSCounter(Game game)
            : base(game)
        {
            this.Enabled = true;
           
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        /// <summary>
        /// Example: 61 frames over 1.02 s gives an fps of about 59.8. The 0.02 s beyond the
        /// interval is carried into the next window rather than dropped.
        /// </summary>
        public static void UpdateManual(GameTime gameTime)
        {
            float real = (float)(gameTime.ElapsedRealTime.TotalSeconds);
            framecount++;
            timeSinceLastUpdate += real;

            if (timeSinceLastUpdate > updateInterval)
            {
                fps = framecount / timeSinceLastUpdate;
                framecount = 0;
                timeSinceLastUpdate -= updateInterval;
            }
        }

        public static event EventHandler<EventArgs> Updated;

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            UpdateManual(gameTime);
            ManualDraw();
        }

        public static void ManualDraw()
        {
            ScreenManager.screenManager.SpriteBatch.Begin();
            ScreenManager
                .screenManager
                .SpriteBatch
                .DrawInt32(ScreenManager.screenManager.Font, (int)FPS, new Vector2(1000, 0), Color.White);
            ScreenManager.screenManager.SpriteBatch.End();
        }

    }
}
