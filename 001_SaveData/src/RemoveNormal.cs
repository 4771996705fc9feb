/*
 * Blinks a sprite, then fades it out once, and destroys its object three seconds after Start.
 */
using UnityEngine;

public class RemoveNormal : MonoBehaviour {

	private float			_StartTime;
	private int				_Step;
	private TweenAlpha		_Tween = new TweenAlpha();

	// Use this for initialization
	void Start () {
		_Tween = TweenAlpha.Begin(gameObject, 0.15f, 0f);
		_Tween.style = UITweener.Style.Loop;
		_StartTime = Time.realtimeSinceStartup;

		Destroy(gameObject, 3f);
	}
	
	// Update is called once per frame
	void Update () {
		// Runs once, after 0.9 real seconds regardless of time scale. Alpha is reset to 1 so the
		// single fade starts fully visible.
		if(Time.realtimeSinceStartup - _StartTime > 0.9f && _Step == 0){
			_Tween.enabled = false;
			gameObject.GetComponent<UISprite>().alpha = 1;
			_Tween.style = UITweener.Style.Once;
			_Tween.from = 1;
			_Tween.enabled = true;
			_Step++;
		}
	}
}
