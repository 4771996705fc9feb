/*
 * Keeps the player's saved profile (a UserData.PlayerInfo) and a GamePlayInfo holding level
 * progress, exposes read-only views of both, and raises events when name, picture, words, hearts,
 * gold or diamonds change. Mutators set the infoChanged flag, and SaveInfos writes the file only
 * when that flag or force is set; some methods save at once, and the rest rely on a later call or
 * on pause and quit. Start must run before other use, because it loads or creates the data, builds
 * gamePlayInfo and virtualMoney, and adds the two timer components that later methods dereference.
 * Hearts come back one per heartCreationTime seconds, measured from heartCreatedTime ticks, so
 * time spent away is credited on start and on resume. virtualMoney holds pending gold and diamond
 * deltas that are shown through the events but charged only by ApplyVirtualMoney.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MyPlayerInfo : MonoSingleton<MyPlayerInfo>
{
	public delegate void OnMyNameChanged(string name);
	public delegate void OnMyPictureChanged(Texture pic);
	public delegate void OnMywordsChanged(string myWords);
	public delegate void OnHeartCountChanged(int heartCount);
	public delegate void OnGoldChanged(int totalGold, int changedGold);
	public delegate void OnDiamondChanged(int totalDiamond, int ChangedDiamond);
	public delegate void OnClearGameData();
	public event OnMyNameChanged		onMyNameChanged;
	public event OnMyPictureChanged		onMyPictureChanged;
	public event OnMywordsChanged		onMywordsChanged;
	public event OnHeartCountChanged 	onHeartCountChanged;
	public event OnGoldChanged			onGoldChanged;
	public event OnDiamondChanged 		onDiamondChanged;
	public event OnClearGameData 		onClearGameData;

	/// <summary>
	/// Written with every save; LoadInfos compares it with the version read from the file.
	/// </summary>
	readonly int INFO_VERSION = 2;

	const string defaultName = "Player";

	/// <summary>
	/// Seconds counted by Update since launch or since the last pause or resume event; totalRunTime
	/// adds it to the stored total play time.
	/// </summary>
	float 								runTime = 0;
	/// <summary>
	/// UTC time of the last SetDailyRewardReceived call; until then it holds default(DateTime),
	/// year 1, so NeedToRefreshDailReward returns true.
	/// </summary>
	DateTime							dailyRewardCheckTime;
	
	/// <summary>
	/// Pending, not yet charged amount per price type, negative for a planned spend; created in
	/// Start.
	/// </summary>
	Dictionary<ConstTable.PriceType, int> virtualMoney;
	// player's info
	public string						id			{ get {return playerInfo.id;} }
	public string						playerName	{ get {return playerInfo.name;} }
	/// <summary>
	/// Kept only in memory; it is not part of playerInfo, so it is not saved.
	/// </summary>
	public Texture						picture		{ get; private set; }
	public string						myWords		{ get {return playerInfo.myWords;} }
	public int							maxHeartCount	{ get {return playerInfo.maxHeartCount;} }
	public int							heartCount		{ get {return playerInfo.heartCount;} }
	public long							heartCreatedTime { get {return playerInfo.heartCreatedTime;} }
	public CountDownTimer				heartCountDownTimer { get; private set; }

	public int							gold { get {return playerInfo.gold;} }
	public int							diamond { get {return playerInfo.diamond;} }

	UserData.PlayerInfo					playerInfo;
	/// <summary>
	/// Dirty flag checked by SaveInfos; it is cleared only after a successful write.
	/// </summary>
	bool 								infoChanged = false;

	//---------------------
	// In game play option
	public bool							remindOnFullOfHeart { get { return playerInfo.remindOnFullOfHeart; } }
	public bool							remindOnUnblockLevelDelayTime { get { return playerInfo.remindOnUnblockLevelDelayTime; } }
	
	//---------------------
	// In game play info

	public float						totalRunTime {
											get {
												return gamePlayInfo.totalPlayTime + runTime;
											}
										}

	public Dictionary<int, int>			skillUpgradeInfos { get {return playerInfo.skillUpgradeInfo;} }

	public int							clearedLevel { get {return gamePlayInfo.clearedLevel;} }
	public int							clearedSubLevel { get {return gamePlayInfo.clearedSubLevel;} }
	/// <summary>
	/// Snapshot of clearedLevel taken in SetLevelStart, so callers can compare it with clearedLevel
	/// after SetLevelEnd has moved progress forward.
	/// </summary>
	public int							prevClearedLevel { get; private set; }

	public GamePlayInfo					gamePlayInfo { get; private set; }

	// last played info
	public Level.Info					lastPlayedLevel { get; private set; }
	public GameModeData.ModeType		lastPlayedLevelGameMode { get; private set; }
	public bool							lastPlayedNewGameMode { get; private set; }
	public List<BoosterData.BoosterType> lastPlayedBoosters {
											get; private set;
										}

	public bool							isSuccessOfLastPlayedLevel { get; private set; }
	public GamePlayTimer				playTimeOfLastPlayedLevel { get; private set; }
	public UserData.LevelPlayedData		lastPlayedInfo { get; private set; }

	public bool							dailyRewardReceived { get; private set; }
	public int							dailyRewardAccumulate { get; private set; }

	//-----------------------------------------------------------------------------------------
	// methods

	protected MyPlayerInfo()
	{
	}

	protected override void OnSingletoneCreated()
	{

	}

	protected override void OnSingletoneWillDelete()
	{
		
	}

	void Start()
	{
		LoadInfos();
		// A max of zero means no defaults were ever applied, as can happen after a
		// version-mismatch load, so defaults are filled in and written.
		if ( playerInfo.maxHeartCount == 0 )  {
			SetDefaultInfo();
			SaveInfos( false );
		}
		Debug.Log( "PlayerInfo loaded.." );

		//---------------
		gamePlayInfo = new GamePlayInfo();
		gamePlayInfo.Load();
		
		//---------------
		virtualMoney = new Dictionary<ConstTable.PriceType, int>();
		
		Debug.Log( string.Format( "clearedLevel: {0}", clearedLevel ) );
		Debug.Log( string.Format( "clearedSubLevel: {0}", clearedSubLevel ) );

		//--------------
		heartCountDownTimer = gameObject.AddComponent< CountDownTimer >();
		heartCountDownTimer.onTimeOver += OnHeartCountdownTimerOver;

		playTimeOfLastPlayedLevel = gameObject.AddComponent< GamePlayTimer >();

		// Credits hearts that regenerated while the app was closed, and starts the timer for
		// whatever period remains.
		SetHeartCount( playerInfo.heartCount, playerInfo.heartCreatedTime );
	}

	
	void Update()
	{
		runTime += Time.deltaTime;

	}

	void OnApplicationPause( bool pauseStatus )
	{
		// Pause events can arrive before Start has loaded anything.
		if ( playerInfo == null )
			return;
		
		// The timer does not run while paused, so on resume the count is rebuilt from the stored
		// creation time instead.
		if ( pauseStatus ) {
			heartCountDownTimer.StopTimer();
			SaveInfos( false );

			if ( gamePlayInfo != null ) 
				gamePlayInfo.Save( false );

			PbNotification.SetNotification();
		}
		else {
			SetHeartCount( heartCount, heartCreatedTime );

			//--------------
			// remove notification
			StopCoroutine("StartRemoveNotification");
			StartCoroutine( "StartRemoveNotification" );
		}

		runTime = 0;
	}
	
	void OnApplicationQuit()
	{
		SaveInfos( false );

		if ( gamePlayInfo != null ) 
			gamePlayInfo.Save( false );
	}

	//--------------------------------------------

	// remove notification
	IEnumerator StartRemoveNotification()  
	{
		float time = 0;
		// Waits roughly one second of frames before removing notifications.
		while ( time < 1.0f ) {
			yield return null;
			time += Time.deltaTime;
		}

		PbNotification.RemoveNotification();
	}

	//============================================
	// save & load
	void LoadInfos()
	{
		string playerInfoFilePath = SaveData.SaveDataFileList.FilePath( SaveData.SaveDataFileList.FileType.PlayerData );
		// A file in the older format is rewritten in the current format and then deleted, so the
		// conversion runs once and the load below reads the converted file.
		if ( UserData.Loader.HasPlayerInfoFile( Application.persistentDataPath ) ) {
			Debug.LogWarning( "MyPlayerInfo> convert old data." );
			UserData.PlayerInfo tmpPlayerInfo = UserData.Loader.LoadPlayerInfo( Application.persistentDataPath );
			SaveData.Serializer.Serialze( tmpPlayerInfo, playerInfoFilePath, INFO_VERSION );
			tmpPlayerInfo = null;

			UserData.Loader.DeletePlayerInfoFile( UnityEngine.Application.persistentDataPath );
		}


		if ( !System.IO.File.Exists( playerInfoFilePath ) ) {
			Debug.Log("MyPlayerInfo> no file.");
			
			// First run: a reset record with defaults is created and written at once.
			playerInfo = new UserData.PlayerInfo();
			playerInfo.Reset();
			SetDefaultInfo();

			infoChanged = true;
			SaveInfos(false);

			return;
		}

		int loadedInfoVersion = 0;
		playerInfo = SaveData.Serializer.Deserialize< UserData.PlayerInfo >( playerInfoFilePath, out loadedInfoVersion );

		// On a mismatch the data is kept as it was read and only rewritten under the current
		// version number; no fields are migrated here.
		if ( loadedInfoVersion != INFO_VERSION ) {
			infoChanged = true;
			SaveInfos( false );
			Debug.LogWarning( string.Format( "MyPlayerInfo> invalid version: {0}.. {1}", loadedInfoVersion, INFO_VERSION ) );
			return;
		}
	}

	/// <summary>
	/// Pass force to write even when nothing is marked as changed.
	/// </summary>
	public void SaveInfos( bool force = false )
	{
		if ( !force && !infoChanged )
			return;

		string playerInfoFilePath = SaveData.SaveDataFileList.FilePath( SaveData.SaveDataFileList.FileType.PlayerData );

		SaveData.Serializer.Serialze( playerInfo, playerInfoFilePath, INFO_VERSION );

		infoChanged = false;
		Debug.Log( "PlayerInfo saved.." );
	}



	//---------------------------
	// default info
	
	void SetDefaultInfo()
	{
		
		// Current and max hearts both take the default, so a new player starts full.
		playerInfo.maxHeartCount = MonoSingleton<GameData>.Instance.gameSetting.defaultMaxHeartCount;
		playerInfo.heartCount = MonoSingleton<GameData>.Instance.gameSetting.defaultMaxHeartCount;

		
		playerInfo.remindOnFullOfHeart = true;
		playerInfo.remindOnUnblockLevelDelayTime = true;

		// Replaces any existing skill and item dictionaries, discarding their entries.
		playerInfo.skillUpgradeInfo = new Dictionary<int, int>();
		playerInfo.gameItemInfo = new Dictionary<int, int>();
		
		infoChanged = true;
	}

	/// <summary>
	/// Clears the id, restores the default name, drops the picture, saves at once and then notifies
	/// listeners.
	/// </summary>
	public void SetToDefaultUser() {
		Debug.Log( "SetToDefaultUser.." );
		playerInfo.id = string.Empty;
		playerInfo.name = defaultName;
		picture = null;
		
		infoChanged = true;
		SaveInfos( false );

		//-------------------------
		// notify
		if ( onMyNameChanged != null ) 
			onMyNameChanged( playerName );
		if ( onMyPictureChanged != null )
			onMyPictureChanged( picture );
	}
	
	
	public void SetLoginInfo( string id, string userName ) {
		Debug.Log( string.Format( "user info> id: {0}, name: {1}", id, userName ));
		playerInfo.id = id;
		playerInfo.name = userName;
		
		infoChanged = true;
		SaveInfos( false );

		//------------
		// notify
		if ( onMyNameChanged != null ) {
			onMyNameChanged( playerName );
		}
	}
	
	
	public void SetMyPicture( Texture pic ) {
		Debug.Log("my picture set.");
		
		picture = pic;
		
		//-------------------------
		// notify
		if ( onMyPictureChanged != null )
			onMyPictureChanged( picture );
	}
	
	
	/// <summary>
	/// Marks the data dirty but does not save; the words are written on the next SaveInfos.
	/// </summary>
	public void SetMyWords ( string words ) {
		
		playerInfo.myWords = words;
		
		infoChanged = true;
		
		//-------------
		// notify
		if ( onMywordsChanged != null ) {
			onMywordsChanged( words );
		}
	}

	public bool IsHeartFull() 
	{
		return heartCount >= maxHeartCount;
	}

	/// <summary>
	/// Clamps a negative count to zero, stores the creation time, then lets RestartHeartCountTimer
	/// add elapsed regeneration, so listeners get the count after that credit.
	/// </summary>
	void SetHeartCount( int lastHeartCount, long lastHeartCreatedTime )
	{
		lastHeartCount = Mathf.Max ( lastHeartCount, 0 );
		playerInfo.heartCount = lastHeartCount;

		playerInfo.heartCreatedTime = lastHeartCreatedTime;
		RestartHeartCountTimer();

		infoChanged = true;
	
		//------------
		// notify
		if ( onHeartCountChanged != null )
			onHeartCountChanged(heartCount);
	}

	public void DecreaseHeartCount() 
	{
		playerInfo.heartCount = Mathf.Max( playerInfo.heartCount - 1, 0 );
		// Starts a new period only when the timer is idle, so spending a heart mid-countdown keeps
		// the current countdown.
		StartHeartCountTimer();

		infoChanged = true;

		//-------------
		// notify
		if ( onHeartCountChanged != null )
			onHeartCountChanged( heartCount );
	}

	/// <summary>
	/// With checkMaxCount the result is capped at max, and nothing is added if already at or above
	/// it; without it the count may pass max. Example: max 5, count 4, adding 3 gives 5 checked and
	/// 7 unchecked.
	/// </summary>
	public void AddHeart( int count, bool checkMaxCount, string logString )
	{
		// if already max, do nothing
		if ( checkMaxCount ) {
			if ( heartCount >= maxHeartCount ) {

			}
			else if ( heartCount + count > maxHeartCount ) {
				playerInfo.heartCount = maxHeartCount;
			}
			else
				playerInfo.heartCount += count;
		}
		else {
			playerInfo.heartCount += count;
		}

		Debug.Log( string.Format("AddHeart> add: {0}, result: {1}, checkMax: {2}, log: {3}", count, heartCount, checkMaxCount, logString ) );

		// A zero or negative amount is shown on screen for 5 seconds together with logString.
		if ( count <= 0 ) {

			MonoSingleton<InformMessage>.Instance.Show( string.Format("Heart !! count : {0}\n{1}", count, logString), 5.0f );

		}

		// Keeps the result from going below zero when count is negative.
		playerInfo.heartCount = Mathf.Max ( heartCount, 0 );

		if ( heartCount >= maxHeartCount ) {
			heartCountDownTimer.StopTimer();
		}

		infoChanged = true;
		
		//-------------
		// notify
		if ( onHeartCountChanged != null )
			onHeartCountChanged( heartCount );
	}

	public void AddMaxHeartCount( int count )
	{
		Debug.Log( string.Format("add max heart count: {0}", count) );

		// Sets max to the default plus count rather than adding to the current max, so count is
		// the whole bonus.
		playerInfo.maxHeartCount = MonoSingleton<GameData>.Instance.gameSetting.defaultMaxHeartCount + count;

		StartHeartCountTimer();

		infoChanged = true;
	}

	void StartHeartCountTimer()
	{
		if ( !heartCountDownTimer.isProcessing && !IsHeartFull() ) {
			// The creation time is reset only when a fresh countdown actually starts.
			playerInfo.heartCreatedTime = DateTime.Now.Ticks;
			heartCountDownTimer.StartTimer( MonoSingleton<GameData>.Instance.gameSetting.heartCreationTime );
		}
	}

	/// <summary>
	/// Example with heartCreationTime 300 and 750 s elapsed: addCount is 2, two hearts are added up
	/// to max, counterTime is 300 - (750 - 600) = 150, and heartCreatedTime moves forward by 600 s
	/// so the leftover 150 s carries over.
	/// </summary>
	void RestartHeartCountTimer()
	{
		if ( !IsHeartFull() ) {
			float counterTime = 0;
			try {
				TimeSpan span = new TimeSpan( DateTime.Now.Ticks - heartCreatedTime );
				float passedTime = (float)span.TotalSeconds;
				int addCount = Mathf.FloorToInt( passedTime / MonoSingleton<GameData>.Instance.gameSetting.heartCreationTime );

				Debug.Log( string.Format( "heart passed time: {0}, add count: {1}, current count: {2}"
				                         , passedTime, addCount, heartCount ) );
				playerInfo.heartCount = Mathf.Min( heartCount + addCount, maxHeartCount  );
			
				// Once full, no countdown is started (counterTime stays 0) and the creation time
				// restarts from now.
				if ( heartCount == maxHeartCount ) {
					counterTime = 0;
					playerInfo.heartCreatedTime = DateTime.Now.Ticks;
				}
				else {
					counterTime = MonoSingleton<GameData>.Instance.gameSetting.heartCreationTime - 
											( passedTime - addCount * MonoSingleton<GameData>.Instance.gameSetting.heartCreationTime );
					playerInfo.heartCreatedTime += TimeSpan.TicksPerSecond * addCount * MonoSingleton<GameData>.Instance.gameSetting.heartCreationTime;
				}
				
				if ( addCount > 0 )
					infoChanged = true;

			} catch ( Exception e ) {
				Debug.LogWarning( string.Format( "heart time parse exception: {0}", e.Message ) );

				// If anything above throws, a full period is counted from now.
				counterTime = MonoSingleton<GameData>.Instance.gameSetting.heartCreationTime;
				playerInfo.heartCreatedTime = DateTime.Now.Ticks;

			}

			Debug.Log( string.Format("heart timer: {0}", counterTime) );
			if ( counterTime > 0 )
				heartCountDownTimer.StartTimer( counterTime );
		}
		else {
			Debug.Log( "stop heart timer.." );
			heartCountDownTimer.StopTimer();
		}
	}


	
	/// <summary>
	/// Only positive values overwrite the stored ones; no event is raised and nothing is saved
	/// here.
	/// </summary>
	public void SetRecvInfo( int diamond, int gold, int maxHeartCount ) 
	{
		if ( diamond > 0 )
			playerInfo.diamond = diamond;
		if ( gold > 0 )
			playerInfo.gold = gold;
		if ( maxHeartCount > 0 )
			playerInfo.maxHeartCount = maxHeartCount;

		infoChanged = true;
	}

	
	public void AddGold( int gold ) 
	{
		// Clamped at zero; listeners get the new total and the amount as passed, not the actual
		// change.
		playerInfo.gold = Math.Max( 0, this.gold + gold );

		infoChanged = true;
		
		//-------------
		// notify
		if ( onGoldChanged != null )
			onGoldChanged( this.gold, gold );
	}
	
	public void SpendGold( int gold )
	{
		// The amount is subtracted but reported with the same sign as in AddGold; gold 10 spending
		// 30 gives 0 and the event (0, 30).
		playerInfo.gold = Math.Max ( 0, this.gold - gold );

		infoChanged = true;
		
		//-------------
		// notify
		if ( onGoldChanged != null )
			onGoldChanged( this.gold, gold );
	}
	
	
	public void AddDiamond( int diamond ) 
	{
		playerInfo.diamond = Math.Max ( 0, this.diamond + diamond );

		infoChanged = true;
		// Diamond changes are saved at once, unlike gold changes.
		SaveInfos( false );

		//-------------
		// notify
		if ( onDiamondChanged != null )
			onDiamondChanged( this.diamond, diamond );
	}
	public void SpendDiamond( int diamond ) {

		playerInfo.diamond = Math.Max ( 0, this.diamond - diamond );

		infoChanged = true;
		SaveInfos( false );

		//-------------
		// notify
		if ( onDiamondChanged != null )
			onDiamondChanged( this.diamond, diamond );
	}



	//-----------------------------------------------
	// Option method
	public void SetRemindOnFullOfHeart( bool remind )
	{
		playerInfo.remindOnFullOfHeart = remind;
		infoChanged = true;
	}	

	public void SetRemindOnUnblockLevelDelayTimeOver( bool remind )
	{
		playerInfo.remindOnUnblockLevelDelayTime = remind;
		infoChanged = true;
	}	


	//-----------------------------------------------
	public bool AddVirtualMoney( ConstTable.PriceType priceType, int price )
	{
		if ( !CanPayThePrice( priceType, price ) )
			return false;
		
		if ( priceType == ConstTable.PriceType.Cash ) {
			Debug.LogWarning("invalid virtual money type");
			return false;
		}
		
		int virtaulMoney = 0;
		if ( virtualMoney.ContainsKey( priceType ) )
			virtaulMoney = virtualMoney[priceType] + price;
		else {
			virtaulMoney = price;
			// The entry is created as 0 so the later assignment works; it stays 0 if the check
			// below rejects the call.
			virtualMoney.Add( priceType, 0 );
		}
		
		switch( priceType ) {
		case ConstTable.PriceType.Gold:
			if ( gold + virtaulMoney < 0 ) 
				return false;
			break;
		case ConstTable.PriceType.Diamond:
			if ( diamond + virtaulMoney < 0 ) 
				return false;
			break;
		default:
			return false;
		}
		
		
		virtualMoney[priceType] = virtaulMoney;
		// Listeners see the balance with the pending amount applied, although the real balance is
		// unchanged.
		NotifyVirtualMoney( priceType, true );
		return true;
	}
	
	
	public void ApplyVirtualMoney()
	{
		// Each pending value is negated into a price, so pending -50 spends 50 and a positive
		// pending value becomes a negative price that SpendGold or SpendDiamond adds.
		foreach( KeyValuePair<ConstTable.PriceType, int> pair in virtualMoney ) {
			if ( virtualMoney[pair.Key] != 0 )
				PayThePrice( pair.Key, pair.Value * -1 );
		}
		virtualMoney.Clear();
	}
	

	public void ClearVirtualMoney( bool notify )
	{
		// With notify, each nonzero type reports its real balance again, undoing the preview.
		if ( notify ) {
			foreach( KeyValuePair<ConstTable.PriceType, int> pair in virtualMoney ) {
				if ( virtualMoney[pair.Key] != 0 )
					NotifyVirtualMoney( pair.Key, false );
			}
		}

		virtualMoney.Clear();
	}
	
	//---------------------------
	void NotifyVirtualMoney( ConstTable.PriceType priceType, bool addVirtualMoney ) 
	{
		// Example: gold 100, pending -30 gives onGoldChanged(70, -30); when clearing, the real
		// balance is sent with 0.
		int virtualMoneyValue = addVirtualMoney ? virtualMoney[ priceType ] : 0;
		switch( priceType ) {
		case ConstTable.PriceType.Gold:
			if ( onGoldChanged != null )
				onGoldChanged( gold + virtualMoneyValue, virtualMoneyValue );
			break;
		case ConstTable.PriceType.Diamond:
			if ( onDiamondChanged != null )
				onDiamondChanged( diamond + virtualMoneyValue, virtualMoneyValue );
			break;
		}
	}
	
	//-------------------------------


	//-------------------------------------------------------

	public bool   UpgradeSkill( PlayerSkillUpgradeInfo.SkillType skillType )
	{
		// An unseen skill starts at grade 0; this entry stays even if no next grade exists.
		if ( !playerInfo.skillUpgradeInfo.ContainsKey( (int)skillType ) )
			playerInfo.skillUpgradeInfo.Add( (int)skillType, 0 );

		int nextUpgradeGrade = playerInfo.skillUpgradeInfo[ (int)skillType ] + 1;

		// find upgrade info
		PlayerSkillUpgradeInfo.UpgradeInfo upgradeInfo = MonoSingleton<GameData>.Instance.playerSkillUpgradeData.FindUpgradeInfo( skillType, nextUpgradeGrade );
		if ( upgradeInfo == null ) {
			Debug.LogWarning( "no more grade to upgrade skill.");
			return false;
		}

		playerInfo.skillUpgradeInfo[ (int)skillType ] = nextUpgradeGrade;

		// Because AddMaxHeartCount replaces the bonus, the effect value must be the whole bonus at
		// this grade.
		if ( skillType == PlayerSkillUpgradeInfo.SkillType.MaxHeart )
			AddMaxHeartCount( upgradeInfo.skillInfo.skillEffectValue );

		infoChanged = true;
		SaveInfos( false );


		GlobalPlayEvent.SkillUpgrade( skillType, nextUpgradeGrade );

		return true;
	}


	//
	public void AddGameItemCount( GameItemInfo.ItemType itemType, int count ) 
	{
		// The count is clamped at zero; it is neither saved nor announced.
		if ( !playerInfo.gameItemInfo.ContainsKey( (int)itemType ) )
			playerInfo.gameItemInfo.Add( (int)itemType, 0 );
		
		int nextCount = playerInfo.gameItemInfo[ (int)itemType ] + count;
		nextCount = Mathf.Max ( nextCount, 0 );
		
		playerInfo.gameItemInfo[ (int)itemType ] = nextCount;

		infoChanged = true;



		Debug.Log ( string.Format("GameItem:Add> type: {0}, add: {1}, total: {2}", itemType.ToString()
		                         , count, nextCount ) );
	}

	public int	GetGameItemCount( GameItemInfo.ItemType itemType )
	{
		if ( playerInfo.gameItemInfo.ContainsKey( (int)itemType ) )
			return playerInfo.gameItemInfo[ (int)itemType ];

		return 0;
	}

	//-----------------------
	// last play info

	public void SetLevelStart( Level.Info levelInfo, GameModeData.ModeType gameModeType, List<BoosterData.BoosterType> boosters )
	{
		// Valid levels are copied by number and others by file name; the lookup below uses
		// levelInfo's numbers in both cases.
		if ( levelInfo.isValid ) {
			lastPlayedLevel = new Level.Info( levelInfo.levelNumber, levelInfo.subLevelNumber, levelInfo.isBlockLevel );
		}
		else {
			lastPlayedLevel = new Level.Info( levelInfo.fileName );
		}
		lastPlayedLevelGameMode = gameModeType;

		GameModeData.ModeType[] clearedModeTypes = gamePlayInfo.GetClearedGameModes( levelInfo.levelNumber, levelInfo.subLevelNumber );

		// The play counts as a new mode unless this mode is already among the level's cleared
		// modes.
		lastPlayedNewGameMode = true;

		if ( clearedModeTypes != null && clearedModeTypes.Length > 0 ) {
			foreach( GameModeData.ModeType modeType in clearedModeTypes ) {
				if ( modeType == gameModeType ) {
					lastPlayedNewGameMode = false;
					break;
				}
			}
		}

		lastPlayedBoosters = new List<BoosterData.BoosterType>();
		if ( boosters != null )
			lastPlayedBoosters.AddRange( boosters );

		// Starting a level costs one heart and starts the play timer; SetLevelEnd later reads the
		// level and mode stored here.
		DecreaseHeartCount();

		playTimeOfLastPlayedLevel.StartTimer();

		prevClearedLevel = clearedLevel;

		// Fires on every start until the first level is cleared.
		if ( gamePlayInfo.GetClearedLevelCount() == 0 )
			GlobalPlayEvent.FirstLevelStarted();

		infoChanged = true;
	}

	public void SetLevelEnd( bool isSuccess, UserData.LevelPlayedData levelPlayInfo )
	{
		isSuccessOfLastPlayedLevel = isSuccess;

		playTimeOfLastPlayedLevel.StopTimer();

		lastPlayedInfo = new UserData.LevelPlayedData( lastPlayedLevel.levelNumber, lastPlayedLevel.subLevelNumber, (int)lastPlayedLevelGameMode );
		lastPlayedInfo.SetPlayTime( playTimeOfLastPlayedLevel.playTime );
		lastPlayedInfo.CopyPlayInfo( levelPlayInfo, false );		// stage clear info is not enough for last played info

		lastPlayedInfo.clearedGameModeType = (int)lastPlayedLevelGameMode;

		// Progress moves only on success past clearedLevel. Example: cleared 3-1, played 4-2, not
		// a block level, 3 sublevels: the sublevel becomes 2, 2+1 >= 3 makes it the last, so the
		// progress becomes level 4, sublevel 0.
		if ( isSuccess && lastPlayedInfo.levelNumber > clearedLevel ) {

			if ( lastPlayedInfo.subLevelNumber > clearedSubLevel ) {
				gamePlayInfo.SetClearLevelInfo( clearedLevel, lastPlayedInfo.subLevelNumber );
			}

			int subLevelCount = MonoSingleton<LevelFileList>.Instance.GetSubLevelCount( lastPlayedInfo.levelNumber );
			// clearedSubLevel is read after the possible update above.
			bool isSubLevelLast = lastPlayedLevel.isBlockLevel ? clearedSubLevel >= subLevelCount
					                                           : (clearedSubLevel + 1) >= subLevelCount;

			if ( isSubLevelLast ) {
				gamePlayInfo.SetClearLevelInfo( lastPlayedInfo.levelNumber, 0 );
			}
			else if ( clearedLevel + 1 != lastPlayedInfo.levelNumber ) {
				// 블럭 레벨로 클리어했으면 이테이 레벨 자동 클리어
				gamePlayInfo.SetClearLevelInfo( lastPlayedInfo.levelNumber -1, clearedSubLevel );
			}
		}

		gamePlayInfo.SetLastPlayInfo( lastPlayedInfo, isSuccess );

		Debug.Log( string.Format( "MyPlayerInfo> level end.. {0}-{1}-{2}, success: {3}", lastPlayedInfo.levelNumber
		                                                                                , lastPlayedInfo.subLevelNumber
		                                                                                , lastPlayedInfo.gameModeType.ToString()
		                                                                                , isSuccess ) );
	}

	public void UnblockAllLevel( int levelNumber, int subLevelCount, GameModeData.ModeType gameModeType, UserData.UnlockState unblockState, int spendDiamondCount )
	{
		gamePlayInfo.UnblockAllLevel( levelNumber, subLevelCount, gameModeType, unblockState );
		// The spend is not checked with CanPayThePrice; SpendDiamond clamps the balance at zero
		// and saves.
		SpendDiamond( spendDiamondCount );

	}

	public bool HasBoosterSet( BoosterData.BoosterType boosterType )
	{
		// Null until the first SetLevelStart.
		if ( lastPlayedBoosters == null || lastPlayedBoosters.Count == 0 ) {
			return false;
		}

		return lastPlayedBoosters.Contains( boosterType );
	}

	public void ResetPlayInfo()
	{
		// After this IsPlayingTutorialLevel returns false.
		lastPlayedLevel = null;
		lastPlayedInfo = null;
		prevClearedLevel = 0;
	}

	/// <summary>
	/// Clears level progress and last-play state but keeps profile, currency and hearts.
	/// </summary>
	public void ClearGameData()
	{
		prevClearedLevel = 0;

		gamePlayInfo.ClearGameData();
		ResetPlayInfo();

					

		infoChanged = true;
		SaveInfos( false );

		if ( onClearGameData != null )
			onClearGameData();
	}

	public void ClearAllGameData()
	{
		prevClearedLevel = 0;
		runTime = 0;

		// Unlike ClearGameData, this also resets the profile and reapplies defaults before saving.
		playerInfo.Reset();
		gamePlayInfo.ClearGameData();
		ResetPlayInfo();

		SetDefaultInfo();

		infoChanged = true;
		SaveInfos( false );

		if ( onClearGameData != null )
			onClearGameData();
	}

	public void SetToMaxLife() 
	{
		if ( !IsHeartFull() ) {
			// With the count at max, RestartHeartCountTimer stops the timer.
			SetHeartCount( maxHeartCount, DateTime.Now.Ticks );
		}
	}

	public int GetSKillUpgradeGrade( PlayerSkillUpgradeInfo.SkillType skillType )
	{
		if ( !playerInfo.skillUpgradeInfo.ContainsKey( (int)skillType ) )
			return  0;
		else 
			return playerInfo.skillUpgradeInfo[ (int)skillType ];  
	}

	public PlayerSkillUpgradeInfo.SkillInfo FindSkillUpgradeInfo( PlayerSkillUpgradeInfo.SkillType skillType )
	{
		// Null for a skill that has never been upgraded; otherwise the info for the current grade.
		if ( !playerInfo.skillUpgradeInfo.ContainsKey( (int)skillType ) )
			return null;

		return MonoSingleton<GameData>.Instance.playerSkillUpgradeData.FindSKillInfo( skillType, playerInfo.skillUpgradeInfo[ (int)skillType ] );
	}

	//------------------------------------------
	public bool CanPayThePrice( ConstTable.PriceType priceType, int price ) {
		// Reads balances through the singleton instance; other price types return false, and a
		// negative price always passes.
		switch( priceType ) {
		case ConstTable.PriceType.Gold:
			return price <= MonoSingleton<MyPlayerInfo>.Instance.gold;
		case ConstTable.PriceType.Diamond:
			return price <= MonoSingleton<MyPlayerInfo>.Instance.diamond;
		}
		
		return false;
	}

	public bool PayThePrice( ConstTable.PriceType priceType, int price ) {

		if ( !CanPayThePrice(priceType, price) )
			return false;

		switch( priceType ) {
		case ConstTable.PriceType.Gold:
			SpendGold(price);
			break;
		case ConstTable.PriceType.Diamond:
			SpendDiamond(price);
			break;
		default:
			Debug.LogWarning("invalid price type to pay: " + priceType.ToString() );
			return false;
		}

		return true;
	}

	//--------------------------------
	public void SetDailyRewardAccumulate( int dailyAccum ) 
	{
		dailyRewardAccumulate = dailyAccum;
	}

	public void SetDailyRewardReceived( bool received )
	{
		dailyRewardReceived = received;
		dailyRewardCheckTime = DateTime.UtcNow;
	}

	public bool NeedToRefreshDailReward()
	{
		DateTime currTime = DateTime.UtcNow;
		// Compares UTC calendar dates, so a new day in UTC triggers a refresh.
		return ( dailyRewardCheckTime.Year != currTime.Year ||  dailyRewardCheckTime.Month != currTime.Month || dailyRewardCheckTime.Day != currTime.Day );  
	}

	public bool DidPlayTutorial()
	{
		return clearedLevel >= MonoSingleton<GameData>.Instance.gameSetting.worldMap_ShowTutorialLevl;
	}

	public bool IsPlayingTutorialLevel()
	{
		if ( lastPlayedLevel == null )
			return false;

		// Levels below the tutorial threshold count as tutorial levels.
		return lastPlayedLevel.levelNumber < MonoSingleton<GameData>.Instance.gameSetting.worldMap_ShowTutorialLevl;
	}

	//-------------------------------------------
	void OnHeartCountdownTimerOver() 
	{
		// The added heart is not capped; StartHeartCountTimer then starts the next period only if
		// still below max and the timer is idle.
		playerInfo.heartCount += 1;

		StartHeartCountTimer();

		infoChanged = true;

		//-------------
		// notify
		if ( onHeartCountChanged != null )
			onHeartCountChanged(heartCount);
	}	
}
