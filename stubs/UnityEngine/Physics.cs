// Stand-in for Unity's Physics: there is no 3D scene, so a ray meets the collider that the host or a test points at.
namespace UnityEngine
{
	public static class Physics
	{
		/// <summary>The collider under the pointer; null when nothing is there.</summary>
		public static Collider pointed;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if(pointed == null || !pointed.enabled || !pointed.gameObject.activeInHierarchy)
				return false;
			hitInfo.hitCollider = pointed;
			return true;
		}
	}
}
