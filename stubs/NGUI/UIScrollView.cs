// Stand-in for NGUI's UIScrollView: a scrolled area; keeps its scroll offset.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public float scrollOffset;

	public void ResetPosition()
	{
		scrollOffset = 0f;
	}

	public void Scroll(float delta)
	{
		scrollOffset += delta;
	}
}
