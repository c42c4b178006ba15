namespace PixelEngineUniversal.Input
{
	/// <summary>
	/// Receives the text entered through PixGame.GetKeyboardInput, with the userData passed there.
	/// </summary>
	public delegate void KeyboardInputCallback(string text, object userData);
}
