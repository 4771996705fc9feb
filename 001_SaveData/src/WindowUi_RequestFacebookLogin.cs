/*
 * Asks the player to log in to the social network. The OK button subscribes to the SNS login
 * result and then starts the login. The result handler unsubscribes, hides all showing windows on
 * success or closes just this window on failure, and then reports the outcome to the callback
 * given in SetCancelBallback. Cancel only runs the cancel callback and does not close the window
 * itself.
 */
using UnityEngine;

public class WindowUi_RequestFacebookLogin : WindowUi
{
    //---------- Static Values,Fields,Properties.




    //---------- Values,Fields,Properties.

    private System.Action cancelCleckCallback;
    private System.Action<bool> loginResultCallback;

    public void SetCancelBallback(System.Action cancelCb, System.Action<bool> loginResult)
    {
        cancelCleckCallback = cancelCb;
        loginResultCallback = loginResult;
    }


    void OnSnsLoginResult(bool success, bool alreadyLogined)
    {
        // Removing the handler here pairs with the subscription in OnSnsOkClicked, so it is
        // attached only between an OK click and its result.
        MonoSingleton<SNS>.Instance.onLoginResult -= OnSnsLoginResult;

        if (success)
        {
            MonoSingleton<WindowList>.Instance.HideShowingWindows(true);
        }
        else
        {
            CloseWindow();
        }

        // Both callbacks stay null if SetCancelBallback was never called, so each is checked
        // before use.
        if (loginResultCallback != null)
        {
            loginResultCallback(success);
        }
    }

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


    void OnSnsOkClicked()
    {
        MonoSingleton<SNS>.Instance.onLoginResult += OnSnsLoginResult;
        MonoSingleton<SNS>.Instance.Login();
    }

    void OnSnsCancelClicked()
    {
        if (cancelCleckCallback != null)
            cancelCleckCallback();
    }
}
