using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace PixelEngine
{
    /// <summary>
    /// A bitmap font class that is used in much the same way as SpriteFonts.
    /// </summary>
    public class PixFont
    {
        /// <summary>
        /// How much space to put between characters, in pixels.
        /// </summary>
        public float Spacing { get; set; }

        /// <summary>
        /// How much space to put between lines of text, in pixels.
        /// </summary>
        public float LineSpacing { get; set; }

        /// <summary>
        /// The actual number of pixels that are used to present a string. Excludes padding. This is NOT the number of pixels in the
        /// Font Image!
        /// </summary>
        public float TextHeight { get; private set; }

        private int rowHeight;

        [XmlIgnore]
        public PixImage FontImage { get { return fontImage; } }

        private PixImage fontImage;

        /// <summary>
        /// The pixel data backing the font image.
        /// </summary>
        [XmlIgnore]
        public PixColor[] Data { get { return data; } }

        /// <summary>
        /// The row height in pixels. This is also the height of every glyph in the font image.
        /// </summary>
        public int RowHeight { get { return rowHeight; } }
        
        /// <summary>
        /// Percentage of the RowHeight to use for each empty line.
        /// </summary>
        public float EmptyLinePercent { set { emptyRowHeight = rowHeight * value; } }
        float emptyRowHeight = 0;

        /// <summary>
        /// Glyphs cover ASCII 32 (' ') to 126 ('~'). A character's index is its code minus 32; for
        /// example, 'A' is 33.
        /// </summary>
        private int startGlyph = 32;
        private int numGlyphs = 95;

        /// <summary>
        /// Rectangles (within the font image) defining where each glyph is located.
        /// </summary>
        public Rectangle[] Glyphs
        {
            get { return glyphs; }
            set { glyphs = value; }
        }
        private Rectangle[] glyphs;

        private PixColor[] data;
        private int width;
        private int height;

        public PixFont()
        {
        }
        public PixFont(PixImage fontImage)
            : this(fontImage, true)
        {
        }
        /// <summary>
        /// Constructs a new PixFont object. This will load the font image & data, as well as set up the character data.
        /// </summary>
        /// <param name="fontImage">A non-null, and ideally padded (at least 1:1) image with ASCII characters (from ' ' to '~').</param>
        /// <param name="freeData">If true, the default is to turn around and call FontImage.FreeData() to free up memory. You probably don't want to change this parameter,
        /// but it can be useful for debugging.</param>
        public PixFont(PixImage fontImage, bool freeData)
        {
            this.fontImage = fontImage;

            width = fontImage.Width;
            height = fontImage.Height;

            // Grab the pixel data so we can get glyph dimensions, as well as the line height.
            if (freeData)
            {
                // freeData picks GetData or CacheData. Either way the pixels are read here, before
                // FreeData at the end.
                data = fontImage.GetData();
            }
            else
            {
                data = fontImage.CacheData();
            }

            LoadGlyphs();

            // Must follow LoadGlyphs, which sets rowHeight. Empty lines default to a full row.
            emptyRowHeight = rowHeight;

            // Glyph 0 is the space, whose height in the padded layout equals rowHeight.
            TextHeight = glyphs[0].Height;

            if (freeData)
            {
                fontImage.FreeData();
            }
        }

        public PixFont(PixColor[] data, int width, int height)
        {
            fontImage = PixImage.FromColorData(data, width, height);
            this.data = data;
            this.width = width;
            this.height = height;
            LoadGlyphs();
        }

        private void SaveXml(string filename)
        {
            
        }

        /// <summary>
        /// Loads whatever remains in the Font image as glyphs.
        /// </summary>
        private void LoadGlyphs()
        {
            // Create all the glyphs.
            glyphs = new Rectangle[numGlyphs];

            int offset;
            int y;

            int i;

            // Figure out where things are.
            if (IsEdge(data, 0, 0))
            {
                // Determine the number of padding pixels.
                int padding = 0;
                // Padded layout: opaque magenta (255, 0, 255) pixels mark the cell borders. The
                // padding is the length of the magenta diagonal from the top-left corner.
                while (IsEdge(data, padding, padding))
                    padding++;

                rowHeight = 0;
                rowHeight = padding;
                // Scans down the first glyph column to the next border; subtracting padding below
                // turns that row into the glyph height. Example: padding 1 and the next border at
                // row 10 give rowHeight 9.
                while (!IsEdge(data, padding, rowHeight))
                    rowHeight++;

                offset = 0;
                y = 0;
                rowHeight -= padding;

                offset = padding;
                y = padding;

                i = 0;
                for (; i < numGlyphs; i++)
                {
                    // Glyphs are read left to right. Each glyph's width is the run of non-border
                    // pixels before the next border.
                    glyphs[i] = new Rectangle();
                    glyphs[i].X = offset;
                    glyphs[i].Y = y;
                    glyphs[i].Height = rowHeight;

                    // Scan across the glyph until the next edge pixel.
                    while (!IsEdge(data, offset, y))
                        offset++;

                    // The edge marks the right side of the glyph.
                    glyphs[i].Width = offset - glyphs[i].X;

                    for (; offset == width || IsEdge(data, offset, y); offset++)
                    {
                        // A row ends when the border run reaches the image width, before any pixel
                        // past it is read. Scanning then resumes at the start of the next glyph
                        // row, rowHeight plus padding lower.
                        if (offset == width)
                        {
                            // We're at the end - just wrap everything up.
                            offset = padding;
                            y += rowHeight + padding;
                            break;
                        }
                    }
                }

                // The default line gap is 30% of a row, truncated, so rowHeight 20 gives 6. The
                // grid layout leaves LineSpacing at 0.
                LineSpacing = (int)(rowHeight * 0.30f);
            }
            else
            {
                // No padding so just lay things out in a grid.
                // A-Z, a-z, 0-9, then symbols.
                rowHeight = 8;

                // Characters without a cell of their own take the bottom-right cell, outside the
                // letters and digits.
                for (i = 0; i < numGlyphs; i++)
                {
                    glyphs[i] = new Rectangle(width - 8, height - 8, 8, 8);
                }

                // The grid layout uses 8 by 8 cells. Upper and lower case letters share the same
                // cells in row 0, and digits sit in row 1.
                for (i = 0; i < 26; i++)
                {
                    int u = i + 65 - 32;
                    glyphs[u].X = i * 8;
                    glyphs[u].Y = 0;

                    u = i + 97 - 32;
                    glyphs[u].X = i * 8;
                    glyphs[u].Y = 0;
                }

                for (i = 0; i < 10; i++)
                {
                    int u = i + 48 - 32;
                    glyphs[u].X = i * 8;
                    glyphs[u].Y = 8;
                }
            }
        }

        /// <summary>
        /// Accesses the pixel at X and Y from data
        /// </summary>
        /// <param name="data">The pixel data of the font image.</param>
        /// <param name="x">The x position within the font image.</param>
        /// <param name="y">The y position within the font image.</param>
        /// <returns>The pixel at (x, y).</returns>
        private PixColor GetPixel(PixColor[] data, int x, int y)
        {
            // Coordinates are relative to the image's region. XOffset and YOffset place it inside
            // the pixel data, and ActualWidth is the row stride.
            return data[(fontImage.YOffset + y) * fontImage.ActualWidth + (fontImage.XOffset + x)];
        }

        /// <summary>
        /// Accesses the pixel at X and Y from data. The pixel RGBA value is set to color.
        /// </summary>
        /// <param name="data">The pixel data of the font image.</param>
        /// <param name="x">The x position within the font image.</param>
        /// <param name="y">The y position within the font image.</param>
        /// <param name="color">The color to store.</param>
        private void SetPixel(PixColor[] data, int x, int y, PixColor color)
        {
            data[(fontImage.YOffset + y) * fontImage.ActualWidth + (fontImage.XOffset + x)] = color;
        }

        /// <summary>
        /// Determines if the pixel in data at x and y is a font-image edge (255, 0, 255)
        /// </summary>
        /// <param name="data">The pixel data of the font image.</param>
        /// <param name="x">The x position within the font image.</param>
        /// <param name="y">The y position within the font image.</param>
        /// <returns>True if the pixel is an opaque edge marker.</returns>
        private bool IsEdge(PixColor[] data, int x, int y)
        {
            PixColor color = data[(fontImage.YOffset + y) * fontImage.ActualWidth + (fontImage.XOffset + x)];
            return color.A == 255 && color.R == 255 && color.B == 255 && color.G == 0;
        }

        /// <summary>
        /// Gets the source rectangle, which defines which portion of the font's image to use for drawing the
        /// given character.
        /// </summary>
        /// <param name="c">The character to get the source rectangle for.</param>
        /// <returns>The rectangle mapping the character to the font image.</returns>
        public Rectangle GetGlyph(char c)
        {
            // Valid only for ' ' to '~'; other characters index outside the array. DrawString and
            // MeasureString map those characters to '?' first.
            return glyphs[c - 32];
        }

        /// <summary>
        /// Draws a string starting a the given position, depth and scale using the specified color.
        /// </summary>
        /// <param name="stringBuilder">The string to draw.</param>
        /// <param name="x">The x position to start drawing from.</param>
        /// <param name="y">The y position to start draing from.</param>
        /// <param name="depth">The depth to draw the string at.</param>
        /// <param name="color">The color to draw the text with.</param>
        /// <param name="scale">The scale to draw the text at.</param>
        public void DrawString(StringBuilder stringBuilder, float x, float y, float depth, PixColor color, float scale)
        {
            float curX = x;
            float curY = y;

            for (int i = 0; i < stringBuilder.Length; i++)
            {
                char c = stringBuilder[i];
                if (c == '\n')
                {
                    // If curX is still x, nothing was drawn on this line, so the line advances by
                    // the empty-line height instead of a full row. Every line step includes
                    // LineSpacing.
                    curY += ((x == curX ? emptyRowHeight : rowHeight) + LineSpacing) * scale;
                    curX = x;
                    continue;
                }

                // If control char, draw it as a question mark.
                if (c < ' ' || c > '~')
                {
                    c = '?';
                }

                Rectangle srcRect = glyphs[((int)c) - 32];

                // Drawn in screen coordinates, ignoring any camera.
                PixGame.Instance.Scene.DrawImageAbsolute(fontImage, curX, curY, depth, ref srcRect, color, scale);

                // Spacing is added after every glyph, including the last, and it scales with the
                // text.
                curX += (srcRect.Width + Spacing) * scale;
            }
        }

        /// <summary>
        /// Gets the width and height of a given StringBuilder.
        /// </summary>
        /// <param name="stringBuilder">The text to measure.</param>
        /// <param name="width">The width of the text.</param>
        /// <param name="height">The height of the text.</param>
        public void MeasureString(StringBuilder stringBuilder, out float width, out float height)
        {
            MeasureString(stringBuilder, 1f, out width, out height);
        }

        /// <summary>
        /// Gets the width and height of a given StringBuilder, given a specific scale.
        /// </summary>
        /// <param name="stringBuilder">The text to measure.</param>
        /// <param name="scale">The scale the text is drawn at.</param>
        /// <param name="width">The width of the text.</param>
        /// <param name="height">The height of the text.</param>
        public void MeasureString(StringBuilder stringBuilder, float scale, out float width, out float height)
        {
            // This must mirror DrawString's advances so that measured and drawn text match.
            // Example: glyph widths 5 and 6, Spacing 1 and scale 2 measure (6 + 7) * 2 = 26 wide.
            width = 0;
            height = 0;

            float currentRowSize = 0;
            for (int i = 0; i < stringBuilder.Length; i++)
            {
                char c = stringBuilder[i];
                if (c == '\n')
                {
                    width = Math.Max(width, currentRowSize);
                    height += ((currentRowSize == 0 ? emptyRowHeight : rowHeight) + LineSpacing) * scale;
                    currentRowSize = 0;
                    continue;
                }

                // If control char, draw it as a question mark.
                if (c < ' ' || c > '~')
                {
                    c = '?';
                }

                Rectangle srcRect = glyphs[((int)c) - 32];
                currentRowSize += (srcRect.Width + Spacing) * scale;
            }

            width = Math.Max(width, currentRowSize);
            // The last line adds a full row without LineSpacing, so an empty string still measures
            // rowHeight * scale tall.
            height += rowHeight * scale;
        }
    }
}
