// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): GameTime, the time of one frame. The headless
// loop advances game time and real time alike, by one fixed step per frame.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>Elapsed and total time of a frame; all zero when made with new GameTime().</summary>
    public class GameTime
    {
        public GameTime() { }

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
            ElapsedRealTime = elapsedRealTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedRealTime { get; private set; }
    }
}
