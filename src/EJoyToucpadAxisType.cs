namespace PixelEngine
{
    /// <summary>
    /// Which axis of a JoyTouchpad a JoyTouchpadAxis reads.
    /// </summary>
    public enum EJoyToucpadAxisType
    {
        X,
        Y
    }
}
