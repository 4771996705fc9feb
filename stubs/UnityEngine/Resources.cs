// Stand-in for Unity's Resources: loads the game's assets from the Resources/ folder beside the build.
//   <path>.txt    -> TextAsset with the file's text
//   <path>.json   -> the ScriptableObject class that the path names (see scriptableTypes), fields from the JSON object
//   <path>.prefab -> a placeholder prefab (see PrefabReader)
//   <path>.png    -> a blank Texture2D
//   missing       -> null, as in Unity
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static readonly string defaultRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string root = defaultRoot;

		/// <summary>Settings files whose class is not named after the file.</summary>
		public static readonly Dictionary<string, string> scriptableTypes = new Dictionary<string, string> {
			{ "SNSSetting", "SnsSetting" },
			{ "WorldMap/Chapters/Chapter_", "ChapterData" },
		};

		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object asset;
			string key = Path.Combine(root, path);
			if(cache.TryGetValue(key, out asset))
				return asset;
			asset = LoadFile(path);
			cache[key] = asset;
			return asset;
		}

		static Object LoadFile(string path)
		{
			string file = Path.Combine(root, path);
			if(File.Exists(file + ".txt"))
				return new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) };
			if(File.Exists(file + ".json"))
				return ScriptableObject.FromJson(TypeNameFor(path), File.ReadAllText(file + ".json"), Path.GetFileName(path));
			if(File.Exists(file + ".prefab"))
				return PrefabReader.Read(path, File.ReadAllText(file + ".prefab"));
			if(File.Exists(file + ".png"))
				return new Texture2D(2, 2) { name = Path.GetFileName(path) };
			return null;
		}

		static string TypeNameFor(string path)
		{
			foreach(KeyValuePair<string, string> pair in scriptableTypes) {
				if(path.StartsWith(pair.Key, StringComparison.Ordinal))
					return pair.Value;
			}
			return Path.GetFileName(path);
		}

		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		internal static void ClearCache()
		{
			cache.Clear();
		}
	}
}
