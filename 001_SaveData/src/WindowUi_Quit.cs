/*
 * Closes the application when the quit button is pressed; every window lifecycle hook in this
 * class is empty.
 */
using UnityEngine;

public class WindowUi_Quit : WindowUi
{
    //---------- Static Values,Fields,Properties.




    //---------- Values,Fields,Properties.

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


    void OnQuitClicked()
    {
        // Application.Quit is ignored while running inside the Unity editor.
        Application.Quit();
    }
}
