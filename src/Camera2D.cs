using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A camera that can be moved and zoomed. Position is the scene point shown at the top-left of
    /// the screen, Zoom scales what is drawn (1 by default), and Update moves the camera by
    /// Velocity per second.
    /// </summary>
    public class Camera2D
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public float Zoom = 1f;

        /// <summary>
        /// Moves the scene by -Position, then scales it by Zoom.
        /// </summary>
        public Matrix Transform
        {
            get { return Matrix.CreateTranslation(-Position.X, -Position.Y, 0) * Matrix.CreateScale(Zoom, Zoom, 1); }
        }

        public void Update(float secondsElapsed)
        {
            Position += Velocity * secondsElapsed;
        }
    }
}
