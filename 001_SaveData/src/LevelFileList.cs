/*
 * Indexes level data files at startup. Start first scans level numbers from 1 upward, looking for
 * either one level_NNN file or numbered sub files, and then parses every found file into a
 * LevelInfo keyed by file name. Queries answer only from these two dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelFileList : MonoSingleton<LevelFileList> {

	private const int MaxSubLevel = 10;
	
	private Dictionary<int, List<string>> levelFiles = new Dictionary<int, List<string>>();
	private Dictionary<string, LevelInfo> levelXmlInfos = new Dictionary<string, LevelInfo>();
	
	#region Monobehaviour methods
	protected override void OnSingletoneCreated() {
	}
	
	protected override void OnSingletoneWillDelete() {
	}
	
	void Start() {
		GetherXmlFileCount();
		
		LoadXmlFiles();
	}
	#endregion
	
	/// <summary>
	/// A number with neither a main file nor a first sub file ends the scan, so later levels are
	/// not found. Sub files stop at the first gap or at MaxSubLevel. For example, level_001,
	/// level_002_1 and level_002_2 with nothing for 3 give key 1 with one file and key 2 with two.
	/// </summary>
	private void GetherXmlFileCount() {
		int i = 0;
		while(true) {
			i++;
			
			string levelFileName = string.Format(Level.Info.FileFormat, i);
			if(LevelInfo.HasLevel(levelFileName)) {
				List<string> fileNames = new List<string>();
				fileNames.Add(levelFileName);
				
				levelFiles.Add(i, fileNames);
				continue;
			}
			
			List<string> subFiles = new List<string>();
			for(int j=1; j<=MaxSubLevel; ++j) {
				levelFileName = string.Format(Level.Info.SubFileFormat, i, j);
				
				if(!LevelInfo.HasLevel(levelFileName)) {
					break;
				}
				
				subFiles.Add(levelFileName);
			}
			
			if(subFiles.Count == 0)
				break;
			
			levelFiles.Add(i, subFiles);
		}
	}
	
	private void LoadXmlFiles() {
		foreach(var keyValue in levelFiles) {
			foreach(string fileName in keyValue.Value) {
				LevelInfo levelInfo = new LevelInfo();
				
				LevelInfo.LevelInfoLoad(fileName, levelInfo);
				
				levelXmlInfos.Add(fileName, levelInfo);
			}
		}
		
		Debug.Log(string.Format("pre load level xml file count: {0}", levelXmlInfos.Count));
	}
	
	public int GetLevelCount() {
		return levelFiles.Count;
	}
	
	public bool HasLevel(int levelNumber) {
		return levelFiles.ContainsKey(levelNumber);
	}
	
	public int GetSubLevelCount(int levelNumber) {
		if(levelFiles.ContainsKey(levelNumber)) {
			return levelFiles[levelNumber].Count;
		}
		
		return 0;
	}
	
	public LevelInfo GetLevelInfo(string fileName) {
		LevelInfo info = null;
		
		levelXmlInfos.TryGetValue(fileName, out info);
		
		return info;
	}
}
