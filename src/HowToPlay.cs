/*
 * A picture of the controller with a label beside each button the game uses: the triggers and
 * the left thumbstick on the left, the A button and the right thumbstick on the right, Start under
 * the middle. The owner sets the labels after Reset and draws it inside its own SpriteBatch
 * Begin/End; a label left empty is not drawn. Labels are outlined in black, and the left ones are
 * right-aligned so they end at the picture's edge.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    public class HowToPlay
    {
        #region Fields
        /// <summary>
        /// Size the controller picture is drawn at, whatever the size of its texture.
        /// </summary>
        const int ControllerWidth = 560;
        const int ControllerHeight = 400;
        /// <summary>
        /// Gap between the picture's edge and a label.
        /// </summary>
        const int LabelGap = 20;
        const float LabelScale = 0.6f;

        Texture2D controllerTexture;
        SpriteFont font;
        Rectangle controllerRect;
        #endregion

        #region Properties
        /// <summary>
        /// Label of the left thumbstick.
        /// </summary>
        public string LeftThumbStickText { get; set; }
        /// <summary>
        /// Label of the right thumbstick.
        /// </summary>
        public string RightThumbStickText { get; set; }
        /// <summary>
        /// Label of the left trigger.
        /// </summary>
        public string LeftTriggerText { get; set; }
        /// <summary>
        /// Label of the right trigger.
        /// </summary>
        public string RightTriggerText { get; set; }
        /// <summary>
        /// Label of the Start button.
        /// </summary>
        public string StartButtonText { get; set; }
        /// <summary>
        /// Label of the A button.
        /// </summary>
        public string AButtonText { get; set; }
        #endregion

        #region Initialization
        /// <summary>
        /// Loads the controller picture and places it in the middle of the viewport's title safe
        /// area.
        /// </summary>
        /// <param name="content">Loads the controller picture.</param>
        /// <param name="font">The labels' font.</param>
        /// <param name="viewport">The screen the picture is centred on.</param>
        /// <param name="graphicsDevice">The device the picture is drawn on; nothing here needs it.</param>
        public HowToPlay(ContentManager content, SpriteFont font, Viewport viewport, GraphicsDevice graphicsDevice)
        {
            this.font = font;
            controllerTexture = content.Load<Texture2D>("UI\\Controller");

            Rectangle safe = viewport.TitleSafeArea;
            controllerRect = new Rectangle(safe.Center.X - ControllerWidth / 2,
                                           safe.Center.Y - ControllerHeight / 2,
                                           ControllerWidth, ControllerHeight);

            Reset();
        }

        /// <summary>
        /// Clears every label.
        /// </summary>
        public void Reset()
        {
            LeftThumbStickText = string.Empty;
            RightThumbStickText = string.Empty;
            LeftTriggerText = string.Empty;
            RightTriggerText = string.Empty;
            StartButtonText = string.Empty;
            AButtonText = string.Empty;
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws the picture and its labels; the caller has begun the SpriteBatch.
        /// </summary>
        /// <param name="alpha">Opacity from 0 to 1.</param>
        public void Draw(SpriteBatch spriteBatch, float alpha)
        {
            spriteBatch.Draw(controllerTexture, controllerRect, new Color(Color.White, alpha));

            // Left side, top to bottom, ending at the picture's left edge.
            float left = controllerRect.Left - LabelGap;
            DrawLabel(spriteBatch, LeftTriggerText, new Vector2(left, controllerRect.Top + 20), true, alpha);
            DrawLabel(spriteBatch, LeftThumbStickText, new Vector2(left, controllerRect.Top + 150), true, alpha);

            // Right side, top to bottom, starting at the picture's right edge.
            float right = controllerRect.Right + LabelGap;
            DrawLabel(spriteBatch, RightTriggerText, new Vector2(right, controllerRect.Top + 20), false, alpha);
            DrawLabel(spriteBatch, AButtonText, new Vector2(right, controllerRect.Top + 150), false, alpha);
            DrawLabel(spriteBatch, RightThumbStickText, new Vector2(right, controllerRect.Top + 260), false, alpha);

            // Start, centred under the picture.
            if (!string.IsNullOrEmpty(StartButtonText))
            {
                float width = font.MeasureString(StartButtonText).X * LabelScale;
                DrawLabel(spriteBatch, StartButtonText,
                          new Vector2(controllerRect.Center.X - width / 2, controllerRect.Bottom + LabelGap), false, alpha);
            }
        }

        /// <summary>
        /// Draws one outlined label at a position, which is its right end when rightAligned.
        /// </summary>
        void DrawLabel(SpriteBatch spriteBatch, string text, Vector2 position, bool rightAligned, float alpha)
        {
            if (string.IsNullOrEmpty(text))
                return;

            if (rightAligned)
                position.X -= font.MeasureString(text).X * LabelScale;

            spriteBatch.DrawString(font, text, position + new Vector2(2, 2), new Color(Color.Black, alpha),
                                   0, Vector2.Zero, LabelScale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, text, position, new Color(Color.White, alpha),
                                   0, Vector2.Zero, LabelScale, SpriteEffects.None, 0);
        }
        #endregion
    }
}
