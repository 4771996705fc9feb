// Stand-in for Unity's BoxCollider.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}
}
