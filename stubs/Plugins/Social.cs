// Stand-in for Unity's Social API (backed by the Google Play Games stand-in): a local user that signs in (answered on
// the next frame, as the service answers later); scores are logged with their values.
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
				Debug.Log("Social.localUser.Authenticate");
				GameObject go = new GameObject("Social.localUser");
				Object.DontDestroyOnLoad(go);
				go.AddComponent<SocialAnswer>().answer = () => {
					authenticated = true;
					if(callback != null)
						callback(true);
				};
			}
		}
	}
}
