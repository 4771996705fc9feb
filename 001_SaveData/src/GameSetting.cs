/*
 * Editable asset with tuning values for hearts, level unblocking, tutorial rewards, booster limits
 * and score lists.
 */
using UnityEngine;

public class GameSetting : ScriptableObject {

	public int _fullUnblocklevelDelayTime_Hour = 0;

	public int defaultMaxHeartCount = 5;
	public int _fullHeartCreationTime = 15 * 60; // sec
	/// <summary>
	/// Both getters return the _full values: 900 seconds per heart (15 * 60) and 0 hours of unblock
	/// delay by default. The _free fields are not read here.
	/// </summary>
	public int heartCreationTime { 
		get{
			return _fullHeartCreationTime;
		}
	}
	
	public int _freeHeartCreationTime = 30 * 60;
	public int _freeUnblocklevelDelayTime_Hour = 12;

	public int unblocklevelDelayTime_Hour {
		get {
			return _fullUnblocklevelDelayTime_Hour;
		}
	}

	public int unblocklevel_unblock_diamond_count = 5;
	public int worldMap_ShowTutorialLevl = 6;
	public int worldMap_TutorialGold = 1000;

	public int maxBoosterCountToPlayStage = 3;

	public int levelScoreRankUiCount = 3;
	public int levelScoreMaxUiCount = 6;
	
	public float booster_NeedMomeyTime = 0.5f;
}
