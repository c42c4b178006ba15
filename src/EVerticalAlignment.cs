namespace PixelEngine
{
	/// <summary>
	/// How a UIElement is placed down its layout region (see UIElement.DoLayout).
	/// </summary>
	public enum EVerticalAlignment
	{
		Top,
		Bottom,
		Center,
		Stretch,
		Absolute
	}
}
