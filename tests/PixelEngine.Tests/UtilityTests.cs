/*
 * Tests the engine's helpers: object pools, seeded random numbers, random buckets, the linked
 * ThreadSafeList, its ordered variant and the frame-rate counter. One test also runs the game loop
 * while a pool, a bucket and an FPSCounter work together. Items copies a ThreadSafeList by
 * enumerating it, and the list tests compare contents that way. WithPriority makes bare PixObjects
 * that the ordered list sorts by CollisionPriority.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PixelEngine;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class UtilityTests
    {
        static List<T> Items<T>(ThreadSafeList<T> list) where T : class
        {
            var items = new List<T>();
            foreach (T item in list)
                items.Add(item);
            return items;
        }

        static PixObject WithPriority(float priority)
        {
            return new PixObject { CollisionPriority = priority };
        }

        [Fact]
        public void GameLoopCountsFramesAndRecyclesPooledSpritesPlacedFromABucket()
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            var pool = new PixObjectPool<PixDrawable>(2);
            var bucket = new RandomBucket<int>(new PixRandom(42)).Add(10).Add(20).Add(30);
            var fps = new FPSCounter();
            var live = new Queue<PixDrawable>();
            var used = new HashSet<PixObject>();
            PixImage dot = PixImageGen.CreateSinglePixelImage(PixColor.White);

            // At most three sprites are live. From frame 3 on, the oldest leaves the game and goes
            // back to the pool before the next one is obtained, so only three distinct objects are
            // ever used.
            for (int frame = 0; frame < 18; frame++)
            {
                if (live.Count == 3)
                {
                    PixDrawable oldest = live.Dequeue();
                    game.RemoveObject(oldest);
                    pool.ReleasePixObject(oldest);
                }
                var sprite = (PixDrawable)pool.ObtainPixObject();
                sprite.Image = dot;
                sprite.X = bucket.Choose();
                game.AddObject(sprite);
                live.Enqueue(sprite);
                used.Add(sprite);

                GameRunner.Frame(host);
                fps.RegisterFrame(game.SecondsElapsed);
            }

            // The last three frames drew one whole round of the bucket.
            Graphics.DrawnMesh mesh = Graphics.Drawn.Single();
            // Vertices 3, 7 and 11 are the left edges of the three quads in the single mesh. The
            // 18 frames deal six whole rounds of three, so the last three sprites hold 10, 20 and
            // 30 once each.
            Assert.Equal(new[] { 10f, 20f, 30f }, new[] { 3, 7, 11 }.Select(i => mesh.Vertices[i].x).OrderBy(x => x));
            Assert.Equal(3, used.Count);
            Assert.Equal(60f, fps.AverageFPS, 2);
        }

        [Fact]
        public void SeededRandomRepeatsItsSequenceAndStaysInItsRanges()
        {
            var a = new PixRandom(12345);
            var b = new PixRandom(12345);
            // Two generators with the same seed give the same 20 values.
            Assert.Equal(Enumerable.Range(0, 20).Select(i => b.Next()), Enumerable.Range(0, 20).Select(i => a.Next()));
            for (int i = 0; i < 200; i++)
            {
                // RandomBracket(5, 2) stays within 5 ± 2. The three-argument form keeps its
                // distance from 5 between 1 and 2. RandomVector(3, 4) has a length between 3 and
                // 4, with slack for rounding.
                Assert.InRange(a.RandomBracket(5, 2), 3, 7);
                Assert.InRange(Math.Abs(a.RandomBracket(5, 1, 2) - 5), 1, 2);
                Assert.InRange(a.RandomVector(3, 4).Length(), 2.999f, 4.001f);
            }
            Assert.Equal(new PixRandom(4242).RandomVector3(3, 4), new PixRandom(4242).RandomVector3(3, 4));
        }

        [Fact]
        public void RandomBucketDealsEveryEntryOncePerRound()
        {
            var bucket = new RandomBucket<string>(new PixRandom(3)).Add("a", 2).Add("b");
            // Each round of three choices deals "a" twice and "b" once, in some order.
            for (int round = 0; round < 3; round++)
                Assert.Equal(new[] { "a", "a", "b" }, new[] { bucket.Choose(), bucket.Choose(), bucket.Choose() }.OrderBy(s => s));

            // One choice into a round, Reset brings back the full three.
            bucket.Choose();
            bucket.Reset();
            Assert.Equal(3, bucket.ChooseCount());

            var coin = new BoolBucket(new PixRandom(9));
            // With one true and one false per round, two choices in a row differ.
            Assert.NotEqual(coin.Choose(), coin.Choose());

            bucket.Clear();
            // Choosing from an emptied bucket throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => bucket.Choose());
        }

        [Fact]
        public void ObjectPoolHandsOutQueuedObjectsThenNewOnesAndInitializesEach()
        {
            var pool = new ObjectPool<PixParticle>(1);
            // The pool starts with one queued particle, so the second Obtain makes a new one.
            PixParticle first = pool.ObtainObject();
            PixParticle second = pool.ObtainObject();
            first.Type = new PixParticleType();
            first.Update(2);
            pool.ReleaseObject(first);
            // The released particle comes back, and its Elapsed reads 0 again after Update(2).
            Assert.Same(first, pool.ObtainObject());
            Assert.Equal(0f, first.Elapsed);

            // Reset drops what was released and refills to the starting size.
            pool.ReleaseObject(second);
            pool.Reset();
            PixParticle fresh = pool.ObtainObject();
            // fresh is not the released second particle, and each Obtain returns a distinct
            // object.
            Assert.NotSame(second, fresh);
            Assert.NotSame(fresh, pool.ObtainObject());
        }

        [Fact]
        public void ThreadSafeListKeepsItsLinksThroughRemovals()
        {
            var list = new ThreadSafeList<string>(1);
            list.AddLast("b");
            list.AddLast("c");
            list.AddFirst("a");
            list.AddLast("d");
            // After the adds the order is a, b, c, d, e.
            list.AddLast("e");

            // Removing the item being visited still walks on to the next one.
            var visited = new List<string>();
            foreach (string item in list)
            {
                visited.Add(item);
                if (item == "b")
                    list.Remove(item);
            }
            Assert.Equal(new[] { "a", "b", "c", "d", "e" }, visited);

            list.Remove("a");
            list.Remove("e");
            // Removing a value the list lacks does not throw.
            list.Remove("missing");
            Assert.Equal(new[] { "c", "d" }, Items(list));
            // The links are rewired: the new first has no Previous, and c is d's Previous.
            Assert.Null(list.First.Previous);
            Assert.Same(list.First, list.Last.Previous);

            list.RemoveFirst();
            list.RemoveLast();
            // The third removal runs on an empty list without throwing. Adding z then makes it
            // both First and Last.
            list.RemoveLast();
            list.AddFirst("z");
            Assert.Equal(new[] { "z" }, Items(list));
            Assert.Same(list.First, list.Last);
            list.Clear();
            Assert.False(list.Contains("z"));
        }

        [Fact]
        public void OrderedListKeepsTheHighestFirstAndNewValuesBeforeEqualOnes()
        {
            GameRunner.Start(new PixGame2D(320, 180));
            var list = new OrderedThreadSafeList<PixObject>();
            PixObject two = WithPriority(2), nine = WithPriority(9), five = WithPriority(5), newFive = WithPriority(5);
            list.AddSorted(two);
            list.AddSorted(nine);
            list.AddSorted(five);
            list.AddSorted(newFive);
            // Higher priority comes first. newFive, added after five with the same 5, comes before
            // it.
            Assert.Equal(new[] { nine, newFive, five, two }, Items(list));
            Assert.Same(two, list.Last.Value);
            // Walking back from Last gives the same order.
            Assert.Same(five, list.Last.Previous.Value);

            list.Remove(nine);
            // Priority 1 goes after 2, at the tail.
            list.AddSorted(WithPriority(1));
            Assert.Equal(new[] { 5f, 5f, 2f, 1f }, Items(list).Select(o => o.CollisionPriority));
        }

        [Fact]
        public void FPSCounterReportsAverageAndSlowestFrameOncePerWindow()
        {
            var counter = new FPSCounter();
            counter.RegisterFrame(0.05f);
            counter.RegisterFrame(0.15f);
            // 0.05 + 0.15 = 0.2 s has not closed a window, so nothing is reported yet.
            Assert.Equal(0f, counter.AverageFPS);

            counter.RegisterFrame(0.1f);
            // 0.1 brings the window to 0.3 s: 3 frames / 0.3 s = 10 fps. The slowest frame, 0.15
            // s, gives 1/0.15.
            Assert.Equal(10f, counter.AverageFPS, 3);
            Assert.Equal(1 / 0.15f, counter.LongestFPS, 3);

            counter.RegisterFrame(0.3f);
            // The next window starts empty, and the single 0.3 s frame closes it alone, so the
            // average and the slowest are both 1/0.3.
            Assert.Equal(1 / 0.3f, counter.AverageFPS, 3);
            Assert.Equal(1 / 0.3f, counter.LongestFPS, 3);
        }
    }
}
