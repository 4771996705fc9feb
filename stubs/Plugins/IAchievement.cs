// Stand-in for Unity's UnityEngine.SocialPlatforms.IAchievement: an achievement of the social platform.
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
	}
}
