using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The friends of the signed-in user, installed and not installed, with the request cool-downs.
/// </summary>
public class SNSFriendData
{
	private SaveData.SNS.SaveFriendData friendInfos = new SaveData.SNS.SaveFriendData();

	public Dictionary<string, SaveData.SNS.FriendInfo> installedFriends
	{
		get{
			return friendInfos.installedFriends;
		}
	}

	public Dictionary<string, SaveData.SNS.NotInstalledFriendInfo> notInstalledFriends
	{
		get{
			return friendInfos.notInstalledFriends;
		}
	}

	public int installedCount
	{
		get{
			return installedFriends.Count;
		}
	}

	public int notInstalledCount
	{
		get{
			return notInstalledFriends.Count;
		}
	}

	public bool IsInstalledFriend(string id)
	{
		return installedFriends.ContainsKey(id);
	}

	public bool CanSendReqeust(string id, SaveData.SNS.RequestTimeInfo.RequestType type)
	{
		return false;
	}

	public List<SaveData.SNS.NotInstalledFriendInfo> GetNotInstalledFriendInfo(int maxCount)
	{
		return new List<SaveData.SNS.NotInstalledFriendInfo>();
	}
}
