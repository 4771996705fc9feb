using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
	// Tests that make data folders, removed after each test.
	public abstract class DataFolderTests : IDisposable
	{
		readonly System.Collections.Generic.List<string> folders = new System.Collections.Generic.List<string>();

		protected string Folder()
		{
			folders.Add(SceneHelpers_B.NewDataFolder());
			return folders[folders.Count - 1];
		}

		public void Dispose()
		{
			foreach(string folder in folders)
				Directory.Delete(folder, true);
		}
	}

	// What the Preload scene and Unity's script execution order give the game (as host/ does).
	static class SceneHelpers_B
	{
		public static string NewDataFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		// A new run of the program on the given data folder.
		public static void NewRun(string dataFolder)
		{
			Engine.Reset();
			Application.persistentDataPath = dataFolder;
		}

		// Objects of the scene whose Start runs first, in this order (Unity's script execution order).
		public static void StartFirst(params Type[] types)
		{
			foreach(Type type in types)
				new GameObject(type.Name).AddComponent(type);
			Engine.StartPending();
		}

		public static MyPlayerInfo StartPlayer()
		{
			StartFirst(typeof(GameData), typeof(MyPlayerInfo));
			return MonoSingleton<MyPlayerInfo>.Instance;
		}
	}
}
