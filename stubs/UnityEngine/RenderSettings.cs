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
}
