/*
 * Keeps the persisted sync state: local and server save numbers, the user key, level codes
 * awaiting upload and failed requests. Setters mark the data dirty, and Save writes the file only
 * when it is dirty, after merging every id's registered level codes into the refresh list. Two
 * save-number comparisons decide whether local data is replaced by the server's or uploaded to it.
 * Registered codes live in a static map shared by all instances and are not persisted on their
 * own.
 */
using System;
using System.Collections.Generic;

public class GameServerDataChecker
{
	static Dictionary<string, List<int>> registerLevelCodes = new Dictionary<string, List<int>>();

	const int NO_LOCAL_DATA = 0;

	bool infoChanged;
	readonly int INFO_VERSION = 2;
	SaveData.GS.ServerDataInfo serverData = new SaveData.GS.ServerDataInfo();

	public int localSaveNumber { get { return serverData.localSaveNumber; } }
	public int serverSaveNumber { get { return serverData.serverSaveNumber; } }
	public string userKey { get { return serverData.userKeyString; } }

	public List<int> levelCodesToRefrsh { get { return serverData.levelCodesToRefrsh; } }
	public Dictionary<GameServerRequest.RequestType, SaveData.GS.Requests> failedRequest { get { return serverData.failedRequest; } }


	/// <summary>
	/// Reads the file only when the game server is enabled; otherwise it just logs the in-memory
	/// data. A missing file is created from defaults, and any version other than INFO_VERSION
	/// clears and rewrites the data instead of converting it.
	/// </summary>
	public void Load()
	{
		if (MonoSingleton<GameData>.Instance.gameServerSetting.enableGameServer)
		{
			registerLevelCodes.Clear();

			string path = SaveData.SaveDataFileList.FilePath(SaveData.SaveDataFileList.FileType.GameServerDataChecker);
			
			UtilFunctions.CreateDirectoryIfNotBeing(path);
			
			if (!System.IO.File.Exists(path))
			{
				UnityEngine.Debug.Log("GameServerDataChecker> no file.");
				
				infoChanged = true;
				Save();
				
				return;
			}
			
			int version = NO_LOCAL_DATA;
			serverData = SaveData.Serializer.Deserialize<SaveData.GS.ServerDataInfo>(path, out version);
			
			if (version != INFO_VERSION)
			{
				serverData.Clear();
				
				infoChanged = true;
				
				Save();
				
				UnityEngine.Debug.LogWarning(string.Format("GameServerDataChecker> invalid version: {0}.. {1}", version, INFO_VERSION));
				
				return;
			}
		}

		UnityEngine.Debug.Log(string.Format("GameServerDataChecker> load..\nlocal: {0}, server: {1}, level: {2}, request: {3}",
                         serverData.localSaveNumber, serverData.serverSaveNumber, serverData.levelCodesToRefrsh.Count, serverData.failedRequest.Count));
	}
	
	
	public void Save()
	{
		// The merge runs even when nothing is dirty, so merged codes are written by the next Save
		// that finds a change.
		UnionLevelCodes();
		
		if (!infoChanged)
        	return;
		
		infoChanged = false;
		
		UnityEngine.Debug.Log(string.Format("GameServerDataChecker> save.. levle: {0}, request: {1}", serverData.levelCodesToRefrsh.Count, serverData.failedRequest.Count));
		
		SaveData.Serializer.Serialze(serverData, SaveData.SaveDataFileList.FilePath(SaveData.SaveDataFileList.FileType.GameServerDataChecker), INFO_VERSION);
	}
	
	public void RemoveAllData()
	{
		serverData.Clear();

		registerLevelCodes.Clear();
		
		infoChanged = true;
		Save();
	}
	
	public void SetUserKey(string userKey)
	{
		serverData.userKeyString = userKey;
	}

	/// <summary>
	/// Marks the data dirty but does not write; the zero reaches disk at the next Save.
	/// </summary>
	public void ResetLocalSaveNumber()
	{
		UnityEngine.Debug.Log("GameServerDataChecker> reset local save number.");

		serverData.localSaveNumber = NO_LOCAL_DATA;
		infoChanged = true;
	}

	public void SetLocalSaveNumber(int saveNumber)
	{
		if (localSaveNumber != saveNumber)
		{
			infoChanged = true;
			UnityEngine.Debug.Log(string.Format("GameServerDataChecker> set local save number: {0}", saveNumber));
		}
		
		serverData.localSaveNumber = saveNumber;
	}

	public void SetServerSaveNumber(int saveNumber)
	{
		if (serverSaveNumber != saveNumber)
		{
			infoChanged = true;

			UnityEngine.Debug.Log(string.Format("GameServerDataChecker> set server save number: {0}", saveNumber));
		}
		
		serverData.serverSaveNumber = saveNumber;
	}

