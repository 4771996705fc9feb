/*
 * Window for one world map level split into sub levels, with a slot per sub level and the ways to
 * unlock a blocked level. SetLevel stores a copy of the level and resets the selection.
 * OnWindowPrevShow calls RefreshLevelInfo, which lays out and fills the slots from the player's
 * play info and sets the unlock buttons. Slot clicks go through SlotButtonClicked, while play,
 * in-app unlock and completion clicks open other windows or move the world map. SetUnlockCompleted
 * makes the next OnWindowShow switch to the completed view.
 */
using System;
using UnityEngine;

public class WindowUi_UnlockLevel : WindowUi
{
    //---------- Static Values,Fields,Properties.
    [Serializable]
    public class UnlockLevelState
    {
        const string bgImage_lock = "button_unlock_slot";
        const string bgImage_unlock = "button_unlock_slot_flash";
        const string image_lock = "icon_unlock_lock";
        const string image_unlock_quest = "icon_unlock_playQuests";
        const string image_unlock_others = "icon_unlock_unlockNow";

        public Transform tm;
        public UISprite bgSprite;
        public UISprite stateSprite;
        public ImageScoreList scoreUi;

        /// <summary>
        /// Looked up lazily from the state sprite on the first SetButtonState call and reused
        /// afterwards.
        /// </summary>
        UIButtonColor stateBtn;

        /// <summary>
        /// Playing-quest unlocks get their own icon, SNS and in-app unlocks share one, and every
        /// other state shows the lock icon. Any unlocked state also swaps the background to the
        /// unlocked image.
        /// </summary>
        public void SetState(UserData.UnlockState state)
        {
            string imageName;
            bool isUnlock = false;
            switch (state)
            {
                case UserData.UnlockState.UnlockByPlayingQuest:
                    imageName = image_unlock_quest;
                    isUnlock = true;
                    break;

                case UserData.UnlockState.UnlockBySNS:
                case UserData.UnlockState.UnlockByInAppPurchase:
                    imageName = image_unlock_others;
                    isUnlock = true;
                    break;

                default: imageName = image_lock; break;
            }

            bgSprite.spriteName = isUnlock ? bgImage_unlock : bgImage_lock;
            stateSprite.spriteName = imageName;
        }

        /// <summary>
        /// enable drives the button's enabled look, clickable toggles its collider, and selected
        /// runs the state sprite's tweens. A deselected slot has its tweens stopped and sampled at
        /// factor 1, so it rests at the tween's end. Without a UIButtonColor the method returns
        /// before changing anything.
        /// </summary>
        public void SetButtonState(bool enable, bool clickable, bool selected)
        {
            if (stateBtn == null)
            {
                stateBtn = stateSprite.gameObject.GetComponent<UIButtonColor>();
                if (stateBtn == null)
                {
                    Debug.LogWarning("fail to find button on state sprite.");
                    return;
                }
            }

            var tweens = stateSprite.GetComponents<UITweener>();
            foreach (var tw in tweens)
            {
                tw.enabled = selected;
                if (!selected)
                    tw.Sample(1, true);
            }

            stateBtn.isEnabled = enable;
            var col = stateBtn.gameObject.GetComponent<Collider>();
            if ((bool)col)
                col.enabled = clickable;
        }

        public void SetClearedGameModeCount(int count)
        {
            // A count of zero hides the score display instead of showing an empty score.
            if (count == 0)
            {
                scoreUi.gameObject.SetActive(false);
            }
            else
            {
                scoreUi.gameObject.SetActive(true);
                scoreUi.SetLevelClearCount(count);
            }
        }
    }



    //---------- Values,Fields,Properties.
    public UIButton snsButon;
    public UIButton inAppButton;
    public UIButton playQuestButton;

    public UnlockLevelState[] levelStates;

    public GameObject unlockedUis;
    public GameObject unlockCompleted;

