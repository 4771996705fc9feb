/*
 * Loads the in-game item table from a tab-separated text asset into a dictionary keyed by item
 * type, and returns the row for a type or null. Rows are parsed into ItemInfo, and ones that fail
 * are logged with their line number and left out.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameItemInfo {
	public enum ItemType {
		HP_Recharger,
	}
	
	public class ItemInfo {
		public ItemInfo() {
		}
		public ItemType itemType { get; private set; }
		public ConstTable.PriceType priceType { get; private set; }
		public int price { get; private set; }
		public int effectValue { get; private set; }
		public string titleString { get; private set; }
		public string descString { get; private set; }

		/// <summary>
		/// Reads six columns in order: item code, price type, price, effect value, title string,
		/// description string.
		/// </summary>
		public bool Parse(string[] stuffs) {
			try {
				int column = 0;
				itemType = GetItemType(stuffs[column++]);
				// An unknown price name does not fail the row; ParsePriceType falls back to Gold.
				priceType = ConstTable.ParsePriceType(stuffs[column++]);
				price = int.Parse(stuffs[column++]);
				effectValue = int.Parse(stuffs[column++]);
				titleString = stuffs[column++];
				descString = stuffs[column++];
			} catch {
				Debug.LogWarning("fail to parse item info...");
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Only the exact code "ingame_potion_hp" is accepted, case included. Any other code
		/// throws, so Parse returns false for that row.
		/// </summary>
		ItemType GetItemType(string itemString){
			if(itemString == "ingame_potion_hp") return ItemType.HP_Recharger;
			throw new System.Exception("wrong item type");
		}
	}
	
	const string filePath = "CSV/item";
	private Dictionary<ItemType, ItemInfo> itemInfos;

	public GameItemInfo() {
	}
	
	public void Load() {
		itemInfos = new Dictionary<ItemType, ItemInfo>();
		TextAsset text = Resources.Load(filePath) as TextAsset;
		if (text == null){
			Debug.LogWarning("fail to load item file.");
			return;
		}
		
		string[] lines = text.ToString().Split(new char[] { '\n', '\r' });
		// Index 1 skips the first line as a header. Blank entries from CRLF splits and '#' lines
		// are skipped too.
		for (int i = 1; i < lines.Length; ++i) {
			string szLine = lines[i];
			
			if (szLine.Length == 0) continue;
			
			if (szLine[0] == '#') continue;
			
			string[] stuffs = szLine.Split(new char[] { '\t' });
			if (stuffs.Length == 0) continue ;
			ItemInfo item = new ItemInfo();
			if (item.Parse(stuffs) == false) {
				Debug.LogWarning("fail to parse.. line: " + (i + 1));
			} else {
				itemInfos.Add(item.itemType, item);
			}
		}
		
		Debug.Log(string.Format("game item count: {0}", itemInfos.Count));
	}

	public ItemInfo FindItemInfo(ItemType itemType){
		if(itemInfos.ContainsKey(itemType) == false) {
			return null;
		}
		return itemInfos[itemType];
	}

}
