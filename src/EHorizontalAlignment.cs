namespace PixelEngine
{
	/// <summary>
	/// How a UIElement is placed across its layout region (see UIElement.DoLayout).
	/// </summary>
	public enum EHorizontalAlignment
	{
		Left,
		Right,
		Center,
		Stretch,
		Absolute
	}
}
