using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
    /// <summary>
    /// An entity is an object in the game that is animated, collidable, and is affected by gravity (which defaults to 0.)
    /// </summary>
    public class PixEntity : PixDrawable
    {
        [XmlIgnore]
        public float DX, DY;

        [XmlIgnore]
        public float Speed
        {
            get { return (float)Math.Sqrt(DX * DX + DY * DY); }
        }

        [XmlIgnore]
        public float Gravity = 0f;

        private PixAnimation animation;
        [XmlIgnore]
        public virtual PixAnimation Animation
        {
            get { return animation; }
            set
            {
                animation = value;
                if (animation != null)
                {
                    // The sprite sheet becomes the image, and the drawable takes the size of one
                    // frame, not the sheet.
                    Image = animation.SpriteSheetImage;

                    width = animation.SpriteWidth;
                    height = animation.SpriteHeight;
                }
            }
        }

        public override void Update(float secondsElapsed)
        {
            // Update the animation.
            if (animation != null)
            {
                animation.Update(secondsElapsed);

                SrcRectangle = animation.SpriteSubRectangle;
                SpriteEffects = animation.CurrentSequence.FlipHorizontally ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            }

            // Update the position based on Gravity and the current speed.
            DY += Gravity * secondsElapsed;
            // DY is updated before the position, so gravity already moves Y in this frame.
            // Example: Gravity 600, DY 0 and 0.1 s give DY 60 and Y += 6.
            X += DX * secondsElapsed;
            Y += DY * secondsElapsed;

            if (animation != null)
            {
                // This runs after the animation update so the mask offset matches the frame just
                // selected.
                UpdateMaskFromAnimation();
            }
        }

        public void UpdateMaskFromAnimation()
        {
            UpdateMaskFromAnimation(mask);
        }

        public void UpdateMaskFromAnimation(PixMask mask)
        {
            if (mask != null)
            {
                // Points the mask at the current frame's cell in the sprite sheet, plus the
                // image's own offset in its pixel data. Requires a non-null animation.
                mask.MaskOffsetX = animation.SpriteSubRectangle.X + mask.Image.XOffset;
                mask.MaskOffsetY = animation.SpriteSubRectangle.Y + mask.Image.YOffset;
            }
        }

        /// <summary>
        /// Uses the animation's sprite sheet image as the Pixel Mask for this entity.
        /// </summary>
        public void GenerateCollisionMaskFromAnimation()
        {
            // Requires Animation to be set. The mask covers the whole sheet, and
            // UpdateMaskFromAnimation selects the frame.
            mask = new PixMask(Animation.SpriteSheetImage);
        }
    }
}
