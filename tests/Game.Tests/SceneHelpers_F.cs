using System.Collections.Generic;
using System.IO;
using UnityEngine;
using static Game.Tests.SceneHelpers_B;

namespace Game.Tests
{
	// The Ingame scene (tests/Game.Tests/Scenes/*.prefab, copied to Resources/Scenes) entered as WorldMap.PlayLevel
	// leaves it: the profile started, the level chosen, the SoundManager of Preload kept.
	static class SceneHelpers_F
	{
		public static void StartProfile(string dataFolder)
		{
			NewRun(dataFolder);
			StartFirst(typeof(GameData), typeof(MySystemInfo), typeof(StringTable), typeof(TestData), typeof(MyPlayerInfo), typeof(LevelFileList));
		}

		public static GameObject Load(string scene)
		{
			return (GameObject)Object.Instantiate(Resources.Load("Scenes/" + scene));
		}

		// A copy of Resources under <folder>/Assets/Resources, where the level editor finds it: dataPath less 10 chars.
		// Files already copied there are kept.
		public static string CopyResources(string folder)
		{
			string root = Path.Combine(folder, "Assets", "Resources");
			foreach(string file in Directory.GetFiles(Resources.defaultRoot, "*", SearchOption.AllDirectories)) {
				string copy = Path.Combine(root, Path.GetRelativePath(Resources.defaultRoot, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				if(!File.Exists(copy))
					File.Copy(file, copy);
			}
			Application.dataPath = Path.Combine(folder, "Build", "Data");
			return Resources.root = root;
		}

		// Scene changes go through the loading overlay, as the Loading scene holds it.
		public static void LoadingScene()
		{
			Application.sceneLoader = name => {
				if(name == "Loading")
					new GameObject("Loading").AddComponent<Loading>().uiImage = new GameObject("LoadingImage");
			};
		}

		// Starts the level (with its layout replaced when one is given) and runs until the board takes input.
		public static BlockManager StartLevel(string dataFolder, int level, GameModeData.ModeType mode = GameModeData.ModeType.Normal,
			string layout = null, params BoosterData.BoosterType[] boosters)
		{
			StartProfile(dataFolder);
			if(layout != null)
				File.WriteAllText(Path.Combine(CopyResources(dataFolder), "XML", "Level", new Level.Info(level).levelFileName + ".txt"), layout);
			LoadingScene();
			MonoSingleton<MyPlayerInfo>.Instance.SetLevelStart(new Level.Info(level), mode, new List<BoosterData.BoosterType>(boosters));
			Load("SoundManager");
			GameObject scene = (GameObject)Resources.Load("Scenes/Ingame");
			// The block prefabs' kinds (a blank falls but is neither swapped nor broken) and the monster slots.
			foreach(Block block in scene.GetComponentsInChildren<Block>(true)) {
				bool blank = block.tag == "Blank";
				block._Type._Swap = block._Type._Break = block._Type._BreakGrade = blank ? 0 : 1;
				block._Type._Drop = 1;
				block._Type._Type = blank ? BlockManager.BlockDestroyType.Not
					: block.tag == "Special5" ? BlockManager.BlockDestroyType.Special5 : BlockManager.BlockDestroyType.Normal;
			}
			MonsterManager monsters = scene.GetComponentInChildren<MonsterManager>();
			monsters._ItemSetup = new MonsterManager.ItemRate[3];
			monsters._MonsterSetup = new MonsterManager.Monster[3];
			for(int i = 0; i < 3; i++) {
				monsters._ItemSetup[i] = new MonsterManager.ItemRate();
				monsters._MonsterSetup[i] = new MonsterManager.Monster { _Skill = new MonsterManager.Monster_Skill(), _Drop = new MonsterManager.ItemRate() };
			}
			scene.GetComponentInChildren<MonsterInfo>()._Monster = (MonsterManager.Monster[])monsters._MonsterSetup.Clone();
			Object.Instantiate(scene);
			Engine.RunUntil(() => !BlockManager.NOT_MOVE, 10f);
			return BlockManager.obj;
		}

		// A swipe on the block at (x, y) towards (dx, dy), as NGUI sends the press and the pointer moves.
		public static void Swipe(int x, int y, int dx, int dy)
		{
			Input.mousePosition = new Vector3(300, 300, 0);
			BlockManager.obj._BlockList[x, y].SendMessage("BlockTouch");
			Input.mousePosition = new Vector3(300 + 100 * dx, 300 + 100 * dy, 0);
			Engine.Step();
		}

		// Runs until the board takes input again after a move.
		public static void Settle()
		{
			Engine.Step();
			Engine.RunUntil(() => !BlockManager.NOT_MOVE && !MonsterManager.MONSTER_ATK, 20f);
		}
	}
}
