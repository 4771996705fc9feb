/*
 * Runs the battle-side view of up to three monster slots: HP bars anchored to the 3D monsters,
 * turn countdowns, manual and automatic targeting, floating damage numbers and poison and weaken
 * status icons. It also owns pooled projectiles that fly from a board position to the chosen
 * monster, and runs monster skills that fire lock, freezer, web or object shots onto board blocks.
 * Awake sizes the per-slot arrays and the cast-effect pool. SetCreateShoot must run before any
 * shot, and needs BlockManager.obj counts and PlayerInfo.obj and MonsterManager.obj prefabs in
 * place. MonsterSet then fills each slot. Shots go to _TargetIndex when set, otherwise to
 * _TargetAuto, which TagetSet picks. MonsterHit applies the damage and reports a hit or death to
 * MonsterManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterInfo : MonoBehaviour
{
	/// <summary>
	/// Static instance assigned in Awake; other components reach this one through it.
	/// </summary>
	public static MonsterInfo obj;

	/// <summary>
	/// Fixed three slots; throughout this class a slot whose _Code is MonsterCode.None is treated
	/// as empty and skipped.
	/// </summary>
	public MonsterManager.Monster[] _Monster = new MonsterManager.Monster[3];
	public UIFillProgressBar _HpBar;
	public UIFillProgressBar[] _MonsterHP;
	public Vector3[] _HpPos;
	public UILabel[] _TurnCount;
	public UISprite[] _AtkSprite;
	public UISprite[] _Target;
	public GameObject[] _TargetManual;
	public Camera _3dCamera;
	/// <summary>
	/// Centre of the camera shake, re-read from BlockManager.obj._EndPosition at the start of each
	/// shake.
	/// </summary>
	private Vector3 _3dCam_Pos;
	public Color[] _HpColorList;
	public float _ShakeRange = 0.2f;
	/// <summary>
	/// Number of frames the camera stays displaced during one shake.
	/// </summary>
	public int _ShckeCount = 20;
	public UISprite _AtkBlackPanel;
	private UISprite _NotMove;
	public float _RotateDuration = 0.5f;
	/// <summary>
	/// -1 means no manually chosen target; shots then fall back to _TargetAuto.
	/// </summary>
	public int _TargetIndex = -1;
	public float _AtkBlackPanel_Duration = 0.5f;
	public float _AtkBlackPanel_AlphaMax = 0.8f;
	public GameObject _PopupWait;
	public TweenScale _PopupWait_label;
	public UILabel _DamageLabel;
	public Vector3[] _DamagePosBase;
	public Vector3[] _DamagePosBase2;
	public Vector3 _DamagePosRange;
	public GameObject[] _HitEffect;
	public float _DamageMoveDuration = 0.5f;
	public float _StartScale = 3f;
	/// <summary>
	/// Added to a damage label's start position to give the end point of its upward float;
	/// DamageDestroy uses its y to decide when to hide the label.
	/// </summary>
	private Vector3 _UpPos = new Vector3(0, 100f, 0);
	public ShootBlock[] _ShootList;
	public ShootBlock[] _ShootList_Lock;
	public float _ShootFlytime = 0.5f;
	public Interpolate.EaseType easeType = Interpolate.EaseType.EaseInExpo;
	/// <summary>
	/// Each colour pool is paired with a ring index that remembers where the last free projectile
	/// was found; the 64-element initializers below are replaced with correctly sized arrays in the
	/// Create methods.
	/// </summary>
	private ShootBlock[] _White_List;
	private int _White_Index = 0;
	/// <summary>
	/// Randomly chosen live slot used when no manual target exists; -1 when every slot is empty.
	/// </summary>
	private int _TargetAuto = -1;
	private ShootBlock[] _Green_List = new ShootBlock[64];
	private int _Green_Index = 0;
	private ShootBlock[] _Purple_List = new ShootBlock[64];
	private int _Purple_Index = 0;
	private ShootBlock[] _Blue_List = new ShootBlock[64];
	private int _Blue_Index = 0;
	private ShootBlock[] _Gold_List = new ShootBlock[64];
	private int _Gold_Index = 0;
	
	/// <summary>
	/// Slot of the monster casting the current skill; ShootLock uses it as the origin of lock shots
	/// and of the cast effect.
	/// </summary>
	private int _Index_Skill = 0;
	/// <summary>
	/// Delay in seconds between successive lock shots of one skill.
	/// </summary>
	private float _NextTime = 0.2f;
	/// <summary>
	/// Scratch list of candidate board cells (x, y) for StrikeAttack_Random; 64 entries cover every
	/// cell of the 8 by 8 board.
	/// </summary>
	public Vector2[] _NotLock = new Vector2[64];
	/// <summary>
	/// Upper bound on the cells hit by StrikeAttack_Line, clamped there to at most 5.
	/// </summary>
	private int _Max = 3;

	public GameObject _CastEff;
	/// <summary>
	/// Ring of 10 reusable cast-effect instances, built in Awake.
	/// </summary>
	private GameObject[] _Cast = new GameObject[10];
	private int _Cast_Index = 0;

	/// <summary>
	/// Start point of each slot's damage label, relative to its HP bar: +75/+150 after MonsterSet,
	/// then reset to +75/+50 by each fresh label in MonsterHit.
	/// </summary>
	private Vector3[] _DamagePos = new Vector3[3];
	private UILabel[] _Damage;
	/// <summary>
	/// Running damage sum shown while a slot's label is still floating; a new label restarts it.
	/// </summary>
	private int[] _DamageTotal = new int[3];
	/// <summary>
	/// Hit-effect pools indexed [type, instance]; CreateEff sizes them 6 by _index_HitEffMax.
	/// </summary>
	private GameObject[,] _List_HitEff;

	/// <summary>
	/// Offset from the monster's position for skill effects; the weaken effect uses the lower
	/// offset that follows.
	/// </summary>
	private Vector3 _SkillEff_Pos = new Vector3(0f, 0.75f, -1f);
	private Vector3 _SkillEff_Pos_Weaken = new Vector3(0f, -0.45f, -1f);


	private GameObject[,] _List_SkillEff;
	/// <summary>
	/// Ring indices per effect type into _List_HitEff and _List_SkillEff.
	/// </summary>
	private int[] _index_HitEff = new int[6];
	private int[] _index_SkillEff = new int[6];
	private int _index_HitEffMax;

	public GameObject _ManualParent;
	public UISprite _ManualSprite;
	public UILabel _ManualLabel;
	private string AutoStr;
	private string ManualStr;
	/// <summary>
	/// True while the targeting label shows the auto text; TargetManualAuto toggles on it.
	/// </summary>
	private bool AUTO = true;
	public float Blink_Time = 0.1f;
	public GameObject _ManualBtn;
	/// <summary>
	/// Shared flag: BlinkSet keeps blinking the manual prompt while it is true, and
	/// TargetManualCancle clears it.
	/// </summary>
	bool blinking = false;

	/// <summary>
	/// Position of the first status icon under an HP bar; a second icon is placed 70 units further
	/// along x.
	/// </summary>
	private Vector3 _State_Pos = new Vector3(70f, -5f, 0f);
	public UILabel _Label_SkillCnt;

	public UISprite _Sprite_Posion;
	private GameObject[] _Obj_Posion;
	public UILabel[] _Label_Posion;
	public UISprite _Sprite_Weaken;
	private GameObject[] _Obj_Weaken;
	public UILabel[] _Label_Weaken;

 
	/// <summary>
	/// Replaces any inspector-assigned arrays with fresh three-element ones, so status labels start
	/// null and are created lazily in SetPosion and SetWeaken. Needs _CastEff assigned, because the
	/// cast pool is instantiated here.
	/// </summary>
	void Awake()
	{
		obj = this;
		_MonsterHP = new UIFillProgressBar[3];
		_TurnCount = new UILabel[3];
		_AtkSprite = new UISprite[3];
		_Target = new UISprite[3];
		_TargetManual = new GameObject[3];
		_Damage = new UILabel[3];
		_Obj_Posion = new GameObject[3];
		_Obj_Weaken = new GameObject[3];
		_Label_Posion = new UILabel[3];
		_Label_Weaken = new UILabel[3];
	
		for (int i = 0; i < _Cast.Length; i++)
		{
			_Cast[i] = Instantiate(_CastEff) as GameObject;
			_Cast[i].transform.parent = transform;
			_Cast[i].gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// Builds every projectile pool and the effect pools. Pool sizes come from BlockManager.obj,
	/// and CreateEff parents effects under MonsterManager.obj, so this must run after both are
	/// ready and before any ShootDamage call.
	/// </summary>
	public void SetCreateShoot()
	{
		CreateWhite();
		CreateGreen();
		CreateBlue();
		CreatePurple();
		CreateGold();
		CreateEff();
	}


	/// <summary>
	/// Waits 0.14 s, then moves the camera to a random point within ±_ShakeRange of the centre on x
	/// and y for _ShckeCount frames, keeping z, and finally snaps back to the centre. Example:
	/// range 0.2 and centre x 1 give x between 0.8 and 1.2 each frame.
	/// </summary>
	private IEnumerator Shaking(int index)
	{
		int cnt = 0;
		
		_3dCam_Pos = BlockManager.obj._EndPosition;

		Vector3 tmp = new Vector3();
		yield return new WaitForSeconds(0.14f);
		while (cnt++ < _ShckeCount)
		{
			tmp.x = Random.Range(_3dCam_Pos.x - _ShakeRange, _3dCam_Pos.x + _ShakeRange);
			tmp.y = Random.Range(_3dCam_Pos.y - _ShakeRange, _3dCam_Pos.y + _ShakeRange);
			tmp.z = _3dCam_Pos.z;

			_3dCamera.transform.localPosition = tmp;

			yield return null;
		}

		_3dCamera.transform.localPosition = BlockManager.obj._EndPosition;
	}


	/// <summary>
	/// Clones the HP bar prefab for slot i and finds its "Label", "AtkSprite" and "Target"
	/// children. It anchors the bar to the 3D monster through _3dCamera, then resets the monster's
	/// current turn count and HP to their maximums. The bar colour index is Hp/100, clamped to the
	/// last colour; with 4 colours, Hp 250 picks index 2 and Hp 900 picks index 3.
	/// </summary>
	public void MonsterSet(int i, MonsterManager.Monster data, GameObject monsterObject)
	{
		GameObject tmp = Instantiate(_HpBar.gameObject) as GameObject;
		tmp.transform.parent = transform;
		tmp.transform.localPosition = _HpPos[i];
		tmp.transform.localScale = Vector3.one;

		_TurnCount[i] = tmp.transform.FindChild	("Label").GetComponent<UILabel>();
		_AtkSprite[i] = tmp.transform.FindChild ("AtkSprite").GetComponent<UISprite>();
		_Target[i] = tmp.transform.FindChild	("Target").GetComponent<UISprite>();

		_MonsterHP[i] = tmp.GetComponent<UIFillProgressBar>();
		_MonsterHP[i].anchorObject = monsterObject;
		_MonsterHP[i].anchorCamera = _3dCamera;

		// Untargeted anchor offset; TargetSet switches to (0.55, 0.23) while the slot is targeted
		// and back to this value otherwise.
		_MonsterHP[i].anchorOffset = new Vector2(1f, 0.4f);

		// Damage label start: 75 right of and 150 above the HP bar.
		_DamagePos[i] = _MonsterHP[i].transform.localPosition;
		_DamagePos[i].x += 75f;
		_DamagePos[i].y += 150f;

		_Monster[i] = data;
		_Monster[i]._TurnCount_Current = _Monster[i]._TurnCount;
		_Monster[i]._Hp_Current = _Monster[i]._Hp;

		_MonsterHP[i].valueCurrent = _MonsterHP[i].valueMax = _Monster[i]._Hp_Current;
		_MonsterHP[i].bar.color = _HpColorList[(_Monster[i]._Hp/100) < _HpColorList.Length ? (_Monster[i]._Hp/100) : _HpColorList.Length - 1];

		_TurnCount[i].text = "[ffffff]" + _Monster[i]._TurnCount_Current;
		// Each slot gets its own damage label and hidden weaken and poison icons, all parented so
		// they follow the bar.
		_Damage[i] = (Instantiate(_DamageLabel.gameObject) as GameObject).GetComponent<UILabel>();
		_Damage[i].transform.parent = transform;
		_Damage[i].gameObject.SetActive(false);

		_Obj_Weaken[i] = Instantiate(_Sprite_Weaken.gameObject) as GameObject;
		_Obj_Weaken[i].transform.parent = _MonsterHP[i].transform;
		_Obj_Weaken[i].transform.localScale = Vector3.one;
		_Obj_Weaken[i].gameObject.SetActive(false);

		_Obj_Posion[i] = Instantiate(_Sprite_Posion.gameObject) as GameObject;
		_Obj_Posion[i].transform.parent = _MonsterHP[i].transform;
		_Obj_Posion[i].transform.localScale = Vector3.one;
		_Obj_Posion[i].gameObject.SetActive(false);

		// The listed monster codes use no extra effect offset; every other code raises its hit and
		// skill effects by 0.5 on y, which MonsterHit adds in as _EffPos_revision.
		switch (data._Code)
		{
			case MonsterCode.micro_dragon:
			case MonsterCode.micro_ghost:
			case MonsterCode.micro_mummy:
			case MonsterCode.micro_skeleton:
			case MonsterCode.micro_werewolf:
			case MonsterCode.micro_zombie:
            case MonsterCode.micro_orc:
            case MonsterCode.micro_wizard:
            case MonsterCode.micro_druid:
			case MonsterCode.micro_bat:
			case MonsterCode.micro_demon:
			case MonsterCode.micro_knight:
				data._EffPos_revision = Vector3.zero;
                break;
			default : 
				data._EffPos_revision = new Vector3(0f, 0.5f, 0f);
				break;
		}
		// Tells PlayerInfo which attack type this slot uses for its hit effects.
		PlayerInfo.obj.SetHitEff(i, data._AtkType);

	}

	/// <summary>
	/// Destroys only the HP bar object; the slot's data and other arrays are left as they are.
	/// </summary>
	public void MonsterHpDel(int index)
	{
		if (_MonsterHP[index] != null)
		{
			Destroy(_MonsterHP[index].gameObject);
		}
	}




	/// <summary>
	/// Advances one turn for every live slot. A blinking manual prompt is first cancelled and
	/// targeting returns to auto. Outside 8-direction mode each countdown drops by one but never
	/// below 0, and reaching 0 swaps the number for the attack sprite. A poisoned monster then
	/// takes its poison tick.
	/// </summary>
	public void TurnCountSet()
	{
		if (blinking) 
		{
			TargetManualCancle ();
			TargetAutoSet ();
		}
        for (int i = 0; i < 3; i++)
        {
            if (_Monster[i]._Code != MonsterCode.None)
            {
                if (!BlockManager._8DIRECTION)
                {
                    // The conditional keeps 0 at 0 and otherwise pre-decrements, so the label
                    // shows the new value: 3 becomes 2, and 0 stays 0.
                    _TurnCount[i].text = "[ffffff]" + (_Monster[i]._TurnCount_Current == 0 ? _Monster[i]._TurnCount_Current : --_Monster[i]._TurnCount_Current);
                    if (_Monster[i]._TurnCount_Current < 1)
                    {
                        _AtkSprite[i].gameObject.SetActive(true);
                        _TurnCount[i].gameObject.SetActive(false);
                    }
                }
                 //중독효과

                if (_Monster[i]._Posion_Current > 0)
                {
                    // Poison damage is a share of the current HP, passed as type 10. Example: HP
                    // 400 at 0.05 deals 20.
                    MonsterHit(i, (int)(_Monster[i]._Hp_Current * _Monster[i]._Posion_Percent), 10, Vector3.zero, PlayerInfo.obj._SkillEff_Posion);
                    // One stack is used per turn. At 0 the icon is removed; at 1 the counter label
                    // is hidden, because it is only shown for two or more stacks.
                    if (--_Monster[i]._Posion_Current <= 0)
                    {
                        DelPosion(i);
                    }
                    else
                    {
                        _Label_Posion[i].text = _Monster[i]._Posion_Current.ToString();
                        if (_Monster[i]._Posion_Current == 1)
                        {
                            _Label_Posion[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Toggles the manual target. Picking the current target clears it, and picking another slot
    /// selects it and un-highlights the rest. Empty slots are ignored, both as the picked index and
    /// in the loop.
    /// </summary>
    public void TargetSet(int index)
	{
        if (_Monster[index]._Code == MonsterCode.None)
            return;
        for (int i = 0; i < 3; i++)
        {
            if (_Monster[i]._Code != MonsterCode.None)
		{
				if (index == i)
			{
					// The assignment sets _TargetIndex to index when it differs from the current
					// target, else to -1. Example: current -1, pick 1 gives 1; pick 1 again gives
					// -1 and the else branch runs.
					if ((_TargetIndex = index != _TargetIndex ? index : -1) != -1)
					{
						_Target[i].gameObject.SetActive(true);
						_MonsterHP[i].anchorOffset = new Vector2(0.55f, 0.23f);
						SoundManager.obj.Sound_Monster_Target();

						// Stops any blinking prompt before switching the label to the manual text.
						TargetManualCancle ();
						TargetManualSet ();
					}
					else
					{
						_Target[i].gameObject.SetActive(false);
						_MonsterHP[i].anchorOffset = new Vector2(1f, 0.4f);
						TargetAutoSet ();
					}
			}
			else
			{
					_Target[i].gameObject.SetActive(false);
					_MonsterHP[i].anchorOffset = new Vector2(1f, 0.4f);
				}
			}
		}
	}
	/// <summary>
	/// Clears a manual target's reticle and returns the label to auto; does nothing when no manual
	/// target is set.
	/// </summary>
	public void TargetRelease()
	{
		if(_TargetIndex != -1)
		{
			_Target[_TargetIndex].gameObject.SetActive(false);
			TargetAutoSet ();
			_TargetIndex = -1;
		}
	}
	/// <summary>
	/// Advances the critical gauge's turn count and snapshots every slot's countdown, empty ones
	/// included. MonsterManager.MonsterAttack is called only when at least one live monster has
	/// reached 0. In 8-direction mode nothing is marked and no attack starts.
	/// </summary>
	public void AttackCheck()
	{
		PlayerInfo.obj._CriticalGauge.SetTurnCount();

		bool Attack = false;
		int[] turnCounts = new int[3];
        for (int i = 0; i < 3; i++)
        {
            if (!BlockManager._8DIRECTION)
            {
                turnCounts[i] = _Monster[i]._TurnCount_Current;
                if (_Monster[i]._Code != MonsterCode.None)
                {
                    if (_Monster[i]._TurnCount_Current == 0)
                    {
                        Attack = true;
                        _AtkSprite[i].gameObject.SetActive(true);
                        _TurnCount[i].gameObject.SetActive(false);
                    }
                }
            }
        }
			if(Attack)
				MonsterManager.obj.MonsterAttack(turnCounts);
	}
	
	/// <summary>
	/// Restores a slot's countdown to full and shows the number again instead of the attack sprite.
	/// </summary>
	public void ViewSet(int i)
	{
		_Monster[i]._TurnCount_Current = _Monster[i]._TurnCount;
		_TurnCount[i].text = "[ffffff]" + _Monster[i]._TurnCount_Current;
		_AtkSprite[i].gameObject.SetActive(false);
		_TurnCount[i].gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows the wait popup and replays its bounce-in scale tween from the beginning, unless
	/// BlockManager.END is set.
	/// </summary>
	public void AttackNotMoveSet()
	{
		if (!BlockManager.END)
		{
			_PopupWait.SetActive(true);
			_PopupWait_label.ResetToBeginning();
			_PopupWait_label.method = UITweener.Method.BounceIn;
			_PopupWait_label.PlayForward();
		}
	}
	
	public void AttackNotMoveDel()
	{
		_PopupWait.SetActive(false);
	}
	/// <summary>
	/// Chooses the automatic target. When all three slots are empty both targets are cleared.
	/// Otherwise, if no manual target exists, it rolls a random slot 0 to 2 until it lands on a
	/// live one; at least one live slot exists here, so the loop ends. With a manual target set,
	/// _TargetAuto keeps its old value.
	/// </summary>
	public void TagetSet()
	{
		if (BlockManager.END)
			return;
		int emptyCount = 0;
        for (int i = 0; i < 3; i++)
        {
            if (_Monster[i]._Code == MonsterCode.None)
                emptyCount++;
        }
		if (emptyCount > 2)
		{
			_TargetIndex = -1;
			_TargetAuto = -1;
			return;
		}

		if (_TargetIndex == -1)
		{
				while(_Monster[_TargetAuto = Random.Range(0, 3)]._Code == MonsterCode.None)
					continue;
		}
	}

	/// <summary>
	/// Builds the white projectile pool from _ShootList[5], sized _RatioWhite + _White from
	/// BlockManager. The other pools use the same pattern with _ShootList index 2 for green, 3 for
	/// purple, 0 for blue and 1 for gold. Each copy starts inactive under this object.
	/// </summary>
	private void CreateWhite()
	{

		print(BlockManager.obj._RatioWhite + " + " + BlockManager.obj._White);

		_White_List = new ShootBlock[BlockManager.obj._RatioWhite + BlockManager.obj._White];

		for (int i = 0; i < _White_List.Length; i++)
		{
			_White_List[i] = (Instantiate(_ShootList[5].gameObject) as GameObject).GetComponent<ShootBlock>();
			_White_List[i].transform.parent = transform;
			_White_List[i].transform.localScale = Vector3.one;
			_White_List[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fires one white projectile at the manual target, or else the auto target; with neither it
	/// does nothing. The ring index moves to the next inactive pooled object. The flight runs from
	/// delpos to the target's base point plus a random offset within ±_DamagePosRange. Example:
	/// base x 100 and range 20 put the end x between 80 and 120. The projectile carries the damage,
	/// type, effect and slot index.
	/// </summary>
	public void ShootDamage(int damage, int type, Vector3 delpos, GameObject eff, float wait_time)
	{
		int target = _TargetIndex != -1 ? _TargetIndex : _TargetAuto;
		if (target == -1)
			return;

		while (_White_List[_White_Index].gameObject.activeInHierarchy)
		{
			++_White_Index;
			if (_White_Index >= _White_List.Length)
				_White_Index = 0;
		}

		Vector3 tmp_v = delpos;
		_White_List[_White_Index].startLocalPoint = delpos;

		tmp_v.x = _DamagePosBase[target].x + Random.Range(-_DamagePosRange.x, _DamagePosRange.x);
		tmp_v.y = _DamagePosBase[target].y + Random.Range(-_DamagePosRange.y, _DamagePosRange.y);

		_White_List[_White_Index].endLocalPoint = tmp_v;
		_White_List[_White_Index].easeType = easeType;
		_White_List[_White_Index].flytime = _ShootFlytime;
		_White_List[_White_Index].flytime_wait = wait_time;
		_White_List[_White_Index].monsterIndex = target;
		_White_List[_White_Index].type = type;
		_White_List[_White_Index].damage = damage;
		_White_List[_White_Index]._SkillEff = eff;
		_White_List[_White_Index]._MonsterToPlayer = false;
		_White_List[_White_Index].transform.localScale = Vector3.one;
		_White_List[_White_Index].gameObject.SetActive(true);
		_White_List[_White_Index].MoveStart();
	}

	private void CreateGreen()
	{
		print(BlockManager.obj._RatioGreen + " + " + BlockManager.obj._Green);

		_Green_List = new ShootBlock[BlockManager.obj._RatioGreen + BlockManager.obj._Green];

		for (int i = 0; i < _Green_List.Length; i++)
		{
			_Green_List[i] = (Instantiate(_ShootList[2].gameObject) as GameObject).GetComponent<ShootBlock>();
			_Green_List[i].transform.parent = transform;
			_Green_List[i].transform.localScale = Vector3.one;
			_Green_List[i].gameObject.SetActive(false);
		}
	}
	

	/// <summary>
	/// Same shot using the green pool. It also starts SetPosion, which applies a poison stack once
	/// the flight time has passed.
	/// </summary>
	public void ShootDamage_Posion(int damage, int type, Vector3 delpos, GameObject eff, int count, int per, float wait_time)
	{
		int target = _TargetIndex != -1 ? _TargetIndex : _TargetAuto;
		if (target == -1)
			return;

		while (_Green_List[_Green_Index].gameObject.activeInHierarchy)
		{
			++_Green_Index;
			if (_Green_Index >= _Green_List.Length)
				_Green_Index = 0;
		}

		Vector3 tmp_v = delpos;
		_Green_List[_Green_Index].startLocalPoint = delpos;

		tmp_v.x = _DamagePosBase[target].x + Random.Range(-_DamagePosRange.x, _DamagePosRange.x);
		tmp_v.y = _DamagePosBase[target].y + Random.Range(-_DamagePosRange.y, _DamagePosRange.y);

		_Green_List[_Green_Index].endLocalPoint = tmp_v;
		_Green_List[_Green_Index].easeType = easeType;
		_Green_List[_Green_Index].flytime = _ShootFlytime;
		_Green_List[_Green_Index].flytime_wait = wait_time;
		_Green_List[_Green_Index].monsterIndex = target;
		_Green_List[_Green_Index].type = type;
		_Green_List[_Green_Index].damage = damage;
		_Green_List[_Green_Index]._SkillEff = eff;
		_Green_List[_Green_Index]._MonsterToPlayer = false;
		_Green_List[_Green_Index].transform.localScale = Vector3.one;
		_Green_List[_Green_Index].gameObject.SetActive(true);
		_Green_List[_Green_Index].MoveStart();

		StartCoroutine(SetPosion(target, count, per));
	}

	private void CreatePurple()
	{
		print(BlockManager.obj._RatioPurple + " + " + BlockManager.obj._Purple);

		_Purple_List = new ShootBlock[BlockManager.obj._RatioPurple + BlockManager.obj._Purple];

		for (int i = 0; i < _Purple_List.Length; i++)
		{
			_Purple_List[i] = (Instantiate(_ShootList[3].gameObject) as GameObject).GetComponent<ShootBlock>();
			_Purple_List[i].transform.parent = transform;
			_Purple_List[i].transform.localScale = Vector3.one;
			_Purple_List[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Same shot using the purple pool. It also starts SetWeaken, which applies a weaken stack
	/// after the flight time.
	/// </summary>
	public void ShootDamage_Weaken(int damage, int type, Vector3 delpos, GameObject eff, int count, int per, float wait_time)
	{
		int target = _TargetIndex != -1 ? _TargetIndex : _TargetAuto;
		if (target == -1)
			return;
		
		while (_Purple_List[_Purple_Index].gameObject.activeInHierarchy)
		{
			++_Purple_Index;
			if (_Purple_Index >= _Purple_List.Length)
				_Purple_Index = 0;
		}
		
		Vector3 tmp_v = delpos;
		_Purple_List[_Purple_Index].startLocalPoint = delpos;
		
		tmp_v.x = _DamagePosBase[target].x + Random.Range(-_DamagePosRange.x, _DamagePosRange.x);
		tmp_v.y = _DamagePosBase[target].y + Random.Range(-_DamagePosRange.y, _DamagePosRange.y);
		
		_Purple_List[_Purple_Index].endLocalPoint = tmp_v;
		_Purple_List[_Purple_Index].easeType = easeType;
		_Purple_List[_Purple_Index].flytime = _ShootFlytime;
		_Purple_List[_Purple_Index].flytime_wait = wait_time;
		_Purple_List[_Purple_Index].monsterIndex = target;
		_Purple_List[_Purple_Index].type = type;
		_Purple_List[_Purple_Index].damage = damage;
		_Purple_List[_Purple_Index]._SkillEff = eff;
		_Purple_List[_Purple_Index]._MonsterToPlayer = false;
		_Purple_List[_Purple_Index].transform.localScale = Vector3.one;
		_Purple_List[_Purple_Index].gameObject.SetActive(true);
		_Purple_List[_Purple_Index].MoveStart();

		StartCoroutine(SetWeaken(target, count, per));
	}
	private void CreateBlue()
	{
		print(BlockManager.obj._RatioBlue + " + " + BlockManager.obj._Blue);

		_Blue_List = new ShootBlock[BlockManager.obj._RatioBlue + BlockManager.obj._Blue];

		for (int i = 0; i < _Blue_List.Length; i++)
		{
			_Blue_List[i] = (Instantiate(_ShootList[0].gameObject) as GameObject).GetComponent<ShootBlock>();
			_Blue_List[i].transform.parent = transform;
			_Blue_List[i].transform.localScale = Vector3.one;
			_Blue_List[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Same shot using the blue pool. When an effect is given, SetShield adds a turn to the
	/// target's countdown after the flight time.
	/// </summary>
	public void ShootDamage_Shield(int damage, int type, Vector3 delpos, GameObject eff, float wait_time)
	{
		int target = _TargetIndex != -1 ? _TargetIndex : _TargetAuto;
		if (target == -1)
			return;
		
		while (_Blue_List[_Blue_Index].gameObject.activeInHierarchy)
		{
			++_Blue_Index;
			if (_Blue_Index >= _Blue_List.Length)
				_Blue_Index = 0;
		}
		
		Vector3 tmp_v = delpos;
		_Blue_List[_Blue_Index].startLocalPoint = delpos;
		
		tmp_v.x = _DamagePosBase[target].x + Random.Range(-_DamagePosRange.x, _DamagePosRange.x);
		tmp_v.y = _DamagePosBase[target].y + Random.Range(-_DamagePosRange.y, _DamagePosRange.y);
		
		_Blue_List[_Blue_Index].endLocalPoint = tmp_v;
		_Blue_List[_Blue_Index].easeType = easeType;
		_Blue_List[_Blue_Index].flytime = _ShootFlytime;
		_Blue_List[_Blue_Index].flytime_wait = wait_time;
		_Blue_List[_Blue_Index].monsterIndex = target;
		_Blue_List[_Blue_Index].type = type;
		_Blue_List[_Blue_Index].damage = damage;
		_Blue_List[_Blue_Index]._SkillEff = eff;
		_Blue_List[_Blue_Index]._MonsterToPlayer = false;
		_Blue_List[_Blue_Index].transform.localScale = Vector3.one;
		_Blue_List[_Blue_Index].gameObject.SetActive(true);
		_Blue_List[_Blue_Index].MoveStart();
		if (eff != null)
		{
			StartCoroutine(SetShield(target));
		}
	}

	private void CreateGold()
	{
		print(BlockManager.obj._RatioGold + " + " + BlockManager.obj._Gold);
		
		_Gold_List = new ShootBlock[BlockManager.obj._RatioGold + BlockManager.obj._Gold];
		
		for (int i = 0; i < _Gold_List.Length; i++)
		{
			_Gold_List[i] = (Instantiate(_ShootList[1].gameObject) as GameObject).GetComponent<ShootBlock>();
			_Gold_List[i].transform.parent = transform;
			_Gold_List[i].transform.localScale = Vector3.one;
			_Gold_List[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Same shot using the gold pool. When an effect is given, Bow_Wait follows up with one extra
	/// shot per other live monster.
	/// </summary>
	public void ShootDamage_Bow(int damage, int type, Vector3 delpos, GameObject eff, float wait_time)
	{
		int target = _TargetIndex != -1 ? _TargetIndex : _TargetAuto;
		if (target == -1)
			return;
		
		while (_Gold_List[_Gold_Index].gameObject.activeInHierarchy)
		{
			++_Gold_Index;
			if (_Gold_Index >= _Gold_List.Length)
				_Gold_Index = 0;
		}
		
		Vector3 tmp_v = delpos;
		_Gold_List[_Gold_Index].startLocalPoint = delpos;
		
		tmp_v.x = _DamagePosBase[target].x + Random.Range(-_DamagePosRange.x, _DamagePosRange.x);
		tmp_v.y = _DamagePosBase[target].y + Random.Range(-_DamagePosRange.y, _DamagePosRange.y);
		
		_Gold_List[_Gold_Index].endLocalPoint = tmp_v;
		_Gold_List[_Gold_Index].easeType = easeType;
		_Gold_List[_Gold_Index].flytime = _ShootFlytime;
		_Gold_List[_Gold_Index].flytime_wait = wait_time;
		_Gold_List[_Gold_Index].monsterIndex = target;
		_Gold_List[_Gold_Index].type = type;
		_Gold_List[_Gold_Index].damage = damage;
		_Gold_List[_Gold_Index]._SkillEff = eff;
		_Gold_List[_Gold_Index]._MonsterToPlayer = false;
		_Gold_List[_Gold_Index].transform.localScale = Vector3.one;
		_Gold_List[_Gold_Index].gameObject.SetActive(true);
		_Gold_List[_Gold_Index].MoveStart();

		if (eff != null)
		{
			StartCoroutine(Bow_Wait(damage, type, delpos, tmp_v, eff, target, wait_time));
		}
	}

	/// <summary>
	/// After 20% of the flight time (0.1 s at 0.5), fires one more gold projectile for each live
	/// slot other than the primary one. Each carries that slot as monsterIndex, while its end point
	/// is drawn around the primary target's base position.
	/// </summary>
	private  IEnumerator Bow_Wait(int damage, int type, Vector3 delpos, Vector3 start, GameObject eff, int index, float wait_time)
	{
		yield return new WaitForSeconds(_ShootFlytime * 0.2f);

        for (int i = 0; i < 3; i++)
        {
            if (_Monster[i]._Code != MonsterCode.None && i != index)
            {
                while (_Gold_List[_Gold_Index].gameObject.activeInHierarchy)
                {
                    ++_Gold_Index;
                    if (_Gold_Index >= _Gold_List.Length)
                        _Gold_Index = 0;
                }

                Vector3 tmp_v = delpos;
                _Gold_List[_Gold_Index].startLocalPoint = delpos;

                tmp_v.x = _DamagePosBase[index].x + Random.Range(-_DamagePosRange.x, _DamagePosRange.x);
                tmp_v.y = _DamagePosBase[index].y + Random.Range(-_DamagePosRange.y, _DamagePosRange.y);

                _Gold_List[_Gold_Index].endLocalPoint = tmp_v;
                _Gold_List[_Gold_Index].easeType = easeType;
                _Gold_List[_Gold_Index].flytime = _ShootFlytime;
                _Gold_List[_Gold_Index].flytime_wait = wait_time;
                _Gold_List[_Gold_Index].monsterIndex = i;
                _Gold_List[_Gold_Index].type = type;
                _Gold_List[_Gold_Index].damage = damage;
                _Gold_List[_Gold_Index]._SkillEff = eff;
                _Gold_List[_Gold_Index]._MonsterToPlayer = false;
                _Gold_List[_Gold_Index].gameObject.SetActive(true);
                _Gold_List[_Gold_Index].MoveStart();
            }
        }
	}
	

	/// <summary>
	/// Records the casting slot for ShootLock and starts the matching skill. The two strike
	/// coroutines clear MonsterManager.MONSTER_SKILL themselves when done. Earthquake and golem
	/// skills are handed to BlockManager and leave the flag untouched here. Any other skill clears
	/// the flag at once.
	/// </summary>
	public void SkillActive(ref MonsterManager.Monster_Skill skill, int index)
	{

		_Index_Skill = index;
		switch (skill._Skill)
		{
		case MonsterCode_Skill.strikeAttack_random:
			StartCoroutine(StrikeAttack_Random(skill));
			break;
		case MonsterCode_Skill.StrikeAttack_Line:
			StartCoroutine(StrikeAttack_Line(skill));
			
			break;
		case MonsterCode_Skill.Earthquake_Line:
			BlockManager.obj.SkillEarthquake(skill._LockType);
				break;
		case MonsterCode_Skill.GolemStrike:
				case MonsterCode_Skill.GolemStrike_Fire:
				BlockManager.obj.SkillEarthquake2 (skill._LockType, skill._CheckCount);
				break;
		case MonsterCode_Skill.GolemStrike_Stone:
			BlockManager.obj.SkillEarthquake3 (skill._LockType, skill._CheckCount);
			break;
			
		default : 
			MonsterManager.MONSTER_SKILL = false;
			break;
		}
	}
	
	/// <summary>
	/// Collects up to 64 eligible cells: normal, breakable, not frozen, webbed or locked, and with
	/// no overlay. Only when there are more candidates than _CheckCount does it shuffle the first
	/// _CheckCount entries by swapping each with a random candidate and lock them one every
	/// _NextTime seconds. Otherwise no shot is fired. Example: 20 candidates and a count of 3 give
	/// three swaps, then cells 0 to 2 are hit.
	/// </summary>
	private IEnumerator StrikeAttack_Random(MonsterManager.Monster_Skill skill)
	{

		int cnt = 0;
		for (int x = 0; x < 8; x++)
		{
			for (int y = 0; y < 8 && cnt < _NotLock.Length; y++)
			{
				Block tmp = BlockManager.obj._BlockList[x, y];
				if (
					tmp._Type._Type == BlockManager.BlockDestroyType.Normal &&
					tmp._Type._Break != 0 &&
					!tmp.FreezerChk &&
					!tmp.WebChk &&
					!tmp.LockChk &&
					tmp.Overlay == null
					)
				{
					_NotLock[cnt].x = x;
					_NotLock[cnt++].y = y;
				}
			}
		}

		if (skill._CheckCount < cnt)
		{
			for (int i = 0; i < skill._CheckCount; i++)
			{
				int index = Random.Range(0, cnt);
				Vector2 tmp = _NotLock[index];
				
				_NotLock[index] = _NotLock[i];
				_NotLock[i] = tmp;
			}
			
			for (int i = 0; i < skill._CheckCount && i < cnt; i++)
			{
				ShootLock(BlockManager.obj._BlockList[(int)_NotLock[i].x, (int)_NotLock[i].y], skill._LockType);
				yield return new WaitForSeconds(_NextTime);
			}
		}
		
		// Holds MONSTER_SKILL set until MonsterManager._ShootCnt drops to 0.
		while (MonsterManager._ShootCnt != 0)
			yield return null;
		
		MonsterManager.MONSTER_SKILL = false;
	}
	
	/// <summary>
	/// Picks a random start (x 0 to 7, y 0 to 5) and one of 8 directions. Patterns 0 to 3 walk
	/// along y down, y up, x up and x down; 4 to 7 walk the diagonals. Each walk stops at the board
	/// edge or after _Max cells. Example: pattern 1 from y 5 with _Max 5 hits y 5, 6 and 7 only.
	/// ShootLock re-checks each cell, so an ineligible step fires nothing but still waits.
	/// </summary>
	private IEnumerator StrikeAttack_Line(MonsterManager.Monster_Skill skill)
	{
		_Max = (skill._CheckCount > 5 ? 5 : skill._CheckCount);
		
		int pattern = Random.Range(0, 8);

		
		int x = Random.Range(0, 8);
		int y = Random.Range(0, 6);

		int cnt = 0;
		switch (pattern)
		{
		case 0: 
		{
			int tmp_y = y;
			while (tmp_y >= 0 && cnt < _Max)
			{
				ShootLock(BlockManager.obj._BlockList[x, tmp_y], skill._LockType);
				yield return new WaitForSeconds(_NextTime);
				--tmp_y;
				++cnt;
			}
		}
			break;
		case 1: 
		{
			int tmp_y = y;
			while (tmp_y < 8 && cnt < _Max)
			{
				ShootLock(BlockManager.obj._BlockList[x, tmp_y], skill._LockType);
				yield return new WaitForSeconds(_NextTime);
				++tmp_y;
				++cnt;
			}
		}
			break;
		case 2: 
		{
			int tmp_x = x;
			while (tmp_x < 8 && cnt < _Max)
			{
				ShootLock(BlockManager.obj._BlockList[tmp_x, y], skill._LockType);
				yield return new WaitForSeconds(_NextTime);
				++tmp_x;
				++cnt;
			}
		}
			break;
		case 3: 
		{
			int tmp_x = x;
			while (tmp_x >= 0 && cnt < _Max)
			{
				ShootLock(BlockManager.obj._BlockList[tmp_x, y], skill._LockType);
				yield return new WaitForSeconds(_NextTime);
				--tmp_x;
				++cnt;
			}
		}
			break;
		case 4: 
		
			while (x < 8 && y < 8 && cnt < _Max)
			{
				ShootLock(BlockManager.obj._BlockList[x, y], skill._LockType);
				yield return new WaitForSeconds(_NextTime);
				++x;
				++y;
				++cnt;
			}
			break;
		case 5: 
			while (x >= 0 && y >= 0 && cnt < _Max)
			{
				ShootLock(BlockManager.obj._BlockList[x, y], skill._LockType);
				yield return new WaitForSeconds(_NextTime);
				--x;
				--y;
				++cnt;
			}
			break;
		case 6: 
			while (x < 8 && y >= 0 && cnt < _Max)
			{
				ShootLock(BlockManager.obj._BlockList[x, y], skill._LockType);
				yield return new WaitForSeconds(_NextTime);
				++x;
				--y;
				++cnt;
			}
			break;
		case 7: 
			while (x >= 0 && y < 8 && cnt < _Max)
			{
				ShootLock(BlockManager.obj._BlockList[x, y], skill._LockType);
				yield return new WaitForSeconds(_NextTime);
				--x;
				++y;
				++cnt;
			}
			break;
		}
		while (MonsterManager._ShootCnt != 0)
			yield return null;
		
		MonsterManager.MONSTER_SKILL = false;
	}

	/// <summary>
	/// Fires a lock shot only at a normal, breakable block that is not frozen or locked and has no
	/// overlay. The type selects a template in _ShootList_Lock and sets its overlay or replacement
	/// object; CHANGE_BLOCK is true for the object types and false for the overlays. The shot flies
	/// from the caster's base point to the block at z -200.
	/// </summary>
	private void ShootLock(Block blk, LockType type)
	{
		int index = 0;
		if (blk._Type._Type == BlockManager.BlockDestroyType.Normal &&
		    blk._Type._Break != 0 &&
		    !blk.FreezerChk &&
		    !blk.LockChk &&
		    blk.Overlay == null)
		{
			switch (type)
			{
			case LockType.Locker :
				index = 2;
				_ShootList_Lock[index]._Lock = BlockManager.obj._BlockS_Overlay_Lock;
				_ShootList_Lock[index].CHANGE_BLOCK = false;
				_ShootList_Lock[index].Lock = true;
				break;
			case LockType.Freezer1:
				index = 0;
				_ShootList_Lock[index]._Lock = BlockManager.obj._BlockS_Overlay_FreezerG1;
				_ShootList_Lock[index].CHANGE_BLOCK = false;
				_ShootList_Lock[index].Freezer = true;
				_ShootList_Lock[index].Freezer_Grade = 1;
				break;
			case LockType.Freezer2:
				index = 1;
				_ShootList_Lock[index]._Lock = BlockManager.obj._BlockS_Overlay_FreezerG2;
				_ShootList_Lock[index].CHANGE_BLOCK = false;
				_ShootList_Lock[index].Freezer = true;
				_ShootList_Lock[index].Freezer_Grade = 2;
				break;
			case LockType.WoodChest1:
				index = 5;
				_ShootList_Lock[index]._Lock = BlockManager.obj._BlockS_Object[3];
				_ShootList_Lock[index].CHANGE_BLOCK = true;
				break;
			case LockType.WoodChest2:
				index = 6;
				_ShootList_Lock[index]._Lock = BlockManager.obj._BlockS_Object[4];
				_ShootList_Lock[index].CHANGE_BLOCK = true;
				break;
			case LockType.WoodChest3:
				index = 7;
				_ShootList_Lock[index]._Lock = BlockManager.obj._BlockS_Object[5];
				_ShootList_Lock[index].CHANGE_BLOCK = true;
				break;
			case LockType.Ice1:
				index = 3;
				_ShootList_Lock[index]._Lock = BlockManager.obj._BlockS_Object[6];
				_ShootList_Lock[index].CHANGE_BLOCK = true;
				break;
			case LockType.Ice2:
				index = 4;
				_ShootList_Lock[index]._Lock = BlockManager.obj._BlockS_Object[7];
				_ShootList_Lock[index].CHANGE_BLOCK = true;
				break;
			case LockType.Stone1:
				index = 8;
				_ShootList_Lock[index]._Lock = BlockManager.obj._BlockS_Object[12];
				_ShootList_Lock[index].CHANGE_BLOCK = true;
				break;
			case LockType.Stone2:
				index = 9;
				_ShootList_Lock[index]._Lock = BlockManager.obj._BlockS_Object[13];
				_ShootList_Lock[index].CHANGE_BLOCK = true;
				break;
			case LockType.Web1:
				index = 10;
				_ShootList_Lock[index]._Lock = BlockManager.obj._BlockS_Overlay_WebG1;
				_ShootList_Lock[index].CHANGE_BLOCK = false;
				_ShootList_Lock[index].Lock = _ShootList_Lock[index].Freezer = false;
				_ShootList_Lock[index].Web = true;
				_ShootList_Lock[index].Web_Grade = 1;
				break;
			}

			Vector3 tmp_s;
			tmp_s.x = _DamagePosBase[_Index_Skill].x;
			tmp_s.y = _DamagePosBase[_Index_Skill].y;
			tmp_s.z = -200f;

			_ShootList_Lock[index].startLocalPoint = tmp_s;
			Vector3 tmp_v = blk.transform.localPosition;
			tmp_v.z = -200f;
			_ShootList_Lock[index].endLocalPoint = tmp_v;
			_ShootList_Lock[index].easeType = easeType;
			_ShootList_Lock[index].flytime = _ShootFlytime;
			_ShootList_Lock[index]._Blk = blk;
			_ShootList_Lock[index]._MonsterToPlayer = true;

			// The clone is made after the template is configured, so it inherits this call's
			// settings; the template itself is never activated here.
			GameObject tmp = Instantiate(_ShootList_Lock[index].gameObject) as GameObject;

			// Marks the block with the target overlay from BlockManager.
			blk.SetTarget(BlockManager.obj._Special5_Target);
			
			tmp.transform.parent = transform;
			tmp.transform.localScale = Vector3.one;


			// Takes the next inactive cast effect from the ring of 10 and shows it 30 units above
			// the caster with the cast sound.
			while (_Cast[_Cast_Index].gameObject.activeInHierarchy)
			{
				++_Cast_Index;
				if (_Cast_Index >= _Cast.Length)
					_Cast_Index = 0;
			}
			tmp_s.x = _DamagePosBase[_Index_Skill].x;
			tmp_s.y = _DamagePosBase[_Index_Skill].y + 30;
			tmp_s.z = -100f;
			_Cast[_Cast_Index].transform.localPosition = tmp_s;
			_Cast[_Cast_Index].SetActive(true);
			SoundManager.obj.Sound_SkillCast();
		}
	}
	

	/// <summary>
	/// Allocates 20 hit effects for each type from _HitEffect, except type 4, which stays null.
	/// Skill-effect pools fill slots 0, 1, 2, 3 and 5 from PlayerInfo's shield, bow, poison, weaken
	/// and sword prefabs. These are parented under MonsterManager because MonsterHit places them
	/// with MonsterManager's monster local positions.
	/// </summary>
	private void CreateEff()
	{
		_index_HitEffMax = 20;
		
		_List_HitEff = new GameObject[6, _index_HitEffMax];
		
		for (int j = 0; j < _index_HitEff.Length; j++)
		{
			_index_HitEff [j] = 0;
			if(j == 4) continue;
			for (int i = 0; i < _index_HitEffMax; i++)
			{
				_List_HitEff[j, i] = Instantiate(_HitEffect[j]) as GameObject;
				_List_HitEff[j, i].transform.parent = transform;
				_List_HitEff[j, i].SetActive(false);
			}
		}

		_List_SkillEff = new GameObject[6, _index_HitEffMax];
		
		_index_SkillEff [0] = 0;
		for (int i = 0; i < _index_HitEffMax; i++)
		{
			_List_SkillEff[0, i] = Instantiate(PlayerInfo.obj._Shkill_Shield) as GameObject;
			_List_SkillEff[0, i].transform.parent = MonsterManager.obj.transform;
			_List_SkillEff[0, i].SetActive(false);
		}
		
		_index_SkillEff [1] = 0;
		for (int i = 0; i < _index_HitEffMax; i++)
		{
			_List_SkillEff[1, i] = Instantiate(PlayerInfo.obj._SkillEff_Bow) as GameObject;
			_List_SkillEff[1, i].transform.parent = MonsterManager.obj.transform;
			_List_SkillEff[1, i].SetActive(false);
		}
		
		_index_SkillEff [2] = 0;
		for (int i = 0; i < _index_HitEffMax; i++)
		{
			_List_SkillEff[2, i] = Instantiate(PlayerInfo.obj._SkillEff_Posion) as GameObject;
			_List_SkillEff[2, i].transform.parent = MonsterManager.obj.transform;
			_List_SkillEff[2, i].SetActive(false);
		}
		
		_index_SkillEff [3] = 0;
		for (int i = 0; i < _index_HitEffMax; i++)
		{
			_List_SkillEff[3, i] = Instantiate(PlayerInfo.obj._SkillEff_Weaken) as GameObject;
			_List_SkillEff[3, i].transform.parent = MonsterManager.obj.transform;
			_List_SkillEff[3, i].SetActive(false);
		}

		_index_SkillEff [5] = 0;
		for (int i = 0; i < _index_HitEffMax; i++)
		{
			_List_SkillEff[5, i] = Instantiate(PlayerInfo.obj._SkillEff_Sword) as GameObject;
			_List_SkillEff[5, i].transform.parent = MonsterManager.obj.transform;
			_List_SkillEff[5, i].SetActive(false);
		}
	}

	/// <summary>
	/// Ignores zero damage and empty slots. A skill effect is taken from its pool; without one a
	/// plain hit effect appears at hitPos. The floating damage label is then shown or updated. HP
	/// on the bar is reduced, and MonsterManager is told of either a death check or a hit.
	/// </summary>
	public void MonsterHit(int index, int damage, int type, Vector3 hitPos, GameObject SkillEff)
	{
//		 2 : poison
//		 3 : weaken
		if(damage !=  0)
		{
			if (_Monster[index]._Code != MonsterCode.None)
			{
				if (SkillEff != null)
				{
					int originalType = type;
					// Type 10 (poison tick) shares the poison skill effect pool at slot 2. The
					// original value is kept in originalType so the right sound is still chosen.
					type = type == 10 ? 2 : type;

					while (_List_SkillEff[type, _index_SkillEff[type]].activeInHierarchy)
					{
						++_index_SkillEff[type];
						if (_index_SkillEff[type] >= _index_HitEffMax)
						{
							_index_SkillEff[type] = 0;
						}
					}
					// The sound follows the original type. Sword hits also get a random z rotation
					// so repeated slashes differ.
					switch (originalType)
					{
					case 0 : 
						SoundManager.obj.Sound_Shield();
						break;
					case 1 :
						SoundManager.obj.Sound_Bow();
						break;
					case 2 :
						SoundManager.obj.Sound_Poison();
						break;
					case 3 :
						SoundManager.obj.Sound_Weaken();
						break;
					case 5 :
						SoundManager.obj.Sound_Sword();
					{
							Vector3 tmp_s = Vector3.zero;
							tmp_s.z = Random.Range(0f, 360f);
							_List_SkillEff[type, _index_SkillEff[type]].transform.localRotation = Quaternion.Euler(tmp_s);
							
					}
						break;
					case 10 : 
						SoundManager.obj.Sound_PoisonTurn();
						break;

					}
					// Skill effect position is the monster's local position plus the standard or
					// lower weaken offset plus the per-monster revision from MonsterSet.
					_List_SkillEff[type, _index_SkillEff[type]].transform.localPosition = MonsterManager.obj._MonsterList[index].transform.localPosition + (type == 3 ? _SkillEff_Pos_Weaken : _SkillEff_Pos) + _Monster[index]._EffPos_revision;
					_List_SkillEff[type, _index_SkillEff[type]].SetActive(true);
				}
				else
				{ 

					// Wraps the index first, because the post-increment below can leave it equal
					// to _index_HitEffMax.
					if (_index_HitEff[type] >= _index_HitEffMax)
						_index_HitEff [type] = 0;
					
					while (_List_HitEff[type, _index_HitEff[type]].activeInHierarchy)
					{
						++_index_HitEff[type];
						if (_index_HitEff[type] >= _index_HitEffMax)
						{
							_index_HitEff [type] = 0;
						}
					}
					_List_HitEff[type, _index_HitEff[type]].SetActive(true);
					// The post-increment moves the ring past this instance so the next search
					// starts after it.
					_List_HitEff [type, _index_HitEff [type]++].transform.localPosition = hitPos;
					SoundManager.obj.Sound_MonsterHit();
				}
				
				// A hidden label starts a new total. A label still floating adds to it; hits of 30
				// then 20 within the float show "-30" then "-50". Each hit restarts the scale-down
				// and upward tweens.
				if (!_Damage[index].gameObject.activeInHierarchy && _Monster[index]._Code != MonsterCode.None)
				{
					_Damage[index].gameObject.SetActive(true);
					_Damage[index].text = "-" + (_DamageTotal[index] = damage);
					_Damage[index].transform.localScale = Vector3.one * _StartScale;
					_Damage[index].transform.localPosition = _DamagePos[index];

					// The tween's from value overrides the position just set, so each new label
					// floats from 75 right of and 50 above the bar.
					_DamagePos [index] = _MonsterHP [index].transform.localPosition;
					_DamagePos [index].x += 75f;
					_DamagePos [index].y += 50f;

					TweenScale.Begin(_Damage[index].gameObject, 0.25f, Vector3.one).from = Vector3.one * _StartScale;
					
					TweenPosition.Begin(_Damage[index].gameObject, _DamageMoveDuration, _DamagePos[index] + _UpPos).from = _DamagePos[index];
					StartCoroutine(DamageDestroy(index));
				}
				else if (_Monster[index]._Code != MonsterCode.None)
				{
					_Damage[index].text = "-" + (_DamageTotal[index] += damage);
					
					TweenScale.Begin(_Damage[index].gameObject, 0.25f, Vector3.one).from = Vector3.one * _StartScale;
					_Damage[index].transform.localScale = Vector3.one;
					_Damage[index].transform.localPosition = _DamagePos[index];
					TweenPosition.Begin(_Damage[index].gameObject, _DamageMoveDuration, _DamagePos[index] + _UpPos).from = _DamagePos[index];
				}

				// The bar's current value and the monster's HP are reduced together so they stay
				// equal.
				_Monster[index]._Hp_Current = (_MonsterHP[index].valueCurrent -= damage);
				if (_Monster[index]._Hp_Current <= 0 && _Monster[index]._Code != MonsterCode.None)
				{
					MonsterManager.obj.MonsterDie_Check();
				}
				else
					MonsterManager.obj.MonsterHit(index);
			}
		}
	}

	/// <summary>
	/// Hides the label once it has risen past 99% of its tween end height. Example: start y 200
	/// ends at 300, so it hides above 297.
	/// </summary>
	private IEnumerator DamageDestroy(int index)
	{
		float chk = (_UpPos.y + _DamagePos[index].y) * 0.99f;
		while (_Damage[index].transform.localPosition.y <= chk)
		{
			yield return null;
		}
		_Damage[index].gameObject.SetActive(false);
	}

	/// <summary>
	/// Creates cnt manual-target markers, which must not exceed the three slots, each 75 units
	/// below that slot's damage base point. It loads the localized auto and manual strings and
	/// starts hidden with the auto text.
	/// </summary>
	public void TargetManualSet(int cnt)
	{
		for (int i = 0; i < cnt; i++)
		{
			_TargetManual[i] = Instantiate(_ManualSprite.gameObject) as GameObject;
			_TargetManual[i].transform.parent = _ManualParent.transform;
			_TargetManual[i].transform.localPosition = _DamagePosBase[i] - new Vector3(0, 75f, 0);
			_TargetManual[i].transform.localScale = Vector3.one;
		}

		AutoStr = MonoSingleton<StringTable>.Instance.Get ("ingame_target_auto");
		ManualStr = MonoSingleton<StringTable>.Instance.Get ("ingame_target_manual");


		_ManualParent.SetActive (false);
		_ManualLabel.text = AutoStr;
	}

	/// <summary>
	/// Clearing blinking ends the BlinkSet loop, which then hides the prompt; the prompt is also
	/// hidden here at once.
	/// </summary>
	public void TargetManualCancle ()
	{
		blinking = false;
		_ManualParent.SetActive (false);
	}

	/// <summary>
	/// Switches the label to auto and flashes the manual button.
	/// </summary>
	public void TargetAutoSet()
	{
		_ManualLabel.text = AutoStr;
		AUTO = true;
		StartCoroutine (BlinkSet_ManualParent());
	}
	
	/// <summary>
	/// Switches the label to manual and flashes the manual button.
	/// </summary>
	public void TargetManualSet()
	{
		_ManualLabel.text = ManualStr;
		AUTO = false;
		StartCoroutine (BlinkSet_ManualParent());
	}
	
	/// <summary>
	/// Toggles targeting mode. From auto it shows the manual text, destroys markers of empty slots,
	/// shows the prompt and starts blinking if not already running. From manual it cancels the
	/// prompt and returns to auto; calling TargetSet with the current target clears that target,
	/// since picking the same index toggles it off.
	/// </summary>
	private void TargetManualAuto()
	{
	
		if (AUTO)
		{
			_ManualLabel.text = ManualStr;
			AUTO = false;
            for (int i = 0; i < 3; i++)
            {
                if (_Monster[i]._Code == MonsterCode.None)
                {
                    if (_TargetManual[i] != null)
                        Destroy(_TargetManual[i]);
                }
            }

			_ManualParent.SetActive (true);

			if (!blinking)
			{
				StartCoroutine(BlinkSet());
			}
		}
		else
		{
			TargetManualCancle();
			_ManualLabel.text = AutoStr;
			
			AUTO = true;
			if (_TargetIndex != -1)
				TargetSet(_TargetIndex);
		}
		StartCoroutine (BlinkSet_ManualParent());
	}


	/// <summary>
	/// i-- &gt; -1 holds for i = 3, 2, 1 and 0, so the button blinks four times over about 0.2 s
	/// and ends visible.
	/// </summary>
	private IEnumerator BlinkSet_ManualParent()
	{
		int i = 3;
		while (i-- > -1)
		{
			_ManualBtn.SetActive(false);
			yield return new WaitForSeconds(0.025f);
			_ManualBtn.SetActive(true);
			yield return new WaitForSeconds(0.025f);
		}
	}
			
	private IEnumerator BlinkSet()
	{
		// blinking is the shared stop flag. TargetManualCancle sets it false, which ends this loop and
		// hides the prompt.
		blinking = true;
		while (blinking)
		{
			// Flips the prompt's visibility every Blink_Time seconds.
			_ManualParent.SetActive(_ManualParent.activeInHierarchy ? false : true);
			yield return new WaitForSeconds(Blink_Time);
		}
		_ManualParent.SetActive(false);
		
	}

	//중복명중일때 체크 중독
	private IEnumerator SetPosion(int index, int count, int per)
	{
		// Waits one flight time so the stack lands as the projectile arrives. A negative stack
		// count is clamped to 0, and count is only tested for being nonzero. The first stack shows
		// the icon, moved 70 units along x when the weaken icon already occupies the first
		// position. Each stack sets the percent to per/100, so per 5 gives 0.05 of current HP per
		// tick. The counter label is created on first need and shown from two stacks up.
		yield return new WaitForSeconds(_ShootFlytime);
		if (_Monster[index]._Code != MonsterCode.None )
		{
			_Monster[index]._Posion_Current = _Monster[index]._Posion_Current < 1 ? 0 : _Monster[index]._Posion_Current;
			if (!_Obj_Posion[index].activeInHierarchy && count != 0)
			{
				Vector3 tmp = _State_Pos;
				if (_Obj_Weaken[index].activeInHierarchy)
					tmp.x += 70;
				
				_Obj_Posion[index].SetActive(true);
				_Obj_Posion[index].transform.localPosition = tmp;
				_Monster[index]._Posion_Current++;
				_Monster[index]._Posion_Percent = per / 100f;
			}
			else if (_Obj_Posion[index].activeInHierarchy && count != 0)
			{
				_Monster[index]._Posion_Current++;
				_Monster[index]._Posion_Percent = per / 100f;

				if (_Monster[index]._Posion_Current > 1)
				{
					if (_Label_Posion[index] == null)
					{
						GameObject tmp = Instantiate(_Label_SkillCnt.gameObject) as GameObject;
						_Label_Posion[index] = tmp.GetComponent<UILabel>();
						_Label_Posion[index].transform.parent = _Obj_Posion[index].transform;
						_Label_Posion[index].transform.localPosition = new Vector3(10f, -15f, 0f);
						_Label_Posion[index].transform.localScale = Vector3.one;
					}
					else if (!_Label_Posion[index].gameObject.activeInHierarchy)
					{
						_Label_Posion[index].gameObject.SetActive(true);
					}
					_Label_Posion[index].text = _Monster[index]._Posion_Current.ToString();
				}
			}
		}
	}
	
	/// <summary>
	/// Hides the poison icon and moves a visible weaken icon back to the first status position.
	/// </summary>
	public void DelPosion(int index)
	{
		if (_Obj_Posion[index] != null)
		{
			_Obj_Posion[index].SetActive(false);
			if(_Obj_Weaken[index].activeInHierarchy) _Obj_Weaken[index].transform.localPosition = _State_Pos;
		}
	}

	/// <summary>
	/// Mirrors SetPosion for weaken, but stores 1 - per/100, so per 30 gives 0.7. Each further
	/// stack raises the shown count and overwrites the value.
	/// </summary>
	private IEnumerator SetWeaken(int index, int count, int per)
	{
		yield return new WaitForSeconds(_ShootFlytime);
		if (_Monster[index]._Code != MonsterCode.None)
		{
			_Monster[index]._Weaken_Current = _Monster[index]._Weaken_Current < 1 ? 0 : _Monster[index]._Weaken_Current;
			if (!_Obj_Weaken[index].activeInHierarchy && count != 0)
			{
				Vector3 tmp = _State_Pos;
				if (_Obj_Posion[index].activeInHierarchy) 
					tmp.x += 70;
				
				_Obj_Weaken[index].SetActive(true);
				_Obj_Weaken[index].transform.localPosition = tmp;
				_Monster[index]._Weaken_Current++;
				_Monster[index]._Weaken_Percent = 1f - (per / 100f);
			}
			else if (_Obj_Weaken[index].activeInHierarchy && count != 0)
			{
				_Monster[index]._Weaken_Current++;
				_Monster[index]._Weaken_Percent = 1f - (per / 100f);


				if (_Monster[index]._Weaken_Current > 1)
				{
					if (_Label_Weaken[index] == null)
					{
						GameObject tmp = Instantiate(_Label_SkillCnt.gameObject) as GameObject;
						_Label_Weaken[index] = tmp.GetComponent<UILabel>();
						_Label_Weaken[index].transform.parent = _Obj_Weaken[index].transform;
						_Label_Weaken[index].transform.localPosition = new Vector3(10f, -15f, 0f);
						_Label_Weaken[index].transform.localScale = Vector3.one;
					}
					else if (!_Label_Weaken[index].gameObject.activeInHierarchy)
					{
						_Label_Weaken[index].gameObject.SetActive(true);
					}
					_Label_Weaken[index].text = _Monster[index]._Weaken_Current.ToString();

				}
			}
		}
	}
	
	/// <summary>
	/// Hides the weaken icon, resets the stored value to 1 and moves the poison icon back to the
	/// first status position.
	/// </summary>
	public void DelWeaken(int index)
	{
		if (_Obj_Weaken[index] != null)
		{
			_Obj_Weaken[index].SetActive(false);
			_Monster[index]._Weaken_Percent = 1f;
			if(_Obj_Posion[index] != null) _Obj_Posion[index].transform.localPosition = _State_Pos;
		}
	}

	/// <summary>
	/// After one flight time adds a turn to the target's countdown. If the attack sprite was
	/// showing because the count had reached 0, the number is shown again, e.g. 0 becomes 1.
	/// </summary>
	private IEnumerator SetShield(int index)
	{
		yield return new WaitForSeconds(_ShootFlytime);
		if (_Monster[index]._Code != MonsterCode.None)
		{
			_Monster[index]._TurnCount_Current++;
			_TurnCount[index].text = "[ffffff]" + _Monster[index]._TurnCount_Current;
			if (_AtkSprite[index].gameObject.activeInHierarchy)
			{
				_AtkSprite[index].gameObject.SetActive(false);
				_TurnCount[index].gameObject.SetActive(true);
			}
		}
	}
}
