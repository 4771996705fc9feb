/*
 * Handles the player side of a colour-matching battle. Each matched colour goes through
 * ComboCheck, which adds block score and builds that colour's combo. A match then either heals or
 * rolls attack and skill damage from the colour's level table, and the damage is handed to
 * MonsterInfo. Monster hits travel the other way through MonsterAttack: HP drops, the board
 * shakes, and a pooled damage label and hit effect appear. Combo state lives in _CheckCombo and is
 * shown through _ComboState. ComboSave and ComboInit bracket a turn so that colours left unmatched
 * lose their combo, and HpCrisis keeps the low-HP warning sound in step with every HP change.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PlayerInfo : MonoBehaviour
{
    public Ingame_ComboState _ComboState;
    public Ingame_hp _PlayerHP;
    public UILabel _Score;
    public Ingame_Critical _CriticalGauge;
    public int _BlockRemoveScore = 10;
    public Camera _3dCamera;
    public Vector3 _CamPos;
    /// <summary>
    /// Awake sets this to the most recent instance, and other code reaches the player through
    /// PlayerInfo.obj.
    /// </summary>
    public static PlayerInfo obj;
    public UILabel _DamageLabel;
    public GameObject _PlayerHitEffect;
    public GameObject _PlayerHitEffect_Bite;
    public GameObject _PlayerHitEffect_Slash;
    public GameObject _PlayerHitEffect_Hit;
    public GameObject _SkillEff_Sword;
    public GameObject _SkillEff_Bow;
    public GameObject _SkillEff_Posion;
    public GameObject _SkillEff_Weaken;
    public GameObject _Shkill_Shield;
    /// <summary>
    /// There is one row per colour, using the index from ComboCheck (Blue 0, Gold 1, Green 2,
    /// Purple 3, Red 4, White 5). Column 0 counts matches in the current combo, and column 1 sums
    /// the damage or healing they produced.
    /// </summary>
    public int[,] _CheckCombo = new int[6, 2];
    /// <summary>
    /// ComboSave takes this snapshot, and ComboInit compares each row's count against it to find
    /// colours not matched since then.
    /// </summary>
    private int[,] _CheckCombo_before = new int[6, 2];
    private Vector3 _EffPos = new Vector3(0, -0.3f, -1.5f);
    private Vector3 _EffRot = new Vector3(0, 0, -45f);
    /// <summary>
    /// Three pooled damage labels and hit effects, one for each slot index i that SetHitEff and
    /// MonsterAttack use.
    /// </summary>
    private UILabel[] _List_Damage = new UILabel[3];
    private GameObject[] _List_HitEff = new GameObject[3];
    private Vector3 _LabelPos = new Vector3(-50, 0, -120);
    private Vector3 _LabelPos_To = new Vector3(-50, 100, -120);
    public float _ShakeRange = 0.2f;
    public int _ShckeCount = 20;
    public int _HpCount = 2;
    public float _MatchWait = 0.07f;
    public static int[] _TargetInfo = new int[3];
    /// <summary>
    /// Per-colour skill tables: the row is the combo level from 0 to 29, and the column is a
    /// SkillIndex value.
    /// </summary>
    public static int[,] _Skill_Bow = new int[30, 9];
    public static int[,] _Skill_Poison = new int[30, 9];
    public static int[,] _Skill_Shield = new int[30, 9];
    public static int[,] _Skill_Sword = new int[30, 9];
    public static int[,] _Skill_Weaken = new int[30, 9];
    public enum SkillIndex
    {
        comboCount = 0,
        attackRate = 1,
        attackDamageBase = 2,
        attackDamageRandom = 3,
        skillRate = 4,
        skillDamageBase = 5,
        skillDamageRandom = 6,
        skillEffectValue = 7,
        skillCount = 8
    }
    /// <summary>
    /// Awake resets these statics, so each new instance starts its score, turn and pending-wait
    /// counts from zero.
    /// </summary>
    public static int _TotalScore = 0;
    public static int _TurnCount = 0;
    public static int _WaitCount = 0;

    /// <summary>
    /// Clones the damage label three times, parents each copy here at _LabelPos with scale 3 and
    /// hides it until MonsterAttack shows it. Other code must not use PlayerInfo.obj before this
    /// runs.
    /// </summary>
    void Awake()
    {
        obj = this;
        _TotalScore = 0;
        _TurnCount = 0;
        _WaitCount = 0;
        this._Score.text = "0";
        this._CamPos = _3dCamera.transform.localPosition;
        for (int i = 0; i < 3; i++)
        {
            this._List_Damage[i] = ((GameObject)GameObject.Instantiate(this._DamageLabel.gameObject)).GetComponent<UILabel>();
            this._List_Damage[i].transform.parent = transform;
            this._List_Damage[i].transform.localPosition = this._LabelPos;
            this._List_Damage[i].transform.localScale = Vector3.one * 3f;
            this._List_Damage[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Keys 1 to 5 feed a colour match straight into ComboCheck with no delay. Minus and equals
    /// change HP by 10 and recheck the warning, and B fills the critical gauge.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            ComboCheck("White", Vector3.zero, 0);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            ComboCheck("Gold", Vector3.zero, 0);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            ComboCheck("Blue", Vector3.zero, 0);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            ComboCheck("Green", Vector3.zero, 0);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            ComboCheck("Purple", Vector3.zero, 0);
        }
        else if (Input.GetKeyDown(KeyCode.Minus))
        {
            PlayerInfo.obj._PlayerHP.HP_Damage2(10);
            this.HpCrisis();
        }
        else if (Input.GetKeyDown(KeyCode.B))
        {
            PlayerInfo.obj._CriticalGauge.CountSetMax();
        }
        else if (Input.GetKeyDown(KeyCode.Equals))
        {
            this._PlayerHP.HP_Recovery(10);
            this.HpCrisis();
        }
    }


    /// <summary>
    /// Prepares slot i for MonsterAttack, so it must be called for that slot first. The type must
    /// be claw, bite, slash, smash or hit, otherwise res stays null. Smash and hit share one
    /// prefab, and the clone starts hidden at _EffPos.
    /// </summary>
    public void SetHitEff(int i, string type)
    {
        GameObject res = null;
        switch (type)
        {
            case "claw":
                res = this._PlayerHitEffect;
                break;
            case "bite":
                res = this._PlayerHitEffect_Bite;
                break;
            case "slash":
                res = this._PlayerHitEffect_Slash;
                break;
            case "smash":
            case "hit":
                res = this._PlayerHitEffect_Hit;
                break;
        }
        this._List_HitEff[i] = ((GameObject)GameObject.Instantiate(res));
        this._List_HitEff[i].transform.localScale = Vector3.one;
        this._List_HitEff[i].transform.localPosition = this._EffPos;
        this._List_HitEff[i].SetActive(false);
    }
    public void MonsterAttack(int atk, string type, int i)
    {
        StartCoroutine(this.MonsterAttack_Wait(atk, type, i));
    }
    /// <summary>
    /// HP drops and the warning is rechecked before the board shake starts, then the sound, effect
    /// and label all start in the same frame. Only the label is hidden after one second; the hit
    /// effect is left active.
    /// </summary>
    IEnumerator MonsterAttack_Wait(int atk, string type, int i)
    {
        this._PlayerHP.HP_Damage(atk);
        this.HpCrisis();
        StartCoroutine(this.MonsterAttack_Wait());
        switch (type)
        {
            case "claw":
                SoundManager.obj.Sound_Atk_Claw();
                break;
            case "bite":
                SoundManager.obj.Sound_Atk_Bite();
                break;
            case "slash":
                SoundManager.obj.Sound_Atk_Slash();
                break;
            case "hit":
                SoundManager.obj.Sound_Atk_Hit();
                break;
            case "smash":
                SoundManager.obj.Sound_Atk_Smash();
                break;
        }
        _EffRot.z = UnityEngine.Random.Range(-45f, 45f);
        // Claw and slash get a random tilt between -45 and 45 degrees around z; every other type
        // is shown unrotated.
        this._List_HitEff[i].transform.localRotation = (type == "claw" || type == "slash") ? Quaternion.Euler(this._EffRot) : Quaternion.Euler(Vector3.zero);
        this._List_HitEff[i].SetActive(true);
        this._List_Damage[i].text = "-" + atk;
        this._List_Damage[i].transform.localPosition = this._LabelPos;
        this._List_Damage[i].gameObject.SetActive(true);
        // The label rises from y 0 to y 100 over one second, which matches the wait below. Its
        // position is reset just above so that a reused slot starts low again.
        TweenPosition.Begin(this._List_Damage[i].gameObject, 1f, this._LabelPos_To);
        yield return new WaitForSeconds(1f);
        this._List_Damage[i].gameObject.SetActive(false);
        yield break;
    }
    public void ShakeBoard()
    {
        StartCoroutine(ShakeBoard_Wait());
    }
    /// <summary>
    /// Jitters the board for a fixed 30 frames, with a fresh random offset of up to _ShakeRange on
    /// x and y each frame. It then snaps the board back to the origin.
    /// </summary>
    IEnumerator ShakeBoard_Wait()
    {
        int cnt = 0;
        Vector3 newPos = new Vector3();
        while (cnt++ < 30)
        {
            newPos.x = UnityEngine.Random.Range(-_ShakeRange, _ShakeRange);
            newPos.y = UnityEngine.Random.Range(-_ShakeRange, _ShakeRange);
            newPos.z = 0;
            BlockManager.obj.transform.localPosition = newPos;
            yield return null;
        }
        BlockManager.obj.transform.localPosition = Vector2.zero;
        yield break;

    }
    /// <summary>
    /// Same shake as ShakeBoard_Wait but lasting _ShckeCount frames; MonsterAttack_Wait starts this
    /// overload on every monster hit.
    /// </summary>
    IEnumerator MonsterAttack_Wait()
    {
        int cnt = 0;
        Vector3 newPos = new Vector3();
        while (cnt++ < this._ShckeCount)
        {
            newPos.x = UnityEngine.Random.Range(-_ShakeRange, _ShakeRange);
            newPos.y = UnityEngine.Random.Range(-_ShakeRange, _ShakeRange);
            newPos.z = 0;
            BlockManager.obj.transform.localPosition = newPos;
            yield return null;
        }
        BlockManager.obj.transform.localPosition = Vector2.zero;
        yield break;

    }
    /// <summary>
    /// A score of 0 means a plain block removal worth _BlockRemoveScore (for example 10). Any other
    /// value, negative included, is added as given.
    /// </summary>
    public void SetTargetScore(int score)
    {
        if (score != 0)
        {
            _TotalScore += score;
            this._Score.text = _TotalScore.ToString();
        }
        else
        {
            _TotalScore += _BlockRemoveScore;
            this._Score.text = _TotalScore.ToString();
        }
    }
    /// <summary>
    /// Clears every colour's combo and the snapshot together, then refreshes the display.
    /// </summary>
    public void ComboInit2()
    {
        for (int i = 0; i < 6; i++)
        {
            this._CheckCombo_before[i, 0] = this._CheckCombo[i, 0] = 0;
            this._CheckCombo_before[i, 1] = this._CheckCombo[i, 1] = 0;
        }
        this._ComboState.SetState(this._CheckCombo);
    }
    /// <summary>
    /// Returns the same colour index that ComboCheck uses, or -1 for any other tag.
    /// </summary>
    private int CheckType(string tag)
    {
        int type = -1;
        switch (tag)
        {
            case "Blue":
                type = 0;
                break;
            case "Gold":
                type = 1;
                break;
            case "Green":
                type = 2;
                break;
            case "Purple":
                type = 3;
                break;
            case "Red":
                type = 4;
                break;
            case "White":
                type = 5;
                break;
        }
        return type;
    }
    /// <summary>
    /// Records the current combos as the baseline for the next ComboInit.
    /// </summary>
    public void ComboSave()
    {
        for (int i = 0; i < 6; i++)
        {
            this._CheckCombo_before[i, 0] = this._CheckCombo[i, 0];
            this._CheckCombo_before[i, 1] = this._CheckCombo[i, 1];
        }
        this._ComboState.SetState(this._CheckCombo);
    }
    /// <summary>
    /// Ends the combo only for colours whose count still equals the saved one. For example, a saved
    /// Blue of 3 that is now 5 keeps 5, while a saved Gold of 2 that is still 2 resets to 0. Call
    /// ComboSave beforehand so the baseline is current.
    /// </summary>
    public void ComboInit()
    {
        for (int i = 0; i < 6; i++)
        {
            if (this._CheckCombo_before[i, 0] == this._CheckCombo[i, 0])
            {
                this._CheckCombo_before[i, 0] = this._CheckCombo[i, 0] = 0;
                this._CheckCombo_before[i, 1] = this._CheckCombo[i, 1] = 0;
            }
        }
        this._ComboState.SetState(this._CheckCombo);
    }
    //combocheck with previous combo's falloutfinish
    public void ComboCheckWait(string tag, Vector3 delpos)
    {
        StartCoroutine(Wait(tag, delpos));
    }
    /// <summary>
    /// Each overlapping call gets a later delay. With _MatchWait at 0.07, the first pending call
    /// gets 0, the second 0.07 and the third 0.14. ComboCheck runs at once and only receives the
    /// delay; the counter drops after that delay passes, so the spacing holds while calls overlap.
    /// </summary>
    IEnumerator Wait(string tag, Vector3 delpos)
    {
        float wait = (_WaitCount++) * _MatchWait;
        ComboCheck(tag, delpos, wait);
        yield return new WaitForSeconds(wait);
        _WaitCount--;

    }
    /// <summary>
    /// Every call adds block score and ticks the critical gauge. Red heals _HpCount and adds it to
    /// its combo directly, without refreshing _ComboState. Other colours go through DamageCheck
    /// with their own table and effect, and an unknown tag only scores.
    /// </summary>
    public void ComboCheck(string tag, Vector3 delpos, float Wait)
    {

        SetTargetScore(0);
        int type = -1;

        this._CriticalGauge.CountSet();
        switch (tag)
        {
            case "Blue": //방 어
                type = 0;
                this.DamageCheck(ref type, _Skill_Shield, delpos, _Shkill_Shield, Wait);
                break;
            case "Gold": // 원 거 리 
                type = 1;
                this.DamageCheck(ref type, _Skill_Bow, delpos, _SkillEff_Bow, Wait);
                break;
            case "Green": // 중 독 
                type = 2;
                this.DamageCheck(ref type, _Skill_Poison, delpos, _SkillEff_Posion, Wait);
                break;
            case "Purple": // 약 화 
                type = 3;
                this.DamageCheck(ref type, _Skill_Weaken, delpos, _SkillEff_Weaken, Wait);
                break;
            case "Red": // 회 복 
                type = 4;
                this._PlayerHP.HP_Recovery(this._HpCount);
                this.HpCrisis();
                this._CheckCombo[type, 1] += this._HpCount;
                this._CheckCombo[type, 0]++;
                break;
            case "White": // 근 거 리 
                type = 5;
                this.DamageCheck(ref type, _Skill_Sword, delpos, _SkillEff_Sword, Wait);
                break;
            default:
                break;
        }

    }
    /// <summary>
    /// A hit and a miss both raise the colour's combo count, which may also raise
    /// BlockManager.bestCombo.
    /// </summary>
    void DamageCheck(ref int type, int[,] skill, Vector3 delpos, GameObject eff, float wait_time)
    {
        // The combo count picks the table row, capped at 29; for example, a combo of 45 uses row
        // 29.
        int lv = (this._CheckCombo[type, 0] < 30) ? this._CheckCombo[type, 0] : 29;
        // rand runs from 0 to 99 and the check is <=, so a rate of 50 succeeds on 51 of 100 draws
        // and a rate of 100 always succeeds.
        int rand = UnityEngine.Random.Range(0, 100);

        //타격판정
        if (rand <= skill[lv, (int)SkillIndex.attackRate])
        {
            // Only the random part is scaled by Ingame_Critical._Mul, and the result is then
            // truncated by the int cast. For example, with base 10, random 5 and a multiplier of
            // 2, the roll is 0 to 5 and the damage is 10 to 20.
            int dmg = (int)(skill[lv, (int)SkillIndex.attackDamageBase] + UnityEngine.Random.Range(0, skill[lv, (int)SkillIndex.attackDamageRandom] + 1) * Ingame_Critical._Mul);
            this._CheckCombo[type, 1] += dmg;
            rand = UnityEngine.Random.Range(0, 100);
            // A failed skill roll clears eff, which skips the bonus below and sends no effect to
            // MonsterInfo.
            eff = (rand <= skill[lv, (int)SkillIndex.skillRate]) ? eff : null;

            int effValue = 0, effCount = 0;
            //스킬판정
            if (eff != null)
            {
                // The skill bonus uses the same formula with the skill columns. It is added both
                // to the damage sent on and to the colour's combo total.
                int effectDmg = (int)(skill[lv, (int)SkillIndex.skillDamageBase] +
                                UnityEngine.Random.Range(0, skill[lv, (int)SkillIndex.skillDamageRandom] + 1) *
                                Ingame_Critical._Mul);
                this._CheckCombo[type, 1] += effectDmg;
                dmg += effectDmg;
                // effCount reads skillCount and effValue reads skillEffectValue, and they are
                // passed on in that order.
                effCount = skill[lv, (int)SkillIndex.skillCount];
                effValue = skill[lv, (int)SkillIndex.skillEffectValue];
            }

            // type, damage, script
            if (type == 1)
                MonsterInfo.obj.ShootDamage_Bow(dmg, type, delpos, eff, wait_time);
            else if (type == 2)
            {
                // Poison and weaken are the only colours that receive count and value, and both
                // stay 0 when the skill roll failed.
                MonsterInfo.obj.ShootDamage_Posion(dmg, type, delpos, eff, effCount, effValue, wait_time);
            }
            else if (type == 3)
            {
                MonsterInfo.obj.ShootDamage_Weaken(dmg, type, delpos, eff, effCount, effValue, wait_time);
            }
            else if (type == 0)
                MonsterInfo.obj.ShootDamage_Shield(dmg, type, delpos, eff, wait_time);
            else
                MonsterInfo.obj.ShootDamage(dmg, type, delpos, eff, wait_time);
        }
        else
        {
            // A miss still reaches MonsterInfo with 0 damage and no effect, and it still extends
            // the combo below.
            MonsterInfo.obj.ShootDamage(0, type, delpos, null, wait_time);
        }
        this._CheckCombo[type, 0]++;
        if (BlockManager.bestCombo < this._CheckCombo[type, 0])
        {
            BlockManager.bestCombo = this._CheckCombo[type, 0];
        }
        this._ComboState.SetState(type, this._CheckCombo[type, 0], this._CheckCombo[type, 1]);

    }

    /// <summary>
    /// Plays the low-HP warning when HP is at or below _PlayerHP._per and stops it above that;
    /// every HP change in this class is followed by this check.
    /// </summary>
    public void HpCrisis()
    {
        if (Ingame_hp._PlayerHp <= this._PlayerHP._per)
        {
            SoundManager.obj.Sound_HpWarning_Play();
        }
        else if (Ingame_hp._PlayerHp > this._PlayerHP._per)
        {
            SoundManager.obj.Sound_HpWarning_Stop();
        }
    }
    public void PlayerLose()
    {
        SoundManager.obj.Sound_HpWarning_Stop();
    }
    /// <summary>
    /// Restores HP from per through Ingame_hp and resumes the monsters. It then rechecks HP, so the
    /// warning plays again if HP is still low.
    /// </summary>
    public void Continue(float per)
    {
        this._PlayerHP.Continue(per);
        SoundManager.obj.Sound_HpWarning_Stop();
        MonsterManager.obj.Continue();
        HpCrisis();
    }
}
