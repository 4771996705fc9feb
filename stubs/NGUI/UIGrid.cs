// Stand-in for NGUI's UIGrid: Reposition lays its active children out in rows of maxPerLine (0: one row), each cell
// cellWidth wide and cellHeight high, left to right and downwards, in child order.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;

	public void Reposition()
	{
		int x = 0;
		int y = 0;
		for(int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if(!t.gameObject.activeSelf)
				continue;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			if(++x >= maxPerLine && maxPerLine > 0) {
				x = 0;
				y++;
			}
		}
	}
}
