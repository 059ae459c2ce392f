// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): MathHelper.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>Float helpers: constants, angle conversion, clamping and interpolation.</summary>
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float TwoPi = (float)(Math.PI * 2.0);
        public const float PiOver2 = (float)(Math.PI / 2.0);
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

        public static float Min(float value1, float value2) { return value1 < value2 ? value1 : value2; }

        public static float Max(float value1, float value2) { return value1 > value2 ? value1 : value2; }

        /// <summary>Cubic ease between two values; amount is clamped to [0, 1].</summary>
        public static float SmoothStep(float value1, float value2, float amount)
        {
            float t = Clamp(amount, 0f, 1f);
            return Lerp(value1, value2, t * t * (3f - 2f * t));
        }

        /// <summary>Reduces an angle to the range (-Pi, Pi].</summary>
        public static float WrapAngle(float angle)
        {
            float a = (float)Math.IEEERemainder(angle, TwoPi);
            if (a <= -Pi) a += TwoPi;
            else if (a > Pi) a -= TwoPi;
            return a;
        }
    }
}
