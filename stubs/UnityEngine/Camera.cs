// Stand-in for Unity's Camera: renders nothing; turns a screen point into a ray from that point.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main;

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(position, Vector3.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}
	}
}
