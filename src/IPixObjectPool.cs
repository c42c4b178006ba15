namespace PixelEngine
{
	/// <summary>
	/// A pool of game objects, whatever their type.
	/// </summary>
	public interface IPixObjectPool
	{
		PixObject ObtainPixObject();
		void ReleasePixObject(PixObject obj);
	}
}
