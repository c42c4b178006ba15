namespace PixelEngine
{
	/// <summary>
	/// An object that ObjectPool resets with Initialize each time it is obtained.
	/// </summary>
	public interface IInitializable
	{
		void Initialize();
	}
}
