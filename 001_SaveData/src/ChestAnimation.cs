/*
 * Plays a chest-opening effect: one second after start it plays the "open" animation, and a second
 * later it spawns a copy of _Label showing "+_Value", which rises 100 units and fades.
 */
using UnityEngine;
using System.Collections;

public class ChestAnimation : MonoBehaviour {
    public UILabel _Label;
    public int _Value;
    public int _Index;
    public bool _Epic;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1.0f);
        animation.Play("open");

        yield return new WaitForSeconds(1.0f);
        var tmp = Instantiate(_Label.gameObject) as GameObject;
        tmp.transform.parent = MonsterInfo.obj.transform;
        if (_Epic)
        {
            tmp.transform.localPosition = new Vector3(0, 900, 0);
        }
        else
        {
            // Non-epic chests take a slot position by _Index, so _Index must be within
            // _DamagePosBase.
            tmp.transform.localPosition = MonsterInfo.obj._DamagePosBase[_Index];
        }
        tmp.transform.localScale = Vector3.one;

        var tmp_v = tmp.transform.localPosition;
        tmp_v.y += 100;
        var label = tmp.GetComponent<UILabel>();
        label.text = "+" + _Value;
        TweenPosition.Begin(tmp, 1.0f, tmp_v);

        // The fade starts half a second into the one-second rise.
        TweenAlpha.Begin(tmp, 1.0f, 0.0f).delay = 0.5f;

        Destroy(tmp, 1.2f);
    }
}
