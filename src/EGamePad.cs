namespace PixelEngine {
    /// <summary>
    /// Which stick a GamePadAxis reads.
    /// </summary>
    public enum EGamePad {
        Left,
        Right
    }
}
