/*
 * Locally saved social-network data: friends who have the app, friends who don't, per-key request
 * times, and the picture index used by SNSUserPictureData. RequestTimeInfo records when each kind
 * of request was last sent. CanSendHeart allows a new send once the configured number of hours has
 * passed since that time.
 */
using System;
using System.Collections.Generic;

namespace SaveData.SNS
{
	public class NotInstalledFriendInfo
	{
		public string id = string.Empty;
		public string name = string.Empty;

		public NotInstalledFriendInfo()
		{
		}
	}
	
	public class RequestTimeInfo
	{
		public enum RequestType
		{
			HeartSend = 0,
			/// <summary>
			/// A value well above the others, as the inline note asks, leaving room for new request
			/// types in between.
			/// </summary>
			InstallApp = 1000	//되도록 다른 Request Type에 비해 큰수로 적어주자
		}
		
		public Dictionary<RequestType, DateTime>	requestTimes = new Dictionary<RequestType, DateTime>();

		public RequestTimeInfo()
		{
		}
		
		/// <summary>
		/// Works for any RequestType passed in, not just HeartSend. A type never sent returns true.
		/// Otherwise the elapsed seconds must reach giveHeartRefreshTime_Hour × 3600; a setting of
		/// 24 needs 86400 s.
		/// </summary>
		public bool CanSendHeart(RequestType requestType)
		{
			if(!requestTimes.ContainsKey(requestType))
			{
				return true;
			}
			else
			{
				var timeSpan = TimeSpan.FromTicks(DateTime.Now.Ticks - requestTimes[requestType].Ticks);
				
				return timeSpan.TotalSeconds >= GameData.Instance.gameServerSetting.giveHeartRefreshTime_Hour * 60 * 60;
			}
		}
		
		/// <summary>
		/// Returns tick 0 for a type never recorded, the same value used elsewhere for never.
		/// </summary>
		public DateTime FindRequestTime(RequestType requestType)
		{
			if(requestTimes.ContainsKey(requestType))
				return requestTimes[requestType];
			else
				return new DateTime(0);
		}
		
		/// <summary>
		/// Inserts or overwrites, so each request type keeps only its latest time.
		/// </summary>
		public void SetTime(RequestType requestType, DateTime time)
		{
			if(requestTimes.ContainsKey(requestType))
				requestTimes[requestType] = time;
			else
				requestTimes.Add(requestType, time);
		}
	}
	
	
	public class SaveFriendData : SaveDataInterface
	{
		public Dictionary<string, FriendInfo> 	installedFriends = new Dictionary<string, FriendInfo>();
		public Dictionary<string, NotInstalledFriendInfo> 	notInstalledFriends = new Dictionary<string, NotInstalledFriendInfo>();
		
		public Dictionary<string, RequestTimeInfo> requestTimeInfos = new Dictionary<string, RequestTimeInfo>();
		
		public SaveFriendData()
		{
		}

		public void Clear()
		{
			installedFriends.Clear();
			notInstalledFriends.Clear();
			requestTimeInfos.Clear();
		}
	}


	public class UserPictureInfo
	{
		public string id = string.Empty;
		public int width;
		public int height;
		public string filePath = string.Empty;
		/// <summary>
		/// Tick 0 until RegisterImage sets it. An entry left at 0 is the oldest in trimming and
		/// counts as expired in FindImage.
		/// </summary>
		public DateTime recvTime = new DateTime(0);
	}

	
	public class SavePictureData : SaveDataInterface
	{
		public Dictionary<string, UserPictureInfo> infos = new Dictionary<string, UserPictureInfo>();

		public SavePictureData()
		{
		}

		public void Clear()
		{
			infos.Clear();
		}
	}
}
