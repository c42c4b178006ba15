using System.IO;

namespace PixelEngine
{
	/// <summary>
	/// The game's save files, by name.
	/// </summary>
	public interface IStorageManager
	{
		Stream OpenSaveFile(string filename, bool readOnly, bool truncate);
		bool FileExists(string filename);
		void DeleteFile(string filename);
	}
}
