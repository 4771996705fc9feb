// Stand-in for Unity's Application: paths, platform, scene loading (handed to the host) and logged device calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Environment variable that names the folder for save files and PlayerPrefs.</summary>
		public const string DataPathVariable = "GAME_PERSISTENT_DATA_PATH";

		static string persistentDataPathValue;

		/// <summary>Called at the end of the frame with the scene name that the game asked for; the host decides what it holds.</summary>
		public static Action<string> sceneLoader;
		public static readonly List<string> loadedLevels = new List<string>();
		public static readonly List<string> openedUrls = new List<string>();
		public static bool quitRequested;
		public static string loadedLevelName = "";
		public static string dataPath = Path.Combine(AppContext.BaseDirectory, "AssetsData");
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate = -1;
		public static int levelCount = 6;

		public static string persistentDataPath
		{
			get
			{
				if(persistentDataPathValue == null) {
					string path = Environment.GetEnvironmentVariable(DataPathVariable);
					if(string.IsNullOrEmpty(path))
						path = Path.Combine(Path.GetTempPath(), "game-data");
					persistentDataPathValue = path;
				}
				// As on a device, the folder is there whenever the game asks for it.
				Directory.CreateDirectory(persistentDataPathValue);
				return persistentDataPathValue;
			}
			set { persistentDataPathValue = value; }
		}

		public static void LoadLevel(string name)
		{
			Debug.Log("Application.LoadLevel(\"" + name + "\")");
			loadedLevels.Add(name);
			loadedLevelName = name;
			Engine.LoadLevel(name);
		}

		public static void LoadLevel(int index)
		{
			LoadLevel(index.ToString());
		}

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logCallback;

		public static void RegisterLogCallback(LogCallback handler)
		{
			logCallback = handler;
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit()");
			quitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL(\"" + url + "\")");
			openedUrls.Add(url);
		}

		public static void CaptureScreenshot(string filename)
		{
			Debug.Log("Application.CaptureScreenshot(\"" + filename + "\")");
		}
	}
}
