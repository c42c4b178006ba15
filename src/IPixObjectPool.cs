namespace PixelEngine
{
	/// <summary>
	/// A pool of game objects, whatever their type.
	/// </summary>
	public interface IPixObjectPool
	{
	}
}
