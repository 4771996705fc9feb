/*
 * Translates between game state and the server's wire format. Outgoing requests are WWWForm
 * objects built by NewData, carrying JSON-encoded lists from GetUserData, GetGameData and
 * GetLevelData. Replies arrive as MiniJSON-decoded lists of strings read by fixed position, with
 * numbers parsed through TryParse so that a failed parse leaves 0. The reply handlers write
 * straight into the MyPlayerInfo and GameServer singletons: save numbers, user key, server time
 * offset, friends, level scores and pending requests. RefreshUserInfo and RefreshAllLevelData read
 * fields in the same order that the Get...Data builders write them.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GameServerProto
{
	/// <summary>
	/// Returns null both when MiniJSON throws and when the decoded top-level value is not a JSON
	/// object; for example, an array such as [1,2] yields null through the as cast.
	/// </summary>
	public static Dictionary<string,object> DeserializeData(string text)
	{
		Dictionary< string, object > json = null;
		try
		{
			json = Unibill.Impl.MiniJSON.jsonDecode( text) as Dictionary<string,object>;
		}
		catch
		{
			return null;
		}

		return json;
	}
	
	/// <summary>
	/// Works like DeserializeData but expects a top-level JSON array; an object or a parse
	/// exception gives null.
	/// </summary>
	public static List<object> DeserializeMultiData(string text)
	{
		List< object > list = null;
		try
		{
			list = Unibill.Impl.MiniJSON.jsonDecode( text) as List< object >;
		}
		catch
		{
			return null;
		}

		return list;
	}
	
	
	/// <summary>
	/// Returns null when checkId is set and the player id is still empty, so callers must check the
	/// result before sending. Otherwise the form always carries action. It carries id when checkId
	/// or addIdByForce is set and the id is non-empty. It carries key when userKey is set, as an
	/// empty string if no user key is stored yet.
	/// </summary>
	public static WWWForm NewData(string actionType,
		bool checkId = true,
		bool userKey = true,
		bool addIdByForce = false)
	{
		if (true == checkId &&
			true == string.IsNullOrEmpty(MonoSingleton< MyPlayerInfo >.Instance.id))
		{
			UnityEngine.Debug.LogWarning( string.Format("ServerProto:NewData> empty id.. action: {0}", actionType) );
			return null;
		}
		
		WWWForm create_form = new WWWForm();
		create_form.AddField("action", actionType );

		if (true == checkId ||
			true == addIdByForce)
		{
			// This evaluates as (true == IsNullOrEmpty(id)) == false, so the id is added only when
			// it is non-empty. With checkId the early return above already guarantees that, so the
			// test matters for addIdByForce.
			if (true == string.IsNullOrEmpty(MonoSingleton< MyPlayerInfo >.Instance.id) == false)
				create_form.AddField("id", MonoSingleton< MyPlayerInfo >.Instance.id );
		}

		if (true == userKey)
		{
			string key = string.Empty;
			if (false == string.IsNullOrEmpty( MonoSingleton< GameServer >.Instance.gameServerDataChecker.userKey))
			{
				key = MonoSingleton< GameServer >.Instance.gameServerDataChecker.userKey;
			}
			create_form.AddField("key", key );
		}


		return create_form;
	}
	
	/// <summary>
	/// Packs the whole list as one JSON string under the field name data.
	/// </summary>
	public static void SetData(ref WWWForm sendData, List< object> data )
	{
		AddData(ref sendData, "data", data);
	}
	
	
	public static void AddData(ref WWWForm sendData, string fieldName, List< object> data )
	{
		string encodedStr = Unibill.Impl.MiniJSON.jsonEncode(data);
		
		sendData.AddField(fieldName, encodedStr);
	}
	
	
	/// <summary>
	/// The order is diamond, gold, max hearts, skill string, the same order RefreshUserInfo reads
	/// at indices 1 to 4.
	/// </summary>
	public static List<object> GetUserData(MyPlayerInfo playerInfo)
	{
		return new List<object>()
		{
            playerInfo.diamond.ToString(),
		    playerInfo.gold.ToString(),
		    playerInfo.maxHeartCount.ToString(),
		    EncodeSkillInfo(playerInfo.skillUpgradeInfos)
		};
	}
	
	
	/// <summary>
	/// Nine stats in the order RefreshUserInfo reads them at indices 5 to 13.
	/// </summary>
	public static List<object> GetGameData(GamePlayInfo playInfo)
	{
		return new List<object>()
		{
		    playInfo.clearedLevel.ToString(),
		    playInfo.clearedSubLevel.ToString(),
		    playInfo.totalPlayTime.ToString(),
		    playInfo.bestCombo.ToString(),
		    playInfo.bestScore.ToString(),
		    playInfo.totalScore.ToString(),
		    playInfo.totalPuzzleMatched.ToString(),
		    playInfo.totalPlayerKilled.ToString(),
		    playInfo.totalMonsterKilled.ToString()
		};
	}
	
	
	/// <summary>
	/// Five fields in the order RefreshAllLevelData reads at indices 0 to 4 of each level entry;
	/// the unlock state is sent as its integer value.
	/// </summary>
	public static List<object> GetLevelData(UserData.LevelPlayedData levelPlayData)
	{
		return new List<object>()
		{
		    levelPlayData.code().ToString(),
		    levelPlayData.score.ToString(),
		    levelPlayData.lastBreakTime.ToString(),
		    ((int)levelPlayData.unlockState).ToString(),
		    levelPlayData.clearedGameModeType.ToString()
		};
	}

	/// <summary>
	/// Each pair becomes key-value followed by an underscore, e.g. {3:2, 5:1} gives 3-2_5-1_. The
	/// order follows dictionary enumeration, and an empty dictionary gives an empty string.
	/// </summary>
	private static string EncodeSkillInfo(Dictionary<int, int> skillUpgradeInfos)
	{
		var builder = new StringBuilder();

		foreach(var pair in skillUpgradeInfos)
		{
			builder.AppendFormat("{0}-{1}_", pair.Key, pair.Value);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Reverses EncodeSkillInfo: 3-2_5-1_ splits on underscores, with the trailing empty piece
	/// dropped, then each piece splits on the hyphen, giving {3:2, 5:1}. Pieces without exactly two
	/// parts, or with non-numeric parts, are logged and skipped. A repeated id keeps the last
	/// level, and null or empty input returns an empty dictionary.
	/// </summary>
	public static Dictionary<int, int> DecodeSkillInfo(string skillString)
	{
		var skillInfo = new Dictionary<int, int>();

		if (string.IsNullOrEmpty(skillString) == false)
		{
			var eachSkillInfo = skillString.Split(new char[]{'_' }, System.StringSplitOptions.RemoveEmptyEntries);


			foreach(var item in eachSkillInfo)
			{
				var splitedInfo = item.Split(new char[]{'-'});

				if (null == splitedInfo || splitedInfo.Length != 2)
				{
					UnityEngine.Debug.LogWarning( "invalid skill info: " + item );
					continue;
				}

				int skillId = 0;
				int skillLevel = 0;

				if (int.TryParse(splitedInfo[0], out skillId) &&
					int.TryParse(splitedInfo[1], out skillLevel))
				{
					skillInfo[skillId] = skillLevel;
				}
				else
				{
					UnityEngine.Debug.LogWarning( "invalid skill info: " + item );
				}
			}
		}

		return skillInfo;
	}


	

	/// <summary>
	/// Reads the login number reply by position: 0 server save count, 1 friend list check number, 2
	/// user key, 3 server time, 4 update time, 5 daily reward count, then optionally 6 user data
	/// and 7 level data. Returns false when the list is missing or empty, or when index 0 or 1 is
	/// non-empty but not numeric; every later parse failure just leaves 0.
	/// </summary>
	public static bool ServerNumberReceived(object recvData)
	{
		var parsedData = recvData as List<object>;
		if (null == parsedData ||
			0 == parsedData.Count)
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse server number data...");
			return false;
		}

		int saveCount = 0;
		// An empty save count leaves saveCount at 0 and the checker untouched, which later routes
		// to the first-save branch when user data follows.
		if (false == string.IsNullOrEmpty( parsedData[ 0 ] as string) )
		{
			if (false == int.TryParse( parsedData[ 0 ] as string, out saveCount))
			{
				UnityEngine.Debug.LogWarning( "Server> fail to parse server number data... server num");
				return false;
			}

			MonoSingleton< GameServer >.Instance.gameServerDataChecker.SetServerSaveNumber(saveCount);
		}

		int friendListCheckNum = 0;
		if (false == string.IsNullOrEmpty( parsedData[ 1 ] as string) )
		{
			if (false == int.TryParse( parsedData[ 1 ] as string, out friendListCheckNum))
			{
				UnityEngine.Debug.LogWarning( "Server> fail to parse server number data... friend num");
				return false;
			}

			MonoSingleton< GameServer >.Instance.friends.SetServerCheckNum(friendListCheckNum);
		}

		string userKey = parsedData[ 2 ] as string;
		MonoSingleton< GameServer >.Instance.gameServerDataChecker.SetUserKey(userKey);
		
		int serverTime = 0;
		int updateTime = 0;
		
		int.TryParse( parsedData[ 3 ] as string, out serverTime);
		int.TryParse( parsedData[ 4 ] as string, out updateTime) ;
		
		int currentTimeStampGmt = UtilFunctions.CurrentTimeStamp();
		// Stores server seconds minus local UTC seconds; for example, server 1000 and local 990
		// give an offset of +10.
		MonoSingleton< GameServer >.Instance.SetServerTimeDiff(serverTime-currentTimeStampGmt);
		
		UnityEngine.Debug.Log("serverTime: " + UtilFunctions.TimeStampToDateTime(serverTime));
		UnityEngine.Debug.Log("updateTime: " + UtilFunctions.TimeStampToDateTime(updateTime));
		UnityEngine.Debug.Log("curentTime UTC: " + UtilFunctions.TimeStampToDateTime(currentTimeStampGmt));

		int dailyRewardAccumulate = 0;
		int.TryParse( parsedData[ 5 ] as string, out dailyRewardAccumulate);
		MonoSingleton< MyPlayerInfo >.Instance.SetDailyRewardAccumulate(dailyRewardAccumulate);
		// A daily reward count of 0 marks the reward as already received, and any other count
		// marks it as pending.
		MonoSingleton< MyPlayerInfo >.Instance.SetDailyRewardReceived( dailyRewardAccumulate == 0 );



		// 처음 저장한 유저면, 일단 기본 값을 넣도록 한다.
		// 1번 부터는 다른 기기에서 저장한 값도 내려 받을 수 있도록 하자.
		if (parsedData.Count > 6)
		{
			// saveCount is 0 either when the server sent 0 or when index 0 was empty. In both
			// cases the server user data is not applied and the local number starts at 1.
			if (0 == saveCount)
			{
				MonoSingleton< GameServer >.Instance.gameServerDataChecker.SetLocalSaveNumber(1);
			}
			else
			{
				// Server data is applied before the local save number is set to the server's, so
				// after this branch the local and server numbers match.
				RefreshUserInfo(parsedData[ 6 ] );
				if (parsedData.Count > 7)
					RefreshAllLevelData(parsedData[ 7 ] );
				MonoSingleton< GameServer >.Instance.gameServerDataChecker.SetLocalSaveNumber(saveCount);
			}
		}

		return true;
	}
	
	/// <summary>
	/// Sets both the local and the server save number to the count the server returned, so the two
	/// agree after a save. An unparsable count only logs and changes neither.
	/// </summary>
	public static void UserInfoSaved(object recvData)
	{
		var parsedData = recvData as List<object>;

		if (null == parsedData ||
			0 == parsedData.Count)
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse user info saved data...");
			return;
		}


		int saveCount = 0;
		if (int.TryParse( parsedData[ 0 ] as string, out saveCount))
		{
			MonoSingleton< GameServer >.Instance.gameServerDataChecker.SetLocalSaveNumber(saveCount);
			MonoSingleton< GameServer >.Instance.gameServerDataChecker.SetServerSaveNumber(saveCount);
		}
		else
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse user info saved...");
		}
	}

	/// <summary>
	/// Same save-number handling as UserInfoSaved, for the level play save reply.
	/// </summary>
	public static void LevelPlayInfoSaved(object recvData)
	{
		var parsedData = recvData as List<object>;

		if (null == parsedData ||
			0 == parsedData.Count)
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse level play info saved data...");
			return;
		}


		int saveCount = 0;
		if (int.TryParse( parsedData[ 0 ] as string, out saveCount))
		{
			MonoSingleton< GameServer >.Instance.gameServerDataChecker.SetLocalSaveNumber(saveCount);
			MonoSingleton< GameServer >.Instance.gameServerDataChecker.SetServerSaveNumber(saveCount);
		}
		else
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse level play info saved...");
		}
	}


	/// <summary>
	/// Overwrites local user data from the server block: index 0 is the message text, 1 to 3 are
	/// diamond, gold and max hearts, 4 is the skill string and 5 to 13 are the play stats.
	/// Unparsable numbers become 0, because TryParse zeroes its out value on failure.
	/// </summary>
	private static void RefreshUserInfo(object recvData)
	{
		UnityEngine.Debug.Log( "Server> overwrite user data." );

		var parsedData = recvData as List<object>;

		if (null == parsedData ||
			0 == parsedData.Count)
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse user info changed data...");
			return;
		}

		// Fewer than 14 fields is taken as a client older than the server format, and nothing is
		// overwritten.
		if(parsedData.Count < 14)
		{
			UnityEngine.Debug.LogError("need to update client...");
			return;
		}


		int statInt = 0;

		var playerInfo = MonoSingleton< MyPlayerInfo >.Instance;
		var playInfo = playerInfo.gamePlayInfo;

		playerInfo.SetMyWords( parsedData[0] as string );

		{
			int diamond = 0;
			int gold = 0;
			int maxHeart = 0;

			int.TryParse( parsedData[1] as string, out diamond);
			int.TryParse( parsedData[2] as string, out gold);
			int.TryParse( parsedData[3] as string, out maxHeart);

			playerInfo.SetRecvInfo(diamond, gold, maxHeart);
		}

		// Skills are merged, not replaced: received ids overwrite local levels, and local ids
		// absent from the server string keep their level.
		var currentSkillInfos = playerInfo.skillUpgradeInfos;
		var recvSkillInfo = DecodeSkillInfo(parsedData[4] as string);
		foreach(var pair in recvSkillInfo)
		{
			currentSkillInfos[pair.Key] = pair.Value;
		}


		int.TryParse(parsedData[ 5] as string, out statInt);
		playInfo.clearedLevel = statInt;

		int.TryParse(parsedData[ 6] as string, out statInt);
		playInfo.clearedSubLevel = statInt;

		int.TryParse(parsedData[ 7] as string, out statInt);
		playInfo.totalPlayTime = statInt;

		int.TryParse(parsedData[ 8] as string, out statInt);
		playInfo.bestCombo = statInt;

		int.TryParse(parsedData[ 9] as string, out statInt);
		playInfo.bestScore = statInt;

		int.TryParse(parsedData[ 10] as string, out statInt);
		playInfo.totalScore = statInt;

		int.TryParse(parsedData[ 11] as string, out statInt);
		playInfo.totalPuzzleMatched = statInt;

		int.TryParse(parsedData[ 12] as string, out statInt);
		playInfo.totalPlayerKilled = statInt;

		int.TryParse(parsedData[ 13] as string, out statInt);
		playInfo.totalMonsterKilled = statInt;
		

		// Both objects are persisted only after every field has been written.
		playerInfo.SaveInfos(true);
		playInfo.Save(true);
	}
	
	/// <summary>
	/// Loads the server's level records into local play info and works out which level codes need
	/// refreshing. Each entry is [code, score, last break time, unlock state, cleared mode]. Codes
	/// not divisible by 10 are ignored; for example, 1230 is used while 1231 is collected into the
	/// ignore log and skipped.
	/// </summary>
	private static void RefreshAllLevelData(object recvData)
	{
		var playInfo = MonoSingleton< MyPlayerInfo >.Instance.gamePlayInfo;

		var parsedData = recvData as List<object>;

		if (null == parsedData)
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse level data...");
			return;
		}

		int maxLevelCode = 0;
		var sb = new StringBuilder();
		List<int> playedLevelCodes = new List<int>();
		List<int> serverLevelCodes = new List<int>();

		foreach (var item in parsedData)
		{
			var eachLevelInfo = item as List< object > ;
			
			int levelCode = 0;
			
			int playLevel = 0;
			int playSubLevel = 0;
			int playNumber = 0;

			if (false == int.TryParse( eachLevelInfo[ 0 ] as string, out levelCode))
			{
				UnityEngine.Debug.LogWarning( "Server> fail to parse level_code.");
				continue;
			}
			if (0  != levelCode%10)
			{
				sb.AppendLine(string.Format("ignore level: {0}", levelCode));
				continue;
			}
			
			
			UserData.LevelPlayedData.ParseLevelCode( levelCode,
				out playLevel,
				out playSubLevel,
				out playNumber);

			
			var playedLevelData = new UserData.LevelPlayedData(playLevel, playSubLevel, playNumber );
			
			int.TryParse( eachLevelInfo[ 1 ] as string, out playedLevelData.score);
			// The server sends a single score, so it serves as both score and best score.
			playedLevelData.bestScore = playedLevelData.score;
			
			long.TryParse( eachLevelInfo[ 2 ] as string, out playedLevelData.lastBreakTime);

			int unlockState = 0;
			int.TryParse( eachLevelInfo[ 3 ] as string, out unlockState);
			playedLevelData.unlockState = (UserData.UnlockState)unlockState;

			// unlockState is reused here as a temporary for the cleared game mode value.
			int.TryParse( eachLevelInfo[ 4 ] as string, out unlockState);
			playedLevelData.clearedGameModeType = unlockState;
			
			// Every accepted code is recorded as sent by the server, whether or not UpdateData
			// takes it.
			serverLevelCodes.Add( playedLevelData.code());

			// Codes for which UpdateData returns true are queued for the refresh list.
			if (true == playInfo.UpdateData( playedLevelData ) )
			{
				playedLevelCodes.Add( playedLevelData.code());
			}

			// Tracks the largest raw code so that the highest server level can raise the local
			// cleared level below.
			maxLevelCode = System.Math.Max( levelCode, maxLevelCode );
		}

		if (sb.Length > 0)
			UnityEngine.Debug.Log( "ignore levels>\n" + sb.ToString() );

		if (maxLevelCode > 0)
		{
			int serverLevel;
			int serverSubLevel;
			int serverNumber;
			UserData.LevelPlayedData.ParseLevelCode( maxLevelCode, out serverLevel, out serverSubLevel, out serverNumber);
			// This only raises clearedLevel, and subLevel is overwritten together with it.
			if (MonoSingleton< MyPlayerInfo >.Instance.gamePlayInfo.clearedLevel < serverLevel)
			{
				UnityEngine.Debug.LogWarning( "cleared level refreshed.." );

				MonoSingleton< MyPlayerInfo >.Instance.gamePlayInfo.clearedLevel = serverLevel;
				MonoSingleton< MyPlayerInfo >.Instance.gamePlayInfo.clearedSubLevel = serverSubLevel;
			}
		}


		// server no data
		var playedLevels = playInfo.GePlayedLevelCodes();
		// Local played codes the server did not send are appended, so the refresh list is the
		// UpdateData hits plus levels known only locally.
		foreach (var sendedCode in serverLevelCodes)
		{
			playedLevels.Remove(sendedCode);
		}
		
		playedLevelCodes.AddRange( playedLevels );


		MonoSingleton< GameServer >.Instance.gameServerDataChecker.SetLevelCodeToRefresh( playedLevelCodes );
	}

	public static void GamePlayInfoSaved(object recvData)
	{
		var parsedData = recvData as List<object>;

		if (null == parsedData ||
			0 == parsedData.Count)
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse game play info saved data...");
			return;
		}


		int saveCount = 0;
		if (int.TryParse( parsedData[ 0 ] as string, out saveCount))
		{
			MonoSingleton< GameServer >.Instance.gameServerDataChecker.SetLocalSaveNumber(saveCount);
			MonoSingleton< GameServer >.Instance.gameServerDataChecker.SetServerSaveNumber(saveCount);
		}
		else
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse game play info saved...");
		}
	}


	/// <summary>
	/// Adds every friend entry from the reply, logs the list, then runs FriendChecker.Check. An
	/// empty list still marks the friends as received.
	/// </summary>
	public static void FriendListReceived(object recvData)
	{
		var parsedData = recvData as List<object>;

		if (null == parsedData)
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse friend list data...");
			return;
		}

		var friends = MonoSingleton< GameServer >.Instance.friends;

		friends.SetReceived();
		AddFriendData(parsedData);
		friends.Log();

		FriendChecker.Check(null);
	}

	/// <summary>
	/// Index 0 is the new friend list check number, applied as both the server and the local number
	/// when it is numeric. Index 1 is the list of added friend entries.
	/// </summary>
	public static void FriendListAdded(object recvData)
	{
		var parsedData = recvData as List<object> ;

		if (null == parsedData)
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse friend list data...");
			return;
		}

		var friends = MonoSingleton< GameServer >.Instance.friends;
		friends.SetReceived();

		int friendListCheckNum = 0;
		if (true == int.TryParse( parsedData[ 0 ] as string, out friendListCheckNum))
		{
			friends.SetServerCheckNum(friendListCheckNum);
			friends.SetCheckNum(friendListCheckNum);
		}

		if (null != parsedData[ 1 ])
		{
			var friendDatas = parsedData[ 1 ] as List< object> ;

			AddFriendData(friendDatas);
		}
	}

	/// <summary>
	/// Each entry is [device id, name, cleared level, total score], and unparsable numbers become
	/// 0. The request time is refreshed once after the loop, even for an empty list.
	/// </summary>
	private static void AddFriendData(List< object > friendInfos)
	{
		foreach (var item in friendInfos)
		{
			var friendInfo = item as List<object>;
			
			string deviceId = friendInfo[ 0 ] as string;
			string name = friendInfo[ 1 ] as string;

			int clearedLevel = 0;
			int.TryParse( friendInfo[ 2 ] as string, out clearedLevel);

			int totalScore = 0;
			int.TryParse( friendInfo[ 3 ] as string, out totalScore);

			MonoSingleton< GameServer >.Instance.friends.Add(deviceId, name, clearedLevel, totalScore);
		}

		MonoSingleton< GameServer >.Instance.friends.RefreshRequestTime();
	}


	/// <summary>
	/// Index 0 is [level code, flag], where flag 1 selects friend scores and any other number
	/// selects world scores; index 1 holds the score entries. A header-only reply returns before
	/// SetLastSet, leaving the last set and the stored scores unchanged.
	/// </summary>
	public static void LevelScoreOfFriendsReceived(object recvData)
	{
		var parsedData = recvData as List<object> ;
		
		if (null == parsedData)
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse level score...");
			return;
		}
		

		int levelCode = 0;
		var levelData =  parsedData[ 0 ] as List<object>;
		if (false == int.TryParse( levelData[ 0 ] as string, out levelCode))
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse level score... lc");
			return;
		}

		int friendCode = 0;
		if (false == int.TryParse( levelData[ 1 ] as string, out friendCode))
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse level score... fr");
			return;
		}
		var isFriend = (1 == friendCode);

		if (1 == parsedData.Count)
		{
			UnityEngine.Debug.LogWarning( "Server> no scores.");
			return;
		}
		
		MonoSingleton< GameServer >.Instance.levelScores.SetLastSet( isFriend );
		if (true == isFriend)
		{
			ParseLevelScoreOfFriend(levelCode, parsedData[ 1 ] as List<object> );
		}
		else
		{
			ParseLevelScoreOfWorld(levelCode, parsedData[ 1 ] as List<object> );
		}
	}

	/// <summary>
	/// Friend entries are [device id, score], while world entries in ParseLevelScoreOfWorld add a
	/// name in between. Entries with an unparsable score are logged and skipped, and the collected
	/// list replaces the stored scores for that level.
	/// </summary>
	private static void ParseLevelScoreOfFriend(int levelCode, List<object> scoreData)
	{
		var scores = new List<SaveData.GS.ScoreInfo>();
		var sb = new System.Text.StringBuilder("level score> ");
		foreach (var item in scoreData)
		{
			var scoreElements = item as List<object> ;
			
			var deviceId  = scoreElements[ 0 ] as string;
			var score = 0 ;
			
			if (false == int.TryParse( scoreElements[ 1 ] as string, out score))
			{
				UnityEngine.Debug.LogWarning( string.Format("Server> invalid level friend score.. {0}. {1}", scoreElements[ 0 ] as string, scoreElements[ 1 ] as string) );
				continue;
			}

			scores.Add(new SaveData.GS.ScoreInfo(deviceId, score));
			sb.AppendFormat( "<{0} : {1}>, ", deviceId, score );
		}
		
		UnityEngine.Debug.Log( sb.ToString() );
		MonoSingleton< GameServer >.Instance.levelScores.friendScores.SetLevelScore(levelCode, scores);
	}

	private static void ParseLevelScoreOfWorld(int levelCode, List<object> scoreData)
	{
		var scores = new List<SaveData.GS.ScoreInfo>();
		var sb = new System.Text.StringBuilder("level score> ");
		foreach (var item in scoreData)
		{
			var scoreElements = item as List<object> ;
			
			var deviceId  = scoreElements[ 0 ] as string;
			var name  = scoreElements[ 1 ] as string;
			var score = 0 ;
			
			if (false == int.TryParse( scoreElements[ 2 ] as string, out score))
			{
				UnityEngine.Debug.LogWarning( string.Format("Server> invalid level world score.. {0}. {1}. {2}", scoreElements[ 0 ] as string, scoreElements[ 1 ] as string, scoreElements[ 2 ] as string) );
				continue;
			}
			
			var info = new SaveData.GS.ScoreInfo(deviceId, score);
			info.SetName( name );
			scores.Add( info );
			sb.AppendFormat( "<{0}, {1} : {2}>, ", deviceId, name, score );
		}

		UnityEngine.Debug.Log( sb.ToString() );
		MonoSingleton< GameServer >.Instance.levelScores.worldScores.SetLevelScore(levelCode, scores);
	}

	/// <summary>
	/// Rebuilds the request list from scratch; it is cleared first, so requests missing from the
	/// reply disappear locally. Each entry is [sender id, sender name, type, request id, count,
	/// insert time in seconds]. Expired entries are not kept but are passed to
	/// RequestChecker.RemoveRequests.
	/// </summary>
	public static void ReqeustListReceived(object recvData)
	{
		var parsedData = recvData as List<object> ;
		
		if (null == parsedData)
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse request list data...");
			return;
		}


		var requests = MonoSingleton< GameServer >.Instance.requests;
		requests.Clear();

		var expireRequest = new List<GameServerRequest.Request>();

		foreach (var item in parsedData)
		{
			var eachInfo = item as List< object > ;

			string id	= eachInfo[ 0 ] as string;
			string name = eachInfo[ 1 ] as string;

			int type = 0;
			int.TryParse( eachInfo[ 2 ] as string, out type );

			string reqId = eachInfo[ 3 ] as string;

			int count = 0;
			int.TryParse( eachInfo[ 4 ] as string, out count );

			int insertTime = 0;
			int.TryParse( eachInfo[ 5 ] as string, out insertTime );

			var request = new GameServerRequest.Request(id, name, (GameServerRequest.RequestType)type, reqId, count, UtilFunctions.TimeStampToDateTime( insertTime ));

			if (true == request.IsExpired() )
			{
				expireRequest.Add(request);
				continue;
			}

			requests.Add(request);
		}

		// Restarts the timer that GameServerRequest.NeedToRefresh measures from.
		requests.RefreshRecvTime();


		RequestChecker.RemoveRequests( expireRequest );
		
		UnityEngine.Debug.Log( string.Format("request count: {0}", requests.requests.Count) );
	}


	/// <summary>
	/// Applies and then removes each completed request by id, and ids not in the local list are
	/// skipped. Because a request is removed right after it is applied, a repeated id is applied
	/// only once.
	/// </summary>
	public static void CompleteReqeustReceived(object recvData)
	{
		var parsedData = recvData as List<object> ;
		
		if (null == parsedData)
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse complete request data...");
			return;
		}


		var requests = MonoSingleton< GameServer >.Instance.requests;

		foreach (var item in parsedData)
		{
			var eachInfo = item as List< object > ;

			string id	= eachInfo[ 0 ] as string;


			var request = requests.FindByRequestId( id );
			if (null == request)
				continue;


			ApplyRequest( request );


			requests.Remove( id );
		}

	}


	/// <summary>
	/// UnblockLevelLimitTime and any type not listed grant nothing here.
	/// </summary>
	private static void ApplyRequest(GameServerRequest.Request req)
	{
		switch (req.requestType)
		{
			case GameServerRequest.RequestType.SendHeart:
				MonoSingleton<MyPlayerInfo>.Instance.AddHeart( req.count, false, "friend request" );
				break;

			case GameServerRequest.RequestType.UnblockLevelLimitTime:
			break;
			case GameServerRequest.RequestType.DailyReward_Gold:
					MonoSingleton<MyPlayerInfo>.Instance.AddGold( req.count);
				break;
			case GameServerRequest.RequestType.DailyReward_Diamond:
					MonoSingleton<MyPlayerInfo>.Instance.AddDiamond( req.count);
				break;
			case GameServerRequest.RequestType.DailyReward_Heart:
					MonoSingleton<MyPlayerInfo>.Instance.AddHeart( req.count , false, "daily request");
				break;
		}
	}




	/// <summary>
	/// Same daily reward rule as index 5 of ServerNumberReceived: a count of 0 marks the reward as
	/// received.
	/// </summary>
	public static void DailyRewardInfoReceived(object recvData)
	{
		var parsedData = recvData as List<object> ;
		
		if (null == parsedData)
		{
			UnityEngine.Debug.LogWarning( "Server> fail to parse daily reward info...");
			return;
		}

		int count = 0;
		int.TryParse( parsedData[0] as string, out count );

		MonoSingleton< MyPlayerInfo >.Instance.SetDailyRewardAccumulate(count);
		MonoSingleton< MyPlayerInfo >.Instance.SetDailyRewardReceived( count == 0 );
		
		UnityEngine.Debug.Log( "daily reward accumulate: " + count );
	}
}
