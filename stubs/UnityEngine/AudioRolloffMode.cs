// Stand-in for Unity's AudioRolloffMode.
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear,
		Custom,
	}
}
