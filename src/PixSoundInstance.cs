/*
 * Wraps an XNA SoundEffectInstance so game code can play, loop, pause, resume, stop, set the
 * volume of and position a single copy of a sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using PixelEngine;
using System;

namespace PixelEngine
{
    public class PixSoundInstance
    {
        internal SoundEffectInstance instance;

        static PixSoundInstance()
        {
        }

        public Boolean IsPlaying
        {
            // Paused and stopped both count as not playing.
            get { return instance.State == SoundState.Playing;}
        }

        public Boolean IsDisposed
        {
            get { return false; }
        }

        public PixSoundInstance(SoundEffectInstance instance)
        {
            this.instance = instance;
        }

        public void Play(Boolean loop) {
            // Looping is set just before Play, so each call decides whether this playback repeats.
            instance.IsLooped = loop;
            instance.Play();
        }
        
        public void Stop() {
            instance.Stop();
        }

        public void Pause() {
            instance.Pause();
        }

        public void Resume() {
            instance.Resume();
        }

        public void SetVolume(float volume) {
            // XNA accepts volume from 0.0 to 1.0.
            instance.Volume = volume;
        }

        /// <summary>
        /// Places the sound at postion, heard from the origin; the instance must be playing.
        /// </summary>
        public void Apply3D(Vector3 postion) {
            instance.Apply3D(new AudioListener(), new AudioEmitter { Position = postion });
        }

    }
}
