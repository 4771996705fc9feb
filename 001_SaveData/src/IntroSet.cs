/*
 * Plays an intro made of pages that slide left one at a time. Start finds three child animators
 * and unlocks input after 1.3 seconds. Update moves on a page on a tap or after 5 seconds idle,
 * and a tap on the last page loads the world map. CHANGE locks input while a slide tween runs, and
 * MoveEnd releases it.
 */
using UnityEngine;
using System.Collections;

public class IntroSet : MonoBehaviour
{
	public string _BGM;
	public int _SpriteCount;
	public float _ChangeTime = 1;
	private int _index = 0;
	private Vector3 _OffSet = new Vector3(-2.0f,0.0f,0.0f);
	public Animator[] animator;
	private bool CHANGE = true;
	private TweenPosition tween;
	private float ChkTime = 0;

	// Use this for initialization
    IEnumerator Start ()
	{
		SoundManager.obj.BgmPlay(_BGM);
		animator = new Animator[3];
		
		for(int i = 0; i < 3; i++)
		{
			animator[i] = transform.FindChild(string.Format("Intro_{0:D3}",i+1)).GetComponent<Animator>();
		}
		yield return new WaitForSeconds(1.3f);
		CHANGE = false;
	}


	
	// Update is called once per frame
	void Update () 
	{
		if(CHANGE == false)
		{
			// Idle time only counts before the last page, so the last page waits for a tap.
			if(_index < _SpriteCount-1)
			{
				ChkTime += Time.deltaTime;
			}
		
			if(Input.GetMouseButtonDown(0) || ChkTime > 5.0f)
			{
				ChkTime = 0;

			if(_index < _SpriteCount-1)
				{
					StartCoroutine(AnimationStart(_index));
					SoundManager.obj.Sound_CardFlip();
					CHANGE = true;
					
					tween = TweenPosition.Begin( gameObject, _ChangeTime, transform.localPosition + _OffSet );
					
					tween.method = UITweener.Method.EaseIn;

					tween.eventReceiver = gameObject;
					tween.callWhenFinished = "MoveEnd";
				}
				else
				{
					Loading.Load("WorldMap", false);
				}
			}
		}
	}

	void MoveEnd()
	{
		ChkTime = 0;
		CHANGE = false;
		_index++;
	}

	IEnumerator AnimationStart(int index)
	{
		yield return new WaitForSeconds(.8f);
		animator[index].SetTrigger("start");
	}
}