	/// <summary>
	/// Puts local one ahead of the server, e.g. server 7 gives local 8, so NeedToSaveDataToServer
	/// returns true.
	/// </summary>
	public void SetLocalDataChanged()
	{
		SetLocalSaveNumber(serverSaveNumber + 1);
	}

	/// <summary>
	/// A local lead of over 1000 is read as a server counter reset; local 1500 and server 3 give
	/// true.
	/// </summary>
	bool DidResetServerSaveNumber()
	{
		return (localSaveNumber - serverSaveNumber) > 1000;
	}

	public void Log()
	{
		UnityEngine.Debug.Log(string.Format("NeedToOverwrite> localNum: {0}, serverNum: {1}, didReset: {2}", localSaveNumber, serverSaveNumber, DidResetServerSaveNumber()));
	}

	/// <summary>
	/// Both zero keeps local data; otherwise local is replaced when the server is ahead or after a
	/// reset: local 5 and server 9 give true, local 1500 and server 3 true, local 8 and server 7
	/// false.
	/// </summary>
	public bool NeedToOverwriteLocalData()
	{
		//local과 server 모두 처음이면 덮어쓰지 말아야 한다.
		if (localSaveNumber == NO_LOCAL_DATA && serverSaveNumber == NO_LOCAL_DATA)
			return false;
		
		if (localSaveNumber >= serverSaveNumber && !DidResetServerSaveNumber()) //로컬 숫자가 크거나 같으면 덮어쓰면 안된다.
			return false;
		
		return true;
	}

	/// <summary>
	/// Both zero uploads, a server at or ahead never uploads, and a local lead of 1 to 1000
	/// uploads; local 1500 and server 3 return false.
	/// </summary>
	public bool NeedToSaveDataToServer()
	{
		if (localSaveNumber == NO_LOCAL_DATA && serverSaveNumber == NO_LOCAL_DATA)
			return true;
		
		if (localSaveNumber <= serverSaveNumber)
			return false;

		return !DidResetServerSaveNumber();
	}
	
	public void AddLevelCodeToRefresh(int code)
	{
		if (serverData.levelCodesToRefrsh.FindIndex((int c)=>{return c == code;}) < 0)
		{
			serverData.levelCodesToRefrsh.Add(code);
			infoChanged = true;
		}
	}

	/// <summary>
	/// Stores the caller's list itself, not a copy, so the caller's later changes show up here.
	/// </summary>
	public void SetLevelCodeToRefresh(List<int> codes)
	{
		serverData.levelCodesToRefrsh = codes;
		infoChanged = true;
	}

	/// <summary>
	/// Replaces any earlier codes for the id, and null or empty input only unregisters it; a copy
	/// is kept and merged into the refresh list at the next Save.
	/// </summary>
	public void RegisterLevelCodes(string id, List<int> levelCodes)
	{
		if (registerLevelCodes.ContainsKey(id))
		{
			registerLevelCodes.Remove(id);
		}

		if (levelCodes == null || levelCodes.Count == 0)
			return;
		
		registerLevelCodes.Add(id, new List<int>(levelCodes));
		infoChanged = true;
	}

	/// <summary>
	/// With removeLevelCodes each of the id's codes is also removed once from the refresh list;
	/// otherwise codes already merged stay queued.
	/// </summary>
	public void RemoveLevelCodes(string id, bool removeLevelCodes)
	{
		if (!registerLevelCodes.ContainsKey(id))
			return;
		
		if (removeLevelCodes)
		{
			List<int> levelCodes = registerLevelCodes[id];
			foreach(int code in levelCodes)
			{
				serverData.levelCodesToRefrsh.Remove(code);
			}
		}
		
		registerLevelCodes.Remove(id);
		
		infoChanged = true;
	}

	public void RemoveLevelCodesToRefresh(List<int> codes)
	{
		foreach(int code in codes)
		{
			serverData.levelCodesToRefrsh.Remove(code);
		}
	}

	void UnionLevelCodes()
	{
		foreach(KeyValuePair<string, List<int>> pair in registerLevelCodes)
		{
			foreach(int code in pair.Value)
			{
				if (serverData.levelCodesToRefrsh.FindIndex((int i)=>{return (i == code);}) < 0)
				{
					serverData.levelCodesToRefrsh.Add(code);					
				}
			}
		}
	}

	/// <summary>
	/// Both pass through to the stored data and mark it dirty without writing.
	/// </summary>
	public void AddRequest(GameServerRequest.RequestType reqType, string requestId, string id)
	{
		serverData.AddRequest(reqType, requestId, id);
		infoChanged = true;
	}
	
	public void RemoveRequest(GameServerRequest.RequestType reqType, string requestId, string id)
	{
		serverData.RemoveRequest(reqType, requestId, id);
		infoChanged = true;
	}
}
