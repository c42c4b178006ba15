using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace PixelEngine
{
    /// <summary>
    /// Image with scale, colour, depth and an optional source rectangle. width and height always
    /// hold the drawn size, which is the source or image size times scale.
    /// </summary>
    public class PixDrawable : PixCollidableObject
    {
        PixImage image;

        protected Rectangle srcRectangle;

        [XmlIgnoreAttribute]
        public bool HaveSrcRectangle { get; private set; }

        [XmlIgnoreAttribute]
        public float Depth = .5f;

        PixColor color = PixColor.White;
        [XmlIgnoreAttribute]
        public PixScene2D Scene
        {
            get { return scene as PixScene2D; }
        }

        [XmlIgnoreAttribute]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        [XmlIgnoreAttribute]
        public virtual PixImage Image
        {
            get { return image; }
            set
            {
                // The old size is the scaled image size, as in the compare below.
                float oldWidth = 0, oldHeight = 0;

                if (image != null)
                {
                    oldWidth = image.Width * scale;
                    oldHeight = image.Height * scale;
                }

                image = value;

                if (image == null)
                {
                    width = height = 0;
                }
                else
                {
                    width = image.Width * scale;
                    height = image.Height * scale;
                }

                // A new size drops the source rectangle, because its cell may not exist in the new
                // image; a kept one keeps the size of its cell.
                if (oldWidth != width || oldHeight != height)
                {
                    this.srcRectangle = Rectangle.Empty;
                    HaveSrcRectangle = false;
                }
                else if (HaveSrcRectangle)
                {
                    ResizeToSource();
                }
            }
        }

        float scale = 1.0f;
        [XmlIgnoreAttribute]
        public float Scale
        {
            get { return scale; }
            set
            {
                float oldScale = scale;
                scale = value;
                if (image != null && oldScale == 0)
                {
                    // A scale of 0 left no size to rescale, so it is taken again from the source
                    // rectangle or the image.
                    ResizeToSource();
                }
                else if (image != null)
                {
                    // Rescales the current size by the ratio, which keeps any source rectangle
                    // size.
                    float scaleRatio = (scale / oldScale);
                    width *= scaleRatio;
                    height *= scaleRatio;
                }
            }
        }

        [XmlIgnoreAttribute]
        public Rectangle SrcRectangle
        {
            get { return srcRectangle; }
            // The size follows the source rectangle, so the bounding box matches one sprite cell
            // rather than the whole image.
            set { srcRectangle = value; width = srcRectangle.Width * scale; height = srcRectangle.Height * scale; HaveSrcRectangle = true; }
        }

        SpriteEffects spriteEffects;
        [XmlIgnoreAttribute]
        public SpriteEffects SpriteEffects
        {
            get { return spriteEffects; }
            set { spriteEffects = value; }
        }

        [XmlIgnoreAttribute]
        public PixColor Color
        {
            get { return color; }
            set { color = value; }
        }

        bool drawAbsolute = false;
        [XmlIgnoreAttribute]
        public bool DrawAbsolute
        {
            get { return drawAbsolute; }
            set { drawAbsolute = value; }
        }

        bool visible = true;

        public PixDrawable()
        {
        }

        public PixDrawable(string imageName)
        {
            Image = PixGame.Instance.GetImage(imageName);
        }

        public PixDrawable(PixImage image)
        {
            Image = image;
        }

        public void ClearSrcRectangle()
        {
            // The stored rectangle stays; drawing and the size switch back to the full image.
            HaveSrcRectangle = false;
            if (image != null)
            {
                ResizeToSource();
            }
        }

        /// <summary>
        /// Sets the size to the source rectangle, or without one the image, times scale.
        /// </summary>
        private void ResizeToSource()
        {
            width = (HaveSrcRectangle ? srcRectangle.Width : image.Width) * scale;
            height = (HaveSrcRectangle ? srcRectangle.Height : image.Height) * scale;
        }

        public void SetImageWithoutResizing(PixImage image)
        {
            // width and height are not updated and the source rectangle is kept, so the bounds
            // still fit the old image.
            this.image = image;
        }

        public void GenerateCollisionMaskFromImage()
        {
            GenerateCollisionMaskFromImage(Image);
        }

        public void GenerateCollisionMaskFromImage(PixImage maskImage)
        {
            // With no argument the mask comes from the current Image, so set the image first.
            mask = new PixMask(maskImage);
        }

        public override void Draw()
        {
            if (!visible) return;

            //Scene is a reference to the parent scene, expected to always be a PixScene2D

            if (HaveSrcRectangle)
            {
                // Absolute drawing presumably ignores the scene camera. Both paths pass the same
                // scale and effects.
                if (drawAbsolute)
                {
                    Scene.DrawImageAbsolute(Image, X, Y, Depth, ref srcRectangle, color, scale, SpriteEffects);
                }
                else
                {
                    Scene.DrawImage(Image, X, Y, Depth, ref srcRectangle, color, scale, SpriteEffects);
                }
            }
            else
            {
                if (drawAbsolute)
                {
                    Scene.DrawImageAbsolute(Image, X, Y, Depth, color, scale, SpriteEffects);
                }
                else
                {
                    Scene.DrawImage(Image, X, Y, Depth, color, scale, SpriteEffects);
                }
            }
        }
    }
}
