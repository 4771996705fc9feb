/*
 * Drives a clickable chest. The first click plays the open animation and, after one second, awards
 * the epic drop that MonsterManager names, while later clicks pay out a hidden gold bonus in steps
 * of 10. Start decides once, with a roll of 0 to 100 that must be below 50, whether that bonus
 * exists, and if so builds its floating label and effect under MonsterInfo. Gold_Current goes from
 * -1 (unopened) to 0 when opening starts, then counts the bonus gold paid, and OPEN blocks clicks
 * while the opening coroutine runs.
 */
using UnityEngine;
using System.Collections;

public class ChestEpic : MonoBehaviour
{
    public GameObject Eff;
    GameObject eff;

    public UILabel _Label;
    public UILabel label;
    Vector3 origin_pos;
    Vector3 goal_pos;

    int Gold_Min;
    int Gold_Max;

    /// <summary>
    /// -1 marks an unopened chest, and OnMouseDown uses it to tell the first click from bonus
    /// clicks.
    /// </summary>
    int Gold_Current = -1;
    /// <summary>
    /// Stays 0 when the bonus roll fails, which stops bonus clicks and makes Open disable this
    /// component.
    /// </summary>
    public int Gold_Gain;
    bool OPEN = false;
    public GameObject _GainEff;

    void Start()
    {
        int rnd = Random.Range(0, 101);
        if (rnd < 50) // 50%확률로 나옴
        {
            switch (BlockManager.obj._GameMode)
            {
                case GameModeData.ModeType.Normal:
                    Gold_Min = 30;
                    Gold_Max = 60;
                    break;
                case GameModeData.ModeType.Nightmare:
                    Gold_Min = 30;
                    Gold_Max = 100;
                    break;
                case GameModeData.ModeType.Hardcore:
                    Gold_Min = 50;
                    Gold_Max = 200;
                    break;
            }

            // Unity's int Random.Range excludes the upper bound, so Normal yields 30 to 59,
            // Nightmare 30 to 99 and Hardcore 50 to 199.
            Gold_Gain = Random.Range(Gold_Min, Gold_Max);


            label = (Instantiate(_Label.gameObject) as GameObject).GetComponent<UILabel>();
            label.transform.parent = MonsterInfo.obj.transform;
            label.transform.localPosition = new Vector3(0, 950, 0);
            label.transform.localScale = Vector3.one;
            // On every bonus click the label and effect restart from origin_pos and tween 100
            // units up to goal_pos.
            origin_pos = label.transform.localPosition;
            Vector3 goal_target = origin_pos;
            goal_target.y += 100;
            goal_pos = goal_target;
            label.gameObject.SetActive(false);


            eff = Instantiate(Eff.gameObject) as GameObject;
            eff.transform.parent = MonsterInfo.obj.transform;
            eff.transform.localPosition = new Vector3(0, 950, 0);
            eff.transform.localScale = Vector3.one;
            eff.SetActive(false);
        }
    }

    void Update()
    {
        if (label != null)
        {
            // Hides label and effect only once the one-second tween lands exactly on goal_pos, so
            // a click before then restarts the tween and keeps them shown.
            if (label.gameObject.activeInHierarchy && label.transform.localPosition == goal_pos)
            {
                label.gameObject.SetActive(false);
                eff.gameObject.SetActive(false);
            }
        }
    }

    void OnMouseDown()
    {
        if (!OPEN)
        {
            if (Gold_Current == -1)
            {
                Gold_Current = 0;
                StartCoroutine (Open());
            }
            else if (Gold_Current < Gold_Gain)
            {
                // Each bonus click pays 10 gold until Gold_Current reaches Gold_Gain, so the last
                // step can overshoot: with Gold_Gain 45, five clicks bring the total to 10, 20,
                // 30, 40 and 50, and the label shows that running total.
                animation.Play("close");
                animation.Play("open");
                SoundManager.obj.Sound_ChestOpen();
                if (!eff.activeInHierarchy)
                    eff.SetActive(true);

                if (!label.gameObject.activeInHierarchy)
                    label.gameObject.SetActive(true);

                MyPlayerInfo.Instance.AddGold(10);
                MonsterManager.obj.GainItem_Set();
                Gold_Current += 10;

                label.transform.localPosition = origin_pos;
                label.text = "+" + Gold_Current;
                TweenPosition.Begin(label.gameObject, 1, goal_pos);

                eff.transform.localPosition = origin_pos;
                TweenPosition.Begin(eff.gameObject, 1, goal_pos);

                SoundManager.obj.Sound_GetItem();
            }
        }
    }

    IEnumerator Open()
    {
        OPEN = true;
        animation.Play("open");
        _GainEff.SetActive(true);
        SoundManager.obj.Sound_ChestOpen();
        yield return new WaitForSeconds(1f);

        // A separate label at y 900 shows the drop value and is destroyed after 1.2 seconds, just
        // after its one-second tween ends; the bonus label field is not touched.
        GameObject tmp = Instantiate(_Label.gameObject) as GameObject;
        tmp.transform.parent = MonsterInfo.obj.transform;
        tmp.transform.localPosition = new Vector3(0, 900, 0);
        tmp.transform.localScale = Vector3.one;
        Vector3 tmp_v = tmp.transform.localPosition;
        tmp_v.y += 100;
        UILabel label = tmp.GetComponent<UILabel>();
        label.text = "+" + MonsterManager.obj._EpicDropValue;
        TweenPosition.Begin(tmp, 1f, tmp_v);
        Destroy(tmp, 1.2f);


        // The chest name picks the currency. Any other name grants nothing, but the gain effect
        // and sound below still play.
        switch (MonsterManager.obj._EpicChestName)
        {
            case "Epic_Chest_Gold":
                MyPlayerInfo.Instance.AddGold(MonsterManager.obj._EpicDropValue); break;
            case "Epic_Chest_Diamond":
                MyPlayerInfo.Instance.AddDiamond(MonsterManager.obj._EpicDropValue); break;
            case "Epic_Chest_Heart":
                MyPlayerInfo.Instance.AddHeart(MonsterManager.obj._EpicDropValue, false, "ChestEpic"); break;
        }
        MonsterManager.obj.GainItem_Set();
        SoundManager.obj.Sound_GetItem();

        // Without a bonus the chest has nothing left to do after opening.
        if(Gold_Gain == 0)
            this.enabled = false;

        OPEN = false;
    }
}
