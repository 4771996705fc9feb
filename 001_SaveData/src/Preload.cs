using System.Collections;
using UnityEngine;

public class Preload : MonoBehaviour {
	public float	andriodShowTime;
	public float	iOSShowTime = 2f;
	public float	win8ShowTime = 2f;

	void Start () {
		QualitySettings.vSyncCount = 1;
		Application.targetFrameRate = 60;
		
		Initialize();

		StartCoroutine(StartToWaitAndLoad());
	}

	IEnumerator StartToWaitAndLoad () {
		float showTime = 0f;
#if PRODUCT_KAKAO || UNITY_EDITOR
		showTime = andriodShowTime;
#else
		showTime = iOSShowTime;
#endif
		yield return new WaitForSeconds(showTime);

		MonoSingleton<AdMobController>.Instance.enabled = false;
		Loading.Load("Login", false);
	}
	
	void Initialize () {
		Debug.Log(string.Format("Total level count: {0}", MonoSingleton<LevelFileList>.Instance.GetLevelCount()));

		SoundManager.obj.Sound_Load();
		
		Debug.Log(string.Format("Sound. eff: {0}, bgm: {1}", !SoundManager.obj.MUTE_EFF, !SoundManager.obj.MUTE_BGM));

		MonoSingleton<WindowList>.Instance.Preload();

		Debug.Log(string.Format("SNS connected: {0}", MonoSingleton<SNS>.Instance.connected));

		InitiazlideOnFirstRun();
		Debug.Log(MonoSingleton<MyPlayerInfo>.Instance.playerName);
	}

	void InitiazlideOnFirstRun () {
		if( false == string.IsNullOrEmpty(MonoSingleton<MyPlayerInfo>.Instance.playerName) ) {
			return;
		}

		MonoSingleton<MyPlayerInfo>.Instance.SetToDefaultUser();

		MySystemInfo.LanguageType lt = MySystemInfo.LanguageType.English;

		switch( Application.systemLanguage ) {
		case SystemLanguage.Korean:		lt = MySystemInfo.LanguageType.korean;		break;
		case SystemLanguage.Japanese:	lt = MySystemInfo.LanguageType.Japan;		break;
		case SystemLanguage.Chinese:	lt = MySystemInfo.LanguageType.China;		break;
		}

		MonoSingleton<MySystemInfo>.Instance.ChangeLanguageType(lt);
	}
}
