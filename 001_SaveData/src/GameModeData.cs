/*
 * Loads per-mode difficulty values from a tab-separated text asset into a dictionary keyed by
 * mode, and returns the values for a mode or null. Parse turns each row into a GameModeInfo, and
 * rows that fail are logged and dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameModeData {
	public enum ModeType {
		Normal,
		Nightmare,
		Hardcore,
	}
	
	public class GameModeInfo {
		
		public GameModeInfo ()
		{
		}
		
		public ModeType mode { get; private set; }
		public float monsterHpPercent { get; private set; }
		public float monsterAttack { get; private set; }
		public float DamageBasePercent { get; private set; }
		public float monsterAttackDamageRandomPercent { get; private set; }
		public float monsterSkillRatePercent { get; private set; }
		
		/// <summary>
		/// Reward percent for level clear
		/// </summary>
		public float rewardAddRatePercent { get; private set; }
		
		/// <summary>
		/// Reads six columns in order: mode name, monster hp percent, monster attack, attack damage
		/// random percent, skill rate percent, reward add rate percent. A bad number or a missing
		/// column returns false without logging here; Load logs the line.
		/// </summary>
		public bool Parse(string[] stuffs){
			try{
				int column = 0;
				mode = ParseType(stuffs[column++]);
				monsterHpPercent = float.Parse(stuffs[column++]);
				monsterAttack = float.Parse(stuffs[column++]);
				monsterAttackDamageRandomPercent = float.Parse(stuffs[column++]);
				monsterSkillRatePercent = float.Parse(stuffs[column++]);
				rewardAddRatePercent = float.Parse(stuffs[column++]);
			} catch {
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Matches the enum names ignoring case, so "NIGHTMARE" gives Nightmare. An unknown name
		/// logs an error and falls back to Normal.
		/// </summary>
		ModeType ParseType(string modeName){
			System.Array modeTypes = System.Enum.GetValues(typeof(ModeType));
			foreach(object mType in modeTypes){
				if(mType.ToString().ToLower() == modeName.ToLower()){
					return (ModeType)mType;
				}
			}
			
			Debug.LogError(string.Format("GameModeInfo> invalid mode type: {0})", modeName));
			return ModeType.Normal;	
		}
	}

	const string tebleFile = "CSV/gamemode";
	Dictionary<ModeType, GameModeInfo> infos;
	
	public GameModeData ()
	{
	}
	
	public void Load(){
		infos = new Dictionary<ModeType, GameModeInfo>();
		TextAsset text = Resources.Load(tebleFile) as TextAsset;
		if(text == null){
			Debug.LogWarning(string.Format("fail to load gamemode file: {0}", tebleFile));
			return;
		}
		
		string[] lines = text.ToString().Split(new char[] { '\n', '\r' });
		// Index 1 skips the header line. CRLF leftovers, '#' lines and rows whose first column is
		// blank are passed over.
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
			
			GameModeInfo info = new GameModeInfo();
			
			if (info.Parse(stuffs) == false)
			{
				info = null;
				
				Debug.LogWarning("fail to parse gamemode... line: " + (i+1).ToString()) ;
				
				continue ;
			}
			
			// When modes repeat, the first row read is kept. Because unknown names become Normal,
			// such a row survives only if no Normal row came before it.
			if(infos.ContainsKey(info.mode) == false){
				infos.Add(info.mode, info);
			}

		}
		
		Debug.Log(string.Format("Gamemode count: {0}", infos.Count));
	}
	
	public GameModeInfo FindGameMode(ModeType modeType){
		if(infos.ContainsKey(modeType)){
			return infos[modeType];
		}
		return null;
	}
}
