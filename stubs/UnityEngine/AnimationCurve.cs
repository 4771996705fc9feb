// Stand-in for Unity's AnimationCurve and Keyframe: a curve evaluated between its keys (Hermite, as in Unity).
namespace UnityEngine
{

	/// <summary>
	/// Keeps the given keys array itself, so editing it changes the curve; Unity copies the keys.
	/// </summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public float Evaluate(float time)
		{
			if(keys == null || keys.Length == 0)
				return 0f;
			if(time <= keys[0].time)
				return keys[0].value;
			for(int i = 0; i < keys.Length - 1; i++) {
				Keyframe a = keys[i], b = keys[i + 1];
				if(time > b.time)
					continue;
				float dt = b.time - a.time;
				if(dt <= 0f)
					return b.value;
				float t = (time - a.time) / dt;
				float t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
					+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
