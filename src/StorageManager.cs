using System.IO;

namespace PixelEngine
{
	/// <summary>
	/// Keeps the save files in the host's save folder, Unity's Application.persistentDataPath.
	/// </summary>
	public class StorageManager : IStorageManager
	{
		/// <summary>
		/// readOnly opens an existing file to read; truncate creates or empties the file to write;
		/// otherwise the file is opened, or created, to read and write.
		/// </summary>
		public Stream OpenSaveFile(string filename, bool readOnly, bool truncate)
		{
			if (readOnly)
				return new FileStream(GetPath(filename), FileMode.Open, FileAccess.Read);
			if (truncate)
				return new FileStream(GetPath(filename), FileMode.Create, FileAccess.Write);
			return new FileStream(GetPath(filename), FileMode.OpenOrCreate, FileAccess.ReadWrite);
		}

		public bool FileExists(string filename)
		{
			return File.Exists(GetPath(filename));
		}

		public void DeleteFile(string filename)
		{
			File.Delete(GetPath(filename));
		}

		string GetPath(string filename)
		{
			return Path.Combine(UnityEngine.Application.persistentDataPath, filename);
		}
	}
}
