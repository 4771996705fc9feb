/// <summary>
/// A window with no behaviour of its own: every lifecycle hook is empty, so it only shows and hides
/// through the WindowUi base class.
/// </summary>
public class WindowUi_NoMoreLevels : WindowUi
{
    protected override void OnWindowInit()
    {
    }

    protected override void OnWindowPrevShow()
    {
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
}
