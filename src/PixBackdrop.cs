using Microsoft.Xna.Framework;

namespace PixelEngine
{
    public class PixBackdrop : PixDrawable
    {
        private bool isAbsolute;
        private float yOffset;
        public float YOffset
        {
            get { return yOffset; }
            set { yOffset = value; }
        }
        private float parallax = 1f;

        #region Accessors
        public override PixImage Image
        {
            get
            {
                return base.Image;
            }
            set
            {
                base.Image = value;
                // Every image change resets the source to the full screen size, discarding any
                // size set by SetScreenRectangle, so call that afterwards.
                SrcRectangle = new Rectangle(0, 0, PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight);
            }
        }
        public bool IsAbsolute
        {
            get
            {
                return isAbsolute;
            }
            set
            {
                isAbsolute = value;
            }
        }
        public float Parallax
        {
            get
            {
                return parallax;
            }
            set
            {
                parallax = value;
            }
        }
        #endregion

        /// <summary>
        /// Constructs a new backdrop that draws an image filling the screen. The image's origin is at the top-left.
        /// </summary>
        /// <param name="backdropImage">The image to use for this backdrop.</param>
        public PixBackdrop(PixImage backdropImage)
        {
            Image = backdropImage;
            // Drawn in screen space; scrolling comes only from moving the source rectangle in
            // Update, never from moving the drawable.
            DrawAbsolute = true;

            Depth = 0.99f;

            SrcRectangle = new Rectangle(0, 0, PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight);
        }

        /// <summary>
        /// Places the backdrop at the rectangle's position and sizes its source rectangle to the rectangle's dimensions.
        /// </summary>
        /// <param name="rectangle">The screen area to cover.</param>
        public void SetScreenRectangle(Rectangle rectangle)
        {
            X = rectangle.X;
            Y = rectangle.Y;
            SrcRectangle = new Rectangle(0, 0, rectangle.Width, rectangle.Height);
        }

        public override void Update(float secondsElapsed)
        {
            // When not absolute, the source origin follows the camera scaled by parallax, and
            // YOffset is added before scaling. Example: CameraX 200, CameraY 40, YOffset 10 and
            // parallax 0.5 give source (100, 25), so the backdrop scrolls at half the camera's
            // speed.
            if (!isAbsolute)
            {
                // If this is a pixel scene, then offset the backdrop to handle panning.
                if (Scene is PixPixelScene)
                    SrcRectangle = new Rectangle((int)((Scene as PixPixelScene).CameraX * parallax), (int)(((Scene as PixPixelScene).CameraY + YOffset) * parallax), SrcRectangle.Width, SrcRectangle.Height);
            }
        }
        public override void Draw()
        {
            base.Draw();
        }
    }
}