    /// <summary>
    /// Local slot positions captured on the first refresh. They are the fixed layout reference, so
    /// repeated recentering never drifts.
    /// </summary>
    private Vector3[] levelStatePos;
    private Level.Info levelInfo;
    /// <summary>
    /// Sub level chosen by a slot click. 0 means none, in which case play uses
    /// levelInfo.subLevelNumber.
    /// </summary>
    private int userSelectedSubLevelNumber;
    /// <summary>
    /// Set by SetUnlockCompleted; cleared by SetLevel and OnWindowHide.
    /// </summary>
    private bool didUnlockCompleted;

    public void SetLevel(Level.Info lv)
    {
        // Because of the copy, this window's changes to subLevelNumber do not alter the caller's
        // Level.Info.
        this.levelInfo = new Level.Info(lv.levelNumber, lv.subLevelNumber, lv.isBlockLevel);    // obsolete 같은 것 때문에 복제 생성함.
        userSelectedSubLevelNumber = 0;
        didUnlockCompleted = false;
    }

    public void SetUnlockCompleted()
    {
        didUnlockCompleted = true;
    }

    void RefreshLevelInfo()
    {
        // The first show captures the positions of all levelStates, whatever this level's count.
        var count = MonoSingleton<LevelFileList>.Instance.GetSubLevelCount(levelInfo.levelNumber);

        if (levelStatePos == null)
        {
            levelStatePos = new Vector3[levelStates.Length];
            for (int i = 0; i < levelStatePos.Length; i++)
            {
                levelStatePos[i] = levelStates[i].tm.localPosition;
            }
        }

        // A sub level number of 0 is treated as the first sub level.
        if (levelInfo.subLevelNumber == 0)
        {
            levelInfo.subLevelNumber = 1;
        }

        SetLevelStateUiCount(count);
        // A level counts as unlocked once its number is at or below the player's cleared level.
        // With clearedLevel 4, levels 1 to 4 are unlocked and level 5 is not.
        bool isUnlocked = levelInfo.levelNumber <= MonoSingleton<MyPlayerInfo>.Instance.clearedLevel;

        if (isUnlocked)
        {
            for (int i = 0; i < count; i++)
            {
                var playInfo = MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.FindLevelPlayInfo(levelInfo.levelNumber, i + 1, GameModeData.ModeType.Normal);
                if (playInfo != null)
                {
                    // Any sub level still stored as Lock in an unlocked level is rewritten to
                    // UnlockByInAppPurchase. This changes the play info object itself, not only
                    // the display.
                    if (isUnlocked && playInfo.unlockState == UserData.UnlockState.Lock)
                    {
                        playInfo.unlockState = UserData.UnlockState.UnlockByInAppPurchase;
                    }
                    levelStates[i].SetState(playInfo.unlockState);
                }
                // Every slot of an unlocked level is enabled and clickable with none highlighted,
                // and all three unlock buttons are disabled.
                levelStates[i].SetButtonState(true, true, false);

                var cleard = MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.GetClearedGameModes(levelInfo.levelNumber, i + 1);
                levelStates[i].SetClearedGameModeCount(cleard.Length);
            }

            UtilFunctions.SetEableButton(snsButon, false);
            UtilFunctions.SetEableButton(inAppButton, false);
            UtilFunctions.SetEableButton(playQuestButton, false);
        }
        else
        {
            // For a blocked level, clearedSubLevel is the count of finished sub levels, and the
            // one after it becomes the current sub level.
            int unlockedCount = MonoSingleton<MyPlayerInfo>.Instance.clearedSubLevel;
            levelInfo.subLevelNumber = unlockedCount + 1;

            for (int i = 0; i < count; i++)
            {
                if (i < unlockedCount)
                {
                    var playInfo = MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.FindLevelPlayInfo(levelInfo.levelNumber, i + 1, GameModeData.ModeType.Normal);
                    if (playInfo != null)
                        levelStates[i].SetState(playInfo.unlockState);
                    else
                    {
                        Debug.LogWarning(string.Format("No level play data.. {0}-{1}", levelInfo.levelNumber, i + 1));
                        // A finished sub level with no play data is shown as unlocked by playing.
                        levelStates[i].SetState(UserData.UnlockState.UnlockByPlayingQuest);
                    }

                    var cleard = MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.GetClearedGameModes(levelInfo.levelNumber, i + 1);
                    levelStates[i].SetClearedGameModeCount(cleard.Length);
                }
                else
                {
                    levelStates[i].SetState(UserData.UnlockState.Lock);
                    levelStates[i].SetClearedGameModeCount(0);
                }
                // With 3 slots and clearedSubLevel 1: slot 0 is enabled and clickable, slot 1 is
                // enabled, not clickable and highlighted as the next sub level, and slot 2 is
                // disabled.
                levelStates[i].SetButtonState(i <= unlockedCount, i < unlockedCount, i == unlockedCount);
            }

            // The SNS button follows the connection state, while the in-app and play buttons are
            // always enabled for a blocked level.
            UtilFunctions.SetEableButton(snsButon, MonoSingleton<SNS>.Instance.connected);
            UtilFunctions.SetEableButton(inAppButton, true);
            UtilFunctions.SetEableButton(playQuestButton, true);
        }
    }

