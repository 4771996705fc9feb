/*
 * Loads the daily reward table from a tab-separated text asset into a dictionary keyed by day
 * number. It answers lookups by day and reports the row count. Parse turns each row into an
 * ItemInfo, and rows that fail are logged and skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyRewardData  {
	
	public class ItemInfo {
		
		public ItemInfo ()
		{
		}
		
		public int day { get; private set; }
		public ItemType itemType { get; private set; }
		public int rewardCountMin { get; private set; }
		public int rewardCountMax { get; private set; }
		public string spriteName { get; private set; }
		
		/// <summary>
		/// Reads five columns in order: day, item type, minimum count, maximum count, sprite name.
		/// A bad number or a missing column makes it return false.
		/// </summary>
		public bool Parse(string[] stuffs){
			try{
				int column = 0;
				day = int.Parse(stuffs[column++]);
				itemType = ParseItemType(stuffs[column++]);
				rewardCountMin = int.Parse(stuffs[column++]);
				rewardCountMax = int.Parse(stuffs[column++]);
				spriteName = stuffs[column++];
			}catch{
				Debug.LogWarning("fail to parse daily-reward info...");
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Matches the enum names ignoring case. An unknown name only logs an error and yields
		/// Heart, so the row still loads.
		/// </summary>
		ItemType ParseItemType(string itemName){
			System.Array itemTypes = System.Enum.GetValues(typeof(ItemType));
			foreach(object itemType in itemTypes){
				if(itemType.ToString().ToLower() == itemName.ToLower()){
					return (ItemType)itemType;
				}
			}
			
			Debug.LogError(string.Format("DailyRewardData> invalid item type: {0})", itemName));
			return ItemType.Heart;	
		}
	}
	
	public enum ItemType {
		Heart, 
		Gold, 
		Diamond,
	}

	const string tebleFile = "CSV/daily_reward";
	Dictionary<int, ItemInfo> items;
	
	public DailyRewardData ()
	{
	}
	
	public void Load(){
		items = new Dictionary<int, ItemInfo>();
		TextAsset text = Resources.Load(tebleFile) as TextAsset;
		if(text == null){
			Debug.LogWarning(string.Format("fail to load daily-reward file: {0}", tebleFile));
			return;
		}
		
		string[] lines = text.ToString().Split(new char[] { '\n', '\r' });
		// Starting at index 1 skips the first line as a header. Empty entries left by CRLF line
		// ends, lines starting with '#', and rows whose first column is blank are all passed over.
		for (int i = 1; i < lines.Length; ++i)
		{
			string szLine = lines[i];
			
			if (szLine.Length == 0)
				continue;
			
			if (szLine[0] == '#')
				continue;
			
			string[] stuffs = szLine.Split(new char[] { '\t' });
			if (stuffs.Length == 0) {
				continue ;
			}
			
			if(string.IsNullOrEmpty(stuffs[0])){
				continue;
			}
			
			ItemInfo item = new ItemInfo();
			if (item.Parse(stuffs) == false)
			{
				item = null;
				Debug.LogWarning("fail to parse shop-item... line: " + (i+1).ToString()) ;
				continue ;
			}
			
			items.Add(item.day, item);
		}
		
		Debug.Log(string.Format("DailyReward data count: {0}", items.Count));
	}
	
	/// <summary>
	/// Counts loaded rows, not days spanned.
	/// </summary>
	public int Count(){return items.Count;}
	
	public ItemInfo FindItemInfo(int day){
		if (items.ContainsKey (day) == false){
			return null;
		}
		return items [day];
	}
}
