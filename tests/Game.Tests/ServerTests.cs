using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using SignIn;
using Unibill.Impl;
using UnityEngine;
using Xunit;
using static Game.Tests.SceneHelpers_B;
using static Game.Tests.SceneHelpers_E;

namespace Game.Tests
{
	// J19, J23, J25, J26, J27, J28 and the server's error paths, against the server stand-in.
	public class ServerTests : IClassFixture<ServerStandIn>, IDisposable
	{
		/// <summary>
		/// Shared by all tests of the class, so each test uses its own player ids to keep its
		/// logged actions apart from the others'.
		/// </summary>
		readonly ServerStandIn server;

		public ServerTests(ServerStandIn server)
		{
			this.server = server;
		}

		public void Dispose()
		{
			// xUnit disposes the test class instance after each test, so EndRun runs once per
			// test.
			EndRun();
		}

		[Fact]
		public void SyncAfterSignInEnablesTheServerAndALevelWinUploadsIt()
		{
			NewRun(server);
			SignedIn("j28", "Ann");

			Assert.True(Sync());

			Assert.True(MonoSingleton<GameServer>.Instance.isEnable);
			// The first four actions of a fresh sign-in and sync; Received waits until at least
			// four are logged for j28.
			Assert.Equal(new[] { "server_number", "save_g", "request_list", "friend_list" }, server.Received("j28", 4));
			LevelWin();
			// The win adds a fifth action, and it must be save_lp.
			Assert.Equal("save_lp", server.Received("j28", 5)[4]);
			// A second player's key is needed to read the world board, which must hold Ann's row
			// with the 700 that LevelWin uploaded.
			string key = server.SignIn("j28-reader", "Bob");
			string board = MiniJSON.jsonEncode(server.Post("action", "level_scores_world", "id", "j28-reader", "key", key, "code", "100", "friend", "0"));
			Assert.Contains("[\"j28\",\"Ann\",\"700\"]", board);
			Assert.True(NoErrors());
		}

		/// <summary>
		/// Records level 1 as a win scoring 700, then fires LevelCleared with the recorded level
		/// and modes so the server code can upload it; Engine.Run(1f) gives the upload time.
		/// </summary>
		static void LevelWin()
		{
			MyPlayerInfo me = MonoSingleton<MyPlayerInfo>.Instance;
			SceneHelpers_G.Played(me, 1, true, 700);
			GlobalPlayEvent.LevelCleared(me.lastPlayedLevel, me.lastPlayedLevelGameMode, me.lastPlayedNewGameMode, true, 40, 3);
			Engine.Run(1f);
		}

		[Fact]
		public void ANewDeviceGetsTheProfileTheServerHolds()
		{
			NewRun(server);
			SignedIn("j28n", "Ann");
			MyPlayerInfo me = MonoSingleton<MyPlayerInfo>.Instance;
			// The gold after this sync is the value the second run must get back from the server.
			me.AddGold(321);
			int gold = me.gold;
			Assert.True(Sync());
			LevelWin();
			// EndRun deletes the data folder, so the second NewRun starts empty and the gold and
			// best score can come only from the server.
			EndRun();

			NewRun(server);
			SignedIn("j28n", "Ann");
			Assert.True(Sync());

			me = MonoSingleton<MyPlayerInfo>.Instance;
			Assert.Equal(gold, me.gold);
			Assert.Equal(700, me.gamePlayInfo.bestScore);
			Assert.True(NoErrors());
			// A reply that holds the user record without a level list.
			Assert.True(GameServerProto.ServerNumberReceived(new List<object> { "9", "0", "k", "0", "0", "0", MiniJSON.jsonDecode("[\"\",\"0\",\"0\",\"0\",\"\",\"1\",\"0\",\"0\",\"0\",\"700\",\"0\",\"0\",\"0\",\"0\"]") }));
			// The reply's first element, "9", is expected to end up as the local save number.
			Assert.Equal(9, MonoSingleton<GameServer>.Instance.gameServerDataChecker.localSaveNumber);
		}

