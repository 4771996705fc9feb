/*
 * Loads the booster table from a tab-separated text asset into a dictionary keyed by booster type,
 * and looks entries up by type. Parse turns each row into a BoosterInfo and fails as a whole if a
 * column is missing or malformed, so such rows are logged and dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoosterData {
	public enum BoosterType {
		Portion,
		Berserk,
		SpeedUp,
		Record,
		MaxHp,
		BerserkPoint,
		BlockSpecial,
	}

	public class BoosterInfo {
		public BoosterInfo ()
		{
		}
		
		public BoosterType boosterType { get; private set; }
		public int effectValue { get; private set; }
		public ConstTable.PriceType priceType { get; private set; }
		public int price { get; private set; }

		public string stringId_Title { get; private set; }
		public string stringId_Desc_1 { get; private set; }
		public string stringId_Desc_2 { get; private set; }
		
		/// <summary>
		/// Expects seven columns in fixed order: type name, price type, price, effect value, then
		/// three string ids. Any exception, including an unknown type, returns false.
		/// </summary>
		public bool Parse(string[] stuffs){
			try{
				int column = 0;
				boosterType = ParseBoosterType(stuffs[column++]);
				priceType = ConstTable.ParsePriceType(stuffs[column++]);
				price = int.Parse(stuffs[column++]);
				effectValue = int.Parse(stuffs[column++]);
				
				stringId_Title = stuffs[column++];
				stringId_Desc_1 = stuffs[column++];
				stringId_Desc_2 = stuffs[column++];
			}catch{
				Debug.LogWarning("fail to parse booster info...");
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Matching ignores case and needs the "booster_" prefix. For example, "Booster_Max_HP"
		/// lowers to "booster_max_hp", loses the prefix and gives MaxHp. Anything else throws, so
		/// Parse rejects the row.
		/// </summary>
		BoosterType ParseBoosterType(string boosterName){
			boosterName = boosterName.ToLower();
			if(boosterName.StartsWith("booster_")){
				boosterName = boosterName.Remove(0, "booster_".Length);
				if(boosterName == "potion") return BoosterType.Portion;
				if(boosterName == "berserk") return BoosterType.Berserk;
				if(boosterName == "speedup") return BoosterType.SpeedUp;
				if(boosterName == "record") return BoosterType.Record;
				if(boosterName == "max_hp") return BoosterType.MaxHp;
				if(boosterName == "block_special") return BoosterType.BlockSpecial;
				if(boosterName == "berserk_point") return BoosterType.BerserkPoint;
			}
			
			Debug.LogError(string.Format("BoosterData> invalid booster type: {0})", boosterName));
			throw new System.Exception();
		}
	}
	const string tebleFile = "CSV/booster";
	Dictionary<BoosterType, BoosterInfo> boosters;
	
	public BoosterData ()
	{
	}
	
	public void Load(){
		boosters = new Dictionary<BoosterType, BoosterInfo>();
		TextAsset text = Resources.Load(tebleFile) as TextAsset;
		if(text == null){
			Debug.LogWarning(string.Format("fail to load booster file: {0}", tebleFile));
			return;
		}
		
		string[] lines = text.ToString().Split(new char[] { '\n', '\r' });
		// Unlike the other tables, reading starts at the first line, so a header row must start
		// with '#' or it fails to parse and is logged.
		for (int i = 0; i < lines.Length; ++i)
		{
			string szLine = lines[i];
			
			// Splitting on both '\n' and '\r' leaves an empty entry inside each CRLF pair, and
			// this check skips it.
			if (szLine.Length == 0)
				continue;
			
			if (szLine[0] == '#')
				continue;
			
			string[] stuffs = szLine.Split(new char[] { '\t' });
			if (stuffs.Length == 0) {
				continue ;
			}
			
			BoosterInfo booster = new BoosterInfo();
			
			if (booster.Parse(stuffs) == false)
			{
				booster = null;
				
				Debug.LogWarning("fail to parse booster... line: " + (i+1).ToString()) ;
				
				continue ;
			}
			
			// When two rows have the same type, the first row read wins.
			if(boosters.ContainsKey(booster.boosterType) == true){
				Debug.LogWarning(string.Format("duplicated booster type: {0}", booster.boosterType));
				continue;
			}
			
			boosters.Add(booster.boosterType, booster);

		}
		
		Debug.Log(string.Format("Boost count: {0}", boosters.Count));
	}
	
	/// <summary>
	/// Returns null for a type with no loaded row.
	/// </summary>
	public BoosterInfo FindItemInfo(BoosterType boosterType){
		if (boosters.ContainsKey(boosterType) == false){
			return null;
		}
		return boosters [boosterType];
	}
}
