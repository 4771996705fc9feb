using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

/// <summary>
/// The friends of the signed-in user, installed and not installed, with the request cool-downs,
/// saved as one versioned file.
/// </summary>
public class SNSFriendData
{
	private bool infoChanged = false;
	private SaveData.SNS.SaveFriendData friendInfos = new SaveData.SNS.SaveFriendData();

	private readonly int INFO_VERSION = 1;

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


	/// <summary>
	/// Loads the friends; a missing file or a version other than INFO_VERSION starts empty.
	/// </summary>
	public void Load()
	{
		Debug.Log("load sns friend data");

		var filePath = SaveData.SaveDataFileList.FilePath(SaveData.SaveDataFileList.FileType.SNSFriendData);

		if(!File.Exists(filePath)){
			Debug.Log("SNSFriendData> no file.");
			infoChanged = true;
			Save();
			return;
		}

		var version = 0;
		friendInfos = SaveData.Serializer.Deserialize<SaveData.SNS.SaveFriendData>(filePath, out version);
		if(version != INFO_VERSION){
			friendInfos.Clear();
			infoChanged = true;
			Save();
			Debug.LogWarning(string.Format("SNSFriendData> invalid version: {0}.. {1}", version, INFO_VERSION));
		}

		Debug.Log(string.Format("sns friend> installed: {0}, not installed: {1}", installedCount, notInstalledCount));
	}

	/// <summary>
	/// Writes only when something changed since the last save.
	/// </summary>
	public void Save()
	{
		if(!infoChanged) return;
		infoChanged = false;
		Debug.Log(string.Format("SNSFriendData> save.. count {0}, {1}", installedCount, notInstalledCount));

		SaveData.Serializer.Serialze(friendInfos, SaveData.SaveDataFileList.FilePath(SaveData.SaveDataFileList.FileType.SNSFriendData), INFO_VERSION);
	}

	public void Clear()
	{
		infoChanged = true;
		friendInfos.Clear();
		Save();
	}

	/// <summary>
	/// Replaces both friend lists; the request times are kept.
	/// </summary>
	public void SetFriends(List<SaveData.SNS.FriendInfo> installed, List<SaveData.SNS.NotInstalledFriendInfo> notInstalled)
	{
		installedFriends.Clear();
		foreach(var v in installed)
			installedFriends[v.id] = v;

		notInstalledFriends.Clear();
		foreach(var v in notInstalled)
			notInstalledFriends[v.id] = v;

		infoChanged = true;
	}

	public void SetRequestTime(string id, SaveData.SNS.RequestTimeInfo.RequestType type, DateTime time)
	{
		if(!friendInfos.requestTimeInfos.ContainsKey(id))
			friendInfos.requestTimeInfos.Add(id, new SaveData.SNS.RequestTimeInfo());

		friendInfos.requestTimeInfos[id].SetTime(type, time);
		infoChanged = true;
	}

	public bool IsInstalledFriend(string id)
	{
		return installedFriends.ContainsKey(id);
	}

	/// <summary>
	/// True when nothing of this type was sent to the friend within giveHeartRefreshTime_Hour.
	/// </summary>
	public bool CanSendReqeust(string id, SaveData.SNS.RequestTimeInfo.RequestType type)
	{
		if(!friendInfos.requestTimeInfos.ContainsKey(id))
			return true;

		return friendInfos.requestTimeInfos[id].CanSendHeart(type);
	}

	/// <summary>
	/// At most maxCount friends without the game that can be invited now.
	/// </summary>
	public List<SaveData.SNS.NotInstalledFriendInfo> GetNotInstalledFriendInfo(int maxCount)
	{
		var list = new List<SaveData.SNS.NotInstalledFriendInfo>();
		foreach(var v in notInstalledFriends.Values)
		{
			if(list.Count >= maxCount)
				break;

			if(CanSendReqeust(v.id, SaveData.SNS.RequestTimeInfo.RequestType.InstallApp))
				list.Add(v);
		}

		return list;
	}
}
