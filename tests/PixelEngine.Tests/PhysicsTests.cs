/*
 * Checks how physics entities move and how a 3D scene's named collision groups pair bodies up.
 * Ball is the body under test. Each Update lets the base step move it, counts the frame, raises
 * Peak to the highest Y reached, then collides it with the "floor" group, so landing is judged
 * after that step's movement. Its CollideXY logs the pair when a log is set. It lifts a ball that
 * is below the other body up to that body's height, stops it and records the landing frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;

namespace PixelEngine.Tests
{
    public class PhysicsTests
    {
        class Ball : PhysicsEntity
        {
            public string Label;
            public List<string> Log;
            public int Frame;
            public int LandedAt;
            public float Peak;

            public override void Update(float secondsElapsed)
            {
                base.Update(secondsElapsed);
                Frame++;
                Peak = Math.Max(Peak, Position.Y);
                ((Pix3DScene)scene).Collide(this, "floor");
            }

            public override bool CollideXY(PhysicsEntity otherBody)
            {
                // The cast to Ball happens only when Log is set, which lets the first test use a
                // plain PhysicsEntity as the floor while Log stays null.
                if (Log != null)
                    Log.Add(Label + ((Ball)otherBody).Label);
                // A ball level with or above the other body is left alone. In the group test every
                // ball has Y 0, so no collision moves anything before FindClosest is checked.
                if (Position.Y >= otherBody.Position.Y)
                    return false;
                Position.Y = otherBody.Position.Y;
                Velocity = Vector3.Zero;
                LandedAt = Frame;
                return true;
            }
        }

        [Fact]
        public void ThrownBallRisesUnderGravityAndLandsOnTheFloor()
        {
            var game = new PixGame3D(320, 180);
            UnityHost host = GameRunner.Start(game);
            var scene = new Pix3DScene();
            game.PushScene(scene);
            var ball = new Ball { Gravity = new Vector3(0, -10, 0), Drag = 0 };
            game.AddObject(ball);
            scene.GetCollisionGroup("floor").AddSorted(new PhysicsEntity());

            // Frame counts this frame as 1, and the expected numbers trace as follows. Frames 2 to
            // 11 rise at 4.9 down to 0.4. Frames 12 to 21 fall at -0.1 down to -4.6, ending at
            // 0.15. Frame 22 moves -5.1 * 0.05 and crosses the floor, which snaps Y back to 0.
            GameRunner.Frame(host, 0.05f);
            ball.ApplyImpulse(new Vector3(0, 4.9f, 0));
            for (int i = 0; i < 21; i++)
                GameRunner.Frame(host, 0.05f);

            // Each step moves by the velocity before gravity takes 0.5 off it: 0.05 * (4.9 + 4.4 + ... + 0.4).
            Assert.Equal(1.325f, ball.Peak, 4);
            Assert.Equal(22, ball.LandedAt);
            Assert.Equal(Vector3.Zero, ball.Position);
            Assert.Equal(Vector3.Zero, ball.Velocity);
        }

        [Fact]
        public void ForcesLastOneStepWhileDragAndGravityActEveryStep()
        {
            GameRunner.Start(new PixGame2D(320, 180));
            var pushed = new PhysicsEntity { Drag = 0 };
            pushed.ApplyForce(new Vector3(10, 0, 0));
            // The first step moves by the velocity held before the force is added, so the position
            // stays 0 while the velocity becomes 10 * 0.1 = 1. The second step moves 0.1 and adds
            // nothing more, because the force is gone.
            pushed.Update(0.1f);
            Assert.Equal(Vector3.Zero, pushed.Position);
            pushed.Update(0.1f);
            Assert.Equal(new Vector2(0.1f, 1f), new Vector2(pushed.Position.X, pushed.Velocity.X));

            // Drag 5 takes 5 * 10 per second off the speed: 10 - 50 * 0.1; a NaN impulse is dropped.
            var dragged = new PhysicsEntity();
            dragged.ApplyImpulse(new Vector3(10, 0, 0));
            dragged.ApplyImpulse(new Vector3(float.NaN, 1, 0));
            dragged.Update(0.1f);
            Assert.Equal((new Vector3(1, 0, 0), new Vector3(5, 0, 0)), (dragged.Position, dragged.Velocity));

            var falling = new PhysicsEntity { Drag = 0, Gravity = new Vector3(0, -10, 0) };
            falling.Update(0.1f);
            // Reading the velocity after one step makes the difference cover exactly two steps of
            // -10 * 0.1 each.
            float before = falling.Velocity.Y;
            falling.Update(0.1f);
            falling.Update(0.1f);
            Assert.Equal(-2f, falling.Velocity.Y - before, 5);
        }

        [Fact]
        public void GroupsCollideEachEnabledPairOnceAndGiveTheClosestMember()
        {
            GameRunner.Start(new PixGame2D(320, 180));
            var log = new List<string>();
            var scene = new Pix3DScene();
            Ball a = new Ball { Label = "a", Log = log, Position = new Vector3(0, 0, 5) }, b = new Ball { Label = "b", Log = log }, d = new Ball { Label = "d", Log = log };
            Ball off = new Ball { Label = "x", Log = log, CollisionEnabled = false }, wall = new Ball { Label = "w", Log = log };
            // Equal priorities go before those added earlier, so the group runs a, b, off, d.
            foreach (Ball ball in new[] { d, off, b, a })
                scene.GetCollisionGroup("balls").AddSorted(ball);
            scene.GetCollisionGroup("walls").AddSorted(wall);

            // The expected log has three parts. First comes each enabled pair within the group
            // once, with the earlier member first. Then the wall is collided against each ball,
            // and then each ball against the wall. The disabled ball never appears, and the three
            // calls naming a missing group log nothing and do not throw.
            scene.InterCollide("balls");
            scene.Collide(wall, "balls");
            scene.Collide("balls", "walls");
            scene.InterCollide("missing");
            scene.Collide(wall, "missing");
            scene.Collide("balls", "missing");

            Assert.Equal(new[] { "ab", "ad", "bd", "wa", "wb", "wd", "aw", "bw", "dw" }, log);
            // FindClosest narrows: from (0, 0, 6), a is 1 away, the others 6 or more.
            Assert.Same(a, scene.FindClosest(new PhysicsEntity { Position = new Vector3(0, 0, 6) }, "balls", 10));
            // A limit of 1 gives null even though a is exactly 1 away, so a member at the limit
            // distance is not returned. An unknown group name also gives null rather than an
            // error.
            Assert.Null(scene.FindClosest(new PhysicsEntity { Position = new Vector3(0, 0, 6) }, "balls", 1));
            Assert.Null(scene.FindClosest(wall, "missing", 10));
            Assert.Throws<Exception>(() => wall.GetDistance(new PixObject()));
        }
    }
}
