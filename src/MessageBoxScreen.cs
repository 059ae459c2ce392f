using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace AvatarWrapper
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;
        static Texture2D gradientTexture;
        static Texture2D buttonA;
        static Texture2D buttonB;

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;
        bool usageText = true;
        string usageTextA = "continue";
        string usageTextB = "back";
        float textScale = 1.0f;

        public static void Load(ContentManager content)
        {
            buttonA = ButtonPromptsComponent.xboxButtonA;
            buttonB = ButtonPromptsComponent.xboxButtonB;
            gradientTexture = content.Load<Texture2D>("UI\\Backing03");
        }

        #endregion

        #region Initalization


        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true)
        {
        }


        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            this.usageText = includeUsageText;

            this.message = message;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public MessageBoxScreen(string message, string buttonAtext, string buttonBtext)
            : this(message, true)
        {
            this.usageTextA = buttonAtext;
            this.usageTextB = buttonBtext;
        }

        public MessageBoxScreen(string message, string buttonAtext, string buttonBtext, float buttonTextScale)
            : this(message, true)
        {
            this.usageTextA = buttonAtext;
            this.usageTextB = buttonBtext;
            this.textScale = buttonTextScale;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            buttonA = ButtonPromptsComponent.xboxButtonA;
            buttonB = ButtonPromptsComponent.xboxButtonB;
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (IsActive && Environment.TickCount > (TimeSinceStart + 200))
            {
                if (Control.Input.buttonhit_A)
                {
                    // Raise the accepted event, then exit the message box.
                    if (Accepted != null)
                        Accepted(this, new PlayerIndexEventArgs(Control.ControllingPlayer));

                    ExitScreen();
                }
                else if (Control.Input.buttonhit_B)
                {
                    // Raise the cancelled event, then exit the message box.
                    if (Cancelled != null)
                        Cancelled(this, new PlayerIndexEventArgs(Control.ControllingPlayer));

                    ExitScreen();
                }
            }
        }
        
       

        #endregion

        #region Draw


        /// <summary>
        ///  Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            if (usageText)
                textSize.Y = textSize.Y + 100;

            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - 32,
                                                          (int)textPosition.Y - 16,
                                                          (int)textSize.X + 64,
                                                          (int)textSize.Y + 32);

            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin();

            Rectangle outlineBackgroundRectangle = backgroundRectangle;
            outlineBackgroundRectangle.Inflate(5, 5);
            Color outlinecolor = new Color(150, 150, 150, TransitionAlpha);
            DrawOutlinedBox(spriteBatch, Blank, outlineBackgroundRectangle, 10, 7, outlinecolor, outlinecolor);

            // Fade the popup alpha during transitions.
            
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);

            // Draw the message box text.
            spriteBatch.DrawString(font, message, textPosition, color);

            if (usageText)
            {
                int usageTextx = backgroundRectangle.Left + 20;
                int usageTexty = backgroundRectangle.Bottom - 105;

                spriteBatch.Draw(buttonA, new Rectangle(usageTextx, usageTexty, (int)(40 * textScale), (int)(40 * textScale)), color);
                spriteBatch.DrawString(font, usageTextA, new Vector2(usageTextx + 50, usageTexty - 5), color);
                if (this.usageTextB != "")
                {
                    spriteBatch.Draw(buttonB, new Rectangle(usageTextx, usageTexty + 40, 40, 40), color);
                    spriteBatch.DrawString(font, usageTextB, new Vector2(usageTextx + 50, usageTexty + 35), color);
                }
            }
            spriteBatch.End();
        }

        #endregion
    }
}
