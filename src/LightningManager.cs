/*
 * Drives one reused lightning bolt. AddLightning places it as a vertical segment at a given
 * position and sets its alpha and target transition to 1. Update steps lightningTrans toward that
 * target. While alpha is positive, Draw fades the bolt, raises ScreenDimVal, draws it and fires
 * LightningEffect bursts. Once alpha reaches zero, Draw resets both transitions and lowers
 * ScreenDimVal back toward 0.
 */
using Microsoft.Xna.Framework;


namespace AvatarWrapper
{
    class LightningManager
    {
        Lightning lightning;
        float lightningTrans;
        float destLightningTrans;
        int time;
        public float ScreenDimVal=0;
        double timeSinceLightningBurst = 0;

        public LightningManager()
        {
            lightning = new Lightning();
            lightning.Alpha = 0;
        }

        /// <summary>
        /// There is only one bolt, so a new call restarts it. The segment runs from 25 units above
        /// pos to 2 units below.
        /// </summary>
        public void AddLightning(Vector3 pos)
        {
            lightning.Start = new Vector3(pos.X, pos.Y + 25, pos.Z);
            lightning.End = new Vector3(pos.X, pos.Y - 2, pos.Z);
            lightning.TimeSinceStart = time;
            lightning.Alpha = 1.0f;
            destLightningTrans = 1.0f;
        }

        public void Update(GameTime gt)
        {
            time += (int)gt.ElapsedGameTime.TotalMilliseconds;
            // The step is 0.00625 per ms, so lightningTrans goes from 0 to 1 in about 160 ms.
            MathExtensions.MoveTowards(ref lightningTrans, destLightningTrans, (float)(gt.ElapsedGameTime.TotalMilliseconds * 0.0625 * 0.1f));
        }

        public void Draw(GameTime gameTime, Matrix view, Matrix proj)
        {
            float trans = (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.0625 * 0.1f);
            if (lightning.Alpha > 0)
            {
                // lightningTrans passes 0.5 about 80 ms after AddLightning. From then on, a burst
                // fires each time more than 75 ms have built up.
                if (lightningTrans >= 0.5f)
                {
                    timeSinceLightningBurst += gameTime.ElapsedGameTime.TotalMilliseconds;
                    if(timeSinceLightningBurst>75)
                    {
                        timeSinceLightningBurst =0;
                        LightningEffect.Activate();
                    }
                }
                MathExtensions.MoveTowards(ref ScreenDimVal, 1, trans);
                CylinderDrawingComponent.AddLine(lightning.Start, lightning.End, lightning.Alpha);
                // Alpha drops by 0.009375 per ms, so a bolt that starts at 1 is gone after about
                // 107 ms.
                lightning.Alpha -= (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.0625) * 0.15f;

                CylinderDrawingComponent.Draw(view, proj, lightningTrans);
            }
            else
            {
                timeSinceLightningBurst = 0;
                MathExtensions.MoveTowards(ref ScreenDimVal, 0, trans);

                lightningTrans = 0;
                destLightningTrans = 0;
            }
        }
    }
}
