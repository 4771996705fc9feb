// Stand-in for Unity's UnityEngine.SocialPlatforms interfaces.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
	}
}
