/*
 * Tracks server sync state to be saved locally. ServerDataInfo holds local and server save
 * numbers, a user key, level codes to refresh, and a record of failed server requests. Failed
 * requests are nested as request type, then request id, then a list of ids. AddRequest creates the
 * missing levels as it goes; RemoveRequest returns without change when a level is absent.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SaveData.GS
{
	public class RequestInfo
	{
		public string requestId = string.Empty;
		/// <summary>
		/// Ids stored under one request id; a List, so the same id may appear more than once.
		/// </summary>
		public List<string> requests = new List<string>();
	}
	
	
	public class Requests
	{
		public Dictionary<string, RequestInfo> requests = new Dictionary<string, RequestInfo>();
	}
	
	//서버에 있는 체크해야할 데이터정보에 대해 가지고 있어야 할 정보들
	public class ServerDataInfo : SaveDataInterface
	{
		public int localSaveNumber = 0;
		public int serverSaveNumber = 0;
		public string userKeyString = string.Empty;
		public List<int>	levelCodesToRefrsh = new List<int>();
		
		//해당 Request Type에서 실패하여 표시해야할 정보들
		public Dictionary<GameServerRequest.RequestType, Requests>	failedRequest = new Dictionary<GameServerRequest.RequestType, Requests>();

		public ServerDataInfo()
		{
		}

		public void Clear()
		{
			localSaveNumber = 0;
			serverSaveNumber = 0;
			userKeyString = string.Empty;
			levelCodesToRefrsh.Clear();
			failedRequest.Clear();
		}
		
		public void AddRequest(GameServerRequest.RequestType reqType, string requestId, string id)
		{
			if(!failedRequest.ContainsKey(reqType))
			{
				failedRequest.Add(reqType, new Requests());
			}
			
			var request = failedRequest[reqType];
			
			if(!request.requests.ContainsKey(requestId))
			{
				var reqInfo = new RequestInfo();
				reqInfo.requestId = requestId;
				request.requests.Add(requestId, reqInfo);
			}
			
			var reqInfos = request.requests[requestId];

			// Appends without a duplicate check, so adding the same id twice stores it twice.
			reqInfos.requests.Add(id);
		}
		
		public void RemoveRequest(GameServerRequest.RequestType reqType, string requestId, string id)
		{
			if(!failedRequest.ContainsKey(reqType))
			{
				return;
			}
			
			var request = failedRequest[reqType];
			
			if(!request.requests.ContainsKey(requestId))
			{
				return;
			}
			
			var reqInfo = request.requests[requestId];
			// Removes only the first matching id, and leaves the emptied RequestInfo and Requests
			// entries in place.
			reqInfo.requests.Remove(id);
		}
	}
}
