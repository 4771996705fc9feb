// Stand-in for NGUI's UISpriteAnimation: a flip-book animation of sprites.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public bool isPlaying
	{
		get { return false; }
	}

	public void Reset()
	{
	}
}
