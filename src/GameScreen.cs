/*
 * Provides the base behaviour for screens run by a ScreenManager. Each frame, Update moves a
 * transition position between 1 (fully off) and 0 (fully on) and derives the screen state from
 * whether the screen is exiting or covered. That position drives fading through TransitionAlpha
 * and GetAlpha, and sliding through TransitionCurrentPosition, which every drawing helper adds to
 * its coordinates. LoadContent must run after the ScreenManager is assigned, because it builds a
 * ContentManager from the game's services. ExitScreen either removes the screen at once or sets a
 * flag so that Update fades it out and then removes it.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace AvatarWrapper
{
    public abstract class GameScreen
    {
        #region Variables
        private bool isPopup = false;
        /// <summary>
        /// Fixed 1280 by 720 bounds, independent of the actual viewport; ScreenViewport and
        /// SafeRect read the device instead.
        /// </summary>
        public Rectangle ScreenRect
        {
            get
            {
                return new Rectangle(0, 0, 1280, 720);
            }
        }
        public virtual void OnTransitionOff() { }
        public bool IsPopup
        {
            get
            {
                return isPopup;
            }
            protected set
            {
                isPopup = value;
            }
        }

        private TimeSpan transitionOnTime = TimeSpan.Zero;
        private TimeSpan transitionOffTime = TimeSpan.Zero;
        /// <summary>
        /// Gets or sets the amount of time the Screen takes to transition on.
        /// </summary>
        public TimeSpan TransitionOnTime
        {
            get
            {
                return transitionOnTime;
            }
            protected set
            {
                transitionOnTime = value;
            }
        }
        /// <summary>
        /// Gets or sets the amount of time the Screen takes to transition off.
        /// </summary>
        public TimeSpan TransitionOffTime
        {
            get
            {
                return transitionOffTime;
            }
            protected set
            {
                transitionOffTime = value;
            }
        }

        /// <summary>
        /// 1 means fully transitioned off and 0 fully on; a new screen starts at 1 and moves toward
        /// 0.
        /// </summary>
        private float transitionPosition = 1f;
        /// <summary>
        /// Gets or sets the transition position.
        /// </summary>
        public float TransitionPosition
        {
            get
            {
                return transitionPosition;
            }
            protected set
            {
                transitionPosition = value;
            }
        }
        /// <summary>
        /// TransitionCurrentPosition returns Start when fully off and End when fully on.
        /// </summary>
        public Vector2 TransitionStartPosition = Vector2.Zero;
        public Vector2 TransitionEndPosition = Vector2.Zero;
        /// <summary>
        /// Gets the transition alpha.
        /// </summary>
        public byte TransitionAlpha
        {
            // Inverse of the transition position: 0 gives 255 and 1 gives 0; at 0.25 it is 255 -
            // 63.75 = 191.25, truncated to 191.
            get
            {
                return (byte)(255f - TransitionPosition * 255f);
            }
        }
        private ScreenState screenState = AvatarWrapper.ScreenState.TransitionOn;
        /// <summary>
        /// Gets or sets the Screen State.
        /// </summary>
        public ScreenState ScreenState
        {
            get
            {
                return screenState;
            }
            protected set
            {
                screenState = value;
            }
        }
        private bool isExiting = false;
        /// <summary>
        /// Gets or sets if the Screen is exiting.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            protected internal set { isExiting = value; }
        }
        /// <summary>
        /// Stored by Update from its argument so IsActive can report focus between frames.
        /// </summary>
        private bool otherScreenHasFocus;
        /// <summary>
        /// Returns if the Screen is active
        /// </summary>
        public bool IsActive
        {
            get
            {
                // A screen still fading in counts as active, but one fading out or hidden does
                // not.
                return !otherScreenHasFocus &&
                       (screenState == AvatarWrapper.ScreenState.TransitionOn ||
                        screenState == AvatarWrapper.ScreenState.Active);
            }
        }
        private ScreenManager screenManager;
        /// <summary>
        /// Gets or sets the Screen Manager.
        /// </summary>
        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }
        private PlayerIndex? controllingPlayer;
        /// <summary>
        /// Gets or sets the player controlling the Screen.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }
        private int timeSinceStart;
        #endregion
        #region Content
        public virtual void LoadContent()
        {
            // InitContent needs ScreenManager.Game.Services, so ScreenManager must be assigned
            // before this runs; the tick count recorded afterwards is what TimeSinceStart returns.
            InitContent();
            timeSinceStart = Environment.TickCount;
        }
        public virtual void UnloadContent()
        {
            // Frees what this screen's ContentManager loaded; a later LoadContent loads it again.
            Content.Unload();
        }
        #endregion
        #region Updating
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                      bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            // Exiting takes priority over being covered: an exiting screen always moves toward 1
            // and is removed from the manager on the frame its transition ends.
            if (isExiting)
            {
                // If the Screen is going away to die, it should transition off.
                screenState = AvatarWrapper.ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // When the transition finishes, remove the Screen.
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                // If the Screen is covered by another, it should transition off.
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // Still busy transitioning.
                    screenState = AvatarWrapper.ScreenState.TransitionOff;
                }
                else
                {
                    // Transition finished!
                    screenState = AvatarWrapper.ScreenState.Hidden;
                }
            }
            else
            {
                // Otherwise the Screen should transition on and become active.
                if (UpdateTransition(gameTime, transitionOnTime, -1))
                {
                    // Still busy transitioning.
                    screenState = AvatarWrapper.ScreenState.TransitionOn;
                }
                else
                {
                    // Transition finished!
                    screenState = AvatarWrapper.ScreenState.Active;
                }
            }
        }
        /// <summary>
        /// Updates the Screens Transition Position.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            // How much should we move by?
            float transitionDelta;

            // A zero duration jumps the whole way in one frame. Otherwise the step is this frame's
            // share of the duration: 16.7 ms of a 500 ms transition adds about 0.033, so it
            // finishes in about 30 frames.
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds /
                                          time.TotalMilliseconds);

            // Update the transition position.
            transitionPosition += transitionDelta * direction;

            // Did we reach the end of the transition?
            if (((direction < 0) && (transitionPosition <= 0)) ||
                ((direction > 0) && (transitionPosition >= 1)))
            {
                // The last step can overshoot, so the position is clamped back into the 0 to 1
                // range.
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            // Otherwise we are still busy transitioning.
            return true;
        }
        #endregion
        #region Input Handling
        public virtual void HandleInput(InputState input) { }
        #endregion
        #region Drawing
        public virtual void Draw(GameTime gameTime) { }
        /// <summary>
        /// Exits the Screen.
        /// </summary>
        public void ExitScreen()
        {
            ScreenManager.ResetGameScreenTime();
            if (TransitionOffTime == TimeSpan.Zero)
            {
                // If the Screen has a zero transition time, remove it immediately.
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                // Otherwise flag that it should transition off and then exit.
                isExiting = true;
            }
            // Runs in both cases: after an immediate removal as well as at the start of a
            // fade-out.
            OnTransitionOff();
        }
        /// <summary>
        /// The tick count at which the Screen was loaded.
        /// </summary>
        public int TimeSinceStart
        {
            // Holds Environment.TickCount at load, not an elapsed time; subtract it from Millisecs
            // to get milliseconds since LoadContent.
            get { return timeSinceStart; }
            set { timeSinceStart = value; }
        }
        /// <summary>
        /// Gets the current transition positon in Vector form.
        /// </summary>
        public Vector2 TransitionCurrentPosition
        {
            get
            {
                // Lerp from End to Start by the transition position: with Start (-200, 0), End (0,
                // 0) and position 0.5, the result is (-100, 0), halfway through a slide in from
                // the left.
                return Vector2.Lerp(TransitionEndPosition, TransitionStartPosition, TransitionPosition);
            }
        }
        /// <summary>
        /// Returns a Rectangle representing the Screen.
        /// </summary>
        public Rectangle ScreenViewport
        {
            get
            {
                Viewport v = screenManager.GraphicsDevice.Viewport;
                return new Rectangle(v.X, screenManager.GraphicsDevice.Viewport.Y,
                    screenManager.GraphicsDevice.Viewport.Width,
                    screenManager.GraphicsDevice.Viewport.Height);
            }
        }
        /// <summary>
        /// Gets a Rectangle representing the Safe section of the Viewport.
        /// </summary>
        public Rectangle SafeRect
        {
            get
            {
                return ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
            }
        }
        #endregion
        #region Init Content
        private ContentManager content;
        /// <summary>
        /// Gets the Content Manager.
        /// </summary>
        public ContentManager Content { get { return content; } }
        private Texture2D blank;
        private void InitContent()
        {
            // The ContentManager is created only on the first load and reused afterwards; every
            // LoadContent call still loads the blank texture through it.
            if (Content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            blank = Content.Load<Texture2D>("blank");
        }
        public Texture2D Blank
        {
            get
            {
                return blank;
            }
        }
        #endregion
        #region GUI Helper Methods
        /// <summary>
        /// Greedy wrap: words are split on single spaces, and each word is followed by a space. A
        /// word that would bring the line to maxLineWidth or beyond starts a new line. With max
        /// 100, word widths 40, 40, 40 and space 5, the line grows to 45 and then 90. Adding the
        /// third word gives 90 + 40 = 130, so it starts a new line at width 45. Height adds
        /// LineSpacing per inserted break, so text fitting on one line reports 0.
        /// </summary>
        public StringH WrapText(string text, float maxLineWidth, SpriteFont spriteFont)
        {
            string[] words = text.Split(' ');
            StringBuilder sb = new StringBuilder();

            float lineWidth = 0f;
            float spaceWidth = spriteFont.MeasureString(" ").X;
            int height = 0;
            foreach (string word in words)
            {

                Vector2 size = spriteFont.MeasureString(word);
                if (lineWidth + size.X < maxLineWidth)
                {
                    sb.Append(word + " ");
                    lineWidth += size.X + spaceWidth;
                }
                else
                {
                    sb.Append("\n" + word + " ");
                    lineWidth = size.X + spaceWidth;
                    height += spriteFont.LineSpacing;
                }
            }
            return new StringH(sb.ToString(), height);
        }
        /// <summary>
        /// Pairs the wrapped text with the height value computed by WrapText.
        /// </summary>
        public class StringH
        {
            public string str;
            public int height;
            public StringH(string st, int h)
            {
                str = st;
                height = h;
            }
        }
        /// <summary>
        /// Draws the shadow, the background, then four outline strips in that order; the strips lie
        /// inside the rectangle, so the outline covers the background's edges, and the shadow shows
        /// only beyond the bottom-right edges.
        /// </summary>
        public void DrawOutlinedBox(SpriteBatch spriteBatch,
            Texture2D blankTexture2D, Rectangle rectangle, int OutlineSize, int ShadowSize,
            Color BackgroundColor, Color OutlineColor)
        {
            // Shifted by the current slide offset, truncated to whole pixels, so the box moves
            // with the screen's transition.
            rectangle.X += (int)TransitionCurrentPosition.X;
            rectangle.Y += (int)TransitionCurrentPosition.Y;
            // Background and outline fade with the screen but never exceed 0.85 opacity; the
            // shadow is capped at 0.3.
            BackgroundColor = new Color(BackgroundColor, GetAlpha(0.85f));
            OutlineColor = new Color(OutlineColor, GetAlpha(0.85f));
            // Shadow
            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X + ShadowSize, rectangle.Y + ShadowSize,
            rectangle.Width, rectangle.Height), new Color(Color.Black, GetAlpha(0.3f)));

            // Background
            spriteBatch.Draw(blankTexture2D, rectangle, BackgroundColor);

            // Left
            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X, rectangle.Y,
            OutlineSize, rectangle.Height), OutlineColor);
            // Right
            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X + rectangle.Width - OutlineSize,
                            rectangle.Y, OutlineSize, rectangle.Height),
                            OutlineColor);

            // Top
            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X, rectangle.Y,
            rectangle.Width, OutlineSize), OutlineColor);

            // Bottom
            spriteBatch.Draw(blankTexture2D, new Rectangle(rectangle.X, rectangle.Y +
            rectangle.Height - OutlineSize, rectangle.Width, OutlineSize), OutlineColor);
        }
        public void DrawOutlinedString(SpriteBatch spriteBatch, SpriteFont font,
            string text, Vector2 position, Color textColor, Color backColor)
        {
            // The shadow copy is drawn first, one pixel right and down at up to 0.75 opacity, so
            // the text drawn after it sits on top.
            position += TransitionCurrentPosition;
            Vector2 shadowOffset = position;
            shadowOffset.X += 1f;
            shadowOffset.Y += 1f;
            spriteBatch.DrawString(font, text, shadowOffset, new Color(backColor, GetAlpha(0.75f)));
            spriteBatch.DrawString(font, text, position, new Color(textColor, GetAlpha(1f)));
        }
        /// <summary>
        /// Same as the overload above, but with a caller-chosen shadow offset.
        /// </summary>
        public void DrawOutlinedString(SpriteBatch spriteBatch, SpriteFont font,
           string text, Vector2 position, Vector2 shadowOffset, Color textColor, Color backColor)
        {
            position += TransitionCurrentPosition;
            Vector2 shadow = position + shadowOffset;
            spriteBatch.DrawString(font, text, shadow, new Color(backColor, GetAlpha(0.75f)));
            spriteBatch.DrawString(font, text, position, new Color(textColor, GetAlpha(1f)));
        }
        public SpriteBatch SpriteBatch
        {
            get
            {
                // Shared batch owned by the ScreenManager, so all screens draw through the same
                // instance.
                return ScreenManager.SpriteBatch;
            }
        }
        public Color GetColor(Color color)
        {
            return new Color(color, Alpha);
        }
        public float Alpha
        {
            get
            {
                return GetAlpha(1);
            }
        }
        /// <summary>
        /// Converts the transition alpha to the range 0 to 1 and caps it at maxAlpha. At position
        /// 0.2 the byte alpha is 204, giving 0.8. At position 0 it is 1.0, which GetAlpha(0.85f)
        /// caps to 0.85.
        /// </summary>
        public float GetAlpha(float maxAlpha)
        {
            float a = (TransitionAlpha / 255f);
            if (a > maxAlpha)
                a = maxAlpha;
            if (a < 0f)
                a = 0f;
            return a;
        }
        /// <summary>
        /// Draws only the four border bars, each thickness wide and inside the given bounds,
        /// leaving the interior untouched; the slide offset is truncated to whole pixels before
        /// being added.
        /// </summary>
        public void DrawRectangle(SpriteBatch spriteBatch, Texture2D blank, int thickness, Color c, float x, float y, float width, float height)
        {
            x += (int)TransitionCurrentPosition.X;
            y += (int)TransitionCurrentPosition.Y;
            Rectangle Horizontal = new Rectangle((int)x, (int)y, (int)width, thickness);
            Rectangle Vertical = new Rectangle((int)x, (int)y, thickness, (int)height);
            Rectangle Right = new Rectangle((int)(x + width - thickness), (int)y, thickness, (int)height);
            Rectangle Bottom = new Rectangle((int)x, (int)(y + height - thickness), (int)width, thickness);
            spriteBatch.Draw(blank, Horizontal, new Color(c, GetAlpha(c.A / 255f)));
            spriteBatch.Draw(blank, Vertical, new Color(c, GetAlpha(c.A / 255f)));
            spriteBatch.Draw(blank, Right, new Color(c, GetAlpha(c.A / 255f)));
            spriteBatch.Draw(blank, Bottom, new Color(c, GetAlpha(c.A / 255f)));
        }
        /// <summary>
        /// Gets the Milliseconds since the system started.
        /// </summary>
        public int Millisecs
        {
            get
            {
                // Milliseconds since system start as an int; the difference between two readings
                // gives elapsed time.
                return Environment.TickCount;
            }
        }
        #endregion
    }
}
