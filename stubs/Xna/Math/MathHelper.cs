// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): MathHelper.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>Float helpers: constants, angle conversion, clamping and interpolation.</summary>
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float PiOver4 = (float)(Math.PI / 4.0);

        public static float ToRadians(float degrees) { return (float)(degrees * (Math.PI / 180.0)); }

        public static float ToDegrees(float radians) { return (float)(radians * (180.0 / Math.PI)); }

        public static float Clamp(float value, float min, float max)
        {
            if (value > max) value = max;
            if (value < min) value = min;
            return value;
        }

        public static float Lerp(float value1, float value2, float amount) { return value1 + (value2 - value1) * amount; }

        public static float Distance(float value1, float value2) { return Math.Abs(value1 - value2); }

        /// <summary>Cubic ease between two values; amount is clamped to [0, 1].</summary>
        public static float SmoothStep(float value1, float value2, float amount)
        {
            float t = Clamp(amount, 0f, 1f);
            return Lerp(value1, value2, t * t * (3f - 2f * t));
        }
    }
}
