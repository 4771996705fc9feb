/*
 * Drives the chapter pages of the map. Chapter objects are built on demand from the chapter list
 * singleton, one is kept as current, and moves slide between neighbours. Init or Refresh must run
 * first; they pick the chapter holding a given level and show it without animation. A move tweens
 * both pages sideways, counts both tween ends, then a frame later swaps currentChapter and raises
 * onChapterMove(true). OpenAndMoveToLevel waits for that event when the target level is in the
 * next chapter, then forwards the opened level number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChapterManager : MonoBehaviour {
	public delegate void OnLevelClicked(Chapter chapter, Level level);
	public event OnLevelClicked onLevelClicked;
	
	public delegate void OnChapterMove(bool moveDone, bool isMoveToLeft);
	public event OnChapterMove onChapterMove;
	
	public delegate void OnMoveToNextLevelDone(int levelNumber);
	public event OnMoveToNextLevelDone onMoveToNextLevelDone;
	
	public Transform chapterParent;
	public Chapter chapterPrefab;
	public GameObject playablePos;
	/// <summary>
	/// Keeps naming the outgoing chapter for the whole slide; it changes only in
	/// StartToChapterMoveFinished.
	/// </summary>
	public Chapter currentChapter	{	get;	private set;	}
	public List<Chapter> chapters	{	get;	private set;	}
	
	public float moveAnimTime = 0.5f;
	
	/// <summary>
	/// Set from MoveChapter until the swap one frame after both tweens end, and move requests are
	/// dropped meanwhile. Temp_CheckMoveChapter clears it if it stays set for more than two
	/// seconds.
	/// </summary>
	private bool isChapterMoving;
	private int lastPlayedLevelNumber;
	private int playableLevelNumber;
	
	// move chapter
	private int moveChapterObjectCount;
	/// <summary>
	/// Holds the incoming chapter during a slide; it becomes current once moveChapterObjectCount,
	/// set to 2 per move, reaches zero.
	/// </summary>
	private Chapter newChapterToMove;
	
	// temp info on moveToLevel
	private int tempIfno_moveToLevel;
	
	#region monobehaviour methods
	/// <summary>
	/// Resets the move state and shows the chapter that contains lastPlayedLevelNumber without a
	/// slide, since currentChapter is null. Only a newly created chapter gets Init with the mode
	/// numbers, and a cached one keeps its state. Each call also starts another watchdog coroutine.
	/// </summary>
	public void Init(int lastPlayedLevelNumber, int playableLevelNumber, int moveLevelNumber, int clearGameModeLevelNumber) {
		if(chapters == null)
			chapters = new List<Chapter>();
		
		playablePos.SetActive(false);
		
		currentChapter = null;
		isChapterMoving = false;
		moveChapterObjectCount = 0;
		newChapterToMove = null;
		this.lastPlayedLevelNumber = lastPlayedLevelNumber;
		this.playableLevelNumber = playableLevelNumber;
		
		bool created = false;
		Chapter chapter = GetChapterThatHasLevel(lastPlayedLevelNumber, out created);
		
		if(created) {
			chapter.Init(lastPlayedLevelNumber, playableLevelNumber, moveLevelNumber, clearGameModeLevelNumber);
		}
		
		SetCurrentChapter(chapter, false);
		StartCoroutine(Temp_CheckMoveChapter());
	}
	
	/// <summary>
	/// Needs a prior Init, and treats the playable level as the last played one. If the level now
	/// lives in another chapter, the old one is refreshed and hidden and currentChapter is nulled,
	/// so SetCurrentChapter switches at once instead of sliding.
	/// </summary>
	public void Refresh(int playableLevelNumber) {
		if(chapters == null || chapters.Count == 0) {
			Debug.LogWarning("ChapterManager> refresh.. not initialized..");
			return;
		}
		
		this.lastPlayedLevelNumber = playableLevelNumber;
		this.playableLevelNumber = playableLevelNumber;
		
		Chapter oldChapter = currentChapter;
		
		bool created = false;
		Chapter newChatper = GetChapterThatHasLevel(playableLevelNumber, out created);
		
		// 다음 챕터가 playable level을 가지고 있을 때, 이전 챕터를 숨겨주기위해서.. 미리 setactive true..
		newChatper.gameObject.SetActive(true);
		
		if(newChatper != oldChapter) {
			oldChapter.Refresh(playableLevelNumber);
			oldChapter.gameObject.SetActive(false);
			currentChapter = null;
			
			if(created)
				newChatper.Init(lastPlayedLevelNumber, playableLevelNumber, 0, 0);
			else
				newChatper.Refresh(playableLevelNumber);
		}
		else {
			newChatper.Refresh(playableLevelNumber);
		}
		
		SetCurrentChapter(newChatper, false);
	}
	
	private Chapter GetChapterThatHasLevel(int levelNumber, out bool created) {
		int chapterNumber = MonoSingleton<ChapterFileList>.Instance.FindChapterNumberThatHasLevel(levelNumber);
		
		// An unknown level gives -1 from the chapter list, so it falls back to chapter 1 with a
		// warning.
		if(chapterNumber <= 0) {
			chapterNumber = 1;
			Debug.LogWarning(string.Format("fail to find the current chapter... playable level: {0}", levelNumber));
		}
		
		return GetChapter(chapterNumber, out created);
	}
	
	/// <summary>
	/// Compares isChapterMoving with the value seen on earlier frames. If it stays true for more
	/// than 2 seconds, it is forced back to false so that moves are accepted again.
	/// </summary>
	IEnumerator Temp_CheckMoveChapter() {
		bool isMoving = isChapterMoving;
		float checkTime = 0f;
		
		while(true) {
			if(isMoving)  {
				if(!isChapterMoving) {	// stop chapters moving
					isMoving = false;
					checkTime = 0f;
				}
				else {
					checkTime += Time.deltaTime;
					if(checkTime > 2f) {	// force init
						isMoving = false;
						isChapterMoving = false;
						checkTime = 0f;
					}
				}
			}
			else {
				if(isChapterMoving){	// start chapter moving
					isMoving = true;
					checkTime = 0f;
				}
			}
			
			yield return null;
		}
	}
	#endregion
	
	/// <summary>
	/// Clears each cached chapter and empties the list; the playablePos marker is destroyed, not
	/// just hidden.
	/// </summary>
	public void Clear() {
		currentChapter = null;
		
		Destroy(playablePos);
		
		foreach(Chapter chapter in chapters) {
			chapter.Clear();
		}
		
		chapters.Clear();
	}
	
	public bool HasChapter(int chapterNumber) {
		return MonoSingleton<ChapterFileList>.Instance.HasChapter(chapterNumber);
	}
	
	/// <summary>
	/// Returns false only when the level is outside the current chapter and no later chapter
	/// exists. A target in the current chapter opens at once; otherwise it is stored in
	/// tempIfno_moveToLevel and opened after the slide.
	/// </summary>
	public bool OpenAndMoveToLevel(int toLevel) {
		if(currentChapter.HasLevel(toLevel)) {
			currentChapter.onMoveToNextLevelDone += MoveToNextLevelDone;
			currentChapter.OpenAndMoveToLevel(toLevel, this.playablePos);
		}
		else { // change chapter
			if(MonoSingleton<ChapterFileList>.Instance.NextChapterNumber(currentChapter.chapterNumber) <= 0) {
				Debug.Log("no more chapter to play..");
				return false;
			}
			
			tempIfno_moveToLevel = toLevel;
			onChapterMove += ChapterMoveForNextLevelDone;
			MoveToNextChapter();
			
			// currentChapter still names the old chapter here, because the swap happens when the
			// slide finishes, so the next chapter's number is sent.
			GlobalPlayEvent.NewChapterOpend(MonoSingleton<ChapterFileList>.Instance.NextChapterNumber(currentChapter.chapterNumber));
		}
		
		return true;
	}
	
	/// <summary>
	/// Also receives the moveDone false call when the slide starts, and ignores it. It unsubscribes
	/// on completion, so later manual moves do not reopen the level.
	/// </summary>
	void ChapterMoveForNextLevelDone (bool moveDone, bool isMoveToLeft) {
		if(!moveDone)
			return;
		
		onChapterMove -= ChapterMoveForNextLevelDone;
		
		currentChapter.onMoveToNextLevelDone += MoveToNextLevelDone;
		currentChapter.OpenAndMoveToLevel(tempIfno_moveToLevel, this.playablePos);
	}
	
	/// <summary>
	/// Unsubscribes before forwarding the level that the chapter now marks as current.
	/// </summary>
	void MoveToNextLevelDone () {
		currentChapter.onMoveToNextLevelDone -= MoveToNextLevelDone;
		if(onMoveToNextLevelDone != null)
			onMoveToNextLevelDone(currentChapter.currentLevel.levelNumber);
	}
	
	/// <summary>
	/// Ignored during a slide or when no later chapter is loaded. Passing true makes the current
	/// page exit left while the next enters from the right. A chapter that fails to load is logged
	/// and nothing moves.
	/// </summary>
	public void MoveToNextChapter() {
		if(isChapterMoving) {
			Debug.Log("chapter is moving.");
			return;
		}
		
		int nextChapterNumber = MonoSingleton<ChapterFileList>.Instance.NextChapterNumber(currentChapter.chapterNumber);
		if(nextChapterNumber > 0) {
			bool created = false;
			Chapter nextChapter = GetChapter(nextChapterNumber, out created);
			if((bool)nextChapter) {
				if(created) {
					nextChapter.Init(lastPlayedLevelNumber, playableLevelNumber, 0, 0);
				}
				
				SetCurrentChapter(nextChapter, true);
			}
			else {
				Debug.LogWarning(string.Format("ChapterManager> move.. fail to get chapter: {0}", nextChapterNumber));
			}
		}
	}
	
	/// <summary>
	/// Mirrors MoveToNextChapter for the previous chapter and passes false, so the pages slide
	/// right.
	/// </summary>
	public void MoveToPrevChapter() {
		if(isChapterMoving) {
			Debug.Log("chapter is moving.");
			return;
		}
		
		int prevChapterNumber = MonoSingleton<ChapterFileList>.Instance.PrevChapterNumber(currentChapter.chapterNumber);
		if(prevChapterNumber > 0) {
			bool created = false;
			Chapter prevChapter = GetChapter(prevChapterNumber, out created);
			if((bool)prevChapter) {
				if(created) {
					prevChapter.Init(lastPlayedLevelNumber, playableLevelNumber, 0, 0);
				}
				
				SetCurrentChapter(prevChapter, false);
			}
			else {
				Debug.LogWarning(string.Format("ChapterManager> move.. fail to get chapter: {0}", prevChapterNumber));
			}
		}
	}
	
	public void UnlockAllLevels() {
		foreach(Chapter chapter in chapters) {
			chapter.UnlockAllLevels();
		}
	}
	#region private methods
	/// <summary>
	/// Does nothing when newChapter is already current. With no current chapter the new one is
	/// shown at once; otherwise a slide starts and currentChapter switches later. The marker is
	/// hidden and placed again only when the new chapter holds lastPlayedLevelNumber.
	/// </summary>
	private void SetCurrentChapter(Chapter newChapter, bool isMoveToLeft) {
		if(currentChapter != newChapter) {
			if(currentChapter != null) {
				MoveChapter(newChapter, isMoveToLeft);
			}
			else {
				currentChapter = newChapter;
				currentChapter.gameObject.SetActive(true);
				isChapterMoving = false;
			}
			
			playablePos.SetActive(false);
			if(newChapter.HasLevel(lastPlayedLevelNumber))
				newChapter.SetCurrentLevelMark(playablePos);
		}
	}
	
	private void MoveChapter(Chapter newChapter, bool isMoveToLeft) {
		// The offset is eight screen widths. With Screen.width 800 and a move to the left, the old
		// page goes to x−6400 while the new one starts at x+6400 and tweens to the old page's
		// position.
		int moveWidth = isMoveToLeft? -8 : 8;
		
		Vector3 currChapterPos = currentChapter.transform.localPosition; 
		currentChapter.MoveAnim(currChapterPos + new Vector3(Screen.width * moveWidth, 0, 0), UITweener.Method.Linear, moveAnimTime);
		currentChapter.onTweenPositionFinished += ChapterMoveFinished;
		
		moveWidth *= -1;
		
		newChapter.transform.localPosition = currChapterPos + new Vector3(Screen.width * moveWidth, 0, 0);
		newChapter.gameObject.SetActive(true);
		newChapter.MoveAnim(currChapterPos, UITweener.Method.Linear, moveAnimTime);
		newChapter.onTweenPositionFinished += ChapterMoveFinished;
		
		isChapterMoving = true;
		// Both pages report through onTweenPositionFinished, so two ends are awaited. Listeners
		// get onChapterMove(false, direction) as the slide begins.
		moveChapterObjectCount = 2;
		newChapterToMove = newChapter;
		
		if(onChapterMove != null) {
			onChapterMove(false, isMoveToLeft);
		}
	}
	
	/// <summary>
	/// Each page unsubscribes as its tween ends, and only the second end schedules the swap.
	/// </summary>
	private void ChapterMoveFinished(Chapter chapter) {
		chapter.onTweenPositionFinished -= ChapterMoveFinished;
		
		moveChapterObjectCount -= 1;
		
		if(moveChapterObjectCount > 0) return;
		
		StartCoroutine(StartToChapterMoveFinished());
	}
	
	/// <summary>
	/// Waits one frame, then hides the old page and makes the incoming one current. The direction
	/// argument is always false here. isChapterMoving is cleared last, so move calls made from
	/// onChapterMove listeners are still dropped.
	/// </summary>
	private IEnumerator StartToChapterMoveFinished() {
		yield return null;
		
		currentChapter.gameObject.SetActive(false);
		currentChapter = newChapterToMove;
		newChapterToMove = null;
		
		if(onChapterMove != null) {
			onChapterMove(true, false);
		}
		
		isChapterMoving = false;
	}
	
	/// <summary>
	/// Returns the cached chapter with that number, deactivated, with created set to false.
	/// Otherwise it clones the prefab under chapterParent, loads its data and caches it with
	/// created set to true. A failed load destroys the clone and returns null.
	/// </summary>
	private Chapter GetChapter(int chapterNumber, out bool created) {
		created = false;
		
		foreach(Chapter chapter in chapters) {
			if(chapter.chapterNumber == chapterNumber) {
				chapter.gameObject.SetActive(false);
				return chapter;
			}
		}
		
		GameObject clone = NGUITools.AddChild(chapterParent.gameObject, chapterPrefab.gameObject);
		clone.SetActive(false);
		
		Chapter newChapter = clone.GetComponent<Chapter>();
		newChapter.chapterNumber = chapterNumber;
		
		if(newChapter.LoadFromFile(false) == false) {
			Destroy(clone);
			return null;
		}
		
		// Each chapter is subscribed once, when it is created, so a cached chapter does not
		// forward clicks twice.
		newChapter.onLevelClicked += LevelClicked;
		chapters.Add(newChapter);
		
		created = true;
		return newChapter;
	}
	
	private void LevelClicked(Chapter chapter, Level level) {
		if(onLevelClicked != null) {
			onLevelClicked(chapter, level);
		}
	}
	#endregion
}
