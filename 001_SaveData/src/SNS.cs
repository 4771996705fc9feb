using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The social network: sign-in, friends, pictures, app requests and feed posts.
/// </summary>
public class SNS : MonoSingleton<SNS> {
	public enum RequestType {
		SendHeart,
		UnblockLevelLimitTime,
		InviteFriend,
	}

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
	public Action<bool, bool> onLoginResult;
	public Action<string, Texture> onRecvPicture;
	public Action<RequestType, List<AppRequestInfo>> onSendAppRequest;
	public Action<bool> onFeedScreenShotDone;

	public bool connected { get; private set; }
	public bool alreadyLogined { get; private set; }
	public SNSFriendData friendData { get; private set; }

	protected override void OnSingletoneCreated() {
	}

	protected override void OnSingletoneWillDelete() {
	}

	public void Login() {
	}

	public void Logout() {
	}

	public void RemoveLocalCacheData() {
	}

	public Texture FindPicture(string id) {
		return null;
	}

	public void RequestPicture(string id) {
	}

	public bool IsEnableToSendAppRequest() {
		return false;
	}

	public void AppRequest(string[] friendIds) {
	}

	public void SendHeart(string[] friendIds) {
	}

	public void RemoveRequests(List<AppRequestInfo> requests) {
	}

	public void Feed(string description, string caption, bool withScreenShot) {
	}

	public void AutoFeed(string title, string description, bool withScreenShot) {
	}

	public void Likes() {
	}
}
