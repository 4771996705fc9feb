/*
 * Loads the language and the intro-played flag from PlayerPrefs in Start, with English as the
 * default, and writes both back through SaveInfos whenever either changes.
 */
using UnityEngine;
using SaveData;

public class MySystemInfo : MonoSingleton<MySystemInfo>
{
	public enum LanguageType
	{
		None,
		korean,		
		English,	
		Japan,
		China,
	}

	public delegate void OnLanguageChanged(MySystemInfo.LanguageType languageType);
	public OnLanguageChanged onLanguageChanged;

	public int test_fail_count_serialization_playerinfo = 0;
	public bool test_serialization_playerinfo_last_fail = false;
	public bool test_fail_serialization_gamePlayerinfo = false;

	public MySystemInfo.LanguageType		languageType	{ get; private set; }
	public bool								introPlayed		{ get; private set; }
	public long								snsLastFeedTime { get; private set; }


	protected override void OnSingletoneCreated()
	{

	}

	protected override void OnSingletoneWillDelete()
	{
		
	}



	void Start()
	{
		LoadInfos();
	}

	void LoadInfos()
	{
		// A missing key reads as 0, which casts to None and falls to English below.
		languageType = (MySystemInfo.LanguageType)PlayerPrefs.GetInt( "languageType" );
		introPlayed = PlayerPrefs.GetInt( "introPlayed" ) > 0;
		

		if ( languageType == LanguageType.None )
			languageType = LanguageType.English;

		Debug.Log( string.Format("language: {0}", MonoSingleton<MySystemInfo>.Instance.languageType ) );
	}

	void SaveInfos()
	{
		PlayerPrefs.SetInt( "languageType", (int)languageType );
		PlayerPrefs.SetInt( "introPlayed", introPlayed ? 1 : 0 );
		PlayerPrefs.Save();
	}
	

	public void ChangeLanguageType( LanguageType lType )
	{
		languageType = lType;
		// The string table refreshes before the save and before listeners run, so listeners see
		// refreshed strings.
		MonoSingleton<StringTable>.Instance.Refresh();

		SaveInfos();


		Debug.Log( string.Format( "language type changed to {0})", languageType ) );

		if ( onLanguageChanged != null )
			onLanguageChanged( languageType );
	}
	
	public void SetIntroPlayed()
	{
		// Skips a PlayerPrefs write when the flag is already set.
		if ( introPlayed )
			return;

		introPlayed = true;
		SaveInfos();
	}

	public void RefreshSnsFeedTime( long feedTime )
	{
		// SaveInfos writes only languageType and introPlayed.
		snsLastFeedTime = feedTime;
		SaveInfos();
	}
}
