/*
 * Holds one button per game mode and a selection image that blinks over the chosen mode. Awake
 * binds each button by its array index. SelectGameMode moves the image and stops the blink, and
 * Update restarts it on the next frame if the image is active. A click shows the image, selects
 * the mode and raises onSelectGameMode.
 */
using UnityEngine;
using System.Collections;

// 게임 모드를 선택하고, 선택된 모드 위에 선택 이미지가 깜빡거리도록 한다.
public class GameModeSelectUi : MonoBehaviour {
	public delegate void OnSelectGameMode(GameModeData.ModeType gameModeType);
	public event OnSelectGameMode onSelectGameMode;

	public GameModeData.ModeType selectedGameModeType { get; private set; }
	public GameObject[] gameModeUis; // length == 3
	public GameObject selectedGameModeUi;
	private bool startBlink;
	
	// method ==================================================================
	void Awake() {
		for(int n = 0; n < gameModeUis.Length; n++) {
			GameObject gameModeUi = gameModeUis[n];
			UIButton uiButton = gameModeUi.GetComponent<UIButton>();
			
			if(uiButton) {
				// Array index n is cast to the mode type, so the order of gameModeUis must match
				// the enum values. Indices outside the three cases get no handler.
				switch((GameModeData.ModeType)n) {
				case GameModeData.ModeType.Normal:
					EventDelegate.Set(uiButton.onClick, OnGameModeClicked_Normal);
					break;
				case GameModeData.ModeType.Nightmare:
					EventDelegate.Set(uiButton.onClick, OnGameModeClicked_Nightmare);
					break;
				case GameModeData.ModeType.Hardcore:
					EventDelegate.Set(uiButton.onClick, OnGameModeClicked_Hardcore);
					break;
				}
			}
		}
		selectedGameModeUi.SetActive(false);
	}

	public void SetGameMode(GameModeData.ModeType gameMode, bool showSelectImage = true) {
		for(int n = 0; n < gameModeUis.Length; n++) {
			// Every mode whose index is at or below the given mode's value stays visible, and the
			// rest are hidden.
			bool active = n <= (int)gameMode;
			gameModeUis[n].SetActive(active);
		}
		selectedGameModeUi.SetActive(showSelectImage);
		SelectGameMode(gameMode);
	}
	
	public void EanbleGameMode(GameModeData.ModeType gameMode) {
		gameModeUis[(int)gameMode].SetActive(true);
	}
	
	public void SelectGameMode(GameModeData.ModeType gameMode) {
		selectedGameModeType = gameMode;
		selectedGameModeUi.transform.position = gameModeUis[(int)gameMode].transform.position;
		// The coroutine is started and stopped by its name string, which StopCoroutine needs in
		// order to find it.
		StopCoroutine("BlinkImage");
		startBlink = selectedGameModeUi.activeSelf;
	}

	void Update() {
		if(startBlink) {
			startBlink = false;
			StartCoroutine("BlinkImage");
		}
	}

	// events callback ========================================
	private void OnGameModeClicked(GameModeData.ModeType gameMode) {
		selectedGameModeUi.SetActive(true);
		SelectGameMode(gameMode);

		// event
		if(onSelectGameMode != null) {
			onSelectGameMode(selectedGameModeType);
		}
	}

	// coroutine
	IEnumerator BlinkImage() {
		// Each phase lasts 0.1 seconds, giving about five on-off cycles a second.
		float showTime = 0.1f;
		float hideTime = 0.1f;

		float timer = 0.0f;
		bool isShowTime = true;
		while(true) {
			yield return null;
			timer += Time.deltaTime;
			
			if(isShowTime) {
				if(timer >= showTime) {
					selectedGameModeUi.SetActive(false);
					isShowTime = !isShowTime;
					timer = 0;
				}
			} else {
				if(timer >= hideTime) {
					selectedGameModeUi.SetActive(true);
					isShowTime = !isShowTime;
					timer = 0;
				}
			}
		}
	}

	// UI events...
	public void OnGameModeClicked_Normal() {
		OnGameModeClicked(GameModeData.ModeType.Normal);
	}
	
	public void OnGameModeClicked_Nightmare() {
		OnGameModeClicked(GameModeData.ModeType.Nightmare);
	}
	
	public void OnGameModeClicked_Hardcore() {
		OnGameModeClicked(GameModeData.ModeType.Hardcore);
	}
}
