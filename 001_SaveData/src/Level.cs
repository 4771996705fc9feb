/*
 * A level button on the chapter map. It holds its Info (number, block flag, optional file name),
 * shows the number on an NGUI label, and switches sprite, colour and collider with its State.
 * Controls are looked up lazily on enable or in SetLevelNumber, and label text is written one
 * frame later by a coroutine. An optional pooled ImageScoreList shows how many game modes are
 * cleared, and clicks are forwarded through onClicked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Level : MonoBehaviour {
	public delegate void OnClicked(Level level);
	public event OnClicked onClicked;
	
	public enum State {
		Played, Playable, Lock, Invalid
	}
	
	/// <summary>
	/// Serializable so levelInfo can be edited in the Inspector, where subLevelNumber and fileName
	/// are hidden.
	/// </summary>
	[Serializable]
	public class Info {
		public static readonly string FileFormat = "level_{0:D3}";
		public static readonly string SubFileFormat = "level_{0:D3}_{1}";
		
		public bool isBlockLevel;
		public int levelNumber;
		
		[HideInInspector]
		public int subLevelNumber;
		[HideInInspector]
		public string fileName;
		
		/// <summary>
		/// An explicit fileName wins. Otherwise block level 7, sub 2 gives level_007_2, and a
		/// normal level 7 gives level_007.
		/// </summary>
		public string levelFileName {
			get {
				if(!string.IsNullOrEmpty(fileName))
					return fileName;
				
				if(isBlockLevel)
					return string.Format(SubFileFormat, levelNumber, subLevelNumber);
				else
					return string.Format(FileFormat, levelNumber);
			}
		}
		
		public bool isValid	{
			get {
				return levelNumber > 0;
			}
		}
		
		public Info() {
			levelNumber = 0;
			subLevelNumber = 0;
		}
		
		public Info(int levelNumber) {
			this.levelNumber = levelNumber;
			this.subLevelNumber = 0;
		}
		
		public Info(int levelNumber, int subLevelNumber, bool isBlockedLevel) {
			this.levelNumber = levelNumber;
			this.subLevelNumber = subLevelNumber;
			this.isBlockLevel = isBlockedLevel;
		}
		
		public Info(string fileName) {
			this.fileName = fileName;
		}
		
		/// <summary>
		/// Clears only the two numbers; isBlockLevel and fileName keep their values.
		/// </summary>
		public void Reset() {
			levelNumber = 0;
			subLevelNumber = 0;
		}
	}
	
    private const string enableImageName = "level_button_enable";
    private const string disableImageName = "level_button_disable";

    private const string enableBlockedImageName = "level_buttonBig_enable";
    private const string disableBlockedImageName = "level_buttonBig_disable";
	
    public Level.Info levelInfo;
	
	private UIButtonColor button;
	private UISprite buttonSprite;
	private UILabel label;
	
	public ImageScoreList imageScoreList {
		get;
		private set;
	}
	
	public int levelNumber	{
		get { return levelInfo.levelNumber; }
	}
	
	public State state	{	get; private set;	}

	#region monobehaviour methods
	/// <summary>
	/// The label is written only if FindControls found one. RefreshState runs here because SetState
	/// skips it while the button is missing.
	/// </summary>
	void OnEnable() {
		FindControls();
		
		if(label)
			RefreshLabelTextOnNextFrame(levelInfo.levelNumber.ToString());
		
		RefreshState();
	}
	#endregion
	
	/// <summary>
	/// Removes every UITweener on this object and returns the score list to the pool.
	/// </summary>
	public void Clear() {
		UITweener[] tweeners = gameObject.GetComponents<UITweener>();
		foreach(UITweener tweener in tweeners) {
			Destroy(tweener);
		}
		
		if(imageScoreList != null) {
			PoolManager.Despawn(imageScoreList.gameObject);
			imageScoreList = null;
		}
	}
	
	public void SetState(State state) {
		// A repeat call with the same state does nothing. Before the controls exist only the field
		// changes, and OnEnable applies it later.
		if(this.state == state) return;
		
		this.state = state;
		
		if(button != null) {
			RefreshState();
		}
	}
	
	public void SetLevelNumber(int levelNumber, bool isBlockedLevel) {
		FindControls();
		
		// A number of zero or less shows red dashes through NGUI colour markup and leaves
		// levelInfo and the object name unchanged.
		if(levelNumber <= 0) {
			RefreshLabelTextOnNextFrame("[FF0000]---[-]");
			Debug.LogWarning(string.Format("invalid level number: {0}", levelNumber));
			return;
		}
		
		levelInfo.levelNumber = levelNumber;
		levelInfo.isBlockLevel = isBlockedLevel;
		
		string levelName = "";
		if(isBlockedLevel)
			levelName = string.Format("Level_{0:D3}_b", levelNumber);
		else
			levelName = string.Format("Level_{0:D3}", levelNumber);
		
		// The object name becomes, for example, Level_012, or Level_012_b for a block level.
		name = levelName;
		
		// Coroutines cannot start on an inactive object, so an inactive button relies on OnEnable
		// to write its label.
		if(NGUITools.GetActive(gameObject) && label != null)
			RefreshLabelTextOnNextFrame(levelNumber.ToString());
	}
	
	public void SetImageScoreList(ImageScoreList imageScoreList) {
		this.imageScoreList = imageScoreList;
		// The list starts hidden, and SetLevelClearedGameMode shows it.
		this.imageScoreList.gameObject.SetActive(false);
	}
	
	public void SetLevelClearedGameMode(GameModeData.ModeType clearedGameMode) {
		imageScoreList.gameObject.SetActive(true);
		// The count is the enum value plus one, so a ModeType of value 0 shows one clear.
		imageScoreList.SetLevelClearCount((int)clearedGameMode + 1);
	}
	
	public void SetLevelClearedGameModeToNone() {
		imageScoreList.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Returns the score list's enumerator without running it; the caller must run it as a
	/// coroutine.
	/// </summary>
	public IEnumerator PlayLastGameModeCleard(GameModeData.ModeType gameMode) {
		SetLevelClearedGameMode(gameMode);
		return imageScoreList.PlayLastGameModeCleard(gameMode);
	}
	
	#region private methods
	private void FindControls() {
		// label serves as the cache flag. The sprite and label are searched once, under the
		// UIButtonColor on this object.
		if(label != null) return;
		
		button = GetComponent<UIButtonColor>();
		buttonSprite = button.GetComponentInChildren<UISprite>();
		label = button.GetComponentInChildren<UILabel>();
	}
	
	private void RefreshLabelTextOnNextFrame(string text) {
		StartCoroutine(StartRefreshLabelTextOnNextFrame(text));
	}
	
	IEnumerator StartRefreshLabelTextOnNextFrame(string text) {
		yield return null;
		
		if(label.text != null) {
			label.text = text;
		}
	}
	
	private void RefreshState() {
		if(buttonSprite == null) return;
		
		string enableImage = this.levelInfo.isBlockLevel? enableBlockedImageName : enableImageName;
		string disableImage = this.levelInfo.isBlockLevel? disableBlockedImageName : disableImageName;
		
		bool enable = true;
		string spriteName = enableImage;
		
		// Played and Playable keep the enabled sprite. Lock and Invalid switch to the disabled
		// sprite and turn the collider off, so those buttons get no clicks. Block levels use the
		// big sprite names.
		switch(state) {
        	case State.Played: // played
				break;
			case State.Playable:
				break;
        	case State.Lock:
				spriteName = disableImage;
				enable = false;
				break;
        	case State.Invalid:
				spriteName = disableImage;
				enable = false;
				break;
		}
		
		button.SetState(enable ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
		buttonSprite.spriteName = spriteName;
		
		button.collider.enabled = enable;
	}
	
	/* custom on click send message... */
	private void OnClick() {
		if(onClicked != null) {
			onClicked(this);
		}
	}
	#endregion
}
