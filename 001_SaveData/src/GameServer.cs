/*
 * Client-side gateway to the game server for a Unity scene. Each command is built as a WWWForm
 * through GameServerProto, posted to the configured server URL, and awaited in a coroutine that
 * parses a JSON object with "ret", "data" and "reason" keys. Each request carries an ordered array
 * of callbacks: usually an internal handler first, which updates local state through
 * GameServerProto, then the caller's optional callback, all receiving (got a response, success,
 * data). Many commands are gated by isEnable, which starts false in Start and becomes true only
 * when the server-number reply needs no upload or when SaveLocalInfo succeeds. While it is false,
 * save calls mark data in GameServerDataChecker so it can be sent later, and reported early
 * failures arrive one frame later by coroutine. Friend, level score and checker data are saved on
 * pause and quit.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using Unibill.Impl;


public class GameServer : MonoSingleton<GameServer>
{
	/// <summary>
	/// Callback shape shared by every request: webRecvResponse is true only when a reply parsed to
	/// a dictionary with a "ret" key, succees is that "ret" value, and recvData is the reply's
	/// "data" entry or null.
	/// </summary>
	public delegate void DataRecvCallback(bool webRecvResponse, bool succees, object recvData);

	/// <summary>
	/// Raised by the matching internal handler after GameServerProto has processed the reply, on
	/// success and on failure alike, so subscribers see every outcome.
	/// </summary>
	public event DataRecvCallback onFriendListReveived;
	public event DataRecvCallback onLevelScoreOfFriendReveived;
	public event DataRecvCallback onRequestListReveived;
	public event DataRecvCallback onCompleteRequestReveived;

	/// <summary>
	/// Gate for most data commands; cleared by Start, RemoveAllData and DisableServer, set by
	/// OnRequestServerNumber or OnSaveLocalInfo.
	/// </summary>
	public bool isEnable { get; private set; }
	/// <summary>
	/// Running total of bytes downloaded by every awaited request, added in WaitForRequest even
	/// after a timeout; nothing shown resets it.
	/// </summary>
	public int downloadBytes { get; private set; }
	public int serverTimeDiff { get; private set; }
	/// <summary>
	/// Set when a server-number failure reason contains "invalid version"; from then on
	/// RequestServerNumber fails at once, and only Start clears it again.
	/// </summary>
	public bool versionNotMatch { get; private set; }

	public GameServerFriend friends { get; private set; }
	public GameServerLevelScore levelScores { get; private set; }
	public GameServerRequest requests { get; private set; }
	public GameServerDataChecker gameServerDataChecker { get; private set; }

	/// <summary>
	/// Component added to this GameObject in Start; Sync forwards to it.
	/// </summary>
	private GameServerChecker gameServerChecker = null;

	protected override void OnSingletoneCreated ()
	{
	}

	protected override void OnSingletoneWillDelete ()
	{
	}

	/// <summary>
	/// Builds the helper objects in order and leaves the server disabled. Until Unity has called
	/// Start, the properties stay null, so methods that use them without null checks
	/// (OnApplicationQuit, RemoveLocalCacheData, Sync, the save methods) need Start to have run
	/// first.
	/// </summary>
	private void Start ()
	{
		isEnable = false;

		if (MonoSingleton<TestData>.Instance.setting.testMode) {
			Debug.Log ("GameServer> " + MonoSingleton<GameData>.Instance.gameServerSetting.serverUrl);
		}

		gameServerDataChecker = new GameServerDataChecker ();

		// 서버 연결 체크 초기화
		gameServerChecker = gameObject.AddComponent<GameServerChecker> ();
		gameServerChecker.Init ();

		gameObject.AddComponent<GameServerConnectChecker> ();

		// 친구 정보 초기화
		friends = new GameServerFriend ();
		friends.Init ();

		// 레벨 스코어 초기화
		levelScores = new GameServerLevelScore ();
		levelScores.Init ();

		// 요청 초기화
		requests = new GameServerRequest ();
		requests.Init ();

		RequestChecker.Init ();

		versionNotMatch = false;
	}

	/// <summary>
	/// Disables the server and empties the caches, so gated commands fail until a new server-number
	/// handshake or SaveLocalInfo enables it again.
	/// </summary>
	public void RemoveAllData ()
	{
		isEnable = false;

		if (friends != null) {
			friends.Clear ();
		}

		if (levelScores != null) {
			levelScores.Clear ();
		}

		if (requests != null) {
			requests.Clear ();
		}

		if (gameServerChecker != null) {
			gameServerDataChecker.RemoveAllData ();
		}
	}

	/// <summary>
	/// Unity passes true when the app goes to the background; data is saved only then, not on
	/// resume.
	/// </summary>
	void OnApplicationPause (bool pauseStatus)
	{
		if (pauseStatus) {
			if (gameServerDataChecker != null) {
				gameServerDataChecker.Save ();
			}

			if (levelScores != null) {
				levelScores.Save ();
			}

			if (friends != null) {
				friends.Save ();
			}
		}
	}

	/// <summary>
	/// Saves unconditionally, so the three objects must already exist from Start.
	/// </summary>
	void OnApplicationQuit ()
	{
		gameServerDataChecker.Save ();

		levelScores.Save ();
		friends.Save ();
	}

	/// <summary>
	/// Clears only the friend and level score caches; isEnable, pending requests and checker state
	/// are left as they are.
	/// </summary>
	public void RemoveLocalCacheData ()
	{
		friends.Clear ();
		levelScores.Clear ();
	}

	public void DisableServer ()
	{
		isEnable = false;
	}

	#region Server requests

	/// <summary>
	/// PlayerPrefs returns 0 when "LastUpTime" has never been written.
	/// </summary>
	public int GetLastUpdateTime ()
	{
		return PlayerPrefs.GetInt ("LastUpTime");
	}

	public void SetLastUpdateTime (int timeStamp)
	{
		PlayerPrefs.SetInt ("LastUpTime", timeStamp);
	}

	/// <summary>
	/// Called after a successful user info save, so the stored value is the time of the last
	/// confirmed upload.
	/// </summary>
	public void SetLastUpdateTimeToNow ()
	{
		SetLastUpdateTime (UtilFunctions.CurrentTimeStamp ());
	}

	public void SetServerTimeDiff (int timeDiff)
	{
		serverTimeDiff = timeDiff;

		Debug.Log (string.Format ("server time diff: {0}", timeDiff));
	}

	#region connect

	public void Sync ()
	{
		gameServerChecker.SyncData (true);
	}

	/// <summary>
	/// Not gated by isEnable, so it can probe the server before the handshake; a null callBack is
	/// allowed because WaitForRequest skips null entries.
	/// </summary>
	public void CheckGameServerAlive (Action<bool, bool, object> callBack = null)
	{
		Debug.Log ("GameServer> check alive");

		WWWForm form = GameServerProto.NewData ("alive", false, false, false);
		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (callBack);
		POST_DATA (form, callbacks.ToArray ());
	}

	/// <summary>
	/// Handshake that can enable the server. It fails on the next frame if the version is known to
	/// mismatch, the server is disabled in settings, or there is no user id. Otherwise it sends the
	/// protocol version, the local save number and the player name. OnRequestServerNumber is listed
	/// before callBack so isEnable is already updated when the caller's callback runs.
	/// </summary>
	public void RequestServerNumber (Action<bool, bool, object> callBack)
	{
		Debug.Log ("GameServer> request server number");

		//적절하지 않은 요청.
		if (versionNotMatch) {
			Debug.LogWarning ("Server> version not match...");
			DelayFailCallback (callBack);
			return;
		}

		if (!MonoSingleton<GameData>.Instance.gameServerSetting.enableGameServer) {
			Debug.LogWarning ("Server> disable...");
			DelayFailCallback (callBack);
			return;
		}

		string userId = MonoSingleton<MyPlayerInfo>.Instance.id;
		// Check user id
		if (string.IsNullOrEmpty (userId)) {
			Debug.LogWarning ("Server> user id is empty...");
			DelayFailCallback (callBack);
			return;
		}
			
		WWWForm form = GameServerProto.NewData ("server_number", true, false, false);
		form.AddField ("version", MonoSingleton<GameData>.Instance.gameServerSetting.protocolVersion);
		form.AddField ("local_num", gameServerDataChecker.localSaveNumber);
		form.AddField ("name", MonoSingleton<MyPlayerInfo>.Instance.playerName);

		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (OnRequestServerNumber);
		callbacks.Add (callBack);
		POST_DATA (form, callbacks.ToArray ());
	}

	/// <summary>
	/// Enables the server only when GameServerProto accepts the reply and the data checker reports
	/// nothing that must be uploaded. Otherwise isEnable stays false until SaveLocalInfo succeeds.
	/// </summary>
	private void OnRequestServerNumber (bool recvResponse, bool success, object data)
	{
		if (success) {
			if (!GameServerProto.ServerNumberReceived (data)) {
				return;
			}

			if (!gameServerDataChecker.NeedToSaveDataToServer ()) {
				isEnable = true;
			}

			gameServerDataChecker.Log ();
			friends.LogCheckNum ();
		} else {
			Debug.LogWarning ("Server> fail to receive server number...");

			// currentReceivedWWW is non-null only while WaitForRequest is running callbacks, so
			// the failure reason can be read only when this handler runs from a real reply, not
			// from a delayed failure.
			if (currentReceivedWWW != null && currentReceivedWWW.isDone && !string.IsNullOrEmpty (currentReceivedWWW.text)) {
				Dictionary<string, object> parsedData = GameServerProto.DeserializeData (currentReceivedWWW.text);

				if (parsedData != null && parsedData.Count > 0 && parsedData.ContainsKey ("reason")) {
					string reason = (string)parsedData ["reason"];
					if (reason.Contains ("invalid version")) {
						versionNotMatch = true;
						Debug.LogWarning ("version does not match..");
					}
				}
			}
		}
	}


	#endregion

	#region save

	/// <summary>
	/// When disabled and serverSaveNumber is above 0, it marks local data as changed so a later
	/// sync uploads it, and the callback fails on the next frame.
	/// </summary>
	public void SaveUserInfo (Action<bool, bool, object> callBack = null)
	{
		if (!isEnable) {
			//데이터의 위치가 변경되었으면 다음에 저장되도록.
			if (gameServerDataChecker.serverSaveNumber > 0) {
				gameServerDataChecker.SetLocalDataChanged ();
			}

			DelayFailCallback (callBack);
			return;
		}

		Debug.Log ("GameServer> save user info");

		WWWForm form = GameServerProto.NewData ("save_u", true, true, false);
		GameServerProto.SetData (ref form, GameServerProto.GetUserData (MonoSingleton<MyPlayerInfo>.Instance));

		//서버에 보낸 저장 번호가 바뀌었다는 얘기니깐..
		gameServerDataChecker.SetLocalDataChanged ();

		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (OnSaveUserInfo);
		callbacks.Add (callBack);
		POST_DATA (form, callbacks.ToArray ());
	}

	/// <summary>
	/// Records the current time as the last update only after the server confirms the save.
	/// </summary>
	private void OnSaveUserInfo (bool recvResponse, bool success, object data)
	{
		if (success) {
			GameServerProto.UserInfoSaved (data);
			SetLastUpdateTimeToNow ();
		}
	}

	/// <summary>
	/// The level lookup runs before the isEnable check, so an unknown level fails without anything
	/// being recorded, even while the server is disabled.
	/// </summary>
	public void SaveLevelPlayInfo (int levelNumber, int subLevelNumber, GameModeData.ModeType gameModeType, Action<bool, bool, object> callBack = null)
	{
		GamePlayInfo gameData = MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo;
		UserData.LevelPlayedData levelData = gameData.FindLevelPlayInfo (levelNumber, subLevelNumber, gameModeType);
		if (levelData == null) {
			Debug.LogWarning (string.Format ("GameServer> fail to find level info.. num: {0}, subNum: {1}, mode: {2}", levelNumber, subLevelNumber, gameModeType.ToString ()));

			DelayFailCallback (callBack);
			return;
		}

		if (!isEnable) {
			//데이터의 위치가 변경되었으면 다음에 저장되도록.
			if (gameServerDataChecker.serverSaveNumber > 0) {
				gameServerDataChecker.SetLocalDataChanged ();
			}

			// Keeps the level's code in the checker so the level can be sent later, for example in
			// the list SaveLocalInfo takes.
			gameServerDataChecker.AddLevelCodeToRefresh (levelData.code ());

			DelayFailCallback (callBack);
			return;
		}

		Debug.Log (string.Format ("GameServer> save level play info\nlevel code: {0}, cleared game mode: {1}", 
			levelData.code (), 
			levelData.clearedGameModeType));

		WWWForm form = GameServerProto.NewData ("save_lp", true, true, false);

		// The whole game data goes with the single level under "data_g" and "data_l".
		GameServerProto.AddData (ref form, "data_g", GameServerProto.GetGameData (gameData));
		GameServerProto.AddData (ref form, "data_l", GameServerProto.GetLevelData (levelData));

		// 서버 데이터 상태 변경
		List<int> levelCodes = new List<int> ();
		levelCodes.Add (levelData.code ());
		// Registered under the key "save_level_play_info"; OnSaveLevelPlayInfo removes it under
		// the same key and passes the outcome, so the two strings must stay equal.
		gameServerDataChecker.RegisterLevelCodes ("save_level_play_info", levelCodes);
		gameServerDataChecker.SetLocalDataChanged ();

		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (OnSaveLevelPlayInfo);
		callbacks.Add (callBack);
		POST_DATA (form, callbacks.ToArray ());
	}

	private void OnSaveLevelPlayInfo (bool recvResponse, bool success, object data)
	{
		gameServerDataChecker.RemoveLevelCodes ("save_level_play_info", success);

		if (success) {
			GameServerProto.LevelPlayInfoSaved (data);
		}
	}

	/// <summary>
	/// Not gated by isEnable, because its success is one of the two ways the server becomes
	/// enabled. It sends user data, game data and one entry per level code. Codes that parse to
	/// level number 0, or that match no stored level, are logged and skipped; an empty list still
	/// sends an empty "data_l".
	/// </summary>
	public void SaveLocalInfo (List<int> levelCodes, Action<bool, bool, object> callBack = null)
	{
		Debug.Log ("GameServer> update local info");

		WWWForm form = GameServerProto.NewData ("save_g", true, true, false);

		GameServerProto.AddData (ref form, "data_u", GameServerProto.GetUserData (MonoSingleton<MyPlayerInfo>.Instance));
		GameServerProto.AddData (ref form, "data_g", GameServerProto.GetGameData (MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo));

		List<object> levelData_listing = new List<object> ();

		foreach (int levelCode in levelCodes) {
			int num = 0;
			int subNum = 0;
			int gameModeCode = 0;
			UserData.LevelPlayedData.ParseLevelCode (levelCode, out num, out subNum, out gameModeCode);

			if (num == 0) {
				Debug.Log (string.Format ("fail to parse level code.. {0}", levelCode));
				continue;
			}

			UserData.LevelPlayedData levelData = MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.FindLevelPlayInfo (num, subNum, (GameModeData.ModeType)gameModeCode);
			if (levelData == null) {
				Debug.LogWarning (string.Format ("GameServer> fail to find level info.. code: {0}", levelCode));
				continue;
			}

			List<object> level_game_data = GameServerProto.GetLevelData (levelData);
			levelData_listing.Add (level_game_data);
		}

		GameServerProto.AddData (ref form, "data_l", levelData_listing);

		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (OnSaveLocalInfo);
		callbacks.Add (callBack);
		POST_DATA (form, callbacks.ToArray ());
	}

	/// <summary>
	/// A successful bulk upload is what enables the server when the handshake found data still to
	/// send.
	/// </summary>
	private void OnSaveLocalInfo (bool recvResponse, bool success, object data)
	{
		if (success) {
			isEnable = true;

			GameServerProto.GamePlayInfoSaved (data);
		}
	}
	#endregion

	#region friend

	/// <summary>
	/// Goes through SimpleDataRequest, so when disabled both OnRecvFriendList and callBack get a
	/// failure on the next frame.
	/// </summary>
	public void RequestFriendList (Action<bool, bool, object> callBack = null)
	{
		Debug.Log ("GameServer> request friend list");

		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (OnRecvFriendList);
		callbacks.Add (callBack);
		SimpleDataRequest ("friend_list", callbacks);
	}

	private void OnRecvFriendList (bool recvResponse, bool success, object data)
	{
		if (success) {
			GameServerProto.FriendListReceived (data);
		}
			
		if (onFriendListReveived != null) {
			onFriendListReveived (recvResponse, success, data);
		}
	}

	/// <summary>
	/// When disabled or given an empty list, it returns early and only subscribers of
	/// onFriendListReveived are told of the failure, on the next frame. Otherwise each entry
	/// becomes one element of the JSON array sent as the data.
	/// </summary>
	public void AddFriendList (List<string> friendInfos, Action<bool, bool, object> callBack = null)
	{
		Debug.Log (string.Format ("GameServer> add friend list.. count: {0}", friendInfos.Count));

		if (!isEnable || friendInfos.Count == 0) {
			DelayRecvFailCallback (onFriendListReveived);
			return;
		}
			
		WWWForm form = GameServerProto.NewData ("add_friend_list", true, true, false);

		StringBuilder sb = new StringBuilder ("add friends: ");
		List<object> jsonSerializeObject = new List<object> ();
		foreach (string friendInfo in friendInfos) {
			jsonSerializeObject.Add (friendInfo);
			sb.AppendFormat ("{0}, ", friendInfo);
		}
		Debug.Log (sb.ToString ());
		GameServerProto.SetData (ref form, jsonSerializeObject);

		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (OnAddFriendList);
		if (callBack != null) {
			callbacks.Add (callBack);
		}
		POST_DATA (form, callbacks.ToArray ());
	}

	private void OnAddFriendList (bool recvResponse, bool success, object data)
	{
		if (success) {
			GameServerProto.FriendListAdded (data);
		}
		if (onFriendListReveived != null) {
			onFriendListReveived (recvResponse, success, data);
		}
	}

	/// <summary>
	/// No caller callback: results, world or friend, reach callers only through
	/// onLevelScoreOfFriendReveived. For example, friendRanking true sends the command
	/// "level_scores_friend" with friend=1, and false sends "level_scores_world" with friend=0.
	/// </summary>
	public void RequestLevelScore (int levelCode, bool friendRanking)
	{
		Debug.Log (string.Format ("GameServer> request level score: {0}. friend score: {1}", levelCode, friendRanking));

		if (!isEnable) {
			DelayRecvFailCallback (onLevelScoreOfFriendReveived);
			return;
		}

		string command = (friendRanking) ? "level_scores_friend" : "level_scores_world";
		WWWForm form = GameServerProto.NewData (command, true, true, false);
		form.AddField ("code", levelCode);
		form.AddField ("friend", (friendRanking) ? 1 : 0);

		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (OnRecvLevelScoreOfFriend);
		POST_DATA (form, callbacks.ToArray ());
	}

	private void OnRecvLevelScoreOfFriend (bool recvResponse, bool success, object data)
	{
		if (success) {
			GameServerProto.LevelScoreOfFriendsReceived (data);
		}

		if (onLevelScoreOfFriendReveived != null) {
			onLevelScoreOfFriendReveived (recvResponse, success, data);
		}
	}

	#endregion

	#region request

	/// <summary>
	/// While disabled, each request's type, id and sender are queued in the data checker (count is
	/// not stored). The sent payload is the numeric type as a string followed by one [senderId,
	/// requestId, count] list per request; type 2 with one request of count 3 gives ["2", [[sender,
	/// id, "3"]]].
	/// </summary>
	public void SendRequest (GameServerRequest.RequestType requestType, List<GameServerRequest.Request> requests)
	{
		Debug.Log (string.Format ("GameServer> send request.. {0}", requestType.ToString ()));

		if (!isEnable) {
			if (requests.Count > 0) {
				foreach (GameServerRequest.Request request in requests) {
					gameServerDataChecker.AddRequest (requestType, request.requestId, request.senderId);
				}
			}

			DelayRecvFailCallback (OnSendRequest);
			return;
		}


		WWWForm form = GameServerProto.NewData ("send_request", true, true, false);

		List<object> receivers = new List<object> ();

		foreach (GameServerRequest.Request request in requests) {
			List<object> receiver = new List<object> ();

			receiver.Add (request.senderId);
			receiver.Add (request.requestId);
			receiver.Add (request.count.ToString ());

			receivers.Add (receiver);
		}

		GameServerProto.SetData (ref form, new List<object> () {
			((int)requestType).ToString (),
			receivers
		});

		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (OnSendRequest);
		POST_DATA (form, callbacks.ToArray ());
	}

	private void OnSendRequest (bool recvResponse, bool success, object data)
	{
		
	}

	public void RequestList (Action<bool, bool, object> callBack = null)
	{
		Debug.Log ("GameServer> request list");

		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (OnRecvRequestList);
		callbacks.Add (callBack);
		SimpleDataRequest ("request_list", callbacks);
	}

	private void OnRecvRequestList (bool recvResponse, bool success, object data)
	{
		if (success) {
			GameServerProto.ReqeustListReceived (data);
		}

		if (onRequestListReveived != null) {
			onRequestListReveived (recvResponse, success, data);
		}
	}

	/// <summary>
	/// Returns silently when disabled or empty, with no callback of any kind. The payload is a
	/// single element holding one [requestId] list per request, and the reply is handled by no
	/// callback.
	/// </summary>
	public void RemoveRequests (List<GameServerRequest.Request> requests)
	{
		Debug.Log (string.Format ("GameServer> remove request.. count: {0}", requests.Count));

		if (!isEnable || requests.Count == 0) {
			return;
		}

		WWWForm form = GameServerProto.NewData ("remove_request", true, true, false);

		List<object> reqData = new List<object> ();

		foreach (GameServerRequest.Request request in requests) {
			List<object> req = new List<object> ();

			req.Add (request.requestId);

			reqData.Add (req);
		}

		GameServerProto.SetData (ref form, new List<object> () {
			reqData
		});

		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		POST_DATA (form, callbacks.ToArray ());
	}

	/// <summary>
	/// Same gating and payload shape as RemoveRequests, but the reply goes through
	/// OnRecvCompleteRequest and its event.
	/// </summary>
	public void CompleteRequests (List<GameServerRequest.Request> requests)
	{
		Debug.Log (string.Format ("GameServer> complete request.. count: {0}", requests.Count));

		if (!isEnable || requests.Count == 0) {
			return;
		}

		WWWForm form = GameServerProto.NewData ("complete_request", true, true, false);

		List<object> reqData = new List<object> ();

		foreach (GameServerRequest.Request request in requests) {
			List<object> req = new List<object> ();

			req.Add (request.requestId);

			reqData.Add (req);
		}

		GameServerProto.SetData (ref form, new List<object> () {
			reqData
		});

		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (OnRecvCompleteRequest);
		POST_DATA (form, callbacks.ToArray ());
	}

	private void OnRecvCompleteRequest (bool recvResponse, bool success, object data)
	{
		if (success) {
			GameServerProto.CompleteReqeustReceived (data);
		}

		if (onCompleteRequestReveived != null) {
			onCompleteRequestReveived (recvResponse, success, data);
		}
	}

	#endregion

	#region purchase

	/// <summary>
	/// Posts to receiptCheckUrl rather than serverUrl, through the POST_DATA overload with an
	/// explicit url. It is not gated by isEnable, and "os" and "version" are sent as fixed values.
	/// </summary>
	public void CheckReceiptValidate (string receipt, Action<bool, bool, object> callBack)
	{
		Debug.Log ("GameServer> check receipt validate");

		WWWForm form = GameServerProto.NewData ("purchase", false, false, true);
		form.AddField ("receipt", receipt);
		string platformName = string.Empty;
		form.AddField ("os", "android");
		form.AddField ("version", "full");
		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (callBack);
		POST_DATA (MonoSingleton<GameData>.Instance.gameServerSetting.receiptCheckUrl, form, callbacks.ToArray ());
	}

	/// <summary>
	/// Neither daily reward command checks isEnable.
	/// </summary>
	public void ReceiveDailyReward (Action<bool, bool, object> callBack)
	{
		Debug.Log ("GameServer> receive daily reward");

		WWWForm form = GameServerProto.NewData ("daily_reward", true, true, false);
		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (callBack);
		POST_DATA (form, callbacks.ToArray ());
	}

	public void CheckDailyReward (Action<bool, bool, object> callBack)
	{
		Debug.Log ("GameServer> check daily reward");

		WWWForm form = GameServerProto.NewData ("check_daily_reward", true, true, false);

		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (OnRecvCheckDailyReward);
		callbacks.Add (callBack);
		POST_DATA (form, callbacks.ToArray ());
	}

	private void OnRecvCheckDailyReward (bool recvResponse, bool success, object data)
	{
		if (success) {
			GameServerProto.DailyRewardInfoReceived (data);
		}
	}

	#endregion

	/// <summary>
	/// For a disabled server, each non-null callback, including the internal handler, gets its own
	/// failure on the next frame, so handler-raised events still fire.
	/// </summary>
	private void SimpleDataRequest (string command, List<Action<bool, bool, object>> callBacks)
	{
		if (!isEnable) {
			Debug.Log ("GameServer> disable... ignore: " + command);

			foreach (Action<bool, bool, object> callback in callBacks) {
				if (callback == null) {
					continue;
				}

				DelayFailCallback (callback);
			}

			return;
		}

		WWWForm form = GameServerProto.NewData (command, true, true, false);
		POST_DATA (form, callBacks.ToArray ());
	}

	/// <summary>
	/// Deferring by one frame means a failure callback never runs before the request method has
	/// returned to its caller.
	/// </summary>
	private void DelayRecvFailCallback (DataRecvCallback callback)
	{
		if (callback == null) {
			return;
		}

		StartCoroutine (StartRecvDelayCallback (callback, false, false, null));
	}

	private void DelayFailCallback (Action<bool, bool, object> callback)
	{
		if (callback == null) {
			return;
		}

		StartCoroutine (StartDelayCallback (callback, false, false, null));
	}

	/// <summary>
	/// yield return null resumes on the next frame; the data arguments are passed through
	/// unchanged.
	/// </summary>
	private System.Collections.IEnumerator StartDelayCallback (Action<bool, bool, object> callback, bool recvResponse, bool success, object data)
	{
		yield return null;

		if (callback != null) {
			callback (recvResponse, success, data);
		}
	}

	private System.Collections.IEnumerator StartRecvDelayCallback (DataRecvCallback callback, bool recvResponse, bool success, object data)
	{
		yield return null;

		if (callback != null) {
			callback (recvResponse, success, data);
		}
	}

	#endregion

	#region net 

	/// <summary>
	/// False for null or empty text, "false" in any case, or "0"; for example "FALSE" gives false
	/// and "1" gives true.
	/// </summary>
	private bool IsSuccessResponse (string text)
	{
		return !(string.IsNullOrEmpty (text) || text.ToLower () == "false" || text == "0");
	}

	/// <summary>
	/// Same flow as POST, but as a GET to the given url with no form.
	/// </summary>
	private WWW GET (string url, Action<bool, bool, object>[] callBacks)
	{
		WWW www = new WWW (url);

		if (www == null) {
			foreach (Action<bool, bool, object> callback in callBacks) {
				DelayFailCallback (callback);
			}

			return null;
		}

		StartCoroutine (WaitForRequest (www, callBacks));

		return www;
	}

	private WWW POST (string url, WWWForm form, Action<bool, bool, object>[] callBacks = null)
	{
		WWW www = new WWW (url, form);

		if (www == null) {
			foreach (Action<bool, bool, object> callback in callBacks) {
				DelayFailCallback (callback);
			}

			return null;
		}

		StartCoroutine (WaitForRequest (www, callBacks));
		return www;
	}

	/// <summary>
	/// Main send path for server commands, always to gameServerSetting.serverUrl.
	/// </summary>
	private WWW POST_DATA (WWWForm form, Action<bool, bool, object>[] callBacks = null)
	{
		WWW www = new WWW (MonoSingleton<GameData>.Instance.gameServerSetting.serverUrl, form);
		if (www == null) {
			foreach (Action<bool, bool, object> callback in callBacks) {
				DelayFailCallback (callback);
			}

			return null;
		}

		StartCoroutine (WaitForRequest (www, callBacks));
		return www;
	}

	private WWW POST_DATA (string url, WWWForm form, Action<bool, bool, object>[] callBacks = null)
	{
		WWW www = new WWW (url, form);
		if (www == null) {
			foreach (Action<bool, bool, object> callback in callBacks) {
				DelayFailCallback (callback);
			}

			return null;
		}

		StartCoroutine (WaitForRequest (www, callBacks));
		return www;
	}

	/// <summary>
	/// Exposes the finished WWW to handlers only while WaitForRequest runs their callbacks; null at
	/// any other time.
	/// </summary>
	private WWW currentReceivedWWW = null;

	/// <summary>
	/// Polls until the request finishes or maxResponseTime_Sec elapses, counting frame time. On
	/// timeout the WWW is not aborted and its text is not read; the callbacks still run, as a
	/// failure with no response.
	/// </summary>
	private System.Collections.IEnumerator WaitForRequest (WWW www, Action<bool, bool, object>[] callBacks)
	{
		// Time is summed from deltaTime after each frame, so with maxResponseTime_Sec of 5 the
		// loop stops after about 5 seconds of frames even if the request is still running.
		float timer = 0;
		while (timer < MonoSingleton<GameData>.Instance.gameServerSetting.maxResponseTime_Sec) {
			yield return null;

			timer += UnityEngine.Time.deltaTime;

			if (www.isDone) {
				break;
			}
		}

		downloadBytes += www.bytesDownloaded;

		bool recvWebReponse = false;
		bool isSuccess = false;
		object recvData = null;

		// The reply counts as a server response only when it parses to a non-empty dictionary with
		// "ret"; text that parses to null is logged as a warning and treated as no response.
		if (www.isDone && !string.IsNullOrEmpty (www.text)) {
			Dictionary<string, object> parsedData = GameServerProto.DeserializeData (www.text);

			if (parsedData != null) {
				if (parsedData.Count > 0 && parsedData.ContainsKey ("ret")) {
					Debug.Log (www.text);

					recvWebReponse = true;
					isSuccess = (bool)parsedData ["ret"];

					if (parsedData.ContainsKey ("data")) {
						recvData = parsedData ["data"];
					}

					if (parsedData.ContainsKey ("reason")) {
						string reason = (string)parsedData ["reason"];
						if (reason != null) {
							Debug.LogWarning ("reason: " + reason);
						}
					}
				}
			} else {
				Debug.LogWarning (www.text);
			}
		}

		if (!string.IsNullOrEmpty (www.error)) {
			Debug.LogWarning ("WWW Error: " + www.error);
		}

		//데이터 변경 함수 중에 다른 데이터 변경 함수를 호출할 수 있어 지역 배열이 필요함
		if (callBacks != null) {
			// Set just before the loop so handlers such as OnRequestServerNumber can read the raw
			// reply text, and cleared after every callback has run.
			currentReceivedWWW = www;
			foreach (Action<bool, bool, object> cb in callBacks) {
				if (cb == null) {
					continue;
				}

				cb (recvWebReponse, isSuccess, recvData);
			}
			currentReceivedWWW = null;
		}
	}

	/// <summary>
	/// Builds its form by hand, with action "test" and a JSON array of three strings, then waits on
	/// it directly instead of going through GameServerProto or POST_DATA.
	/// </summary>
	public void Test (Action<bool, bool, object> callBack)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("action", "test");
		List<object> testData = new List<object> {
			"111",
			"112",
			"113"
		};
		string jsonData = MiniJSON.jsonEncode (testData);
		form.AddField ("data", jsonData);

		WWW www = new WWW (MonoSingleton<GameData>.Instance.gameServerSetting.serverUrl, form);
		List<Action<bool, bool, object>> callbacks = new List<Action<bool, bool, object>> ();
		callbacks.Add (callBack);
		StartCoroutine (WaitForRequest (www, callbacks.ToArray ()));
	}

	#endregion

}
