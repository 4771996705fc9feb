// Stand-in for Unity's SystemLanguage.
namespace UnityEngine
{
	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		Japanese = 22,
		Korean = 23,
		Unknown = 42,
	}
}
