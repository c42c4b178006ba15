namespace PixelEngine
{
	/// <summary>
	/// Which end of the curve Easing slows: the start, the end, or both.
	/// </summary>
	public enum EasingType
	{
		EaseIn,
		EaseOut,
		EaseInOut
	}
}
