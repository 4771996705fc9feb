/*
 * Keeps a player's overall game statistics and a table of per-level records, and fills them from a
 * binary stream. Read expects nine int32 totals, an int32 record count, that many LevelPlayedData
 * records, then a trailing int32 for fv. The version number that precedes this data is read by
 * Loader before Read is called. Records whose level codes are equal are merged: the higher
 * bestScore is kept, and clearedGameModeType becomes the largest game mode seen. Reset zeroes
 * every total, empties the table and draws a new random fv.
 */
using System;
using System.Collections.Generic;
using SaveData;
using System.IO;

namespace UserData
{
	public class GamePlayedData : SaveDataInterface
	{
		public const string fileName = "GPD.bin";
		public const int version = 2;
		
		public int					clearedLevel = 0; // 클리어한 level.
		public int					clearedSubLevel = 0; // 클리어한 subLevel.
		public int					bestScore = 0; // 게임에서 획득한 최고점.
		public int					totalScore = 0; // 게임 전체 총 점수.
		public int					totalMonsterKilled = 0;
		public int 					totalPlayerKilled = 0;
		public int 					totalPuzzleMatched = 0;
		public int 					bestCombo = 0;
		public int					totalPlayTime = 0;
		/// <summary>
		/// Keyed by LevelPlayedData.code(), which ignores game mode, so each level and sublevel
		/// pair holds at most one entry.
		/// </summary>
		public Dictionary<int, LevelPlayedData>		levelPlayedData = new Dictionary<int, LevelPlayedData>();
		
		public int fv;
		
		public GamePlayedData()
		{}
		
		public void Reset()
		{
			this.clearedLevel = 0;
			this.clearedSubLevel = 0;
			this.bestScore = 0;
			this.totalScore = 0;
			this.totalMonsterKilled = 0;
			this.totalPlayerKilled = 0;
			this.totalPuzzleMatched = 0;
			this.bestCombo = 0;
			this.totalPlayTime = 0;
			if(this.levelPlayedData != null)
				this.levelPlayedData.Clear();
            this.fv = new Random((int)DateTime.Now.Ticks).Next();
		}
		
		public void Read(BinaryReader br)
		{
			this.clearedLevel = br.ReadInt32();
			this.clearedSubLevel = br.ReadInt32();
			this.bestScore = br.ReadInt32();
			this.totalScore = br.ReadInt32();
			this.totalMonsterKilled = br.ReadInt32();
			this.totalPlayerKilled = br.ReadInt32();
			this.totalPuzzleMatched = br.ReadInt32();
			this.bestCombo = br.ReadInt32();
			this.totalPlayTime = br.ReadInt32();
			
			// A count of zero or less reads no records, and the next int32 becomes fv.
			int count = br.ReadInt32();
			
			for(int i=0; i<count; i++)
			{
				LevelPlayedData lpd = new LevelPlayedData();
				lpd.Read(br);
				
				int lpdLevelCode = lpd.code();
				// A new record starts with its own mode as cleared; the merge below may raise it.
				lpd.clearedGameModeType = lpd.gameModeType;
				
				// 이미 등록되어 있는 level data 라면,,,
				if ( this.levelPlayedData.ContainsKey(lpdLevelCode))
				{
					LevelPlayedData lpdPrev = this.levelPlayedData[lpdLevelCode];
					// Example: the stored entry has cleared mode 1 and the new record has mode 2,
					// so both become 2. The stored entry is raised even when the new record is
					// then dropped.
					lpd.clearedGameModeType = lpdPrev.clearedGameModeType = System.Math.Max( lpd.gameModeType, lpdPrev.clearedGameModeType );
					
					// On a tie the record read earlier is kept.
					if(lpd.bestScore <= lpdPrev.bestScore)
						continue; // 이미 기존 값에 bestScore가 더 높거나 같은 데이터가 있다면 추가하지 않는다.
					
					this.levelPlayedData.Remove(lpdLevelCode);
				}
				
				this.levelPlayedData.Add(lpdLevelCode, lpd);
			}
			
			this.fv = br.ReadInt32();
		}
    }
	
}
