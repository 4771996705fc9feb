/*
 * Wraps Google Play Games sign-in, leaderboard display and score reporting through Unity's Social
 * API. Start loads a PlatformSNSSetting resource for the leaderboard id, subscribes to level
 * clears, and activates Play Games only when Billing reports the Google Play market. The sign-in
 * result sets isActive. A successful sign-in loads achievements and reopens the leaderboard if it
 * was requested earlier. Each successful level clear reports the total score while signed in.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class PlatformSNS : MonoSingleton<PlatformSNS> {
	private bool				showLeaderboard;
	private PlatformSNSSetting	setting;

	/// <summary>
	/// Evaluated on each read, so it follows whatever Billing reports at that moment.
	/// </summary>
	public bool								isEnablePlatform {
		get {
			return MonoSingleton<Billing>.Instance.IsGooglePlayMarket();
		}
	}

	public bool								isActive { get; private set; }

	protected override void OnSingletoneCreated () {
	}

	protected override void OnSingletoneWillDelete () {
	}

	void Start() {
		isActive = false;
		showLeaderboard = false;
		setting = Resources.Load("PlatformSNSSetting") as PlatformSNSSetting;

		if( setting == null ) {
			Debug.LogWarning("fail to load PlatformSNSSetting");
		}

		GlobalPlayEvent.onLevelCleared += OnLevelCleared;

		if( MonoSingleton<Billing>.Instance.IsGooglePlayMarket() ) {
			PlayGamesPlatform.Activate();
		}
	}

	public void Authentication () {
		// Skips a new sign-in once one has succeeded. A failed sign-in leaves isActive false, so
		// it can be retried.
		if( isActive ) {
			return;
		}

		try {
			Social.localUser.Authenticate (ProcessAuthentication);
		}
		catch(System.Exception exc) {
			Debug.LogWarning("PlatformSNS> exception\n" + exc.ToString());
		}
	}

	/// <summary>
	/// When the platform is not enabled or not signed in, this only flags the request and starts
	/// sign-in. ProcessAuthentication then calls back here, which loops back into sign-in while the
	/// platform is still disabled.
	/// </summary>
	public void ShowLeaderboard () {
		if( false == isEnablePlatform || false == isActive ) {
			showLeaderboard = true;
			Authentication();
			return;
		}

		try {
			// A missing setting or an empty leaderboard id shows nothing and logs nothing.
			if( setting != null && false == string.IsNullOrEmpty(setting.leaderBoardId) ) {
				((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(setting.leaderBoardId);
			}
		}
		catch(System.Exception exc) {
			Debug.LogWarning("PlatformSNS> exception\n" + exc.ToString());
		}
	}

	public void SaveSocre(int score) {
		// Checks only the market, not isActive; the sign-in check is done in OnLevelCleared.
		if( false == isEnablePlatform ) {
			return;
		}

		try {
			if( setting != null && false == string.IsNullOrEmpty(setting.leaderBoardId) ) {
				Social.ReportScore(score, setting.leaderBoardId, ProcessReportScore);
			}
		}
		catch(System.Exception exc) {
			Debug.LogWarning("PlatformSNS> exception\n" + exc.ToString());
		}
	}

	void ProcessAuthentication (bool success) {
		isActive = success;

		if( success ) {
			if (Social.localUser == null) {
	        	Debug.Log("PlatformSNS> Authenticated, but no user info.");
				
				// A success with no local user is treated as not signed in.
				isActive = false;
				return;
			}

			Debug.Log("PlatformSNS> Authenticated, checking achievements");

			try {
				Social.LoadAchievements(ProcessLoadedAchievements);
			}
			catch(System.Exception exc) {
				Debug.LogWarning("PlatformSNS> exception\n" + exc.ToString());
				// Returns before the pending leaderboard request is handled when loading
				// achievements throws.
				return;
			}

			if( showLeaderboard ) {
				ShowLeaderboard();
			}
		}
		else {
			Debug.Log("PlatformSNS> Failed to authenticate");
		}
	}

	void ProcessLoadedAchievements (IAchievement[] achievements) {
		if (achievements.Length == 0) {
	        Debug.Log("PlatformSNS> no achievements found");
		} 
		else {
			Debug.Log("PlatformSNS> Got " + achievements.Length + " achievements");
		}
	}

	void ProcessReportScore (bool success) {
		if( success ) {
			Debug.Log("PlatformSNS> report score. success.");
		}
		else {
			Debug.Log("PlatformSNS> report score. failed.");
		}
	}

	private void OnLevelCleared(
		int levelNumber, int subLevelNumber, GameModeData.ModeType gameModeType,
		bool isNewlevel, bool succeed, int totalPuzzleMatchCount, int totalMonsterKillCount
	) {
		if( !isActive ) {
			return;
		}

		if( !succeed ) {
			return;
		}

		// Reports the cumulative total score, not the score of this level.
		SaveSocre(MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.totalScore);
	}
}
