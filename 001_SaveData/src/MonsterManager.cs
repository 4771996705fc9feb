/*
 * Runs up to three monster slots in a battle scene. MonsterSet loads each monster prefab from
 * Resources by its MonsterCode, places it in a slot layout, gives chest drops to random monsters
 * and applies the last played boosters. MonsterAttack queues attack waves as coroutines that run
 * in call order. Each wave moves eligible monsters forward, plays an attack or a skill, damages
 * the player and moves them back. Hit and death coroutines drive the Animator through its
 * "_MotionNum" integer. Public static flags and counters are shared with BlockManager and
 * MonsterInfo, so other classes can see when attacks, skills and hits are running.
 */
using UnityEngine;
using System.Collections;

public class MonsterManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the latest instance; other classes use it to reach the manager.
    /// </summary>
    public static MonsterManager obj;

    //몬스터 UI InfoBox
    public MonsterInfo _MonsterInfo;
    //슬롯
    public Vector3[] Slot2;
    /// <summary>
    /// Working layout that MonsterSet rewrites from Slot2 or by changing z; SlotInit restores it
    /// from Slot3_Init before each setup so the changes don't pile up.
    /// </summary>
    public Vector3[] Slot3;
    /// <summary>
    /// Euler angles for each slot, applied on spawn and on the way back from an attack; the forward
    /// tween turns every attacker to entry 0 instead.
    /// </summary>
    public Vector3[] _Slot3_R;
    //몬스터 리스트
    public GameObject[] _MonsterList;

    //몬스터 공격 모션 애니메이션 길이 체크
    public MonsterClick[] _SkillMotion_Time;
    //몬스터 설정 정보
    public Monster[] _MonsterSetup = new Monster[3];
    /// <summary>
    /// Filled by MonsterSet from each spawned prefab, with the same slot index as _MonsterList.
    /// </summary>
    private Animator[] _MonsterAnimator;
    private Ray ray;
    private RaycastHit hit;
    public Camera _3dCam;
    private GameObject tmp;

    /// <summary>
    /// Copy of the inspector layout taken in Awake, before MonsterSet changes Slot3.
    /// </summary>
    private Vector3[] Slot3_Init;
    
    //보상 골드,다이아몬드,생명
    public UILabel _LabelGold;
    public UILabel _LabelDiamond;
    public UILabel _LabelHeart;

    //아이템 드롭타입
    public ItemRate[] _ItemSetup = new ItemRate[3];
    //드롭아이템 셔플
    private char[] _Split = new char[] { '_' }, _SplitCode = new char[] { '_' };
    public Vector3 _MicroLocalScale = new Vector3(0.7f, 0.7f, 0.7f);
    /// <summary>
    /// Order in which monsters are offered drops; ItemSet shuffles it in place and never resets it,
    /// so each shuffle starts from the previous order.
    /// </summary>
    private int[] _ItemIndex = new int[] { 0, 1, 2 };

    //몬스터 진동 범위
    public float _ShakeRange = 0.2f;
    //몬스터 진동 회수
    public int _ShckeCount = 20;
    //몬스터 공격 애니 터지는 시점 z값
    public float _AttackPoz_Z = 2f;
    //몬스터 공격 애니 움직이는 시간
    public float _MoveDuration = 0.3f;

    //몬스터 선택 애니메이션 
    private static int _Idle = Animator.StringToHash("Base Layer.idle");
    private static int _Atk = Animator.StringToHash("Base Layer.Attack");
    private static int _Die = Animator.StringToHash("Base Layer.Die");
    private static int _SkillMotion = Animator.StringToHash("Base Layer.SkillMotion");
    //현재 몬스터가 공격타이밍과 스킬 타이밍은 분리 되어 있음
    public static bool MONSTER_ATK = false, MONSTER_SKILL = false, _MONSTER_HIT = false;
    
    //공격위치
    private Vector3[] _AttackPos;
    /// <summary>
    /// Ticket pair for attack waves: _AttackCount is the next ticket issued and _CurrentCount the
    /// ticket now allowed to run.
    /// </summary>
    private int _AttackCount;
    private int _CurrentCount;
    /// <summary>
    /// Set while a MonsterHit_Wait is still waiting for its turn; the last hit coroutine keeps
    /// waiting while it is set.
    /// </summary>
    private bool HIT_WAIT;

    public GameObject _DieEffect, _ClearItemEff, _DownChestEff;
    /// <summary>
    /// Easing curve for the clear chest dropping into place in ClearItem_Set.
    /// </summary>
    public AnimationCurve _Down;
    public string _EpicChestName;
    public int _EpicDropValue;
    /// <summary>
    /// Static count of shots in flight, changed by other code; attack and hit waits loop until it
    /// is zero. Awake resets it because a static value outlives the scene's objects.
    /// </summary>
    public static int _ShootCnt = 0;
    /// <summary>
    /// Speed factor from the SpeedUp booster: Animator speed during attacks and the divisor for
    /// attack waits, e.g. 2 turns the 0.3 s move into 0.15 s.
    /// </summary>
    public float SkipFrame = 1f;
    /// <summary>
    /// Hit tickets per slot for MonsterHit_Wait: issued and finished.
    /// </summary>
    private int[] _HitCountList = new int[] { 0, 0, 0 }, _HitCountList_Current = new int[] { 0, 0, 0 };
    /// <summary>
    /// Hits taken per slot, used by MonsterHit_Wait2 to alternate between the two hit motions.
    /// </summary>
    private int[] _DamageCount = new int[] { 0, 0, 0 };
    /// <summary>
    /// Per-slot flag for a running hit reaction. MonsterHit ignores new hits while it is set, and
    /// the end of an attack wave clears all three.
    /// </summary>
    private bool[] INDEX_END = new bool[] { false, false, false };

    [System.Serializable]
    public class Monster_Skill
    {
        //스킬 구조
        public MonsterCode_Skill _Skill;
        //락타입
        public LockType _LockType;
        //스킬 확률
        public int _Rate;
        //체크할 갯수
        public int _CheckCount;
    }

    [System.Serializable]
    public class Monster
    {
        //몬스터 코드
        public MonsterCode _Code;
        //Hp
        public int _Hp, _Atk, _AtkRandom, _TurnCount;
        
        //몬스터 스킬 설정
        public Monster_Skill _Skill;
        public string _AtkType;
        public int _Hp_Current, _TurnCount_Current, _Posion_Current;
        public float _Posion_Percent;
        public int _Weaken_Current;
        public float _Weaken_Percent;

        public Vector3 _EffPos_revision;
        //드롭타입
        public ItemRate _Drop;
    }
    [System.Serializable]
    public class ItemRate
    {
        //드롭타입
        public ItemType _DropType;
        public int _DropRate;
        public int _DropValue;
        public string _Chest;
    }
    /// <summary>
    /// Sizes the per-slot arrays for exactly three monsters and snapshots the first three Slot3
    /// entries, so Slot3 needs at least three elements.
    /// </summary>
    void Awake()
    {
        obj = this;

        _MonsterList = new GameObject[3];
        _SkillMotion_Time = new MonsterClick[3];
        _MonsterAnimator = new Animator[3];
        _AttackPos = new Vector3[3];

        Slot3_Init = new Vector3[Slot3.Length];
        Slot3_Init[0] = Slot3[0];
        Slot3_Init[1] = Slot3[1];
        Slot3_Init[2] = Slot3[2];

        StopCoroutine("MonsterHit_Wait");
        _ShootCnt = 0;
    }
    /// <summary>
    /// E starts the death coroutine for every slot (MonsterDie skips slots already None); Escape
    /// opens the pause through BlockManager.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            for (int i = 0; i < 3; i++)
            {
                StartCoroutine(MonsterDie(i));
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BlockManager.obj.Click_Pause();
        }
    }
    /// <summary>
    /// On a left click while the item shop is closed, casts a 100-unit ray from the 3D camera. A
    /// collider named "Monster_&lt;n&gt;" makes slot n the target; the text after the underscore
    /// must parse as an int.
    /// </summary>
    private void TargetCheck()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if(!ItemShop.ITEM_SHOP)
            {
                ray = _3dCam.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 100))
                {
                    string[] split = hit.collider.transform.name.Split(_Split, System.StringSplitOptions.RemoveEmptyEntries);
                    if (split[0] == "Monster")
                    {
                        _MonsterInfo.TargetSet(int.Parse(split[1]));
                    }
                }
            }
        }
    }
    private void SlotInit()
    {
        Slot3[0] = Slot3_Init[0];
        Slot3[1] = Slot3_Init[1];
        Slot3[2] = Slot3_Init[2];
    }
    /// <summary>
    /// 몬스터 없을시 처리
    /// </summary>
    public void MonsterSet()
    {
        MonsterDel();

        SlotInit();
        int cnt = 0;
        for (int i = 0; i < 3; i++)
        {
            if (_MonsterSetup[i]._Code != MonsterCode.None)
            {
                cnt++;
            }
        }

        int tmp_cnt = 0;
        for (int i = 0; i < 3; i++)
        {
            if (_MonsterSetup[i]._Code == MonsterCode.None)
            {
                // Empty slots get a null entry, which the attack loop and MonsterDel check before
                // touching the object.
                _MonsterList[i] = null;
                continue;    
            }

            if(cnt==2)
            {
                Slot3[i] = Slot2[tmp_cnt];
                if (MonsterInfo.obj != null)
                {
                    MonsterInfo.obj._DamagePosBase[i] = MonsterInfo.obj._DamagePosBase2[tmp_cnt];
                }
                tmp_cnt++;
            }
            else if(cnt==3)
            {
                Slot3[1].z = 0.5f;
                Slot3[2].z = 0.5f;
            }

            // Copied from the final slot position, so the forward move matches the layout chosen
            // above.
            _AttackPos[i] = Slot3[i];
            _AttackPos[i].z -= _AttackPoz_Z;

            string[] split = _MonsterSetup[i]._Code.ToString().Split(_SplitCode, System.StringSplitOptions.RemoveEmptyEntries);

            // The prefab path is "Monster/" plus the enum name; the instance is named only by its
            // slot index.
            tmp = Resources.Load("Monster/" + _MonsterSetup[i]._Code.ToString()) as GameObject;
            _MonsterList[i] = Instantiate(tmp) as GameObject;
            _MonsterList[i].name = i.ToString();
            _MonsterList[i].transform.parent = gameObject.transform;
            _MonsterList[i].transform.localRotation = Quaternion.Euler(_Slot3_R[i]);
            _MonsterList[i].transform.localPosition = Slot3[i];

            _SkillMotion_Time[i] = _MonsterList[i].GetComponent<MonsterClick>();

            if (split[0] == "micro")
            {
                _MonsterList[i].transform.localScale = _MicroLocalScale;
            }
            _MonsterAnimator[i] = _MonsterList[i].GetComponent<Animator>();

            if (_MonsterInfo != null)
            {
                _MonsterInfo.MonsterSet(i, _MonsterSetup[i], _MonsterList[i]);
            }
            // 몬스터 약화 초기화
            _MonsterSetup[i]._Weaken_Percent = 1;
        }
        // Cleared before the booster loop; only the Record booster turns it back on.
        EveryplayController.Instance.RECORD = false;
        // Boosters and drop setup run only when the info UI is assigned.
        if (_MonsterInfo != null)
        {
            _MonsterInfo.TargetManualSet(cnt);

            // UI 정보 체크
            ItemSet();
            // 부스터 사용 세팅
            foreach (var item in MyPlayerInfo.Instance.lastPlayedBoosters)
            {
                switch (item)
                {
                    case BoosterData.BoosterType.SpeedUp:
                        // 게임스킵
                        BoosterData.BoosterInfo speedUpInfInfo = GameData.Instance.boosterData.FindItemInfo(BoosterData.BoosterType.SpeedUp);
                        SkipFrame = speedUpInfInfo.effectValue;
                        break;
                    case BoosterData.BoosterType.Portion:
                        // 체력 20퍼 회복
                        BoosterData.BoosterInfo portionInfInfo = GameData.Instance.boosterData.FindItemInfo(BoosterData.BoosterType.Portion);
                        PlayerInfo.obj._HpCount += portionInfInfo.effectValue;
                        break;
                    case BoosterData.BoosterType.Berserk:
                        // 크리티컬 3턴
                        BoosterData.BoosterInfo berserkPotionInfo = GameData.Instance.boosterData.FindItemInfo(BoosterData.BoosterType.Berserk);
                        PlayerInfo.obj._CriticalGauge._TurnCount += berserkPotionInfo.effectValue;
                        break;
                    case BoosterData.BoosterType.Record:
                        // 스킬 리콜 기록
                        EveryplayController.Instance.RECORD = true;
                        break;
                    case BoosterData.BoosterType.MaxHp:
                        // 최대체력 증가
                        BoosterData.BoosterInfo maxHp = GameData.Instance.boosterData.FindItemInfo(BoosterData.BoosterType.MaxHp);
                        // effectValue is a percent bonus turned into a multiplier, e.g. 20 gives
                        // 1.2.
                        PlayerInfo.obj._PlayerHP._maxHP = (maxHp.effectValue + 100) / 100f;
                        Debug.Log(PlayerInfo.obj._PlayerHP._maxHP);
                        break;
                    case BoosterData.BoosterType.BerserkPoint:
                        // 열정 게이지 증가
                        BoosterData.BoosterInfo berserkpoint = GameData.Instance.boosterData.FindItemInfo(BoosterData.BoosterType.BerserkPoint);
                        // Scales the existing gain and truncates it: gainCount 10 with effectValue
                        // 50 becomes 15.
                        PlayerInfo.obj._CriticalGauge.gainCount = (int)(PlayerInfo.obj._CriticalGauge.gainCount * ((berserkpoint.effectValue + 100) / 100f));
                        break;
                    case BoosterData.BoosterType.BlockSpecial:
                        // 블록 확률 보장 증가
                        BoosterData.BoosterInfo blockSpecial = GameData.Instance.boosterData.FindItemInfo(BoosterData.BoosterType.BlockSpecial);
                        BlockManager.obj.sps = blockSpecial.effectValue;
                        break;
                }         
            }
        }
    }
    /// <summary>
    /// Destroys the spawned objects but leaves the array entries; MonsterSet overwrites or nulls
    /// them next.
    /// </summary>
    public void MonsterDel()
    {
        for (int i = 0; i < 3; i++)
        {
            if (_MonsterList[i] != null)
            {
                Destroy(_MonsterList[i]);
            }
        }
    }
    /// <summary>
    /// Runs only when the gold label exists. It refreshes the currency labels, shuffles _ItemIndex,
    /// then rolls each candidate in turn.
    /// </summary>
    private void ItemSet()
    {
        if( _LabelGold!=null)
        {
            GainItem_Set(); 
            //인덱스 셔플
            for (int i = 0; i < 3; i++)
            {
                // A swap happens only when both slot i and the random slot are occupied, so offers
                // still go to living monsters in a random order.
                int tmp = Random.Range(0, 3);
                if(_MonsterSetup[tmp]._Code != MonsterCode.None && _MonsterSetup[i]._Code != MonsterCode.None) 
                { 
                    int tmp_index = _ItemIndex[i]; _ItemIndex[i] = _ItemIndex[tmp]; _ItemIndex[tmp] = tmp_index;
                }
            }
            //몬스터 상품 순차적으로 드롭률 때림
            for (int i = 0; i < 3; i++)
            {
                //드롭률 계산
                if (Random.Range(0, 101) <= _ItemSetup[i]._DropRate)
                {
                    //드롭하는 아이템 설정 상자
                    switch (_ItemSetup[i]._DropType)
                    {
                        case ItemType.gold: _ItemSetup[i]._Chest = "Chest_Gold"; break;
                        case ItemType.diamond: _ItemSetup[i]._Chest = "Chest_Diamond"; break;
                        case ItemType.heart: _ItemSetup[i]._Chest = "Chest_Heart"; break;
                    }
                    //몬스터 랜덤하게 지정 해줌
                    for (int cnt = 0; cnt < 3; cnt++)
                    {
                        if (_MonsterSetup[_ItemIndex[cnt]]._Code != MonsterCode.None)
                        {
                            if (_MonsterSetup[_ItemIndex[cnt]]._Drop._DropType == ItemType.None)
                            {
                                _MonsterSetup[_ItemIndex[cnt]]._Drop = _ItemSetup[i];
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
    public void MonsetShaking(int index)
    {
        StartCoroutine(Shaking(index));
    }
    /// <summary>
    /// After 0.14 s, jitters x and y within ±_ShakeRange of the slot position for _ShckeCount
    /// frames, keeping the current z, then snaps x and y back.
    /// </summary>
    IEnumerator Shaking(int index)
    {
        int cnt = 0;
        Vector3 tmp = new Vector3();

        yield return new WaitForSeconds(0.14f);
        while (cnt < _ShckeCount)
        {
            tmp.x = Random.Range(Slot3[index].x - _ShakeRange, Slot3[index].x + _ShakeRange);
            tmp.y = Random.Range(Slot3[index].y - _ShakeRange, Slot3[index].y + _ShakeRange);
            tmp.z = _MonsterList[index].transform.localPosition.z;
            _MonsterList[index].transform.localPosition = tmp;
            yield return null;
            ++cnt;
        }
        tmp = Slot3[index];
        tmp.z = _MonsterList[index].transform.localPosition.z;
        _MonsterList[index].transform.localPosition = tmp;
    }
    /// <summary>
    /// Takes the next ticket so overlapping calls run one after another. turnCounts holds one entry
    /// per slot, and a slot attacks only when its entry is 0.
    /// </summary>
    public void MonsterAttack(int[] turnCounts)
    {
        StartCoroutine(MonsterAttack_Wait(turnCounts, _AttackCount++));
    }
    /// <summary>
    /// Sets MONSTER_ATK at once, while still queued, so BlockManager can see an attack is pending.
    /// </summary>
    IEnumerator MonsterAttack_Wait(int[] AtkList, int current_cnt)
    {
        //블록매니저에 체크하는용도
        MONSTER_ATK = true;
        bool ACTIVE = false;
        //블록 or 몬스터 이펙트 삭제될떄 까지 대기
        while (_ShootCnt != 0 || _MONSTER_HIT || _CurrentCount != current_cnt)
        {
            yield return null;
        }
        StopCoroutine("MonsterHit_Wait");
        // Paired with AttackNotMoveDel at the end of the wave, which runs on every path.
        _MonsterInfo.AttackNotMoveSet();
        // 애니메이션을 프레임단위로 처리한다. <ParticleAnimator 문제>
        BlockManager.CheckDebug("Monster Attack Start - " + Time.realtimeSinceStartup);
        for (int i = 0; i < 3; i++)
        {
            if (_MonsterList[i] != null && AtkList[i]==0 && _MonsterSetup[i]._TurnCount_Current==0 && _MonsterSetup[i]._Code != MonsterCode.None )
            {
                //필히 반드시 죽지 않으면
                while (BlockManager.END)
                {
                    yield return null;
                }

                _MonsterAnimator[i].speed = SkipFrame;
                StopCoroutine("MonsterHit_Wait");

                AnimatorStateInfo currentBaseState = _MonsterAnimator[i].GetCurrentAnimatorStateInfo(0);
                // Puts the Animator back to idle and waits until the idle state is really entered,
                // so the move starts from a known pose.
                _MonsterAnimator[i].SetInteger("_MotionNum",0);
                while (currentBaseState.nameHash != _Idle)
                {
                    currentBaseState = _MonsterAnimator[i].GetCurrentAnimatorStateInfo(0);
                    yield return null;
                }

                float moveDuration = _MoveDuration / SkipFrame;
                TweenPosition.Begin(_MonsterList[i], moveDuration, _AttackPos[i]); //앞으로 이동
                TweenRotation.Begin(_MonsterList[i], moveDuration, Quaternion.Euler(_Slot3_R[0]));//회전

                yield return new WaitForSeconds(moveDuration);

                // For strikeAttack_random, counts Normal blocks on the 8x8 board that are still
                // breakable, not frozen or locked, and have no overlay. Fewer than _CheckCount
                // blocks makes this turn a plain attack.
                bool pass = true;
                int cnt = 0;
                if (_MonsterSetup[i]._Skill._Skill == MonsterCode_Skill.strikeAttack_random)
                {
                    for (int c = 0; c < 8; c++)
                    {
                        for (int r = 0; r < 8; r++)
                        {
                            Block blk = BlockManager.obj._BlockList[c, r];
                            if (blk._Type._Type == BlockManager.BlockDestroyType.Normal && blk._Type._Break != 0)
                            {
                                if (!blk.FreezerChk && !blk.LockChk && blk.Overlay == null)
                                {
                                    cnt++;
                                }
                            }
                        }
                    }

                    if (cnt < _MonsterSetup[i]._Skill._CheckCount)
                    {
                        pass = false;
                    }
                }
                //체인지 비롤? w 먼저 거름
                if (!pass || _MonsterSetup[i]._Skill._Rate <= Random.Range(0, 100))
                {
                    //모션 시간 비롤 공격 처리 
                    float atk = 0, wait = 0;
                    // MotionTime fills in the attack blend value and how long to wait before
                    // damage lands.
                    MotionTime.obj.AtackMotionCheck(ref _MonsterSetup[i]._Code, ref atk, ref wait);
                    _MonsterAnimator[i].SetFloat("_Atk", atk);
                    _MonsterAnimator[i].SetInteger("_MotionNum", 1);

                    yield return new WaitForSeconds(wait / SkipFrame);

                    // Damage is (_Atk + a roll from 0 to _AtkRandom−1) × _Weaken_Percent,
                    // truncated: Atk 10, roll 3 and weaken 0.5 give 6.
                    PlayerInfo.obj.MonsterAttack((int)((_MonsterSetup[i]._Atk + Random.Range(0, _MonsterSetup[i]._AtkRandom)) * _MonsterSetup[i]._Weaken_Percent), _MonsterSetup[i]._AtkType,i);

                    // Waits for the attack state to start before asking for idle, so the request
                    // cannot cut the attack short.
                    while (currentBaseState.nameHash != _Atk)
                    {
                        currentBaseState = _MonsterAnimator[i].GetCurrentAnimatorStateInfo(0);
                        yield return null;
                    }
                    _MonsterAnimator[i].SetInteger("_MotionNum", 0);

                    while (currentBaseState.nameHash != _Idle)
                    {
                        currentBaseState = _MonsterAnimator[i].GetCurrentAnimatorStateInfo(0);
                        yield return null;
                    }
                    // 약화 회수 감소
                    if (_MonsterSetup[i]._Weaken_Current > 0)
                    {
                        if (--_MonsterSetup[i]._Weaken_Current <= 0)
                        {
                            MonsterInfo.obj.DelWeaken(i);
                        } 
                        else
                        {
                            MonsterInfo.obj._Label_Weaken[i].text = _MonsterSetup[i]._Weaken_Current.ToString();
                            if (_MonsterSetup[i]._Weaken_Current == 1)
                            {
                                MonsterInfo.obj._Label_Weaken[i].gameObject.SetActive(false);
                            }
                        }
                    }
                    //지연 독 세팅은 몬스터 인포에서 처리
                }
                else if (_MonsterSetup[i]._Skill._Skill != MonsterCode_Skill.None)
                {
                    if (pass)
                    {
                        MONSTER_SKILL = true;
                        // The skill length comes from the prefab's MonsterClick; damage from
                        // SkillActive follows after that delay, scaled by SkipFrame.
                        float wait_motion = _SkillMotion_Time[i]._Skill_Time;
                        _MonsterAnimator[i].SetInteger("_MotionNum", 6);
                        yield return new WaitForSeconds(wait_motion / SkipFrame);
                        switch (_MonsterSetup[i]._Code)
                        {
                            case MonsterCode.golem_wood:
                            case MonsterCode.golem_stone:
                            case MonsterCode.golem_ice:
                            case MonsterCode.golem_iron:
                            case MonsterCode.golem_fire:
                                SoundManager.obj.Sound_Bump();
                                Dust(i);
                                break;
                        }
                        _MonsterInfo.SkillActive(ref _MonsterSetup[i]._Skill, i);
                        ACTIVE = true;
                        //스톤 보스는 콤보 공격
                        if (_MonsterSetup[i]._Code == MonsterCode.golem_stone || _MonsterSetup[i]._Code == MonsterCode.golem_fire)
                        {
                            if (_MonsterSetup[i]._Code == MonsterCode.golem_stone)
                            {
                                yield return new WaitForSeconds(0.5f);
                                SoundManager.obj.Sound_Bump();
                                Dust(i);
                                _MonsterSetup[i]._Skill._Skill = MonsterCode_Skill.GolemStrike_Stone;
                            }
                            else if (_MonsterSetup[i]._Code == MonsterCode.golem_fire)
                            {
                                yield return new WaitForSeconds(0.8f);
                                SoundManager.obj.Sound_Bump();
                                Dust(i);
                                _MonsterSetup[i]._Skill._Skill = MonsterCode_Skill.GolemStrike_Fire;
                            }
                            _MonsterInfo.SkillActive(ref _MonsterSetup[i]._Skill, i);
                            _MonsterSetup[i]._Skill._Skill = MonsterCode_Skill.GolemStrike;
                        }

                        // Waits for the skill state, then for idle, so the move back does not
                        // start mid-animation.
                        currentBaseState = _MonsterAnimator[i].GetCurrentAnimatorStateInfo(0);
                        while (currentBaseState.nameHash != _SkillMotion)
                        {
                            currentBaseState = _MonsterAnimator[i].GetCurrentAnimatorStateInfo(0);
                            yield return null;
                        }
                        _MonsterAnimator[i].SetInteger("_MotionNum", 0);
                        while (currentBaseState.nameHash != _Idle)
                        {
                            currentBaseState = _MonsterAnimator[i].GetCurrentAnimatorStateInfo(0);
                            yield return null;
                        }
                        //스킬 끝날떄까지 대기
                        while(MONSTER_SKILL)
                        {
                            yield return null;
                        }
                    }
                }
                else
                {
                    MONSTER_SKILL = false;
                }

                // Restores normal animation speed and tweens back for the same moveDuration used
                // going forward.
                _MonsterAnimator[i].speed = 1;
                TweenPosition.Begin(_MonsterList[i], moveDuration, Slot3[i]); //위치 복귀
                TweenRotation.Begin(_MonsterList[i], moveDuration, Quaternion.Euler(_Slot3_R[i]));//회전

                

                _MonsterInfo.ViewSet(i);
                // Checks for defeat after every monster that acted.
                GameCheck();
            }
        }
        // Advances the ticket so the next queued MonsterAttack_Wait may start. It must run on
        // every path, or later attack waves wait forever. The attack flag stays set while a
        // queued wave is still to run.
        _CurrentCount++;
        MONSTER_ATK = _CurrentCount != _AttackCount;

        // 몬스터가 죽고 나서 공격중
        if (ACTIVE)
        {
            BlockManager.NOT_MOVE = true;
            BlockManager.obj.SkillAfterDown();
            yield return null;
            while (BlockManager.NOT_MOVE)
            {
                yield return null;
            }
            BlockManager.NOT_MOVE = true;
            BlockManager.obj.NoMoreMatchCheck2();
            BlockManager.NOT_MOVE = false;

            Debug.Log("Skill After Handle");
        }
        _MonsterInfo.AttackNotMoveDel();
        BlockManager.CheckDebug("Monster Attack End - " + Time.realtimeSinceStartup);
        StopCoroutine("MonsterHit_Wait");
        // Clears all hit flags so the next shots can trigger hit reactions.
        INDEX_END[0] = INDEX_END[1] = INDEX_END[2] = false;
    }
    /// <summary>
    /// Adds the dust effect as a child of the monster, 0.5 in front on local z, and plays its
    /// sound.
    /// </summary>
    void Dust(int i)
    {
        GameObject Dust = Instantiate(_DownChestEff) as GameObject;
        Dust.transform.parent = _MonsterList[i].transform;
        Dust.transform.localPosition = new Vector3(0, 0, 0.5f);
        SoundManager.obj.Sound_Dust();
    }
    /// <summary>
    /// 캐릭터 죽은후에 1번만 호출됨
    /// </summary>
    public void Monster_Win()
    {
        for (int i = 0; i < 3; i++)
        {
            if (_MonsterList[i] != null && _MonsterSetup[i]._Code != MonsterCode.None)
            {
                _MonsterAnimator[i].SetInteger("_MotionNum", 5);
            }
        }
    }
    /// <summary>
    /// 게임 패배 체크용
    /// </summary>
    public void GameCheck()
    {
        if (Ingame_hp._PlayerHp <= 0)
        {
            BlockManager.obj.GameEnd(false);
            Monster_Win();
        }
    }

    /// <summary>
    /// 몬스터 피격 처리
    /// </summary>
    public void MonsterHit(int index)
    {
        if (!INDEX_END[index])
        {
            _MONSTER_HIT = true;
            INDEX_END[index] = true;
            StartCoroutine("MonsterHit_Wait2", index);
        }
    }
    /// <summary>
    /// Alternates hit motions: the first hit on a slot uses 2 and the next uses 3. Steps are
    /// skipped if _MotionNum is 4, the value MonsterDie uses for dying. Holds 10% of the clip
    /// length, returns to idle and clears this slot's flag. _MONSTER_HIT is cleared only once
    /// shots, block movement and every slot's reaction are finished.
    /// </summary>
    IEnumerator MonsterHit_Wait2(int index)
    {
        int hitMotion = (_DamageCount[index]++%2)+2;
        

        if (_MonsterAnimator[index].GetInteger("_MotionNum") != 4)
        {
            _MonsterAnimator[index].SetInteger("_MotionNum", hitMotion);
            AnimationInfo[] info = _MonsterAnimator[index].GetCurrentAnimationClipState(0);
            yield return new WaitForSeconds(info[0].clip.length*0.1f);
        }

        if (_MonsterAnimator[index].GetInteger("_MotionNum") != 4)
        {
            _MonsterAnimator[index].SetInteger("_MotionNum", 0);
            yield return new WaitForSeconds(Time.deltaTime*2);
        }
        INDEX_END[index] = false;
        while (_ShootCnt != 0 || BlockManager.NOT_MOVE || INDEX_END[0] || INDEX_END[1] || INDEX_END[2])
        {
            yield return null;
        }
        _MONSTER_HIT = false;
    }
    /// <summary>
    /// Ticket queue for hits on one slot; only a hit with no more than one ticket behind it
    /// animates. Example: three quick hits get tickets 0, 1 and 2, with the count at 3. Tickets 0
    /// and 1 see a gap of 3 and 2, so they just advance the current ticket. Ticket 2 sees 1 and
    /// plays the reaction.
    /// </summary>
    IEnumerator MonsterHit_Wait(int index)
    {
        // 처음 대상
        int first = _HitCountList[index]++;
        _MONSTER_HIT = true;
        while(_HitCountList_Current[index]!=first )
        {
            HIT_WAIT = true;
            yield return null;
        }
        print(_HitCountList[index] - first);
        if (_HitCountList[index] - first < 2)
        {
            HIT_WAIT = false;
            INDEX_END[index] = true;
            //마지막 모션일 경우
            int tmpI = _MonsterAnimator[index].GetInteger("_MotionNum");

            // From idle picks 2 or 3 at random (the int upper bound is exclusive); from 2 or 3
            // switches to the other, so back-to-back hits alternate.
            switch (tmpI)
            {
                case 0:
                    tmpI = Random.Range(2, 4);
                    break;
                case 2:
                    tmpI = 3;
                    break;
                case 3:
                    tmpI = 2;
                    break;
            }
            if (_MonsterAnimator[index].GetInteger("_MotionNum") != 4)
            {
                _MonsterAnimator[index].SetInteger("_MotionNum", tmpI);
                AnimationInfo[] info = _MonsterAnimator[index].GetCurrentAnimationClipState(0);
                yield return new WaitForSeconds(info[0].clip.length * 0.1f);
            }

            if (_MonsterAnimator[index].GetInteger("_MotionNum") != 4)
            {
                _MonsterAnimator[index].SetInteger("_MotionNum", 0);
                yield return new WaitForSeconds(Time.deltaTime);
            }

            _HitCountList_Current[index]++;
            tmpI = first + 1;
            // If another hit arrived during the animation, that later coroutine takes over the
            // ending.
            if (tmpI != _HitCountList[index])
            {
                yield break;
            }
            while (BlockManager.NOT_MOVE || _HitCountList_Current[index] != _HitCountList[index] || HIT_WAIT)
            {
                INDEX_END[index] = true;
                yield return null;
            }
            if (tmpI != _HitCountList[index])
            {
                yield break;
            }
            INDEX_END[index] = false;
            while (MonsterManager._ShootCnt != 0 || BlockManager.NOT_MOVE || INDEX_END[0] || INDEX_END[1] || INDEX_END[2] || HIT_WAIT)
            {
                yield return null;
            }
            if (tmpI != _HitCountList[index] && _HitCountList[index] != 0)
            {
                yield break;
            }
            yield return new WaitForSeconds(Time.deltaTime * 5);
            _MONSTER_HIT = false;
            BlockManager.CheckDebug("Monster Hit End - " + Time.realtimeSinceStartup);
        }
        else
        {
            ++_HitCountList_Current[index];
        }
    }
    /// <summary>
    /// 몬스터 Hp 0 체크해서 처리 죽음
    /// </summary>
    public void MonsterDie_Check()
    {
        for (int i = 0; i < 3; i++)
        {
            if (_MonsterSetup[i]._Code != MonsterCode.None && _MonsterSetup[i]._Hp_Current <= 0)
            {
                StartCoroutine(MonsterDie(i));
            }
        }        
    }

    public void GainItem_Set()
    {
        // Converts through the string form to int and formats with group separators, e.g. 12345
        // shows as "12,345" under an English culture.
        _LabelGold.text = string.Format("{0:n0}", System.Convert.ToInt32(MyPlayerInfo.Instance.gold.ToString()));
        _LabelDiamond.text = string.Format("{0:n0}", System.Convert.ToInt32(MyPlayerInfo.Instance.diamond.ToString()));
        _LabelHeart.text = MyPlayerInfo.Instance.heartCount.ToString();
    }
    /// <summary>
    /// The code is set to None first, so repeated calls for the same slot do nothing. Sets idle for
    /// a frame and then 4, waits for the Die state and 80% of its clip. Then it shows the skull
    /// effect, hides the monster and destroys it after 3 s.
    /// </summary>
    IEnumerator MonsterDie(int index)
    {
        if (_MonsterSetup[index]._Code != MonsterCode.None)
        {
            BlockManager.monsterKilled++;
            _MonsterSetup[index]._Code = MonsterCode.None;

            _MonsterInfo.TargetRelease();
            _MonsterInfo.MonsterHpDel(index);

            _MonsterAnimator[index].SetInteger("_MotionNum", 0);
            yield return new WaitForSeconds(Time.deltaTime);
            _MonsterAnimator[index].SetInteger("_MotionNum", 4);
            AnimatorStateInfo currentBaseState = _MonsterAnimator[index].GetCurrentAnimatorStateInfo(0);
            while (currentBaseState.nameHash != _Die)
            {
                currentBaseState = _MonsterAnimator[index].GetCurrentAnimatorStateInfo(0);
                yield return null;
            }

            AnimationInfo[] info = _MonsterAnimator[index].GetCurrentAnimationClipState(0);
            yield return new WaitForSeconds(info[0].clip.length * 0.8f);
            //해골 생성
            tmp = Instantiate(_DieEffect) as GameObject;
            tmp.transform.parent = transform;
            Vector3 _DieEffPos = Slot3[index];
            _DieEffPos.z = -1.5f; _DieEffPos.y = 0;
            tmp.transform.localPosition = _DieEffPos;

            SoundManager.obj.Sound_Die();

            _MonsterList[index].SetActive(false);
            Destroy(_MonsterList[index], 3f);

            yield return new WaitForSeconds(0.1f);
            // A drop spawns the chest under the slot at y −0.65. After 1.1 s the value is added to
            // the player's gold, diamonds or hearts, and the labels are refreshed.
            if (_MonsterSetup[index]._Drop._DropType != ItemType.None)
            {
                tmp = Resources.Load("Chest/" + _MonsterSetup[index]._Drop._Chest) as GameObject;
                tmp = Instantiate(tmp) as GameObject;
                tmp.transform.parent = transform;
                Vector3 tmp_v = Slot3[index];
                tmp_v.y = -0.65f;
                tmp.transform.localPosition = tmp_v;

                tmp.GetComponent<ChestAnimation>()._Value = _MonsterSetup[index]._Drop._DropValue;
                tmp.GetComponent<ChestAnimation>()._Index = index;

                yield return new WaitForSeconds(1.1f);

                SoundManager.obj.Sound_ChestOpen();
                switch (_MonsterSetup[index]._Drop._DropType)
                {
                    case ItemType.gold: MyPlayerInfo.Instance.AddGold(_MonsterSetup[index]._Drop._DropValue);break;
                    case ItemType.diamond: MyPlayerInfo.Instance.AddDiamond(_MonsterSetup[index]._Drop._DropValue);break;
                    case ItemType.heart: MyPlayerInfo.Instance.AddHeart(_MonsterSetup[index]._Drop._DropValue, false, "MonsterDie"); break;
                }

                GainItem_Set();
                yield return new WaitForSeconds(0.8f);
                SoundManager.obj.Sound_GetItem();
            }
            int emptyCount = 0;
            for (int i = 0; i < 3; i++)
            {
                if(_MonsterSetup[i]._Code == MonsterCode.None)
                {
                    emptyCount++;
                }
            }

            // More than two empty slots means all three are gone, so the game ends as a win.
            if (emptyCount > 2)
            {
                BlockManager.obj.GameEnd(true);
            }
        }
    }
    /// <summary>
    /// monsterInfo에서 호출해줌
    /// </summary>
    public void ClearItem(string _Chest, int _DropValue)
    {
        StartCoroutine(ClearItem_Set(_Chest,_DropValue));
    }
    /// <summary>
    /// Stores the chest name and value, plays the clear effect at (0, −0.65, −2.8) and waits 1 s.
    /// The chest then spawns 2.75 higher, at y 2.1, and tweens down over 0.5 s on the _Down curve.
    /// Dust appears where it lands, moved forward to z −3.5.
    /// </summary>
    IEnumerator ClearItem_Set(string _Chest, int _DropValue)
    {
        _EpicChestName = _Chest;
        _EpicDropValue = _DropValue;

        tmp = Instantiate(_ClearItemEff) as GameObject;
        Vector3 tmp_v = new Vector3(0, -0.65f, -2.8f);
        tmp.transform.parent = transform;
        tmp.transform.localPosition = tmp_v;
        SoundManager.obj.Sound_ClearItemEff();
        yield return new WaitForSeconds(1f);
        tmp = Resources.Load("Chest/" + _Chest) as GameObject;
        tmp = Instantiate(tmp) as GameObject;
        tmp.transform.parent = transform;
        tmp.transform.localPosition = tmp_v - new Vector3(0,-2.75f,0);
        TweenPosition.Begin(tmp, 0.5f, tmp_v).animationCurve = _Down;
        tmp.GetComponent<ChestAnimation>()._Value = _DropValue;
        tmp.GetComponent<ChestAnimation>()._Index = 0;
        
        yield return new WaitForSeconds(0.5f);
        tmp = Instantiate(_DownChestEff) as GameObject;
        tmp.transform.parent = transform;
        tmp_v.z = -3.5f;
        tmp.transform.localPosition = tmp_v;
        SoundManager.obj.Sound_Dust();
    }
    /// <summary>
    /// Sets _MotionNum to 0 on every living monster, undoing the win motion from Monster_Win.
    /// </summary>
    public void Continue()
    {
        for (int i = 0; i < 3; i++)
        {
            if (_MonsterSetup[i]._Code != MonsterCode.None)
            {
                _MonsterAnimator[i].SetInteger("_MotionNum", 0);
            }
        }
    }
    private void RecPlayLast()
    {
        EveryplayController.Instance.RecPlayLast();
    }
}
