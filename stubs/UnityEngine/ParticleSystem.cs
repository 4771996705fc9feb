// Stand-in for Unity's ParticleSystem: holds its start size and plays for its duration.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public float duration = 1f;
		float startTime = -1f;

		public void Play()
		{
			startTime = Time.time;
		}

		public bool IsAlive(bool withChildren)
		{
			if(startTime < 0f)
				startTime = Time.time;
			return Time.time - startTime < duration;
		}
	}
}