		[Fact]
		public void ARestartWithAFriendTheServerDoesNotListEndsItsSyncAndALevelWinUploads()
		{
			NewRun(server);
			// The first run signs in through SNS and ends with ApplicationQuit, leaving its data
			// folder for the restart.
			SnsUser("j28r", "Ann", "j28r-bob Bob");
			SignedIn(null, null);
			Engine.Run(1f);
			Engine.ApplicationQuit();

			// Passing the old persistentDataPath makes this a restart on the same saved data.
			NewRun(server, Application.persistentDataPath);
			SnsUser("j28r", "Ann", "j28r-bob Bob");
			SignedIn("j28r", "Ann");
			Assert.True(Sync());
			LevelWin();

			// Skip(5) drops the first run's actions. Unlike a first sign-in, the restart must send
			// no save_g or friend_list before the upload.
			Assert.Equal(new[] { "server_number", "request_list", "save_lp" }, server.Received("j28r", 8).Skip(5));
			Assert.True(NoErrors());
		}

		[Fact]
		public void AHeartQueuedWhileTheServerWasOffReachesTheFriendOnceAndEachSyncEnds()
		{
			NewRun(server);
			SnsUser("j28h", "Ann", "j28h-bob Bob");
			SignedIn(null, null);
			// With the server disabled, the heart is expected to be queued rather than posted; the
			// next Sync must deliver it.
			MonoSingleton<GameServer>.Instance.DisableServer();
			SNS.Instance.SendHeart(new[] { "j28h-bob" });

			Assert.True(Sync());
			string key = server.SignIn("j28h-bob", "Bob");
			// Single requires exactly one request in Bob's list, so a queued heart delivered twice
			// would not pass. Bob completes it by posting its fourth field back.
			List<object> heart = (List<object>)server.Post("action", "request_list", "id", "j28h-bob", "key", key).Single();
			server.Post("action", "complete_request", "id", "j28h-bob", "key", key, "data", "[[[\"" + heart[3] + "\"]]]");
			// A sync after Bob's completion must still end, and Bob's list must then be empty.
			Assert.True(Sync());
			Assert.Empty(server.Post("action", "request_list", "id", "j28h-bob", "key", key));
			Assert.True(NoErrors());
		}

		[Fact]
		public void TheServersDayCountOpensThatDaysRewardAndAcceptingGivesItOnce()
		{
			NewRun(server);
			// The player signed in on each of the two days before.
			server.SignIn("j25", "Ann");
			server.Post("action", "stand_in_clock", "shift_sec", "86400");
			server.SignIn("j25", "Ann");
			server.Post("action", "stand_in_clock", "shift_sec", "86400");
			SignedIn("j25", "Ann");
			Assert.True(Sync());
			StartFirst(typeof(LevelFileList), typeof(ChapterFileList), typeof(ClickBlocker));
			SceneHelpers_G.BuildWorldMap();
			MyPlayerInfo me = MonoSingleton<MyPlayerInfo>.Instance;
			GameServerRequest inbox = MonoSingleton<GameServer>.Instance.requests;
			int gold = me.gold;

			WindowUi_DailyReward window = null;
			// The condition assigns window, so the loop ends holding the daily reward window once
			// the list has stopped animating.
			Assert.True(Engine.RunUntil(() => (window = SceneHelpers_G.Window<WindowUi_DailyReward>()) != null && !SceneHelpers_G.List.isAnimating, 5f));
			// Only the day-3 item may show as selected.
			Assert.Equal(new[] { 3 }, window.GetComponentsInChildren<WindowUi_DailyRewardItem>().Where(item => item.selectedUi.gameObject.activeSelf).Select(item => item.day));
			UICamera.Click(window.transform.Find("Accept").gameObject);
			// Accepting queues one request in the GameServer inbox instead of adding gold at once;
			// CompleteRequests below grants it.
			Assert.True(Engine.RunUntil(() => inbox.requests.Count == 1, 5f));
			Assert.Equal(string.Format(SceneHelpers_G.Text("popup_dailyreward_accepted_and_check"), 3), SceneHelpers_G.Toast());
			GameServerRequest.Request reward = inbox.requests[0];
			Assert.Equal(GameServerRequest.RequestType.DailyReward_Gold, reward.requestType);
			RequestChecker.CompleteRequests(new List<GameServerRequest.Request>(inbox.requests));
			Assert.True(Engine.RunUntil(() => me.gold == gold + reward.count, 5f));
			// The exact count is not fixed; it only has to lie in 150..250.
			Assert.InRange(reward.count, 150, 250);

			window.OnAcceptClicked();
			Assert.True(Engine.RunUntil(() => SceneHelpers_G.Toast() == SceneHelpers_G.Text("popup_dailyreward_fail"), 5f));
			Assert.Contains("Warning: reason: daily reward already received today", Debug.log);
			Assert.Equal(gold + reward.count, me.gold);
			Assert.True(NoErrors());
		}

