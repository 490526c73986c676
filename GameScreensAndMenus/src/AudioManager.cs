/*
 * Wraps an XACT audio engine, its sound and wave banks and two volume categories in static state
 * shared by the whole game. Initialise must run before any play, stop or update call, since those
 * use the banks it creates; it also fetches fresh cues for the sun loop and the two music tracks.
 * Looping sounds are held in cue fields: a Play method reuses a held cue or fetches a new one, and
 * a Stop method stops, disposes and nulls it so the next Play fetches again. One-shot effects are
 * fired straight from the sound bank, and Update has to be called each frame to push 3D positions
 * and advance the engine.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using GameScreensAndMenus.World;


namespace GameScreensAndMenus
{
    static public class AudioManager
    {
        /// <summary>
        /// Created by Initialise; the banks and categories are all made from it, and the volume
        /// setters use its null state to tell whether audio is ready yet.
        /// </summary>
        private static AudioEngine audioEngine;
        private static SoundBank soundBank;
        private static WaveBank waveBank;
        private static AudioCategory sfxCategory;
        private static AudioCategory musicCategory;


        /// <summary>
        /// Fixed source position for the sun cue; nothing here moves it after Reset3DSettings, so
        /// only the listener's movement changes how the sun sounds.
        /// </summary>
        private static AudioEmitter sunAudioEmitter;
        private static AudioListener audioListener;


        /// <summary>
        /// A null cue field means no cue is held: the Stop methods null the field after disposing,
        /// and the Play methods treat null as a request to fetch a fresh cue from the sound bank.
        /// </summary>
        private static Cue sunSound;
        private static Cue levelMusic;
        private static Cue menuMusic;




        /// <summary>
        /// Before Initialise the engine is null, which makes SetSFXVolume and SetMusicVolume do
        /// nothing; the categories stay as default values until Initialise fetches the real ones.
        /// </summary>
        static AudioManager()
        {
            AudioManager.audioEngine = null;
            AudioManager.soundBank = null;
            AudioManager.waveBank = null;
            AudioManager.sfxCategory = new AudioCategory();
            AudioManager.musicCategory = new AudioCategory();
            AudioManager.sunAudioEmitter = null;
            AudioManager.audioListener = null;
            AudioManager.sunSound = null;
            AudioManager.levelMusic = null;
            AudioManager.menuMusic = null;
        }

        public static void Initialise()
        {
            // The engine has to exist before the banks and categories, which are all created from
            // it, and InitialiseSoundSettings needs the sound bank to fetch cues.
            AudioManager.audioEngine = new AudioEngine("Content\\Audio\\OrganonAudio.xgs");
            AudioManager.soundBank = new SoundBank(AudioManager.audioEngine, "Content\\Audio\\Sound Bank.xsb");
            AudioManager.waveBank = new WaveBank(AudioManager.audioEngine, "Content\\Audio\\Wave Bank.xwb");
            AudioManager.sfxCategory = AudioManager.audioEngine.GetCategory("SFX");
            AudioManager.musicCategory = AudioManager.audioEngine.GetCategory("Music");

            AudioManager.InitialiseSoundSettings();
        }




        private static void InitialiseSoundSettings()
        {
            AudioManager.sunAudioEmitter = new AudioEmitter();
            AudioManager.audioListener = new AudioListener();

            // Stops cues left from an earlier Initialise call before Reset3DSettings and
            // ResetMusicCues replace the fields; on the first call every cue field is null and
            // nothing is stopped.
            AudioManager.StopAnyExistingAudio();

            AudioManager.Reset3DSettings();
            AudioManager.ResetMusicCues();
        }


        /// <summary>
        /// Stops the menu theme and the sun loop but leaves the level music untouched.
        /// </summary>
        public static void Reset3DStuffForLevelStart()
        {
            AudioManager.StopMusic_MenuTheme();
            AudioManager.StopSunSound();
        }

        public static void PauseLevelForMenuChange()
        {
        }


        private static void Reset3DSettings()
        {
            // The emitter sits at (0.5, 0.5, 0.5) and the listener at the origin until
            // SetListenersPosition moves the listener.
            AudioManager.sunAudioEmitter.Position = new Vector3(0.5f, 0.5f, 0.5f);

            AudioManager.audioListener.Position = Vector3.Zero;


            // Apply3D is called before the cue is ever played so its first play already has
            // positions; Update3DSounds reapplies them each frame.
            AudioManager.sunSound = AudioManager.soundBank.GetCue("Sun");
            AudioManager.sunSound.Apply3D(AudioManager.audioListener, AudioManager.sunAudioEmitter);
        }

        private static void ResetMusicCues()
        {
            AudioManager.levelMusic = AudioManager.soundBank.GetCue("LevelMusic1");
            AudioManager.menuMusic = AudioManager.soundBank.GetCue("MenuTheme");
        }


        private static void StopAnyExistingAudio()
        {
            AudioManager.StopMusic_MenuTheme();
            AudioManager.StopMusic_LevelTheme();
            AudioManager.StopSunSound();
        }

        public static void StopLevelMusicAndLevelSounds()
        {
            AudioManager.StopMusic_LevelTheme();
            AudioManager.StopSunSound();
        }

        public static void StopAllPersistentGameplaySounds()
        {
            AudioManager.StopSunSound();
        }




        /// <summary>
        /// Both banks are disposed before the engine they were created from.
        /// </summary>
        public static void ReleaseObjects()
        {
            AudioManager.soundBank.Dispose();
            AudioManager.waveBank.Dispose();
            AudioManager.audioEngine.Dispose();
        }





        public static void Update()
        {
            // Positions are applied before the engine update, so the update works with this
            // frame's listener position.
            AudioManager.Update3DSounds();

            AudioManager.audioEngine.Update();
        }


        private static void Update3DSounds()
        {
            if (AudioManager.sunSound != null)
            {
                AudioManager.sunSound.Apply3D(AudioManager.audioListener, AudioManager.sunAudioEmitter);
            }
        }


        public static void SetListenersPosition(Vector3 pos)
        {
            AudioManager.audioListener.Position = pos;
        }


        /// <summary>
        /// Fires a one-shot cue by name; no cue handle is kept, so the sound can't be stopped from
        /// here.
        /// </summary>
        public static void PlaySound(string sound)
        {
            AudioManager.soundBank.PlayCue(sound);
        }


        public static void PlayLaser()
        {
            AudioManager.soundBank.PlayCue("Laser1");
        }


        public static void PlayLevelEntrySound()
        {
            AudioManager.soundBank.PlayCue("ZoomInSound");
        }


        public static void PlayLevelSunSound()
        {
            if (AudioManager.sunSound != null)
            {
                // A held cue is played only when it is prepared and not already playing, so
                // calling this every frame doesn't restart it.
                if (sunSound.IsPlaying == false && sunSound.IsPrepared == true)
                {
                    AudioManager.sunSound.Play();
                }
            }
            else
            { 
                // No cue is held, either on first use or after StopSunSound disposed it, so a new
                // one is fetched and given 3D positions before playing.
                AudioManager.sunSound = AudioManager.soundBank.GetCue("Sun");
                AudioManager.sunSound.Apply3D(AudioManager.audioListener, AudioManager.sunAudioEmitter);
                AudioManager.sunSound.Play();
            }
        }

        public static void StopSunSound()
        {
            // Only a playing cue is stopped and released; a held cue that isn't playing is kept
            // for the next PlayLevelSunSound call. Immediate stops without any release tail
            // authored in the cue.
            if (AudioManager.sunSound != null && AudioManager.sunSound.IsPlaying == true)
            {
                AudioManager.sunSound.Stop(AudioStopOptions.Immediate);
                AudioManager.sunSound.Dispose();
                AudioManager.sunSound = null;
            }
        }







        public static void PlayLevelCollisionThudSound()
        {
            AudioManager.soundBank.PlayCue("Thud1");
        }


        public static void PlayLevelOrganismExplosionSound()
        {
            AudioManager.soundBank.PlayCue("Explosion1");
        }


        public static void PlayHUDOrganismDestroyedSound()
        {
            AudioManager.soundBank.PlayCue("HUDOrganismDestroyed");
        }







        public static void PlayMusic_MenuTheme()
        {
            if (AudioManager.menuMusic != null)
            {
                // Same reuse rule as PlayLevelSunSound; music cues get no 3D settings, so a
                // freshly fetched cue is played straight away.
                if (AudioManager.menuMusic.IsPlaying == false && AudioManager.menuMusic.IsPrepared == true)
                {
                    AudioManager.menuMusic.Play();
                }
            }
            else
            {
                AudioManager.menuMusic = AudioManager.soundBank.GetCue("MenuTheme");
                AudioManager.menuMusic.Play();
            }

        }


        public static void StopMusic_MenuTheme()
        {
            // Same rule as StopSunSound: a held but silent menu cue is kept rather than disposed.
            if (AudioManager.menuMusic != null && AudioManager.menuMusic.IsPlaying == true)
            {
                AudioManager.menuMusic.Stop(AudioStopOptions.Immediate);
                AudioManager.menuMusic.Dispose();
                AudioManager.menuMusic = null;
            }
        }

        public static void PlayMusic_LevelTheme()
        {
            if (AudioManager.levelMusic != null)
            {
                if (AudioManager.levelMusic.IsPlaying == false && AudioManager.levelMusic.IsPrepared == true)
                {
                    AudioManager.levelMusic.Play();
                }
            }
            else
            {
                AudioManager.levelMusic = AudioManager.soundBank.GetCue("LevelMusic1");
                AudioManager.levelMusic.Play();
            }
        }



        public static void StopMusic_LevelTheme()
        {
            if (AudioManager.levelMusic != null && AudioManager.levelMusic.IsPlaying == true)
            {
                AudioManager.levelMusic.Stop(AudioStopOptions.Immediate);
                AudioManager.levelMusic.Dispose();
                AudioManager.levelMusic = null;
            }
        }







        /// <summary>
        /// All four menu navigation methods play the same Heart cue, so each can be given its own
        /// cue name independently.
        /// </summary>
        public static void PlayMenuMoveUpDownSound()
        {
            AudioManager.soundBank.PlayCue("Heart");
        }


        public static void PlayMenuMoveLeftRightSound()
        {
            AudioManager.soundBank.PlayCue("Heart");
        }


        public static void PlayMenuAcceptSound()
        {
            AudioManager.soundBank.PlayCue("Heart");
        }


        public static void PlayMenuCancelSound()
        {
            AudioManager.soundBank.PlayCue("Heart");
        }




        public static void SetSFXVolume(float vol)
        {
            // Does nothing before Initialise. The incoming volume is halved before clamping: 1.0
            // gives 0.5, 3.0 gives 1.5 and is clamped to 1, and -0.2 gives -0.1 and is clamped to
            // 0.
            if (AudioManager.audioEngine != null)
            {
                //clamp 0-1
                vol *= 0.5f;
                if (vol > 1)
                {
                    vol = 1;
                }
                if (vol < 0)
                {
                    vol = 0;
                }

                AudioManager.sfxCategory.SetVolume(vol);
            }
        }


        public static void SetMusicVolume(float vol)
        {
            // Unlike SetSFXVolume, the value is clamped without halving, so 1.0 sets the music
            // category to full volume; does nothing before Initialise.
            if (AudioManager.audioEngine != null)
            {
                //clamp 0-1
                if (vol > 1)
                {
                    vol = 1;
                }
                if (vol < 0)
                {
                    vol = 0;
                }

                AudioManager.musicCategory.SetVolume(vol);
            }
        }




    }
}
