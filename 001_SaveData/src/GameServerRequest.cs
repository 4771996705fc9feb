/*
 * Keeps the in-memory list of pending player and reward requests, together with the time the list
 * was last fetched. Init must run first, since the list stays null until then. The expiry and
 * refresh checks convert game settings from days and hours into seconds for
 * UtilFunctions.IsExpredFormNow.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameServerRequest
{
	public enum RequestType
	{
		SendHeart,
		UnblockLevelLimitTime,
		DailyReward_Gold,
		DailyReward_Diamond,
		DailyReward_Heart,
	}

	public class Request
	{
		public string senderId;

		public string senderName;

		public RequestType requestType;

		public string requestId;

		public int count;

		public System.DateTime insertTime;


		public Request()
		{
		}

		public Request(string _senderId, string _senderName, RequestType _requestType, string _requestId, int _count, System.DateTime _insertTime)
		{
			senderId = _senderId;
			senderName = _senderName;
			requestType = _requestType;
			requestId = _requestId;
			count = _count;
			insertTime = _insertTime;
		}


		public bool IsExpired()
		{
			// Days become seconds here, so 7 days gives 604800.
			return UtilFunctions.IsExpredFormNow(insertTime, MonoSingleton< GameData >.Instance.gameServerSetting.requestExpireTime_Day * 24 * 60 * 60);
		}
	}


	public List< Request > requests { get; private set; }

	System.DateTime lastRefreshTime;

	
	public void Init()
	{
		requests = new List< Request >();

		lastRefreshTime = new System.DateTime(0);
	}

	public void Add(Request req)
	{
		requests.Add( req );
	}

	public Request FindByRequestId(string id)
	{
		Request foundRequest = null;
		
		foreach (var item in requests)
		{
			if (item.requestId == id)
			{
				foundRequest = item;
				break;
			}
		}

		return foundRequest;
	}


	/// <summary>
	/// Returns right after removing, so the enumeration never continues over the changed list; only
	/// the first matching request is removed.
	/// </summary>
	public bool Remove(string requestId)
	{
		foreach (var item in requests)
		{
			if (item.requestId == requestId)
			{
				requests.Remove(item);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Collects matches first and removes them afterwards, because removing inside the foreach
	/// would throw InvalidOperationException.
	/// </summary>
	public List< Request> RemoveExpireRequests()
	{
		var expiredList = new List<Request>();
		foreach (var item in requests)
		{
			if (item.IsExpired())
			{
				expiredList.Add(item);
			}
		}

		foreach (var item in expiredList)
		{
			requests.Remove(item);
		}

		return expiredList;
	}

	public void Clear()
	{
		requests.Clear();
	}


	public bool NeedToRefresh()
	{
		return UtilFunctions.IsExpredFormNow(lastRefreshTime, MonoSingleton< GameData >.Instance.gameServerSetting.requestRefreshTime_Hour * 60 * 60);
	}

	public void RefreshRecvTime(bool force = false)
	{
		if (true == force)
		{
			// Forcing sets the time back to the same value Init uses.
			lastRefreshTime = new System.DateTime(0);
		}
		else
		{
			lastRefreshTime = System.DateTime.Now;
		}
	}
}
