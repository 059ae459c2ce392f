/*
 * Shows a blinking "Press Start" prompt over the game logo and waits for any of the four gamepads
 * to press A or Start. After that press, it asks for a storage device at most once per process. If
 * a device is chosen, it pushes a SaveGameScreen that loads menu data; otherwise it goes straight
 * on. The addMenu flag is set either directly or by that screen's callbacks, and the next Update
 * reads it to exit this screen and add MainMenuScreen. Update also runs the fade and the logo
 * animation state machine.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;


namespace AvatarWrapper
{
    class PressStartScreen : GameScreen
    {
        /// <summary>
        /// Update's switch has a branch only for PoppingIn and TransitioningOff, so nothing in the
        /// logo changes while the state is Idle.
        /// </summary>
        enum logoState
        {
            PoppingIn,
            Idle,
            TransitioningOff,
        }

        const string msg = "Press Start";
        Vector2 msgPos = Vector2.Zero;

        /// <summary>
        /// fade moves toward destFade; a press sets destFade to 0, which fades the prompt text out
        /// through Draw.
        /// </summary>
        float destFade = 1;
        float fade = 0;
        
        

        public PressStartScreen()
        {
            IsPopup = true;
            
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            
        }


        public override void LoadContent()
        {
            base.LoadContent();

            int milliTime = 0;
            // Blocks this call in 50 ms sleeps until the menu content flag is set, and gives up
            // once milliTime passes 10000, after 201 sleeps.
            while (!NetworkStateManagementGame.MenuContentLoaded)
            {
                milliTime += 50;
                Thread.Sleep(50);
                if (milliTime > 10000)
                {
                    break;
                }
            }

            // Centers the prompt horizontally in the safe area, 80 pixels above its bottom edge.
            msgPos = new Vector2(this.SafeRect.Center.X - ScreenManager.Font.MeasureString(msg).X / 2,
                SafeRect.Bottom - 80);


            // Plays the Main Game music

            SoundComponent.StartMusic(GameMusic.MenuMusic);
        }

        float logoAlpha;
        float logoScale;
        float logoBackFade;
        float logoBackRot;
        /// <summary>
        /// Starts the logo at the center of a 1280x720 screen.
        /// </summary>
        Vector2 logoPos = new Vector2(1280, 720) / 2;
        Vector2 destLogoPos = new Vector2(1280, 720) / 2;
        logoState state = logoState.PoppingIn;
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Snaps fade to its target when it is within one 0.02 step, so it does not bounce
            // around it; for example fade 0.99 with target 1 becomes exactly 1.
            if (MathHelper.Distance(fade, destFade) <= 0.02f)
                fade = destFade;
            else
            {
                if (fade < destFade)
                    fade += 0.02f;

                if (fade > destFade)
                    fade -= 0.02f;
            }

            logoBackRot += 0.02f;

            switch (state)
            {
                case logoState.PoppingIn:
                    if (logoScale < 0.8f)
                        logoScale += 0.06f;
                    else logoScale = 0.8f;
                    // Logo alpha is derived from logoScale using the 0 to 0.8 and 0 to 1 ranges,
                    // and the backdrop fade copies it.
                    logoAlpha = MathHelperExtensions.Lerp(0f, 0.8f, 0f, 1f, logoScale);
                    logoBackFade = logoAlpha;
                    break;
                case logoState.TransitioningOff:

                    
                    if (logoScale > 0.4f)
                        logoScale -= 0.02f;
                    else logoScale = 0.4f;
                    logoBackFade = Alpha;
                    logoAlpha = Alpha;

                    destLogoPos = new Vector2(SafeRect.Right - 100, SafeRect.Top + 96);

                    Vector2 dir = destLogoPos - logoPos;
                    dir.Normalize();

                    // Moves the logo 20 pixels per update toward the top-right target, then snaps
                    // the last 21 pixels or less so it does not overshoot.
                    if (Vector2.Distance(logoPos, destLogoPos) > 21)
                    {
                        logoPos = logoPos + dir * 20;
                    }
                    else
                    {
                        logoPos = destLogoPos;
                    }

                    break;
            }

            

            // Input is ignored for the first 500 ms after TimeSinceStart, so a press carried over
            // from the previous screen is not taken as a new one.
            if (this.IsActive && Millisecs >= this.TimeSinceStart + 500)
            {
                // Once set, this flag stops later presses, including another controller checked in
                // the same loop, from starting the transition again.
                if (haveTransitionedOff == false)
                {
                    // Gets the input from the first controller that presses A
                    for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four;p++ )
                    {
                        GamePadState padState = GamePad.GetState(p);

                        // If either the A or start button are pressed, exit to main menu
                        if (padState.IsButtonDown(Buttons.A) || padState.IsButtonDown(Buttons.Start))
                        {
                            destFade = 0;
                            state = logoState.TransitioningOff;
                            
                            SoundComponent.PlaySound(GameSound.MenuSelect2);
                            // Finds out if the player has already chosen a Storage Device (in case there are multiple controllers)
                            haveTransitionedOff = true;
                            // haveAskedForStorage is static, so the device selector is opened at
                            // most once per process, even if this screen is created again.
                            if (haveAskedForStorage == false)
                            {
                                StorageComponent.BeginStorageDeviceSelection();
                                haveAskedForStorage = true;
                                waitingForStorageDeviceToFinish = true;
                            }
                        }
                    }
                }


                // Exit to the Main Menu
                if (addMenu)
                {
                    // Resetting addMenu after adding the screen means the main menu is added only
                    // once.
                    ExitScreen();
                    ScreenManager.AddScreen(new MainMenuScreen(), null);
                    addMenu = false;
                }


                // Wait for Storage Device to finish (Yes/No dialog)
                if (waitingForStorageDeviceToFinish &&
                    StorageComponent.GetStorageState() != StorageDeviceState.IsRequested)
                {
                    // Waits until the selection dialog has finished; a Selected device leads to
                    // the loading screen, and any other result goes straight to the menu.
                    waitingForStorageDeviceToFinish = false;
                    if (StorageComponent.GetStorageState() == StorageDeviceState.Selected)
                    {
                        // All three callbacks set addMenu, and the first one also calls
                        // MainMenuScreen.Load before doing so.
                        ScreenManager.AddScreen(new SaveGameScreen(delegate(object t, EventArgs a) { MainMenuScreen.Load(); addMenu = true; },
                            delegate(object t, EventArgs a) { addMenu = true; },
                            delegate(object t, EventArgs a) { addMenu = true; },
                            "Load completed!", "An error has occurred.\nPlease check your storage device.",
                            false,
                            true,
                            "Loading...", "Please do not remove\n the storage device"),
                            Control.ControllingPlayer);
                    }
                    else
                    {
                        addMenu = true;
                    }
                }
            }
            
            
        }
        bool haveTransitionedOff;
        static bool haveAskedForStorage = false;

        bool waitingForStorageDeviceToFinish = false;
        /// <summary>
        /// Marked volatile so that writes made from the SaveGameScreen callbacks are seen by
        /// Update.
        /// </summary>
        private volatile bool addMenu = false;

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // The sine of the tick count times 0.004, clamped to 0..1, makes the prompt blink with
            // a period of about 1571 ms; taking the minimum with fade lets the fade-out override
            // the blink.
            float sinAlpha = MathHelper.Clamp((float)Math.Sin((Environment.TickCount) * 0.004f), 0, 1);
            float minAlpha = Math.Min(fade, sinAlpha);
            Color pressTextColor = new Color(Color.White, minAlpha);
            this.SpriteBatch.Begin();
            this.SpriteBatch.DrawString(this.ScreenManager.Font, msg, msgPos, pressTextColor);
            // Draws the logo 100 pixels above the safe-area center, with its origin at the middle
            // of the texture and scaled by Alpha.
            this.SpriteBatch.Draw(MainMenuScreen.TheMANLYGame_logo, new Vector2(SafeRect.Center.X,
                        SafeRect.Center.Y - 100), null, new Color(Color.White, TransitionAlpha), 0,
                        new Vector2(MainMenuScreen.TheMANLYGame_logo.Width / 2, MainMenuScreen.TheMANLYGame_logo.Height / 2), Alpha, SpriteEffects.None, 0);
            
            this.SpriteBatch.End();
        }
    }
}
