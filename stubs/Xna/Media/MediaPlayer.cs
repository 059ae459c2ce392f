// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Media): MediaPlayer and Song. Silent: the player plays
// nothing and keeps its volume and repeat setting.
namespace Microsoft.Xna.Framework.Media
{
    public static class MediaPlayer
    {
        static readonly object sync = new object();
        static float volume = 1f;
        static bool isRepeating;

        /// <summary>The music volume, 0 to 1 (values outside are clamped).</summary>
        public static float Volume
        {
            get { lock (sync) return volume; }
            set { lock (sync) volume = MathHelper.Clamp(value, 0f, 1f); }
        }

        public static bool IsRepeating
        {
            get { lock (sync) return isRepeating; }
            set { lock (sync) isRepeating = value; }
        }

        public static void Play(Song song) { }

        public static void Stop() { }
    }

    public sealed class Song
    {
        /// <summary>Made by the Content stand-in as the silent placeholder of a song asset.</summary>
        internal Song() { }
    }
}
