/*
 * On a click while the game is running, unpaused and with the shop closed, targets a monster by
 * parsing this GameObject's name as an integer; a non-numeric name throws.
 */
using UnityEngine;

public class MonsterClick : MonoBehaviour
{
	public float _Skill_Time;

	void OnMouseDown()
	{
		if(BlockManager.END == false && ItemShop.ITEM_SHOP == false && BlockManager.PAUSE == false)
		{
			MonsterInfo.obj.TargetSet( int.Parse (name) );
		}
	}
}
