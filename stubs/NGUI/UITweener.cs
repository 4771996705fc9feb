// Stand-in for NGUI's UITweener: the base of the tweens. Runs on the engine stand-in's simulated time after its delay,
// eased by its method and animation curve, in its style (Once, Loop, PingPong); Play runs it forward or back from where
// it is. A Once tween that reaches its end samples it, disables itself, then runs the onFinished delegates (with
// UITweener.current set) and sends callWhenFinished to eventReceiver.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public float delay;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool started;
	float startTime;
	float factor;
	float direction = 1f;

	void Update()
	{
		if(!started) {
			started = true;
			startTime = Time.time + delay;
		}
		if(Time.time < startTime)
			return;
		factor += direction * (duration > 0f ? Time.deltaTime / duration : 1000f);
		if(style == Style.Loop) {
			if(factor > 1f)
				factor -= Mathf.Floor(factor);
		}
		else if(style == Style.PingPong) {
			if(factor > 1f) {
				factor = 1f - (factor - Mathf.Floor(factor));
				direction = -direction;
			}
			else if(factor < 0f) {
				factor = -factor;
				factor -= Mathf.Floor(factor);
				direction = -direction;
			}
		}
		if(style == Style.Once && (duration == 0f || factor >= 1f && direction > 0f || factor <= 0f && direction < 0f)) {
			factor = Mathf.Clamp01(factor);
			Sample(factor, true);
			enabled = false;
			UITweener before = current;
			current = this;
			EventDelegate.Execute(onFinished);
			if(eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			current = before;
		}
		else {
			Sample(factor, false);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch(method) {
		case Method.EaseIn:
			val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
			break;
		case Method.EaseOut:
			val = Mathf.Sin(0.5f * Mathf.PI * val);
			break;
		case Method.EaseInOut:
			val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
			break;
		case Method.BounceIn:
			val = Bounce(val);
			break;
		case Method.BounceOut:
			val = 1f - Bounce(1f - val);
			break;
		}
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
	}

	static float Bounce(float val)
	{
		if(val < 0.363636f)
			return 7.5685f * val * val;
		if(val < 0.727272f) {
			val -= 0.545454f;
			return 7.5625f * val * val + 0.75f;
		}
		if(val < 0.909090f) {
			val -= 0.818181f;
			return 7.5625f * val * val + 0.9375f;
		}
		val -= 0.9545454f;
		return 7.5625f * val * val + 0.984375f;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void ResetToBeginning()
	{
		started = false;
		factor = direction < 0f ? 1f : 0f;
		Sample(factor, false);
	}

	/// <summary>The tween of that type on the object (added if missing), set to run once from the start over duration.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if(comp == null)
			comp = go.AddComponent<T>();
		comp.started = false;
		comp.duration = duration;
		comp.factor = 0f;
		comp.direction = 1f;
		comp.style = Style.Once;
		comp.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}
}
