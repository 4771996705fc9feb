// Stand-in for Unity's QualitySettings: holds what is set.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int vSyncCount;
	}
}
