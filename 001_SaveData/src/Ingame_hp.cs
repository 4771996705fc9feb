/*
 * Keeps the player's health in an energy bar, its "current/max" label and the static _PlayerHp,
 * and each method here updates all three together. HP_Set sizes the bar from the base maximum, the
 * MaxHp skill bonus and the _maxHP multiplier. Damage, recovery and Continue then change only the
 * current value.
 */
using UnityEngine;

public class Ingame_hp : MonoBehaviour
{
	public EnergyBar	_Bar;
	public UILabel		_Label;

	private int tmp;
	
	public float _per;
	public static int _PlayerHp;
	public int _PlayerHP_Max = 100;

	public float _maxHP = 1.0f;

	void Start () 
	{
		_Bar =  gameObject.GetComponent<UIFillProgressBar>();
		_per = _PlayerHP_Max * gameObject.GetComponent<UIFillProgressBar>().effectBlinkValue;

		HP_Set();
	}

	public void HP_Set()
	{
		PlayerSkillUpgradeInfo.SkillInfo maxHpSkillInfo = MonoSingleton<MyPlayerInfo>.Instance.FindSkillUpgradeInfo(PlayerSkillUpgradeInfo.SkillType.MaxHp);
		int maxHpSkillValue = 0;
		if(maxHpSkillInfo != null)
		{
			int[] skillValues = maxHpSkillInfo.ToPlayerInfoSkillIndex();
			// The skill effect value is read as the max health bonus; without the skill the bonus
			// is 0.
			maxHpSkillValue = skillValues[(int)PlayerInfo.SkillIndex.skillEffectValue];
		}
		int defaultPlayerMaxHp = _PlayerHP_Max + maxHpSkillValue;


		// For example, base 100, bonus 20 and _maxHP 1.5 give 180. The result also replaces
		// _PlayerHP_Max, so another call starts from 180.
		_PlayerHp = _Bar.valueCurrent = _Bar.valueMax = _PlayerHP_Max = (int)(defaultPlayerMaxHp * _maxHP);

		_Label.text = _Bar.valueCurrent + "/" + _Bar.valueMax  ;
	}


	public int HP_Damage(int damage)
	{
		int tmp = _Bar.valueCurrent;
		// Damage clamps at 0 rather than going negative.
		_PlayerHp = _Bar.valueCurrent = (tmp - damage) < 0 ? 0 : tmp - damage ;
		_Label.text = _Bar.valueCurrent + "/" + _Bar.valueMax  ;
		return _Bar.valueCurrent;
	}


	public void HP_Damage2(int damage)
	{
		int tmp = _Bar.valueCurrent;
		_PlayerHp = _Bar.valueCurrent = (tmp - damage) < 0 ? 0 : tmp - damage ;
		_Label.text = _Bar.valueCurrent + "/" + _Bar.valueMax  ;
		// Unlike HP_Damage, this returns nothing and calls MonsterManager after the health change.
		MonsterManager.obj.GameCheck();
	}

	public int HP_Recovery(int potion)
	{
		int tmp = _Bar.valueCurrent;
		_PlayerHp = _Bar.valueCurrent = (tmp + potion) > _PlayerHP_Max ? _PlayerHP_Max : tmp + potion;
		_Label.text = _Bar.valueCurrent + "/" + _Bar.valueMax  ;
		return _Bar.valueCurrent;
	}

	public void Continue(float per)
	{
		// Sets health to a fraction of the max, truncated, so 0.5 of 180 gives 90.
		_PlayerHp =	_Bar.valueCurrent = (int)(_PlayerHP_Max *per);
		_Label.text = _Bar.valueCurrent + "/" + _Bar.valueMax  ;
	}
}
