// Stand-in for Unity's SleepTimeout constants.
namespace UnityEngine
{
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
