/*
 * Shows the failure screen for a level. SetLevel fills the level label (with sublevel for block
 * levels), the last played score, the mode selector at the highest playable mode, and monster info
 * for the last played mode. On show it fades and bounce-scales effectObj, plays the failure sound
 * and hooks the retry button. On hide it unhooks the button and, for block levels, opens the
 * unlock window unless retry was pressed. Retry closes the window and hands the level back to the
 * world map's click handling.
 */
using UnityEngine;

public class WindowUi_LevelFailed : WindowUi
{
    public string levelPrefix;
    public string scorePrefix;
    public UILabel levelNumberUi;
    public MonsterInfoList monsterInfos;
    public UILabel scoreUi;
    public UIButton retryButtonUi;
    public GameModeSelectUi gameModeUi;

    public GameObject effectObj;
    public float effectTime = 0.3f;
    public float effectStartSize = 2f;

    Level.Info levelInfo = null;

    /// <summary>
    /// Reset on every show and read on hide to skip the unlock window after a retry.
    /// </summary>
    bool retryClicked = false;
    
    public void SetLevel(Level.Info lv)
    {
        levelInfo = lv;
        var levelXmlInfo = MonoSingleton<LevelFileList>.Instance.GetLevelInfo(this.levelInfo.levelFileName);
        var lastPlayedInfo = MonoSingleton<MyPlayerInfo>.Instance.lastPlayedInfo;
        if (lv.isBlockLevel)
        {
            levelNumberUi.text = string.Format("{0} {1}-{2}", MonoSingleton<StringTable>.Instance.Get(levelPrefix), lv.levelNumber, lv.subLevelNumber);
        }
        else
        {
            levelNumberUi.text = string.Format("{0} {1}", MonoSingleton<StringTable>.Instance.Get(levelPrefix), lv.levelNumber);
        }

        // A missing last played record shows a score of 0.
        var score = 0;
        if(null != lastPlayedInfo)
        {
            score = lastPlayedInfo.score;
        }
        scoreUi.text = string.Format("{0} {1}", MonoSingleton<StringTable>.Instance.Get(scorePrefix), UtilFunctions.CommaNumber(score));

        // game mode 
        var maxModePlayedInfo = MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.GetMaxPlayableGameMode(lv.levelNumber, lv.subLevelNumber);
        gameModeUi.SetGameMode(maxModePlayedInfo, false);

        var lastPlayedGameMode = MonoSingleton<GameData>.Instance.gameModeData.FindGameMode(MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevelGameMode);
        monsterInfos.RefreshMonsterInfos(levelXmlInfo, lastPlayedGameMode, false);
    }

    /// <summary>
    /// Adds or removes the retry click handler. Show and hide call it in pairs, so the handler is
    /// never attached twice.
    /// </summary>
    void SetEventListener(bool isSet)
    {
        UIEventListener uiEvent = UIEventListener.Get(retryButtonUi.gameObject);
        if (isSet == true)
        {
            uiEvent.onClick += OnRetryClicked;
        }
        else
        {
            uiEvent.onClick -= OnRetryClicked;
        }
    }

    protected override void OnWindowInit()
    {
    }

    protected override void OnWindowPrevShow()
    {
        retryClicked = false;
        // The effect starts inactive, so the tweens in OnWindowShow begin from a hidden state.
        effectObj.SetActive(false);
    }

    protected override void OnWindowShow()
    {
        SetEventListener(true);
        // Fades alpha from 0 to 1 and scales from effectStartSize to 1 over effectTime. With the
        // defaults, the effect shrinks from double size to normal in 0.3 seconds.
        var alpha = TweenAlpha.Begin(effectObj, effectTime, 1f);
        alpha.from = 0f;
        var tScale = TweenScale.Begin(effectObj, effectTime, Vector3.one);
        tScale.from = new Vector3(effectStartSize, effectStartSize, 1f);
        tScale.method = UITweener.Method.BounceIn;
        effectObj.SetActive(true);
        
        // failed sound play
        SoundManager.obj.World_LevelFailed();
    }

    protected override void OnWindowPrevHide()
    {
    }

    protected override void OnWindowHide()
    {
        SetEventListener(false);
        
        // don't play unlock window when retry clicked
        if(retryClicked == false && levelInfo.isBlockLevel == true)
        {
            var win = MonoSingleton<WindowList>.Instance.Show("UnlockLevelWindow", true);
            if(null != win)
            {
                var lockWin = win as WindowUi_UnlockLevel;
                lockWin.SetLevel(levelInfo);
            }
        }
    }

    protected override void OnAlphaChanged(float alpha)
    {
    }

#region Event Listener
    public void OnRetryClicked(GameObject obj)
    {
        // The flag is set before closing, so the hide path, which checks it, skips the unlock
        // window.
        retryClicked = true;

        CloseWindow();

        Singleton<WorldMap>.Instance.CheckLevelClick(levelInfo, true);
    }
#endregion
}
