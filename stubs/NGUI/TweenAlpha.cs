// Stand-in for NGUI's TweenAlpha: tweens the alpha of a widget or panel.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			if(widget != null)
				return widget.alpha;
			UIPanel panel = GetComponent<UIPanel>();
			return panel != null ? panel.alpha : 1f;
		}
		// Sets the alpha on both a widget and a panel when the object has both; NGUI sets it on
		// only one UIRect.
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			if(widget != null)
				widget.alpha = value;
			UIPanel panel = GetComponent<UIPanel>();
			if(panel != null)
				panel.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if(duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
