/*
 * Caches the server's friend list on disk with two check numbers and the time of the last list
 * request. Init clears receivedInfo and loads the file, and NeedToUpdate weighs the check numbers
 * and elapsed time to decide whether the list must be fetched again. Setters only mark the data
 * dirty; nothing is written until Save or Clear runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameServerFriend
{
	private bool infoChanged = false;
    /// <summary>
    /// Set by SetReceived and reset by Init and Clear; not stored in the file.
    /// </summary>
    public bool receivedInfo { get; private set; }
	
	readonly int INFO_VERSION = 2;
	
	SaveData.GS.ServerFriendData serverFriendInfo = new SaveData.GS.ServerFriendData();
	
	public GameServerFriend()
	{ 
	}

	public int friendCount { get { return serverFriendInfo.friends.Count; } }

	/// <summary>
	/// A missing file is written out from defaults; any version other than INFO_VERSION clears the
	/// data and rewrites it.
	/// </summary>
	private void Load()
	{
        string path = SaveData.SaveDataFileList.FilePath(SaveData.SaveDataFileList.FileType.GameServerFriend);
        
        UtilFunctions.CreateDirectoryIfNotBeing(path);
        
        if (!System.IO.File.Exists(path))
        {
            Debug.Log("GameServerFriend> no file.");
            
            infoChanged = true;
            Save();
            
            return;
        }
        
        int version = 0;
        serverFriendInfo = SaveData.Serializer.Deserialize<SaveData.GS.ServerFriendData>(path, out version);
        
        if(version != INFO_VERSION)
        {
            serverFriendInfo.Clear();
            
            infoChanged = true;
            
            Save();
            
            Debug.LogWarning(string.Format("GameServerFriend> invalid version: {0}.. {1}", version, INFO_VERSION));
            
            return;
        }

		Debug.Log(string.Format("GameServerFriend> load.. count {0}", serverFriendInfo.friends.Count));
	}
	
	public void Save()
	{
		if (!infoChanged)
			return;
		
		infoChanged = false;
		
		Debug.Log(string.Format("GameServerFriend> save.. count {0}", serverFriendInfo.friends.Count));
		
		SaveData.Serializer.Serialze(serverFriendInfo, SaveData.SaveDataFileList.FilePath(SaveData.SaveDataFileList.FileType.GameServerFriend), INFO_VERSION);
	}

	public void Init()
	{
		receivedInfo = false;

		Load();
	}

    /// <summary>
    /// Unlike the setters, this writes at once.
    /// </summary>
    public void Clear()
    {
        receivedInfo = false;

		infoChanged = true;
		serverFriendInfo.Clear();
		Save();
	}

	public void SetReceived()
	{
		receivedInfo = true;
	}

	/// <summary>
	/// Marks dirty only when the value changes; the write waits for Save.
	/// </summary>
	public void SetCheckNum(int num)
	{
		if (serverFriendInfo.checkNum != num)
		{
			infoChanged = true;
		}
		
		serverFriendInfo.checkNum = num;
	}
	
	public void SetServerCheckNum(int num)
	{
        if (serverFriendInfo.serverCheckNum != num)
		{
			infoChanged = true;
		}
		
		serverFriendInfo.serverCheckNum = num;
	}

	public void RefreshRequestTime()
	{
		serverFriendInfo.lastRequestTime = DateTime.Now;
		infoChanged = true;
	}
	
    /// <summary>
    /// Either check number at zero forces an update. Otherwise checkNum must be below
    /// serverCheckNum and the configured days must have passed since lastRequestTime: with 1 day
    /// the limit is 86400 s, so a request 30 hours ago (108000 s) qualifies. If checkNum is not
    /// below serverCheckNum, elapsed time never triggers an update.
    /// </summary>
    public bool NeedToUpdate()
    {
        bool needUpdate = false;
        if (serverFriendInfo.checkNum == 0 || serverFriendInfo.serverCheckNum == 0)
        {
            needUpdate = true;
        }
        else
        {
            if (serverFriendInfo.checkNum < serverFriendInfo.serverCheckNum)
            {
				TimeSpan timeSpan = TimeSpan.FromTicks(DateTime.Now.Ticks - serverFriendInfo.lastRequestTime.Ticks);

				if (timeSpan.TotalSeconds >= MonoSingleton<GameData>.Instance.gameServerSetting.freindListRefreshTime_Day * 24f * 60f * 60f)
				{
					needUpdate = true;
				}
            }
        }
        
        return needUpdate;
    }
	
	/// <summary>
	/// Updates an existing entry or adds a new one; the dirty flag is set for a new id or a changed
	/// level or score, while the name is overwritten either way.
	/// </summary>
	public void Add(string id, string name, int clearedLevel, int totalScore)
	{
		SaveData.GS.FriendInfo info = null;
		
		if (serverFriendInfo.friends.ContainsKey(id))
		{
			info = serverFriendInfo.friends[id];
			if (info.clearedLevel != clearedLevel || info.totalScore != totalScore)
            {
                infoChanged = true;
            }
		}
		else
		{
			info = new SaveData.GS.FriendInfo();
			info.id = id;
			serverFriendInfo.friends.Add(id, info);

			infoChanged = true;
		}
		
		info.name = name;
        info.clearedLevel = clearedLevel;
        info.totalScore = totalScore;
	}

	/// <summary>
	/// Unknown ids give "-" rather than null.
	/// </summary>
	public string GetName(string id)
	{
		if ( serverFriendInfo.friends.ContainsKey(id) )
		{
			return serverFriendInfo.friends[id].name;
		}
		
		return "-";
	}

	public bool HasFriend(string id)
	{
		return serverFriendInfo.friends.ContainsKey(id);
	}

	/// <summary>
	/// Returns a new list of friends whose cleared level equals the argument exactly, empty when
	/// none match.
	/// </summary>
	public List<SaveData.GS.FriendInfo> GetFriendOnClearedLevel(int clearedLevel)
	{
		List<SaveData.GS.FriendInfo> friends = new List<SaveData.GS.FriendInfo>();

		foreach (KeyValuePair<string, SaveData.GS.FriendInfo> pair in serverFriendInfo.friends)
		{
			if (pair.Value.clearedLevel == clearedLevel)
			{
				friends.Add(pair.Value);
			}
		}

		return friends;
	}
	
	public void Log ()
	{
        System.Text.StringBuilder builder = new System.Text.StringBuilder("game server friends: ");

		foreach (KeyValuePair<string, SaveData.GS.FriendInfo> pair in serverFriendInfo.friends)
		{
            builder.AppendFormat("{0}, ", pair.Value.name);
		}
        
        Debug.Log(builder.ToString());
	}

    public void LogCheckNum()
    {
        Debug.Log(string.Format("GameServerFriend> friend info. check num: {0}, server check num: {1}", serverFriendInfo.checkNum, serverFriendInfo.serverCheckNum));
    }
}
