/*
 * Checks sound effects and background music on a started game: playing and starting sounds with
 * their settings, master and music volume, and the fades when one song replaces another. Native
 * reads the engine's private MonoGame instance by reflection, so the tests can see volume, pitch,
 * pan and looping. StartWithSounds registers two names as both sounds and music. Run advances time
 * in whole 0.05 s frames, so fade progress is read at known points.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace PixelEngine.Tests
{
    public class SoundTests
    {
        class MusicGame : PixGame2D
        {
            public MusicGame() : base(320, 180)
            {
            }

            /// <summary>
            /// Exposes the inherited current song so tests can tell one instance from another.
            /// </summary>
            public PixSoundInstance Music => backgroundMusic;
        }

        /// <summary>
        /// The MonoGame instance that sound wraps; the engine keeps it internal.
        /// </summary>
        internal static SoundEffectInstance Native(PixSoundInstance sound)
        {
            return (SoundEffectInstance)typeof(PixSoundInstance).GetField("instance", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sound);
        }

        static MusicGame StartWithSounds(out UnityHost host)
        {
            var game = new MusicGame { DefaultMusicPath = "Audio" };
            host = GameRunner.Start(game);
            game.AddSound("GlassBreak");
            game.AddSound("Static");
            game.AddMusic("Static");
            game.AddMusic("GlassBreak");
            return game;
        }

        /// <summary>
        /// The frame count is seconds * 20 rounded to the nearest whole number, so 0.55 s gives 11
        /// frames.
        /// </summary>
        static void Run(UnityHost host, float seconds)
        {
            // Frames of 0.05 s, the game's largest step.
            for (int i = 0; i < (int)(seconds * 20 + 0.5f); i++)
                GameRunner.Frame(host, 0.05f);
        }

        [Fact]
        public void GamePlaysSoundsAndFadesOneSongIntoAnotherAtItsVolumes()
        {
            float master = SoundEffect.MasterVolume;
            try
            {
                MusicGame game = StartWithSounds(out UnityHost host);
                game.MasterVolume = 0.4f;
                // The game's master volume is the shared SoundEffect setting, which is why the
                // test restores it.
                Assert.Equal(0.4f, SoundEffect.MasterVolume);
                game.PlaySound("GlassBreak");
                PixSoundInstance hum = game.StartSound("Static", true);
                Assert.True(hum.IsPlaying && Native(hum).IsLooped);

                Assert.True(game.PlayBackgroundMusic("Static"));
                PixSoundInstance first = game.Music;
                Assert.True(first.IsPlaying);
                game.MusicVolume = 0.6f;
                // Changing the music volume reaches the song already playing.
                Assert.Equal(0.6f, Native(first).Volume);

                game.PlayBackgroundMusic("GlassBreak", 1, 2);
                Run(host, 0.5f);
                // Half of the 1 s fade-out leaves 0.6 / 2 = 0.3.
                Assert.Equal(0.3f, Native(first).Volume, 2);
                Run(host, 0.55f);
                Assert.False(first.IsPlaying);
                // After the fade-out ends, the old song is stopped and the new one is playing.
                Assert.True(game.Music.IsPlaying);
                Run(host, 1);
                // The new song is half-way through its 2 s fade-in, which gives 0.3 of 0.6.
                Assert.Equal(0.3f, Native(game.Music).Volume, 1);
                Run(host, 1.05f);
                Assert.Equal(0.6f, Native(game.Music).Volume);
            }
            finally
            {
                SoundEffect.MasterVolume = master;
            }
        }

        [Fact]
        public void FirstSongFadesInEvenWhenAFadeOutIsAsked()
        {
            MusicGame game = StartWithSounds(out UnityHost host);
            game.PlayBackgroundMusic("Static", 1, 1);
            PixSoundInstance song = game.Music;
            // With no song playing there is nothing to fade out, so the new song starts at 0 and
            // fades in.
            Assert.Equal(0f, Native(song).Volume);
            Run(host, 0.25f);
            // The default music volume of 0.7 after a quarter of the 1 s fade-in gives 0.7 * 0.25
            // = 0.175.
            Assert.Equal(0.175f, Native(song).Volume, 2);
            Run(host, 1);
            Assert.Same(song, game.Music);
            Assert.True(song.IsPlaying);
            Assert.Equal(0.7f, Native(song).Volume);
        }

        [Fact]
        public void SongChangesCutWithoutFadeKeepTheSameSongAndFollowAFadeOut()
        {
            MusicGame game = StartWithSounds(out UnityHost host);
            game.PlayBackgroundMusic("Static");
            PixSoundInstance first = game.Music;
            // Asking for the song already playing keeps that instance at full volume instead of
            // fading it.
            Assert.True(game.PlayBackgroundMusic("Static", 1, 1));
            Run(host, 0.5f);
            Assert.Same(first, game.Music);
            Assert.Equal(0.7f, Native(first).Volume);

            game.PlayBackgroundMusic("GlassBreak");
            // A change with no fade times stops the old song at once.
            Assert.False(first.IsPlaying);
            Assert.Equal(0.7f, Native(game.Music).Volume);

            // A fade-out with no fade-in starts the next song at full volume once it ends.
            PixSoundInstance second = game.Music;
            game.PlayBackgroundMusic("Static", 0.5f, 0);
            Run(host, 0.6f);
            Assert.False(second.IsPlaying);
            Assert.NotNull(game.Music);
            Assert.True(game.Music.IsPlaying);
            Assert.Equal(0.7f, Native(game.Music).Volume);

            game.StopBackgroundMusic();
            game.MusicEnabled = false;
            // With music disabled, a request returns false and no song is started.
            Assert.False(game.PlayBackgroundMusic("GlassBreak"));
            Assert.Null(game.Music);
        }

        [Fact]
        public void StartSoundAppliesItsSettingsAndOnlyItFailsOnUnknownSounds()
        {
            MusicGame game = StartWithSounds(out UnityHost host);
            PixSoundInstance sound = game.StartSound("GlassBreak", false, 0.4f, 0.5f, -1);
            SoundEffectInstance native = Native(sound);
            // The volume, pitch and pan passed to StartSound reach the native instance unchanged.
            Assert.Equal((0.4f, 0.5f, -1f, false), (native.Volume, native.Pitch, native.Pan, native.IsLooped));
            Assert.True(sound.IsPlaying);

            game.PlaySound("Missing");
            game.PlaySound("Missing", 1);
            // An unknown name is ignored by PlaySound but makes StartSound throw.
            Assert.Throws<KeyNotFoundException>(() => game.StartSound("Missing", false));
        }
    }
}
