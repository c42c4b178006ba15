namespace PixelEngine
{
	/// <summary>
	/// The store a build is made for. None is a plain build, to which no store's rules apply.
	/// </summary>
	public enum EAppStore
	{
		None,
		AmazonBox,
		Ouya,
		Vita,
		WiiU,
		WindowsStore,
		Xbox
	}
}
