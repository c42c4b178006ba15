namespace PixelEngine
{
    /// <summary>
    /// One way of giving a named input of PixInputManager (AddMapping).
    /// </summary>
    public interface IInputMapping
    {
        bool IsDown(PixInputManager inputManager);
        bool WasPressed(PixInputManager inputManager);
        bool WasReleased(PixInputManager inputManager);

        /// <summary>
        /// True again each inputManager.RepeatDelay seconds while the mapping is held (a delay of 0
        /// means no repeat). Asked more than once in a frame, the frame is counted once.
        /// </summary>
        bool CheckRepeat(PixInputManager inputManager, float secondsElapsed);
    }
}
