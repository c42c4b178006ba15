/*
 * Holds a handle whose Release call performs no work.
 */
namespace PixelEngine
{
	public class SaveDataHandle
	{
		public void Release()
		{
		}
	}
}
