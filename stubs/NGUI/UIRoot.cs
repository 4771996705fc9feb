// Stand-in for NGUI's UIRoot: the root of the UI, with its virtual screen height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 1280;

	public int activeHeight
	{
		get { return manualHeight; }
	}
}
