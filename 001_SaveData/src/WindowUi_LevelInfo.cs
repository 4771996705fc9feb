/*
 * Runs the window shown before playing a level. It displays the level label, the best score and
 * monsters for the chosen game mode, a mode selector, and booster slots reserved with virtual
 * money. SetLevel starts at the mode after the last cleared one (Hardcore stays Hardcore), or at
 * the last played mode on retry. It forwards every mode change to an optional IGameModeChanged
 * listener, which WindowUi_HighScore implements. The nested BoosterInfoUi wires slots once,
 * restores last played boosters when gold covers them, and charges or refunds through
 * AddVirtualMoney. Play sends the level, selected mode and booster types to the world map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindowUi_LevelInfo : WindowUi
{
    public string levelPrefix;
    public string bestScorePrefix;
    public UILabel levelNumberUi;
    public UILabel bestScoreUi;
    public UIButton playButtonUi;

    public MonsterInfoList monsterInfos;
    public BoosterInfoUi boosterInfoUi;
    
    public GameModeSelectUi gameModeUi;

    Level.Info levelInfo = null;
    LevelInfo levelXmlInfo;
    /// <summary>
    /// Optional. When null, mode changes are not forwarded.
    /// </summary>
    IGameModeChanged gameModeChangeNotifier = null;
    
    /// <summary>
    /// Plain serializable helper that holds the booster widgets and selection. It is not a
    /// component, so it runs its coroutine through the owning window.
    /// </summary>
    [System.Serializable]
    public class BoosterInfoUi
    {
        public string boosterTitleOnStart;
        public string boosterDescOnStart;
        public UILabel boosterTitleUi;
        public UILabel boosterDescUi;
        public UILabel boosterEffectUi;
        public GameObject priceDescUi;
        public PriceUi priceUi;

        public BoosterSlotUi[] boosterSlots;
        public UIScrollView boosterScroll;
        public UIGrid boosterGrid;

        /// <summary>
        /// Reserved boosters in selection order, compared by reference.
        /// </summary>
        List<BoosterData.BoosterInfo> selectedBoosters = new List<BoosterData.BoosterInfo>();
        /// <summary>
        /// Guards Init, so click handlers are added only once even if Init is called again.
        /// </summary>
        bool didInit = false;

        /// <summary>
        /// Disables inactive slots, and disables the Record slot when recording is unavailable. It
        /// hooks the window's click handler onto each remaining slot icon.
        /// </summary>
        public void Init(WindowUi_LevelInfo windowUi)
        {
            if (didInit == true)
                return;
            didInit = true;

            foreach (var slot in boosterSlots)
            {
                if (slot.isEnable == false)
                {
                    slot.Disable();
                    continue;
                }

                if(slot.boosterType == BoosterData.BoosterType.Record)
                {
                    var enableRecord = MonoSingleton<EveryplayController>.Instance.isEnable;
                    if (enableRecord == false)
                    {
                        slot.Disable();
                        continue;
                    }
                }
                
                UIEventListener uiEvent = UIEventListener.Get(slot.iconUi.gameObject);
                uiEvent.onClick += windowUi.OnBoosterClicked;
            }
        }

        /// <summary>
        /// Runs on every show. It resets enabled slots, restores or clears the booster selection,
        /// then repositions the grid on the window's coroutine.
        /// </summary>
        public void Refresh(WindowUi_LevelInfo windowUi)
        {
            foreach (var slot in boosterSlots)
            {
                if (slot.isEnable == false)
                    continue;

                slot.Reset();
            }

            ResetBoosters();

            windowUi.StartCoroutine(StartReposition());
        }

        IEnumerator StartReposition()
        {
            boosterGrid.Reposition();
            boosterScroll.gameObject.SetActive(false);
            boosterScroll.gameObject.SetActive(true);
            yield return null;
            boosterScroll.ResetPosition();
        }

        /// <summary>
        /// Resets the info panel, then restores the last played boosters if their summed price fits
        /// the player's gold. Example: prices 300 and 500 against 1000 gold are restored, but
        /// against 700 gold all slots reset. Unknown types are left out of the sum.
        /// </summary>
        void ResetBoosters()
        {
            boosterTitleUi.text = MonoSingleton<StringTable>.Instance.Get(boosterTitleOnStart);
            boosterDescUi.text = MonoSingleton<StringTable>.Instance.Get(boosterDescOnStart);
            
            priceUi.gameObject.SetActive(false);
            priceDescUi.gameObject.SetActive(false);

            // check my gold is over prev info
            bool willReset = true;
            List<BoosterData.BoosterType> prevInfos = MonoSingleton<MyPlayerInfo>.Instance.lastPlayedBoosters;
            if (null != prevInfos && prevInfos.Count > 0)
            {
                var selectedPrice = 0;
                foreach (var boosterType in prevInfos)
                {
                    var info = MonoSingleton<GameData>.Instance.boosterData.FindItemInfo(boosterType);
                    if (null == info)
                        continue;
                    selectedPrice += info.price;
                }
                if (selectedPrice <= MonoSingleton<MyPlayerInfo>.Instance.gold)
                {
                    willReset = false;
                }
            }

            // The list is emptied before restoring, because SelectBooster adds each restored
            // booster again and charges for it.
            selectedBoosters.Clear();
            if (willReset)
            {
                foreach (var slot in boosterSlots)
                {
                    if (!slot.isEnable)
                        continue;
                    slot.Reset();
                }
            }
            else
            {
                foreach (var boosterType in prevInfos)
                {
                    var info = MonoSingleton<GameData>.Instance.boosterData.FindItemInfo(boosterType);
                    if (null == info)
                    {
                        Debug.LogWarning("Fail to find booster type of prev selected: " + boosterType.ToString());
                        continue;
                    }

                    BoosterSlotUi selectedSlot = null;
                    foreach (var slot in boosterSlots)
                    {
                        if (slot.isEnable && slot.boosterType == boosterType)
                        {
                            selectedSlot = slot;
                            break;
                        }
                    }

                    SelectBooster(selectedSlot, info, true);
                }
            }
        }

        bool IsBoosterSelected(BoosterData.BoosterInfo boosterInfo)
        {
            return selectedBoosters.FindIndex(b => (b == boosterInfo)) >= 0 ? true : false;
        }

        /// <summary>
        /// Returns a new list of the selected types in selection order.
        /// </summary>
        public List<BoosterData.BoosterType> GetSelectedBoosters()
        {
            var received = new List<BoosterData.BoosterType>();
            foreach (var selected in selectedBoosters)
            {
                received.Add(selected.boosterType);
            }
            return received;
        }

        /// <summary>
        /// Returns the first slot of that type, or null if none matches.
        /// </summary>
        BoosterSlotUi FindSlotUi(BoosterData.BoosterType boosterType)
        {
            foreach (var s in boosterSlots)
            {
                if (s.boosterType == boosterType)
                    return s;
            }

            return null;
        }

        /// <summary>
        /// Always shows the booster's details and price. Selecting charges the price (for example
        /// AddVirtualMoney with -200). If money is short, or the count would pass
        /// maxBoosterCountToPlayStage, the charge is refunded where made, the slot selection is
        /// hidden and a message is shown. Deselecting refunds and removes only a booster that is in
        /// the list.
        /// </summary>
        public void SelectBooster(BoosterSlotUi slotUi, BoosterData.BoosterInfo boosterInfo, bool selected)
        {
            // show info
            boosterTitleUi.text = MonoSingleton<StringTable>.Instance.Get(boosterInfo.stringId_Title);
            boosterDescUi.text = MonoSingleton<StringTable>.Instance.Get(boosterInfo.stringId_Desc_1);
            boosterEffectUi.text = string.Format(
                MonoSingleton<StringTable>.Instance.Get(boosterInfo.stringId_Desc_2), 
                boosterInfo.effectValue);
            priceDescUi.gameObject.SetActive(true);
            priceUi.gameObject.SetActive(true);
            priceUi.SetPrice(boosterInfo.priceType, boosterInfo.price);
            
            slotUi.SetSelected(selected);

            // can i select?
            var hasSelected = selected;
            if (selected == false)
            {
                hasSelected = IsBoosterSelected(boosterInfo);
            }

            if (hasSelected)
            {
                var useOrCancelPrice = boosterInfo.price * (selected ? -1 : 1);
                var enoughMoney = MonoSingleton<MyPlayerInfo>.Instance.AddVirtualMoney(boosterInfo.priceType, useOrCancelPrice);
                if (selected)
                {
                    if (enoughMoney)
                    {
                        if (selectedBoosters.Count >= MonoSingleton<GameData>.Instance.gameSetting.maxBoosterCountToPlayStage)
                        {
                            // should inform, can't buy 
                            MonoSingleton<MyPlayerInfo>.Instance.AddVirtualMoney(boosterInfo.priceType, -useOrCancelPrice);
                            slotUi.StartSelectionHide(true);
                            MonoSingleton<InformMessage>.Instance.Show(
                                MonoSingleton<StringTable>.Instance.Get("worldmap_linfo_boosters_warning_1"),
                                MonoSingleton<GameData>.Instance.gameSetting.booster_NeedMomeyTime);
                        }
                        else
                        {
                            selectedBoosters.Add(boosterInfo);
                        }
                    }
                    else
                    {
                        slotUi.StartSelectionHide(true);
                        MonoSingleton<InformMessage>.Instance.Show(
                            MonoSingleton<StringTable>.Instance.Get("popup_shop_alert_needgold"),
                            MonoSingleton<GameData>.Instance.gameSetting.booster_NeedMomeyTime);
                    }
                }
                else
                {
                    selectedBoosters.Remove(boosterInfo);
                }
            }
        }
    }

    public interface IGameModeChanged
    {
        void OnSelectGameMode(GameModeData.ModeType gameModeType);
    }

    /// <summary>
    /// Sets the label and loads the level data. The starting mode is the enum value after the last
    /// cleared mode, so a last cleared value of 1 gives 2. Normal is used when nothing is cleared.
    /// A retry overrides this with the last played mode. The final SelectGameMode runs without card
    /// animation and notifies the listener.
    /// </summary>
    public void SetLevel(Level.Info lv, IGameModeChanged _gameModeChangeNotifier, bool retryGameMode)
    {
        levelInfo = lv;
        levelXmlInfo = MonoSingleton<LevelFileList>.Instance.GetLevelInfo(lv.levelFileName);
        this.gameModeChangeNotifier = _gameModeChangeNotifier;

        if (lv.isBlockLevel)
        {
            levelNumberUi.text = string.Format("{0} {1}-{2}", MonoSingleton<StringTable>.Instance.Get(levelPrefix), lv.levelNumber, lv.subLevelNumber);
        }
        else
        {
            levelNumberUi.text = string.Format("{0} {1}", MonoSingleton<StringTable>.Instance.Get(levelPrefix), lv.levelNumber);
        }

        // last played game mode
        GameModeData.ModeType gameMode = GameModeData.ModeType.Normal;

        var clearedGameModes = MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.GetClearedGameModes(lv.levelNumber, lv.subLevelNumber);
        if(null != clearedGameModes)
        {
            if(clearedGameModes.Length > 0)
            {
                if(clearedGameModes[clearedGameModes.Length-1] != GameModeData.ModeType.Hardcore)
                {
                    gameMode = (GameModeData.ModeType)((int)clearedGameModes[clearedGameModes.Length-1] + 1);
                }
                else
                {
                    gameMode = GameModeData.ModeType.Hardcore;
                }
            }
        }

        gameModeUi.SetGameMode(gameMode, true);
        if(retryGameMode == true)
        {
            var lastPlayedGameMode = MonoSingleton<MyPlayerInfo>.Instance.lastPlayedLevelGameMode;
            if(gameMode != lastPlayedGameMode)
            {
                gameMode = lastPlayedGameMode;
                gameModeUi.SelectGameMode(gameMode);
            }
        }

        SelectGameMode(gameMode, false);
        
        // Resets virtual money left from a previous opening before new boosters are reserved;
        // SetLevel runs before Refresh.
        MonoSingleton<MyPlayerInfo>.Instance.ClearVirtualMoney(false);
    }
    
    /// <summary>
    /// Shows the best score for the mode, or 0 if it was never played, using "n0" (12345 becomes
    /// "12,345" in a comma-grouping culture). It refreshes the monsters and notifies the listener.
    /// </summary>
    public void SelectGameMode(GameModeData.ModeType gameModeType, bool playCardAnim)
    {
        UserData.LevelPlayedData playInfo = MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.FindLevelPlayInfo(levelInfo.levelNumber, levelInfo.subLevelNumber, gameModeType);

        var bestScore = 0;
        if(null != playInfo)
        {
            bestScore = playInfo.bestScore;
        }

        bestScoreUi.text = string.Format("{0} {1}", MonoSingleton<StringTable>.Instance.Get(bestScorePrefix), bestScore.ToString("n0"));

        GameModeData.GameModeInfo gameModeInfo = MonoSingleton<GameData>.Instance.gameModeData.FindGameMode(gameModeType);
        monsterInfos.RefreshMonsterInfos(levelXmlInfo, gameModeInfo, playCardAnim);

        if (null != gameModeChangeNotifier)
        {
            gameModeChangeNotifier.OnSelectGameMode(gameModeType);
        }
    }

    /// <summary>
    /// Selector event handler. User mode changes animate the monster cards.
    /// </summary>
    void OnSelectGameMode(GameModeData.ModeType gameModeType)
    {
        SelectGameMode(gameModeType, true);
    }

    void SetEventListener(bool isSet)
    {
        UIEventListener uiEvent = UIEventListener.Get(playButtonUi.gameObject);
        if(isSet == true)
        {
            uiEvent.onClick += OnLevelPlayClicked;
        }
        else
        {
            uiEvent.onClick -= OnLevelPlayClicked;
        }
    }

    /// <summary>
    /// Uses the selector's current mode, which may differ from the one chosen in SetLevel.
    /// </summary>
    void PlayLevel()
    {
        Singleton<WorldMap>.Instance.PlayLevel(levelInfo, gameModeUi.selectedGameModeType, boosterInfoUi.GetSelectedBoosters());
    }

    /// <summary>
    /// Runs the one-time wiring of the selector event and the booster slots.
    /// </summary>
    protected override void OnWindowInit()
    {
        gameModeUi.onSelectGameMode += OnSelectGameMode;
        boosterInfoUi.Init(this);
    }

    protected override void OnWindowPrevShow()
    {
        boosterInfoUi.Refresh(this);
    }

    protected override void OnWindowShow()
    {
        SetEventListener(true);
    }

    protected override void OnWindowPrevHide()
    {
        SetEventListener(false);
    }
    
    /// <summary>
    /// Clears virtual money on hide with true. SetLevel clears it with false before new boosters
    /// are reserved.
    /// </summary>
    protected override void OnWindowHide()
    {
        MonoSingleton<MyPlayerInfo>.Instance.ClearVirtualMoney(true);
    }

    protected override void OnAlphaChanged(float alpha)
    {
    }

#region Event Listener
    public void OnLevelPlayClicked(GameObject obj)
    {
        PlayLevel();
    }

    /// <summary>
    /// Handles a slot icon click. The slot component may sit on the clicked object or on its
    /// parent. The click toggles the slot: a selected slot is deselected and refunded, and an
    /// unselected one is selected and charged.
    /// </summary>
    void OnBoosterClicked(GameObject obj)
    {
        bool trueForStartExpSelection = true;

        BoosterSlotUi slotUi = obj.GetComponent<BoosterSlotUi>();
        if (null == slotUi)
        {
            slotUi = obj.transform.parent.GetComponent<BoosterSlotUi>();
            if (null == slotUi)
            {
                Debug.LogWarning("invalid call.. it do not have a componene: BoosterSlotUi");
                return;
            }
        }

        BoosterData.BoosterInfo info = MonoSingleton<GameData>.Instance.boosterData.FindItemInfo(slotUi.boosterType);
        if (null == info)
        {
            Debug.LogWarning(string.Format("fail to find booster info: {0}", slotUi.boosterType.ToString()));
            return;
        }

        bool selected = (slotUi.IsSelected() == trueForStartExpSelection) ? false : true;

        boosterInfoUi.SelectBooster(slotUi, info, selected);
    }

    /// <summary>
    /// Scrolls the booster list one step left (-1) or right (+1).
    /// </summary>
    public void OnBoosterScrollLeft()
    {
        boosterInfoUi.boosterScroll.Scroll(-1f);
    }
    public void OnBoosterScrollRight()
    {
        boosterInfoUi.boosterScroll.Scroll(1f);
    }
#endregion
}
