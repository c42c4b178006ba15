namespace PixelEngine {
    /// <summary>
    /// The gestures PixInputManager makes out of touches.
    /// </summary>
    public enum EPixGestureType {
        Tap,
        DoubleTap,
        Hold,
        Drag,
        Flick,
        Pinch,
        TwoFingerDrag
    }
}
