// Stand-in for NGUI's TweenRotation: tweens the local rotation.
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	Quaternion fromRotation = Quaternion.identity;
	Quaternion toRotation = Quaternion.identity;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Quaternion.Slerp(fromRotation, toRotation, factor);
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.fromRotation = comp.value;
		comp.toRotation = rot;
		comp.from = comp.fromRotation.eulerAngles;
		comp.to = rot.eulerAngles;
		if(duration <= 0f)
			comp.value = rot;
		return comp;
	}
}
