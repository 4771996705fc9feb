/*
 * Runs the critical (berserk) gauge. Each CountSet adds gainCount to the bar. Below the maximum it
 * queues one short eye blink, which BlinkSet_Cnt plays one at a time; at the maximum it starts
 * berserk, in which the eye blinks continuously and the static _Mul, otherwise 1, becomes
 * _DamageMul. ON marks berserk and on marks the continuous blinking, and both are cleared after
 * the last berserk turn has been counted down.
 */
using UnityEngine;
using System.Collections;

// 크리티컬!!!!!!!!! >_<
public class Ingame_Critical : MonoBehaviour 
{
    public EnergyBar _Bar;
    public UISprite _Gauge;
    public string _GaugeFullSpriteName;
    public string _GaugeNormalSpriteName;
    public GameObject _Eye;
    public GameObject _CountPanel;
    public UILabel _Count;
    public int _Critical_Count = 10;
    public int _Critical_Current;
    public float _DamageMul = 1.5f;
    /// <summary>
    /// Static, so a single value is shared by every instance. Start resets it to 1.
    /// </summary>
    public static float _Mul;

    public float _BlinkDuration = 0.3f;


    int BlinkCnt;

    bool on = false;

    public int gainCount = 10;
    public float Blink_Time = 0.1f;


    public int _TurnCount = 5;
    public int _TurnCountCurrent = 0;
    public GameObject _Eff;

    void Start ()
    {
        _Bar.valueCurrent = _Critical_Current;
        _Bar.valueMax = _Critical_Count;

        _TurnCountCurrent = _TurnCount;
        _CountPanel.SetActive(false);
        _Count.text = string.Empty;
        _Mul = 1;
        StartCoroutine(BlinkSet_Cnt());
    }
    bool ON = false;

    public void CountSet()
    {
        if (!ON)
        {
            // With the defaults, gainCount 10 against a maximum of 10, the first call already
            // fills the bar.
            _Bar.valueCurrent = _Critical_Current += gainCount;
            if (_Bar.valueCurrent >= _Bar.valueMax)
            {
                BlinkSet(-1);
            }
            else
            {
                BlinkSet(1);
            }
        }
    }

    public void CountSetMax()
    {
        // Sets only the bar value; _Critical_Current keeps its count until berserk ends and clears
        // both.
        _Bar.valueCurrent = _Bar.valueMax;
        BlinkSet(-1);
    }

    void BlinkSet(int cnt)
    {
        if (cnt == -1 && !ON)
        {
            // No berserk starts once the round has ended.
            if (!BlockManager.END)
            {
                StartCoroutine(BlinkSet());
                StartCoroutine(BlinkOn());
            }
        }
        else if (cnt == 1 && !ON)
        {
            BlinkCnt++;
        }
    }

    IEnumerator BlinkSet_Cnt()
    {
        while (!BlockManager.END)
        {
            // Queued blinks wait while continuous blinking runs, and the loop ends for good once
            // BlockManager.END is set.
            if (BlinkCnt != 0 && !on)
            {
                BlinkCnt--;
                _Eye.gameObject.SetActive(true);
                yield return new WaitForSeconds(Blink_Time);
                _Eye.gameObject.SetActive(false);
            }
            yield return null;
        }
    }

    IEnumerator BlinkSet()
    {
        on = true;
        while (on)
        {
            _Eye.gameObject.SetActive(_Eye.gameObject.activeInHierarchy ? false : true);
           yield return new WaitForSeconds(Blink_Time);
        }
        _Eye.gameObject.SetActive(false);
    }

    /// <summary>
    /// Berserk lasts _TurnCount turns. SetTurnCount counts them down, and this coroutine waits for
    /// zero before restoring everything. _Mul is set to _DamageMul.
    /// </summary>
    IEnumerator BlinkOn()
    {
        SoundManager.obj.Berserk_Play();
        _Mul = _DamageMul;

        _Gauge.spriteName = _GaugeFullSpriteName;
        _Eff.SetActive(true);
        ON = true;
        BlockManager._8DIRECTION = true;
        _CountPanel.SetActive(true);
        _Count.text = _TurnCount.ToString();
        _TurnCountCurrent = _TurnCount;

        // Polls each frame. Only SetTurnCount moves the count toward zero.
        while (_TurnCountCurrent != 0)
        {
            yield return null;
        }

        _CountPanel.SetActive(false);
        _Eff.SetActive(false);
        _Count.text = string.Empty;
        _Critical_Current = _Bar.valueCurrent = 0;
        _TurnCountCurrent = _TurnCount;
        ON = false;
        BlockManager._8DIRECTION = false;

        _Gauge.spriteName = _GaugeNormalSpriteName;
        _Mul = 1;

        SoundManager.obj.Berserk_Stop();

        on = false;
        _Eye.gameObject.SetActive(false);
    }

    public void SetTurnCount()
    {
        if (_TurnCountCurrent != 0 && ON)
        {
            _TurnCountCurrent--;
            _Count.text = _TurnCountCurrent.ToString();
        }

        // Eight-direction matching turns off as soon as the last turn is counted, a frame before
        // BlinkOn restores the rest.
        if(_TurnCountCurrent == 0)
            BlockManager._8DIRECTION = false;
    }
}
