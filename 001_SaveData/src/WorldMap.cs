/*
 * Drives the world map scene. After the loading screen it sets up the chapter view from saved
 * progress, shows the result window of the level just played, and then either animates the unlock
 * of the next level or opens that level's windows. Progress and windows go through the
 * MyPlayerInfo and WindowList singletons, while the lockChapterMovement flag and the ClickBlocker
 * stop chapter paging and clicks during clear and move animations. Init subscribes to chapter,
 * language and game server events, and Clear removes the language and server handlers, so both the
 * Login and Ingame exits call Clear before loading. Escape switches between hiding open windows
 * and showing the quit window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMap : Singleton<WorldMap> 
{
	public ChapterManager chapterManager;
	public Transform lowLayer;
	public Transform highLayer;
	public Transform tutorialParentTm;
	public GameObject tutorialPrefab;

	public WorldMapOptionUi optionUi;
	public FriendClearLevelUi friendClearLevel;

	public delegate void OnGameStart();
	public event OnGameStart onGameStart;

	/// <summary>
	/// Both are cached in Start from the two layers; ChapterMoved drives them during chapter moves.
	/// </summary>
	private ScrollChildUVs scrollChildUVs;
	private UpdateHighLayerOnMove highLayerTween;

	void Awake()
	{
		Debug.Log("WorldMap Page.");
	}

	/// <summary>
	/// Start runs as a coroutine: it hooks LoadingEnd to the loading screen and waits one frame
	/// before Init, so Init runs after the other Start calls of that frame.
	/// </summary>
	IEnumerator Start()
	{
		if(this.chapterManager == null)
			this.chapterManager = this.GetComponent<ChapterManager>();

		scrollChildUVs = lowLayer.GetComponent<ScrollChildUVs>();
		highLayerTween = highLayer.GetComponent<UpdateHighLayerOnMove>();

		Loading loaing = Loading.FindObject();
		if(loaing != null)
			loaing.onDisappearEnd += LoadingEnd;

		yield return null;

		this.Init();
	}

	void Update()
	{
		// block main key controll when selecting ui field
		if(UIInput.selection != null)
			return;

		// Escape is ignored while a window is animating. Otherwise it hides open windows when any
		// are showing or when the quit window is on top, and it opens the quit window when nothing
		// is showing.
		if(Input.GetKeyDown(KeyCode.Escape) == true)
		{
			// check animating
			if(MonoSingleton<WindowList>.Instance.isAnimating == true)
				return;

			// check focused;
			bool quitFocused = MonoSingleton<WindowList>.Instance.IsLastShowing("Quit");

			if(quitFocused == false)
			{
				// check current is showing
				if(MonoSingleton<WindowList>.Instance.isShowing == true)
				{
					// hide all
					MonoSingleton<WindowList>.Instance.HideShowingWindows(true);
				}
				else
				{
					// show quit
					MonoSingleton<WindowList>.Instance.Show("Quit", true);
				}
			}
			else
			{
				// hide
				MonoSingleton<WindowList>.Instance.HideShowingWindows(true);
			}
		}
	}

	/// <summary>
	/// Works out which level to focus and what to unlock from the last played level. With
	/// clearedLevel 7, prevClearedLevel 6 and a successful single-sublevel level 7, the focus is 7,
	/// enableLevel is 8 and newClearLevel is 7. With no last played level, the focus is
	/// clearedLevel + 1 and both unlock values stay 0.
	/// </summary>
	public void Init()
	{
		this.lockChapterMovement = false;

		// find clear level
		int enableLevel = 0;
		int newClearLevel = 0;
		int currentClearLevel = MonoSingleton<MyPlayerInfo>.Instance.clearedLevel + 1;
		Level.Info lastPlayedLevel = MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel;
		if(lastPlayedLevel != null)
		{
			currentClearLevel = lastPlayedLevel.levelNumber;

			// if last level is success, level is cleared ..
			if(MonoSingleton<MyPlayerInfo>.Instance.isSuccessOfLastPlayedLevel == true)
			{
				// if last level played level is new clear level
				if(lastPlayedLevel.levelNumber > MonoSingleton<MyPlayerInfo>.Instance.prevClearedLevel)
				{
					int lastLevelSubLevelCount = MonoSingleton<LevelFileList>.Instance.GetSubLevelCount(lastPlayedLevel.levelNumber);
					// if single level or lastSubLevel, open next level
					if(lastLevelSubLevelCount == 1 || lastPlayedLevel.subLevelNumber == lastLevelSubLevelCount)
					{
						enableLevel = lastPlayedLevel.levelNumber + 1;
						newClearLevel = lastPlayedLevel.levelNumber;
					}
				}
				else if(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedNewGameMode == true)
				{
					// apply new level
					newClearLevel = lastPlayedLevel.levelNumber;
				}
			}

			// collect play event
			GlobalPlayEvent.LevelCleared(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel, 
			                             MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevelGameMode,
			                             MonoSingleton<MyPlayerInfo>.Instance.lastPlayedNewGameMode,
			                             MonoSingleton<MyPlayerInfo>.Instance.isSuccessOfLastPlayedLevel,
			                             MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.totalPuzzleMatched,
			                             MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.totalMonsterKilled);
		}
		else
		{
			// The daily reward is handled only when no level was just played. Because && stops
			// early, a disabled server means even a pending reward is not shown. A pending reward
			// opens after two seconds, and the server is asked only when none is pending and a
			// refresh is due; the reply then runs the same check again.
			if(MonoSingleton<GameServer>.Instance.isEnable == true && ShowDailyRewardWindowIfCanShow() == false && MonoSingleton<MyPlayerInfo>.Instance.NeedToRefreshDailReward() == true)
				MonoSingleton<GameServer>.Instance.CheckDailyReward(OnRecvCheckDailyReward);
		}
		
		// The second argument is always clearedLevel + 1, and zeros reach the chapters when no new
		// clear was found above.
		this.chapterManager.Init(currentClearLevel, MonoSingleton<MyPlayerInfo>.Instance.clearedLevel + 1, enableLevel, newClearLevel);
		this.chapterManager.onLevelClicked += this.LevelClicked;
		this.chapterManager.onChapterMove += this.ChapterMoved;
		this.friendClearLevel.RefreshUi();

		MonoSingleton<MySystemInfo>.Instance.onLanguageChanged += OnLanguageChanged;

		// listen game server process
		GlobalPlayEvent.onGameServerProcess += OnGameServerProcess;

		// collect
		GlobalPlayEvent.EnterWorld();
	}

	/// <summary>
	/// Removes the language and game server handlers, which other objects hold, and clears the
	/// chapters.
	/// </summary>
	public void Clear()
	{
		MonoSingleton<MySystemInfo>.Instance.onLanguageChanged -= OnLanguageChanged;

		// remove
		GlobalPlayEvent.onGameServerProcess -= OnGameServerProcess;

		this.chapterManager.Clear();
	}

	/// <summary>
	/// Sums Time.deltaTime, so the wait follows the game time scale, and then opens the daily
	/// reward window on the accumulated day.
	/// </summary>
	IEnumerator StartShowDailyReward(float time)
	{
		float timer = 0f;
		while(true)
		{
			yield return null;

			timer += Time.deltaTime;
			if(timer >= time)
				break;
		}

		WindowUi_DailyReward dailyRewardWnd = MonoSingleton<WindowList>.Instance.Show("DailyRewardWindow") as WindowUi_DailyReward;
		if(dailyRewardWnd != null)
		{
			// select
			dailyRewardWnd.SelectDay(MonoSingleton<MyPlayerInfo>.Instance.dailyRewardAccumulate);
		}
	}

	public void MoveToPrevPage()
	{
		StartCoroutine(this.MovetoPrevPageOnNextTick());
	}
	
	/// <summary>
	/// Deferred one frame, so a caller such as the language change event finishes before its
	/// handler is removed and the Login scene loads.
	/// </summary>
	IEnumerator MovetoPrevPageOnNextTick()
	{
		yield return null;

		this.Clear();
		MonoSingleton<MyPlayerInfo>.Instance.ResetPlayInfo();
		Loading.Load("Login", false);
	}

	/// <summary>
	/// Set by the clear animation, the move to the next level and the tutorial, and cleared when
	/// they finish; MoveChapter ignores input while it is true.
	/// </summary>
	public bool lockChapterMovement { get; private set; }

	public void MoveChapter(bool toNext)
	{
		// block chapter moment by level window opening and clearing animation
		if(this.lockChapterMovement == true)
			return;

		if(MonoSingleton<ClickBlocker>.Instance.IsActive() == true)
			return;

		if(toNext == true)
			this.chapterManager.MoveToNextChapter();
		else
			this.chapterManager.MoveToPrevChapter();
	}

	/// <summary>
	/// isBlockLevel marks levels with more than one sublevel. Such a level opens the unlock window
	/// for the next sublevel and marks the unlock complete when the cleared part was the last
	/// sublevel of a newly cleared level: with level 5 of 3 sublevels and prevClearedLevel 4,
	/// clearing sublevel 3 completes it. Other levels play the clear animation and move on.
	/// </summary>
	public void SetCurrentLevelSucceed(Level.Info prevLevelInfo, bool showNextLevelInfo)
	{
		// check block level unlock
		if(prevLevelInfo.isBlockLevel == true)
		{
			// show unlock effect
			WindowUi windowUi = MonoSingleton<WindowList>.Instance.Show("UnlockLevelWindow");
			if(windowUi != null)
			{
				WindowUi_UnlockLevel unlockLevelUi = windowUi as WindowUi_UnlockLevel;
				unlockLevelUi.SetLevel( new Level.Info(prevLevelInfo.levelNumber, prevLevelInfo.subLevelNumber + 1, true));

				int lastLevelSubLevelCount = MonoSingleton<LevelFileList>.Instance.GetSubLevelCount(prevLevelInfo.levelNumber);
				if(prevLevelInfo.subLevelNumber == lastLevelSubLevelCount && prevLevelInfo.levelNumber > MonoSingleton<MyPlayerInfo>.Instance.prevClearedLevel)
					unlockLevelUi.SetUnlockCompleted();
			}
		}
		else
		{
			// hide current showing windows except base window
			if(MonoSingleton<WindowList>.Instance.HasWindowsToShow() == false)
				MonoSingleton<WindowList>.Instance.HideShowingWindows();

			StartCoroutine(StartShowGameModeClear(prevLevelInfo, showNextLevelInfo));
		}
	}

	/// <summary>
	/// Plays the same clear animation, then reopens the level window with the chosen game mode
	/// instead of moving to the next level.
	/// </summary>
	public void SetCurrentLevelSucceedAndReplay(Level.Info prevLevelInfo, GameModeData.ModeType userSelectGameMode)
	{
		// hide current showing windows except base window
		MonoSingleton<WindowList>.Instance.HideShowingWindows();

		StartCoroutine(this.StartShowGameModeClear(prevLevelInfo, userSelectGameMode));
	}

	/// <summary>
	/// Holds the lock and the click blocker while the chapter plays the game mode clear, which runs
	/// only when the last play was in a new game mode; StartMoveToNextLevel then takes over the
	/// lock.
	/// </summary>
	IEnumerator StartShowGameModeClear(Level.Info prevLevelInfo, bool showNextLevelInfo)
	{
		this.lockChapterMovement = true;

		MonoSingleton<ClickBlocker>.Instance.SetActive(true);

		if(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedNewGameMode == true)
			yield return StartCoroutine(this.chapterManager.currentChapter.StartClearGameMode(prevLevelInfo.levelNumber, MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevelGameMode));

		MonoSingleton<ClickBlocker>.Instance.SetActive(false);

		// start to move next level
		StartCoroutine(this.StartMoveToNextLevel(prevLevelInfo, showNextLevelInfo));
	}

	IEnumerator StartShowGameModeClear(Level.Info prevLevelInfo, GameModeData.ModeType userSelectGameMode)
	{
		MonoSingleton<ClickBlocker>.Instance.SetActive(true);

		if(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedNewGameMode == true)
			yield return StartCoroutine(this.chapterManager.currentChapter.StartClearGameMode(prevLevelInfo.levelNumber, MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevelGameMode));

		MonoSingleton<ClickBlocker>.Instance.SetActive(false);

		// When the clear count has risen, for example from 6 to 7, level 8 is enabled on the
		// current chapter before the window opens.
		if(MonoSingleton<MyPlayerInfo>.Instance.clearedLevel > MonoSingleton<MyPlayerInfo>.Instance.prevClearedLevel)
			this.chapterManager.currentChapter.SetEnableLevel(MonoSingleton<MyPlayerInfo>.Instance.clearedLevel + 1);

		// open level window
		WindowUi[] windows = this.ShowLevelWindow(prevLevelInfo, false);

		// select game mode
		foreach(WindowUi w in windows)
		{
			WindowUi_LevelInfo levelWindow = w as WindowUi_LevelInfo;
			if(levelWindow != null)
			{
				levelWindow.SelectGameMode(userSelectGameMode, false);
				break;
			}
		}
	}

	public void MoveToNextLevel(Level.Info prevLevelInfo)
	{
		// hide current showing windows except base window
		MonoSingleton<WindowList>.Instance.HideShowingWindows();

		StartCoroutine(this.StartMoveToNextLevel(prevLevelInfo, true));
	}

	/// <summary>
	/// Levels with more than one sublevel start at sublevel 1 as a block level, which sends the
	/// click to the unlock window instead of the level window.
	/// </summary>
	void CheckNewLevelClick(int levelNumber)
	{
		Level.Info newLevelInfo = new Level.Info(levelNumber);
		int subLevelCount = MonoSingleton<LevelFileList>.Instance.GetSubLevelCount(levelNumber);
		if(subLevelCount > 1)
		{
			newLevelInfo.subLevelNumber = 1;
			newLevelInfo.isBlockLevel = true;
		}
		this.CheckLevelClick(newLevelInfo);
	}

	/// <summary>
	/// A missing level file opens NoMoreLevels. Block levels open the unlock window unless a game
	/// mode is being retried, in which case the level window opens directly.
	/// </summary>
	public void CheckLevelClick(Level.Info levelInfo, bool retryGameMode = false)
	{
		// check loaded level file
		if(MonoSingleton<LevelFileList>.Instance.HasLevel(levelInfo.levelNumber) == false)
		{
			Debug.Log("no more level to play..");
			MonoSingleton<WindowList>.Instance.Show(new string[]{"NoMoreLevels"});
			return;
		}

		if(levelInfo.isBlockLevel == true && retryGameMode == false)
		{
			WindowUi windowUi = MonoSingleton<WindowList>.Instance.Show("UnlockLevelWindow");
			if(windowUi != null)
			{
				WindowUi_UnlockLevel unlockLevelUi = windowUi as WindowUi_UnlockLevel;
				unlockLevelUi.SetLevel(levelInfo);
			}
		}
		else
		{
			this.ShowLevelWindow(levelInfo, retryGameMode);
		}
	}

	/// <summary>
	/// Opens the level info and high score windows together and returns them in that order. It
	/// returns null if the level is missing or nothing opened. When only one window comes back, the
	/// info window is given null for the high score window.
	/// </summary>
	public WindowUi[] ShowLevelWindow(Level.Info levelInfo, bool retryGameMode = false)
	{
		Debug.Log(string.Format("ShowLevelWindow: {0}", levelInfo.levelFileName));

		// check loaded level file
		if(MonoSingleton<LevelFileList>.Instance.HasLevel(levelInfo.levelNumber) == false)
		{
			Debug.Log("no more level to play..");
			MonoSingleton<WindowList>.Instance.Show(new string[]{"NoMoreLevels"});
			return null;
		}

		// open ui
		List<string> windowNameList = new List<string>();
		windowNameList.Add("LevelInfoWindow");
		windowNameList.Add("HighScoreWindow");

		WindowUi[] windows = MonoSingleton<WindowList>.Instance.Show(windowNameList.ToArray());
		if(windows == null || windows.Length < 1)
		{
			Debug.LogWarning("fail to show level window...");
			return null;
		}

		// hide score ui as default
		WindowUi_HighScore windowHighScoreUi = null;
		if(windows.Length > 1)
		{
			windowHighScoreUi = windows[1] as WindowUi_HighScore;
			if(windowHighScoreUi != null)
				windowHighScoreUi.SetLevel(levelInfo);
		}

		// set level contents
		WindowUi_LevelInfo windowLevelInfoUi = windows[0] as WindowUi_LevelInfo;
		windowLevelInfoUi.SetLevel(levelInfo, windowHighScoreUi, retryGameMode);

		return windows;
	}
	
	/// <summary>
	/// Needs at least one heart; otherwise it shows the no-lives window and nothing else happens.
	/// Virtual money is applied and onGameStart fires before the windows hide and the level loads.
	/// </summary>
	public void PlayLevel(Level.Info levelInfo, GameModeData.ModeType gameModeType, List<BoosterData.BoosterType> boosters)
	{
		Debug.Log(string.Format("play level: {0}, mode: {1}", levelInfo.levelFileName, gameModeType.ToString()));

		// check heart count
		if(MonoSingleton<MyPlayerInfo>.Instance.heartCount <= 0)
		{
			// no more heart, show no more hearts window
			Debug.Log("no hearts...");
			MonoSingleton<WindowList>.Instance.Show("NoMoreLivesWindow", false);
			return;
		}

		MonoSingleton<MyPlayerInfo>.Instance.ApplyVirtualMoney();

		if(onGameStart != null)
			onGameStart();

		// hide showing windows
		MonoSingleton<WindowList>.Instance.HideShowingWindows();

		StartCoroutine(StartToLoadLevel(levelInfo, gameModeType, boosters));
	}

	/// <summary>
	/// Waits 0.2 s of Time.time, then stores the level setup, removes this scene's handlers and
	/// loads Ingame.
	/// </summary>
	IEnumerator StartToLoadLevel(Level.Info levelInfo, GameModeData.ModeType gameModeType, List<BoosterData.BoosterType> boosters)
	{
		// wait for 0.2 sec
		float requestedTime = Time.time;
		
		while(Time.time - requestedTime < 0.2f)
		{
			yield return null;
		}
		
		// set play level info
		MonoSingleton<MyPlayerInfo>.Instance.SetLevelStart(levelInfo, gameModeType, boosters);
		
		this.Clear();
		
		Loading.Load("Ingame");
	}

	/// <summary>
	/// After 0.2 s it either just opens the next level, when that level was cleared before or
	/// nothing new was cleared, or asks the chapter to unlock and move to it. With prevLevel 7,
	/// clearedLevel 7 and prevClearedLevel 6, level 8 is above 7 and 7 differs from 6, so the
	/// chapter opens level 8.
	/// </summary>
	IEnumerator StartMoveToNextLevel(Level.Info prevLevelInfo, bool showNextLevelInfo)
	{
		this.lockChapterMovement = true;

		MonoSingleton<ClickBlocker>.Instance.SetActive(true);

		// delay 0.2 sec
		float requestedTime = Time.time;
		
		while(Time.time - requestedTime < 0.2f)
		{
			yield return null;
		}

		int nextLevel = prevLevelInfo.levelNumber + 1;

		// check next level is already cleared or no new level is cleared
		if(nextLevel <= MonoSingleton<MyPlayerInfo>.Instance.clearedLevel || 
		   MonoSingleton<MyPlayerInfo>.Instance.clearedLevel == MonoSingleton<MyPlayerInfo>.Instance.prevClearedLevel)
		{
			if(showNextLevelInfo)
				this.CheckNewLevelClick(nextLevel);

			this.lockChapterMovement = false;
			MonoSingleton<ClickBlocker>.Instance.SetActive(false);
			yield break;
		}
			
		// When the move starts, a one-shot handler on onMoveToNextLevelDone releases the lock and
		// the blocker. The tutorial level is the exception: there the tutorial holds the lock
		// itself. When the move does not start, both are released and the level is clicked as
		// usual.
		if(this.chapterManager.OpenAndMoveToLevel(nextLevel))
		{
			// if tutorial level, play world map tutorial
			if(nextLevel == MonoSingleton<GameData>.Instance.gameSetting.worldMap_ShowTutorialLevl)
			{
				// reward tutorial gold
				MonoSingleton<MyPlayerInfo>.Instance.AddGold(MonoSingleton<GameData>.Instance.gameSetting.worldMap_TutorialGold);

				this.PlayWorldMapTutorial();
				
				MonoSingleton<ClickBlocker>.Instance.SetActive(false);
			}
			else
			{
				if(showNextLevelInfo)
					this.chapterManager.onMoveToNextLevelDone += OnMoveToNextLevelDoneAndShowLevelInfo;
				else
					this.chapterManager.onMoveToNextLevelDone += OnMoveToNextLevelDone;
			}
		}
		else
		{
			this.lockChapterMovement = false;
			MonoSingleton<ClickBlocker>.Instance.SetActive(false);

			// if move done fail, check level click
			this.CheckLevelClick(new Level.Info(nextLevel));
		}
	}

	/// <summary>
	/// Each done handler removes itself on its first call, so one move releases the lock once.
	/// </summary>
	void OnMoveToNextLevelDone(int levelNumber)
	{
		this.chapterManager.onMoveToNextLevelDone -= OnMoveToNextLevelDone;

		this.lockChapterMovement = false;
		MonoSingleton<ClickBlocker>.Instance.SetActive(false);
	}

	void OnMoveToNextLevelDoneAndShowLevelInfo(int levelNumber)
	{
		this.chapterManager.onMoveToNextLevelDone -= OnMoveToNextLevelDoneAndShowLevelInfo;

		this.lockChapterMovement = false;
		MonoSingleton<ClickBlocker>.Instance.SetActive(false);

		// call level click
		this.CheckNewLevelClick(levelNumber);
	}

	/// <summary>
	/// Spawns the tutorial prefab under tutorialParentTm on that object's layer and keeps chapter
	/// movement locked until the tutorial's callback. If the level or the component is not found,
	/// the lock is released at once.
	/// </summary>
	void PlayWorldMapTutorial()
	{
		Level tutorialLevel = this.chapterManager.currentChapter.FindLevel(MonoSingleton<GameData>.Instance.gameSetting.worldMap_ShowTutorialLevl);

		if(tutorialLevel == null)
		{
			Debug.LogWarning(string.Format("fail to find tutorial level: {0}", MonoSingleton<GameData>.Instance.gameSetting.worldMap_ShowTutorialLevl));
			this.lockChapterMovement = false;
			return;
		}

		GameObject newTutorialObj = NGUITools.AddChild(this.tutorialParentTm.gameObject, this.tutorialPrefab);
		UtilFunctions.SetLayerToChildren(newTutorialObj, this.tutorialParentTm.gameObject.layer);

		WorldMapTutorial tutorial = newTutorialObj.GetComponent<WorldMapTutorial>();
		if(tutorial)
		{
			this.lockChapterMovement = true;
			tutorial.Play(tutorialLevel, delegate() 
			             {
				this.lockChapterMovement = false;
			});
		}
		else
		{
			Debug.LogWarning("fail to create world map tutorial.");
			this.lockChapterMovement = false;
		}
	}
	
	void OnLanguageChanged(MySystemInfo.LanguageType languageType)
	{
		this.MoveToPrevPage();
	}

	/// <summary>
	/// Only a finished, successful server sync refreshes the chapters and friend levels, using
	/// clearedLevel + 1 as the new open level.
	/// </summary>
	void OnGameServerProcess(bool start, bool success)
	{
		if(start == false && success == true)
		{
			// finish process
			Debug.Log("WorldMap> game server data refreshed. refrech chapters.");

			// refresh all chapters
			int newClearLevel = MonoSingleton<MyPlayerInfo>.Instance.clearedLevel + 1;
			this.chapterManager.Refresh(newClearLevel);
		
			// refresh friends' clear level
			this.friendClearLevel.RefreshUi();
		}
	}

	/// <summary>
	/// Returns true after scheduling the window two seconds out, for a reward that was not received
	/// and has an accumulated count above zero.
	/// </summary>
	bool ShowDailyRewardWindowIfCanShow()
	{
		if(MonoSingleton<MyPlayerInfo>.Instance.dailyRewardReceived == false && 
		   MonoSingleton<MyPlayerInfo>.Instance.dailyRewardAccumulate > 0)
		{
			StartCoroutine(this.StartShowDailyReward(2.0f));
			return true;
		}

		return false;
	}

	void OnRecvCheckDailyReward(bool recvResponse, bool success, object data)
	{
		if(success == true)
		{
			this.ShowDailyRewardWindowIfCanShow();
		}
	}

	/// <summary>
	/// Shows the result of the level just played once loading fades. A win plays the win sound,
	/// opens LevelSuccessWindow and grants one heart; a loss opens LevelFailedWindow. RecordWindow
	/// is added when the Record booster was set, and the level BGM starts unless the player won. If
	/// the windows fail to open it returns early, which skips the BGM too.
	/// </summary>
	void LoadingEnd()
	{
		bool playBgm = true;

		// if last level success, show level clear
		if(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel != null)
		{
			WindowUi[] windows = null;
			List<string> lastPlayedResultWindowNameList = new List<string>();

			if(MonoSingleton<MyPlayerInfo>.Instance.isSuccessOfLastPlayedLevel == true)
			{
				// success
				SoundManager.obj.World_LevelWin();

				playBgm = false;
				lastPlayedResultWindowNameList.Add("LevelSuccessWindow");
				if(MonoSingleton<MyPlayerInfo>.Instance.HasBoosterSet(BoosterData.BoosterType.Record) == true)
					lastPlayedResultWindowNameList.Add("RecordWindow");

				windows = MonoSingleton<WindowList>.Instance.Show(lastPlayedResultWindowNameList.ToArray());
				if(windows == null || windows.Length == 0)
				{
					Debug.LogWarning("fail to show play result window...");
					return;
				}
				
				WindowUi_LevelSuccess windowLevelSuccess = windows[0] as WindowUi_LevelSuccess;
				windowLevelSuccess.SetLevel(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel);
				MonoSingleton<MyPlayerInfo>.Instance.AddHeart(1, true, "LevelSuccess");
			}
			else
			{
				// failed
				lastPlayedResultWindowNameList.Add("LevelFailedWindow");
				if(MonoSingleton<MyPlayerInfo>.Instance.HasBoosterSet(BoosterData.BoosterType.Record) == true)
					lastPlayedResultWindowNameList.Add("RecordWindow");

				windows = MonoSingleton<WindowList>.Instance.Show(lastPlayedResultWindowNameList.ToArray());
				if(windows == null || windows.Length == 0)
				{
					Debug.LogWarning("fail to show play result window...");
					return;
				}
				
				WindowUi_LevelFailed windowLevelFailed = windows[0] as WindowUi_LevelFailed;
				windowLevelFailed.SetLevel(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevel);
			}
		}

		if(playBgm == true)
			SoundManager.obj.BgmPlay("bgm_level_flight");
	}

	void LevelClicked(Chapter chapter, Level level)
	{
		SoundManager.obj.World_LevelSelected();
		
		this.CheckLevelClick(level.levelInfo);
	}

	/// <summary>
	/// Called when a chapter move starts (moveDone false) and when it ends. At the start it passes
	/// the low layer a UV step of half a screen width per moveAnimTime second, negated for leftward
	/// moves: an 800-pixel screen with moveAnimTime 0.5 gives 1 / 0.5 * 400 = 800. At the end it
	/// resets the UVs and binds the high layer to the new current chapter.
	/// </summary>
	void ChapterMoved(bool moveDone, bool isMoveToLeft)
	{
		if(moveDone == true)
		{
			// restore uvs
			scrollChildUVs.ResetUVs();

			// restore high lay
			highLayerTween.SetEndObj(chapterManager.currentChapter.transform);

			// refesh profile pics
			friendClearLevel.RefreshUi();
		}
		else
		{
			// set uv as dir
			float factorX = 1f / chapterManager.moveAnimTime * ((float)Screen.width / 2);
			if(isMoveToLeft == true)
				factorX = -factorX;

			scrollChildUVs.AddUVs(new Vector2(factorX, 0) );

			// apply high obj
			highLayerTween.SetStartObj(chapterManager.currentChapter.transform);
		}
	}

}
