/*
 * Offers to unlock every sub level of a blocked level for diamonds. SetInfo stores the level and
 * cost and shows the cost. PrevShow enables the unlock button only when the player's diamonds
 * cover the cost. Unlocking marks all sub levels as unlocked by in-app purchase, hides the showing
 * windows and reports the level as succeeded. Buy opens the shop on the diamond tab.
 */
using UnityEngine;

public class WindowUi_UnlockLevelUnlockNow : WindowUi
{
    //---------- Static Values,Fields,Properties.




    //---------- Values,Fields,Properties.
    public UILabel jewelCountUi;
    public UIButton unlockLevelBtnUi;

    private int diamondCount;
    private Level.Info levelInfo;

    public void SetInfo(Level.Info levelInfo, int diamondCount)
    {
        this.levelInfo = levelInfo;
        this.diamondCount = diamondCount;

        jewelCountUi.text = string.Format("x {0}", diamondCount);
    }


    void OnUnlockClicked()
    {
        int subLevelCount = MonoSingleton<LevelFileList>.Instance.GetSubLevelCount(levelInfo.levelNumber);
        // Sub levels 1 through subLevelCount of the Normal mode are unlocked in one call, with
        // diamondCount handed over as the price.
        MonoSingleton<MyPlayerInfo>.Instance.UnblockAllLevel(levelInfo.levelNumber, subLevelCount, GameModeData.ModeType.Normal, UserData.UnlockState.UnlockByInAppPurchase, diamondCount);

        MonoSingleton<WindowList>.Instance.HideShowingWindows(true);

        // The last sub level is set before SetCurrentLevelSucceed, so success is reported at that
        // sub level; for a level with three sub levels, that is 3.
        levelInfo.subLevelNumber = subLevelCount;
        Singleton<WorldMap>.Instance.SetCurrentLevelSucceed(levelInfo, true);
    }

    void OnBuyClicked()
    {
        var win = MonoSingleton<WindowList>.Instance.Show("ShopWindow", false) as WindowUi_Shop;
        if (win != null)
        {
            win.Init(ShopItemData.ItemType.Diamond);
        }
    }

    #region - WindowUis's methods -
    protected override void OnWindowInit()
    {

    }

    protected override void OnWindowPrevShow()
    {
        // Example: a cost of 5 with 4 diamonds leaves the button disabled.
        UtilFunctions.SetEableButton(unlockLevelBtnUi, MonoSingleton<MyPlayerInfo>.Instance.diamond >= diamondCount);
    }

    protected override void OnWindowShow()
    {

    }

    protected override void OnWindowPrevHide()
    {

    }

    protected override void OnWindowHide()
    {

    }

    protected override void OnAlphaChanged(float alpha)
    {

    }
    #endregion
}
