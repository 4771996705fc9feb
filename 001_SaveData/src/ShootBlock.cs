using UnityEngine;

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

	public void MoveStart() {
	}
}
