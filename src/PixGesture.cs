using Microsoft.Xna.Framework;

namespace PixelEngine {
    /// <summary>
    /// A gesture that PixInputManager made out of touches and hands the UI. The second position,
    /// delta and ID are set only for the two-finger gestures.
    /// </summary>
    public struct PixGesture {
        public EPixGestureType GestureType;
        public Vector2 Position;
        public Vector2 Delta;
        public int TouchID;
        public Vector2 Position2;
        public Vector2 Delta2;
        public int TouchID2;
    }
}
