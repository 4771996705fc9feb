/*
 * Fades in the sprite that _NameList[index] names over _FadeTime. Only index 0 receives EndEvent,
 * which fades the sprite out and destroys it; with _FadeTime 1, destruction comes 6 seconds after
 * the fade-in ends.
 */
using UnityEngine;

public class PopUp : MonoBehaviour
{

    public int index;
    public UISprite _Sprite;
    public string[] _NameList;
    public float _FadeTime = 1f;
    // Use this for initialization
    void Start()
    {
        this._Sprite.spriteName = this._NameList[index];
        this._Sprite.alpha = 0;
        TweenAlpha tween = TweenAlpha.Begin(this._Sprite.gameObject, this._FadeTime, 1f);
        tween.eventReceiver = this.gameObject;
        if (index == 0)
        {
            tween.callWhenFinished = "EndEvent";
        }
    }
    void EndEvent()
    {
        // The fade-out waits 2 seconds and lasts twice _FadeTime, and the destroy timer leaves a
        // margin after it.
        TweenAlpha.Begin(this._Sprite.gameObject, _FadeTime * 2, 0f).delay = 2;
        Destroy(gameObject, this._FadeTime * 2 + 4f);
    }
}
