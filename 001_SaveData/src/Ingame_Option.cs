/*
 * Backs an in-game menu panel whose buttons forward each choice by SendMessage to _Parents, with
 * DontRequireReceiver so a missing handler is ignored. The tweens from CreateEffect and
 * DestroyEffect set EFFPLAY, and every click handler does nothing until EffectEnd clears that flag
 * and enables the component again. The music, sound and record buttons read and switch state on
 * SoundManager and EveryplayController, and SetTimer runs a ten-second countdown that depends on
 * the player's diamonds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ingame_Option : MonoBehaviour 
{
    public GameObject _Parents; // 받을 스크립트 오브젝트
    public bool _CONTINUE = false;

    bool EFFPLAY = false;

    public UISprite BGM;
    public UISprite EFF;
    public UISprite RECORD;
    public UILabel _ContinueLabel;
    public string _Str;
    public UIButtonMessage _YesBtn;
    public UISprite _YesSprite;

    /// <summary>
    /// Sprites are updated only for buttons that are assigned, so a panel without some of them
    /// still works.
    /// </summary>
    void Awake()
    {
        if (BGM != null)
        {
            BGM.spriteName = SoundManager.obj.MUTE_BGM ? "button_music_off" : "button_music_on";
        }

        if (EFF != null)
        {
            EFF.spriteName = SoundManager.obj.MUTE_EFF ? "button_sound_off" : "button_sound_on";
        }
        if (RECORD != null)
        {
            RECORD.spriteName = EveryplayController.Instance.RECORD ? "button_record_on" : "button_record_off";
        }

    }

    void Update()
    {
        // Escape resumes only when no help popup is open, and otherwise brings the menu back from help.
        if (Input.GetKeyDown(KeyCode.Escape) && BlockManager.obj._HelpTmp == null)
        {
            // Disabling stops this Update from reacting to Escape again until EffectEnd enables
            // the component.
            this.enabled = false;
            _Parents.SendMessage("Option_Resume", _Parents, SendMessageOptions.DontRequireReceiver);
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            BlockManager.obj.HelpEndMessage();
        }
    }

    public void CreateEffect(float _Duration, Vector3 _Pos)
    {
        EFFPLAY = true;
        // The target z is lowered by 30 before tweening, as in DestroyEffect.
        _Pos.z -= 30;
        TweenPosition tmp = TweenPosition.Begin(gameObject, _Duration, _Pos);
        tmp.eventReceiver = gameObject;
        tmp.callWhenFinished = "EffectEnd";
    }

    public void Hide(float _Duration, Vector3 _Pos)
    {
        // Any x passed in is replaced by -1500, so the panel always moves to the same x; y and z
        // come from _Pos.
        _Pos.x = -1500;
        TweenPosition.Begin(gameObject, _Duration, _Pos);
    }

    public void View(float _Duration, Vector3 _Pos)
    {
        // Unlike CreateEffect, this leaves EFFPLAY unchanged, so clicks stay live during the
        // tween, but EffectEnd still enables the component when it finishes.
        TweenPosition tmp = TweenPosition.Begin(gameObject, _Duration, _Pos);
        tmp.eventReceiver = gameObject;
        tmp.callWhenFinished = "EffectEnd";
    }

    /// <summary>
    /// Tween callback named through callWhenFinished. It unlocks clicks and turns Update back on.
    /// </summary>
    void EffectEnd()
    {
        EFFPLAY = false;
        this.enabled = true;
    }

    public void DestroyEffect(float _Duration, Vector3 _Pos)
    {
        EFFPLAY = true;
        _Pos.z -= 30;
        TweenPosition tmp = TweenPosition.Begin(gameObject, _Duration, _Pos);
        tmp.eventReceiver = gameObject;
        tmp.callWhenFinished = "EffectEnd";

    }

    void Click_Resume()
    {
        if (!EFFPLAY)
        {
            _Parents.SendMessage("Option_Resume", _Parents, SendMessageOptions.DontRequireReceiver);
        }
    }

    void Click_Restart()
    {
        if (!EFFPLAY)
        {
            _Parents.SendMessage( "Option_Restart", _Parents, SendMessageOptions.DontRequireReceiver);
        }
    }
    void Click_Exit()
    {
        if (!EFFPLAY)
        {
            _Parents.SendMessage("Option_Exit", _Parents, SendMessageOptions.DontRequireReceiver);
        }
    }
    void Click_BGM()
    {
        if (!EFFPLAY)
        {
            SoundManager.obj.MuteSet_BGM();
            BGM.spriteName = SoundManager.obj.MUTE_BGM ? "button_music_off" : "button_music_on";
        }
    }
    void Click_Eff()
    {
        if (!EFFPLAY)
        {
            SoundManager.obj.MuteSet_EFF();
            EFF.spriteName = SoundManager.obj.MUTE_EFF ? "button_sound_off" : "button_sound_on";

        }
    }
    void Click_Help()
    {
        if (!EFFPLAY)
        {
            // Stays disabled while help is shown, until the next tween that finishes calls
            // EffectEnd.
            this.enabled = false;
            BlockManager.obj.Click_Help();


        }
    }

    public void SetTimer()
    {
        // With fewer than 2 diamonds no countdown runs: the label is cleared and recording stops
        // at once.
        if (MyPlayerInfo.Instance.diamond < 2)
        {
            _ContinueLabel.text = string.Empty;
            _YesSprite.alpha = 1f;
            EveryplayController.Instance.StopRecord();
            BlockManager.obj._everyPlayButton.SetActive(EveryplayController.Instance.RECORD);
        }
        else
        {
            _YesSprite.alpha = 1f;
            StartCoroutine(SetTimer_Wait());
        }
    }

    IEnumerator SetTimer_Wait()
    {
        // realtimeSinceStartup is not scaled by Time.timeScale, so the countdown keeps running
        // even when timeScale is 0.
        float time_max = Time.realtimeSinceStartup + 10f;
        float time_current = 10;
        int time_before = -1;
        while (time_current > 0)
        {
            time_current = time_max - Time.realtimeSinceStartup;
            // The tick sound plays once per whole second. On the first frame 9.98 truncates to 9,
            // which differs from -1, so the sound plays and the label shows 9; it plays again when
            // the value drops to 8.
            if (time_before != (int)time_current)
            {
                time_before = (int)time_current;
                SoundManager.obj.Sound_Continue();
            }
            _ContinueLabel.text = ((int)time_current).ToString();
            yield return null;
        }
        _ContinueLabel.text = string.Empty;
        _YesSprite.alpha = 0.5f;
        // When time runs out, recording stops and the record button follows the recorder's state,
        // as in the case with too few diamonds.
        EveryplayController.Instance.StopRecord();
        BlockManager.obj._everyPlayButton.SetActive(EveryplayController.Instance.RECORD);
    }

    void Click_Yes()
    {
        if (!EFFPLAY && gameObject.activeInHierarchy)
        {
            _Parents.SendMessage("Option_Yes", _Parents, SendMessageOptions.DontRequireReceiver);
        }
    }

    void Click_End()
    {
        if (!EFFPLAY)
        {
            _Parents.SendMessage("Option_End", _Parents, SendMessageOptions.DontRequireReceiver);
        }
    }
}
