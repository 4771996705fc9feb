// Stand-in for Unity's Time: simulated time that the frame loop advances by a fixed step.
namespace UnityEngine
{
	public static class Time
	{
		internal static float timeValue;
		internal static float deltaTimeValue = 1f / 30f;
		internal static int frame;

		public static float time { get { return timeValue; } }
		public static float deltaTime { get { return deltaTimeValue; } }
		public static float realtimeSinceStartup { get { return timeValue; } }
		public static float timeScale = 1f;
	}
}
