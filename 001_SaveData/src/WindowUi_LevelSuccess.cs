/*
 * Drives the level-clear window. SetLevel fills in the level label, the score from the last played
 * data, the game mode buttons and the monster list. On show, if the last play unlocked a new mode
 * and that mode was not Hardcore, an unlock effect is spawned over the next mode's button. When
 * that effect's animation ends, the mode is enabled. The window reports success to WorldMap
 * exactly once: from OnNextClicked, or from OnWindowPrevHide when it closes any other way. The
 * nextLevelClicked and processedWorldmapSuccess flags keep those two paths from both reporting.
 */
using System;
using UnityEngine;

public class WindowUi_LevelSuccess : WindowUi
{
    public string levelPrefix;
    public string scorePrefix;

    public UILabel levelNumberUi;
    public MonsterInfoList monsterInfos;
    public UILabel scoreUi;
    public UIButton nextButtonUi;
    public UIButton snsLikeUi;
    public UIButton snsShareUi;
    public GameObject snsScreenBlock;
    public GameModeSelectUi gameModeUi;

    public GameObject unblockGameModeEffect;

    private Level.Info levelInfo;
    private LevelInfo levelXmlInfo;
    private int playedScore;
    private bool nextLevelClicked;
    private bool processedWorldmapSuccess;
    private GameModeData.ModeType userSelectGameMode;

    public void SetLevel(Level.Info lv)
    {
        levelInfo = lv;
        levelXmlInfo = LevelFileList.Instance.GetLevelInfo(lv.levelFileName);

        UserData.LevelPlayedData playedData = MyPlayerInfo.Instance.lastPlayedInfo;

        if (lv.isBlockLevel)
        {
            // Block levels show main and sub number, e.g. level 3, sub 2 gives "<prefix> 3-2";
            // other levels give "<prefix> 3".
            levelNumberUi.text = string.Format("{0} {1}-{2}",
                        StringTable.Instance.Get(levelPrefix), lv.levelNumber, lv.subLevelNumber);
        }
        else
        {
            levelNumberUi.text = string.Format("{0} {1}",
                        StringTable.Instance.Get(levelPrefix), lv.levelNumber);
        }

        // Score stays 0 when there is no last played data, so the label then shows the prefix and
        // 0.
        playedScore = 0;
        if (playedData != null)
        {
            playedScore = playedData.score;
        }

        scoreUi.text = string.Format("{0} {1}", StringTable.Instance.Get(scorePrefix),
                                                UtilFunctions.CommaNumber(playedScore));

        // The highest mode the player may play on this level decides which mode buttons gameModeUi
        // offers.
        GameModeData.ModeType playMode = MyPlayerInfo.Instance.gamePlayInfo.GetMaxPlayableGameMode(
            lv.levelNumber, lv.subLevelNumber);

        gameModeUi.SetGameMode(playMode);
        SelectGameMode(userSelectGameMode, false);

        // The monster list ends up refreshed for the mode of the last played level, without card
        // animation.
        GameModeData.GameModeInfo gameModeInfo = GameData.Instance.gameModeData.FindGameMode(MyPlayerInfo.Instance.lastPlayedLevelGameMode);
        monsterInfos.RefreshMonsterInfos(levelXmlInfo, gameModeInfo, false);
    }

    /// <summary>
    /// Called with true on show and false on hide so the Next handler is attached once per showing.
    /// </summary>
    private void SetEventListener(bool isSet)
    {
        UIEventListener nextListener = UIEventListener.Get(nextButtonUi.gameObject);

        if (isSet)
        {
            nextListener.onClick += OnNextClicked;
        }
        else
        {
            nextListener.onClick -= OnNextClicked;
        }
    }

    private void SelectGameMode(GameModeData.ModeType gameModeType, bool playCardAnim)
    {
        GameModeData.GameModeInfo gameModeInfo = GameData.Instance.gameModeData.FindGameMode(gameModeType);
        monsterInfos.RefreshMonsterInfos(levelXmlInfo, gameModeInfo, playCardAnim);
    }

    /// <summary>
    /// Enables the mode right after the last played one, using the enum's next value. It then
    /// destroys every object under this window that carries an AnimationEndChecker, which includes
    /// the unlock effect.
    /// </summary>
    private void EnableNewGameMode()
    {
        GameModeData.ModeType gameModeType = MyPlayerInfo.Instance.lastPlayedLevelGameMode + 1;
        gameModeUi.EanbleGameMode(gameModeType);

        AnimationEndChecker[] animationChecks = this.transform.GetComponentsInChildren<AnimationEndChecker>();
        foreach (AnimationEndChecker check in animationChecks)
        {
            Destroy(check.gameObject);
        }
    }

