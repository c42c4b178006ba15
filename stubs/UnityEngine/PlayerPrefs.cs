// Stands in for the Unity engine: the player preference store. Values live in a dictionary;
// Save writes them to PlayerPrefs.txt in Application.persistentDataPath, which the next run
// reads on first use.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps int, float and string values by key between runs.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        /// <summary>
        /// The values, read from the file on first use.
        /// </summary>
        private static Dictionary<string, object> Values => values ??= Read();

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        /// <summary>
        /// The int stored under key, or 0.
        /// </summary>
        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out object value) && value is int i ? i : 0;
        }

        /// <summary>
        /// The float stored under key, or 0.
        /// </summary>
        public static float GetFloat(string key)
        {
            return Values.TryGetValue(key, out object value) && value is float f ? f : 0f;
        }

        /// <summary>
        /// The string stored under key, or "".
        /// </summary>
        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out object value) && value is string s ? s : "";
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        /// <summary>
        /// Removes every key.
        /// </summary>
        public static void DeleteAll()
        {
            values = new Dictionary<string, object>();
        }

        /// <summary>
        /// Writes the values to the file, one a line: type, key and value separated by tabs,
        /// key and strings as JSON strings so that any text fits on one line.
        /// </summary>
        public static void Save()
        {
            var file = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string key = JsonSerializer.Serialize(pair.Key);
                switch (pair.Value)
                {
                    case int i:
                        file.Append("int\t").Append(key).Append('\t').Append(i.ToString(CultureInfo.InvariantCulture)).Append('\n');
                        break;
                    case float f:
                        file.Append("float\t").Append(key).Append('\t').Append(f.ToString("R", CultureInfo.InvariantCulture)).Append('\n');
                        break;
                    default:
                        file.Append("string\t").Append(key).Append('\t').Append(JsonSerializer.Serialize((string)pair.Value)).Append('\n');
                        break;
                }
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, file.ToString());
        }

        private static Dictionary<string, object> Read()
        {
            var read = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return read;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t', 3);
                string key = JsonSerializer.Deserialize<string>(parts[1]);
                switch (parts[0])
                {
                    case "int":
                        read[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                        break;
                    case "float":
                        read[key] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                        break;
                    default:
                        read[key] = JsonSerializer.Deserialize<string>(parts[2]);
                        break;
                }
            }
            return read;
        }
    }
}
