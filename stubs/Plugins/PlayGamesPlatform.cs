// Stand-in for Google Play Games' platform: signs in a local user; leaderboards are logged.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static PlayGamesPlatform Activate()
		{
			PlayGamesPlatform platform = new PlayGamesPlatform();
			Social.Active = platform;
			Debug.Log("PlayGamesPlatform.Activate");
			return platform;
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Debug.Log("PlayGamesPlatform.ShowLeaderboardUI(" + leaderboardId + ")");
		}
	}
}
