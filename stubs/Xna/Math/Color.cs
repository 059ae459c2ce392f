// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): Color.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A 32-bit RGBA color. As in XNA 3.1 the packed value is A8R8G8B8: alpha in the high byte,
    /// blue in the low byte.
    /// </summary>
    [Serializable]
    public struct Color
    {
        uint packedValue;

        #region Constructors

        public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255) { }

        public Color(byte r, byte g, byte b, byte a)
        {
            packedValue = ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b;
        }

        public Color(float r, float g, float b) : this(ToByte(r), ToByte(g), ToByte(b), (byte)255) { }

        /// <summary>The color's RGB with a new alpha.</summary>
        public Color(Color rgb, byte a) : this(rgb.R, rgb.G, rgb.B, a) { }

        /// <summary>The color's RGB with a new alpha given in [0, 1].</summary>
        public Color(Color rgb, float a) : this(rgb.R, rgb.G, rgb.B, ToByte(a)) { }

        static byte ToByte(float value)
        {
            if (float.IsNaN(value)) return 0;
            return (byte)Math.Round(MathHelper.Clamp(value, 0f, 1f) * 255f);
        }

        #endregion

        #region Channels

        public byte A
        {
            get { return (byte)(packedValue >> 24); }
            set { packedValue = (packedValue & 0x00FFFFFFu) | ((uint)value << 24); }
        }

        public byte R
        {
            get { return (byte)(packedValue >> 16); }
            set { packedValue = (packedValue & 0xFF00FFFFu) | ((uint)value << 16); }
        }

        public byte G
        {
            get { return (byte)(packedValue >> 8); }
            set { packedValue = (packedValue & 0xFFFF00FFu) | ((uint)value << 8); }
        }

        public byte B
        {
            get { return (byte)packedValue; }
            set { packedValue = (packedValue & 0xFFFFFF00u) | value; }
        }

        #endregion

        /// <summary>Channel-wise linear blend from value1 (amount 0) to value2 (amount 1).</summary>
        public static Color Lerp(Color value1, Color value2, float amount)
        {
            return new Color(
                LerpByte(value1.R, value2.R, amount), LerpByte(value1.G, value2.G, amount),
                LerpByte(value1.B, value2.B, amount), LerpByte(value1.A, value2.A, amount));
        }

        static byte LerpByte(byte a, byte b, float amount)
        {
            return (byte)MathHelper.Clamp((float)Math.Round(a + (b - a) * amount), 0f, 255f);
        }

        #region Named colors

        public static Color Black { get { return new Color(0x000000u); } }
        public static Color CornflowerBlue { get { return new Color(0x6495EDu); } }
        public static Color Gray { get { return new Color(0x808080u); } }
        public static Color Orange { get { return new Color(0xFFA500u); } }
        public static Color OrangeRed { get { return new Color(0xFF4500u); } }
        public static Color Red { get { return new Color(0xFF0000u); } }
        public static Color Tomato { get { return new Color(0xFF6347u); } }
        public static Color White { get { return new Color(0xFFFFFFu); } }
        public static Color Yellow { get { return new Color(0xFFFF00u); } }

        /// <summary>An opaque color from its 0xRRGGBB value.</summary>
        Color(uint rgb) { packedValue = 0xFF000000u | rgb; }

        #endregion
    }
}
