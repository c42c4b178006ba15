namespace PixelEngine
{
	/// <summary>
	/// A store of named bool, int, float and string values that is kept between runs by Save and
	/// read back by Load.
	/// </summary>
	public interface IPixSaveState
	{
		void SetBool(string prefName, bool value);
		bool GetBool(string prefName);
		bool TryGetBool(string key, ref bool value);
		void SetInt(string prefName, int value);
		int GetInt(string prefName);
		bool TryGetInt(string key, ref int value);
		void SetFloat(string prefName, float value);
		float GetFloat(string prefName);
		bool TryGetFloat(string key, ref float value);
		void SetString(string prefName, string value);
		string GetString(string prefName);
		bool TryGetString(string key, ref string value);
		bool HasKey(string prefName);
		void DeleteKey(string prefName);
		void DeleteAll();
		void Load();
		void Save();
	}
}
