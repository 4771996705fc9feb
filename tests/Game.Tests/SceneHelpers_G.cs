using System;
using UnityEngine;
using static Game.Tests.SceneHelpers_B;

namespace Game.Tests
{
	// What the Login, Intro and WorldMap scenes hold, as blank placeholders.
	static class SceneHelpers_G
	{
		public static T Make<T>(string name, Component parent = null) where T : Component
		{
			GameObject go = new GameObject(name);
			if(parent != null)
				go.transform.parent = parent.transform;
			return go.AddComponent<T>();
		}

		public static GameObject Child(string name, Component parent)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		// A new run with the game's singletons started (script execution order) and the sound manager.
		public static MyPlayerInfo StartGame(string dir)
		{
			NewRun(dir);
			StartFirst(typeof(GameData), typeof(MySystemInfo), typeof(StringTable), typeof(TestData), typeof(MyPlayerInfo),
				typeof(LevelFileList), typeof(ChapterFileList), typeof(GameServer), typeof(ClickBlocker));
			GameObject template;
			using(Engine.AssetScope()) {
				template = new GameObject("Sound");
				template.AddComponent<AudioSource>();
				template.AddComponent<Sound>();
			}
			GameObject sound = new GameObject("SoundManager");
			sound.SetActive(false);
			sound.AddComponent<SoundManager>()._Sound_obj = template.GetComponent<Sound>();
			sound.SetActive(true);
			BuildWindowList();
			return MonoSingleton<MyPlayerInfo>.Instance;
		}

		public static void BuildWindowList()
		{
			UIPanel panel = Make<UIPanel>("Panel", Make<UIRoot>("UI Root"));
			WindowList list = MonoSingleton<WindowList>.Instance;
			list.parentPanel = panel;
			list.backGroundCover = Child("Cover", panel);
		}

		public static Login BuildLogin()
		{
			GameObject go = new GameObject("Login");
			go.SetActive(false);
			Login login = go.AddComponent<Login>();
			login.connectBtnUi = Make<UIButton>("Connect", login);
			login.buyBtnUi = Make<UIButton>("Buy", login);
			go.SetActive(true);
			return login;
		}

		public static WorldMap BuildWorldMap()
		{
			WorldMap map = Make<WorldMap>("WorldMap");
			ChapterManager chapters = map.chapterManager = map.gameObject.AddComponent<ChapterManager>();
			map.friendClearLevel = map.gameObject.AddComponent<FriendClearLevelUi>();
			chapters.chapterParent = Child("Chapters", map).transform;
			chapters.playablePos = Child("PlayablePos", map);
			map.lowLayer = Make<ScrollChildUVs>("LowLayer", map).transform;
			map.highLayer = Make<UpdateHighLayerOnMove>("HighLayer", map).transform;
			map.tutorialParentTm = Child("TutorialParent", map).transform;
			using(Engine.AssetScope()) {
				Chapter chapter = chapters.chapterPrefab = Make<Chapter>("Chapter");
				chapter.levelParent = Child("Levels", chapter);
				chapter.scoreParent = Child("Scores", chapter);
				chapter.clearGameModeEffect = Child("ClearEffect", chapter);
				WorldMapTutorial tutorial = Make<WorldMapTutorial>("Tutorial");
				tutorial.pointer = Child("Pointer", tutorial);
				map.tutorialPrefab = tutorial.gameObject;
			}
			WorldMapOptionUi option = map.optionUi = Make<WorldMapOptionUi>("Option", map);
			option.mainButton = Child("MainButton", option);
			option.bg = Make<TweenScale>("BG", option).gameObject;
			option.functionsPanel = Child("Functions", option);
			option.bgmSprite = Make<UISprite>("Music", Make<UIButton>("MusicButton", option));
			option.sfxSprite = Make<UISprite>("Sfx", Make<UIButton>("SfxButton", option));
			option.helpCover = Child("HelpCover", option);
			Make<WorldMapTest>("WorldMapTest", map).testPanel = Child("TestPanel", map);
			Make<WorldMapDrag>("Drag", map);
			return map;
		}
	}
}
