namespace PixelEngineUniversal.Input
{
	/// <summary>
	/// A host's own mouse reader, polled once a frame by PixGame.Update. Unity reads the mouse in
	/// PixInputManager instead, so UnityHost leaves its handler null.
	/// </summary>
	public interface IMouseHandler
	{
		void UpdateInput();
	}
}
