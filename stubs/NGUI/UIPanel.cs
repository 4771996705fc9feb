// Stand-in for NGUI's UIPanel: a group of widgets with its alpha, depth and clipping.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	public UIDrawCall.Clipping clipping;
	public Vector4 clipRange;
}
