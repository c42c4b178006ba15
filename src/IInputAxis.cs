namespace PixelEngine {
    /// <summary>
    /// A named axis source for PixInputManager.GetAxis; 0 means centred.
    /// </summary>
    public interface IInputAxis {
        float GetValue(PixInputManager inputManager);
    }
}
