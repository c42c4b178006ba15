using Microsoft.Xna.Framework.Audio;
using System;

namespace PixelEngine
{
    /// <summary>
    /// Pairs an asset name with its loaded SoundEffect. The name is only a label; changing it does
    /// not reload the sound.
    /// </summary>
    public class PixSound
    {
        /// <summary>
        /// The associated asset name for the SoundEffect
        /// </summary>
        public String Name
        {
            get { return name; }
            set { name = value; }
        }
        string name;

        /// <summary>
        /// The SoundEffect associated with the SoundAsset asset
        /// </summary>
        public SoundEffect SoundEffect
        {
            get { return soundEffect; }
            set { soundEffect = value; }
        }
        SoundEffect soundEffect;

        public PixSound(String name, SoundEffect soundEffect)
        {
            this.name = name;
            this.soundEffect = soundEffect;
        }

        /// <summary>
        /// Plays the Sound Effect.
        /// </summary>
        public void Play()
        {
            soundEffect.Play();
        }

        /// <summary>
        /// Plays the sound with the desired volume
        /// </summary>
        /// <param name="volume">Float between 0.0f and 1.0f</param>
        public void Play(float volume)
        {
            soundEffect.Play(volume, 0, 0);
        }

        /// <summary>
        /// Creates a sound instance that can be manipulated.
        /// </summary>
        /// <returns></returns>
        public PixSoundInstance CreateInstance()
        {
            return new PixSoundInstance(soundEffect.CreateInstance());
        }
    }
}
