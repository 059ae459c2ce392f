/*
 * Small float helpers for mirroring a value within a range, two-point linear interpolation without
 * clamping, and turning an angle into a vector.
 */
using System;
using Microsoft.Xna.Framework;

namespace AvatarWrapper
{
    public static class MathHelperExtensions
    {

        //E.g. if 75 is the value, put in 0 and 100.
        public static float InvertRange(float value, float rangeMin, float rangeMax)
        {
            // Reduces to rangeMin + rangeMax - value; e.g. 75 in 0..100 gives (1 - 0.75) * 100 = 25.
            float fin = (value - rangeMin) / (rangeMax - rangeMin);
            fin = 1 - fin;
            return rangeMin + fin * (rangeMax - rangeMin);
        }

        /// <summary>
        /// Lerp forwards but not clamped compared to straight off lerp
        /// </summary>
        public static float Lerp(float x0, float x1, float y0, float y1, float x2)
        {
            // Evaluates the line through (x0,y0) and (x1,y1) at x2. With (0,0), (10,100) and x2 =
            // 15 it returns 150, past y1, since nothing clamps.
            return y0 * (x2 - x1) / (x0 - x1) +
                y1 * (x2 - x0) / (x1 - x0);
        }
        /// <summary>
        /// Inverse un-clamped lerp
        /// </summary>
        public static float InverseLerp(float x0, float x1, float y0, float y1, float y2)
        {
            return x0 * (y2 - y1) / (y0 - y1) + x1 * (y2 - y0) / (y1 - y0);
        }

        public static  Vector2 AngleToV2(float angle, float length)
        {
            Vector2 temp = Vector2.Zero;
            temp.X = (float)Math.Cos(angle) * length;
            temp.Y = (float)Math.Sin(angle) * length;
            return temp;
        }
    }
}
