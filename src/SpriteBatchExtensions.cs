/*
 * Draws whole numbers without making a string each time. The digits are written into one shared
 * StringBuilder, which SpriteBatch draws as it is, so a score or counter drawn every frame creates
 * no garbage for the collector. The number is drawn in one call, so origin, rotation and scale
 * apply to it as a whole, exactly as DrawString would apply them to its string. Every caller draws
 * on the game thread, so the shared buffers need no lock.
 */
#region Using Statements
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarWrapper
{
    /// <summary>
    /// SpriteBatch helpers for drawing numbers.
    /// </summary>
    public static class SpriteBatchExtensions
    {
        #region Fields
        /// <summary>
        /// Holds the digits of the number being drawn; reused by every call. 11 characters fit
        /// any Int32 with its sign.
        /// </summary>
        static readonly StringBuilder numberText = new StringBuilder(11);
        /// <summary>
        /// Scratch space for the digits, which come out last digit first.
        /// </summary>
        static readonly char[] digits = new char[11];
        #endregion

        #region DrawInt32
        /// <summary>
        /// Draws an integer like DrawString draws text, without allocating a string.
        /// </summary>
        public static void DrawInt32(this SpriteBatch spriteBatch, SpriteFont spriteFont, int value,
                                     Vector2 position, Color color)
        {
            spriteBatch.DrawString(spriteFont, FillNumber(value), position, color);
        }

        /// <summary>
        /// Draws an integer with rotation, origin, scale and effects, like the matching DrawString
        /// overload, without allocating a string.
        /// </summary>
        public static void DrawInt32(this SpriteBatch spriteBatch, SpriteFont spriteFont, int value,
                                     Vector2 position, Color color, float rotation, Vector2 origin,
                                     float scale, SpriteEffects effects, float layerDepth)
        {
            spriteBatch.DrawString(spriteFont, FillNumber(value), position, color, rotation,
                                   origin, scale, effects, layerDepth);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Writes the decimal digits of value into numberText: 0 gives "0", -305 gives "-305".
        /// </summary>
        static StringBuilder FillNumber(int value)
        {
            numberText.Length = 0;

            // Work with the negative magnitude, which also holds Int32.MinValue.
            int rest = value < 0 ? value : -value;
            int count = 0;
            do
            {
                digits[count++] = (char)('0' - rest % 10);
                rest /= 10;
            }
            while (rest != 0);

            if (value < 0)
                numberText.Append('-');

            while (count > 0)
                numberText.Append(digits[--count]);

            return numberText;
        }
        #endregion
    }
}
