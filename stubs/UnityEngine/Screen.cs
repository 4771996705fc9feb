// Stand-in for Unity's Screen: a fixed-size screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
		public static int sleepTimeout;
	}
}
