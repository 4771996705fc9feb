/*
 * Per-level play record. It identifies a level by level number, sublevel and game mode, and holds
 * the latest and best results, the unlock state and a timestamp. GetLevelCode packs the identity
 * into an integer key, and ParseLevelCode unpacks that key. Read consumes ten int32 fields, an
 * int64 time, the unlock state as an int32 and then fv. SetPlayInfo records a finished play and
 * marks the level unlocked by play. UnBlock sets another unlock route. CopyPlayInfo copies results
 * from another record.
 */
using System;
using SaveData;
using System.IO;

namespace UserData
{
	/// <summary>
	/// Saved files store these as int32 (Lock is 0, UnlockByPlayingQuest 1, and so on), so
	/// reordering the members changes what stored values mean.
	/// </summary>
	public enum UnlockState 
	{
		Lock,
		UnlockByPlayingQuest,
		UnlockBySNS,
		UnlockByInAppPurchase,
		un,
	}

	public class LevelPlayedData
	{
		public int					levelNumber; 			// 레벨.
		public int					subLevelNumber; 		// 서브레벨.
		public int					gameModeType;			// 게임모드 타입.

		public int					bestScore; 				// 최고 점수.
		public int					score; 					// 최근 플레이 한 점수.
		public int					monsterKilled; 			// 몬스터 죽은 숫자.
		public int					playerKilled; 			// 플레이어 죽은 숫자.
		public int					puzzleMatched; 			// 퍼즐 맞춘 숫자.
		public int					bestCombo;				// 퍼즐의 최고 콤보.
		public int					playTime;				// 퍼즐 플레이 타임.
		public UnlockState			unlockState;			// 해금 상태값 : 0:lock, 1:플레이로 해금, 2:SNS로 해금, 3:InAppPurchase로 해금.
		public long					lastBreakTime; 			// 플레이 정보 또는 해금 상태를 갱신한 시간.
		
		/// <summary>
		/// Stays -1 on a record made with the parameterless constructor until a loader or the
		/// three-argument constructor sets it.
		/// </summary>
		public int					clearedGameModeType = -1;// 미리 클리어했던 게임타입 확인을 위해서...
		
		public int 					fv;
		
		public LevelPlayedData()
		{}
		
		public LevelPlayedData(int levelNumber, int subLevelNumber, int gameMode){
			this.levelNumber = levelNumber;
			this.subLevelNumber = subLevelNumber;
			this.gameModeType = gameMode;
			this.clearedGameModeType = gameMode;
		}
		
		public void Read(BinaryReader br)
		{
			this.levelNumber = br.ReadInt32();
			this.subLevelNumber = br.ReadInt32();
			this.gameModeType = br.ReadInt32();
			this.bestScore = br.ReadInt32();
			this.score = br.ReadInt32();
			this.monsterKilled = br.ReadInt32();
			this.playerKilled = br.ReadInt32();
			this.puzzleMatched = br.ReadInt32();
			this.bestCombo = br.ReadInt32();
			this.playTime = br.ReadInt32();
			this.lastBreakTime = br.ReadInt64();
			this.unlockState = (UnlockState)br.ReadInt32();
			this.fv = br.ReadInt32();
		}
		
		public static int GetLevelCode(int levelNum, int subNum, int gameMode)
		{
            // With mode forced to 0 the code is levelNum*100 + subNum*10, e.g. level 3, sublevel 2
            // gives 320. subNum must stay 0–9 to keep codes distinct: 3,12 gives 420, the same as
            // 4,2.
            gameMode = 0; // 모든 gameMode를 0으로 처리한다... code가 다르면 별도로 처리되니까...

			return levelNum*100 + subNum*10 + gameMode;
		}
		
		public static void ParseLevelCode(int codeNum, out int levelNum, out int subNum, out int gameMode ) 
		{
            gameMode = 0; // 모든 gameMode를 0으로 처리한다...
			
			// Example: 320 becomes (int)(32.0+0.01) = 32, sub = 2, level = (int)(3.2+0.01) = 3.
			// The 0.01 keeps a float quotient slightly below a whole number from truncating one
			// lower. The last digit is dropped.
			codeNum = (int)(codeNum/10f + 0.01f);
			subNum	= codeNum % 10;
			levelNum = (int)(codeNum/10f + 0.01f);
		}
		
		
		public int code()
		{
			return LevelPlayedData.GetLevelCode(this.levelNumber, this.subLevelNumber, this.gameModeType);
		}
		
		public void SetPlayTime(float t)
		{
			// The cast truncates toward zero, so any fractional part is lost.
			this.playTime = (int)t;
		}
		
		public void SetPlayInfo(int score, int monsterKilled, int playerKilled, int puzzleMatched, int bestCombo)
		{
			// Only bestScore is kept as a maximum; every other field is overwritten by this play.
			if(this.bestScore < score)
				this.bestScore = score;
			
			this.score = score;
			this.monsterKilled = monsterKilled;
			this.playerKilled = playerKilled;
			this.puzzleMatched = puzzleMatched;
			this.bestCombo = bestCombo;
			// Stored as DateTime ticks of local time.
			this.lastBreakTime = DateTime.Now.Ticks;
			this.unlockState = UnlockState.UnlockByPlayingQuest;
            this.fv = new Random((int)DateTime.Now.Ticks).Next();
		}
		
		public void UnBlock(UnlockState unblockState)
		{
			this.unlockState = unblockState;
			this.lastBreakTime = DateTime.Now.Ticks;
		}
		
		/// <summary>
		/// With copyAllInfo false only results and unlock data are copied, and the identity fields
		/// and playTime are kept. fv is never copied.
		/// </summary>
		public void CopyPlayInfo(LevelPlayedData other, bool copyAllInfo)
		{
			if(copyAllInfo)
			{
				this.levelNumber = other.levelNumber;
				this.subLevelNumber = other.subLevelNumber;
				this.gameModeType = other.gameModeType;
				this.clearedGameModeType = other.clearedGameModeType;
				this.playTime = other.playTime;
			}
			
			this.bestScore = other.bestScore;
			this.score = other.score;
			this.monsterKilled = other.monsterKilled;
			this.playerKilled = other.playerKilled;
			this.puzzleMatched = other.puzzleMatched;
			this.bestCombo = other.bestCombo;
			this.lastBreakTime = other.lastBreakTime;
			this.unlockState = other.unlockState;
		}
	}
}
