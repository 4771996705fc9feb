// Stand-in for NGUI's UISpriteAnimation: a flip-book over the sprites of its sprite's atlas whose names start with
// namePrefix, framesPerSecond frames a second. It plays from Start (and again after Reset); a loop never ends, else
// it stops after its last frame (after one frame time when there are no frames).
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;
	UISprite sprite;
	readonly List<string> frames = new List<string>();
	int index;
	float delta;
	bool active = true;

	public bool isPlaying
	{
		get { return active; }
	}

	void Start()
	{
		sprite = GetComponent<UISprite>();
		frames.Clear();
		if(sprite != null && sprite.atlas != null)
			frames.AddRange(sprite.atlas.spriteNames.FindAll(n => n.StartsWith(namePrefix)));
		frames.Sort();
	}

	void Update()
	{
		if(!active || framesPerSecond <= 0)
			return;
		delta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while(active && delta >= rate) {
			delta -= rate;
			if(++index >= frames.Count) {
				index = 0;
				active = loop;
			}
			if(active && frames.Count > 0)
				sprite.spriteName = frames[index];
		}
	}

	public void Reset()
	{
		active = true;
		index = 0;
		delta = 0f;
		if(sprite != null && frames.Count > 0)
			sprite.spriteName = frames[0];
	}
}
