namespace PixelEngine
{
	/// <summary>
	/// A store of named bool, int, float and string values that is kept between runs by Save and
	/// read back by Load.
	/// </summary>
	public interface IPixSaveState
	{
	}
}
