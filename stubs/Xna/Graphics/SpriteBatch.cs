// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): SpriteBatch and its enums
// (SpriteBlendMode, SpriteSortMode, SaveStateMode, SpriteEffects). Sprites are not drawn; each string
// drawn goes to the text screen in draw order. Begin/End pairing is checked as XNA checks it.
using System;
using System.Text;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Tracks only whether a Begin is open: Begin and End flip one flag and throw when called out
    /// of turn, sprite draws only check that flag, and each string drawn goes to TextScreen with
    /// its position.
    /// </summary>
    public enum SpriteBlendMode { None, AlphaBlend }

    public enum SpriteSortMode { Deferred, Immediate }

    public enum SaveStateMode { None, SaveState }

    public enum SpriteEffects { None }

    public class SpriteBatch
    {
        bool inBeginEnd;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            if (graphicsDevice == null) throw new ArgumentNullException("graphicsDevice");
        }

        public void Begin()
        {
            Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
        }

        public void Begin(SpriteBlendMode blendMode)
        {
            Begin(blendMode, SpriteSortMode.Deferred, SaveStateMode.None);
        }

        /// <summary>
        /// The blend, sort and state modes are ignored, so Immediate mode sets no device state
        /// here, unlike XNA, which applies sprite render states at Begin.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            if (inBeginEnd)
                throw new InvalidOperationException("End must be called before Begin can be called again.");
            inBeginEnd = true;
        }

        public void End()
        {
            if (!inBeginEnd)
                throw new InvalidOperationException("Begin must be called before End can be called.");
            inBeginEnd = false;
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            CheckDraw(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            CheckDraw(texture);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            CheckDraw(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            CheckDraw(texture);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            WriteText(spriteFont, text, position);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            WriteText(spriteFont, text, position);
        }

        public void DrawString(SpriteFont spriteFont, StringBuilder text, Vector2 position, Color color)
        {
            WriteText(spriteFont, text == null ? null : text.ToString(), position);
        }

        public void DrawString(SpriteFont spriteFont, StringBuilder text, Vector2 position, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            WriteText(spriteFont, text == null ? null : text.ToString(), position);
        }

        void CheckDraw(Texture2D texture)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            if (!inBeginEnd)
                throw new InvalidOperationException("Begin must be called before Draw.");
        }

        void WriteText(SpriteFont spriteFont, string text, Vector2 position)
        {
            if (spriteFont == null) throw new ArgumentNullException("spriteFont");
            if (text == null) throw new ArgumentNullException("text");
            if (!inBeginEnd)
                throw new InvalidOperationException("Begin must be called before DrawString.");
            TextScreen.Write(text, position);
        }
    }
}
