namespace PixelEngine
{
	/// <summary>
	/// The Unity layers a 2D game draws in: Unity's Default layer for the scene, its UI layer for
	/// the overlay.
	/// </summary>
	public static class PixGame2DLayers
	{
		public const int SceneLayer = 0;
		public const int Overlay = 5;
	}
}
