/*
 * Notification settings window with two toggles: full hearts, and level unblock delay ending. Each
 * show copies the stored settings into the toggles and then hooks their clicks. Every click writes
 * that toggle's value back to player info. The hooks are removed before the window hides.
 */
using UnityEngine;

public class WindowUi_Option_Notifications : WindowUi
{
    public UIToggle fullHeartUi;
    public UIToggle unblockLevelTimeDoneUi;


    private void SetEventListener(bool isSet)
    {
        UIEventListener fullHeartListener = UIEventListener.Get(fullHeartUi.gameObject);
        UIEventListener unblockListener = UIEventListener.Get(unblockLevelTimeDoneUi.gameObject);

        if (isSet)
        {
            fullHeartListener.onClick += OnFullHeartClicked;
            unblockListener.onClick += OnUnblockLevelTimeDoneClicked;
        }
        else
        {
            fullHeartListener.onClick -= OnFullHeartClicked;
            unblockListener.onClick -= OnUnblockLevelTimeDoneClicked;
        }
    }

    protected override void OnWindowInit()
    {
    }

    protected override void OnWindowPrevShow()
    {
        // Values are loaded before the listeners are attached.
        fullHeartUi.value = MyPlayerInfo.Instance.remindOnFullOfHeart;
        unblockLevelTimeDoneUi.value = MyPlayerInfo.Instance.remindOnUnblockLevelDelayTime;

        SetEventListener(true);
    }

    protected override void OnWindowShow()
    {
        
    }

    protected override void OnWindowPrevHide()
    {
        // Removed here, paired with the add in OnWindowPrevShow, so each show attaches the
        // handlers once.
        SetEventListener(false);
    }

    protected override void OnWindowHide()
    {
    }

    protected override void OnAlphaChanged(float alpha)
    {
    }

    void OnFullHeartClicked(GameObject obj)
    {
        // Saves the toggle's current value as the full-heart reminder setting.
        MyPlayerInfo.Instance.SetRemindOnFullOfHeart(fullHeartUi.value);
    }

    void OnUnblockLevelTimeDoneClicked(GameObject obj)
    {
        MyPlayerInfo.Instance.SetRemindOnUnblockLevelDelayTimeOver(unblockLevelTimeDoneUi.value);
    }
}
