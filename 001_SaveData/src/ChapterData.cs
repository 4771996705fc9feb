/*
 * Serializable asset holding one chapter's layout: the background texture name, position and size,
 * plus the position and size of each level and way point. Chapter.LoadFromFile reads it,
 * Chapter.SaveToData fills it, and Init creates the two empty lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterData : ScriptableObject
{
	[System.Serializable]
	public class Dimension
	{
		public int width;
		public int height;
	}

	[System.Serializable]
	public class LevelData
	{
		public int levelNum;
		public bool isBlocked;
		public Vector3 pos;
		public Vector3 scale;
	}

	[System.Serializable]
	public class WayPointData
	{
		public Vector3 pos;
		public Dimension scale = new Dimension();
	}

	public string bgName;
	public Vector3 bgPos;
	public Dimension bgDimension = new Dimension(); 
	public List<LevelData> levelDatas;
	public List<WayPointData> wayPoints;

	public void Init()
	{
		this.levelDatas = new List<LevelData>();
		this.wayPoints = new List<WayPointData>();
	}
}
