/*
 * Drives the world map option menu: ShowOptions opens or closes the "OptionWindow" popup through
 * WindowList while playing the background tween forward or back, with a separate easing each way.
 * When that tween finishes, OnBGTweenFinished reveals the function buttons if the menu is open, or
 * deactivates the background if it is closed. The sound buttons toggle SoundManager's mute flags
 * and resync their sprites. The help button spawns a tip card whose end message waits for its
 * tween before hiding the cover.
 */
using UnityEngine;
using System.Collections;

public class WorldMapOptionUi : MonoBehaviour {

	public GameObject mainButton;
	public GameObject bg;
	public GameObject functionsPanel;

	public UITweener.Method bgShowMethod;
	public UITweener.Method bgHideMethod;
	
	public UISprite bgmSprite;
	public UISprite sfxSprite;

	public GameObject helpPrefab;
	public GameObject helpCover;
	
	public bool opened
	{
		get;
		private set;
	}



	private GameObject help;
	
	private UITweener bgTweener;

	GameObject prevFallThrough;

	void Start() {
		bgTweener = bg.GetComponent<UITweener>();

		bgTweener.enabled = false;
		// The handler is added as persistent rather than one-shot, so it runs after every open and
		// close tween.
		EventDelegate.Add(bgTweener.onFinished, OnBGTweenFinished, false);
		bg.SetActive(false);
		functionsPanel.gameObject.SetActive(false);

		RefreshBGMSprite();
		RefreshSfxSprite();

		if(helpPrefab == null || helpCover == null) {
			Debug.LogWarning("check help objects.....!!!");
		}
		opened = false;
	}

	public void ShowOptions(bool show) {
		if (show) {
			bg.SetActive(true);
			bgTweener.method = bgShowMethod;
			MonoSingleton<WindowList>.Instance.Show("OptionWindow", true);
		}
		else {
			// Closing hides the function buttons right away instead of waiting for the tween.
			SowOptionButtons(false);
			bgTweener.method = bgHideMethod;
			MonoSingleton<WindowList>.Instance.HideShowingWindows(true);
		}

		bgTweener.Play(show);

		opened = show;
	}

	void SowOptionButtons(bool show) {
		functionsPanel.gameObject.SetActive(show);
		Singleton<WorldMapTest>.Instance.ShowTestPanel(show);
	}

	public void OnBGTweenFinished() {
		if (opened) {
			SowOptionButtons(true);
		}
		else {
			bg.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets both the sprite and the parent button's normalSprite, so the button's normal state
	/// keeps showing the current mute state.
	/// </summary>
	void RefreshBGMSprite() {
		string spriteName = SoundManager.obj.MUTE_BGM ? "button_music_off" : "button_music_on";
		UIButton button = bgmSprite.transform.parent.GetComponent<UIButton>();
		if(button) {
			button.normalSprite = spriteName;
		}
		bgmSprite.spriteName = spriteName;
	}

	void RefreshSfxSprite() {
		string spriteName = SoundManager.obj.MUTE_EFF ? "button_sound_off" : "button_sound_on";
		UIButton button = sfxSprite.transform.parent.GetComponent<UIButton>();
		if(button) {
			button.normalSprite = spriteName;
		}
		sfxSprite.spriteName = spriteName;
	}

	void DisableHelp() {
		help = null;

		helpCover.SetActive(false);
	}
	
	/// <summary>
	/// The tip card calls this back at its end; if the help object has a tween, the cover stays
	/// until that tween stops or the object is destroyed.
	/// </summary>
	void HelpEndMessage() {
		UITweener tweener = help.GetComponent<UITweener>();
		if(tweener) {
			StartCoroutine(CheckHelpAnimEnd(tweener));
		}
		else {
			DisableHelp();
		}
	}

	IEnumerator CheckHelpAnimEnd(UITweener tweener) {
		while(true) {
			yield return null;
			if(tweener == null || tweener.enabled == false) {
				break;
			}
		}
		
		DisableHelp();
	}
	
	
	#region Handle Button Event.

	void OnOptionWindowCloseClicked(GameObject obj) {
		ShowOptions(false); 
	}


	void OnBGMClicked() {
		SoundManager.obj.MuteSet_BGM();
		RefreshBGMSprite();
	}

	void OnSfxClicked() {
		SoundManager.obj.MuteSet_EFF();
		RefreshSfxSprite();
	}
	
	void OnHelpClicked() {
		helpCover.SetActive(true);
		help = NGUITools.AddChild(helpCover, helpPrefab);
		
		help.GetComponent<TipCard>().SetMessage(gameObject, "HelpEndMessage");
	}
	
	void OnMainButtonClicked() {
		ShowOptions(!opened);
	}

	void OnCloseOptionClicked() {
		ShowOptions(false);
	}


	#endregion
}
