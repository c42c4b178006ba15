/*
 * Tests PixAnimation playback over a generated sheet of 8x8 cells, either driven directly through
 * PlaySequence and Update or through a PixEntity in a started game. Sheet supplies the same grid
 * image to every test. Shown reads the current cell back from the single quad the frame drew, and
 * CellOf reads it from the animation's sub-rectangle. Looping, mirroring, reverting, held last
 * frames, start-frame wrapping, frame-change callbacks and the entity's collision mask are each
 * checked against those cell numbers.
 */
using System.Collections.Generic;
using System.Linq;
using PixelEngine;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class AnimationTests
    {
        // 32x16 sheet of 8x8 cells, four to a row: cell c sits at ((c * 8) % 32, (c * 8 / 32) * 8).
        static PixImage Sheet()
        {
            return PixImageGen.CreateGridImage(8, 4, 2, PixColor.White, PixColor.Black);
        }

        // The sheet cell that the one drawn quad shows, read back from its UVs (v counts from the
        // bottom), and "m" when mirrored: UV slot 3 is the top-left corner, slot 0 the bottom-right.
        static string Shown()
        {
            Vector2[] uvs = Graphics.Drawn.Single().UVs;
            // The column comes from the smallest u and the row from the largest v, flipped because
            // v counts up. For cell 5 at (8, 8): u 0.25 * 32 / 8 = 1, and (1 - 0.5) * 16 / 8 = 1
            // row, giving 1 + 1 * 4 = 5.
            int cell = (int)(uvs.Min(uv => uv.x) * 32) / 8 + (int)((1 - uvs.Max(uv => uv.y)) * 16) / 8 * 4;
            return cell + (uvs[3].x > uvs[0].x ? "m" : "");
        }

        static int CellOf(PixAnimation animation)
        {
            // This reads the pixel rectangle directly, with y counting down from the top, so no
            // flip is needed: cell 6 at (16, 8) gives 2 + 1 * 4.
            return animation.SpriteSubRectangle.X / 8 + animation.SpriteSubRectangle.Y / 8 * 4;
        }

        [Fact]
        public void EntityAnimatesLoopsMirrorsAndFinishesInWhatIsDrawn()
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            var entity = new PixEntity { Animation = new PixAnimation(Sheet(), 8, 8) };
            entity.Animation.AddSequence("Right", new[] { 1, 2, 5 }, 10, true);
            entity.Animation.AddMirroredSequence("Left", "Right");
            entity.Animation.AddSequence("Die", new[] { 3, 7 }, 10, false);
            // Removing the entity when Die ends is what leaves the final frame with nothing drawn.
            entity.Animation.GetSequence("Die").FinishAction = () => game.RemoveObject(entity);
            game.AddObject(entity);

            // 10 frames a second over 1/20 s steps: half an animation frame per game frame.
            var shown = new List<string>();
            for (int i = 0; i < 10; i++)
            {
                if (i == 6)
                    entity.Animation.PlaySequence("Left");
                if (i == 7)
                    entity.Animation.PlaySequence("Die");
                GameRunner.Frame(host, 0.05f);
                shown.Add(Shown());
            }
            // Each animation frame spans two steps, so every cell shows twice. Right reaches 1, 2,
            // 5 and loops back to 1. Left shows its first cell mirrored as soon as it is played,
            // and Die then holds its last cell 7.
            Assert.Equal(new[] { "1", "2", "2", "5", "5", "1", "1m", "3", "7", "7" }, shown);
            // One more step ends Die, so its FinishAction removes the entity before anything is
            // drawn.
            GameRunner.Frame(host, 0.05f);
            Assert.Empty(Graphics.Drawn);
        }

        [Fact]
        public void NonLoopingSequenceRevertsAfterItsFinishOrHoldsItsLastFrame()
        {
            var animation = new PixAnimation(Sheet(), 8, 8);
            animation.AddSequence("Idle", new[] { 0, 1 }, 10, true);
            animation.AddSequence("Hit", new[] { 4, 6 }, 10, false);
            int finishes = 0;
            animation.GetSequence("Hit").FinishAction = () => finishes++;

            // Four 0.05 s steps are 0.2 s, which covers both of Hit's frames at 10 a second. The
            // finish runs once and playback returns to Idle at its first cell, 0.
            animation.PlaySequence("Hit", 0, true);
            for (int i = 0; i < 4; i++)
                animation.Update(0.05f);
            Assert.Equal(1, finishes);
            Assert.Equal("Idle", animation.CurrentSequence.Name);
            Assert.Equal(0, CellOf(animation));

            // Asking to revert to the sequence already playing drops the revert.
            animation.PlaySequence("Hit");
            animation.PlaySequence("Hit", 0, true);
            // Ten steps are a full second, far past Hit's two frames. With no revert set, the
            // non-looping sequence stays on its last cell, 6.
            for (int i = 0; i < 10; i++)
                animation.Update(0.05f);
            Assert.Equal("Hit", animation.CurrentSequence.Name);
            Assert.Equal(6, CellOf(animation));
        }

        [Fact]
        public void PlaySequenceWrapsItsStartAndSignalsEachFrameChange()
        {
            var animation = new PixAnimation(Sheet(), 8, 8);
            int switches = 0;
            animation.AddSequence("Walk", new[] { 1, 2, 5 }, 4, true, () => switches++);

            // Start frame 4.5 wraps over the three frames to frame 1, which is cell 2, and the
            // jump fires the callback once.
            animation.PlaySequence("Walk", 4.5f);
            Assert.Equal(1, animation.CurrentFrame);
            Assert.Equal(2, CellOf(animation));
            Assert.Equal(1, switches);

            // At 4 frames a second the half frame from the start is kept: 0.5 + 0.4 stays under
            // one frame, while 0.5 + 0.8 passes it and moves on to cell 5.
            animation.Update(0.1f);
            Assert.Equal(1, switches);
            animation.Update(0.1f);
            Assert.Equal(5, CellOf(animation));
            Assert.Equal(2, switches);

            // Stepping past the last frame wraps back to the first cell and still counts as a
            // switch.
            animation.IncrementFrame();
            Assert.Equal(1, CellOf(animation));
            Assert.Equal(3, switches);

            // A frame picked at random shows at once; this seed picks the second.
            PixGame.Random = new PixRandom(100000);
            // RandomizeFrameLocked draws from the static PixGame.Random, so seeding it makes the
            // pick repeatable.
            animation.RandomizeFrameLocked();
            Assert.Equal(2, CellOf(animation));
        }

        [Fact]
        public void EntityMaskFollowsTheAnimationFrame()
        {
            GameRunner.Start(new PixGame2D(320, 180));
            var entity = new PixEntity { Animation = new PixAnimation(Sheet(), 8, 8) };
            // At 20 frames a second a frame lasts 0.05 s. Cell 6 sits at (16, 8) and cell 1 at (8,
            // 0), and those are the mask offsets expected.
            entity.Animation.AddSequence("Walk", new[] { 6, 1 }, 20, true);
            entity.GenerateCollisionMaskFromAnimation();

            entity.Update(0.01f);
            Assert.Equal(16, entity.Mask.MaskOffsetX);
            Assert.Equal(8, entity.Mask.MaskOffsetY);
            // Together with the earlier 0.01 s this makes 0.06 s, past one frame, so the mask
            // moves to cell 1.
            entity.Update(0.05f);
            Assert.Equal(8, entity.Mask.MaskOffsetX);
            Assert.Equal(0, entity.Mask.MaskOffsetY);
        }
    }
}
