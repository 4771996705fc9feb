/*
 * Loads chapter data assets from Resources once in Start and answers chapter lookups from that
 * list. Numbers 1 to 999 are tried and missing assets are skipped, so the list is in ascending
 * order and may have gaps; next and previous mean list neighbours.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterFileList : MonoSingleton<ChapterFileList> {

	private List<ChapterInfo> chapters = new List<ChapterInfo>();
	
	#region Monobehaviour methods
	protected override void OnSingletoneCreated() {
	}
	
	protected override void OnSingletoneWillDelete() {
	}
	
	void Start() {
		LoadFiles();
	}
	#endregion
	
	public void LoadFiles() {
		chapters.Clear();
		
		// preload all chapter_files
		for(int i=1; i<1000; ++i) {
			// The number is padded to three digits, so 7 becomes WorldMap/Chapters/Chapter_007.
			string filePath = string.Format("WorldMap/Chapters/Chapter_{0:D3}", i);
			try {
				ChapterData chapterData = Resources.Load(filePath) as ChapterData;
				if(chapterData != null) {
					chapters.Add(new ChapterInfo(i, chapterData));
				}
			}
			catch {
				// Any exception while loading stops the scan, and the chapters loaded so far are
				// kept.
				break;
			}
		}
		
		Debug.Log(string.Format("pre load chapter count: {0}", chapters.Count));
	}
	
	public int GetChapterCount() {
		return chapters.Count;
	}
	
	public bool HasChapter(int chapterNumber) {
		foreach(var chapter in chapters) {
			if(chapter.chapterNumber == chapterNumber)
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// If chapters 1, 2 and 4 are loaded, the next of 2 is 4. Returns -1 for the last chapter or
	/// for a number that is not loaded.
	/// </summary>
	public int NextChapterNumber(int chapterNumber) {
		for(int i=0; i<chapters.Count; ++i) {
			if(chapters[i].chapterNumber == chapterNumber) {
				if((i+1) < chapters.Count)
					return chapters[i+1].chapterNumber;
			}
		}
		
		return -1;
	}
	
	public int PrevChapterNumber(int chapterNumber) {
		for(int i=0; i<chapters.Count; ++i) {
			if(chapters[i].chapterNumber == chapterNumber) {
				if((i-1) >= 0)
					return chapters[i-1].chapterNumber;
			}
		}
		
		return -1;
	}
	
	public ChapterData FindChapter(int chpaterNumber) {
		foreach(var info in chapters) {
			if(info.chapterNumber == chpaterNumber)
				return info.chapterData;
		}
		
		return null;
	}
	
	/// <summary>
	/// Scans chapters in ascending order and returns the first that holds the level, or -1 if none
	/// does.
	/// </summary>
	public int FindChapterNumberThatHasLevel(int levelNumber) {
		foreach(var chapterInfo in chapters) {
			foreach(ChapterData.LevelData levelData in chapterInfo.chapterData.levelDatas) {
				if(levelData.levelNum == levelNumber)
					return chapterInfo.chapterNumber;
			}
		}
		
		return -1;
	}
	
	
	private class ChapterInfo {
		public int chapterNumber;
		public ChapterData chapterData;
		private ChapterInfo() {}
		public ChapterInfo(int num, ChapterData data) {
			chapterNumber = num;
			chapterData = data;
		}
	}
}