		[Fact]
		public void AHeartRequestOnTheServerShowsAsOneMessageAndAcceptingAddsAHeart()
		{
			NewRun(server);
			string key = server.SignIn("j26-friend", "Bob");
			// Bob sends Ann (j26) a heart request before she signs in, so her first sync pulls it.
			server.Post("action", "send_request", "id", "j26-friend", "key", key, "data", "[\"0\",[[\"j26\",\"heart-1\",\"1\"]]]");
			SignedIn("j26", "Ann");
			Assert.True(Sync());
			WindowList list = MonoSingleton<WindowList>.Instance;
			MyPlayerInfo me = MonoSingleton<MyPlayerInfo>.Instance;
			int hearts = me.heartCount;

			WindowUi inbox = list.Show("FriendMessageWindow");
			Engine.RunUntil(() => !list.isAnimating, 5f);
			WindowUi_FriendMessageItem[] rows = inbox.GetComponentsInChildren<WindowUi_FriendMessageItem>();
			Assert.Single(rows);
			Assert.Contains("Bob", rows[0].descUi.text);
			UICamera.Click(rows[0].gameObject);
			// Accept acts on the selected row, so the row is clicked first.
			UICamera.Click(inbox.transform.Find("Accept").gameObject);

			Assert.True(Engine.RunUntil(() => me.heartCount == hearts + 1, 5f));
			Assert.Equal("complete_request", server.Received("j26", 5)[4]);
			Assert.Empty(server.Post("action", "request_list", "id", "j26", "key", MonoSingleton<GameServer>.Instance.gameServerDataChecker.userKey));
			Assert.False(rows[0].gameObject.activeSelf);

			// Shown again with a request from another friend: the pooled row shows that sender's picture, and all can be selected.
			list.HideShowingWindows(true);
			Engine.RunUntil(() => !list.isAnimating, 5f);
			key = server.SignIn("j26-cid", "Cid");
			server.Post("action", "send_request", "id", "j26-cid", "key", key, "data", "[\"0\",[[\"j26\",\"heart-2\",\"1\"]]]");
			Assert.True(Sync());
			list.Show("FriendMessageWindow");
			Engine.RunUntil(() => !list.isAnimating, 5f);
			// rows still holds the first showing's items, so this checks that the pooled row was
			// reused for Cid's request, with its picture texture named after Cid's id.
			Assert.Contains("Cid", rows[0].descUi.text);
			Assert.Equal("j26-cid", rows[0].pictureUi.picture.mainTexture.name);
			Assert.True(((WindowUi_FriendMessage)inbox).checkAll.isEnabled);
			Assert.True(NoErrors());
		}

