using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Game.Tests
{
	// Objects of the scenes (Preload, Login, WorldMap) that the code reaches, built blank as those scenes would hold them.
	public static class SceneHelpers_C
	{
		// A new run of the program on a fresh data folder.
		public static string NewRun()
		{
			Engine.Reset();
			string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Application.persistentDataPath = dir;
			return dir;
		}

		// The game's data singletons, started in the order of Unity's script execution order (GameData first).
		public static void StartData()
		{
			foreach(Type type in new[] { typeof(GameData), typeof(TestData), typeof(MySystemInfo), typeof(StringTable), typeof(MyPlayerInfo), typeof(LevelFileList), typeof(GameServer) })
				new GameObject(type.Name).AddComponent(type);
			Engine.StartPending();
		}

		// The SoundManager of the Preload scene, with its blank pooled sound and its (clipless) effect setups.
		public static SoundManager AddSoundManager()
		{
			GameObject template;
			using(Engine.AssetScope()) {
				template = new GameObject("Sound");
				template.AddComponent<AudioSource>();
				template.AddComponent<Sound>();
			}
			GameObject go = new GameObject("SoundManager");
			go.SetActive(false);
			SoundManager manager = go.AddComponent<SoundManager>();
			manager._Sound_obj = template.GetComponent<Sound>();
			foreach(FieldInfo f in typeof(SoundManager).GetFields()) {
				if(f.FieldType == typeof(SoundManager.ClipSetup) && f.GetValue(manager) == null)
					f.SetValue(manager, new SoundManager.ClipSetup());
			}
			go.SetActive(true);
			return manager;
		}

		// The WindowList of the Login and WorldMap scenes: on the UI root, with the panel that windows open under and
		// the cover shown behind them.
		public static WindowList AddWindowList()
		{
			GameObject root = new GameObject("UI Root");
			root.AddComponent<UIRoot>();
			GameObject panel = new GameObject("Popups");
			panel.transform.parent = root.transform;
			GameObject cover = new GameObject("Cover");
			cover.transform.parent = root.transform;
			cover.AddComponent<UISprite>();
			WindowList list = root.AddComponent<WindowList>();
			list.parentPanel = panel.AddComponent<UIPanel>();
			list.backGroundCover = cover;
			return list;
		}
	}
}
