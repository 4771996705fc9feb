// Stand-in for Unity's PlayerPrefs: keys and values kept in a file under persistentDataPath.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if(values == null || loadedFrom != FilePath) {
					values = new Dictionary<string, string>();
					loadedFrom = FilePath;
					if(File.Exists(FilePath)) {
						foreach(string line in File.ReadAllLines(FilePath)) {
							int tab = line.IndexOf('\t');
							if(tab > 0)
								values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
						}
					}
				}
				return values;
			}
		}

		/// <summary>
		/// Each setter rewrites the file at once; Unity holds changes in memory until Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); Save(); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); Save(); }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string s;
			int v;
			// Values are untyped text, so SetFloat(k, 3f) then GetInt(k) gives 3, where Unity
			// gives the default for a key of another type.
			return Values.TryGetValue(key, out s) && int.TryParse(s, out v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string s;
			float v;
			return Values.TryGetValue(key, out s) && float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string s;
			return Values.TryGetValue(key, out s) ? s : defaultValue;
		}

		public static void DeleteKey(string key) { Values.Remove(key); Save(); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, string> pair in Values)
				lines.Add(pair.Key + "\t" + pair.Value.Replace("\n", "\\n"));
			File.WriteAllLines(FilePath, lines);
		}

		/// <summary>Forgets the values in memory so that the next read comes from the file, as in a new run.</summary>
		public static void Reload()
		{
			values = null;
		}
	}
}
