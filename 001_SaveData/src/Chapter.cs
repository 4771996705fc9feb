/*
 * Builds one world-map chapter from a ChapterData asset and drives its level buttons. LoadFromFile
 * must run first: it spawns pooled way points, level buttons and score displays under levelParent
 * and scoreParent, and fills levels sorted by level number. Init or Refresh then gives each level
 * a state and a cleared game mode from the player's progress, and Clear returns the buttons and
 * way points to the pool. Level clicks, chapter position tweens and the open-and-move sequence
 * reach listeners through the three events. SaveToData works the other way, reading the edited
 * scene hierarchy back into a ChapterData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class Chapter : MonoBehaviour
{
    public delegate void OnLevelClicked(Chapter chapter, Level level);
	public event OnLevelClicked onLevelClicked;

	public delegate void OnTweenPositionFinished(Chapter chapter);
	public event OnTweenPositionFinished onTweenPositionFinished;

	public delegate void OnMoveToNextLevelDone();
	public event OnMoveToNextLevelDone onMoveToNextLevelDone;

	public static string xmlDir = "WorldMap/Chapters/";

	public List<Level> levels { get; private set; }
	public Level currentLevel { get; private set; }
	public int chapterNumber;
	public float openLevelMoveAnimTime = 1.0f;
	public float clearGameModeEffectAnimTime = 1.0f;

	public GameObject levelParent;
	public GameObject scoreParent;
	public string[] openLevelEffectGroupNames;
	/// <summary>
	/// Filled in Start only when openLevelEffectGroupNames is set, and stays null when no group
	/// names are set.
	/// </summary>
	List<EffectPlayer> openLevelEffects;
	List<GameObject> wayPoints = new List<GameObject>();

	public GameObject clearGameModeEffect;

	/// <summary>
	/// Orders the collected EffectPlayers by the position of their name in
	/// openLevelEffectGroupNames. A name that matches several components adds each of them, and a
	/// name that matches none adds nothing.
	/// </summary>
	void Start ()
	{
		if (openLevelEffectGroupNames != null)
		{
			openLevelEffects = new List<EffectPlayer>();
			
			EffectPlayer[] groups = gameObject.GetComponents<EffectPlayer>();
			foreach(string groupName in openLevelEffectGroupNames)
			{
				foreach(EffectPlayer group in groups)
				{
					if (group.groupName == groupName)
					{
						openLevelEffects.Add(group);
					}
				}
			}
		}
	}

	/// <summary>
	/// Levels above playableLevelNumber are Lock and levels below it are Played. The level equal to
	/// it is Playable, unless it is also moveLevelNumber, which makes it Lock until the open
	/// animation. For example, playable 5 and move 5 give levels 1 to 4 Played and level 5 Lock.
	/// Levels without a file become Invalid and get no click handler. Played non-block levels show
	/// their last cleared mode. The exceptions are moveLevelNumber, which shows none, and
	/// clearGameModeLevelNumber, which shows the mode one step lower.
	/// </summary>
	public void Init(int lastPlayedLevelNumber, int playableLevelNumber, int moveLevelNumber, int clearGameModeLevelNumber)
	{
        StringBuilder sb = new StringBuilder();

        foreach (Level level in levels)
		{
			// currentLevel is assigned even if this level later turns out Invalid; when no level
			// matches, it keeps its earlier value.
			if (level.levelInfo.levelNumber == lastPlayedLevelNumber)
				currentLevel = level;
			
			bool hasLevel = LevelFileList.Instance.HasLevel(level.levelInfo.levelNumber);
			if (hasLevel == false)
			{
				level.SetState(Level.State.Invalid);
				continue;
			}

			if (level.levelNumber > playableLevelNumber)
			{
				level.SetState(Level.State.Lock);
			}
			else if (level.levelNumber == playableLevelNumber)
			{
				if (level.levelNumber == moveLevelNumber)
				{
					level.SetState(Level.State.Lock);
				}
				else
				{
					level.SetState(Level.State.Playable);
				}
			}
			else
			{
				level.SetState(Level.State.Played);
			}
			
			// Only levels with a file are subscribed; Clear removes the handler again.
			level.onClicked += LevelClicked;

			if (level.levelNumber < playableLevelNumber && level.levelInfo.isBlockLevel == false)
			{
				if (level.levelNumber == moveLevelNumber)
				{
					level.SetLevelClearedGameModeToNone();
					continue;
				}

				GameModeData.ModeType[] gameModes = MyPlayerInfo.Instance.gamePlayInfo.GetClearedGameModes(level.levelInfo.levelNumber, level.levelInfo.subLevelNumber);
				if (gameModes == null || gameModes.Length == 0)
				{
					level.SetLevelClearedGameModeToNone();
					// Level numbers with no recorded cleared mode are gathered into one warning,
					// logged once after the loop.
					if (sb.Length == 0)
						sb.Append("invalid level play info: ");
					sb.AppendFormat("{0}, ", level.levelNumber);
					continue;
				}

				// The last element of the cleared list is taken as the level's newest mode.
				GameModeData.ModeType gameMode = gameModes[gameModes.Length - 1];
				if (level.levelNumber == clearGameModeLevelNumber)
				{
					if (gameMode == GameModeData.ModeType.Normal)
					{
						level.SetLevelClearedGameModeToNone();
					}
					else
					{
						// Enum arithmetic: this shows the mode whose underlying value is one below
						// the newest cleared mode.
						GameModeData.ModeType baseClearedGameMode = gameMode - 1;
						level.SetLevelClearedGameMode(baseClearedGameMode);
					}
				}
				else
				{
					level.SetLevelClearedGameMode(gameMode);
				}
			}			
		}

		if (sb.Length > 0)
		{
			Debug.LogWarning(sb.ToString());
		}
	}

    /// <summary>
    /// Runs the same state pass as Init, with no pending move or clear animation. The level equal
    /// to playableLevelNumber becomes current and Playable, and every played non-block level shows
    /// its last cleared mode. No click handlers are added here; those come from Init.
    /// </summary>
    public void Refresh(int playableLevelNumber)
    {
        foreach (Level level in levels)
        {
            if (level.levelInfo.levelNumber == playableLevelNumber)
                currentLevel = level;

            bool hasLevel = LevelFileList.Instance.HasLevel(level.levelInfo.levelNumber);
            if (hasLevel == false)
            {
                level.SetState(Level.State.Invalid);
                continue;
            }

            if (level.levelNumber > playableLevelNumber)
            {
                level.SetState(Level.State.Lock);
            }
            else if (level.levelNumber == playableLevelNumber)
            {
                level.SetState(Level.State.Playable);
            }
            else
            {
                level.SetState(Level.State.Played);
            }

            if (level.levelNumber < playableLevelNumber && level.levelInfo.isBlockLevel == false)
            {
                GameModeData.ModeType[] gameModes = MyPlayerInfo.Instance.gamePlayInfo.GetClearedGameModes(level.levelInfo.levelNumber, level.levelInfo.subLevelNumber);
                if (gameModes == null || gameModes.Length == 0)
                {
                    level.SetLevelClearedGameModeToNone();
                    continue;
                }

                GameModeData.ModeType gameMode = gameModes[gameModes.Length - 1];
                level.SetLevelClearedGameMode(gameMode);
            }
        }
    }

    /// <summary>
    /// levels itself is left as it is; LoadFromFile replaces it with a new list.
    /// </summary>
    public void Clear()
	{
		foreach(Level level in levels)
		{
			level.onClicked -= LevelClicked;
			level.Clear();
			PoolManager.Despawn(level.gameObject);
		}

		foreach(GameObject wayPoint in wayPoints)
		{
			PoolManager.Despawn(wayPoint);
		}
		wayPoints.Clear();
	}

	public bool HasLevel(int levelNumber)
	{
		return FindLevel(levelNumber) != null;
	}

	/// <summary>
	/// Looks for a level numbered one above the current one: with current level 7, this is true
	/// only if level 8 was loaded.
	/// </summary>
	public bool HasNextLevel()
	{
		if (currentLevel == null)
			return false;

		return FindLevel(currentLevel.levelNumber + 1) != null;
	}

	/// <summary>
	/// Linear search over the loaded levels; returns null when none has that number.
	/// </summary>
	public Level FindLevel(int levelNumber)
	{
		foreach (Level level in levels)
		{
			if (level.levelInfo.levelNumber == levelNumber)
				return level;
		}

		return null;
	}

	/// <summary>
	/// Tweens the whole chapter to a local position. The one-shot onFinished delegate calls
	/// MoveAnimFinished, which raises onTweenPositionFinished.
	/// </summary>
	public void MoveAnim(Vector3 to, UITweener.Method method, float duration)
	{
		TweenPosition t = TweenPosition.Begin(gameObject, duration, to);
		t.style = UITweener.Style.Once;
		t.method = method;
        
		EventDelegate.Add(t.onFinished, MoveAnimFinished, true);
	}

	/// <summary>
	/// Every level with a file becomes Playable whatever the progress is; cleared modes and
	/// currentLevel are untouched.
	/// </summary>
	public void UnlockAllLevels()
	{
		foreach (Level level in levels)
		{
			bool hasLevel = LevelFileList.Instance.HasLevel(level.levelInfo.levelNumber);
			if (hasLevel == false)
			{
				level.SetState(Level.State.Invalid);
				continue;
			}

			level.SetState(Level.State.Playable);
		}
	}

	public void SetEnableLevel(int levelNumber)
	{
		Level level = FindLevel(levelNumber);
		
		// Unity's object truth test, false for null or a destroyed component.
		if (level)
			level.SetState(Level.State.Playable);
	}

	/// <summary>
	/// Moves the marker under the current level at its origin; does nothing when no level is
	/// current.
	/// </summary>
	public void SetCurrentLevelMark(GameObject currentLevelMark)
	{
		if (currentLevel == null)
			return;

		currentLevelMark.SetActive(true);
		currentLevelMark.transform.parent = currentLevel.transform;
		currentLevelMark.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Runs the level's cleared-mode animation to its end, then plays the break sound and
	/// clearGameModeEffect on the level. It finishes after clearGameModeEffectAnimTime seconds of
	/// frame time, so callers can yield on it. A missing level ends it at once.
	/// </summary>
	public IEnumerator StartClearGameMode(int levelNumber, GameModeData.ModeType clearedGameMode)
	{
		Level level = FindLevel(levelNumber);
		if (level == null)
			yield break;
	
		yield return StartCoroutine(level.PlayLastGameModeCleard(clearedGameMode));

		SoundManager.obj.World_BreakGameMode();
		EffectPlayer.PlayAnim(clearGameModeEffect, level.transform, clearGameModeEffectAnimTime);
		
		// The timer yields before it adds time, so the wait lasts at least one frame even when the
		// animation time is zero.
		float timer = 0;
		while(true)
		{
			yield return null;

			timer += Time.deltaTime;

			if (timer >= clearGameModeEffectAnimTime)
				break;
		}
	}

	/// <summary>
	/// With no current level, this opens levels[0] in place without moving the marker. Otherwise it
	/// opens toLevel and then tweens the marker to it.
	/// </summary>
	public void OpenAndMoveToLevel(int toLevel, GameObject currentLevelMark)
	{
		if (currentLevel == null)
		{
			StartCoroutine(MoveToNextLevel_OpenLevel(levels[0], currentLevelMark, true));
            return;
		}

        Level nextLevel = FindLevel(toLevel);
        StartCoroutine(MoveToNextLevel_OpenLevel(nextLevel, currentLevelMark, false));
    }

    /// <summary>
    /// Plays the open effects one after another at the target level, waiting for each to stop, and
    /// then unlocks the level.
    /// </summary>
    IEnumerator MoveToNextLevel_OpenLevel(Level nextLevel, GameObject currentLevelMark, bool withoutMove)
	{
		// In the no-move case the marker is placed first, so it sits on the new level during the
		// effects.
		if (withoutMove)
		{
			currentLevel = nextLevel;
			SetCurrentLevelMark (currentLevelMark);
		}

		foreach(EffectPlayer effect in openLevelEffects)
		{
			effect.Play(nextLevel.transform);
			while(effect.isPlaying)
				yield return null;
		}

		OpenLevel(nextLevel);

		if (withoutMove)
		{
			if (onMoveToNextLevelDone != null)
				onMoveToNextLevelDone();
		}
		else
		{
			StartCoroutine(MoveToNextLevel_MoveAnim(nextLevel, currentLevelMark));
		}
    	
    }

    IEnumerator MoveToNextLevel_MoveAnim(Level nextLevel, GameObject currentLevelMark)
    {
		// The marker sat under the current level button, so its grandparent is the buttons' shared
		// parent. In that space, nextLevel.transform.localPosition is the right tween target.
		currentLevelMark.transform.parent = currentLevelMark.transform.parent.parent;

		TweenPosition tweener = TweenPosition.Begin(currentLevelMark, openLevelMoveAnimTime, nextLevel.transform.localPosition);
		// Polls until the tweener disables itself, which a one-shot tween does when it ends.
		while(tweener.enabled)
		{
			yield return null;
		}

		currentLevel = nextLevel;
		SetCurrentLevelMark (currentLevelMark);

		if (onMoveToNextLevelDone != null)
			onMoveToNextLevelDone();
    }

    void OpenLevel(Level level)
	{
		// Invalid levels stay Invalid.
		if (level.state != Level.State.Invalid)
			level.SetState(Level.State.Playable);
	}

    void LevelClicked(Level level)
	{
		if (onLevelClicked != null)
			onLevelClicked(this, level);
	}

	public void MoveAnimFinished()
	{
		if (onTweenPositionFinished != null)
			onTweenPositionFinished(this);
	}

	//==================================================
	// editor
	public string GetObjectName()
	{
		// Pads to three digits: chapter 7 gives Chapter_007.
		return string.Format("Chapter_{0:D3}", chapterNumber);
	}

	/// <summary>
	/// Walks the direct children. A child named BG supplies the background texture name, position
	/// and size. The child named like levelParent supplies one LevelData per Level component and
	/// one WayPointData per child whose name starts with WayPoint. Entries are appended to data's
	/// lists, so those lists must already exist, for example from ChapterData.Init. The method
	/// returns false at the first repeated level number and leaves data partly filled.
	/// </summary>
	public bool SaveToData(ref ChapterData data)
	{
		string chapterName = GetObjectName();
		gameObject.name = chapterName;

		List<int> levelNumbers = new List<int>();

		for (int i = 0; i < transform.childCount; i++)
		{
			Transform tr = transform.GetChild(i);
			if (tr.name == "BG")
			{
				UITexture bg = tr.GetComponent<UITexture>();
				if (bg)
				{
					data.bgName = bg.mainTexture.name;
					data.bgPos = bg.transform.localPosition;
					
					data.bgDimension.width = bg.width;
					data.bgDimension.height = bg.height;
				}
			}
			else if (tr.name == levelParent.name)
			{
				for (int j = 0; j < tr.childCount; j++)
				{
					Transform tr2 = tr.GetChild(j);
					Level level = tr2.GetComponent("Level") as Level;
					if (level)
					{
						int levelNumber = level.levelInfo.levelNumber;
						int isBlocked = (level.levelInfo.isBlockLevel)? 1 : 0;

						int index = levelNumbers.FindIndex((int ln) =>
						                                  {
							return (ln == levelNumber);
						});
						if (index >= 0)
						{
							Debug.LogWarning(string.Format("duplicated level: {0}", levelNumber));
							return false;
						}
						levelNumbers.Add(levelNumber);

						ChapterData.LevelData levelData = new ChapterData.LevelData();
						levelData.levelNum = levelNumber;
						levelData.isBlocked = (isBlocked != 0);
						// Position and scale are local to the level parent, the same space
						// LoadFromFile restores them into.
						levelData.pos = tr2.localPosition;
						levelData.scale = tr2.localScale;

						data.levelDatas.Add(levelData);
					}
					else if (tr2.name.StartsWith("WayPoint"))
					{
						UIWidget wayPoint = tr2.GetComponent<UIWidget>();

						ChapterData.WayPointData wayPointData = new ChapterData.WayPointData();

						wayPointData.pos = tr2.localPosition;
						wayPointData.scale.width = wayPoint.width;
						wayPointData.scale.height = wayPoint.height;

						data.wayPoints.Add(wayPointData);
					}
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Resets levels, then builds the chapter from the ChapterData for chapterNumber. When no data
	/// exists, it returns false with levels empty and nothing spawned.
	/// </summary>
	public bool LoadFromFile(bool isLevelEditor)
	{
		levels = new List<Level>();

		ChapterData data = ChapterFileList.Instance.FindChapter(chapterNumber);
		if (data == null)
		{
			Debug.LogWarning(string.Format("fail to get chapter: {0}", chapterNumber));
			return false;
		}

		// Lower-case prefix, unlike GetObjectName.
		gameObject.name = string.Format("chapter_{0:D3}", chapterNumber);

		// Adds a new BG widget on every call.
		UITexture bg = CreateBgTexture();
		if (bg)
		{
            Texture tex = Resources.Load(xmlDir + "BGs/" + data.bgName) as Texture;
            // A missing texture only warns; the widget then gets a null texture but keeps its
            // position and size.
            if (tex == null)
            {
                Debug.LogWarning(string.Format("fail to load bg: {0}", data.bgName));
            }

            bg.mainTexture = tex;
			bg.transform.localPosition = data.bgPos;
			bg.width = data.bgDimension.width;
			bg.height = data.bgDimension.height;
		}

		foreach(ChapterData.WayPointData wayPointData in data.wayPoints)
		{
			GameObject obj = null;
			obj = PoolManager.Spawn("WayPoint");
			// Tracked so that Clear can despawn it.
			wayPoints.Add(obj);

			obj.transform.parent = levelParent.transform;
			UtilFunctions.SetLayerToChildren(obj, levelParent.layer);

			// Scale is reset to one, and the size comes from the widget's width and height
			// instead.
			obj.transform.localScale = Vector3.one;

			obj.transform.localPosition = wayPointData.pos;
			UIWidget uiWidget = obj.GetComponent<UIWidget>();
			uiWidget.width = wayPointData.scale.width;
			uiWidget.height = wayPointData.scale.height;
		}

		foreach(ChapterData.LevelData levelData in data.levelDatas)
		{
			// HasLevel searches the list being built, so for repeated numbers in data the first
			// entry wins.
			if (HasLevel(levelData.levelNum))
			{
				Debug.LogWarning(string.Format("duplicated level: {0}", levelData.levelNum));
				continue;
			}

			GameObject obj = null;
			obj = PoolManager.Spawn("LevelButton");

			obj.transform.parent = levelParent.transform;
			UtilFunctions.SetLayerToChildren(obj, levelParent.layer);

			obj.transform.localPosition = levelData.pos;
			obj.transform.localScale = levelData.scale;
			
			Level level = obj.GetComponent("Level") as Level;
			level.SetLevelNumber(levelData.levelNum, levelData.isBlocked);
			// Every button starts Playable; Init or Refresh sets its real state later.
			level.SetState(Level.State.Playable);

			////---- score begin
			GameObject scoreObj = PoolManager.Spawn("LevelPlayedScore");

			scoreObj.transform.parent = scoreParent.transform;
			UtilFunctions.SetLayerToChildren(scoreObj, scoreParent.layer);

			scoreObj.transform.localScale = Vector3.one;
			// Adds the button's local position to the score object's current local position rather
			// than replacing it.
			scoreObj.transform.localPosition += obj.transform.localPosition;

			level.SetImageScoreList(scoreObj.GetComponent<ImageScoreList>());
			////---- score end

			levels.Add(level);
		}

		// After sorting, levels[0] is the lowest level number, which OpenAndMoveToLevel opens when
		// no level is current.
		levels.Sort(new System.Comparison<Level>((Level l1, Level l2) =>
		{
			return l1.levelInfo.levelNumber.CompareTo(l2.levelInfo.levelNumber);
		}));

		return true;
	}

	/// <summary>
	/// Names the widget BG, the name SaveToData looks for.
	/// </summary>
	public UITexture CreateBgTexture()
	{
		UITexture bg = NGUITools.AddWidget<UITexture>(gameObject);
		if (bg)
		{
			bg.name = "BG";
		}

		return bg;
	}
}
