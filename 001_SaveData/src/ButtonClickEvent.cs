/*
 * Scales a target, which is this object by default, in response to NGUI press and click messages.
 * A press shrinks it, and a click gives a quick bounce up followed by a slower ease back to the
 * rest scale captured in Start.
 */
using System.Collections;
using UnityEngine;

public class ButtonClickEvent : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 pressed = new Vector3(0.8f, 0.8f, 0.8f);
	public Vector3 clicked = new Vector3(1.3f, 1.3f, 1.3f);
	public float pressDuration = 0.2f;
	public float clickDuration = 0.4f;

	Vector3 mScale;
	bool mStarted = false;
	bool mClicked = false;

	/// <summary>
	/// The press and click handlers can call Start before Unity does, so mStarted keeps the rest
	/// scale from being captured twice.
	/// </summary>
	void Start ()
	{
		if (!mStarted)
		{
			mStarted = true;
			if (tweenTarget == null) tweenTarget = transform;
			mScale = tweenTarget.localScale;
		}
	}

	/// <summary>
	/// Puts a running TweenScale back at the rest scale and stops it, so the target is not left
	/// shrunk while disabled.
	/// </summary>
	void OnDisable()
	{
		if (mStarted && tweenTarget != null)
		{
			TweenScale ts = tweenTarget.GetComponent<TweenScale>();

			if (ts != null)
			{
				ts.value = mScale;
				ts.enabled = false;
			}
		}
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if (!mStarted) Start();

			if (isPressed)
			{
				mClicked = false;
				TweenScale.Begin(tweenTarget.gameObject, pressDuration,
					isPressed ? Vector3.Scale(mScale, pressed) :
					UICamera.IsHighlighted(gameObject) ? Vector3.Scale(mScale, clicked) : mScale).method = UITweener.Method.EaseInOut;
			}
			else if (!mClicked)
			{
				// A release with no click since the press plays the click animation itself;
				// mClicked stops a release that comes after a click from replaying it.
				OnClick();
			}
		}
	}

	void OnClick ()
	{
		if (enabled)
		{
			if (!mStarted) Start();
			mClicked = true;
			StartCoroutine(Clicked());
		}
	}
	
	/// <summary>
	/// Bounces up over 10% of clickDuration, then eases back over the other 90%. With 0.4 that
	/// gives 0.04 s up and 0.36 s back.
	/// </summary>
	IEnumerator Clicked() {
		TweenScale tweener = TweenScale.Begin(tweenTarget.gameObject, clickDuration * 0.1f,
					Vector3.Scale(mScale, clicked));
		
		tweener.method = UITweener.Method.BounceOut;
		
		while(tweener.enabled) {
			yield return null;
		}
		
		TweenScale.Begin(tweenTarget.gameObject, clickDuration * 0.9f, Vector3.Scale(mScale, Vector3.one))
					.method = UITweener.Method.EaseOut;
	}
}
