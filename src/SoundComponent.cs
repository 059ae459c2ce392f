/*
 * Plays sound effects, delayed sounds and background music through shared static state, which Load
 * must set up before any other member is used. Load opens the XACT engine and banks, sets default
 * volumes and loads effects from content. It registers 43 hit variants under one GameSound, so
 * PlaySound picks one of them at random. PlaySound with a delay only queues the request; the
 * component's Update runs each frame and plays queued sounds once their time has come. Music plays
 * either as XACT cues keyed by GameMusic or as MediaPlayer songs chosen by position in MusicCues,
 * and MusicVolume drives both.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace AvatarWrapper
{
    internal class SoundComponent : GameComponent
    {
        const string soundFilePath = @"Audio\Sound\";
        static AudioEngine audioEngine;
        static WaveBank waveBank;
        static SoundBank soundBank;
        /// <summary>
        /// Category whose volume the MusicVolume setter writes; it must be assigned before that
        /// setter runs.
        /// </summary>
        static AudioCategory musicCategory;
        /// <summary>
        /// One cue per GameMusic value, kept so StartMusic can tell whether that track is still
        /// playing.
        /// </summary>
        static Dictionary<int, Cue> GameMusicCues;
        /// <summary>
        /// Maps the integer value of a GameMusic to its cue name in the sound bank.
        /// </summary>
        static Dictionary<int, string> FileNameFromMusic = new Dictionary<int, string>()
        {
            {0, "menu_music"},
            {1, "game_music"},
            {2, "intro_music"}
        };

        static SoundEffectInstance whistleLoop;

        static ContentManager content;
        static SoundComponent soundComponent;

        /// <summary>
        /// Effect volume on a 0–10 scale; Load sets it to 7.
        /// </summary>
        public static int SoundVolume { get; set; }

        /// <summary>
        /// Scales SoundVolume to the 0–1 volume that effects take: 7 gives 0.7.
        /// </summary>
        private static float normalizeSoundVolume { get { return SoundVolume * 0.1f; } }

        /// <summary>
        /// Music volume on the same 0–10 scale. The getter reads MediaPlayer.Volume back and
        /// truncates, so 0.7 returns 7. The setter applies one level to both the XACT music
        /// category and MediaPlayer.
        /// </summary>
        public static float MusicVolume
        {
            get
            {
                return (int)(MediaPlayer.Volume * 10);
            }
            set
            {
                musicCategory.SetVolume(value * 0.1f);
                MediaPlayer.Volume = value * 0.1f;
            }
        }

        /// <summary>
        /// Scratch buffer of soundEffects indexes that match one GameSound, reused by PlaySound so
        /// no list is built per call.
        /// </summary>
        static int[] tmpValidSoundEffectList;
        static List<GameSoundContainer> soundEffects;
        static List<LoopingGameSoundContainer> soundEffectInstances;

        static Dictionary<string, Song> MusicCues;
        static Dictionary<int, Song> GameMusicDictionary; //Should be gamemusic->music links

        /// <summary>
        /// Pairs a GameSound with its own looping instance, so each loop is started and stopped in
        /// place rather than recreated.
        /// </summary>
        private class LoopingGameSoundContainer
        {
            public GameSound sound;
            public SoundEffectInstance effectInstance;

            public LoopingGameSoundContainer(GameSound sound, SoundEffect se)
            {
                this.sound = sound;
                this.effectInstance = se.CreateInstance();
                this.effectInstance.IsLooped = true;
            }
        }

        /// <summary>
        /// Pairs a GameSound with a loaded effect; several entries may share one GameSound.
        /// </summary>
        private class GameSoundContainer
        {
            public GameSound sound;
            public SoundEffect effect;

            public GameSoundContainer(GameSound snd, SoundEffect se)
            {
                this.sound = snd;
                this.effect = se;
            }
        }

        /// <summary>
        /// Must run once before PlaySound, the looping methods or Update, since it creates the
        /// lists and engine they use. MusicVolume is set only after musicCategory is fetched,
        /// because its setter writes to that category.
        /// </summary>
        public static void Load(ContentManager Content)
        {
            audioEngine = new AudioEngine(@"Content\Audio\XACT\xact.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Audio\XACT\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Audio\XACT\Sound Bank.xsb");
            GameMusicCues = new Dictionary<int, Cue>();
            musicCategory = audioEngine.GetCategory("Music");
            SoundVolume = 7;
            MusicVolume = 7f;

            content = Content;
            soundEffects = new List<GameSoundContainer>();
            soundEffectInstances = new List<LoopingGameSoundContainer>();
            MusicCues = new Dictionary<string, Song>();

            AddSound(GameSound.MenuChangeValue, "menu_move");
            AddSound(GameSound.MenuCancel, "menu_select_alt1");
            AddSound(GameSound.MenuSelect, "menu_select");
            AddSound(GameSound.MenuSelect2, "menu_select3");
            AddSound(GameSound.MenuChangeValue2, "menu_move2");
            AddSound(GameSound.MenuCancel2, "menu_cancel3");
            AddSound(GameSound.Thunder, "thunder");
            AddSound(GameSound.DryThunder, "thunder_dry2");
            AddSound(GameSound.LanvaVikPickup, "lanvavik_pickup");

            // Loads Body_Hit_01 to Body_Hit_43 and pads single digits with a zero: i = 7 gives
            // Body_Hit_07, i = 12 gives Body_Hit_12.
            for (int i = 1; i <= 43; i++)
            {
                string SoundName;
                if (i < 10)
                    SoundName = @"Body_Hit_0" + i;
                else
                    SoundName = @"Body_Hit_" + i;
                AddSound(GameSound.BodyHit, SoundName);
            }

            // Allocated after every AddSound, so its length covers the most matches PlaySound can
            // find.
            tmpValidSoundEffectList = new int[soundEffects.Count];
        }

        /// <summary>
        /// Returns the keys in enumeration order; StartMusic(int) counts entries in the same order,
        /// so a position in this list selects that song.
        /// </summary>
        public static List<String> GetMusicNames()
        {
            List<string> l = new List<string>();
            foreach (KeyValuePair<string, Song> k in MusicCues)
            {
                l.Add(k.Key);
            }
            return l;
        }

        public SoundComponent (Game g) : base(g) 
        {
            soundComponent = this;
        }

        /// <summary>
        /// Delayed sounds play, and the audio engine processes cues and volumes, only while the
        /// game keeps updating this component; the engine is there once the loader thread has run
        /// Load.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (audioEngine != null)
                audioEngine.Update();
            UpdateGameSoundQueue();
        }

        private static void AddSound(GameSound sound, string soundname)
        {
            soundEffects.Add(new GameSoundContainer(sound,
                               content.Load<SoundEffect>(soundFilePath + soundname)));
        }

        private static void AddLoopingSound(GameSound sound, string soundName)
        {
            soundEffectInstances.Add(new LoopingGameSoundContainer(sound,
                                        content.Load<SoundEffect>(soundFilePath + soundName)));
        }


        /// <summary>
        /// The request records the current tick count, so the delay counts from this call and not
        /// from the next Update.
        /// </summary>
        public static void PlaySound(GameSound sound, TimeSpan delay) //Plays sounds with a delay
        {
            soundsToPlay.Enqueue(new GameSoundToPlay(sound, delay));
        }

        /// <summary>
        /// Only the head of the queue is examined, so at most one queued sound plays per update,
        /// and sounds play in the order queued. A 100 ms request queued behind a 2 s one waits
        /// until the 2 s one has played.
        /// </summary>
        private static void UpdateGameSoundQueue()
        {
            if (soundsToPlay.Count > 0)
            {
                GameSoundToPlay s = soundsToPlay.Peek();
                // For example, a sound queued at tick 10000 with a 500 ms delay plays on the first
                // update at or after tick 10500.
                if (Environment.TickCount >= s.time + s.delay.TotalMilliseconds)
                {
                    PlaySound(s.sound);
                    soundsToPlay.Dequeue(); //Tis been played, so remove it
                }
            }
        }

        /// <summary>
        /// Stopped instances stay in the list, so PlayLoopingSound can start them again.
        /// </summary>
        public static void StopAllLoopingSounds()
        {
            for (int i = 0; i < soundEffectInstances.Count; i++)
            {
                if (soundEffectInstances[i].effectInstance.State == SoundState.Playing)
                    soundEffectInstances[i].effectInstance.Stop();
            }
        }

        /// <summary>
        /// Acts only on the first entry for the GameSound. A loop that is already playing is left
        /// alone, so SoundVolume is applied only when a loop starts.
        /// </summary>
        public static void PlayLoopingSound(GameSound sound)
        {
            for (int i = 0; i < soundEffectInstances.Count; i++)
            {
                if (soundEffectInstances[i].sound == sound)
                {
                    if (soundEffectInstances[i].effectInstance.State == SoundState.Playing)
                        return;
                    soundEffectInstances[i].effectInstance.Volume = normalizeSoundVolume;
                    soundEffectInstances[i].effectInstance.Play();
                    return;
                }
            }
        }

        /// <summary>
        /// Stops the first matching loop if it is playing; a GameSound with no loop entry is
        /// ignored.
        /// </summary>
        public static void StopLoopingSound(GameSound sound)
        {
            for (int i = 0; i < soundEffectInstances.Count; i++)
            {
                if (soundEffectInstances[i].sound == sound)
                {
                    if (soundEffectInstances[i].effectInstance.State != SoundState.Playing)
                        return;
                    soundEffectInstances[i].effectInstance.Stop();
                    return;
                }
            }
        }

        static Random rand = new Random();
        /// <summary>
        /// Collects the indexes of all effects registered for the sound into the scratch buffer,
        /// then plays one of them chosen uniformly. For BodyHit the buffer holds 43 indexes and
        /// rand.Next(0, 43) picks one. A sound with no effect plays nothing.
        /// </summary>
        public static void PlaySound(GameSound sound)
        {
            int enabledSoundEffects = 0;
            for (int i = 0; i < soundEffects.Count; i++)
                if (soundEffects[i].sound == sound)
                {
                    tmpValidSoundEffectList[enabledSoundEffects] = i;
                    enabledSoundEffects++;
                }
            if (enabledSoundEffects > 0)
            {
                int randIndex = rand.Next(0, enabledSoundEffects);
                soundEffects[tmpValidSoundEffectList[randIndex]].effect.Play(normalizeSoundVolume, 0.0f, 0.0f);
            }
        }

        private static void PlayInstance(SoundEffect se)
        {
            SoundEffectInstance sei = se.CreateInstance();
            sei.Pitch += (float)rand.NextDouble();
            sei.Volume = normalizeSoundVolume;
            sei.Play();
        }

        public static void StopMusic()
        {
            MediaPlayer.Stop();
            foreach (Cue cue in GameMusicCues.Values)
            {
                if (cue.IsPlaying)
                    cue.Stop(AudioStopOptions.AsAuthored);
            }
        }

        /// <summary>
        /// Stops the other tracks with their authored stop, then starts this one unless its cue is
        /// still active. A stopped cue is replaced by a new one from the sound bank instead of
        /// being played again. FileNameFromMusic must contain the value, or the lookup throws.
        /// </summary>
        public static void StartMusic(GameMusic music)
        {
            int m = (int)music;
            foreach(KeyValuePair<int, Cue> k in GameMusicCues)
            {
                if (k.Key != m)
                {
                    if (k.Value.IsPlaying)
                        k.Value.Stop(AudioStopOptions.AsAuthored);
                }
            }
            if (!GameMusicCues.ContainsKey(m))
            {
                Cue newCue = soundBank.GetCue(FileNameFromMusic[m]);
                newCue.Play();
                GameMusicCues.Add(m, newCue);
            }
            else
            {
                Cue cue = GameMusicCues[m];
                // While the cue is playing, IsStopped is false, so calling StartMusic again for
                // the current track does not restart it.
                if (!cue.IsStopped)
                    return;
                GameMusicCues[m] = soundBank.GetCue(FileNameFromMusic[m]);
                GameMusicCues[m].Play();
            }
        }

        /// <summary>
        /// Plays the song at position musicID in MusicCues' enumeration order and repeats it
        /// through MediaPlayer; a position past the end throws.
        /// </summary>
        public static void StartMusic(int musicID)
        {
            int index = 0;
            foreach (KeyValuePair<string, Song> k in MusicCues)
            {
                if (index == musicID)
                {
                    MediaPlayer.Play(k.Value);
                    MediaPlayer.IsRepeating = true;
                    return;
                }
                index++;
            }
            throw new Exception("Invalid music index!!!1");
        }

        /// <summary>
        /// A pending delayed sound. time is the tick count when it was queued, and the sound is due
        /// once the tick count reaches time plus delay.
        /// </summary>
        struct GameSoundToPlay
        {
            public GameSound sound;
            public TimeSpan delay;
            public int time;

            public GameSoundToPlay(GameSound gameSound, TimeSpan delay)
            {
                this.sound = gameSound;
                this.delay = delay;
                this.time = Environment.TickCount;
            }
        }

        /// <summary>
        /// First-in, first-out queue of delayed sounds, filled by PlaySound(sound, delay) and
        /// drained by UpdateGameSoundQueue.
        /// </summary>
        static Queue<GameSoundToPlay> soundsToPlay = new Queue<GameSoundToPlay>();
    }
}
