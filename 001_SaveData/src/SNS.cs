/*
 * Connects the game to the social network through SignInService. Start loads the cached friend and
 * picture data, then initializes sign-in. A restored session and a successful Login both reach
 * OnLoggedIn, which fills MyPlayerInfo and the friend lists, sets connected, then raises
 * onLoginResult before onInitializeDone. Callers get results through the public Action fields, not
 * return values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SignIn;

/// <summary>
/// The social network: sign-in, friends, pictures, app requests and feed posts.
/// </summary>
public class SNS : MonoSingleton<SNS> {
	/// <summary>
	/// SendRequest passes the member name through ToString to SignInService.AppRequest, so renaming
	/// a member changes what is sent.
	/// </summary>
	public enum RequestType {
		SendHeart,
		UnblockLevelLimitTime,
		InviteFriend,
	}

	/// <summary>
	/// One row per receiving friend; all rows of one send share its requestId, and SendRequest
	/// always sets count to 1.
	/// </summary>
	public class AppRequestInfo {
		public string friendId;
		public string requestId;
		public int count;

		public AppRequestInfo(string friendId, string requestId, int count) {
			this.friendId = friendId;
			this.requestId = requestId;
			this.count = count;
		}
	}

	public Action onInitializeDone;
	/// <summary>
	/// Arguments: success, then whether the session was restored at start; a failed login passes
	/// alreadyLogined as it was.
	/// </summary>
	public Action<bool, bool> onLoginResult;
	public Action<string, Texture> onRecvPicture;
	public Action<RequestType, List<AppRequestInfo>> onSendAppRequest;
	public Action<bool> onFeedScreenShotDone;

	public bool connected { get; private set; }
	public bool alreadyLogined { get; private set; }
	public SNSFriendData friendData { get; private set; }

	private FacebookSetting facebookSetting;
	private SNSUserPictureData pictureData;
	private AutoFeedChecker autoFeedChecker;

	protected override void OnSingletoneCreated() {
	}

	protected override void OnSingletoneWillDelete() {
	}

	void Start() {
		facebookSetting = Resources.Load("FacebookSetting") as FacebookSetting;
		if(facebookSetting == null) {
			Debug.LogWarning("fail to load FacebookSetting");
		}

		friendData = new SNSFriendData();
		friendData.Load();

		pictureData = new SNSUserPictureData();
		pictureData.Load();

		autoFeedChecker = new AutoFeedChecker();
		autoFeedChecker.Init();

		// Sign-in starts last because its callback can reach OnLoggedIn, which uses the friendData
		// and pictureData created above.
		SignInService.Init(OnSignInInitialized);
	}

	/// <summary>
	/// A session kept from the last run signs in without asking.
	/// </summary>
	void OnSignInInitialized(bool loggedIn) {
		if(loggedIn) {
			OnLoggedIn(true);
		}
	}

	public void Login() {
		SignInService.Login(OnLogin);
	}

	void OnLogin(bool success) {
		if(!success) {
			Debug.Log("SNS> login failed.");
			connected = false;
			if(onLoginResult != null) {
				onLoginResult(false, alreadyLogined);
			}
			return;
		}

		OnLoggedIn(false);
	}

	/// <summary>
	/// The user id becomes the game-server id; onInitializeDone then starts the server sync.
	/// </summary>
	void OnLoggedIn(bool restored) {
		var user = SignInService.user;
		// True only on the path from OnSignInInitialized; the Login path passes false.
		alreadyLogined = restored;

		MonoSingleton<MyPlayerInfo>.Instance.SetLoginInfo(user.id, user.name);
		MonoSingleton<MyPlayerInfo>.Instance.SetMyPicture(SignInService.Picture(user.id, pictureData.imageWidth, pictureData.imageHeight));

		var installed = new List<SaveData.SNS.FriendInfo>();
		var notInstalled = new List<SaveData.SNS.NotInstalledFriendInfo>();
		// Each friend lands in exactly one list, chosen by its installed flag;
		// snsSetting.friendRequestCount is the amount asked for.
		foreach(var friend in SignInService.Friends(GameData.Instance.snsSetting.friendRequestCount)) {
			if(friend.installed) {
				var info = new SaveData.SNS.FriendInfo();
				info.id = friend.id;
				info.name = friend.name;
				installed.Add(info);
			}
			else {
				var info = new SaveData.SNS.NotInstalledFriendInfo();
				info.id = friend.id;
				info.name = friend.name;
				notInstalled.Add(info);
			}
		}
		// SetFriends marks the data changed, so this Save does write; request times from earlier
		// sends are kept.
		friendData.SetFriends(installed, notInstalled);
		friendData.Save();

		// Set only after the friend data is saved, so the handlers below already see connected as
		// true.
		connected = true;
		Debug.Log(string.Format("SNS> login: {0}, friends: {1}, {2}", user.id, friendData.installedCount, friendData.notInstalledCount));

		if(onLoginResult != null) {
			onLoginResult(true, alreadyLogined);
		}
		if(onInitializeDone != null) {
			onInitializeDone();
		}
	}

	/// <summary>
	/// Clearing the id tells GameServerChecker to disable the server.
	/// </summary>
	public void Logout() {
		SignInService.Logout();
		connected = false;
		alreadyLogined = false;

		// The cached friends and pictures stay on disk; RemoveLocalCacheData clears them.
		MonoSingleton<MyPlayerInfo>.Instance.SetToDefaultUser();
	}

	public void RemoveLocalCacheData() {
		friendData.Clear();
		pictureData.Clear();
	}

	public Texture FindPicture(string id) {
		return pictureData.FindImage(id);
	}

	public void RequestPicture(string id) {
		var texture = SignInService.Picture(id, pictureData.imageWidth, pictureData.imageHeight);
		// The image is cached and saved before the event, so handlers can read it back with
		// FindPicture.
		pictureData.RegisterImage(id, texture);
		pictureData.Save();

		if(onRecvPicture != null) {
			onRecvPicture(id, texture);
		}
	}

	public bool IsEnableToSendAppRequest() {
		return connected;
	}

	/// <summary>
	/// Null asks every friend.
	/// </summary>
	public void AppRequest(string[] friendIds) {
		if(friendIds == null) {
			var ids = new List<string>(friendData.installedFriends.Keys);
			ids.AddRange(friendData.notInstalledFriends.Keys);
			friendIds = ids.ToArray();
		}

		SendRequest(RequestType.InviteFriend, SaveData.SNS.RequestTimeInfo.RequestType.InstallApp, friendIds);
	}

	public void SendHeart(string[] friendIds) {
		SendRequest(RequestType.SendHeart, SaveData.SNS.RequestTimeInfo.RequestType.HeartSend, friendIds);
	}

	/// <summary>
	/// A refused request raises the event with an empty list.
	/// </summary>
	void SendRequest(RequestType requestType, SaveData.SNS.RequestTimeInfo.RequestType timeType, string[] friendIds) {
		var requests = new List<AppRequestInfo>();
		// A null id means the request was refused: no time is stamped and the list stays empty.
		var requestId = SignInService.AppRequest(requestType.ToString(), friendIds);
		if(requestId != null) {
			foreach(var id in friendIds) {
				// These stamps feed SNSFriendData.CanSendReqeust, keyed by timeType: InstallApp
				// for invites, HeartSend for hearts.
				friendData.SetRequestTime(id, timeType, DateTime.Now);
				requests.Add(new AppRequestInfo(id, requestId, 1));
			}
			// One save covers the whole batch of stamped friends.
			friendData.Save();
		}

		if(onSendAppRequest != null) {
			onSendAppRequest(requestType, requests);
		}
	}

	public void RemoveRequests(List<AppRequestInfo> requests) {
		foreach(var request in requests) {
			SignInService.DeleteRequest(request.requestId);
		}
	}

	public void Feed(string description, string caption, bool withScreenShot) {
		Post(string.Empty, caption, description, withScreenShot);
	}

	/// <summary>
	/// Posts at most once per feedIgnoreTime_Day, and only while connected.
	/// </summary>
	public void AutoFeed(string title, string description, bool withScreenShot) {
		if(!connected) {
			return;
		}

		// Example: with feedIgnoreTime_Day 1 and the last feed 20 hours ago, TotalDays is about
		// 0.83, so this post is skipped.
		var timeSpan = TimeSpan.FromTicks(DateTime.Now.Ticks - MonoSingleton<MySystemInfo>.Instance.snsLastFeedTime);
		if(timeSpan.TotalDays < GameData.Instance.snsSetting.feedIgnoreTime_Day) {
			Debug.Log("SNS> auto feed ignored: " + title);
			return;
		}

		// The time is refreshed before posting, so the window starts whatever the post's result.
		MonoSingleton<MySystemInfo>.Instance.RefreshSnsFeedTime(DateTime.Now.Ticks);
		Post(title, string.Empty, description, withScreenShot);
	}

	void Post(string name, string caption, string description, bool withScreenShot) {
		var picture = facebookSetting.feed_PictureLink;
		if(withScreenShot) {
			picture = "feed_screenshot.png";
			Application.CaptureScreenshot(picture);
		}

		var posted = SignInService.Feed(facebookSetting.feed_Link, picture, name, caption, description);

		// Only screenshot posts raise this event, with Feed's result.
		if(withScreenShot && onFeedScreenShotDone != null) {
			onFeedScreenShotDone(posted);
		}
	}

	public void Likes() {
		SignInService.Like(facebookSetting.like_Link);
		Application.OpenURL(facebookSetting.like_Link);
	}
}
