/*
 * Keeps the player's saved progress: running totals, bests, and a per-level record keyed by an
 * integer code built from level, sub-level and mode. Load must run first. It converts an
 * old-format file if one exists, then reads or creates the binary save stamped with a format
 * version. Updating methods change the in-memory data and set infoChanged, and Save writes only
 * when that flag is set or the call is forced. Mode queries build on each other: cleared modes,
 * then playable modes, then the highest playable one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UserData;
using SaveData;

public class GamePlayInfo {
	/// <summary>
	/// Every property and method goes through this object, so none may be used before Load assigns
	/// it.
	/// </summary>
	GamePlayedData gamePlayData;
	
	/// <summary>
	/// Set by each updating method and cleared after a write. An unforced Save returns early while
	/// it is false.
	/// </summary>
	bool infoChanged;

	/// <summary>
	/// Written with every save and compared on load. A stored file with any other version is
	/// rewritten at this version right after being read.
	/// </summary>
	readonly int INFO_VERSION = 2;

	public GamePlayInfo ()
	{
	}

	/// <summary>
	/// These properties pass straight through without setting infoChanged. A change made only
	/// through them reaches disk on a forced save or together with one of the marking methods.
	/// </summary>
	public int clearedLevel { 
		get{ return gamePlayData.clearedLevel; } 
		set {
			Debug.Log("clearedLevel: " + value);
			gamePlayData.clearedLevel = value;
		}
	}
	
	public int clearedSubLevel {
		get{ return gamePlayData.clearedSubLevel; } 
		set { gamePlayData.clearedSubLevel = value; }
	}
	
	public int bestScore {
		get{ return gamePlayData.bestScore; } 
		set { gamePlayData.bestScore = value; }
	}
	
	public int totalScore {
		get{ return gamePlayData.totalScore; } 
		set { gamePlayData.totalScore = value; }
	}
	
	public int totalMonsterKilled {
		get{ return gamePlayData.totalMonsterKilled; } 
		set { gamePlayData.totalMonsterKilled = value; }
	}
	
	public int totalPlayerKilled {
		get{ return gamePlayData.totalPlayerKilled; } 
		set { gamePlayData.totalPlayerKilled = value; }
	}
	
	public int totalPuzzleMatched {
		get{ return gamePlayData.totalPuzzleMatched; } 
		set { gamePlayData.totalPuzzleMatched = value; }
	}
	
	public int bestCombo {
		get{ return gamePlayData.bestCombo; } 
		set { gamePlayData.bestCombo = value; }
	}
	
	public int totalPlayTime {
		get{ return gamePlayData.totalPlayTime; } 
		set { gamePlayData.totalPlayTime = value; }
	}
	
	public bool Load() {
		string filePath = SaveDataFileList.FilePath (SaveDataFileList.FileType.GamePlayData);
		// first load gameplay info file
		// convert to binary file
		// then delete gameplaydata file
		if(Loader.HasGamePlayInfoFile(Application.persistentDataPath)){
			Debug.LogWarning("GamePlayInfo> convert old data.");
			GamePlayedData gPlayData = Loader.LoadGamePlayInfo(Application.persistentDataPath);
			Serializer.Serialze(gPlayData, filePath, INFO_VERSION);
			
			// clear data
			gPlayData = null;
			
			// delete file
			Loader.DeleteGamePlayInfoFile(Application.persistentDataPath);
		}
		
		// With no save at all, a fresh record is created and written at once, so later loads find
		// a file.
		if(File.Exists(filePath) == false){
			Debug.Log("GamePlayInfo> no file.");
			gamePlayData = new GamePlayedData();
			Save(true);
			return true;
		}
		
		int version=0;
		gamePlayData = Serializer.Deserialize<GamePlayedData>(filePath, out version);
		
		// On a version mismatch, the data just read is kept and saved again under the current
		// version.
		if(version != INFO_VERSION){
			Save (true);
			Debug.LogWarning(string.Format("GamePlayInfo> invalid version: {0}.. {1}", version, INFO_VERSION));
		}

		Debug.Log("game play data load..");
		return true;
	}
	
	public void Save (bool force = false){
		if(!force) {
			if(!infoChanged) {
				return;
			}
		}

		Serializer.Serialze(gamePlayData, SaveDataFileList.FilePath(SaveDataFileList.FileType.GamePlayData), INFO_VERSION);
		infoChanged = false;

		Debug.Log("game play data save..");
	}
	
	public void SetClearLevelInfo(int levelNumber, int subLevelNumber){
		gamePlayData.clearedLevel = levelNumber;
		gamePlayData.clearedSubLevel = subLevelNumber;
		infoChanged = true;
	}
	
	/// <summary>
	/// Totals are added for every play, but the per-level record is updated only on success.
	/// </summary>
	public void SetLastPlayInfo (LevelPlayedData levelPlayInfo, bool isSuccess) {
		AddTotalData (levelPlayInfo);
		
		if (isSuccess) {
			AddLevelInfo (levelPlayInfo);
		}

		infoChanged = true;
	}
	
	public void ClearGameData() {
		gamePlayData.Reset();
		Save (true);
	}
	
	///////////////////////////////////////////////////////
	public int GetClearedLevelCount () {
		return gamePlayData.levelPlayedData.Count;
	}
	
	public int GetMaxClearLevelNumber(){
		int maxNumber = 0;
		foreach(KeyValuePair<int, LevelPlayedData> pair in gamePlayData.levelPlayedData){
			if(pair.Value.levelNumber > maxNumber){
				maxNumber = pair.Value.levelNumber;
			}
		}
		return maxNumber;
	}
	
	///////////////////////////////////////////////////////
	void AddTotalData(LevelPlayedData levelPlayInfo){
		if (gamePlayData.bestScore < levelPlayInfo.score) {
			gamePlayData.bestScore = levelPlayInfo.score;
		}
		gamePlayData.totalScore += levelPlayInfo.score;
		gamePlayData.totalMonsterKilled += levelPlayInfo.monsterKilled;
		gamePlayData.totalPlayerKilled += levelPlayInfo.playerKilled;
		gamePlayData.totalPuzzleMatched += levelPlayInfo.puzzleMatched;
		if (gamePlayData.bestCombo < levelPlayInfo.bestCombo) {
			gamePlayData.bestCombo = levelPlayInfo.bestCombo;
		}
		gamePlayData.totalPlayTime += levelPlayInfo.playTime;
		
		infoChanged = true;
	}

	/// <summary>
	/// Looks up the record with the same level, sub-level and mode. If there is none, a new one is
	/// made with those keys and the play time and stored under its code. The cleared mode only ever
	/// rises, and the play's data is copied over when it has a higher best score or a different
	/// unlock state.
	/// </summary>
	void AddLevelInfo (LevelPlayedData levelPlayInfo) {
		LevelPlayedData info = FindLevelPlayInfo(levelPlayInfo.levelNumber, levelPlayInfo.subLevelNumber, (GameModeData.ModeType)levelPlayInfo.gameModeType);
		if (info == null) {
			info = new LevelPlayedData (levelPlayInfo.levelNumber, levelPlayInfo.subLevelNumber, levelPlayInfo.gameModeType);
			info.SetPlayTime (levelPlayInfo.playTime);
			gamePlayData.levelPlayedData.Add (info.code(), info);
		}
		
		info.clearedGameModeType = Mathf.Max(info.clearedGameModeType, levelPlayInfo.clearedGameModeType);

		if (levelPlayInfo.bestScore > info.bestScore || levelPlayInfo.unlockState != info.unlockState) {
			info.CopyPlayInfo (levelPlayInfo, false);
		}
		
		infoChanged = true;
	}
	
	/// <summary>
	/// Updates the best score data if High-score is higher than before saved result data.
	/// </summary>
	/// <returns>true if High-score is lower than saved result data, otherwise false.</returns>
	/// <param name="levelPlayInfo">Level play info.</param>
	public bool UpdateData(LevelPlayedData levelPlayInfo) {
		// Only a strictly higher stored best score blocks the update. A stored 500 against a new
		// 500 still merges and returns false.
		LevelPlayedData data = FindLevelPlayInfo(levelPlayInfo.levelNumber, levelPlayInfo.subLevelNumber, (GameModeData.ModeType)levelPlayInfo.gameModeType);
		
		if (data != null && data.bestScore > levelPlayInfo.bestScore) {
			return true;
		}
		
		AddLevelInfo(levelPlayInfo);

		return false;
	}

	/// <summary>
	/// The do-while(false) acts as a block that can be left with break. With no records the list
	/// comes back empty.
	/// </summary>
	public List<int> GePlayedLevelCodes() {
		List<int> levelCodes = new List<int>();
		do{
		Dictionary<int, LevelPlayedData>.KeyCollection keys = gamePlayData.levelPlayedData.Keys;
		if(keys.Count <= 0){
			break;
		}

		int[] temps = new int[keys.Count];
		keys.CopyTo(temps, 0);
		levelCodes.AddRange(temps);
		}while(false);
		
		return levelCodes;
	}
	
	/// <summary>
	/// Finds the level play info.
	/// </summary>
	/// <returns>The level play info, if there isn't, than return null.</returns>
	/// <param name="levelNumber">Level number.</param>
	/// <param name="gameModeType">Game mode type.</param>
	public LevelPlayedData FindLevelPlayInfo(int levelNumber, GameModeData.ModeType gameModeType) {
		// A record at sub-level 0 wins outright. Otherwise sub-levels 1 to 100 are scanned until
		// the first gap, keeping the one with the latest lastBreakTime. With sub-levels 1, 2 and 3
		// at times 5, 9 and 7 it returns sub-level 2; if sub-level 2 is missing, the scan stops
		// and returns sub-level 1. Records with time 0 are never picked, so the result can be
		// null.
		int code = LevelPlayedData.GetLevelCode(levelNumber, 0, (int)gameModeType);
		if (gamePlayData.levelPlayedData.ContainsKey (code)) {
			return gamePlayData.levelPlayedData[code];
		}
		
		LevelPlayedData foundResult = null;
		long lastBreakTime = 0;
		for(int i=0;i<100;i++){
			code = LevelPlayedData.GetLevelCode(levelNumber, i+1, (int)gameModeType);
			if(gamePlayData.levelPlayedData.ContainsKey(code) == false){
				break;
			}
			long storedBreakTime = gamePlayData.levelPlayedData[code].lastBreakTime;
			if(storedBreakTime > lastBreakTime){
				foundResult = gamePlayData.levelPlayedData[code];
				lastBreakTime = storedBreakTime;
			}
		}
		
		return foundResult;
	}
	
	/// <summary>
	/// Exact match on level, sub-level and mode, or null when no record exists.
	/// </summary>
	public LevelPlayedData FindLevelPlayInfo(int levelNumber, int subLevelNumber, GameModeData.ModeType gameModeType) {
		int code = LevelPlayedData.GetLevelCode(levelNumber, subLevelNumber, (int)gameModeType);
		if (gamePlayData.levelPlayedData.ContainsKey (code)) {
			return gamePlayData.levelPlayedData[code];
		}
		
		return null;
	}
	
	/// <summary>
	/// Gets the cleared game modes ascending order.
	/// </summary>
	/// <returns>Members of enum type GameModeData.ModeType.</returns>
	/// <param name="levelNumber">Level number.</param>
	/// <param name="subLevelNumber">Sub level number.</param>
	public GameModeData.ModeType[] GetClearedGameModes (int levelNumber, int subLevelNumber) {
		List<GameModeData.ModeType> clearedModes = new List<GameModeData.ModeType>();
		
		// The record is looked up with mode code 0, and its clearedGameModeType is taken as the
		// highest mode cleared. Every mode whose value is at or below it is listed, so 1 gives
		// Normal and Nightmare, and a negative value leaves the list empty.
		int code = LevelPlayedData.GetLevelCode(levelNumber, subLevelNumber, 0);
		if(gamePlayData.levelPlayedData.ContainsKey(code)){
			int curModeType = gamePlayData.levelPlayedData[code].clearedGameModeType;
			if(curModeType >= 0){
				System.Array modeArray = System.Enum.GetValues(typeof(GameModeData.ModeType));
				foreach(object mType in modeArray){
					if((int)mType <= curModeType){
						clearedModes.Add((GameModeData.ModeType)(int)mType);
					}
				}
				clearedModes.Sort();
			}
		}
		
		return clearedModes.ToArray();
	}
	/// <summary>
	/// Adds one mode beyond the highest cleared, so cleared Normal and Nightmare give Normal,
	/// Nightmare and Hardcore. With nothing cleared, only Normal is playable, and Hardcore gets no
	/// successor.
	/// </summary>
	public GameModeData.ModeType[] GetPlayableGameModes (int levelNumber, int subLevelNumber) {
		List<GameModeData.ModeType> playbaleModes = new List<GameModeData.ModeType>(GetClearedGameModes(levelNumber, subLevelNumber));
		if(playbaleModes.Count == 0){
			playbaleModes.Add(GameModeData.ModeType.Normal);
		} else if(playbaleModes[playbaleModes.Count - 1] != GameModeData.ModeType.Hardcore) {
			GameModeData.ModeType nextMode = playbaleModes[playbaleModes.Count - 1] + 1;
			playbaleModes.Add(nextMode);
		}

		return playbaleModes.ToArray();
	}
	
	/// <summary>
	/// The playable list always has at least one element, so its last element is defined.
	/// </summary>
	public GameModeData.ModeType GetMaxPlayableGameMode (int levelNumber, int subLevelNumber) {
		GameModeData.ModeType[] playbaleModes = GetPlayableGameModes(levelNumber, subLevelNumber);
		return playbaleModes[playbaleModes.Length - 1];
	}

	/// <summary>
	/// With no sub-levels, a single sub-level 0 record is merged in. Otherwise sub-levels 1 to
	/// subLevelCount get a record only if they have none, so existing progress is kept. Either way
	/// the cleared level becomes levelNumber with sub-level 0, and the data is written at once.
	/// </summary>
	public void UnblockAllLevel(int levelNumber, int subLevelCount, GameModeData.ModeType gameModeType, UnlockState unblockState){
		if(subLevelCount == 0){
			LevelPlayedData data = new LevelPlayedData(levelNumber, 0, (int)gameModeType);
			data.UnBlock(unblockState);
			AddLevelInfo(data);
		} else {
			for(int i=0;i<subLevelCount;i++){
				if(FindLevelPlayInfo(levelNumber, i + 1, gameModeType) != null) continue;
				LevelPlayedData data = new LevelPlayedData(levelNumber, i + 1, (int)gameModeType);
				data.UnBlock(unblockState);
				AddLevelInfo(data);
			}
		}

		gamePlayData.clearedLevel = levelNumber;
		gamePlayData.clearedSubLevel = 0;
		Save(true);
	}
}
