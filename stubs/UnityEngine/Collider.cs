// Stand-in for Unity's Collider: marks an object as clickable; enabled or not.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}
}
