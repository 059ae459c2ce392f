/*
 * Plays the story intro as a slideshow of every texture in the content's GameplayIntro folder,
 * then replaces itself with GameplayScreen through LoadingScreen. Each slide fades in, holds,
 * fades out, and then the next begins. curScreen and screenTransitionAlpha carry that state from
 * Update to Draw. Start jumps straight to gameplay, A or B cuts the current slide short, and the
 * second slide plays a thunder sound once.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;

namespace AvatarWrapper
{
    class GameplayIntroScreen : GameScreen
    {
        Texture2D[] introScreens;
        int curScreen = 0;

        float screenTransitionAlpha = 0;
        bool transitioningOn = true;

        int timeSinceScreenAppeared = 0;

        bool exiting = false;

        bool havePlayedLightningSound = false;

        public GameplayIntroScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Slides are loaded by file name without extension, in the order Directory.GetFiles
            // returns them.
            var files = Directory.GetFiles(Path.Combine(Content.RootDirectory, "GameplayIntro"));
            introScreens = new Texture2D[files.Length];
            for (int ix = 0; ix < files.Length; ix++)
            {
                introScreens[ix] = Content.Load<Texture2D>("GameplayIntro\\" +
                    Path.GetFileNameWithoutExtension(files[ix]));
            }

            timeSinceScreenAppeared = Millisecs;
        }

        bool SkipHit
        {
            get
            {
                if (Control.Input.buttonhit_A ||
                Control.Input.buttonhit_B)
                {
                    return true;
                }
                return false;
            }
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!havePlayedLightningSound && curScreen == 1)
            {
                havePlayedLightningSound = true;
                SoundComponent.PlaySound(GameSound.Thunder);
            }

            bool start = false;
            if (Control.Input.buttonhit_start)
            {
                start = true;
            }
            if (transitioningOn)
            {
                // Alpha grows by 0.02 per update, about 50 updates from 0 to 1. The slide then
                // holds until 5000 past timeSinceScreenAppeared or until A or B is hit.
                if (screenTransitionAlpha < 1)
                    screenTransitionAlpha+=0.02f;

                if (Millisecs >= timeSinceScreenAppeared+5000)
                {
                    transitioningOn = false;
                }
                if (SkipHit)
                {
                    transitioningOn = false;
                }
            }
            else
            {
                // Fading out at 0.03 per update takes about 34 updates; once alpha is no longer
                // positive, the next slide starts with a fresh timer.
                if (screenTransitionAlpha > 0)
                    screenTransitionAlpha-=0.03f;
                else
                {
                    transitioningOn = true;
                    curScreen++;
                    // Past the last slide curScreen steps back so Draw keeps a valid index.
                    // transitioningOn stays false, so this branch runs again on every update, and
                    // exiting makes sure the hand-off to gameplay starts only once.
                    if (curScreen >= introScreens.Length)
                    {
                        transitioningOn = false;
                        curScreen--;

                        if (!exiting)
                        {
                            start = true;
                            exiting = true;
                        }
                    }
                    timeSinceScreenAppeared = Millisecs;
                }
            }

            if (start)
            {
                ExitScreen();
                LoadingScreen.Load(ScreenManager, false, null, new GameplayScreen());
            }
        }
        
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            SpriteBatch.Begin();

            // Drawn at a fixed 1280x720 using the lower of the screen's transition alpha and the
            // slide's fade alpha, so both fades apply.
            SpriteBatch.Draw(introScreens[curScreen], ScreenRect,
                new Color(Color.White, Math.Min(this.Alpha, screenTransitionAlpha)));

            SpriteBatch.End();
        }
    }
}
