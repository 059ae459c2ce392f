/*
 * Shows the startup splash: a MatrixDropComponent animates on a black screen under a bloom preset,
 * then the screen hands off to SunburnSplashScreen through LoadingScreen. The start tick is taken
 * in the constructor and taken again once content is loaded. The loaded flag keeps the timed
 * hand-off from firing before LoadContent has run. Any player pressing A, X, Y or Start skips
 * ahead; otherwise the screen moves on by itself after a fixed delay.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarWrapper
{
    class SplashScreen : GameScreen
    {
        MatrixDropComponent matrix;

        int ticks = 0;
        bool loaded = false;
        public SplashScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(2.0);
            TransitionOffTime = TimeSpan.FromSeconds(2.0);
            // Bloom preset 3 is applied here and preset 0 is brought back in OnTransitionOff, so
            // the splash look lasts only while this screen is up.
            BloomComponent.TransitionTo(BloomSettings.PresetSettings[3], true);
            TimeSinceStart = Environment.TickCount;
        }
        public override void OnTransitionOff()
        {
            base.OnTransitionOff();
            BloomComponent.TransitionTo(BloomSettings.PresetSettings[0], false);
        }
        public override void LoadContent()
        {
            base.LoadContent();
            matrix = new MatrixDropComponent();
            matrix.LoadContent(Content, SpriteBatch, this.ScreenManager.GraphicsDevice);

            // Resetting elapsed time and the start tick here keeps the time spent loading content
            // from counting toward the automatic hand-off.
            ScreenManager.Game.ResetElapsedTime();
            TimeSinceStart = Environment.TickCount;
            

            loaded = true;
        }
        public override void UnloadContent()
        {
            base.UnloadContent();
            
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            matrix.Update(gameTime);
            


            bool allowinput = false;
            for (PlayerIndex ix = PlayerIndex.One; ix <= PlayerIndex.Four; ix++)
            {
                GamePadState padstate = GamePad.GetState(ix);
                if (padstate.IsButtonDown(Buttons.A) || 
                    padstate.IsButtonDown(Buttons.Y) || padstate.IsButtonDown(Buttons.X) || padstate.IsButtonDown(Buttons.Start))
                {
                    allowinput = true;
                }
            }

            if (loaded && IsActive && Environment.TickCount >= TimeSinceStart + 6000)
            {
                    // Only this inner test decides when the screen advances. With TimeSinceStart
                    // at 50000 the outer test passes from 56000, but the screen moves on only once
                    // TickCount exceeds 61000.
                    if (Environment.TickCount > TimeSinceStart + 1000 + 10000)
                {
                    allowinput = true;
                }
            }
            if (allowinput && !IsExiting) //force sunburn to load and then move on, once
            {

                ExitScreen(); 
                LoadingScreen.Load(ScreenManager, false, null,  new SunburnSplashScreen());
            }
            
        }
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            matrix.Draw(gameTime);

            if (TransitionPosition > 0)
               ScreenManager.FadeBackBufferToBlack(255 - this.TransitionAlpha);
        }
    }
}