		[Fact]
		public void ACashPurchaseIsGrantedOnlyWhenPaidAndItsReceiptIsCheckedOnTheServer()
		{
			NewRun(server);
			SignedIn("j23", "Ann");
			Assert.True(Sync());
			StartFirst(typeof(Billing));
			WindowList list = MonoSingleton<WindowList>.Instance;
			MyPlayerInfo me = MonoSingleton<MyPlayerInfo>.Instance;
			UILabel toast = MonoSingleton<InformMessage>.Instance.messageUi;
			int diamonds = me.diamond;
			WindowUi_Shop shop = (WindowUi_Shop)list.Show("ShopWindow");
			shop.Init(ShopItemData.ItemType.Diamond);
			Engine.RunUntil(() => !list.isAnimating, 5f);
			WindowUi_ShopItem row = shop.GetComponentsInChildren<WindowUi_ShopItem>()[0];
			GameObject buy = shop.transform.Find("Buy").gameObject;
			Assert.Equal("com.puzzlebreaker.diamond010", row.itemInfo.productId);
			Assert.Equal("$0.99", row.priceUi.image.label.text);

			// Without PayNextPurchase the purchase is not paid: the buyfail toast shows and the
			// diamond count stays the same.
			UICamera.Click(row.gameObject);
			UICamera.Click(buy);
			Assert.True(Engine.RunUntil(() => toast.text == MonoSingleton<StringTable>.Instance.Get("popup_shop_alert_buyfail"), 5f));
			Assert.Equal(diamonds, me.diamond);

			// Lets the next purchase be paid, so the same Buy click now succeeds and adds 10
			// diamonds.
			Unibiller.PayNextPurchase();
			UICamera.Click(buy);
			Assert.True(Engine.RunUntil(() => toast.text == MonoSingleton<StringTable>.Instance.Get("popup_shop_alert_buyok"), 5f));
			Assert.Equal(diamonds + 10, me.diamond);
			// After the four sign-in actions, the paid purchase logs purchase, which goes to the
			// realReceiptCheckUrl set in NewRun, and then save_u.
			Assert.Equal(new[] { "purchase", "save_u" }, server.Received("j23", 6).Skip(4));
			Assert.True(NoErrors());
		}

		static string[] Rows(WindowUi window)
		{
			// Each row becomes "name score", plus the rank sprite name when the badge is shown, so
			// a row without a badge ends after its score.
			return window.GetComponentsInChildren<FriendScoreUi>().Select(row => row.nameUi.text + " " + row.scoreUi.text + (row.rankUi.gameObject.activeSelf ? " " + row.rankUi.spriteName : "")).ToArray();
		}

		[Fact]
		public void TheLeaderboardRanksFriendAndWorldScoresOfTheServerWithThePlayersOwnBest()
		{
			NewRun(server);
			// Cid is marked "-" as a friend without the game, and Wes is not a friend at all. The
			// loop posts the other players' scores of 900, 700 and 1000 as their own devices.
			SnsUser("j19", "Ann", "j19-anna Anna", "j19-ben Ben", "j19-cid Cid -");
			foreach(string player in new[] { "j19-anna Anna 900", "j19-ben Ben 700", "j19-wes Wes 1000" }) {
				string[] p = player.Split(' ');
				string key = server.SignIn(p[0], p[1]);
				server.Post("action", "save_lp", "id", p[0], "key", key, "data_g", "[\"2\",\"0\",\"60\",\"3\",\"" + p[2] + "\",\"" + p[2] + "\",\"30\",\"0\",\"2\"]",
					"data_l", "[\"200\",\"" + p[2] + "\",\"0\",\"1\",\"0\"]");
			}
			// Ann's 800 is recorded locally before she signs in, so the board must merge it with
			// the server's rows.
			SceneHelpers_G.Played(MonoSingleton<MyPlayerInfo>.Instance, 2, true, 800);
			SignedIn(null, null);
			// Two friends are expected: Cid, who lacks the game, is not counted.
			Assert.True(Engine.RunUntil(() => MonoSingleton<GameServer>.Instance.friends.friendCount == 2, 5f));

			WindowUi_HighScore window = (WindowUi_HighScore)MonoSingleton<WindowList>.Instance.Show("HighScoreWindow");
			window.SetLevel(new Level.Info(2));
			Assert.True(Engine.RunUntil(() => Rows(window).Length == 4, 5f));
			// World view: badges go to the top three only, and Ann's local 800 ranks between
			// Anna's 900 and Ben's 700.
			Assert.Equal(new[] { "Wes 1000 highScore_badge_01", "Anna 900 highScore_badge_02", "Ann 800 highScore_badge_03", "Ben 700" }, Rows(window));
			UICamera.Click(window.transform.Find("Sns/Friends").gameObject);
			Assert.True(Engine.RunUntil(() => Rows(window).Length == 4 && Rows(window)[0].StartsWith("Anna"), 5f));
			string invite = SceneHelpers_G.Text("worldmap_highscore_invite");
			// The Friends tab drops Wes and lists Cid last, with the invite text in place of a
			// score and no badge.
			Assert.Equal(new[] { "Anna 900 highScore_badge_01", "Ann 800 highScore_badge_02", "Ben 700 highScore_badge_03", "Cid " + invite }, Rows(window));
			// The two board views each log one score action after the first five actions.
			Assert.Equal(new[] { "level_scores_world", "level_scores_friend" }, server.Received("j19", 7).Skip(5));
			Assert.True(NoErrors());
		}

