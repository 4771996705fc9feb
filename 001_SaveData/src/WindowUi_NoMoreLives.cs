/*
 * Out-of-hearts window. Each show loads the remind toggle, enables the ask-friends button when SNS
 * allows requests, and hooks the toggle's click. Hiding unhooks it. Buying opens the shop on
 * hearts. NeedToRestore asks for the window again while the player has no hearts.
 */
using UnityEngine;

public class WindowUi_NoMoreLives : WindowUi
{
    public HeartUi heartUi;
    public UIToggle remindOnFullOfHeart;
    public UIButton askFriendBtn;

    private void SetEventListener(bool isSet)
    {
        UIEventListener remindListener = UIEventListener.Get(remindOnFullOfHeart.gameObject);

        if (isSet)
        {
            remindListener.onClick += OnRemindClicked;
        }
        else
        {
            remindListener.onClick -= OnRemindClicked;
        }
    }

    private void OnRemindClicked(GameObject obj)
    {
        // The toggle's value is saved to player info on each click.
        MyPlayerInfo.Instance.SetRemindOnFullOfHeart(remindOnFullOfHeart.value);
    }

    private void OnBuyClicked(GameObject obj)
    {
        // If the named window is not a WindowUi_Shop, the cast yields null and no tab is chosen.
        WindowUi_Shop shopUi = MonoSingleton<WindowList>.Instance.Show("ShopWindow", false) as WindowUi_Shop;
        if (shopUi != null)
        {
            shopUi.Init(ShopItemData.ItemType.Heart);
        }
    }

    private void OnAskFriendsClicked(GameObject obj)
    {
        SNS.Instance.AppRequest(null);
    }

    public override bool NeedToRestore()
    {
        // For example, 0 hearts gives true and 1 heart gives false.
        return MyPlayerInfo.Instance.heartCount <= 0;
    }

    protected override void OnWindowInit()
    {
    }

    protected override void OnWindowPrevShow()
    {
        remindOnFullOfHeart.value = MyPlayerInfo.Instance.remindOnFullOfHeart;
        askFriendBtn.isEnabled = SNS.Instance.IsEnableToSendAppRequest();

        SetEventListener(true);
    }

    protected override void OnWindowShow()
    {
        SoundManager.obj.World_NoHeart();
    }

    protected override void OnWindowPrevHide()
    {
    }

    protected override void OnWindowHide()
    {
        SetEventListener(false);
    }

    protected override void OnAlphaChanged(float alpha)
    {
    }
}
