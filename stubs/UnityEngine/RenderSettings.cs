// Stand-in for Unity's RenderSettings: holds what is set; nothing is drawn.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static Color ambientLight;
		public static FogMode fogMode;
		public static float fogDensity;
		public static float fogStartDistance;
		public static float fogEndDistance;
		public static Material skybox;
	}

	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3,
	}
}
