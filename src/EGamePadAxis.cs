namespace PixelEngine {
    /// <summary>
    /// Which direction of a stick a GamePadAxis reads.
    /// </summary>
    public enum EGamePadAxis {
        LeftRight,
        UpDown
    }
}
