// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Audio): SoundEffect, SoundEffectInstance and SoundState.
// Silent: the placeholder effect from content plays nothing, instances keep their state and settings.
namespace Microsoft.Xna.Framework.Audio
{
    public sealed class SoundEffect
    {
        /// <summary>Made by the Content stand-in as the silent placeholder of a sound asset.</summary>
        internal SoundEffect() { }

        public bool Play()
        {
            return true;
        }

        public bool Play(float volume, float pitch, float pan)
        {
            return true;
        }

        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance();
        }
    }

    /// <summary>Playing from Play until Stop (a silent sound never ends by itself).</summary>
    public sealed class SoundEffectInstance
    {
        readonly object sync = new object();
        SoundState state = SoundState.Stopped;

        internal SoundEffectInstance()
        {
            Volume = 1f;
        }

        public float Volume { get; set; }
        public float Pitch { get; set; }
        public bool IsLooped { get; set; }
        public SoundState State { get { lock (sync) return state; } }

        public void Play()
        {
            lock (sync) state = SoundState.Playing;
        }

        public void Stop()
        {
            lock (sync) state = SoundState.Stopped;
        }
    }

    public enum SoundState
    {
        Playing = 0,
        Stopped = 2,
    }
}