    /// <summary>
    /// Remembers the chosen mode; OnNextClicked compares it with the last played mode to decide
    /// between plain success and replay.
    /// </summary>
    private void OnSelectGameMode(GameModeData.ModeType gameModeType)
    {
        SelectGameMode(gameModeType, true);
        userSelectGameMode = gameModeType;
    }

    /// <summary>
    /// Unsubscribes itself so it handles a single feed result, then lifts the screen block whether
    /// or not the feed succeeded.
    /// </summary>
    private void OnFeedScreenShotDone(bool succeed)
    {
        SNS.Instance.onFeedScreenShotDone -= OnFeedScreenShotDone;
        snsScreenBlock.SetActive(false);
    }

    protected override void OnWindowInit()
    {
        // Subscribed once at init and kept for the window's life.
        gameModeUi.onSelectGameMode += OnSelectGameMode;
    }

    protected override void OnWindowPrevShow()
    {
        // Both flags reset on every show, so each showing can report success once.
        nextLevelClicked = false;
        processedWorldmapSuccess = false;

        UtilFunctions.SetEableButton(snsLikeUi, SNS.Instance.connected);
        UtilFunctions.SetEableButton(snsShareUi, SNS.Instance.connected);
        snsScreenBlock.SetActive(false);
    }

    protected override void OnWindowShow()
    {
        SetEventListener(true);

        // The selection starts at the last played mode, so Next with no change reports plain
        // success.
        userSelectGameMode = MyPlayerInfo.Instance.lastPlayedLevelGameMode;
        if (userSelectGameMode != GameModeData.ModeType.Hardcore &&
            MyPlayerInfo.Instance.lastPlayedNewGameMode)
        {
            GameModeData.ModeType unblockGameMode = userSelectGameMode + 1;

            GameObject obj = UtilFunctions.CreatePrefab(unblockGameModeEffect, transform);
            // The mode enum cast to int indexes gameModeUis, so that list must follow the enum
            // order.
            obj.transform.position = gameModeUi.gameModeUis[(int)unblockGameMode].transform.position;

            AnimationEndChecker checker = obj.GetComponent<AnimationEndChecker>();
            checker.CallOnEnd(EnableNewGameMode);
        }
    }
    protected override void OnWindowPrevHide()
    {
        // Runs only when Next did not already report, and reports success with false.
        if (nextLevelClicked == false && processedWorldmapSuccess == false)
        {
            processedWorldmapSuccess = true;
            nextLevelClicked = false;
            WorldMap.Instance.SetCurrentLevelSucceed(levelInfo, false);
        }
    }

    protected override void OnWindowHide()
    {
        SetEventListener(false);
        SoundManager.obj.BgmPlay("bgm_level_flight");
    }

    protected override void OnAlphaChanged(float alpha)
    {
    }

    /// <summary>
    /// nextLevelClicked is set before CloseWindow, so a PrevHide triggered during the close skips
    /// its own report. A changed mode selection replays the level in that mode; otherwise plain
    /// success is reported with true.
    /// </summary>
    public void OnNextClicked(GameObject obj)
    {
        nextLevelClicked = true;
        CloseWindow();

        if (userSelectGameMode != MyPlayerInfo.Instance.lastPlayedLevelGameMode)
        {
            WorldMap.Instance.SetCurrentLevelSucceedAndReplay(levelInfo, userSelectGameMode);
        }
        else
        {
            WorldMap.Instance.SetCurrentLevelSucceed(levelInfo, true);
        }

        processedWorldmapSuccess = true;
    }

    public void OnShareClicked(GameObject obj)
    {
        Debug.Log("share clicked..");

        // The share button is disabled on the first click, even when SNS is not connected and
        // nothing is posted.
        UtilFunctions.SetEableButton(snsShareUi, false);

        if (SNS.Instance.connected == false)
        {
            return;
        }

        // The string-table format receives the level number, the last played mode's enum name and
        // the score, in that order.
        string feedDesc = String.Format(StringTable.Instance.Get("popup_levelclear_share_content_01"),
            levelInfo.levelNumber, MyPlayerInfo.Instance.lastPlayedLevelGameMode.ToString(), playedScore);

        SNS.Instance.Feed(feedDesc, StringTable.Instance.Get("popup_levelclear_share_content_02"), true);
    }

    public void OnLikeClicked(GameObject obj)
    {
        Debug.Log("like clicked..");
        SNS.Instance.Likes();
    }
}
