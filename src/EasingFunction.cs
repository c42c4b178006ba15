namespace PixelEngine
{
	/// <summary>
	/// The curve that Easing follows from 0 to 1.
	/// </summary>
	public enum EasingFunction
	{
		Step,
		Linear,
		Sine,
		Quadratic,
		Cubic,
		Quartic,
		Quintic
	}
}
