/*
 * Counts down the wait before a blocked level can be played again. SetLastBreakTime stores the
 * break moment in DateTime ticks. On PrevShow the label is refreshed at once, the StartTimer
 * coroutine is started, and the remind toggle's click listener is attached. OnWindowHide detaches
 * the listener and stops the coroutine by name, which works because it was started by name.
 */
using UnityEngine;
using System;
using System.Collections;

public class WindowUi_UnlockLevelDelayTime : WindowUi
{
    //---------- Static Values,Fields,Properties.




    //---------- Values,Fields,Properties.
    public UILabel leftTimeUiText;
    public UIToggle remindUi;

    private long breakTime;

    public void SetLastBreakTime(long breakTime)
    {
        this.breakTime = breakTime;
    }

    /// <summary>
    /// Frames are skipped until the accumulated time reaches one second. From then on RefreshTime
    /// runs, and the loop ends once it reports that the wait is over.
    /// </summary>
    IEnumerator StartTimer(long breakTime)
    {
        float timer = 0;
        while (true)
        {
            yield return null;

            timer += Time.deltaTime;
            if (timer < 1)
                continue;

            if (!RefreshTime())
                break;
        }
    }

    bool RefreshTime()
    {
        var ts = new TimeSpan(DateTime.Now.Ticks - breakTime);
        // Example: a 2 hour setting gives 7200 seconds, and with 1800 seconds elapsed, 5400 remain
        // and are formatted by SecondsToString. At zero or below, the label shows a placeholder
        // and false is returned.
        int sec = (int)ts.TotalSeconds;

        int timeOverSec = MonoSingleton<GameData>.Instance.gameSetting.unblocklevelDelayTime_Hour * 60 * 60;
        int leftTimeSec = timeOverSec - sec;

        if (leftTimeSec <= 0)
        {
            leftTimeUiText.text = "-:-";
            return false;
        }

        leftTimeUiText.text = UtilFunctions.SecondsToString(leftTimeSec);
        return true;
    }

    void SetEventListener(bool isSet)
    {
        var evt = UIEventListener.Get(remindUi.gameObject);
        if (isSet)
        {
            evt.onClick += OnRemindClicked;
        }
        else
        {
            evt.onClick -= OnRemindClicked;
        }
    }


    void OnRemindClicked(GameObject obj)
    {
        // The toggle's current value is saved as the player's reminder preference, which
        // OnWindowInit reads back into the toggle.
        MonoSingleton<MyPlayerInfo>.Instance.SetRemindOnUnblockLevelDelayTimeOver(remindUi.value);
    }

    #region - WindowUis's methods -
    protected override void OnWindowInit()
    {
        remindUi.value = MonoSingleton<MyPlayerInfo>.Instance.remindOnUnblockLevelDelayTime;
    }

    protected override void OnWindowPrevShow()
    {
        RefreshTime();
        StartCoroutine("StartTimer", breakTime);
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
        StopCoroutine("StartTimer");
    }

    protected override void OnAlphaChanged(float alpha)
    {

    }
    #endregion
}
