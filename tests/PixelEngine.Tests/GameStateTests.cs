/*
 * Tests game-state switching on PixGame2D. Each LoggingState writes its start, stop and update
 * calls into one shared list, so the tests can compare the order of these calls across
 * SetGameState, PushGameState, PopGameState, PopAllGameStates and timed transitions. They also
 * check whose UIElement ends up as the root and the active input element. The rest runs
 * BrarafenLogoState on fixed 0.05 s frames and reads drawn meshes by layer, a private sound field,
 * and MonoGame's pool of playing instances. Last, it checks that a tap or a key skips ahead to the
 * title state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Audio;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class GameStateTests
    {
        /// <summary>
        /// A UIGameState that logs each lifecycle call after the base work; its Update only logs.
        /// </summary>
        class LoggingState : UIGameState
        {
            readonly List<string> log;

            public LoggingState(List<string> log)
            {
                this.log = log;
                // Each state has its own element, so the tests can tell by reference which state's
                // UI is installed.
                Element = new UIElement();
            }

            public override void Start()
            {
                base.Start();
                log.Add(Name + " start");
            }

            public override void Stop()
            {
                base.Stop();
                log.Add(Name + " stop");
            }

            public override void Update(float secondsElapsed)
            {
                log.Add(Name + " update");
            }
        }

        /// <summary>
        /// All states share one log, so their entries interleave in the order the game calls them.
        /// </summary>
        static PixGame2D StartStates(out List<string> log, out UnityHost host, params string[] names)
        {
            log = new List<string>();
            var game = new PixGame2D(320, 180);
            host = GameRunner.Start(game);
            foreach (string name in names)
                game.AddGameState(name, new LoggingState(log));
            return game;
        }

        [Fact]
        public void PushedStateRunsOverASuspendedOneThatResumesWithoutStart()
        {
            PixGame2D game = StartStates(out List<string> log, out UnityHost host, "Level", "Pause");
            game.SetGameState("Level");
            GameRunner.Frame(host);

            // Passing false keeps Level suspended rather than stopped, so popping brings it back
            // with no second "Level start". The action runs during the pop, before "Pause stop".
            game.PushGameState("Pause", false, () => log.Add("resume action"));
            GameRunner.Frame(host);
            game.PopGameState();
            GameRunner.Frame(host);

            Assert.Equal(new[] { "Level start", "Level update", "Pause start", "Pause update", "resume action", "Pause stop", "Level update" }, log);
            Assert.Equal("Level", game.CurrentGameStateName);
            Assert.False(game.GetGameState("Level").Suspended);
            UIElement levelUI = ((UIGameState)game.GetGameState("Level")).Element;
            // After the pop, Level's element is again both the root and the input target.
            Assert.Same(levelUI, game.UserInterface.RootUIElement);
            Assert.Same(levelUI, game.UserInterface.ActiveInputUIElement);

            // A state with no UI leaves none of the stopped state's on screen.
            game.AddGameState("Plain", new PixGameState());
            game.SetGameState("Plain");
            Assert.Null(game.UserInterface.RootUIElement);
            Assert.Null(game.UserInterface.ActiveInputUIElement);
        }

        [Fact]
        public void StateStoppedByAPushStartsAgainWhenPoppedAndPopAllReturnsToTheBottom()
        {
            PixGame2D game = StartStates(out List<string> log, out UnityHost host, "A", "B", "C");
            game.SetGameState("A");
            // A push without the false flag stops A before B starts, and B is started again when
            // it is popped back.
            game.PushGameState("B");
            game.PushGameState("C", false);

            // No frame runs here, so the log has no updates. Together the two pops log "C stop",
            // "B stop", then "A start", leaving A current.
            game.PopAllGameStates();
            game.PopGameState();

            Assert.Equal(new[] { "A start", "A stop", "B start", "C start", "C stop", "B stop", "A start" }, log);
            Assert.Same(game.GetGameState("A"), game.CurrentGameState);
        }

        [Fact]
        public void OldStateStopsAfterItsTransitionWithoutTakingTheNewStateUI()
        {
            PixGame2D game = StartStates(out List<string> log, out UnityHost host, "A", "B", "C");
            // A kept state's transition lasts the TransitionSeconds of the state switched to.
            game.GetGameState("B").TransitionSeconds = 0.5f;
            game.GetGameState("C").TransitionSeconds = 0.1f;
            game.SetGameState("A");
            game.SetGameState("B");
            GameRunner.Frame(host, 0.04f);
            GameRunner.Frame(host, 0.04f);
            Assert.DoesNotContain("A stop", log);

            // A newer transition ends the one still running at once.
            game.SetGameState("C");
            Assert.Equal(new[] { "A stop", "C start" }, log.TakeLast(2));
            GameRunner.Frame(host, 0.04f);
            GameRunner.Frame(host, 0.04f);
            Assert.DoesNotContain("B stop", log);
            // The third frame brings C's transition to 0.12 s, past its 0.1 s, so B stops and C
            // updates in that same frame, in that order.
            GameRunner.Frame(host, 0.04f);

            Assert.Equal(new[] { "B stop", "C update" }, log.TakeLast(2));
            // A was kept through B's transition, but it was never updated.
            Assert.DoesNotContain("A update", log);
            UIElement element = ((UIGameState)game.GetGameState("C")).Element;
            // B stopping after C was installed leaves C's element as the root and the input
            // target.
            Assert.Same(element, game.UserInterface.RootUIElement);
            Assert.Same(element, game.UserInterface.ActiveInputUIElement);
        }

        /// <summary>
        /// Loads the image and sounds the logo state uses, adds the default mappings so a key can
        /// skip it, and starts it with "Title" as the next state. It also returns the glass-break
        /// effect so its fire-and-forget plays can be counted.
        /// </summary>
        static PixGame2D StartLogo(out UnityHost host, out BrarafenLogoState logo, out SoundEffect glassBreak)
        {
            var game = new PixGame2D(320, 180);
            host = GameRunner.Start(game);
            game.AddImage("BrarafenSoftware");
            game.AddSound("Static");
            glassBreak = game.AddSound("GlassBreak").SoundEffect;
            PixGame.InputManager.AddDefaultMappings();
            logo = new BrarafenLogoState("Title", 2);
            game.AddGameState("Logo", logo);
            game.AddGameState("Title", new UIGameState());
            game.SetGameState("Logo");
            return game;
        }

        /// <summary>
        /// Steps 0.05 s frames until the total time reaches seconds. The 0.001 s slack stops a
        /// float sum such as 2.4999 from running one frame too many.
        /// </summary>
        static void RunUntil(UnityHost host, float seconds)
        {
            while (PixGame.Instance.TotalSecondsElapsed < seconds - 0.001f)
                GameRunner.Frame(host, 0.05f);
        }

        static PixSoundInstance StaticSound(BrarafenLogoState logo)
        {
            return (PixSoundInstance)typeof(BrarafenLogoState).GetField("staticSound", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(logo);
        }

        // How often MonoGame has played effect fire-and-forget (SoundEffect.Play).
        static int PlayedCount(SoundEffect effect)
        {
            // MonoGame keeps its playing instances in a private static list of
            // SoundEffectInstancePool, and this counts those whose _effect is this effect.
            System.Type pool = typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool");
            var playing = (List<SoundEffectInstance>)pool.GetField("_playingInstances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            FieldInfo effectField = typeof(SoundEffectInstance).GetField("_effect", BindingFlags.NonPublic | BindingFlags.Instance);
            lock (playing)
                return playing.Count(instance => effectField.GetValue(instance) == effect);
        }

        static Graphics.DrawnMesh[] OnLayer(int layer)
        {
            return Graphics.Drawn.Where(mesh => mesh.Layer == layer).ToArray();
        }

        [Fact]
        public void LogoShowsAsParticlesShattersWithGlassBreakAndHandsOver()
        {
            PixGame2D game = StartLogo(out UnityHost host, out BrarafenLogoState logo, out SoundEffect glassBreak);

            GameRunner.Frame(host, 0.05f);
            // The 24x12 logo, every pixel a 2x2 particle.
            Graphics.DrawnMesh particles = Assert.Single(OnLayer(PixGame2DLayers.SceneLayer));
            // 24 * 12 = 288 particles, each one quad of 4 vertices.
            Assert.Equal(24 * 12 * 4, particles.Vertices.Length);
            // Centred: (320 - 48) / 2 across and (180 - 24) / 2 down.
            Assert.Equal(new Vector3(138, 100, 0), particles.Vertices[0]);
            // Vertex 3 is 2 left of and 2 above vertex 0, one 2x2 particle. Its y of 102 is 180 -
            // 78, the logo's top edge in y-up coordinates.
            Assert.Equal(new Vector3(136, 102, 0), particles.Vertices[3]);
            // Depth sorting is off while the logo state runs, and is back on once it hands over.
            Assert.True(PixGame.SuppressDepthSort);
            // On the first frame a single overlay mesh covers the logo almost opaquely, and it is
            // gone by 2.5 s.
            Assert.True(Assert.Single(OnLayer(PixGame2DLayers.Overlay)).Colors[0].a > 200);

            RunUntil(host, 2.5f);
            Assert.True(StaticSound(logo).IsPlaying);
            Assert.Empty(OnLayer(PixGame2DLayers.Overlay));
            Assert.Equal(0, PlayedCount(glassBreak));

            RunUntil(host, 7.5f);
            Assert.False(StaticSound(logo).IsPlaying);
            Assert.Equal(1, PlayedCount(glassBreak));
            Vector3[] shards = Assert.Single(OnLayer(PixGame2DLayers.SceneLayer)).Vertices;
            // The shatter yields between 100 and 250 quads; the exact count is not pinned.
            Assert.InRange(shards.Length / 4, 100, 250);
            // Fallen shards rest on the logo's bottom edge, 78 + 24 pixels down.
            Assert.All(shards.Where((v, i) => i % 4 == 1), v => Assert.Equal(180 - 102, v.y));

            // By 9.5 s the logo state has handed over to Title and left nothing on the scene
            // layer.
            RunUntil(host, 9.5f);
            Assert.Equal("Title", game.CurrentGameStateName);
            Assert.Empty(OnLayer(PixGame2DLayers.SceneLayer));
            Assert.False(PixGame.SuppressDepthSort);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TapOrInterruptKeySkipsTheLogo(bool tap)
        {
            // SupportsTouch is static, so it is saved here and restored in finally, and the
            // theory's cases don't leak into other tests.
            bool supportsTouch = PixGame.SupportsTouch;
            try
            {
                PixGame.SupportsTouch = true;
                PixGame2D game = StartLogo(out UnityHost host, out BrarafenLogoState logo, out SoundEffect glassBreak);
                RunUntil(host, 2.5f);

                if (tap)
                {
                    GameRunner.Frame(host, 0.05f, () => Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(160, 90), phase = TouchPhase.Began }));
                    // A touch that has only begun does not skip; the skip comes on the frame the
                    // touch ends.
                    Assert.Equal("Logo", game.CurrentGameStateName);
                    GameRunner.Frame(host, 0.05f, () => Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(160, 90), phase = TouchPhase.Ended }));
                }
                else
                {
                    // Space skips in the frame it is pressed, through the default mappings
                    // StartLogo added.
                    GameRunner.Frame(host, 0.05f, () => Input.PressKey(KeyCode.Space));
                }

                Assert.Equal("Title", game.CurrentGameStateName);
                // Skipping stops the static sound and restores depth sorting, just as the timed
                // hand-over does.
                Assert.False(StaticSound(logo).IsPlaying);
                Assert.False(PixGame.SuppressDepthSort);
            }
            finally
            {
                PixGame.SupportsTouch = supportsTouch;
                // Clears the held key or touch so it does not carry into later tests.
                Input.ResetAll();
            }
        }
    }
}
