/*
 * Runs an intro screen of falling green character trails that leave behind the letters of a
 * message, then fades everything out. LoadContent must run first: it takes the device and sprite
 * batch, loads fonts and the background sound, builds the binary-digit grid, creates one drop per
 * message letter and stamps the start time. Each Update eases the shared alpha toward its target,
 * spawns a random drop while dropping is allowed, and moves every drop; a letter drop that reaches
 * its row hands its letter to TextHolder. Draw plays the sound once and draws the trails and the
 * landed letters.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace AvatarWrapper
{
    public class MatrixDropComponent
    {
        /// <summary>
        /// When set, a grid of flickering 0s and 1s is updated and drawn behind the trails.
        /// </summary>
        bool BinaryOn = false;
        SoundEffect effect;
        SpriteBatch spriteBatch;
        GraphicsDevice GraphicsDevice;

        #region variables

        private Random random = new Random();
        /// <summary>
        /// Range in ms for each binary digit's random flip interval; the upper bound is exclusive.
        /// </summary>
        private int MinBinaryChangeDelay = 50;
        private int MaxBinaryChangeDelay = 120;
        List<BinaryDigit> binaryDigits = new List<BinaryDigit>();
        List<MatrixDrop> matrixDrops = new List<MatrixDrop>();
        /// <summary>
        /// At 2 ms this is shorter than a frame, so in effect a new random drop spawns on every
        /// Update until CanDrop is cleared.
        /// </summary>
        TimeSpan TimeDelayForMatrixDrop = TimeSpan.FromMilliseconds(2);
        /// <summary>
        /// Three sizes, chosen for each drop by its Position.Z minus one.
        /// </summary>
        SpriteFont[] MatrixFont = new SpriteFont[3];
        /// <summary>
        /// Cleared 6 s after start; after that only drops already in the list keep falling.
        /// </summary>
        bool CanDrop = true;
        /// <summary>
        /// Target that Update moves curAlpha toward; it is set to 0 at 13 s to fade the screen out.
        /// </summary>
        float destAlpha = 1;
        #endregion

        #region binary things

        /// <summary>
        /// Fills the viewport with digits every 7 px across and 10 px down, starting at -1. A
        /// viewport 1280 px wide gets 183 columns, at -1, 6, … 1273.
        /// </summary>
        private void SetupBinary()
        {
            int horz = -1;
            while (horz < GraphicsDevice.Viewport.Width)
            {
                int vert = -1;
                while (vert < GraphicsDevice.Viewport.Height)
                {
                    BinaryDigit b = new BinaryDigit();
                    b.Position = new Vector2(horz, vert);
                    float bind = (float)random.NextDouble();
                    if (bind > 0.5f)
                        b.digit = 1;
                    else
                        b.digit = 0;
                    b.ChangeDelay = random.Next(MinBinaryChangeDelay, MaxBinaryChangeDelay);
                    b.TimeSinceChange = 0;
                    binaryDigits.Add(b);
                    vert += 10;
                }
                horz += 7;
            }
        }

        /// <summary>
        /// TimeSinceChange holds the tick count of the last flip. A digit re-rolls to 0 or 1 once
        /// its random delay has passed, so the digits flicker out of step, and all of them flip on
        /// the first call.
        /// </summary>
        private void UpdateBinary()
        {
            int time = Environment.TickCount;
            foreach (BinaryDigit d in binaryDigits)
            {
                if (time > d.TimeSinceChange + d.ChangeDelay)
                {
                    float bind = (float)random.NextDouble();
                    if (bind > 0.5f)
                        d.digit = 1;
                    else
                        d.digit = 0;
                    d.ChangeDelay = random.Next(MinBinaryChangeDelay, MaxBinaryChangeDelay);
                    d.TimeSinceChange = time;
                }
            }
        }

        /// <summary>
        /// Dark green, faded by curAlpha together with everything else.
        /// </summary>
        private void DrawBinary(SpriteBatch spriteBatch)
        {
            foreach (BinaryDigit d in binaryDigits)
            {
                spriteBatch.DrawInt32(BinaryFont, d.digit, d.Position, new Color(new Color(30, 50, 30), curAlpha));
            }
        }

        #endregion

        #region MatrixDropComponentStuff

        SpriteFont BinaryFont;

        /// <summary>
        /// Must be called before Update or Draw, because both use the device, batch and fonts set
        /// here. The start time is taken last, so the 6 s and 13 s cut-offs count from the end of
        /// loading.
        /// </summary>
        public void LoadContent(ContentManager content, SpriteBatch spriteBatch, GraphicsDevice graphicsDevice)
        {
            this.GraphicsDevice = graphicsDevice;
            this.spriteBatch = spriteBatch;
            MatrixFont[0] = content.Load<SpriteFont>(@"Matrix\Font1");
            MatrixFont[1] = content.Load<SpriteFont>(@"Matrix\Font2");
            MatrixFont[2] = content.Load<SpriteFont>(@"Matrix\Font3");
            BinaryFont = content.Load<SpriteFont>(@"Matrix\binaryFont");
            effect = content.Load<SoundEffect>(@"Matrix\background");
            
            SetupBinary();
            AddMatrixMessage("RENLAVIAGAMES", 340);
            TimeSinceStart = Environment.TickCount;
        }

        /// <summary>
        /// Centres the message by Font1's measured width but places letters every 20 px; a skipped
        /// space still keeps its 20 px slot.
        /// </summary>
        private void AddMatrixMessage(string msg, int ypos)
        {
            int xpos = (int)(GraphicsDevice.Viewport.TitleSafeArea.Center.X - MatrixFont[0].MeasureString(msg).X / 2f);
            for (int i = 0; i < msg.Length; i++)
            {
                if (msg[i] == ' ')
                    continue;
                AddChar(msg[i], ypos, xpos + i * 20, i);
            }
        }

        private void AddChar(char c, int destYpos, int xPos, int indexofString)
        {
            // The letter goes into a random trail row from 0 to 7, and the drop starts 330 to 1029
            // px above the top. Letters therefore land at different times and the word appears
            // piece by piece.
            MatrixDrop mdrop = new MatrixDrop(c, random.Next(0, 8), destYpos);
            mdrop.Position = new Vector3(xPos, -30 - (random.Next(300, 1000)), 1);
            matrixDrops.Add(mdrop);
            TimeSinceMatrixDrop = Environment.TickCount;
        }

        int TimeSinceStart;
        public void Update(GameTime gameTime)
        {
            // Fades in at 0.02 per update, 50 updates from 0 to 1, and out at 0.03, 34 updates
            // from 1 to 0. The clamps catch the overshoot of the last step.
            if (curAlpha < destAlpha)
            {
                curAlpha += 0.02f;
            }
            else if (curAlpha > destAlpha)
            {
                curAlpha -= 0.03f;
            }
            if (curAlpha > 1f)
                curAlpha = 1f;
            if (curAlpha < 0f)
                curAlpha = 0f;



            if (Environment.TickCount >= TimeSinceStart + 6000)
            {
                CanDrop = false;
            }
            if (Environment.TickCount >= TimeSinceStart + 13000)
            {
                destAlpha = 0f;
            }

            #region check for new updates

            if (Environment.TickCount > TimeSinceMatrixDrop + TimeDelayForMatrixDrop.TotalMilliseconds && CanDrop)
            {
                MatrixDrop mdrop = new MatrixDrop(true);
                // Z is 1 or 2 here. It picks Font1 or Font2 and sets the fall speed to 5.5 or 4 px
                // per update.
                mdrop.Position = new Vector3(random.Next(0, GraphicsDevice.Viewport.Width), -30, random.Next(1, 3));

                // Nine rows of random characters with codes 32–125, each with its own change
                // delay; a last time of 0 makes every row change on its first Update.
                for (int i = 0; i < 9; i++)
                {
                    mdrop.Chr[i] = (char)random.Next(32, 126);
                    mdrop.Chr_DelayTimes[i] = random.Next(0, 100);
                    mdrop.Chr_LastTime[i] = 0;
                }
                matrixDrops.Add(mdrop);
                TimeSinceMatrixDrop = Environment.TickCount;
            }

            #endregion

            // Letter drops advance here as well; their landing is detected inside
            // MatrixDrop.Update.
            for (int i = 0; i < matrixDrops.Count; i++)
            {
                matrixDrops[i].Update(Environment.TickCount, random);
            }

            if (BinaryOn)
                UpdateBinary();
        }

        int TimeSinceMatrixDrop;
        float curAlpha;

        bool havePlayedEffect = false;
        public void Draw(GameTime gameTime)
        {
            // The background sound starts at half volume on the first Draw, so it begins with the
            // first frame shown.
            if (!havePlayedEffect)
            {
                effect.Play(0.5f, 0, 0);
                havePlayedEffect = true;
            }
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            if (BinaryOn)
                DrawBinary(spriteBatch);
            for (int i = 0; i < matrixDrops.Count; i++)
            {
                bool causeRemoveSymbol = false;
                if (i < 0 || i > matrixDrops.Count)
                    continue;
                SpriteFont f = MatrixFont[((int)matrixDrops[i].Position.Z)-1];
                Color c = Color.Black;
                for (int j = 0; j < 9; j++)
                {
                    if (i < 0 || i > matrixDrops.Count)
                        continue;
                    if (matrixDrops[i].OverriderChar && matrixDrops[i].droppedOverrideChar)
                        continue;
                    // Row 0 is the leading character and is drawn lowest; rows 0–3 step from white
                    // toward bright green.
                    switch (j)
                    {
                        case 0:
                            c = new Color(255, 255, 255);
                            break;
                        case 1:
                            c = new Color(192, 255, 192);
                            break;
                        case 2:
                            c = new Color(128, 255, 128);
                            break;
                        case 3:
                            c = new Color(64, 255, 64);
                            break;
                        default:
                            c = new Color(0, (255 - (((float)j - 4) * 45)) / 255f, 0);
                            break;
                    }
                    // Each row is drawn 20 px above the one before, at half scale and with alpha
                    // curAlpha.
                    spriteBatch.DrawString(f, matrixDrops[i].Chr[j].ToStringWithoutGarbage(), new Vector2(matrixDrops[i].Position.X, matrixDrops[i].Position.Y - (20 * j)), new Color(c, curAlpha), 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                    // Drops more than 200 px below the viewport are removed, so the list does not
                    // keep growing with every spawn.
                    if (matrixDrops[i].Position.Y > GraphicsDevice.Viewport.Height + 200 && !causeRemoveSymbol)
                    {
                        matrixDrops.RemoveAt(i);
                        i--;
                        causeRemoveSymbol = true;
                        break;
                    }
                }       
            }
            // Landed letters are drawn after the trails so they stay on top.
            TextHolder.DrawAllText(spriteBatch, MatrixFont[0], new Color(64, 255, 64));

            spriteBatch.End();
        }

        /// <summary>
        /// One falling trail of nine characters. A letter drop keeps one row fixed to a message
        /// character until that row reaches its target height.
        /// </summary>
        class MatrixDrop
        {
            public const int MinChangeDelayTime = 0;
            public const int MaxChangeDelayTime = 100;
            public Vector3 Position;
            public char[] Chr;
            public int[] Chr_DelayTimes;
            public int[] Chr_LastTime;

            public bool OverriderChar;
            public bool droppedOverrideChar;
            public int overrideCharIndex;
            int overrideDestPosY;

            public MatrixDrop(bool reg)
            {
                Position = Vector3.Zero;
                Chr = new char[9];
                Chr_DelayTimes = new int[9];
                Chr_LastTime = new int[9];
                OverriderChar = false;
                droppedOverrideChar = false;
                overrideDestPosY = 0;
                overrideCharIndex = 0;
            }

            /// <summary>
            /// Row charIndex holds the message letter; the other rows stay '\0' until the first
            /// Update fills them.
            /// </summary>
            public MatrixDrop(char overrideChar, int charIndex, int dropYpos) : this(true)
            {
                overrideCharIndex = charIndex;
                overrideDestPosY = dropYpos;
                OverriderChar = true;
                Chr[charIndex] = overrideChar;
            }

            public void Update(int time, Random random)
            {
                // Fall speed depends on depth: Z 1 moves 5.5 px and Z 2 moves 4 px per update.
                Position.Y += 7 - (Position.Z * 1.5f);
                // The letter's row is drawn 20 px per row above Position.Y, so the letter lands
                // when that row reaches the target. Row 3 with target 340 lands once Position.Y
                // reaches 400. The letter goes to TextHolder at the drop's x, and from then on the
                // row changes like the others.
                if (OverriderChar && Position.Y - (overrideCharIndex * 20) >= overrideDestPosY)
                {
                    droppedOverrideChar = true;
                    TextHolder.AddText(Chr[overrideCharIndex].ToString(), (int)Position.X, overrideDestPosY);
                    OverriderChar = false;
                }
                for (int i = 0; i < 9; i++)
                {
                    if (OverriderChar && i == overrideCharIndex)
                        continue;
                    // Each row changes after its own random delay of 0–99 ms.
                    if (time > Chr_LastTime[i] + Chr_DelayTimes[i])
                    {
                        Chr[i] = (char)random.Next(32, 126);
                        Chr_DelayTimes[i] = random.Next(0, MaxChangeDelayTime);
                        Chr_LastTime[i] = time;
                    }
                }
            }
        }

        /// <summary>
        /// Static, so the landed letters are shared by all instances and outlive any one of them.
        /// </summary>
        static class TextHolder
        {
            struct textHldr
            {
                public string s;
                public int xpos, ypos, timeSinceStart;
                public textHldr(string s, int xpos, int ypos)
                {
                    this.s = s;
                    this.xpos = xpos;
                    this.ypos = ypos;
                    this.timeSinceStart = Environment.TickCount;
                }
            }

            static List<textHldr> text = new List<textHldr>();
            public static void AddText(string s, int xpos, int ypos)
            {
                text.Add(new textHldr(s, xpos, ypos));
            }

            /// <summary>
            /// Each letter is drawn for 8 s after it lands and then removed; it is still drawn in
            /// the frame in which it expires.
            /// </summary>
            public static void DrawAllText(SpriteBatch spriteBatch, SpriteFont font, Color col)
            {
                for (int i = 0; i < text.Count; i++)
                {
                    textHldr t = text[i];
                    spriteBatch.DrawString(font, t.s, new Vector2(t.xpos, t.ypos), col, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                    if (Environment.TickCount >= t.timeSinceStart + 8000)
                    {
                        text.RemoveAt(i);
                        i--;
                        continue;
                    }
                }
            }
        }


        #endregion
        /// <summary>
        /// One cell of the binary grid. TimeSinceChange is a tick count and ChangeDelay an interval
        /// in ms.
        /// </summary>
        private class BinaryDigit
        {
            public Vector2 Position;
            public int digit;
            public int TimeSinceChange;
            public int ChangeDelay;
        }
    }
}
