// Stand-in for Unity's RaycastHit: the collider a ray met.
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider hitCollider;

		public Collider collider
		{
			get { return hitCollider; }
		}
	}
}
