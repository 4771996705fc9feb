/*
 * Single shared holder for the game's configuration. On Start it loads three settings assets by
 * resource path, then builds each data table by creating it and calling its Load. Other code reads
 * them through the get-only properties, which stay null until Start has run.
 */
using UnityEngine;

public class GameData : MonoSingleton<GameData> {
	public static readonly string gameSettingFilePath = "GameSetting";
	public static readonly string gameServerSettingFilePath = "GameServerSetting";
	public static readonly string snsSettingFilePath = "SNSSetting";

	public GameSetting gameSetting { get; private set; }
	public GameServerSetting gameServerSetting { get; private set; }
	public SnsSetting snsSetting { get; private set; }
	
	public PlayerSkillUpgradeInfo playerSkillUpgradeData { get; private set; }
	public ShopItemData shopItemData { get; private set; }
	public BoosterData boosterData { get; private set; }
	public GameItemInfo gameItemInfo { get; private set; }
	public GameModeData gameModeData { get; private set; }
	public DailyRewardData dailyRewardData { get; private set; }

	#region singleton

	protected override void OnSingletoneCreated ()
	{
	}

	/// <summary>
	/// Drops every reference when the singleton is torn down, so nothing loaded outlives it.
	/// </summary>
	protected override void OnSingletoneWillDelete ()
	{
		gameSetting = null;
		gameServerSetting = null;
		snsSetting = null;
		playerSkillUpgradeData = null;
		shopItemData = null;
		boosterData = null;
		gameItemInfo = null;
		gameModeData = null;
		dailyRewardData = null;
	}
	
	#endregion
	
	// Use this for initialization
	void Start () {
		// A missing or mistyped asset only logs an error. The property stays null and loading goes
		// on with the tables.
		gameSetting = Resources.Load(gameSettingFilePath) as GameSetting;
		if(gameSetting == null){
			Debug.LogError("fail to load game setting...");
		}
		
		gameServerSetting = Resources.Load(gameServerSettingFilePath) as GameServerSetting;
		if(gameServerSetting == null){
			Debug.LogError("fail to load game server setting...");
		}

		snsSetting = Resources.Load(snsSettingFilePath) as SnsSetting;
		if(snsSetting == null){
			Debug.LogError("fail to load sns setting...");
		}

		// Each table fills its dictionary only inside Load, so Load is called straight after
		// construction.
		playerSkillUpgradeData = new PlayerSkillUpgradeInfo();
		playerSkillUpgradeData.Load();
		
		shopItemData = new ShopItemData();
		shopItemData.Load();

		boosterData = new BoosterData();
		boosterData.Load();

		gameItemInfo = new GameItemInfo();
		gameItemInfo.Load();

		gameModeData = new GameModeData();
		gameModeData.Load();
		
		dailyRewardData = new DailyRewardData();
		dailyRewardData.Load();
	}
}
