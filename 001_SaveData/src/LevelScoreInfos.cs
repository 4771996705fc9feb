/*
 * Caches score lists per level code and persists them to a versioned file. Init loads the file,
 * creating an empty one when it is missing, and clearing and rewriting it when its version differs
 * from INFO_VERSION. infoChanged marks unsaved edits, so Save writes only after SetLevelScore or
 * Clear has changed something.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SaveData;

public class LevelScoreInfos
{
	readonly int INFO_VERSION = 2;

	bool infoChanged = false;
	SaveData.GS.LevelScoreData scoreData = new SaveData.GS.LevelScoreData();

	public int scoreCount { get { return scoreData.levelScores.Count; } }

	void Load(string filePath, string logString)
	{
		UtilFunctions.CreateDirectoryIfNotBeing(filePath);

		if (false == File.Exists(filePath))
		{
			Debug.Log("LevelScoreInfos> no file.");
			infoChanged = true;
			Save(filePath, logString);
			return;
		}

		int version = 0;
		scoreData = Serializer.Deserialize<SaveData.GS.LevelScoreData>( filePath, out version );

		if (version != INFO_VERSION)
		{
			scoreData.Clear();
			infoChanged = true;
			Save(filePath, logString);

			Debug.LogWarning( string.Format("LevelScoreInfos:{0}> invalid version: {1}.. {2}", logString, version, INFO_VERSION ));
			return;
		}

		Debug.Log(string.Format("LevelScoreInfos:{0}> load. count {1}", logString, scoreData.levelScores.Count));
	}
	
	
	public void Save(string filePath, string logString)
	{
		if (false == infoChanged)
			return;

		infoChanged = false;
		Debug.Log(string.Format("LevelScoreInfos:{0}> save.. count {1}", logString, scoreData.levelScores.Count));

		Serializer.Serialze(scoreData, filePath, INFO_VERSION );
	}

	/// <summary>
	/// This is static, so every instance shares the refresh interval from the last Init call.
	/// </summary>
	static float refreshTime = 0;

	public void Init(string filePath, float refreshTime, string logString)
	{
		Load(filePath, logString);

		LevelScoreInfos.refreshTime = refreshTime;

		// Load sets the flag only on paths where it has already saved, so clearing it here leaves
		// nothing pending.
		infoChanged = false;
	}

	public void Clear()
	{
		infoChanged = true;
		scoreData.Clear();
	}


	public void SetLevelScore(int levelCode, List<SaveData.GS.ScoreInfo> scores)
	{
		if (true == scoreData.levelScores.ContainsKey(levelCode))
		{
			scoreData.levelScores[levelCode].SetScore(scores);
		}
		else
		{
			var newLevel = new SaveData.GS.LevelScore();
			newLevel.SetScore(scores);

			scoreData.levelScores.Add(levelCode, newLevel);
		}

		infoChanged = true;
	}


	/// <summary>
	/// A level with no stored scores always needs a refresh.
	/// </summary>
	public bool NeedToRefresh(int levelCode)
	{
		if (true == scoreData.levelScores.ContainsKey(levelCode))
		{
			return scoreData.levelScores[levelCode].NeedToRefresh( refreshTime );
		}

		return true;
	}

	/// <summary>
	/// Returns null for a level with no stored scores.
	/// </summary>
	public List<SaveData.GS.ScoreInfo> GetScore(int levelCode)
	{
		if (true == scoreData.levelScores.ContainsKey(levelCode))
		{
			return scoreData.levelScores[levelCode].scores;
		}

		return null;
	}


}
