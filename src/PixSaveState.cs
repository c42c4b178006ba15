/*
 * Stores typed preferences under string keys. The abstract base implements each TryGet method on
 * top of HasKey and the matching getter, leaving storage, loading and saving to subclasses.
 * StoragePixSaveState keeps every value boxed in an in-memory dictionary and touches the game's
 * save file only in Load and Save. Each entry is written as two lines: a type letter followed by
 * the key, then the value. Bools are held as the ints 1 and 0, so they are saved and reloaded as
 * int entries.
 */
using System.Collections.Generic;

namespace PixelEngine
{
	public abstract class PixSaveStateBase : IPixSaveState
	{
		public abstract void SetBool(string prefName, bool value);

		public abstract bool GetBool(string prefName);

		/// <summary>
		/// When the key is absent the ref value is left as it was, so the caller can preset a
		/// default.
		/// </summary>
		public bool TryGetBool(string key, ref bool value)
		{
			if (!HasKey(key)) return false;
			value = GetBool(key);
			return true;
		}

		public abstract void SetInt(string prefName, int value);

		public abstract int GetInt(string prefName);

		public bool TryGetInt(string key, ref int value)
		{
			if (!HasKey(key)) return false;
			value = GetInt(key);
			return true;
		}

		public abstract void SetFloat(string prefName, float value);

		public abstract float GetFloat(string prefName);

		public bool TryGetFloat(string key, ref float value)
		{
			if (!HasKey(key)) return false;
			value = GetFloat(key);
			return true;
		}

		public abstract void SetString(string prefName, string value);

		public abstract string GetString(string prefName);

		public bool TryGetString(string key, ref string value)
		{
			if (!HasKey(key)) return false;
			value = GetString(key);
			return true;
		}

		public abstract bool HasKey(string prefName);

		public abstract void DeleteKey(string prefName);

		public abstract void DeleteAll();

		public abstract void Load();

		public abstract void Save();
	}

	public class StoragePixSaveState : PixSaveStateBase, IPixSaveState
	{
		/// <summary>
		/// Getters unbox to the exact stored type. Reading a key through the wrong getter, such as
		/// GetInt on a float, throws InvalidCastException, and a missing key throws
		/// KeyNotFoundException.
		/// </summary>
		Dictionary<string, object> Prefs = new Dictionary<string, object>();

		string _SavePrefix;
		public string SavePrefix
		{
			get { return _SavePrefix; }
			set { _SavePrefix = value; }
		}

		/// <summary>
		/// A null SavePrefix yields just "PlayerPrefs", since string concatenation treats null as
		/// empty.
		/// </summary>
		string SaveFileName
		{
			get
			{
				string res = "PlayerPrefs";
				return SavePrefix + res;
			}
		}

		public override void SetBool(string prefName, bool value)
		{
			Prefs[prefName] = value ? 1 : 0;
		}

		public override bool GetBool(string prefName)
		{
			// True only for a stored 1; any other int reads as false.
			return (int)Prefs[prefName] == 1;
		}

		public override void SetInt(string prefName, int value)
		{
			Prefs[prefName] = value;
		}

		public override int GetInt(string prefName)
		{
			return (int)Prefs[prefName];
		}

		public override void SetFloat(string prefName, float value)
		{
			Prefs[prefName] = value;
		}

		public override float GetFloat(string prefName)
		{
			return (float)Prefs[prefName];
		}

		public override void SetString(string prefName, string value)
		{
			Prefs[prefName] = value;
		}

		public override string GetString(string prefName)
		{
			return (string)Prefs[prefName];
		}

		public override bool HasKey(string prefName)
		{
			return Prefs.ContainsKey(prefName);
		}

		public override void DeleteKey(string prefName)
		{
			Prefs.Remove(prefName);
		}

		public override void DeleteAll()
		{
			Prefs.Clear();
		}

		public override void Load()
		{
			// Clearing first means a missing file leaves the store empty. Because every exception
			// is swallowed, a read that fails partway keeps only the entries parsed before the
			// failure.
			Prefs.Clear();
			try
			{
				if (!PixGame.Instance.SaveFileExists(SaveFileName)) return;
				LoadFromStream(PixGame.Instance.OpenSaveFile(SaveFileName, true, false));
			}
			catch
			{
			}
		}

		void LoadFromStream(System.IO.Stream loadStream)
		{
			using (System.IO.StreamReader sr = new System.IO.StreamReader(loadStream))
			{
				while (true)
				{
					string key = sr.ReadLine();
					if (key == null) break;
					string value = sr.ReadLine();
					// The first character of the key line picks the type and the rest is the name.
					// A line starting with any other letter is skipped along with its value line,
					// and an empty key line throws, which Load catches.
					switch (key[0])
					{
						case 'I':
							// Invariant culture matches SaveToStream, so a value written as 1.5
							// parses back as 1.5 whatever the device culture.
							Prefs[key.Substring(1)] = int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
							break;
						case 'F':
							Prefs[key.Substring(1)] = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
							break;
						case 'S':
							Prefs[key.Substring(1)] = value;
							break;
					}
				}
			}
		}

		public override void Save()
		{
			try
			{
				// Write failures are swallowed just as load failures are, and the in-memory values
				// stay as they were.
				SaveToStream(PixGame.Instance.OpenSaveFile(SaveFileName, false, true));
			}
			catch
			{
			}
		}

		void SaveToStream(System.IO.Stream saveStream)
		{
			// Disposing the writer flushes it and closes the stream it wraps, so the file is
			// complete when this returns.
			using (System.IO.StreamWriter sw = new System.IO.StreamWriter(saveStream))
			{
				foreach (string key in Prefs.Keys)
				{
					object obj = Prefs[key];
					if (obj is int)
					{
						sw.WriteLine("I" + key);
						sw.WriteLine(((int)obj).ToString(System.Globalization.CultureInfo.InvariantCulture));
					}
					else if (obj is float)
					{
						sw.WriteLine("F" + key);
						sw.WriteLine(((float)obj).ToString(System.Globalization.CultureInfo.InvariantCulture));
					}
					else
					{
						// Values that are neither int nor float, which the setters leave as only
						// strings, are written with an S prefix via ToString.
						sw.WriteLine("S" + key);
						sw.WriteLine(obj.ToString());
					}
				}
			}
		}
	}
}
