/*
 * Shows a PixImage as a UI element by forwarding image, scale, flip and source-rectangle settings
 * to one PixDrawable it owns in the game's UI scene. The element's content layout places the
 * drawable and feeds its transparency. UpdateContentLayout copies the layout offset into the
 * drawable and then recomputes its color, which the Color and Alpha setters also do. Content size
 * is read back from the drawable, and drawing is skipped while no image is set.
 */
using PixelEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
    public class ImageElement : UIElement
    {
        /// <summary>
        /// Created by the parameterless constructor, which every other constructor chains to, so it
        /// is never null after construction.
        /// </summary>
        private PixDrawable drawable;

        private float zOffset = 0;

        public float Scale
        {
            get { return drawable.Scale; }
            set { drawable.Scale = value; }
        }

        public PixImage Image
        {
            get { return drawable.Image; }
            set
            {
                drawable.Image = value;
                // Relayout after swapping the image, because GetContentSize reads its size from
                // the drawable and that size may change with the image.
                UpdateContentLayout();
            }
        }

        public SpriteEffects SpriteEffects
        {
            get { return drawable.SpriteEffects; }
            set { drawable.SpriteEffects = value; }
        }

        public Rectangle SourceRectangle
        {
            get { return drawable.SrcRectangle; }
            set { drawable.SrcRectangle = value; }
        }

        public override float Alpha
        {
            get
            {
                return base.Alpha;
            }
            set
            {
                base.Alpha = value;
                UpdateColor();
            }
        }

        private PixColor color = PixColor.White;

        public PixColor Color
        {
            get { return color; }
            set
            {
                color = value;
                UpdateColor();
            }
        }


        public float ZOffset
        {
            get { return zOffset; }
            set { zOffset = value; }
        }

        public ImageElement()
        {
            this.drawable = new PixDrawable { DrawAbsolute = true };
            drawable.SetScene(PixGame.Instance.UIScene);
            // Depth follows the element's ID, and DrawContents sets it again before each draw.
            drawable.Depth = this.ID;
        }

        public ImageElement(PixImage image, PixColor color)
            : this()
        {
            drawable.Image = image;

            // Stored without calling UpdateColor, so the drawable takes this tint at the next
            // UpdateContentLayout or the next Color or Alpha set.
            this.color = color;
        }

        public ImageElement(PixImage image)
            : this(image, PixColor.White)
        {
        }

        public ImageElement(string imageName, PixColor color)
            : this(PixGame.Instance.GetImage(imageName), color)
        {
        }

        public ImageElement(string imageName)
            : this(imageName, PixColor.White)
        {
        }

        public override void UpdateContentLayout()
        {
            base.UpdateContentLayout();

            drawable.X = ContentLayout.Offset.X;
            drawable.Y = ContentLayout.Offset.Y;
            UpdateColor();
        }

        private void UpdateColor()
        {
            // Keeps the tint's RGB and replaces its alpha with the layout alpha times the
            // element's own alpha, scaled to 0–255. For example, 0.5 and 1.0 give (int)127.5 =
            // 127. The tint's own alpha is not used.
            drawable.Color = new PixColor(
                color.R, color.G, color.B,
                (int)(ContentLayout.Alpha * base.alpha * 255));
        }

        protected override void DrawContents()
        {
            if (drawable.Image != null)
            {
                drawable.Depth = this.ID;
                drawable.Draw();
            }
        }

        protected override void GetContentSize(out float width, out float height)
        {
            width = drawable.Width;
            height = drawable.Height;
        }
    }
}
