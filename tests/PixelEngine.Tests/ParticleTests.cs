/*
 * Runs particle systems frame by frame, or by direct Update calls, and checks positions, colours,
 * animation frames and lifetimes against fixed expectations. WithSeededRandom swaps the engine's
 * shared PixRandom for one seeded with 7, so random durations, spreads and jitter repeat from run
 * to run, and it restores the old one even when an assertion throws. DrawnQuads flattens what
 * Graphics recorded this frame into one string per quad, flipping y against the 180-pixel screen,
 * so a test can compare draws as sorted text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PixelEngine;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class ParticleTests
    {
        static void WithSeededRandom(Action body)
        {
            PixRandom saved = PixGame.Random;
            PixGame.Random = new PixRandom(7);
            try
            {
                body();
            }
            finally
            {
                PixGame.Random = saved;
            }
        }

        // Each drawn quad as "left top width r g b a" in screen pixels; vertex 3 is its top-left, 0 its bottom-right.
        static IEnumerable<string> DrawnQuads()
        {
            foreach (Graphics.DrawnMesh mesh in Graphics.Drawn)
                for (int i = 0; i < mesh.Vertices.Length; i += 4)
                {
                    Vector3 topLeft = mesh.Vertices[i + 3];
                    Color32 c = mesh.Colors[i];
                    // The width is the bottom-right vertex's x minus the top-left's; the colour is
                    // that of the quad's first vertex.
                    yield return $"{topLeft.x} {180 - topLeft.y} {mesh.Vertices[i].x - topLeft.x} {c.r} {c.g} {c.b} {c.a}";
                }
        }

        [Fact]
        public void PixelParticlesEmittedFromAMaskAreDrawnFadingAndThenVanish()
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            var pixels = new[]
            {
                PixColor.Red, PixColor.Yellow, PixColor.Transparent, PixColor.Green,
                PixColor.Blue, PixColor.Blue, PixColor.Blue, PixColor.Blue,
                PixColor.Green, PixColor.Transparent, new PixColor(255, 255, 0, 128), PixColor.White,
            };
            var system = new PixelParticleSystem(2, 4);
            system.AddParticleType("Spark", new PixParticleType { Duration = 0.5f });
            game.AddObject(system);

            // Every second mask pixel each way is sampled; the transparent one emits nothing.
            system.EmitFromMask("Spark", 100, 50, 0.5f, new PixMask(PixImage.FromColorData(pixels, 4, 3)), 2, 4, 3);
            // Every second pixel of the 4x3 mask is sampled: (0,0) red, (2,0) transparent, (0,2)
            // green and (2,2) half-alpha yellow. Each lands at the emit point plus its mask offset
            // and is drawn 2 wide. After 0.05 s, alpha is 255 × 0.9 = 229.5 → 229 and 128 × 0.9 =
            // 115.2 → 115.
            GameRunner.Frame(host, 0.05f);

            // A tenth of the lifetime gone leaves 0.9 of each colour's alpha.
            Assert.Equal(new[] { "100 50 2 255 0 0 229", "100 52 2 0 255 0 229", "102 52 2 255 255 0 115" }, DrawnQuads().OrderBy(q => q));
            // Ten more frames bring the total to 0.55 s, past the 0.5 s duration, so no quad is
            // left.
            for (int i = 0; i < 10; i++)
                GameRunner.Frame(host, 0.05f);
            Assert.Empty(DrawnQuads());
        }

        [Fact]
        public void ParticleFadesAndAnimatesOverItsOwnLifetimeUnlessFadeIsOff()
        {
            var game = new PixGame2D(320, 180) { MaxSecondsElapsed = 1 };
            UnityHost host = GameRunner.Start(game);
            WithSeededRandom(() =>
            {
                // With cell size 8, 4 columns and 2 rows, the sheet is 32x16 with 8x8 cells
                // numbered across from the top-left, so cell 5 is column 1, row 1.
                var sheet = PixImageGen.CreateGridImage(8, 4, 2, PixColor.White, PixColor.Black);
                var system = new PixParticleSystem(sheet, 8, 8, 1);
                // DurationRand varies the spark's lifetime, so the frames below are timed by the
                // particle's own Duration. Ember has Fade off and keeps full alpha.
                system.AddParticleType("Spark", new PixParticleType { Duration = 1, DurationRand = 1, Frames = new[] { 0, 5 } });
                system.AddParticleType("Ember", new PixParticleType { Duration = 10, Fade = false });
                game.AddObject(system);
                PixParticle spark = system.Emit("Spark", 10, 10, 0.5f, PixColor.Red);
                system.Emit("Ember", 40, 10, 0.5f, PixColor.Blue);
                Assert.NotEqual(1f, spark.Duration);

                GameRunner.Frame(host, spark.Duration / 2);
                // Halfway through, the faded red alpha is 255 × 0.5 = 127.5 → 127, while the blue
                // ember stays at 255.
                Assert.Equal(new[] { "10 10 8 255 0 0 127", "40 10 8 0 0 255 255" }, DrawnQuads().OrderBy(q => q));
                Graphics.DrawnMesh mesh = Graphics.Drawn.Single();
                // Both particles share one mesh, and the red one's four UVs start at 0 or 4
                // depending on draw order.
                int red = mesh.Colors[0].r == 255 ? 0 : 4;
                // Halfway through two frames shows the second, cell 5 at (8, 8) of the 32x16 sheet.
                Assert.Equal(8 / 32f, mesh.UVs.Skip(red).Take(4).Min(uv => uv.x));
                // UV v runs from the bottom, so the sheet's lower cell row starts at v 0.
                Assert.Equal(0f, mesh.UVs.Skip(red).Take(4).Min(uv => uv.y));

                // At its full Duration the spark is gone and only the ember draws.
                GameRunner.Frame(host, spark.Duration / 2);
                Assert.Equal(new[] { "40 10 8 0 0 255 255" }, DrawnQuads());

                // With no Duration a particle never ends and stays on its first frame.
                system.AddParticleType("Glow", new PixParticleType { Frames = new[] { 5, 0 } });
                system.Emit("Glow", 70, 10, 0.5f, PixColor.Green);
                GameRunner.Frame(host, 1);
                Assert.Equal(new[] { "40 10 8 0 0 255 255", "70 10 8 0 255 0 255" }, DrawnQuads().OrderBy(q => q));
            });
        }

        [Fact]
        public void AnchoredParticlesJitterOrConvergeOnTheirAnchor()
        {
            GameRunner.Start(new PixGame2D(320, 180));
            WithSeededRandom(() =>
            {
                var system = new PixParticleSystem(PixImageGen.CreateSinglePixelImage(PixColor.White), 1, 1, 4);
                var jitter = new StaticParticle();
                system.AddParticleType("Static", jitter);
                // Haze caps its approach at 0.8 of the way, so it never fully reaches its anchor.
                system.AddParticleType("Coalesce", new CoalesceParticle { StartDisplacement = 10, CoalesceTime = 1 });
                system.AddParticleType("Haze", new CoalesceParticle { StartDisplacement = 10, CoalesceTime = 1, MinDisplacementLerp = 0.8f });
                system.AddParticleType("Implode", new ImplodeParticle { CenterX = 100, CenterY = 100, StartScale = 2, ImplodeSeconds = 1 });
                PixParticle coalesce = system.Emit("Coalesce", 50, 50, 0.5f);
                PixParticle haze = system.Emit("Haze", 50, 50, 0.5f);
                PixParticle implode = system.Emit("Implode", 110, 90, 0.5f);
                PixParticle still = system.Emit("Static", 50, 60, 0.5f);
                Assert.InRange(coalesce.X, 45, 54);
                Assert.Equal((50f, 60f), (still.X, still.Y));

                // Each update places the particle by the time elapsed before it.
                Assert.Equal((120f, 80f), (implode.X, implode.Y));
                // Implode starts at its offset from (100, 100), here (10, -10), scaled by 2,
                // giving (120, 80). The first update, with no time elapsed before it, leaves it
                // there.
                system.Update(0.5f);
                system.Update(0.5f);
                // The second update places it by 0.5 s, halfway from scale 2 to 1, giving (115,
                // 85). The third uses 1 s and reaches the emit point.
                Assert.Equal((115f, 85f), (implode.X, implode.Y));
                system.Update(0.5f);
                Assert.Equal((110f, 90f), (implode.X, implode.Y));
                // After a full CoalesceTime, the coalescing particle rests on its anchor.
                Assert.Equal((50f, 50f), (coalesce.X, coalesce.Y));

                // Capped at 0.8 of the way, a fifth of the spread stays; a static one jitters by
                // the displacement its shared type has now.
                jitter.Displacement = 4;
                var seen = new HashSet<(float, float)>();
                for (int i = 0; i < 20; i++)
                {
                    system.Update(0.5f);
                    Assert.InRange(haze.X, 48.99f, 50.81f);
                    Assert.InRange(still.X, 48, 51);
                    seen.Add((haze.X, still.X));
                }
                // Both positions must vary across the 20 updates, so the leftover spread and the
                // jitter are drawn afresh each update.
                Assert.True(seen.Select(p => p.Item1).Distinct().Count() > 1 && seen.Select(p => p.Item2).Distinct().Count() > 1);
            });
        }

        [Fact]
        public void DriftAndPhysicsParticlesComeToRestOnTheirBase()
        {
            GameRunner.Start(new PixGame2D(320, 180));
            WithSeededRandom(() =>
            {
                var system = new PixParticleSystem(PixImageGen.CreateSinglePixelImage(PixColor.White), 1, 1, 4);
                system.AddParticleType("Drift", new DriftParticle { DriftDX = 10, DriftDY = 20, BaseY = 70 });
                system.AddParticleType("Shard", new SimplePhysicsParticle { DX = 6, DY = -30, Gravity = 40, BaseY = 100 });
                system.AddParticleType("Spray", new SimplePhysicsParticle { DX = 0, VelocityRand = 10 });
                PixParticle drift = system.Emit("Drift", 0, 50, 0.5f);
                PixParticle shard = system.Emit("Shard", 0, 100, 0.5f);

                // Shard moves by its velocity before gravity adds 40 × 0.5 = 20 to it. y goes 100
                // → 85 (DY -30 → -10) → 80 (→ 10) → 85 (→ 30) → 100, where it meets BaseY and
                // stays, while x gains 3 a step until then. Drift moves 5 and 10 a step until
                // BaseY 70 stops it.
                var path = new List<string>();
                for (int i = 0; i < 5; i++)
                {
                    system.Update(0.5f);
                    path.Add($"{drift.X},{drift.Y} {shard.X},{shard.Y}");
                }
                // A drift particle takes its drift velocity after its first step.
                Assert.Equal(new[] { "0,50 3,85", "5,60 6,80", "10,70 9,85", "10,70 12,100", "10,70 12,100" }, path);

                // VelocityRand 10 spreads each emitted DX over -5 to 5 around DX 0, and the seeded
                // draws must not all be equal.
                var speeds = Enumerable.Range(0, 20).Select(i => system.Emit("Spray", 0, 0, 0.5f).DX).ToList();
                Assert.All(speeds, dx => Assert.InRange(dx, -5, 5));
                Assert.True(speeds.Distinct().Count() > 1);
            });
        }
    }
}
