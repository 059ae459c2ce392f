// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Audio): the XACT types AudioEngine, WaveBank, SoundBank,
// Cue, AudioCategory and AudioStopOptions. Silent: the files are not read, cues keep their play state.
namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        public AudioEngine(string settingsFile) { }

        /// <summary>Cues here change state at once, so there is nothing left to process.</summary>
        public void Update() { }

        public AudioCategory GetCategory(string name)
        {
            return new AudioCategory();
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename) { }

        public Cue GetCue(string name)
        {
            return new Cue();
        }
    }

    /// <summary>A sound bank cue: prepared when got, playing after Play, stopped after Stop.</summary>
    public class Cue
    {
        readonly object sync = new object();
        bool isPlaying, isStopped;

        internal Cue() { }

        public bool IsPlaying { get { lock (sync) return isPlaying; } }
        public bool IsStopped { get { lock (sync) return isStopped; } }

        public void Play()
        {
            lock (sync)
            {
                isPlaying = true;
                isStopped = false;
            }
        }

        public void Stop(AudioStopOptions options)
        {
            lock (sync)
            {
                isPlaying = false;
                isStopped = true;
            }
        }
    }

    public struct AudioCategory
    {
        /// <summary>Silent: there is nothing to make louder.</summary>
        public void SetVolume(float volume) { }
    }

    public enum AudioStopOptions
    {
        AsAuthored = 0,
    }
}
