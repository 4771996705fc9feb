/*
 * Extra options window. Its only behaviour is the intro button, which loads the "Intro" scene
 * through Loading.
 */
using UnityEngine;

public class WindowUi_Option_Extra : WindowUi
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

    private void OnPlayIntroClicked(GameObject obj)
    {
        Loading.Load("Intro");
    }
}
