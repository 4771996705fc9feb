// Stand-in for Unity's UnityEngine.SocialPlatforms.ILocalUser: the signed-in user of the social platform.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}