    void SetLevelStateUiCount(int count)
    {
        // count is clamped to levelStates.Length so slots beyond the available UI are not laid
        // out.
        count = Mathf.Min(count, levelStates.Length);
        for (int i = 0; i < levelStates.Length; i++)
        {
            levelStates[i].tm.gameObject.SetActive(i < count);
        }

        // Spacing comes from the first two captured positions, so at least two slots are needed.
        // The row is then centred: with 3 slots, spacing 100 and count 2, the start x moves by (3
        // - 2) * 0.5 * 100 = 50, placing the slots at x0 + 50 and x0 + 150.
        float margin = levelStatePos[1].x - levelStatePos[0].x;
        Vector3 pos = levelStatePos[0];
        pos.x += ((levelStatePos.Length - count) * 0.5f) * margin;

        for (int i = 0; i < count; i++)
        {
            levelStates[i].tm.localPosition = pos;
            pos.x += margin;
        }
    }

    /// <summary>
    /// slotNumber is 1-based, while slot indices below are 0-based.
    /// </summary>
    void SlotButtonClicked(int slotNumber)
    {
        userSelectedSubLevelNumber = slotNumber;
        bool isUnlocked = levelInfo.levelNumber <= MonoSingleton<MyPlayerInfo>.Instance.clearedLevel;

        for (int i = 0; i < levelStates.Length; i++)
        {
            // Hidden slots are skipped. In a blocked level, slots past the current sub level are
            // skipped too and keep their refresh state.
            if (!NGUITools.GetActive(levelStates[i].tm.gameObject))
                continue;

            if (!isUnlocked)
            {
                if (i + 1 > levelInfo.subLevelNumber)
                    continue;
            }

            bool clickable = i + 1 <= levelInfo.subLevelNumber;
            if (isUnlocked)
                clickable = true;

            bool enable = clickable;
            if (i + 1 == slotNumber)
                enable = false;

            // SetButtonState takes enable, clickable, selected in that order, so the clicked slot
            // stays enabled but loses its collider and is highlighted. Example: in a blocked level
            // at sub level 2, clicking slot 1 leaves slot 0 enabled, collider off and highlighted,
            // slot 1 enabled and clickable, and slot 2 untouched.
            levelStates[i].SetButtonState(clickable, enable, i + 1 == slotNumber);
        }

        // Play stays available in both branches; the SNS and in-app unlock buttons are offered
        // only for a blocked level.
        if (!isUnlocked)
        {
            UtilFunctions.SetEableButton(snsButon, MonoSingleton<SNS>.Instance.connected);
            UtilFunctions.SetEableButton(inAppButton, true);
            UtilFunctions.SetEableButton(playQuestButton, true);
        }
        else
        {
            UtilFunctions.SetEableButton(snsButon, false);
            UtilFunctions.SetEableButton(inAppButton, false);
            UtilFunctions.SetEableButton(playQuestButton, true);
        }
    }

    protected override void OnWindowInit()
    {
        unlockCompleted.SetActive(false);
    }

