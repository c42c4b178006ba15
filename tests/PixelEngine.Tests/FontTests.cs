using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace PixelEngine.Tests
{
    public class FontTests
    {
        const int FontWidth = 80;
        const int FontHeight = 56;

        /// <summary>
        /// A font image with the 95 glyphs 19 a row, each 10 high and 2 + (index % 3) wide, white
        /// in a magenta grid one pixel thick; cells are where each glyph was painted.
        /// </summary>
        static PixImage MagentaFont(out Rectangle[] cells)
        {
            var data = new PixColor[FontWidth * FontHeight];
            Array.Fill(data, new PixColor(255, 0, 255, 255));
            cells = new Rectangle[95];
            for (int i = 0; i < 95; i++)
            {
                int x = i % 19 == 0 ? 1 : cells[i - 1].Right + 1;
                cells[i] = new Rectangle(x, 1 + i / 19 * 11, 2 + i % 3, 10);
                for (int y = cells[i].Top; y < cells[i].Bottom; y++)
                    Array.Fill(data, PixColor.White, y * FontWidth + cells[i].Left, cells[i].Width);
            }
            return PixImage.FromColorData(data, FontWidth, FontHeight);
        }

        /// <summary>
        /// Where a cell's top-left corner lies in the texture, whose rows run bottom up.
        /// </summary>
        static Vector2 TopLeftUV(Rectangle cell)
        {
            return new Vector2(cell.Left / (float)FontWidth, (FontHeight - cell.Top) / (float)FontHeight);
        }

        [Fact]
        public void TextBlockWrapsAtItsWidthAndDrawsEachGlyphFromTheFont()
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            game.DefaultFont = new PixFont(MagentaFont(out var cells));
            // 'A' is 2 wide, 'B' 3 and the space 2: "AB AB " fills 14, the next 'A' wraps.
            var block = new TextBlock { Width = 14 };
            block.SetWrappedText("AB AB AB");
            game.AddGameState("Text", new UIGameState { Element = block });
            game.SetGameState("Text");

            GameRunner.Frame(host);

            Assert.Equal("AB AB\nAB", block.Text);
            Graphics.DrawnMesh mesh = Assert.Single(Graphics.Drawn, m => m.Texture == game.DefaultFont.FontImage.Texture);
            Assert.Equal(PixGame2DLayers.Overlay, mesh.Layer);
            Assert.Equal(7 * 4, mesh.Vertices.Length);
            Assert.Equal((2f, 180f), (mesh.Vertices[1 * 4 + 3].x, mesh.Vertices[1 * 4 + 3].y));
            Assert.Equal(TopLeftUV(cells['B' - 32]), mesh.UVs[1 * 4 + 3]);
            // The second line starts a row (10) and the line spacing (3) lower.
            Assert.Equal((0f, 167f), (mesh.Vertices[5 * 4 + 3].x, mesh.Vertices[5 * 4 + 3].y));
            Assert.Equal(new Color32(255, 255, 255, 255), mesh.Colors[0]);
            // A width given to the wrap outlasts the draw.
            block.SetWrappedText("AB AB AB", 8);
            GameRunner.Frame(host);
            Assert.Equal("AB\nAB\nAB", block.Text);
        }

        [Fact]
        public void MagentaBorderedFontFindsEveryGlyphCell()
        {
            PixImage image = MagentaFont(out var cells);
            PixColor[] data = image.GetData();
            var font = new PixFont(image);
            Assert.Equal(cells, font.Glyphs);
            Assert.Equal((10, 10f, 3f), (font.RowHeight, font.TextHeight, font.LineSpacing));
            // Given as colour data, the same font finds the same cells.
            Assert.Equal(cells, new PixFont(data, FontWidth, FontHeight).Glyphs);
            // So does the font at the left of a wider atlas, whose rows end at its own width.
            var atlas = new PixColor[FontWidth * 2 * FontHeight];
            for (int y = 0; y < FontHeight; y++)
                Array.Copy(data, y * FontWidth, atlas, y * FontWidth * 2, FontWidth);
            var region = new PixImage(PixImage.FromColorData(atlas, FontWidth * 2, FontHeight)) { Width = FontWidth, Height = FontHeight };
            Assert.Equal(cells, new PixFont(region).Glyphs);
        }

        [Fact]
        public void GridFontKeepsLettersAndDigitsInEightPixelCellsAndTheRestInsideTheImage()
        {
            var font = new PixFont(PixImageGen.CreateGridImage(8, 26, 3, PixColor.White, PixColor.Black));
            Assert.Equal(new Rectangle(0, 0, 8, 8), font.GetGlyph('A'));
            Assert.Equal(font.GetGlyph('A'), font.GetGlyph('a'));
            Assert.Equal(new Rectangle(200, 0, 8, 8), font.GetGlyph('z'));
            Assert.Equal(new Rectangle(72, 8, 8, 8), font.GetGlyph('9'));
            // Characters with no cell of their own use the bottom-right cell of the 208x24 image.
            Assert.Equal(new Rectangle(200, 16, 8, 8), font.GetGlyph(' '));
            Assert.Equal((8, 0f), (font.RowHeight, font.LineSpacing));
        }

        [Fact]
        public void ScaledFontsShareOneFontOnlyForTheSameImage()
        {
            var game = new PixGame2D(320, 180);
            GameRunner.Start(game);
            // A 2D game's pixel scale of 6 at half size takes the "-3" images.
            game.AddImage("Big-3", MagentaFont(out _));
            game.AddImage("Grid-3", PixImageGen.CreateGridImage(8, 26, 3, PixColor.White, PixColor.Black));
            Assert.Equal(3, game.AddScaledFont("Title", "Big", 0.5f));
            game.AddScaledFont("Body", "Grid", 0.5f);
            game.AddScaledFont("Heading", "Big", 0.5f);
            Assert.Same(game.GetImage("Grid-3"), game.GetFont("Body").FontImage);
            Assert.Same(game.GetFont("Title"), game.GetFont("Heading"));
        }

        [Fact]
        public void MeasureStringMatchesWhatDrawStringDraws()
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            var font = new PixFont(MagentaFont(out var cells)) { Spacing = 1, EmptyLinePercent = 0.5f };
            // An empty line between two, and a character outside the font drawn as '?'.
            var text = new PixText { Font = font, Scale = 2, Text = "AB\n\nC\u00e9", X = 5, Y = 7, DrawAbsolute = true };
            game.AddObject(text);

            GameRunner.Frame(host);

            // Lines (10 + 3) * 2 and (5 + 3) * 2, then a row of 10 * 2; "C?" is (4 + 1 + 3 + 1) * 2.
            Assert.Equal((18f, 62f), (text.Width, text.Height));
            Graphics.DrawnMesh mesh = Assert.Single(Graphics.Drawn, m => m.Texture == font.FontImage.Texture);
            Assert.Equal(4 * 4, mesh.Vertices.Length);
            Assert.Equal(text.X, mesh.Vertices.Min(v => v.x));
            Assert.Equal(text.X + text.Width, mesh.Vertices.Max(v => v.x) + font.Spacing * 2);
            Assert.Equal(180 - text.Y, mesh.Vertices.Max(v => v.y));
            Assert.Equal(180 - text.Y - text.Height, mesh.Vertices.Min(v => v.y));
            Assert.Contains(TopLeftUV(cells['?' - 32]), mesh.UVs);
        }

        [Fact]
        public void WrappingKeepsNewlinesAndRejectsAWordWiderThanTheLine()
        {
            var game = new PixGame2D(320, 180);
            GameRunner.Start(game);
            game.DefaultFont = new PixFont(MagentaFont(out _));
            var block = new TextBlock();
            block.SetWrappedText("AB\nAB AB AB", 14);
            Assert.Equal("AB\nAB AB\nAB", block.Text);
            Assert.Equal("Line is too long to wrap", Assert.Throws<Exception>(() => block.SetWrappedText("ABABAB AB", 14)).Message);
            block.SetWrappedText("", 14);
            Assert.Null(block.Text);
        }
    }
}
