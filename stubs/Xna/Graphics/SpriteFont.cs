// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): SpriteFont. Every font is the
// content stand-in's placeholder: each character measures 16x32, LineSpacing 32, '\n' starts a new line.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class SpriteFont
    {
        const int CharWidth = 16;

        SpriteFont()
        {
            LineSpacing = 32;
        }

        internal static SpriteFont CreatePlaceholder()
        {
            return new SpriteFont();
        }

        public int LineSpacing { get; private set; }

        /// <summary>Width of the longest line times the character width; height of the lines.</summary>
        public Vector2 MeasureString(string text)
        {
            if (text == null) throw new System.ArgumentNullException("text");
            int lines = 1, longest = 0, length = 0;
            foreach (char c in text)
            {
                if (c == '\n')
                {
                    lines++;
                    length = 0;
                }
                else if (c != '\r' && ++length > longest)
                    longest = length;
            }
            return new Vector2(longest * CharWidth, lines * LineSpacing);
        }
    }
}