    protected override void OnWindowPrevShow()
    {
        unlockedUis.SetActive(true);
        RefreshLevelInfo();
    }

    protected override void OnWindowShow()
    {
        // The normal slot UI is replaced by the completed view, and background music stops before
        // the unlock sound plays.
        if (didUnlockCompleted)
        {
            unlockedUis.SetActive(false);
            unlockCompleted.SetActive(true);

            SoundManager.obj.BgmStop();
            SoundManager.obj.World_LevelUnlocked();
        }
    }

    protected override void OnWindowPrevHide()
    {

    }

    protected override void OnWindowHide()
    {
        // Resetting here keeps the completed view from reappearing on the next show.
        didUnlockCompleted = false;
        unlockCompleted.SetActive(false);
    }

    protected override void OnAlphaChanged(float alpha)
    {

    }

    void OnBySNSClicked(GameObject obj)
    {

    }

    void OnByInAppClicked(GameObject obj)
    {
        // The diamond cost comes from gameSetting.unblocklevel_unblock_diamond_count and is passed
        // to the unlock-now window along with the level.
        var win = MonoSingleton<WindowList>.Instance.Show("UnlockLevelUnlockNowWindow", false) as WindowUi_UnlockLevelUnlockNow;
        if (win != null)
            win.SetInfo(levelInfo, MonoSingleton<GameData>.Instance.gameSetting.unblocklevel_unblock_diamond_count);
    }

    void OnByPlayQuestClicked(GameObject obj)
    {
        // A slot chosen by the player takes priority over the current sub level.
        int subLevelNum = levelInfo.subLevelNumber;
        if (userSelectedSubLevelNumber > 0)
            subLevelNum = userSelectedSubLevelNumber;

        // The wait check applies only to an uncleared block level past its first sub level, and
        // only when the current sub level is played. Replaying an earlier sub level skips it.
        if (levelInfo.isBlockLevel && levelInfo.subLevelNumber > 1 && levelInfo.levelNumber > MonoSingleton<MyPlayerInfo>.Instance.clearedLevel && subLevelNum == levelInfo.subLevelNumber)
        {
            var playData = MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.FindLevelPlayInfo(levelInfo.levelNumber, GameModeData.ModeType.Normal);
            if (playData != null)
            {
                // Elapsed time since lastBreakTime is measured in DateTime ticks. With a 3 hour
                // setting the limit is 3 * 60 * 60 = 10800 seconds, so a break one hour ago opens
                // the delay window and play does not start.
                var ts = new TimeSpan(DateTime.Now.Ticks - playData.lastBreakTime);
                float timeSec = (float)ts.TotalSeconds;

                if (timeSec < MonoSingleton<GameData>.Instance.gameSetting.unblocklevelDelayTime_Hour * 60 * 60)
                {
                    Debug.Log("delay time on unlock level...");
                    var win = MonoSingleton<WindowList>.Instance.Show("UnlockLevelDelayTimeWindow", false) as WindowUi_UnlockLevelDelayTime;
                    if (win != null)
                        win.SetLastBreakTime(playData.lastBreakTime);
                    return;
                }
            }
            else
            {
                // Without play data the wait cannot be measured, so play proceeds.
                Debug.LogWarning(string.Format("No level play data to check time.. {0}-{1}", levelInfo.levelNumber, subLevelNum));
            }
        }

        // The chosen sub level is written into the copied levelInfo before the level window opens.
        levelInfo.subLevelNumber = subLevelNum;
        Singleton<WorldMap>.Instance.ShowLevelWindow(levelInfo, false);
    }

    void OnSlotClicked_1(GameObject obj)
    {
        SlotButtonClicked(1);
    }

    void OnSlotClicked_2(GameObject obj)
    {
        SlotButtonClicked(2);
    }

    void OnSlotClicked_3(GameObject obj)
    {
        SlotButtonClicked(3);
    }

    void OnUnlockCompletedClicked(GameObject obj)
    {
        // The window closes before the world map moves on to the next level.
        CloseWindow();
        Singleton<WorldMap>.Instance.MoveToNextLevel(levelInfo);
    }
}
