/*
 * Makes a touch button whose face is an image. A centred, padded ImageElement is handed to the
 * bordered button base, which holds it inside a NinePatch child. The constructor keeps that inner
 * ImageElement in a field for the padding properties, while Image and Color reach it by casting
 * through Child on each access.
 */
using System;

namespace PixelEngine
{
    public class ImageTouchButton : BorderedTouchButton
    {
        private ImageElement imageElement;

        public PixImage Image
        {
            get { return (((Child as NinePatch).Child) as ImageElement).Image; }
            set { (((Child as NinePatch).Child) as ImageElement).Image = value; }
        }

        public PixColor Color
        {
            get { return (((Child as NinePatch).Child) as ImageElement).Color; }
            set { (((Child as NinePatch).Child) as ImageElement).Color = value; }
        }

        public float ImageHorizontalPadding
        {
            get { return imageElement.HorizontalPadding; }
            set { imageElement.HorizontalPadding = value; }
        }
        /// <summary>
        /// The defaults are read when a button is constructed, so changing them affects only
        /// buttons made afterwards.
        /// </summary>
        public static float DefaultImageHorizontalPadding = 20.0f;

        public float ImageVerticalPadding
        {
            get { return imageElement.VerticalPadding; }
            set { imageElement.VerticalPadding = value; }
        }
        public static  float DefaultImageVerticalPadding = 20.0f;

        /// <summary>
        /// Passes a null name and looks the image up by its name through PixGame.Instance.GetImage.
        /// </summary>
        public ImageTouchButton(String imageName) : this(null, imageName) 
        { }

        public ImageTouchButton(String name, String imageName) 
            : this(name, PixGame.Instance.GetImage(imageName))
        { }


        public ImageTouchButton(String name, PixImage image)
            : base(name, new ImageElement
            {
                Image = image,
                HorizontalPadding = DefaultImageHorizontalPadding,
                HorizontalAlignment = PixelEngine.EHorizontalAlignment.Center,
                VerticalPadding = DefaultImageVerticalPadding,
                VerticalAlignment = PixelEngine.EVerticalAlignment.Center
            })
        {
            imageElement = ((Child as NinePatch).Child as ImageElement);
        }
    }
}
