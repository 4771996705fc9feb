/*
 * Picks an attack value and a wait time for a monster's attack motion, using the inspector-set
 * float fields as the wait durations. AtackMotionCheck splits the monster code's enum name on
 * underscores and branches on the first word. It then switches on the exact code, and several
 * codes choose between two motions with a 50% roll. Awake stores the component in the static obj.
 */
using UnityEngine;

public class MotionTime : MonoBehaviour {
	public float _Skeleton_AtkStab;
	public float _Skeleton_AtkSlice;
	public float _Skeleton_AtkSlash;
	public float _Skeleton_AtkCleave;
	public float _Skeleton_AtkFireBow;


	public float _M_Ghost;
	public float _M_Orc;
	public float _M_Mummy;
	public float _M_WereWolf;
	public float _M_Dragon;
	public float _M_Zombie;
	public float _M_Skeleton;

	public float _M_Wizard;
	public float _M_Druid;
	public float _M_Bat;
	public float _M_Demon;
	public float _M_Knight;


	public float _Orc_Atk1;
	public float _Orc_Atk2;

	public float _Golem_Wood1;
	public float _Golem_Wood2;
	public float _Golem_Ice1;
	public float _Golem_Ice2;
	public float _Golem_Iron1;
	public float _Golem_Iron2;
	public float _Golem_Stone1;
	public float _Golem_Stone2;
	public float _Golem_Fire1;
	public float _Golem_Fire2;

	public float _Spider1;

	private char[] _Split = new char[]{'_'};
	/// <summary>
	/// Set by Awake. When there are several instances, the last one to wake is kept.
	/// </summary>
	public static MotionTime obj;

	private void Awake(){
		obj = this;
	}

	/// <summary>
	/// atk and wait are written only when the code matches a case. Any other code, or a first word
	/// other than skeleton, micro, orc, golem or spider, leaves both as the caller passed them.
	/// </summary>
	public void AtackMotionCheck(ref MonsterCode code, ref float atk, ref float wait)
	{
		string[] word = code.ToString().Split(_Split, System.StringSplitOptions.RemoveEmptyEntries);
		if(word[0] == "skeleton"){
			switch(code){
			case MonsterCode.skeleton_warrior :
				// Random.Range with ints returns 0 to 99, so the test below 50 is an even split.
				// Example: a roll of 30 gives atk 0.5 and wait _Skeleton_AtkSlash; a roll of 70
				// gives 0.75 and _Skeleton_AtkSlice.
				atk = Random.Range(0, 100) < 50 ? 0.5f : 0.75f;
				wait = atk == 0.5f ? _Skeleton_AtkSlash : _Skeleton_AtkSlice;
				break;
			case MonsterCode.skeleton_archer :
				atk = 0.25f;
				wait = obj._Skeleton_AtkFireBow;
				break;
			case MonsterCode.skeleton_king :
				atk = Random.Range(0, 100) < 50 ? 1 : 0.75f;
				wait = atk == 1 ? _Skeleton_AtkCleave : _Skeleton_AtkSlice;
				break;
			case MonsterCode.skeleton_grunt :
				atk = 0.5f;
				wait = _Skeleton_AtkSlash;
				break;
			case MonsterCode.skeleton_mage:
			case MonsterCode.skeleton_mage_white :
			case MonsterCode.skeleton_mage_red :
				atk = 0f;
				wait = _Skeleton_AtkStab;
				break;
			}
		}
		else if(word[0] == "micro"){
			// Every micro monster has atk 0; only the wait differs per code.
			switch(code){
			case MonsterCode.micro_dragon :
				atk = 0;
				wait = _M_Dragon;
				break;
			case MonsterCode.micro_ghost :
				atk = 0;
				wait = _M_Ghost;
				break;
			case MonsterCode.micro_mummy :
				atk = 0;
				wait = _M_Mummy;
				break;
			case MonsterCode.micro_orc :
				atk = 0;
				wait = _M_Orc;
				break;
			case MonsterCode.micro_skeleton :
				atk = 0;
				wait = _M_Skeleton;
				break;
			case MonsterCode.micro_werewolf :
				atk = 0;
				wait = _M_WereWolf;
				break;
			case MonsterCode.micro_zombie :
				atk = 0;
				wait = _M_Zombie;
				break;
				
			case MonsterCode.micro_wizard :
				atk = 0;
				wait = _M_Wizard;
				break;
			case MonsterCode.micro_druid :
				atk = 0;
				wait = _M_Druid;
				break;
			case MonsterCode.micro_bat :
				atk = 0;
				wait = _M_Bat;
				break;
			case MonsterCode.micro_demon :
				atk = 0;
				wait = _M_Demon;
				break;
			case MonsterCode.micro_knight :
				atk = 0;
				wait = _M_Knight;
				break;
			}
		}
		else if(word[0] == "orc"){
			switch(code){
			case MonsterCode.orc_warrior :
				// The wait is chosen by comparing atk with the value just drawn, so 0 always pairs
				// with the first motion and 0.25 with the second.
				atk = Random.Range(0, 100) < 50 ? 0 : 0.25f;
				wait = atk == 0 ? _Orc_Atk1 : _Orc_Atk2;
				break;
			case MonsterCode.orc_worker :
				atk = Random.Range(0, 100) < 50 ? 0 : 0.25f;
				wait = atk == 0 ? _Orc_Atk1 : _Orc_Atk2;
				break;
			}
		}
		else if(word[0] == "golem"){
			switch(code){
			case MonsterCode.golem_fire :
				atk = Random.Range(0, 100) < 50 ? 0 : 0.25f;
				wait = atk == 0 ? _Golem_Fire1 : _Golem_Fire2;
				break;
			case MonsterCode.golem_iron :
				atk = Random.Range(0, 100) < 50 ? 0 : 0.25f;
				wait = atk == 0 ? _Golem_Iron1 : _Golem_Iron2;
				break;
			case MonsterCode.golem_stone :
				atk = Random.Range(0, 100) < 50 ? 0 : 0.25f;
				wait = atk == 0 ? _Golem_Stone1 : _Golem_Stone2;
				break;
			case MonsterCode.golem_ice :
				atk = Random.Range(0, 100) < 50 ? 0 : 0.25f;
				wait = atk == 0 ? _Golem_Ice1 : _Golem_Ice2;
				break;
			case MonsterCode.golem_wood :
				atk = Random.Range(0, 100) < 50 ? 0 : 0.25f;
				wait = atk == 0 ? _Golem_Wood1 : _Golem_Wood2;
				break;
			}
		}

		else if(word[0] == "spider"){
			// Every code whose name starts with spider gets the random atk but the same wait, with
			// no per-code switch.
			atk = Random.Range(0, 100) < 50 ? 0 : 0.25f;
			wait = _Spider1;
		}
	}

}
