/*
 * Checks ScriptedSequence and the easing curves. A sequence runs its steps in order. A step's
 * StartAction runs when the step begins, and its UpdateAction gets the elapsed seconds of each
 * Update while the step is running. A step ends when its length has passed or its FinishCheck
 * returns true, and then the next step starts. SequenceState drives a sequence from a game state,
 * so the first test runs it through game frames while the others call Start and Update directly.
 */
using System.Collections.Generic;
using System.Linq;
using PixelEngine;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class SequenceTests
    {
        class SequenceState : PixGameState
        {
            public ScriptedSequence Sequence;

            public override void Start()
            {
                Sequence.Start();
            }

            public override void Update(float secondsElapsed)
            {
                Sequence.Update(secondsElapsed);
            }
        }

        [Fact]
        public void StateRunsItsStepsEasingASpriteAndHandsOverOnAKey()
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            var sprite = new PixDrawable(PixImageGen.CreateSinglePixelImage(PixColor.White));
            game.AddObject(sprite);
            float slide = 0;
            var intro = new SequenceState
            {
                Sequence = new ScriptedSequence
                {
                    Steps = new[]
                    {
                        new SequenceStep
                        {
                            StepLengthSeconds = 0.125f,
                            UpdateAction = seconds =>
                            {
                                slide += seconds;
                                // slide counts this step's time, so the eased fraction runs from 0
                                // to 1 over the step's 0.125 s.
                                sprite.X = PixUtil.Lerp(0, 100, Easing.Ease(slide / 0.125f, EasingFunction.Quadratic, EasingType.EaseInOut));
                            }
                        },
                        new SequenceStep { StepLengthSeconds = 60, FinishCheck = () => Input.GetKeyDown(KeyCode.Space) },
                        new SequenceStep { StartAction = () => game.SetGameState("Title") },
                    }
                }
            };
            game.AddGameState("Intro", intro);
            game.AddGameState("Title", new PixGameState());
            game.SetGameState("Intro");

            // 1/32 s steps: a quarter of the slide each, which the pixel scene floors.
            var xs = new List<float>();
            for (int i = 0; i < 5; i++)
            {
                GameRunner.Frame(host, 1 / 32f);
                // Vertex 3 holds the sprite's left edge.
                xs.Add(Graphics.Drawn.Single().Vertices[3].x);
            }
            // Quadratic ease-in-out gives 0.125, 0.5, 0.875 and 1 at the quarters. That makes
            // 12.5, 50, 87.5 and 100, which floor to 12, 50, 87 and 100. The fifth frame falls in
            // the waiting step, so the sprite stays at 100.
            Assert.Equal(new[] { 12f, 50f, 87f, 100f, 100f }, xs);
            Assert.Equal("Intro", game.CurrentGameStateName);
            GameRunner.Frame(host, 1 / 32f, () => Input.PressKey(KeyCode.Space));
            // The key ends the waiting step within this frame, and the last step's StartAction
            // switches the state.
            Assert.Equal("Title", game.CurrentGameStateName);
        }

        [Fact]
        public void StepsMoveOnByLengthOrFinishCheckAndStopAfterTheLast()
        {
            var log = new List<string>();
            bool done = false;
            var sequence = new ScriptedSequence
            {
                Steps = new[]
                {
                    new SequenceStep { StepLengthSeconds = 1, StartAction = () => log.Add("A"), UpdateAction = s => log.Add("a" + s * 2) },
                    new SequenceStep { StepLengthSeconds = 100, StartAction = () => log.Add("B"), FinishCheck = () => done },
                    new SequenceStep { StepLengthSeconds = 0.5f, StartAction = () => log.Add("C"), UpdateAction = s => log.Add("c") },
                }
            };

            sequence.Update(1);
            // Update before Start runs nothing.
            Assert.Empty(log);
            sequence.Start();
            sequence.Update(0.5f);
            sequence.Update(0.5f);
            // Each half-second call logs its seconds doubled, giving 1. The second call reaches
            // the step's 1 s length, so B starts in that same call.
            Assert.Equal(new[] { "A", "a1", "a1", "B" }, log);

            // Fifty seconds leave B running, because its check is false and its 100 s have not
            // passed. The zero-length update then ends B on its check and starts C. The log gets
            // two "c" entries, from the two 0.25 s updates, which use up C's 0.5 s, and the last
            // Update(1) finds no step left.
            sequence.Update(50);
            done = true;
            sequence.Update(0);
            sequence.Update(0.25f);
            sequence.Update(0.25f);
            sequence.Update(1);
            Assert.Equal(new[] { "A", "a1", "a1", "B", "C", "c", "c" }, log);
        }

        [Fact]
        public void StartActionThatStartsTheSequenceAgainBeginsFromTheFirstStep()
        {
            int firsts = 0;
            var sequence = new ScriptedSequence();
            sequence.Steps = new[]
            {
                new SequenceStep { StepLengthSeconds = 1, StartAction = () => firsts++ },
                new SequenceStep { StartAction = () => sequence.Start() },
            };

            sequence.Start();
            sequence.Update(1);
            // Update(1) ends the first step. The second step's StartAction restarts the sequence,
            // so the first step's StartAction runs again.
            Assert.Equal(2, firsts);
            sequence.Update(0.5f);
            Assert.Equal(2, firsts);
            sequence.Update(0.5f);
            // The restarted first step needs its full second again before it ends.
            Assert.Equal(3, firsts);
        }

        [Theory]
        [InlineData(EasingFunction.Step, 1f)]
        [InlineData(EasingFunction.Linear, 0.5f)]
        [InlineData(EasingFunction.Sine, 0.29289f)]
        [InlineData(EasingFunction.Quadratic, 0.25f)]
        [InlineData(EasingFunction.Cubic, 0.125f)]
        [InlineData(EasingFunction.Quartic, 0.0625f)]
        [InlineData(EasingFunction.Quintic, 0.03125f)]
        public void EachCurveRunsFromZeroToOneWithMirroredEnds(EasingFunction function, float easeInAtHalf)
        {
            // At the half-way point Step has already reached 1, and each power curve gives 0.5
            // raised to its power.
            Assert.Equal(easeInAtHalf, Easing.Ease(0.5f, function, EasingType.EaseIn), 4);
            foreach (EasingType type in new[] { EasingType.EaseIn, EasingType.EaseOut, EasingType.EaseInOut })
            {
                Assert.Equal(0f, Easing.Ease(0, function, type), 4);
                Assert.Equal(1f, Easing.Ease(1, function, type), 4);
            }
            foreach (float s in new[] { 0.1f, 0.3f, 0.7f, 0.9f })
            {
                // Ease-out is ease-in mirrored, out(s) = 1 - in(1 - s). Ease-in-out is
                // point-symmetric about the middle, and its first half is ease-in at double speed,
                // halved. Step is left out of that last check.
                Assert.Equal(1 - Easing.EaseIn(1 - s, function), Easing.EaseOut(s, function), 4);
                Assert.Equal(1 - Easing.EaseInOut(1 - s, function), Easing.EaseInOut(s, function), 4);
                if (s < 0.5f && function != EasingFunction.Step)
                    Assert.Equal(Easing.EaseIn(2 * s, function) / 2, Easing.EaseInOut(s, function), 4);
            }
        }

        [Fact]
        public void AccelerationBlendsLinearTowardACurveAndMixedEaseInOutJoinsTwo()
        {
            float easeIn = Easing.EaseIn(0.4f, EasingFunction.Cubic);
            float easeOut = Easing.EaseOut(0.4f, EasingFunction.Cubic);
            // An acceleration of 0 gives plain linear 0.4 and 1 gives the ease-in curve. A value
            // of 2 goes past the curve to 2 * easeIn - 0.4, and -0.5 lies half-way between linear
            // and the ease-out curve.
            Assert.Equal(0.4f, Easing.Ease(0.4f, 0, EasingFunction.Cubic), 5);
            Assert.Equal(easeIn, Easing.Ease(0.4f, 1, EasingFunction.Cubic), 5);
            Assert.Equal((0.4f + easeOut) / 2, Easing.Ease(0.4f, -0.5f, EasingFunction.Cubic), 5);
            Assert.Equal(2 * easeIn - 0.4f, Easing.Ease(0.4f, 2, EasingFunction.Cubic), 5);

            // The mixed EaseInOut follows the first curve's in-out below the middle and the second
            // curve's above it.
            Assert.Equal(Easing.EaseInOut(0.3f, EasingFunction.Quintic), Easing.EaseInOut(0.3f, EasingFunction.Quintic, EasingFunction.Sine));
            Assert.Equal(Easing.EaseInOut(0.7f, EasingFunction.Sine), Easing.EaseInOut(0.7f, EasingFunction.Quintic, EasingFunction.Sine));
            // RampUpDown rises to 1 at the middle and falls back the same way, giving 0.5 at each
            // quarter.
            Assert.Equal(new[] { 0.5f, 1f, 0.5f }, new[] { 0.25f, 0.5f, 0.75f }.Select(Easing.RampUpDown));
        }
    }
}
