// Stand-in for Unity's UnityEngine.SocialPlatforms.ISocialPlatform: a social platform (the Play Games stand-in).
namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
	}
}
