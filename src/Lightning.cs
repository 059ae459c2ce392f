/*
 * Plain data for one lightning bolt: its two endpoints, its start time and a fading alpha.
 */
using Microsoft.Xna.Framework;

namespace AvatarWrapper
{

    class Lightning
    {
        public Vector3 Start;
        public Vector3 End;
        public int TimeSinceStart;

        public float Alpha = 0;

    }
}
