/*
 * Shows a two-page help overlay on top of another screen and handles paging through it. The static
 * Load must run first, because it builds the shared HowToPlay diagram and icon textures that every
 * instance draws. Each instance's LoadContent then relabels that shared diagram. Update moves
 * curScreen between 0 and 1 from stick and button input, and Draw picks the page from curScreen.
 * The State passed to the constructor decides whether pause-style button prompts are added and
 * released, or a "Press A to continue" line is drawn and pressing A on the last page closes the
 * screen.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace AvatarWrapper
{
    public class ControlsMenuScreen : GameScreen
	{
        /// <summary>
        /// Chooses between two behaviours. Pause adds A/B prompts and wraps back to page 0 after
        /// the last page. Startup draws the continue prompt and exits when A is pressed past the
        /// last page.
        /// </summary>
        public enum State : byte
        {
            Pause,
            Startup,
	    }
  
		#region Fields
        State state;


	    const string contentReadyStr = "Press     to continue";

        /// <summary>
        /// These are static, so every ControlsMenuScreen shares them, and they stay null until Load
        /// has been called.
        /// </summary>
        static HowToPlay howToPlay;
        static Texture2D lanvaVikTexture;
        static Texture2D youngStenchTexture;
        static Texture2D lightningTexture;

        int curScreen;
        bool alphaDir;

		#endregion

		/// <summary>
		/// Loads the shared diagram and icon textures once. It needs a live ContentManager and
		/// GraphicsDevice and must be called before any instance's LoadContent.
		/// </summary>
		static public void Load(ContentManager content, GraphicsDevice gd)
		{
            BloomComponent.TransitionTo(BloomSettings.PresetSettings[1], true);
            ControlsMenuScreen.howToPlay = new HowToPlay(content, AvatarWrapper.ScreenManager.Font_Header, gd.Viewport, gd);
            lanvaVikTexture = content.Load<Texture2D>(@"UI\Acme_Menu");
            youngStenchTexture = content.Load<Texture2D>(@"UI\Stench_Menu");
            lightningTexture = content.Load<Texture2D>(@"UI\LightingUI");
		}

		#region Initialization

		/// <summary>
		/// Constructor.
		/// </summary>
        public ControlsMenuScreen(State s)
		{
		    state = s;

			IsPopup = true;

			TransitionOnTime = TimeSpan.FromSeconds(0.3);
			TransitionOffTime = TimeSpan.FromSeconds(0.3);
            // Records the open time so Update can ignore input for the first 500 ms, and the press
            // that opened this screen does not also page or close it.
            TimeSinceStart = Environment.TickCount;
            curScreen = 0;
		}

		public override void LoadContent()
		{
			base.LoadContent();

            BloomComponent.TransitionTo(BloomSettings.PresetSettings[1], true);

            // Every instance draws the same static HowToPlay, so it is reset and given this
            // screen's control labels each time a screen loads.
            ControlsMenuScreen.howToPlay.Reset();
            howToPlay.LeftThumbStickText = "Move";
            howToPlay.RightThumbStickText = "Camera";
            howToPlay.LeftTriggerText = "Zoom Out";
            howToPlay.RightTriggerText = "Zoom In";
            howToPlay.StartButtonText = "Pause";
            howToPlay.AButtonText = "Lightning";

            // Prompts are added only in Pause mode, which matches the ReleasePrompts call in
            // OnTransitionOff that also runs only for Pause.
            if (state == State.Pause)
            {
                ButtonPromptsComponent.AddPrompt("a", "Next", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomLeft);
                ButtonPromptsComponent.AddPrompt("b", "Back", new Vector2(40, 40), ScreenManager.Font, ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
            }
        }
        
        public override void OnTransitionOff()
        {
            base.OnTransitionOff();

            // restore bloom
            BloomComponent.TransitionTo(BloomSettings.PresetSettings[0], false);

            if (state == State.Pause)
                ButtonPromptsComponent.ReleasePrompts();
        }
		#endregion

		#region Update and Draw
        float curAlpha = 1;

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (Environment.TickCount > TimeSinceStart + 500)
            {
                // Any sideways stick input steps one page in that direction. Going past page 1
                // wraps to 0 here, and going below 0 is wrapped to 1 further down.
                if (Control.Input.Velocity.X != 0)
                {
                    curScreen += Control.Input.Velocity.X > 0 ? 1 : -1;
                    if (curScreen > 1)
                        curScreen = 0;
                }

                // A advances a page. Past page 1, Startup exits and pins curScreen at 1 so the
                // last page keeps drawing while the screen transitions off, while Pause wraps to
                // page 0.
                if (Control.Input.buttonhit_A)
                {
                    curScreen++;
                    if (curScreen > 1)
                    {
                        if (state == State.Startup)
                        {
                            ExitScreen();
                            curScreen = 1;
                        }
                        else
                        {
                            curScreen = 0;
                        }
                    }
                }

                if (curScreen < 0)
                    curScreen = 1;

                if (curScreen > 1)
                    curScreen = 0;

                // start is a back button, start must be pressed since you wont know when to press left and right
                if (Control.Input.buttonhit_B || Control.Input.buttonhit_select || Control.Input.buttonhit_start)
                    ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // update the fades
            if (alphaDir)
                curAlpha += 0.03f;
            else
                curAlpha -= 0.03f;
            if (curAlpha > 1)
                alphaDir = false;
            if (curAlpha < 0)
                alphaDir = true;


            base.Draw(gameTime);
            BloomComponent.Draw(gameTime);

            SpriteBatch.Begin();

            switch (curScreen)
            {
                // Page 0 is the custom help page. Each text row sits at startPos, with its icon
                // drawn to the left of the text.
                case 0:
                    {
                        var font = ScreenManager.Font;
                        var col = new Color(Color.White, TransitionAlpha);
                        var outlineCol = new Color(Color.Black, TransitionAlpha);

                        var outlinePos = new Vector2(0f, 0f);

                        var titlePos = new Vector2(SafeRect.Center.X - AvatarWrapper.ScreenManager.Font_Header.MeasureString("How to Play").X/2, SafeRect.Top + 60);

                        // how to play
                        SpriteBatch.DrawString(AvatarWrapper.ScreenManager.Font_Header, "How to Play", titlePos,
                            new Color(Color.Orange, Alpha));

                        var startPos = new Vector2(SafeRect.Left + 200, SafeRect.Top + 140);

                        // These are vertical row offsets from startPos. The rows start at top+140,
                        // then top+230 (L), top+320 (UP*2) and top+410 (PY), and Pad places the
                        // second bonus icon 30 px below the PY row.
                        const int L = 90;
                        const int UP = 90;
                        const int PY = 270;
                        const int Pad = 30;

                        // Show collecting
                        DrawOutlinedString(SpriteBatch, font, "Collect the Acme Man Blast!", startPos, outlinePos, col, outlineCol);
                        SpriteBatch.Draw(lanvaVikTexture, new Vector2(startPos.X - 60, startPos.Y - 25), col);

                        DrawOutlinedString(SpriteBatch, font, "Avoid the Ekyu Young Stench!", startPos+new Vector2(0, L), outlinePos, col, outlineCol);
                        SpriteBatch.Draw(youngStenchTexture, new Vector2(startPos.X - 60, startPos.Y - 25 + L), col);

                        DrawOutlinedString(SpriteBatch, font, "Use Lightning!", new Vector2(startPos.X, startPos.Y + UP * 2), outlinePos, col, outlineCol);
                        // The lightning icon is drawn at half its texture size, while the air and
                        // grind icons below use 0.75 scale.
                        SpriteBatch.Draw(lightningTexture, new Rectangle((int)(startPos.X - 20 - 50), (int)(startPos.Y - 15 + UP * 2), (lightningTexture.Width / 2), (lightningTexture.Height / 2)), col);

                        DrawOutlinedString(SpriteBatch, font, "Sail through the air or bounce\nalong the ground for bonus points!",
                            new Vector2(startPos.X, startPos.Y - 2 + PY), outlinePos, col, outlineCol);

                        // draw airtime and grindtime
                        SpriteBatch.Draw(GameplayScreen.UI_AirTime, new Rectangle((int)(startPos.X - 20 - 50), (int)(startPos.Y - 20 + PY), (int)(GameplayScreen.UI_AirTime.Width * .75f), (int)(GameplayScreen.UI_AirTime.Height * .75f)), col);
                        SpriteBatch.Draw(GameplayScreen.UI_GrindTime, new Rectangle((int)(startPos.X - 20 - 50), (int)(startPos.Y + Pad + PY), (int)(GameplayScreen.UI_GrindTime.Width * .75f), (int)(GameplayScreen.UI_GrindTime.Height * .75f)), col);
                        break;
                    }
                case 1:
                    {
                        // The transition alpha is scaled by 1/255 into the 0–1 factor passed to
                        // HowToPlay.Draw.
                        howToPlay.Draw(ScreenManager.SpriteBatch, TransitionAlpha / 255f);
                        break;
                    }
            }


            // Shows "1/2" or "2/2". The text is centred using the width of "2/2", so the counter
            // does not shift when the page changes.
            string showingNums = (curScreen+1).ToString() + "/2";
            float wid = AvatarWrapper.ScreenManager.Font_Header.MeasureString("2/2").X;

            SpriteBatch.DrawString(AvatarWrapper.ScreenManager.Font_Header, showingNums, new Vector2(SafeRect.Center.X - wid / 2, SafeRect.Top), new Color(Color.White, TransitionAlpha));

            // after ready to play screen
            if (state == State.Startup)
            {
                var rec = SafeRect;
                // contentReadyStr has a run of spaces, and the A button icon is drawn 115 px from
                // the string's left edge to fill that gap.
                int contentReadyPos = (int)(rec.Center.X - ScreenManager.Font.MeasureString(contentReadyStr).X / 2);

                SpriteBatch.DrawString(ScreenManager.Font, contentReadyStr, new Vector2(contentReadyPos, SafeRect.Bottom - 40), new Color(Color.White, Alpha));
                // 1 - sin(t*0.0125) runs from 0 to 2, roughly once every 503 ms. Clamped to
                // 0.25–1, this makes the icon pulse without ever fully vanishing. Math.Min keeps
                // it no brighter than the screen's own fade.
                SpriteBatch.Draw(ButtonPromptsComponent.xboxButtonA, new Rectangle(contentReadyPos + 115, SafeRect.Bottom - 38, 40, 40), new Color(Color.White, Math.Min(MathHelper.Clamp((float)(1 - Math.Sin(Environment.TickCount * 0.0125f)), 0.25f, 1), Alpha)));
            }

            SpriteBatch.End();
        }

        #endregion
	}
}
