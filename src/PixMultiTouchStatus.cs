using Microsoft.Xna.Framework;

namespace PixelEngine {
    /// <summary>
    /// The last positions of the two fingers of a multi-touch, kept by PixInputManager so that each
    /// frame's deltas cover one frame.
    /// </summary>
    public struct PixMultiTouchStatus {
        public Vector2 LastPosition;
        public Vector2 LastPosition2;
    }
}
