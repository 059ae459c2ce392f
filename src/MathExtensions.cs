/*
 * Steps a value toward a target by a fixed amount without overshooting: when the gap is at most
 * the step, it snaps to the target, e.g. 0.995 toward 1 with step 0.01 becomes 1.
 */
using Microsoft.Xna.Framework;


namespace AvatarWrapper
{
    class MathExtensions
    {
        public static void MoveTowards(ref float value, float destination, float vel)
        {
            if (MathHelper.Distance(value, destination) <= vel)
                value = destination;
            else
                if (value < destination)
                    value += vel;
                else
                    value -= vel;        
        }

        public static void MoveTowards(ref double value, double destination, double vel)
        {
            // The double overload measures the gap in float precision.
            if (MathHelper.Distance((float)value, (float)destination) <= vel)
                value = destination;
            else
                if (value < destination)
                    value += vel;
                else
                    value -= vel;        
        }
    }
}
