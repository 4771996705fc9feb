/// <summary>
/// Options menu. Each show enables the SNS button only while SNS is connected. The click handlers
/// each open one sub-window by name through WindowList: language, reset progress, notifications,
/// SNS logout, credits or extras.
/// </summary>
public class WindowUi_Option : WindowUi
{
    public UIButton snsButton;


    protected override void OnWindowInit()
    {
    }

    protected override void OnWindowPrevShow()
    {
        // The SNS button's state is rechecked on every show, since connection can change between
        // showings.
        UtilFunctions.SetEableButton(snsButton, SNS.Instance.connected);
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

    void OnLanguageClicked()
    {
        MonoSingleton<WindowList>.Instance.Show("OptionWindow_Language");
    }

    void OnResetProgressClicked()
    {
        MonoSingleton<WindowList>.Instance.Show("OptionWindow_ResetProgress");
    }

    void OnNotificationsClicked()
    {
        MonoSingleton<WindowList>.Instance.Show("OptionWindow_Notifications");
    }

    void OnLogoutClicked()
    {
        MonoSingleton<WindowList>.Instance.Show("OptionWindow_SNSLogout");
    }

    void OnCreditClicked()
    {
        MonoSingleton<WindowList>.Instance.Show("OptionWindow_Credit");
    }

    void OnExtraClicked()
    {
        MonoSingleton<WindowList>.Instance.Show("OptionWindow_Extra");
    }
}