		[Fact]
		public void APictureArrivingBeforeTheLeaderboardHasAListIsIgnored()
		{
			NewRun(server);
			SignedIn("j19p", "Ann");
			WindowList list = MonoSingleton<WindowList>.Instance;
			((WindowUi_HighScore)list.Show("HighScoreWindow")).SetLevel(new Level.Info(2));
			Engine.RunUntil(() => !list.isAnimating, 5f);

			// The picture arrives while the board has no rows yet; the test only requires that no
			// error is logged.
			MonoSingleton<SNS>.Instance.RequestPicture("j19p-bob");
			Assert.True(NoErrors());
		}

		[Fact]
		public void AHeartFromTheFriendListReachesTheServerAndTheCoolDownBlocksASecond()
		{
			NewRun(server);
			SnsUser("j27", "Ann", "j27-bob Bob", "j27-eve Eve -");
			SignedIn(null, null);
			WindowList list = MonoSingleton<WindowList>.Instance;
			WindowUi window = list.Show("FriendListWindow");
			Engine.RunUntil(() => !list.isAnimating, 5f);
			WindowUi_FriendListItem bob = window.GetComponentsInChildren<WindowUi_FriendListItem>().First(item => item.nameUi.text == "Bob");

			UICamera.Click(bob.gameObject);
			// Clicking Bob sends one heart, logged as the sixth j27 action and shown in Bob's list
			// as one request from j27, Ann.
			Assert.Equal("send_request", server.Received("j27", 6)[5]);
			string key = server.SignIn("j27-bob", "Bob");
			List<object> request = (List<object>)server.Post("action", "request_list", "id", "j27-bob", "key", key).Single();
			Assert.Equal(new object[] { "j27", "Ann", "0" }, request.Take(3));

			// A second click inside the cool-down sends nothing more. The reshown item's collider
			// stays off, and exactly one stored request names Bob.
			UICamera.Click(bob.gameObject);
			list.HideShowingWindows(true);
			Engine.RunUntil(() => !list.isAnimating, 5f);
			list.Show("FriendListWindow");
			Engine.RunUntil(() => !list.isAnimating, 5f);
			Assert.False(bob.GetComponent<Collider>().enabled);
			Assert.Single(SignInService.requests.Values, to => to.Contains("j27-bob"));
			Assert.True(NoErrors());
		}

