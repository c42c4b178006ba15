/*
 * Draws one image as a resizable frame by splitting it into a 3x3 grid: the corners keep their
 * texel size while the edges and center stretch to fill Width and Height. The constructor fixes
 * the grid split from the image size. Update turns the current position and size into nine
 * source/destination rectangle pairs, and Draw sends those pairs to the scene. Draw only reads
 * what Update last stored, so Update must run before the first Draw and again after X, Y, Width or
 * Height change.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    public class NinePatchDrawable : PixDrawable
    {
        /// <summary>
        /// One source/destination pair per grid cell, rebuilt on every Update and read by Draw.
        /// </summary>
        private NinePatchRectangle ul, um, ur, ml, m, mr, ll, lm, lr;

        /// <summary>
        /// Texels of the image left between the two corners: 0 for an even dimension and 1 for an
        /// odd one, since each corner takes half.
        /// </summary>
        private int midTexelWidth, midTexelHeight;

        public int CornerTexelWidth { get; private set; }
        public int CornerTexelHeight { get; private set; }

        /// <summary>
        /// Specifies how wide the drawable should be.
        /// </summary>
        public new float Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                // Writes the backing field directly rather than going through the base setter; the
                // new size only affects the patches at the next Update.
                this.width = value;
            }
        }

        /// <summary>
        /// Specifies how tall the drawable should be.
        /// </summary>
        public new float Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                this.height = value;
            }
        }

        public NinePatchDrawable(PixImage image)
        {
            Image = image;
            // Integer halving: a 9x7 image gives 4x3 corners and a 1x1 center texel. An 8x8 image
            // gives 4x4 corners and no center texels, so the stretched edges and center draw from
            // zero-size source rectangles.
            CornerTexelWidth = image.Width / 2;
            CornerTexelHeight = image.Height / 2;

            midTexelWidth = image.Width - CornerTexelWidth * 2;
            midTexelHeight = image.Height - CornerTexelHeight * 2;
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            // Calculate some source and destination values that describe how the patches will be drawn
            int middleWidth = (int)Width - (CornerTexelWidth * 2);
            // Example: Width 40 with 4-texel corners leaves a 32-pixel middle, so each row spans 4
            // + 32 + 4 = 40 pixels, the truncated Width.
            int middleHeight = (int)Height - (CornerTexelHeight * 2);
            // Top row: the corners copy texels one to one, and the middle cell stretches
            // midTexelWidth texels across middleWidth pixels.
            ul = new NinePatchRectangle()
            {
                Source = new Rectangle(0, 0, CornerTexelWidth, CornerTexelHeight),
                Destination = new Rectangle((int)X, (int)Y, CornerTexelWidth, CornerTexelHeight)
            };
            um = new NinePatchRectangle()
            {
                Source = new Rectangle(CornerTexelWidth, 0, midTexelWidth, CornerTexelHeight),
                Destination = new Rectangle((int)X + CornerTexelWidth, (int)Y, middleWidth, CornerTexelHeight)
            };
            ur = new NinePatchRectangle()
            {
                Source = new Rectangle(CornerTexelWidth + midTexelWidth, 0, CornerTexelWidth, CornerTexelHeight),
                Destination = new Rectangle((int)X + CornerTexelWidth + middleWidth, (int)Y, CornerTexelWidth, CornerTexelHeight)
            };

            // Middle row: the left and right edges stretch only vertically, while the center
            // stretches both ways.
            ml = new NinePatchRectangle()
            {
                Source = new Rectangle(0, CornerTexelHeight, CornerTexelWidth, midTexelHeight),
                Destination = new Rectangle((int)X, (int)Y + CornerTexelHeight, CornerTexelWidth, middleHeight)
            };
            m = new NinePatchRectangle()
            {
                Source = new Rectangle(CornerTexelWidth, CornerTexelHeight, midTexelWidth, midTexelHeight),
                Destination = new Rectangle((int)X + CornerTexelWidth, (int)Y + CornerTexelHeight, middleWidth, middleHeight)
            };
            mr = new NinePatchRectangle()
            {
                Source = new Rectangle(CornerTexelWidth + midTexelWidth, CornerTexelHeight, CornerTexelWidth, midTexelHeight),
                Destination = new Rectangle((int)X + CornerTexelWidth + middleWidth, (int)Y + CornerTexelHeight, CornerTexelWidth, middleHeight)
            };

            // The bottom row starts CornerTexelHeight + middleHeight below Y, so the frame ends at
            // Y plus the truncated Height.
            ll = new NinePatchRectangle()
            {
                Source = new Rectangle(0, CornerTexelHeight + midTexelHeight, CornerTexelWidth, CornerTexelHeight),
                Destination = new Rectangle((int)X, (int)Y + CornerTexelHeight + middleHeight, CornerTexelWidth, CornerTexelHeight)
            };
            lm = new NinePatchRectangle()
            {
                Source = new Rectangle(CornerTexelWidth, CornerTexelHeight + midTexelHeight, midTexelWidth, CornerTexelHeight),
                Destination = new Rectangle((int)X + CornerTexelWidth, (int)Y + CornerTexelHeight + middleHeight, middleWidth, CornerTexelHeight)
            };
            lr = new NinePatchRectangle()
            {
                Source = new Rectangle(CornerTexelWidth + midTexelWidth, CornerTexelHeight + midTexelHeight, CornerTexelWidth, CornerTexelHeight),
                Destination = new Rectangle((int)X + CornerTexelWidth + middleWidth, (int)Y + CornerTexelHeight + middleHeight, CornerTexelWidth, CornerTexelHeight)
            };
        }

        public override void Draw()
        {
            // An invisible drawable skips all nine draw calls.
            if (!Visible)
                return;

            // Draw the 9 source/destination pairs.
            Scene.DrawImage(Image, Depth, ref ul.Source, ref ul.Destination, Color);
            // All nine cells share the same image, depth and tint, so the frame draws as one
            // layer.
            Scene.DrawImage(Image, Depth, ref um.Source, ref um.Destination, Color);
            Scene.DrawImage(Image, Depth, ref ur.Source, ref ur.Destination, Color);

            Scene.DrawImage(Image, Depth, ref ml.Source, ref ml.Destination, Color);
            Scene.DrawImage(Image, Depth, ref m.Source, ref m.Destination, Color);
            Scene.DrawImage(Image, Depth, ref mr.Source, ref mr.Destination, Color);

            Scene.DrawImage(Image, Depth, ref ll.Source, ref ll.Destination, Color);
            Scene.DrawImage(Image, Depth, ref lm.Source, ref lm.Destination, Color);
            Scene.DrawImage(Image, Depth, ref lr.Source, ref lr.Destination, Color);
        }
    }
}
