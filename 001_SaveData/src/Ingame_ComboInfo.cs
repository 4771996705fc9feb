/*
 * One row of the combo display: an icon, a combo count and a colour-prefixed score, plus
 * slide-and-fade tween helpers that Ingame_ComboState calls to show and hide the row.
 */
using UnityEngine;

// 콤보 정보
public class Ingame_ComboInfo : MonoBehaviour
{
    public enum ComboInfo_BlockType
    {
        shield, bow, poison, weaken, potion, sword
    }

    public UISprite _Sprite_Icon;   // typeIcon
    public UILabel _Label_ComboCount;   // 콤보수
    public UILabel _Label_Score;    // 글자 스코어
    public ComboInfo_BlockType _Type;   // 타입
    public int _Count;  // 콤보수
    public int _Score;  // 숫자 스코어
    /// <summary>
    /// Prefix written before the score text. It is set once and kept when later calls pass null.
    /// </summary>
    private string _Color;
    private Vector3 _Pos_HideEnd;
    private float _Duration;

    public void InfoSet(ComboInfo_BlockType type, int count, int score, string color)
    {
        _Color = (color == null) ? _Color : color;

        _Count = count;
        _Score = score;
        _Type = type;

        // The enum name becomes part of the sprite name, so bow gives combo_icon_bow.
        _Sprite_Icon.spriteName = "combo_icon_" + type;
        _Label_ComboCount.text = count.ToString();
        _Label_Score.text = _Color + score.ToString();
    }
    public void InfoHide(Vector3 move_pos, Vector3 end_pos, float duration)
    {
        // Only an active row is hidden. The tween moves it to move_pos while it fades out, then
        // InfoHideEnd snaps it to end_pos and deactivates it.
        if (gameObject.activeInHierarchy)
        {
            _Pos_HideEnd = end_pos;
            TweenPosition tween = TweenPosition.Begin(gameObject, duration, move_pos);
            TweenAlpha.Begin(gameObject, duration, 0);
            tween.method = UITweener.Method.EaseIn;
            tween.eventReceiver = gameObject;
            tween.callWhenFinished = "InfoHideEnd";
        }
    }
    void InfoHideEnd()
    {
        transform.localPosition = _Pos_HideEnd;
        gameObject.SetActive(false);
    }
    public void InfoView(Vector3 move_pos, float duration)
    {
        // An active row is left where it is, so repeated calls do not restart its tween.
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
            TweenPosition.Begin(gameObject, duration, move_pos).method = UITweener.Method.EaseIn;
            TweenAlpha.Begin(gameObject, duration, 1);
        }
    }
}
