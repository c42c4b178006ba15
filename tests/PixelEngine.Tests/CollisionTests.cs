/*
 * Exercises pixel-accurate collision: a moving entity against a partly transparent target inside a
 * running game, the static box-and-mask checks of PixelCollision, circle tests against mask
 * pixels, and the scene's group queries ordered by priority, registration and distance. Two
 * helpers build every fixture. Solid makes an image whose opaque pixels a predicate picks, and Box
 * makes a bare collidable with an optional mask, group and priority. Tests that touch PixGame
 * state call GameRunner.Start first, and the scene tests register into a fresh PixScene2D of their
 * own.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;
using static PixelEngine.PixelCollision;

namespace PixelEngine.Tests
{
    public class CollisionTests
    {
        /// <summary>
        /// Receiver that records, in call order, each object the scene reports as having hit it, so
        /// a test can check both that a notification came and that it came only once.
        /// </summary>
        class Target : PixEntity, ICollisionReceiver
        {
            public List<PixCollidableObject> Hits = new List<PixCollidableObject>();

            public void Collide(PixCollidableObject entity) => Hits.Add(entity);
        }

        /// <summary>
        /// Entity that, after its base update has moved it, sums the centres of the pixels it
        /// overlaps in the "targets" group and stores the mean centre for each frame with any
        /// overlap. It passes true so those targets are told.
        /// </summary>
        class Bullet : PixEntity
        {
            public List<Vector2> Centers = new List<Vector2>();

            public override void Update(float secondsElapsed)
            {
                base.Update(secondsElapsed);
                // The sums restart at zero every frame, so each stored centre covers only that
                // frame's overlap; with no hit numPixels stays 0 and nothing is added.
                float centerX = 0, centerY = 0;
                int numPixels = 0;
                Scene.AccumulateIntersectionCenter(this, Mask, "targets", ref centerX, ref centerY, ref numPixels, true);
                if (numPixels > 0)
                    Centers.Add(new Vector2(centerX / numPixels, centerY / numPixels));
            }
        }

        [Fact]
        public void BulletHitsOnlyTheTargetsOpaquePixelsAndTellsTheTarget()
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            // One pixel a frame; the target's left half is transparent, so its box is reached at frame 17, its pixels at 21.
            var target = new Target { Image = Solid(8, 8, (x, y) => x >= 4), X = 20, Y = 8, CollisionGroup = "targets" };
            // Each mask is taken from its image, so the image must be set first; the bullet's mask
            // is fully opaque.
            target.GenerateCollisionMaskFromImage();
            var bullet = new Bullet { Image = Solid(4, 4, (x, y) => true), Y = 10, DX = 20 };
            bullet.GenerateCollisionMaskFromImage();
            game.AddObject(target);
            game.AddObject(bullet);
            // Only the target is registered, so the bullet's query can find it while the bullet
            // itself is never a candidate.
            game.RegisterForCollisions(target);

            // After 21 frames the bullet covers columns 21-24 and rows 10-13. Only column 24 is
            // opaque in the target, giving pixels (24, 10..13), whose centres average to (24.5,
            // 12). Frames 17-20 overlap only transparent pixels, so exactly one centre and one hit
            // are recorded.
            for (int i = 0; i < 21; i++)
                GameRunner.Frame(host, 0.05f);

            Assert.Equal(new[] { new Vector2(24.5f, 12f) }, bullet.Centers);
            Assert.Equal(new PixCollidableObject[] { bullet }, target.Hits);
            Assert.Same(target, game.Scene.CheckCollision(bullet, "targets"));
        }

        [Fact]
        public void EntityCollisionUsesEachMaskAtItsCellWhereThereIsOneAndBoxesElsewhere()
        {
            GameRunner.Start(new PixGame2D(320, 180));
            // leftHalf is opaque only in columns 0-3, so masked is solid on its left half and
            // hollow on its right.
            var leftHalf = new PixMask(Solid(8, 8, (x, y) => x < 4));
            var masked = Box(0, 0, 8, 8, leftHalf);
            var onRight = Box(5, 0, 2, 2, null);
            var onLeft = Box(2, 2, 2, 2, null);

            // Two maskless boxes collide on box overlap alone: (5,0,2,2) and (6,1,2,2) share pixel
            // (6,1).
            Assert.True(CheckCollision(onRight, Box(6, 1, 2, 2, null)));
            // onRight lies over columns 5-6 of masked, which are transparent, so there is no hit
            // in either argument order.
            Assert.False(CheckCollision(masked, onRight));
            Assert.False(CheckCollision(onRight, masked));
            Assert.True(CheckCollision(onLeft, masked));
            // Two masked boxes need opaque pixels in common. Shifted by 4, the second box's opaque
            // columns are 4-7 and miss masked's 0-3; shifted by 3, they meet at column 3.
            Assert.False(CheckCollision(masked, Box(4, 0, 8, 8, leftHalf)));
            Assert.True(CheckCollision(masked, Box(3, 0, 8, 8, leftHalf)));
            // This overload takes the masks explicitly. The results match the maskless calls
            // above, as onRight still lands on masked's transparent columns and onLeft on its
            // opaque ones.
            Assert.False(CheckCollision(onRight, leftHalf, masked, leftHalf));
            Assert.True(CheckCollision(onLeft, leftHalf, masked, leftHalf));
            // Disabling collision on one object makes both argument orders report no hit, though
            // the shapes overlap.
            onLeft.CollisionEnabled = false;
            Assert.False(CheckCollision(onLeft, masked));
            Assert.False(CheckCollision(masked, onLeft));

            // A sprite's mask reads its own cell of the sheet, top row first: the right cell's only opaque pixel is its top left.
            var sprite = new PixImage(Solid(8, 4, (x, y) => x < 4 || (x == 4 && y == 0))) { XOffset = 4, Width = 4, Height = 4 };
            var entity = Box(10, 10, 4, 4, new PixMask(sprite));
            // Box (10,10) hits the cell's one opaque pixel. (10,13) is the cell's bottom-left,
            // which would be the opaque one if rows were read bottom first. The 3x4 box covers
            // every other pixel and finds nothing.
            Assert.True(CheckCollision(entity, Box(10, 10, 1, 1, null)));
            Assert.False(CheckCollision(entity, Box(10, 13, 1, 1, null)));
            Assert.False(CheckCollision(entity, Box(11, 10, 3, 4, null)));
        }

        [Fact]
        public void CircleCountsPixelsWhoseCentresLieStrictlyInside()
        {
            // Each 20x20 mask over this box has one opaque pixel; the circle tests measure from
            // the given centre to that pixel's centre, at its coordinates plus 0.5.
            var box = new Rectangle(0, 0, 20, 20);
            var above = new PixMask(Solid(20, 20, (x, y) => x == 10 && y == 7));
            var below = new PixMask(Solid(20, 20, (x, y) => x == 10 && y == 12));
            var right = new PixMask(Solid(20, 20, (x, y) => x == 12 && y == 10));
            float centerX, centerY;

            // Both pixel centres are 2.5 from (10.5, 10); the circle reaches 2.9 either way.
            Assert.True(CircleIntersectsPixels(10.5f, 10f, 2.9f, box, above));
            Assert.True(CircleIntersectsPixels(10.5f, 10f, 2.9f, box, below));
            // The pixel's centre (12.5, 10.5) is exactly 2 away.
            Assert.False(CircleIntersectsPixels(10.5f, 10.5f, 2f, box, right));
            // The intersection centre averages the centres of the pixels inside, here only (10,
            // 12); with no pixel inside, both outputs are zero.
            GetCircleIntersectionCenter(10.5f, 10f, 2.9f, box, below, out centerX, out centerY);
            Assert.Equal(new Vector2(10.5f, 12.5f), new Vector2(centerX, centerY));
            GetCircleIntersectionCenter(10.5f, 10.5f, 2f, box, right, out centerX, out centerY);
            Assert.Equal(Vector2.Zero, new Vector2(centerX, centerY));
        }

        [Fact]
        public void SceneFindsHitsByPriorityThenNearnessAndClosestByCentre()
        {
            GameRunner.Start(new PixGame2D(320, 180));
            var scene = new PixScene2D();
            var full = new PixMask(Solid(10, 10, (x, y) => true));
            // Player spans x 10-20; nearLow, farLow and farHigh overlap it, and unhit at 40-50
            // does not. Their centres along x are 15, 17, 23, 24 and 45.
            var player = Box(10, 0, 10, 10, null, "all");
            var nearLow = Box(12, 0, 10, 10, full, "all");
            var farLow = Box(18, 0, 10, 10, full, "all");
            var farHigh = Box(19, 0, 10, 10, full, "all", 2);
            var unhit = Box(40, 0, 10, 10, full, "all", 3);
            // Equal priorities go before those added earlier, so the group runs farLow, nearLow, player.
            foreach (PixCollidableObject obj in new[] { player, nearLow, farLow, farHigh, unhit })
                scene.RegisterForCollisions(obj);

            // farHigh wins on priority 2, though nearLow is nearer; unhit has the higher priority
            // 3 but no overlap.
            Assert.Same(farHigh, scene.CheckCollision(player, "all"));
            var empty = new PixMask(Solid(10, 10, (x, y) => false));
            // The empty mask passed in place of the player's box leaves no pixel to overlap, so
            // neither query returns anything.
            Assert.Null(scene.CheckCollision(player, empty, "all"));
            Assert.Null(scene.CheckClosestCollision(player, empty, "all"));
            // The closest query still ranks priority first, so farHigh beats the nearer nearLow.
            Assert.Same(farHigh, scene.CheckClosestCollision(player, "all"));
            scene.UnregisterForCollisions(farHigh);
            // Without farHigh, the plain query returns the first hit in group order, farLow. The
            // closest query picks nearLow (centre 2 away) over farLow (8 away). The player, though
            // in the same group, is never returned for itself.
            Assert.Same(farLow, scene.CheckCollision(player, "all"));
            Assert.Same(nearLow, scene.CheckClosestCollision(player, "all"));
            // The filter rejects nearLow, so farLow becomes the closest.
            Assert.Same(farLow, scene.CheckClosestCollision(player, null, "all", obj => obj != nearLow));
            Assert.Null(scene.CheckClosestCollision(player, "none"));
            // FindClosest measures between centres; unhit's is (45, 5).
            Assert.Same(unhit, scene.FindClosest(Box(40, 1, 10, 10, null), "all", 100));
            Assert.Same(unhit, scene.FindClosest(46, 5, "all", 100));
            // unhit's centre is exactly 2 from (47, 5), and a limit of 2 does not take it in.
            Assert.Null(scene.FindClosest(47, 5, "all", 2));
            Assert.Null(scene.FindClosest(0, 0, "none", 100));
        }

        [Fact]
        public void AccumulatedCentreAddsOverGroupsAndNotifiesOnlyWhenAsked()
        {
            GameRunner.Start(new PixGame2D(320, 180));
            var scene = new PixScene2D();
            // The sword has no mask of its own; edge is passed for it, so only its column 3
            // counts.
            var sword = Box(0, 0, 4, 4, null);
            var edge = new PixMask(Solid(4, 4, (x, y) => x == 3));
            var boxTarget = new Target { X = 3, Y = 0, Width = 1, Height = 2, CollisionGroup = "boxes" };
            var maskTarget = new Target { Image = Solid(4, 4, (x, y) => y == 3), X = 0, Y = 0, CollisionGroup = "masks" };
            maskTarget.GenerateCollisionMaskFromImage();
            scene.RegisterForCollisions(boxTarget);
            scene.RegisterForCollisions(maskTarget);
            float centerX = 0, centerY = 0;
            int numPixels = 0;

            // Without the final flag the box target gets no notification, though its pixels still
            // add to the sums.
            scene.AccumulateIntersectionCenter(sword, edge, "boxes", ref centerX, ref centerY, ref numPixels);
            Assert.Empty(boxTarget.Hits);
            scene.AccumulateIntersectionCenter(sword, edge, "masks", ref centerX, ref centerY, ref numPixels, true);
            // An unknown group adds nothing to the sums and notifies no one.
            scene.AccumulateIntersectionCenter(sword, edge, "unknown", ref centerX, ref centerY, ref numPixels, true);

            // Pixels (3, 0) and (3, 1) from the box, (3, 3) from the mask.
            Assert.Equal(3, numPixels);
            // These are sums, not means: x is 3.5 × 3 = 10.5 and y is 0.5 + 1.5 + 3.5 = 5.5. The
            // caller divides by numPixels.
            Assert.Equal(new Vector2(10.5f, 5.5f), new Vector2(centerX, centerY));
            Assert.Equal(new PixCollidableObject[] { sword }, maskTarget.Hits);
        }

        /// <summary>
        /// Builds a top-row-first image, indexed x + y * width, that is white where the predicate
        /// holds and transparent elsewhere.
        /// </summary>
        static PixImage Solid(int width, int height, Func<int, int, bool> opaque)
        {
            var data = new PixColor[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    data[x + y * width] = opaque(x, y) ? PixColor.White : PixColor.Transparent;
            return PixImage.FromColorData(data, width, height);
        }

        /// <summary>
        /// A plain collidable with the given box. With a null mask it collides by its box alone, as
        /// the tests above show.
        /// </summary>
        static PixCollidableObject Box(float x, float y, float width, float height, PixMask mask, string group = null, float priority = 0)
        {
            return new PixCollidableObject { X = x, Y = y, Width = width, Height = height, Mask = mask, CollisionGroup = group, CollisionPriority = priority };
        }
    }
}