		[Fact]
		public void AFriendListShownAgainShowsAFriendsNewPictureOnItsPooledItem()
		{
			NewRun(server);
			SnsUser("j27p", "Ann", "j27p-bob Bob");
			SignedIn(null, null);
			WindowList list = MonoSingleton<WindowList>.Instance;
			WindowUi window = list.Show("FriendListWindow");
			Engine.RunUntil(() => !list.isAnimating, 5f);
			list.HideShowingWindows(true);
			Engine.RunUntil(() => !list.isAnimating, 5f);

			// The cached pictures and friends are cleared, as a data reset does, and signing in fetches the friends again.
			MonoSingleton<SNS>.Instance.RemoveLocalCacheData();
			MonoSingleton<SNS>.Instance.Login();
			list.Show("FriendListWindow");
			Engine.RunUntil(() => !list.isAnimating, 5f);
			// window is the first showing's instance, so Single checks the one pooled item it now
			// holds, whose picture must be active again.
			WindowUi_FriendListItem bob = window.GetComponentsInChildren<WindowUi_FriendListItem>().Single();
			Assert.True(bob.pictureUi.picture.gameObject.activeSelf);
			Assert.True(NoErrors());
		}

		[Fact]
		public void AServerOfAnotherProtocolVersionIsNotAskedAgain()
		{
			NewRun(server);
			MonoSingleton<GameData>.Instance.gameServerSetting.protocolVersion = 2;
			SignedIn("version", "Ann");

			// Two syncs, but only one server_number may be logged: after the mismatch the server
			// stays disabled and is not asked again.
			Assert.True(Sync());
			Assert.True(Sync());

			Assert.True(MonoSingleton<GameServer>.Instance.versionNotMatch);
			Assert.False(MonoSingleton<GameServer>.Instance.isEnable);
			Assert.Contains("Warning: Server> version not match...", Debug.log);
			Assert.Equal(new[] { "server_number" }, server.Received("version", 1));
		}

		[Fact]
		public void J33_LogOutSavesToTheServerThenSignsOutToTheTitle()
		{
			NewRun(server);
			SnsUser("j33", "Ann");
			SignedIn(null, null);
			StartFirst(typeof(LevelFileList), typeof(ChapterFileList), typeof(ClickBlocker));
			SceneHelpers_G.BuildWorldMap();
			Application.sceneLoader = name => {
				if(name == "Loading") {
					Loading loading = SceneHelpers_G.Make<Loading>("Loading");
					loading.uiImage = SceneHelpers_G.Child("LoadingImage", loading);
				}
			};
			Engine.Run(1f);

			// The logout button's handler is called directly; the run must then save (save_g),
			// clear the id, disable the server and request the Login scene.
			SceneHelpers_G.List.Show("OptionWindow_SNSLogout", true).SendMessage("OnLogoutClicked");

			Assert.True(Engine.RunUntil(() => SceneHelpers_G.Requested("Login"), 10f));
			Assert.False(SNS.Instance.connected);
			Assert.Equal("", MonoSingleton<MyPlayerInfo>.Instance.id);
			Assert.False(MonoSingleton<GameServer>.Instance.isEnable);
			Assert.Contains("save_g", server.Received("j33", 5));
		}

		[Fact]
		public void AServerThatDoesNotAnswerEndsTheSyncFailed()
		{
			NewRun(server);
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			// It takes the request and holds it unanswered past the game's wait.
			Task.Run(() => {
				using(TcpClient client = silent.AcceptTcpClient())
					Thread.Sleep(5000);
			});
			GameServerSetting setting = MonoSingleton<GameData>.Instance.gameServerSetting;
			setting.gameServerUrl = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/puzzlebreaker.php";
			setting.maxResponseTime_Sec = 0.5f;
			SignedIn("silent", "Ann");

			// Sync still ends and returns true. The server is left disabled, and the working
			// overlay is hidden again.
			Assert.True(Sync());

			Assert.False(MonoSingleton<GameServer>.Instance.isEnable);
			Assert.False(MonoSingleton<WorkingUi>.Instance.gameObject.activeSelf);
			Assert.Contains("Warning: Server> fail to receive server number...", Debug.log);
			silent.Stop();
		}
	}
}
