using UnityEngine;

namespace Game.Tests
{
	// Objects of the Preload, Login and WorldMap scenes that the code reaches, built blank as those scenes would hold them.
	public static class SceneHelpers_C
	{
		// The boot's data singletons, started in Unity's script execution order (GameData first).
		public static void StartData()
		{
			SceneHelpers_B.StartFirst(typeof(GameData), typeof(TestData), typeof(MySystemInfo), typeof(StringTable),
				typeof(MyPlayerInfo), typeof(LevelFileList), typeof(GameServer));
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
