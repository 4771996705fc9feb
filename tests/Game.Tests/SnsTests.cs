using System;
using System.Collections.Generic;
using System.IO;
using SignIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// [D] J09 sign-in, J29 automatic wall posts, J41 Play Games score, J18 local notifications, and a refused
	// sign-in (J33 is in ServerTests, against the server stand-in).
	public class SnsTests : IDisposable
	{
		string dir;

		public void Dispose()
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
			Engine.Reset();
			if(dir != null)
				Directory.Delete(dir, true);
		}

		[Fact]
		public void J09_SignInFromTitleSavesProfileAndFriends()
		{
			// NewGame returns the data folder, kept in dir so Dispose can delete it.
			dir = SceneHelpers_D.NewGame();
			int initDone = 0;
			// The handler counts calls, so a second initialization would show as initDone 2.
			SNS.Instance.onInitializeDone += () => initDone++;
			Login login = SceneHelpers_D.TitleScene();
			Engine.Step();

			login.SendMessage("OnConnectSNSClicked");

			Assert.True(SNS.Instance.connected);
			Assert.False(login.connectBtnUi.isEnabled);
			Assert.Equal(1, initDone);
			UserData.PlayerInfo profile = SceneHelpers_D.ReadSave<UserData.PlayerInfo>(dir, "PI_.info");
			Assert.Equal("100001", profile.id);
			Assert.Equal("Local Player", profile.name);
			SaveData.SNS.SaveFriendData friends = SceneHelpers_D.ReadSave<SaveData.SNS.SaveFriendData>(dir, "SFD_.info");
			Assert.Equal(new[] { "100002", "100003" }, friends.installedFriends.Keys);
			Assert.Equal(new[] { "100004", "100005" }, friends.notInstalledFriends.Keys);
		}

		[Fact]
		public void SessionOfLastRunSignsInAtStart()
		{
			dir = SceneHelpers_D.NewGame();
			SNS.Instance.Login();

			// Resetting and reusing the same data folder imitates a new launch. Reading the three
			// Instance properties creates the singletons, and one Step starts them, so SNS must
			// sign in from the saved session alone.
			Engine.Reset();
			Application.persistentDataPath = dir;
			object[] started = { GameData.Instance, MyPlayerInfo.Instance, SNS.Instance };
			Engine.Step();

			Assert.True(SNS.Instance.connected);
			Assert.True(SNS.Instance.alreadyLogined);
			Assert.Equal(2, SNS.Instance.friendData.installedCount);
		}

		[Fact]
		public void RefusedSignInLeavesGameOfflineAndPlayGoesOn()
		{
			dir = SceneHelpers_D.NewGame();
			Login login = SceneHelpers_D.TitleScene();
			Engine.Step();
			login.SendMessage("OnPlayClicked");
			Assert.True(Engine.RunUntil(() => !WindowList.Instance.isAnimating, 5f));
			WindowUi_RequestFacebookLogin window = (WindowUi_RequestFacebookLogin)UnityEngine.Object.FindObjectOfType(typeof(WindowUi_RequestFacebookLogin));
			SignInService.refuseNextLogin = true;

			UICamera.Click(window.transform.Find("Ok").gameObject);

			// Play still moves on to Loading with the intro marked as played. The game stays
			// offline with an empty id, and the connect button is enabled again.
			Assert.True(Engine.RunUntil(() => Application.loadedLevels.Contains("Loading"), 5f));
			Assert.True(MySystemInfo.Instance.introPlayed);
			Assert.False(SNS.Instance.connected);
			Assert.Equal("", MyPlayerInfo.Instance.id);
			Assert.True(login.connectBtnUi.isEnabled);
		}

		[Fact]
		public void J29_FirstLevelStartPostsOnceWithinIgnoreTime()
		{
			dir = SceneHelpers_D.NewGame();
			// Before sign-in a level start posts nothing; after sign-in, two level starts in a row
			// add just one post.
			int posts = SignInService.feedPosts.Count;
			MyPlayerInfo.Instance.SetLevelStart(new Level.Info(1), GameModeData.ModeType.Normal, null);
			Assert.Equal(posts, SignInService.feedPosts.Count);

			SNS.Instance.Login();
			MyPlayerInfo.Instance.SetLevelStart(new Level.Info(1), GameModeData.ModeType.Normal, null);
			MyPlayerInfo.Instance.SetLevelStart(new Level.Info(1), GameModeData.ModeType.Normal, null);

			Assert.Equal(posts + 1, SignInService.feedPosts.Count);
			Assert.StartsWith(StringTable.Instance.Get("sns_wallpost_title_01") + " | ", SignInService.feedPosts[posts]);
		}

		[Fact]
		public void J18_PauseSchedulesHeartsFullAndResumeRemovesIt()
		{
			dir = SceneHelpers_D.NewGame();
			// On Android, the pause and resume are expected to log the notification calls that
			// this test reads from Debug.log.
			Application.platform = RuntimePlatform.Android;
			SceneHelpers_D.TitleScene();
			Engine.Step();
			for(int i = 0; i < 3; i++)
				MyPlayerInfo.Instance.DecreaseHeartCount();

			Engine.ApplicationPause(true);

			// The delay in seconds follows the last ", " of the logged call. Three missing hearts
			// at 15 minutes each give 2700, and up to 5 s may pass before the pause.
			string line = Debug.log.FindLast(l => l.Contains(".ScheduleLocalNotification("));
			Assert.Contains(StringTable.Instance.Get("notification_heart_full"), line);
			int seconds = int.Parse(line.Substring(line.LastIndexOf(", ") + 2).TrimEnd(')'));
			Assert.InRange(seconds, 3 * 15 * 60 - 5, 3 * 15 * 60);
			Assert.DoesNotContain(Debug.log, l => l.Contains(".cancelAllScheduleNotification("));

			Engine.ApplicationPause(false);
			// The cancel call is checked only after 1.1 s have run since the resume.
			Engine.Run(1.1f);

			Assert.Contains(Debug.log, l => l.EndsWith(".cancelAllScheduleNotification()"));
		}

		[Fact]
		public void J41_SignInAtTitleAndLevelClearReportTheScore()
		{
			dir = SceneHelpers_D.NewGame();
			SceneHelpers_D.TitleScene();
			// Half a second at the title lets Play Games sign in, so the cleared level can report
			// totalScore 1234 to board_total.
			Engine.Run(0.5f);

			MyPlayerInfo.Instance.gamePlayInfo.totalScore = 1234;
			GlobalPlayEvent.LevelCleared(new Level.Info(1), GameModeData.ModeType.Normal, true, true, 0, 0);

			Assert.True(PlatformSNS.Instance.isActive);
			Assert.True(Social.localUser.authenticated);
			Assert.Contains("Social.ReportScore(1234, board_total)", Debug.log);
		}

		[Fact]
		public void J41_TheLeaderboardAskedForBeforeSignInShowsOnceSignedIn()
		{
			dir = SceneHelpers_D.NewGame();
			PlatformSNS platform = PlatformSNS.Instance;
			// The leaderboard asked for before authentication is not shown at once. It must appear
			// within 1 s, once sign-in completes.
			Engine.Step();
			platform.ShowLeaderboard();
			Assert.DoesNotContain("PlayGamesPlatform.ShowLeaderboardUI(board_total)", Debug.log);

			Assert.True(Engine.RunUntil(() => Debug.log.Contains("PlayGamesPlatform.ShowLeaderboardUI(board_total)"), 1f));
			Assert.True(Social.localUser.authenticated);
		}
	}
}
