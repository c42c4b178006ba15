/*
 * Checks PixImage, PixImageGen and PixColor: how an image built in code reaches a Unity texture
 * and a drawn mesh, the layout of generated images, the row flip and caching around SetData and
 * GetData, and colour arithmetic and HSV conversion. PixImage data runs top row first, while the
 * texture Unity holds runs bottom row first, so tests read GetData and GetPixels32 at mirrored
 * indices. Native converts a PixColor to Color32 channel by channel for comparison with texture
 * pixels.
 */
using System;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class ImageTests
    {
        static readonly PixColor Red = PixColor.Red;
        static readonly PixColor Blue = PixColor.Blue;

        static Color32 Native(PixColor c)
        {
            return new Color32(c.R, c.G, c.B, c.A);
        }

        [Fact]
        public void ImageMadeInCodeReachesUnityWithItsPixelsAndTint()
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            // Lerp halfway truncates 127.5, so purple is (127, 0, 127, 255).
            PixColor purple = PixColor.Lerp(Red, Blue, 0.5f);
            // 4x4 pixels in 2x2 cells: red, purple on top, purple, red below.
            PixImage grid = PixImageGen.CreateGridImage(2, 2, 2, Red, purple);
            // FromHSV(120, 1, 1) is pure green, and times 0.5 it gives (0, 127, 0) with alpha kept
            // at 255, the vertex colour checked below.
            game.AddObject(new PixDrawable(grid) { X = 10, Y = 20, Color = PixColor.FromHSV(120, 1, 1) * 0.5f });

            GameRunner.Frame(host);

            Graphics.DrawnMesh mesh = Assert.Single(Graphics.Drawn, m => m.Texture == grid.Texture);
            Assert.Equal(new Color32(0, 127, 0, 255), mesh.Colors[0]);
            // The mesh lies in Unity's y-up screen space of height 180. Vertex 3, the top-left,
            // sits at (10, 180 - 20), and vertex 0, the bottom-right, sits 4 pixels right and 4
            // down.
            Assert.Equal((10f, 160f), (mesh.Vertices[3].x, mesh.Vertices[3].y));
            Assert.Equal((14f, 156f), (mesh.Vertices[0].x, mesh.Vertices[0].y));
            Color32[] texture = grid.Texture.GetPixels32();
            // Unity keeps the bottom row first: its first pixel is the image's bottom-left.
            Assert.Equal(Native(new PixColor(127, 0, 127, 255)), texture[0]);
            Assert.Equal(Native(Red), texture[2]);
            Assert.Equal(Red, grid.GetData()[0]);
        }

        [Fact]
        public void GeneratedImagesPutEachColourWhereTheirParametersSay()
        {
            // The arguments are cell size, columns and rows: 2-pixel cells, 3 across and 2 down,
            // give 6x4. The cells alternate as a checkerboard starting with red.
            PixImage grid = PixImageGen.CreateGridImage(2, 3, 2, Red, Blue);
            Assert.Equal((6, 4), (grid.Width, grid.Height));
            PixColor[] cells = grid.GetData();
            Assert.Equal(new[] { Red, Red, Blue, Blue, Red, Red }, cells[..6]);
            // Index 12 starts row 2, the first pixel row of the second cell row, which starts
            // blue.
            Assert.Equal(new[] { Blue, Blue, Red, Red, Blue, Blue }, cells[12..18]);

            // The colour after the sizes fills a border 2 pixels wide and the last colour fills
            // the inside, so (1,1) and (4,2) are border and (2,2) is inside.
            PixImage box = PixImageGen.CreateRectangleImage(6, 5, PixColor.White, 2, PixColor.Black);
            PixColor[] pixels = box.GetData();
            Assert.Equal(PixColor.White, pixels[1 + 1 * 6]);
            Assert.Equal(PixColor.Black, pixels[2 + 2 * 6]);
            Assert.Equal(PixColor.White, pixels[4 + 2 * 6]);

            // Each 2x2 block becomes one pixel, which leaves one pixel per grid cell.
            PixImage pixelated = PixImageGen.GetPixelatedImage(grid, 2);
            Assert.Equal((3, 2), (pixelated.Width, pixelated.Height));
            Assert.Equal(new[] { Red, Blue, Red, Blue, Red, Blue }, pixelated.GetData());
        }

        [Fact]
        public void SetDataFlipsRowsAndGetDataPrefersCachedData()
        {
            PixImage image = PixImageGen.CreateRectangleImage(3, 2, PixColor.White, PixColor.White);
            var data = new[] { Red, PixColor.Green, Blue, PixColor.Black, PixColor.Yellow, PixColor.Orange };
            // data runs top row first, so the texture stores its bottom row (Black, Yellow,
            // Orange) first.
            image.SetData(data);
            Color32[] texture = image.Texture.GetPixels32();
            Assert.Equal(Native(PixColor.Black), texture[0]);
            Assert.Equal(Native(Red), texture[3]);
            Assert.Equal(data, image.GetData());

            // Once data is cached, GetData returns that same array even after SetData changes the
            // texture. GetData(true) reads the texture instead, and after FreeData the plain call
            // reads it too.
            PixColor[] cached = image.CacheData();
            image.SetData(new PixColor[6]);
            Assert.Same(cached, image.GetData());
            Assert.Equal(new PixColor[6], image.GetData(true));
            image.FreeData();
            Assert.Equal(new PixColor[6], image.GetData());
            // An image made from this one writes the texture they share.
            Color32[] reds = Array.ConvertAll(data, c => Native(Red));
            new PixImage(image).SetData(reds);
            Assert.Equal(reds, image.Texture.GetPixels32());
        }

        [Fact]
        public void ColourArithmeticTruncatesAndKeepsAlphaWhereItSays()
        {
            var c = new PixColor(200, 100, 50, 128);
            // Multiplying by a float scales red, green and blue and truncates, leaving alpha
            // alone. FromNonPremultiplied gets the same result by scaling them by 128/255, for
            // example 200 × 128 / 255 ≈ 100.4 → 100.
            Assert.Equal(new PixColor(100, 50, 25, 128), c * 0.5f);
            Assert.Equal(new PixColor(100, 50, 25, 128), PixColor.FromNonPremultiplied(c));
            // Channels multiply over 255, so white leaves a colour as it is.
            Assert.Equal(c, c * PixColor.White);
            // Alpha is interpolated as well: every channel reaches 127.5 and truncates to 127.
            Assert.Equal(new PixColor(127, 127, 127, 127), PixColor.Lerp(PixColor.Transparent, PixColor.White, 0.5f));
        }

        [Fact]
        public void HsvRoundTripsThroughEverySectorAndGrey()
        {
            // Hue 360 wraps round to red.
            Assert.Equal(PixColor.Red, PixColor.FromHSV(360, 1, 1));
            Assert.Equal(PixColor.Green, PixColor.FromHSV(120, 1, 1));
            // One colour per hue sector, each with a different channel largest and smallest, plus
            // a grey with no saturation.
            var colours = new[]
            {
                new PixColor(200, 100, 50), new PixColor(150, 200, 50), new PixColor(50, 200, 150),
                new PixColor(50, 150, 200), new PixColor(150, 50, 200), new PixColor(200, 50, 150),
                new PixColor(90, 90, 90),
            };
            foreach (PixColor colour in colours)
            {
                colour.GetHSV(out float h, out float s, out float v);
                // GetHSV gives hue as a fraction of a turn, hence the scaling by 360. Rounding
                // allows one step of drift per channel.
                PixColor back = PixColor.FromHSV(h * 360, s, v);
                Assert.True(Math.Abs(back.R - colour.R) <= 1 && Math.Abs(back.G - colour.G) <= 1 && Math.Abs(back.B - colour.B) <= 1,
                    colour + " came back as " + back);
            }
        }
    }
}
