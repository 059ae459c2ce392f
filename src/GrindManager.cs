/*
 * Tracks how long the player has been grinding versus airborne, timed from the last DidCollision
 * call. Each Update picks target rates from that elapsed time and eases two rate fields toward
 * them with MathExtensions.MoveTowards. It then adds rate-weighted time to the public GrindTime
 * and AirTime totals.
 */
using Microsoft.Xna.Framework;


namespace AvatarWrapper
{
    class GrindManager
    {
        static int TimeSinceGrind = 0;

        public static double GrindTime = 0;
        static double grindTimeVel = 0;
        static double grindTimeDest = 0;

        public static double AirTime = 0;
        static double airTimeVel = 0;
        static double airTimeDest = 0;

        public static void Reset()
        {

            GrindTime = 0;
            AirTime = 0;
            TimeSinceGrind = 0;
        }

        public static void DidCollision()
        {
            TimeSinceGrind = 0;
        }

        public static void Update(GameTime gameTime)
        {
            // Between 1500 and 2500 ms neither branch runs, so the targets keep their previous
            // values.
            if (TimeSinceGrind < 1500)
            {
                grindTimeDest = 1;
                airTimeDest = 0;
            }
            else
                if (TimeSinceGrind > 2500)
                {
                    grindTimeDest = 0;
                    airTimeDest = 1;
                }

            // Ramp step per update: a 16 ms frame gives 16 * 0.0625 * 0.01 = 0.01, so a rate takes
            // about 100 such frames to go from 0 to 1.
            float time = (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.0625) * 0.01f;
            MathExtensions.MoveTowards(ref grindTimeVel, grindTimeDest, time);
            MathExtensions.MoveTowards(ref airTimeVel, airTimeDest, time);

            AirTime += (gameTime.ElapsedGameTime.TotalMilliseconds * 0.0625) * airTimeVel;
            GrindTime += (gameTime.ElapsedGameTime.TotalMilliseconds * 0.0625) * grindTimeVel * 2.5;
            
            TimeSinceGrind += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
        }
    }
}
