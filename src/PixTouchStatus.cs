using Microsoft.Xna.Framework;

namespace PixelEngine {
    /// <summary>
    /// What PixInputManager keeps about one tracked touch between frames to tell its gestures
    /// apart. A value type: it is copied out of the dictionary, changed and written back.
    /// </summary>
    public struct PixTouchStatus {
        public Vector2 StartPosition;
        public Vector2 LastPostion;
        public Vector2 LastDelta;
        public Vector2 Velocity;
        public Vector2 PositionOfLastVelocitySample;
        public float SecondsSinceLastVelocitySample;
        public float LastSecondsElapsed;
        public float TotalSecondsElapsed;
        public int NumSamples;
        public bool Moved;
        public bool GotInfoThisFrame;
    }
}
