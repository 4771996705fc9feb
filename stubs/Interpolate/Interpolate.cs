// Stand-in for the Interpolate easing helper: ease types and the easing between two points.
using UnityEngine;

public static class Interpolate
{
	public enum EaseType
	{
		Linear,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseInCubic,
		EaseOutCubic,
		EaseInOutCubic,
		EaseInQuart,
		EaseOutQuart,
		EaseInOutQuart,
		EaseInQuint,
		EaseOutQuint,
		EaseInOutQuint,
		EaseInSine,
		EaseOutSine,
		EaseInOutSine,
		EaseInExpo,
		EaseOutExpo,
		EaseInOutExpo,
		EaseInCirc,
		EaseOutCirc,
		EaseInOutCirc,
	}

	/// <summary>An easing: the value at elapsedTime of duration, going from start by distance.</summary>
	public delegate float Function(float start, float distance, float elapsedTime, float duration);

	public static Function Ease(EaseType type)
	{
		return (start, distance, elapsedTime, duration) =>
			start + distance * Curve(type, duration <= 0f ? 1f : Mathf.Clamp01(elapsedTime / duration));
	}

	static float Curve(EaseType type, float t)
	{
		float u = t - 1f;
		switch(type) {
		case EaseType.EaseInQuad: return t * t;
		case EaseType.EaseOutQuad: return t * (2f - t);
		case EaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
		case EaseType.EaseInCubic: return t * t * t;
		case EaseType.EaseOutCubic: return u * u * u + 1f;
		case EaseType.EaseInOutCubic: return t < 0.5f ? 4f * t * t * t : 4f * u * u * u + 1f;
		case EaseType.EaseInQuart: return t * t * t * t;
		case EaseType.EaseOutQuart: return 1f - u * u * u * u;
		case EaseType.EaseInOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * u * u * u * u;
		case EaseType.EaseInQuint: return t * t * t * t * t;
		case EaseType.EaseOutQuint: return u * u * u * u * u + 1f;
		case EaseType.EaseInOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 16f * u * u * u * u * u + 1f;
		case EaseType.EaseInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
		case EaseType.EaseOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
		case EaseType.EaseInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
		case EaseType.EaseInExpo: return t == 0f ? 0f : Mathf.Pow(2f, 10f * u);
		case EaseType.EaseOutExpo: return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		case EaseType.EaseInOutExpo:
			if(t == 0f || t == 1f)
				return t;
			return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, 10f - 20f * t)) / 2f;
		case EaseType.EaseInCirc: return 1f - Mathf.Sqrt(1f - t * t);
		case EaseType.EaseOutCirc: return Mathf.Sqrt(1f - u * u);
		case EaseType.EaseInOutCirc: return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - 4f * u * u) + 1f) / 2f;
		default: return t;
		}
	}
}
