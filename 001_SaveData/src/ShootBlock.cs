using UnityEngine;
using System.Collections;

/// <summary>
/// A projectile between the board and the monsters.
/// </summary>
public class ShootBlock : MonoBehaviour {
	public Vector3 startLocalPoint;
	public Vector3 endLocalPoint;
	public Interpolate.EaseType easeType;
	public float flytime;
	public float flytime_wait;
	public int monsterIndex;
	public int type;
	public int damage;
	public GameObject _SkillEff;
	public bool _MonsterToPlayer;
	public GameObject _Lock;
	public Block _Blk;
	public bool CHANGE_BLOCK;
	public bool Lock;
	public bool Freezer;
	public bool Web;
	public int Freezer_Grade;
	public int Web_Grade;

	/// <summary>
	/// Shots from a monster to the board are clones that nobody starts; pooled shots to a monster
	/// are started by MonsterInfo.
	/// </summary>
	void Start() {
		if(_MonsterToPlayer)
			MoveStart();
	}

	public void MoveStart() {
		// Skills and monster turns wait until no shot is in flight.
		MonsterManager._ShootCnt++;
		transform.localPosition = startLocalPoint;
		StartCoroutine(Fly());
	}

	IEnumerator Fly() {
		if(flytime_wait > 0f)
			yield return new WaitForSeconds(flytime_wait);

		Interpolate.Function ease = Interpolate.Ease(easeType);
		Vector3 distance = endLocalPoint - startLocalPoint;
		float time = 0f;
		while(time < flytime) {
			transform.localPosition = new Vector3(ease(startLocalPoint.x, distance.x, time, flytime),
			                                      ease(startLocalPoint.y, distance.y, time, flytime),
			                                      ease(startLocalPoint.z, distance.z, time, flytime));
			yield return null;
			time += Time.deltaTime;
		}
		transform.localPosition = endLocalPoint;

		if(!_MonsterToPlayer) {
			MonsterInfo.obj.MonsterHit(monsterIndex, damage, type, endLocalPoint, _SkillEff);
			MonsterManager._ShootCnt--;
			gameObject.SetActive(false);
		}
		else {
			if(CHANGE_BLOCK)
				BlockManager.obj.BlockChange(_Blk, _Lock);
			else if(Lock)
				_Blk.SetLock(_Lock);
			else if(Freezer)
				_Blk.SetFreezer(_Lock, Freezer_Grade);
			else if(Web)
				_Blk.SetWeb(_Lock, Web_Grade);
			_Blk.DelTarget();
			MonsterManager._ShootCnt--;
			Destroy(gameObject);
		}
	}
}
