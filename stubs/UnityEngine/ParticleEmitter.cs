// Stand-in for Unity's legacy ParticleEmitter: holds its particle sizes.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public float minSize = 1f;
		public float maxSize = 1f;
	}
}
