/*
 * Links SNS app requests with GameServer request records. Init subscribes OnSendAppRequest, so
 * each batch the SNS layer reports as sent is passed on to the server. RemoveRequests and
 * CompleteRequests update the server first, then delete the matching SNS requests. Each call to
 * Init adds the handler again, so calling it twice would forward every batch twice.
 */
using System.Collections.Generic;

public class RequestChecker {
	public RequestChecker() {}

	public static void Init() {
		MonoSingleton<SNS>.Instance.onSendAppRequest += OnSendAppRequest;
	}

	/// <summary>
	/// Fetches the request list only when the server is enabled and SNS can send requests; when the
	/// server is disabled it syncs instead.
	/// </summary>
	public static void CheckRequestByNotification() {
		if(MonoSingleton<GameServer>.Instance.isEnable) {
			if(MonoSingleton<SNS>.Instance.IsEnableToSendAppRequest()) {
				MonoSingleton<GameServer>.Instance.RequestList(null);
			}
		}
		else {
			MonoSingleton<GameServer>.Instance.Sync();
		}
	}

	/// <summary>
	/// Only heart and level-unlock requests are forwarded; empty batches and other types are
	/// dropped. Each record carries an empty string and the local send time.
	/// </summary>
	static private void OnSendAppRequest(SNS.RequestType requestType, List<SNS.AppRequestInfo> requests) {
		if(requests == null || requests.Count == 0) return;
		
		GameServerRequest.RequestType type;
		switch(requestType) {
			case SNS.RequestType.SendHeart: type = GameServerRequest.RequestType.SendHeart; break;
			case SNS.RequestType.UnblockLevelLimitTime: type = GameServerRequest.RequestType.UnblockLevelLimitTime; break;
			default: return;
		}

		List<GameServerRequest.Request> serverRequests = new List<GameServerRequest.Request>();
		foreach(SNS.AppRequestInfo info in requests) {
			GameServerRequest.Request request = new GameServerRequest.Request(
				info.friendId,
				string.Empty,
				type,
				info.requestId,
				info.count,
				System.DateTime.Now
			);
			serverRequests.Add(request);
		}

		MonoSingleton<GameServer>.Instance.SendRequest(type, serverRequests);
	}

	static public void RemoveRequests(List<GameServerRequest.Request> requests) {
		if(requests == null || requests.Count == 0) return;

		MonoSingleton<GameServer>.Instance.RemoveRequests(requests);
		RemoveSNSRequest(requests);
	}

	static public void CompleteRequests(List<GameServerRequest.Request> requests) {
		if(requests == null || requests.Count == 0) return;

		MonoSingleton<GameServer>.Instance.CompleteRequests(requests);
		RemoveSNSRequest(requests);
	}

	/// <summary>
	/// The SNS requests are rebuilt with the player's own id and a count of 0; only requestId comes
	/// from the server record.
	/// </summary>
	static private void RemoveSNSRequest(List<GameServerRequest.Request> requests) {
		List<SNS.AppRequestInfo> snsRequests = new List<SNS.AppRequestInfo>();
		foreach(GameServerRequest.Request request in requests) {
			SNS.AppRequestInfo snsRequest = new SNS.AppRequestInfo(
				MonoSingleton<MyPlayerInfo>.Instance.id,
				request.requestId,
				0
			);
			snsRequests.Add(snsRequest);
		}
		
		MonoSingleton<SNS>.Instance.RemoveRequests(snsRequests);
	}
}
