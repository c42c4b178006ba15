using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// One of the nine patches: the part of the image it takes and where it is drawn. Fields, so
    /// that they can be passed by ref.
    /// </summary>
    public class NinePatchRectangle
    {
        public Rectangle Source;
        public Rectangle Destination;
    }
}
