namespace PixelEngine
{
	/// <summary>
	/// Gamepad buttons and stick directions that GamePadManager reads and ButtonMapping maps.
	/// </summary>
	public enum Buttons
	{
		A,
		B,
		X,
		Y,
		Start,
		Back,
		LeftShoulder,
		RightShoulder,
		LeftTrigger,
		RightTrigger,
		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight,
		LeftThumbstickUp,
		LeftThumbstickDown,
		LeftThumbstickLeft,
		LeftThumbstickRight
	}
}
