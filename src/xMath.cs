using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace AvatarWrapper
{
    public static class xMath
    {
        /// <summary>
        /// Converts the Vector3 values from radians to degrees
        /// </summary>
        public static Vector3 ToDegrees(Vector3 source)
        {
            source.X = MathHelper.ToDegrees(source.X);
            source.Y = MathHelper.ToDegrees(source.Y);
            source.Z = MathHelper.ToDegrees(source.Z);
            return source;
        }

        /// <summary>
        /// Gets the pitch and yaw in radians from one point towards another.
        /// </summary>
        /// <returns>the angle</returns>
        public static Vector3 AngleTo(Vector3 from, Vector3 location)
        {
            Vector3 angle = Vector3.Zero;

            Vector3 v3 = Vector3.Normalize(location - from);

            angle.X = (float)Math.Asin(v3.Y);
            angle.Y = (float)Math.Atan2(-v3.X, -v3.Z);
            
            return angle;
        }
    }
}
