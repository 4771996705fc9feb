/*
 * Data shapes for the server's friend list and per-level score boards. LevelScore stamps its
 * receive time when scores are set and numbers them as ranks. NeedToRefresh compares that time
 * with a limit in seconds to decide whether new data is needed.
 */
using System;
using System.Collections.Generic;

namespace SaveData.GS
{
	public class ServerFriendData : SaveDataInterface
	{
		public Dictionary<string, FriendInfo> 	friends = new Dictionary<string, FriendInfo>();
		/// <summary>
		/// Tick 0 stands for never requested; Clear restores it.
		/// </summary>
		public DateTime lastRequestTime = new DateTime(0);
		public int checkNum = 0;
		public int serverCheckNum = 0;

		public ServerFriendData()
		{
		}

		public void Clear()
		{
			checkNum = 0;
			serverCheckNum = 0;
			lastRequestTime = new DateTime(0);
			friends.Clear();
		}
	}
	
	
	
	public class ScoreInfo
	{
		public string id = string.Empty;
		public string name = string.Empty;
		public int score = 0;
		public int rank = 0;
		
		public ScoreInfo()
		{
		}
		
		public ScoreInfo(string _id, int _score)
		{
			id = _id;
			score = _score;
			name = string.Empty;
		}
		
		public void SetName(string _name)
		{
			name = _name;
		}
		
		public void SetRank(int _rank)
		{
			rank = _rank;
		}
	}
	
	
	public class LevelScore
	{
		public List<ScoreInfo>	scores = new List<ScoreInfo>();
		public DateTime recvTime = new DateTime(0);
		
		public LevelScore()
		{
		}
		
		/// <summary>
		/// Keeps the given list itself, not a copy. Ranks follow list order: the first score gets
		/// 1, the second 2, and so on.
		/// </summary>
		public void SetScore(List<ScoreInfo> _scores)
		{
			scores = _scores;
			recvTime = DateTime.Now;
			
			int rank = 1;
			foreach(var score in scores)
			{
				score.SetRank(rank);
				rank++;
			}
		}

		public bool NeedToRefresh(float checkTimeSeconds)
		{
			// Never received, so a refresh is always due.
			if(recvTime.Ticks == 0) return true;
		
			var timeSpan = TimeSpan.FromTicks(DateTime.Now.Ticks - recvTime.Ticks);
			// Example: a 300 s limit gives false for scores received 299 s ago and true at 300 s.
			return timeSpan.TotalSeconds >= checkTimeSeconds;
		}
	}
	
	public class LevelScoreData : SaveDataInterface
	{
		public Dictionary<int, LevelScore>	levelScores = new Dictionary<int, LevelScore>();
		
		public LevelScoreData()
		{
		}
		
		public void Clear()
		{
			levelScores.Clear();
		}
	}
}
