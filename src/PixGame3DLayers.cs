namespace PixelEngine
{
	/// <summary>
	/// The Unity layers a 3D game draws in: Unity's Default layer for the 3D scene (and its quad
	/// batches), its UI layer for the overlay.
	/// </summary>
	public static class PixGame3DLayers
	{
		public const int Layer3D = 0;
		public const int Overlay = 5;
	}
}
