/*
 * Draws a menu entry's text centred on its position, pulsing between yellow and tomato while
 * selected and white otherwise.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace AvatarWrapper
{
    class MainMenuEntry : MenuEntry
    {
        bool overrideColor;

        public MainMenuEntry(string text)
            : base(text)
        {
        }

        /// <summary>
        /// Sets overrideColor around the call so the shared drawing code paints the text black; the
        /// IsBlack argument itself is not read.
        /// </summary>
        public override void Draw(ScreenManager sm, float transitionAlpha, Vector2 position, bool isSelected, GameTime gameTime, float trans, bool IsBlack)
        {
            overrideColor = true;
            Draw(sm, transitionAlpha, position, isSelected, gameTime, trans);
            overrideColor = false;
        }

        public override void Draw(ScreenManager sm, float transitionAlpha, Vector2 position, bool isSelected, GameTime gameTime, float trans)
        {
            // Sin of TickCount*0.02 repeats about every 314 ms. Clamping to 0..1 holds pure yellow
            // through the negative half, then swells to tomato and back.
            Color color = isSelected ? Color.Lerp(Color.Yellow, Color.Tomato, MathHelper.Clamp((float)Math.Sin(Environment.TickCount * 0.02f), 0, 1)) : Color.White;
            if (overrideColor)
                color = Color.Black;

            float scale = trans;

            // Modify the alpha to fade text out during transitions.
            color = new Color(color, transitionAlpha);

            // Draw text, centered on the middle of each line.
            SpriteBatch spriteBatch = sm.SpriteBatch;
            SpriteFont font = sm.Font;

            // The origin at half the measured width and half the line spacing centres the text on
            // position, also when scaled.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);
            origin.X = font.MeasureString(text).X/2;

            spriteBatch.DrawString(font, text, position, color, 0, origin, scale, SpriteEffects.None, 0);
        }
    }
}
