/*
 * One line of a MenuScreen: a text that raises Selected when the player picks it. While selected
 * it turns yellow and pulses in size; the pulse fades in and out over a quarter second as the
 * selection arrives and leaves. The menu draws each entry twice, a black shadow copy first and then
 * the entry itself, centred on the position it is given.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarWrapper
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this just draws the
    /// entry text string, but it can be customized to display menu entries in different ways.
    /// It raises an event when the entry is selected.
    /// </summary>
    class MenuEntry
    {
        #region Fields
        /// <summary>
        /// The text rendered for this entry; derived entries draw or change it.
        /// </summary>
        protected string text;

        /// <summary>
        /// Goes from 0 to 1 while the entry is selected and back to 0 when it is not, so the
        /// selection pulse fades in and out.
        /// </summary>
        float selectionFade;
        #endregion

        #region Events
        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Raises the Selected event for the player who chose the entry.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            this.text = text;
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Updates the menu entry: moves the selection fade toward 1 while selected and toward 0
        /// otherwise, by four units per second.
        /// </summary>
        public virtual void Update(ScreenManager screenManager, bool isSelected, GameTime gameTime)
        {
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws the menu entry centred on position: yellow while selected, white otherwise.
        /// transitionAlpha is the screen's transition alpha (0 to 255) and trans the entry's own
        /// transition amount (0 to 1), which scales it.
        /// </summary>
        public virtual void Draw(ScreenManager screenManager, float transitionAlpha, Vector2 position,
                                 bool isSelected, GameTime gameTime, float trans)
        {
            Color color = isSelected ? Color.Yellow : Color.White;

            DrawText(screenManager, color, transitionAlpha, position, gameTime, trans);
        }

        /// <summary>
        /// Draws the entry's shadow copy: the same text in black. The menu always passes IsBlack
        /// as true; it is not read.
        /// </summary>
        public virtual void Draw(ScreenManager screenManager, float transitionAlpha, Vector2 position,
                                 bool isSelected, GameTime gameTime, float trans, bool IsBlack)
        {
            DrawText(screenManager, Color.Black, transitionAlpha, position, gameTime, trans);
        }

        /// <summary>
        /// Queries how much vertical space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(ScreenManager screenManager)
        {
            return screenManager.Font.LineSpacing;
        }

        /// <summary>
        /// Draws the text in the given colour, faded by the screen's transition and scaled by the
        /// entry's transition, with the selection pulse (up to 5 percent larger, about once a
        /// second).
        /// </summary>
        void DrawText(ScreenManager screenManager, Color color, float transitionAlpha, Vector2 position,
                      GameTime gameTime, float trans)
        {
            double time = gameTime.TotalGameTime.TotalSeconds;
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = trans * (1 + pulsate * 0.025f * selectionFade);

            color = new Color(color, (byte)MathHelper.Clamp(transitionAlpha, 0, 255));

            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            Vector2 origin = new Vector2(font.MeasureString(text).X / 2, font.LineSpacing / 2);

            spriteBatch.DrawString(font, text, position, color, 0, origin, scale,
                                   SpriteEffects.None, 0);
        }
        #endregion
    }
}
