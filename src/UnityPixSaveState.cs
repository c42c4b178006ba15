/*
 * Keeps preferences in Unity's PlayerPrefs by forwarding each call to it, so values are read and
 * written there directly rather than through a local copy. Bools are stored as the ints 1 and 0,
 * and Save asks PlayerPrefs to write its data to disk.
 */
namespace PixelEngine
{
	public class UnityPixSaveState : PixSaveStateBase, IPixSaveState
	{
		public override void SetInt(string prefName, int value)
		{
			UnityEngine.PlayerPrefs.SetInt(prefName, value);
		}

		public override int GetInt(string prefName)
		{
			return UnityEngine.PlayerPrefs.GetInt(prefName);
		}

		public override bool GetBool(string prefName)
		{
			// PlayerPrefs.GetInt returns 0 for an absent key, so a missing bool reads as false;
			// the base TryGetBool checks HasKey first.
			return UnityEngine.PlayerPrefs.GetInt(prefName) == 1;
		}

		public override void SetBool(string prefName, bool value)
		{
			UnityEngine.PlayerPrefs.SetInt(prefName, value ? 1 : 0);
		}

		public override void SetFloat(string prefName, float value)
		{
			UnityEngine.PlayerPrefs.SetFloat(prefName, value);
		}

		public override float GetFloat(string prefName)
		{
			return UnityEngine.PlayerPrefs.GetFloat(prefName);
		}

		public override void SetString(string prefName, string value)
		{
			UnityEngine.PlayerPrefs.SetString(prefName, value);
		}

		public override string GetString(string prefName)
		{
			return UnityEngine.PlayerPrefs.GetString(prefName);
		}

		public override bool HasKey(string prefName)
		{
			return UnityEngine.PlayerPrefs.HasKey(prefName);
		}

		public override void DeleteKey(string prefName)
		{
			UnityEngine.PlayerPrefs.DeleteKey(prefName);
		}

		public override void DeleteAll()
		{
			UnityEngine.PlayerPrefs.DeleteAll();
		}

		/// <summary>
		/// There is nothing to load, since every getter reads PlayerPrefs directly.
		/// </summary>
		public override void Load()
		{
		}

		public override void Save()
		{
			UnityEngine.PlayerPrefs.Save();
		}
	}
}
