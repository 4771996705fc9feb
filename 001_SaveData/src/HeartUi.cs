/*
 * Shows the player's heart count and the time until the next heart, or "Full" when the hearts are
 * full. It subscribes to the player info's count-change and countdown events in Start and removes
 * them in OnDestroy. Each count change bounces the count label through its tweeners.
 */
using UnityEngine;

// 하트 카운트와 다운 타이머 시간을 보여준다.
public class HeartUi : MonoBehaviour {
	private const string fullString = "Full";

	public UILabel heartCountUi;
	public UILabel leftTimeUi;

	// leftSeconds는 서버에서 계산되기 때문에 부정확하다. 애니메이션 추정시에는 클라언트의
	// 시간을 사용해야 보정이되는 효과를 낸다.
	private double leftCreationSeconds;

	void OnDestroy() {
		MonoSingleton<MyPlayerInfo>.Instance.onHeartCountChanged -= HeartCountChanged;
		MonoSingleton<MyPlayerInfo>.Instance.heartCountDownTimer.onLeftSeconds -= OnLeftSeconds;
	}

	// Use this for initialization
	void Start () {
		MonoSingleton<MyPlayerInfo>.Instance.onHeartCountChanged += HeartCountChanged;
		MonoSingleton<MyPlayerInfo>.Instance.heartCountDownTimer.onLeftSeconds += OnLeftSeconds;

		HeartCountChanged(MonoSingleton<MyPlayerInfo>.Instance.heartCount);
		RefreshText(false);
	}
	
	void HeartCountChanged (int heartCount) {
		if(heartCountUi != null) {
			heartCountUi.text = heartCount.ToString();			
			// 바운스 함
			RestetTweener(heartCountUi.gameObject, true);
		}		
		RefreshText(true);
		// After a count change from full, the label still reads Full, so it is refilled with the
		// full creation time. While hearts are still full, OnLeftSeconds returns at once and Full
		// stays.
		if(leftTimeUi.text == fullString) {
			OnLeftSeconds(MonoSingleton<GameData>.Instance.gameSetting.heartCreationTime);
		}
	}
	
	private void RestetTweener(GameObject o, bool start) {
		UITweener[] tweeners = o.GetComponents<UITweener>();
		foreach(UITweener t in tweeners) {
			// Rewinding before enabling restarts a tween that is already running.
			t.ResetToBeginning();
			if(start) t.enabled = true;
		}
	}

	private void RefreshText(bool onlyCheckFull) {
		if(MonoSingleton<MyPlayerInfo>.Instance.IsHeartFull()) {
			leftTimeUi.text = fullString;
		}
		else if(!onlyCheckFull) {
			OnLeftSeconds(MonoSingleton<MyPlayerInfo>.Instance.heartCountDownTimer.leftSeconds);
		}
	}
	
	private void OnLeftSeconds(int seconds) {
		if(MonoSingleton<MyPlayerInfo>.Instance.IsHeartFull())
			return;
		
		leftTimeUi.text = UtilFunctions.SecondsToString(seconds);
		if(string.IsNullOrEmpty(leftTimeUi.text)) {
			Debug.LogWarning(string.Format("heart time null... time: {0}", seconds));
		}
	}
}
