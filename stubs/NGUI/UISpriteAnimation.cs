// Stand-in for NGUI's UISpriteAnimation: a flip-book of sprites. There are no sprite frames here, so a one-shot
// animation ends at its first frame; a loop never ends. Reset plays it again.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public bool loop = true;
	bool active = true;

	public bool isPlaying
	{
		get { return active; }
	}

	void Update()
	{
		if(!loop)
			active = false;
	}

	public void Reset()
	{
		active = true;
	}
}
