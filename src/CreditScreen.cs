/*
 * Shows a scrolling credits popup. LoadContent reads Credits.txt from the content root and splits
 * it into centered rows of at most 40 characters. Draw places each row by its row number plus one
 * shared vertical offset. Update drifts that offset upward on a timer and lets any gamepad's left
 * stick or D-pad scroll it. It also fades the stick and button prompts out after a second without
 * manual scrolling, and on an A, B, X, Y, start or select hit it fades the text and exits. Bloom
 * switches to one preset on load and back to the first one when the screen transitions off.
 */
#region the usings
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace AvatarWrapper
{
    public class CreditScreen : GameScreen
    {
        /// <summary>
        /// Added to the prompt labels' Y so their text sits lower beside the 40-pixel icons.
        /// </summary>
        public const int FONT_Y_OFFSET = 5;
        /// <summary>
        /// Serves both as the wrap width in characters for AddLine and, in Draw, as the pixel
        /// spacing between rows, the culling margin and the prompt icon size.
        /// </summary>
        const int MaxCharsInLine = 40;

        /// <summary>
        /// Opacity of the stick and button prompts; Update eases it toward DestAlpha by 0.02 per
        /// update, and Draw pulls it down once the screen is leaving.
        /// </summary>
        float alpha = 0f;
        float DestAlpha = 1f;
        Texture2D xboxButtonA;
        Texture2D xboxButtonB;
        Texture2D xboxButtonX;
        Texture2D xboxButtonY;
        Texture2D xboxDPad;
        Texture2D xboxLeftThumbstick;

        public List<TextLine> TextList;
        /// <summary>
        /// Shared vertical shift of all credit rows in pixels; it starts 600 down, falls 2 every 25
        /// ms, and the screen exits below -2200, so unattended scrolling covers 2800 pixels in
        /// about 35 seconds.
        /// </summary>
        int YOffSet = 600;
        /// <summary>
        /// Running count of rows created, used as each new row's 1-based id.
        /// </summary>
        int TotalText = 0;
        /// <summary>
        /// Tick count at construction; button hits are ignored for 500 ms after it.
        /// </summary>
        public int TimeSinceStart;
        /// <summary>
        /// Tick count of the last manual scroll; the prompts stay visible for 1000 ms after it.
        /// </summary>
        int TimeSinceMove;
        /// <summary>
        /// TextAlpha eases toward this value; a button hit sets it to 0 to start the exit.
        /// </summary>
        float TextDestAlpha = 1f;
        SpriteFont font;
        PlayerIndex playerIndex;
        bool alwaysGoDown = false;
        /// <summary>
        /// Starts at 0, so the first update always passes the 25 ms check and scrolls.
        /// </summary>
        int TimeSinceLastMove;
        /// <summary>
        /// Starts at 0 and rises 0.005 per update, so the credits fade in over about 200 updates.
        /// </summary>
        float TextAlpha = 0f;
        bool Exiting = false;
        /// <summary>
        /// Tick count when exiting began; the screen exits at the latest 2000 ms later, even if the
        /// fade is unfinished.
        /// </summary>
        int ExitStartTime;

        public CreditScreen(PlayerIndex pi)
        {
            TransitionOffTime = TimeSpan.FromSeconds(.5);
            TransitionOnTime = TimeSpan.FromSeconds(.5);

            TextList = new List<TextLine>();
            playerIndex = pi;
            IsPopup = true;

            // Both timers start at construction, so the prompts show for the first second and
            // button hits wait half a second.
            TimeSinceStart = Environment.TickCount;
            TimeSinceMove = Environment.TickCount;

            ButtonPromptsComponent.ReleasePrompts();
        }

        bool goingdown = false;
        float promptAlpha = 0f;
        /// <summary>
        /// Splits text into consecutive chunks of up to MaxCharsInLine characters, each becoming
        /// its own row with the next id and a left edge that centers it in the safe area; a
        /// 95-character line gives rows of 40, 40 and 15 characters. font must already be set.
        /// </summary>
        private void AddLine(string text, bool header)
        {
            // A do-while, so an empty string still adds one empty row and blank lines of the file
            // keep their vertical gap.
            do
            {
                TotalText++;

                TextLine tl = new TextLine();
                int textsize = Math.Min(MaxCharsInLine, text.Length);
                tl.text = text.Substring(0, textsize);
                tl.id = TotalText;
                // Centers the chunk by subtracting half its measured width, taken with the regular
                // font, from the safe area's midpoint.
                tl.X = (int)(SafeRect.X + (SafeRect.Width / 2) - (font.MeasureString(tl.text).X / 2) + 1);
                tl.header = header;

                TextList.Add(tl);
                // Drops the consumed chunk; the loop ends when nothing is left.
                text = text.Substring(textsize, text.Length - textsize);
            } while (text.Length > 0);
        }

        public override void OnTransitionOff()
        {
            base.OnTransitionOff();

            // Returns bloom to the first preset, undoing the switch made in LoadContent.
            BloomComponent.TransitionTo(BloomSettings.PresetSettings[0], false);

            // Makes Draw fade the prompts out while the screen transitions off.
            alwaysGoDown = true;
            MainMenuScreen.AddButtonPrompts();
        }

        public override void LoadContent()
        {
            BloomComponent.TransitionTo(BloomSettings.PresetSettings[1], true);

            base.LoadContent();
            xboxButtonA = ButtonPromptsComponent.xboxButtonA;
            xboxButtonB = ButtonPromptsComponent.xboxButtonB;
            xboxButtonX = ButtonPromptsComponent.xboxButtonX;
            xboxButtonY = ButtonPromptsComponent.xboxButtonY;
            xboxDPad = ButtonPromptsComponent.xboxDPad;
            xboxLeftThumbstick = ButtonPromptsComponent.xboxLeftThumbstick;
            // Must be set before the AddLine calls below, which measure text with it.
            font = ScreenManager.Font;

            //create list of credits
            FileStream fs = File.OpenRead(Path.Combine(Content.RootDirectory, "Credits.txt"));
            StreamReader sw = new StreamReader(fs);
            string creditdata = sw.ReadToEnd();
            sw.Close();
            sw.Dispose();
            fs.Close();
            fs.Dispose();
            // Each newline-separated line becomes one or more rows; a leading '[' marks a header,
            // is stripped, and selects the header font for every row of that line.
            foreach (string s in creditdata.Split('\n'))
            {
                bool header = false;
                string s2 = s;
                if (s.Length > 0 && s[0] == '[')
                {
                    header = true;
                    s2 = s.Substring(1, s.Length - 1);
                }
                AddLine(s2, header);
            }

            // Resets elapsed time after the file read so the time spent loading is not counted as
            // one long frame.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // only update if this screen is the focused screen
            if (IsActive)
            {
                if (YOffSet < -2200)
                    ExitScreen();

                int tickcount = Environment.TickCount;
                // Auto-scroll follows wall-clock ticks rather than the update count: at most 2
                // pixels per 25 ms.
                if (tickcount > TimeSinceLastMove + 25)
                {
                    TimeSinceLastMove = tickcount;
                    YOffSet -= 2;
                }

                // Prompts fade out once 1000 ms pass without manual scrolling and fade back in
                // when scrolling resumes.
                if (Environment.TickCount > TimeSinceMove + 1000)
                {
                    DestAlpha = 0f;
                }
                else
                {
                    DestAlpha = 1f;
                }
                if (alpha < DestAlpha)
                {
                    alpha += .02f;
                }
                if (alpha > DestAlpha)
                {
                    alpha -= .02f;
                }
                if (TextAlpha < TextDestAlpha)
                {
                    TextAlpha += .005f;
                }
                if (TextAlpha > TextDestAlpha)
                {
                    TextAlpha -= .02f;
                }
                // Checked after the fade step, so TextAlpha has already risen from 0 to 0.005 and
                // the first update does not exit; after a button hit TextAlpha falls 0.02 per
                // update, so from 1 it reaches 0 in about 50 updates.
                if (TextAlpha <= 0f || (Exiting && Environment.TickCount >= ExitStartTime + 2000))
                {
                    ExitScreen();
                }
                // Button hits count only from 500 ms after construction.
                if (Environment.TickCount >= TimeSinceStart + 500)
                {
                    if (Control.Input.buttonhit_A ||
                        Control.Input.buttonhit_B ||
                        Control.Input.buttonhit_X ||
                        Control.Input.buttonhit_Y ||
                        Control.Input.buttonhit_start ||
                        Control.Input.buttonhit_select)
                    {
                        goingdown = true;
                        alwaysGoDown = true;
                        TextDestAlpha = 0f;
                        ExitStartTime = Environment.TickCount;
                        Exiting = true;
                    }
                }

                // Each of the four pads is polled, and their effects add up: two pads pushing up
                // move the text 8 pixels per update. Up raises the offset and moves the text down;
                // both directions reset the prompt timer.
                for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; pi++)
                {
                    GamePadState gs = GamePad.GetState(pi);
                    if (gs.ThumbSticks.Left.Y > 0.5f ||
                        gs.DPad.Up == ButtonState.Pressed)
                    {
                        YOffSet += 4;
                        TimeSinceMove = Environment.TickCount;
                    }

                    if (gs.ThumbSticks.Left.Y < -0.5f ||
                        gs.DPad.Down == ButtonState.Pressed)
                    {
                        YOffSet -= 4;
                        TimeSinceMove = Environment.TickCount;
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            BloomComponent.Draw(gameTime);

            base.Draw(gameTime);

            if (IsActive)
            {
                promptAlpha += .03f;
            }
            if (goingdown)
            {
                promptAlpha -= 0.12f;
            }
            if (promptAlpha > 1f)
            {
                promptAlpha = 1f;
            }
            if (promptAlpha < 0f)
            {
                promptAlpha = 0f;
            }
            // While the screen is leaving, the prompts lose 0.03 opacity on each draw.
            if (alwaysGoDown)
            {
                alpha -= .03f;
            }

            Viewport v = ScreenManager.GraphicsDevice.Viewport;
            Rectangle safeRect = v.TitleSafeArea;

            SpriteBatch sb = ScreenManager.SpriteBatch;
            sb.Begin();

            foreach (TextLine text in TextList)
            {
                // Rows are 40 pixels apart by id; with safe Y 36 and the starting offset 600, row
                // 1 is at 36 + 40 + 600 + 1 = 677.
                int yPos = safeRect.Y + text.id * MaxCharsInLine + YOffSet + 1;
                
                // Rows lying more than a row height outside the viewport are skipped.
                if (yPos <= -MaxCharsInLine)
                    continue;
                if (yPos >= ScreenManager.GraphicsDevice.Viewport.Height + MaxCharsInLine)
					continue;

                sb.DrawString(text.header ? ScreenManager.Font_Header : font, text.text, new Vector2(text.X, yPos),
                    new Color(Color.Black, TextAlpha));
                sb.DrawString(text.header ? ScreenManager.Font_Header : font, text.text, new Vector2(text.X, yPos), 
                    new Color(Color.White, TextAlpha));
            }

            // Draw the Button Prompts
            {
                // Prompts are laid out in two rows from the safe area's top-left: stick and D-pad
                // icons with "Move" at the top, and A and B icons with "Continue" 44 pixels below.
                // Icons are 40 pixels square, and labels start 90 pixels in.
                Vector2 p = new Vector2(safeRect.X, safeRect.Y);
                int xboxBtnWidth = MaxCharsInLine;
                int xboxButtonHeight = MaxCharsInLine;
                int ySpace = 4;
                int xtextFromOffX = 90; //from the left
                int ytextFromOffY = MaxCharsInLine;

                Rectangle a = new Rectangle((int)p.X, (int)p.Y + ytextFromOffY + ySpace, xboxBtnWidth, xboxButtonHeight);
                Rectangle b = new Rectangle((int)p.X + MaxCharsInLine, (int)p.Y + ytextFromOffY + ySpace, xboxBtnWidth, xboxButtonHeight);
                Color btnColor = new Color(Color.White, alpha);

                sb.Draw(xboxButtonA, a, btnColor);
                sb.Draw(xboxButtonB, b, btnColor);

                sb.DrawString(ScreenManager.Font, "Continue", new Vector2(p.X + xtextFromOffX, p.Y + ytextFromOffY + FONT_Y_OFFSET), btnColor); 



                int textFromOff = 0;
                
                Rectangle lThumb = new Rectangle((int)p.X, (int)p.Y + textFromOff, MaxCharsInLine, MaxCharsInLine);
                Rectangle dPad = new Rectangle((int)p.X + MaxCharsInLine, (int)p.Y + textFromOff, MaxCharsInLine, MaxCharsInLine);

                sb.Draw(xboxLeftThumbstick, lThumb, btnColor);
                sb.Draw(xboxDPad, dPad, btnColor);

                sb.DrawString(ScreenManager.Font, "Move", new Vector2(p.X + xtextFromOffX, p.Y + textFromOff + FONT_Y_OFFSET), btnColor); 

            }

            sb.End();
            // END RENDER
        }

        /// <summary>
        /// One display row of the credits: its text chunk, the 1-based row id that sets its Y in
        /// Draw, a precomputed centered X, and whether it uses the header font.
        /// </summary>
        public class TextLine
        {
            public string text;
            public int id;
            public int X;
            public bool header;
        }
    }
}
