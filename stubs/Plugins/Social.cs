// Stand-in for Unity's Social API (backed by the Google Play Games stand-in): a local user that signs in; scores are logged.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active;
		public static ILocalUser localUser = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social.ReportScore(" + score + ", " + board + ")");
			if(callback != null)
				callback(localUser.authenticated);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			if(callback != null)
				callback(new IAchievement[0]);
		}

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Debug.Log("Social.localUser.Authenticate");
				if(callback != null)
					callback(true);
			}
		}
	}
}
