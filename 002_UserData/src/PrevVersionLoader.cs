/*
 * Reads save files in formats older than the current binary layout. IsFirstTextFile inspects the
 * first two characters to separate the legacy text format from binary. The V1 loaders read that
 * text one value per line in a fixed order. Each value goes through TryParse, so a blank,
 * malformed or missing line yields 0 or false instead of throwing. The game-play loader rebuilds
 * the level table with the same merge rule as GamePlayedData.Read. Read_PlayerInfo and
 * Read_GamePlayInfo receive a binary reader already past the version number.
 */
using System;
using System.IO;

namespace UserData
{
	public class PrevVersionLoader
	{
		public static bool IsFirstTextFile(string filePath)
		{
			using(StreamReader sr = new StreamReader(filePath))
			{
				char[] c = new char[2];
				int readCount = sr.Read(c, 0, 2);
				
				// True for an empty file or one starting with "g1" or "p1". With only one
				// character read, c[1] is '\0' and the result is false.
				if(readCount == 0 || ((c[0] == 'g' || c[0] == 'p') && c[1] == '1') )
					return true;
			}
			
			return false;
		}
		
		public static void Load_PlayerInfo_V1(string filePath, ref PlayerInfo info)
		{
			using(StreamReader sr = new StreamReader(filePath))
			{
				int it = 0;
				long lt = 0L;
				bool bt = false;
				
				// This first line holds the two characters that IsFirstTextFile checked.
				sr.ReadLine(); // version
				// ReadLine returns null at end of stream, so a truncated file leaves later strings
				// null and later numbers 0.
				info.id = sr.ReadLine();
                info.name = sr.ReadLine();
                info.myWords = sr.ReadLine();

                int.TryParse(sr.ReadLine(), out it); info.maxHeartCount = it;
                int.TryParse(sr.ReadLine(), out it); info.heartCount = it;
                long.TryParse(sr.ReadLine(), out lt); info.heartCreatedTime = lt;
                int.TryParse(sr.ReadLine(), out it); info.gold = it;
                int.TryParse(sr.ReadLine(), out it); info.diamond = it;
                // bool.TryParse accepts only "true" or "false" in any case, and anything else
                // gives false. Reset, by contrast, turns both reminders on.
                bool.TryParse(sr.ReadLine(), out bt); info.remindOnFullOfHeart = bt;
                bool.TryParse(sr.ReadLine(), out bt); info.remindOnUnblockLevelDelayTime = bt;
					
				int countS = 0;
				int sId = 0;
				int slevel = 0;
				int.TryParse(sr.ReadLine(), out countS);
				
				// Each entry takes two lines, id then level. A missing or unparsable count skips
				// the loop, and a repeated id throws from Dictionary.Add.
				for(int i=0; i<countS; ++i)
				{
					int.TryParse(sr.ReadLine(), out sId);
					int.TryParse(sr.ReadLine(), out slevel);
					info.skillUpgradeInfo.Add(sId, slevel);
				}
				
				int countI = 0;
				int iId = 0;
				int istack = 0;
				int.TryParse(sr.ReadLine(), out countI);
				for(int i=0; i<countI; ++i)
				{
					int.TryParse(sr.ReadLine(), out iId);
					int.TryParse(sr.ReadLine(), out istack);
					info.gameItemInfo.Add(iId, istack);
				}

				int.TryParse(sr.ReadLine(), out it);
				info.fv = it;
			}
		}

		public static void Read_PlayerInfo(BinaryReader br, ref PlayerInfo info)
		{
			
		}

		public static void Load_GamePlayInfo_V1(string filePath, ref GamePlayedData info)
		{
			using(StreamReader sr = new StreamReader(filePath))
			{
				int it = 0;
				long lt = 0L;
				
				sr.ReadLine(); // version
				
				int.TryParse(sr.ReadLine(), out it); info.clearedLevel = it;
				int.TryParse(sr.ReadLine(), out it); info.clearedSubLevel= it;
				int.TryParse(sr.ReadLine(), out it); info.bestScore= it;
				int.TryParse(sr.ReadLine(), out it); info.totalScore= it;
				int.TryParse(sr.ReadLine(), out it); info.totalMonsterKilled= it;
				int.TryParse(sr.ReadLine(), out it); info.totalPlayerKilled= it;
				int.TryParse(sr.ReadLine(), out it); info.totalPuzzleMatched= it;
				int.TryParse(sr.ReadLine(), out it); info.bestCombo= it;
				int.TryParse(sr.ReadLine(), out it); info.totalPlayTime= it;
				
				int countLevel = 0;
				int.TryParse(sr.ReadLine(), out countLevel);
				
				// A new dictionary replaces the one from the constructor, so only records from
				// this file remain.
				info.levelPlayedData = new System.Collections.Generic.Dictionary<int, LevelPlayedData>();
				for(int i=0; i<countLevel; i++)
				{
					// Each level record begins with one extra line that is read and not kept.
					int.TryParse(sr.ReadLine(), out it);
					LevelPlayedData lpd = new LevelPlayedData();
					
					int.TryParse(sr.ReadLine(), out it); lpd.levelNumber = it;
					int.TryParse(sr.ReadLine(), out it); lpd.subLevelNumber = it;
					int.TryParse(sr.ReadLine(), out it); lpd.gameModeType = it;
					int.TryParse(sr.ReadLine(), out it); lpd.bestScore = it;
					int.TryParse(sr.ReadLine(), out it); lpd.score = it;
					int.TryParse(sr.ReadLine(), out it); lpd.monsterKilled = it;
					int.TryParse(sr.ReadLine(), out it); lpd.playerKilled = it;
					int.TryParse(sr.ReadLine(), out it); lpd.puzzleMatched = it;
					int.TryParse(sr.ReadLine(), out it); lpd.bestCombo = it;
					int.TryParse(sr.ReadLine(), out it); lpd.playTime = it;
					long.TryParse(sr.ReadLine(), out lt); lpd.lastBreakTime = lt;
				
					int.TryParse(sr.ReadLine(), out it);
					lpd.unlockState = (UnlockState)it;
					
				
					int.TryParse(sr.ReadLine(), out it); lpd.fv = it;
					
					// The code ignores game mode, so records for different modes of one level
					// merge below. Example: stored bestScore 500 and new 400 drops the new record,
					// but clearedGameModeType is still raised.
					int lpdLevelCode = lpd.code();
					lpd.clearedGameModeType = lpd.gameModeType;
					
					// 이미 등록되어 있는 level data 라면,,,
					if ( info.levelPlayedData.ContainsKey(lpdLevelCode))
					{
						LevelPlayedData lpdPrev = info.levelPlayedData[lpdLevelCode];
						lpd.clearedGameModeType = lpdPrev.clearedGameModeType = System.Math.Max( lpd.gameModeType, lpdPrev.clearedGameModeType );
						
						if(lpd.bestScore <= lpdPrev.bestScore)
							continue; // 이미 기존 값에 bestScore가 더 높거나 같은 데이터가 있다면 추가하지 않는다.
						
						info.levelPlayedData.Remove(lpdLevelCode);
					}
					
					info.levelPlayedData.Add(lpdLevelCode, lpd);
				}
				
				// fv is the line after the last level record.
				int.TryParse(sr.ReadLine(), out it); info.fv= it;
			}
		}

		public static void Read_GamePlayInfo(BinaryReader br, ref GamePlayedData info)
		{
			
		}
	}
}
