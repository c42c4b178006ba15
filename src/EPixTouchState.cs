namespace PixelEngine {
    /// <summary>
    /// The state of a touch in one frame; Invalid for a canceled touch.
    /// </summary>
    public enum EPixTouchState {
        Pressed,
        Moved,
        Held,
        Released,
        Invalid
    }
}
