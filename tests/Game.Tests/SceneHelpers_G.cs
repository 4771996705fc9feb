/*
 * Builds placeholder scene objects so tests can drive the game's Login, Loading and WorldMap code
 * without scene files. StartGame begins a run and installs a scene loader that creates a Loading
 * or WorldMap object tree when the game requests that scene. Requested waits for such a request,
 * and Window, Toast and Text read back what the game showed. Make and Child are the building
 * blocks: each creates a named GameObject, parented when a parent is given. The builders then
 * assign the created components to the fields the game's components read.
 */
using UnityEngine;
using static Game.Tests.SceneHelpers_B;

namespace Game.Tests
{
	// What the Login, Loading and WorldMap scenes hold, as blank placeholders.
	static class SceneHelpers_G
	{
		/// <summary>
		/// The window list singleton; Window searches for shown windows beneath its parentPanel.
		/// </summary>
		public static WindowList List
		{
			get { return MonoSingleton<WindowList>.Instance; }
		}

		/// <summary>
		/// The new component's gameObject carries the given name; with a null parent it sits at the
		/// scene root.
		/// </summary>
		public static T Make<T>(string name, Component parent = null) where T : Component
		{
			return Child(name, parent).AddComponent<T>();
		}

		public static GameObject Child(string name, Component parent)
		{
			GameObject go = new GameObject(name);
			// Parenting through the component's transform lets callers pass any component, such as
			// a Loading or a Chapter, as the parent.
			if(parent != null)
				go.transform.parent = parent.transform;
			return go;
		}

		// A new run: the game's singletons started in Unity's script execution order, the sound manager, the window
		// list, the toast; a requested Loading or WorldMap scene gets its objects.
		public static MyPlayerInfo StartGame(string dir)
		{
			// Engine.StartPending comes last, after every field set here (sound manager, window
			// list, toast label, scene loader) is in place.
			NewRun(dir);
			SceneHelpers_C.StartData();
			StartFirst(typeof(ChapterFileList), typeof(ClickBlocker));
			Program.AddSoundManager();
			SceneHelpers_C.AddWindowList();
			MonoSingleton<InformMessage>.Instance.messageUi = Make<UILabel>("Message", MonoSingleton<InformMessage>.Instance);
			// Runs on each scene request: Loading gets its uiImage child, WorldMap gets the whole
			// BuildWorldMap tree, and any other name creates nothing.
			Application.sceneLoader = name => {
				if(name == "Loading") {
					Loading loading = Make<Loading>("Loading");
					loading.uiImage = Child("LoadingImage", loading);
				}
				if(name == "WorldMap")
					BuildWorldMap();
			};
			Engine.StartPending();
			return MonoSingleton<MyPlayerInfo>.Instance;
		}

		public static bool Requested(string scene)
		{
			// Returns false if the name is not among the loaded levels within the 10 seconds
			// Engine.RunUntil allows.
			return Engine.RunUntil(() => Application.loadedLevels.Contains(scene), 10f);
		}

		public static T Window<T>() where T : WindowUi
		{
			// The first T found under the panel, or null when no such window is present.
			return List.parentPanel.GetComponentInChildren<T>();
		}

		public static string Toast()
		{
			return MonoSingleton<InformMessage>.Instance.messageUi.text;
		}

		public static string Text(string id)
		{
			return MonoSingleton<StringTable>.Instance.Get(id);
		}

		// A level played in an earlier scene, as the Ingame scene leaves it.
		public static void Played(MyPlayerInfo player, int level, bool won, int score)
		{
			// The start and end use fixed play figures, so only the level, the win and the score
			// vary between calls.
			player.SetLevelStart(new Level.Info(level), GameModeData.ModeType.Normal, null);
			UserData.LevelPlayedData data = new UserData.LevelPlayedData(level, 0, 0);
			data.SetPlayInfo(score, 2, 0, 30, 4);
			player.SetLevelEnd(won, data);
		}

		public static Level Level(int number)
		{
			return Singleton<WorldMap>.Instance.chapterManager.currentChapter.FindLevel(number);
		}

		public static Login BuildLogin()
		{
			GameObject go = new GameObject("Login");
			// The object is inactive while its fields are set, so Login's own startup code runs on
			// reactivation with connectBtnUi and buyBtnUi already assigned.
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
			// The chapter and tutorial made inside Engine.AssetScope are kept as the chapterPrefab
			// and tutorialPrefab templates.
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
			// Each sprite is a child of its own button, which is itself a child of the option
			// panel.
			option.bgmSprite = Make<UISprite>("Music", Make<UIButton>("MusicButton", option));
			option.sfxSprite = Make<UISprite>("Sfx", Make<UIButton>("SfxButton", option));
			option.helpCover = Child("HelpCover", option);
			Make<WorldMapTest>("WorldMapTest", map).testPanel = Child("TestPanel", map);
			Make<WorldMapDrag>("Drag", map);
			return map;
		}
	}
}
