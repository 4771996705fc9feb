/*
 * Loads a table of upgrade grades for each skill and answers lookups by skill type and grade. Load
 * reads one tab-separated resource per SkillType except Max, builds an UpgradeInfo from each valid
 * row, and keeps one list per skill sorted by grade. UpgradeInfo.Parse passes the row to
 * SkillInfo.Parse, which reads the grade and stat columns through a shared index, and then reads
 * the price columns that follow. The Find methods search those lists and need Load to have run
 * first. GetDescription is static and maps a skill type to three fixed strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerSkillUpgradeInfo
{
	public enum SkillType
	{
		Bow,
		Poison,
		Shield,
		Sword,
		Weaken,
		MaxHp,
		MaxHeart,
		/// <summary>
		/// Max marks the count of skills: Load skips it, so no list exists for it and
		/// FindUpgradeInfos returns null for it.
		/// </summary>
		Max,
	}

	public class SkillInfo
	{
		private SkillInfo() {}
		public SkillInfo( SkillType skillType )
		{
			this.skillType = skillType;
		}
		// properties (readonly)
		public SkillType skillType { get; private set; }
		public int grade { get; private set; }					// skill lv.
		public int comboCount { get; private set; }				// 콤보횟수
		public int attackRate { get; private set; }				// 일반 공격 발동 확률(%)
		public int attackDamageBase { get; private set; }		// 일반 공격 추가 대미지 base
		public int attackDamageRandom { get; private set; }		// 일반 공격 추가 대미지 random(percent)
		public int skillRate { get; private set; }				// 스킬 발동 확률(%)
		public int skillDamageBase { get; private set; }		// 스킬 추가 대미지 base
		public int skillDamageRandom { get; private set; }		// 스킬 추가 대미지 random(percent)
		public int skillEffectValue { get; private set; }		// 스킬 효과값(skillType 별로 역할이 다름)
		public int skillCount { get; private set; }				// 스킬 사용가능한 스킬 횟수

		// methods
		public void Parse( string[] stuffs, ref int parseIndex )
		{
			// Reads ten consecutive columns from parseIndex and leaves parseIndex just past them,
			// so the caller can go on with the next columns; a missing or non-numeric column
			// throws and stops parsing partway.
			grade				= int.Parse( stuffs[ parseIndex++ ] );
			comboCount			= int.Parse( stuffs[ parseIndex++ ] );
			attackRate			= int.Parse( stuffs[ parseIndex++ ] );
			attackDamageBase	= int.Parse( stuffs[ parseIndex++ ] );
			attackDamageRandom	= int.Parse( stuffs[ parseIndex++ ] );
			skillRate			= int.Parse( stuffs[ parseIndex++ ] );
			skillDamageBase		= int.Parse( stuffs[ parseIndex++ ] );
			skillDamageRandom	= int.Parse( stuffs[ parseIndex++ ] );
			skillEffectValue	= int.Parse( stuffs[ parseIndex++ ] );
			skillCount			= int.Parse( stuffs[ parseIndex++ ] );
		}
		/// <summary>
		/// Copies the nine stats, without grade, into a new array at the slots given by
		/// PlayerInfo.SkillIndex; every slot used must be below 9.
		/// </summary>
		public int[] ToPlayerInfoSkillIndex() {
			int[] index = new int[9];
			index[(int)PlayerInfo.SkillIndex.comboCount] = comboCount;
			index[(int)PlayerInfo.SkillIndex.attackRate] = attackRate;
			index[(int)PlayerInfo.SkillIndex.attackDamageBase] = attackDamageBase;
			index[(int)PlayerInfo.SkillIndex.attackDamageRandom] = attackDamageRandom;
			index[(int)PlayerInfo.SkillIndex.skillRate] = skillRate;
			index[(int)PlayerInfo.SkillIndex.skillDamageBase] = skillDamageBase;
			index[(int)PlayerInfo.SkillIndex.skillDamageRandom] = skillDamageRandom;
			index[(int)PlayerInfo.SkillIndex.skillEffectValue] = skillEffectValue;
			index[(int)PlayerInfo.SkillIndex.skillCount] = skillCount;
			return index;
		}
	}
	
	public class UpgradeInfo
	{
		public UpgradeInfo( SkillType skillType )
		{
			this.skillInfo = new SkillInfo( skillType );
		}

		// proeprties (readonly)
		public SkillInfo skillInfo { get; private set; }
		public ConstTable.PriceType priceType { get; private set; }
		public int price { get; private set; }

		public SkillType skillType {
			get {
				return this.skillInfo.skillType;
			}
		}

		// methods
		public bool Parse( string[] stuffs )
		{
			try
			{
				// With parseIndex starting at 0: column 0 is grade, 1 to 9 are the stats, 10 is
				// the price type and 11 the price; a row with fewer than 12 columns ends in the
				// catch.
				int parseIndex = 0;
				this.skillInfo.Parse( stuffs, ref parseIndex );
				this.priceType	= ConstTable.ParsePriceType( stuffs[ parseIndex++ ] );
				this.price		= int.Parse( stuffs[ parseIndex++ ] );
			}
			catch
			{
				// Every exception ends up here as false; fields set before the failure keep their
				// values.
				Debug.LogWarning( "fail to parse upgrade info..." );
				return false;
			}
			return true;
		}
	}

	// constants
	private const string filePrefix = "CSV/player_skill_upgrade_";

	// vatiables
	private Dictionary<SkillType, List<UpgradeInfo>> upgradeInfos;

	/// <summary>
	/// GetDescription indexes these by (int)SkillType, so all three arrays must list entries in
	/// SkillType order from Bow to MaxHeart.
	/// </summary>
	private static readonly string[] skillNameFormat_Title = {
		"worldmap_pinfo_skills_bow",
		"worldmap_pinfo_skills_poison",
		"worldmap_pinfo_skills_shield",
		"worldmap_pinfo_skills_sword",
		"worldmap_pinfo_skills_weaken",
		"worldmap_pinfo_skills_maxhp",
		"worldmap_pinfo_skills_maxheart"
	};
	private static readonly string[] skillNameFormat_Desc_1 = {
		"worldmap_pinfo_skills_bow_desc_1",
		"worldmap_pinfo_skills_poison_desc_1",
		"worldmap_pinfo_skills_shield_desc_1",
		"worldmap_pinfo_skills_sword_desc_1",
		"worldmap_pinfo_skills_weaken_desc_1",
		"worldmap_pinfo_skills_maxhp_desc_1",
		"worldmap_pinfo_skills_maxheart_desc_1"
	};
	private static readonly string[] skillNameFormat_Desc_2 = {
		"worldmap_pinfo_skills_bow_desc_2",
		"worldmap_pinfo_skills_poison_desc_2",
		"worldmap_pinfo_skills_shield_desc_2",
		"worldmap_pinfo_skills_sword_desc_2",
		"worldmap_pinfo_skills_weaken_desc_2",
		"worldmap_pinfo_skills_maxhp_desc_2",
		"worldmap_pinfo_skills_maxheart_desc_2"
	};

	// mehtods
	public void Load()
	{
		this.upgradeInfos = new Dictionary<SkillType, List<UpgradeInfo>>();

		System.Array skillTypeAliases = System.Enum.GetValues( typeof( SkillType ) );
		foreach(var alias in skillTypeAliases)
		{
			if( (int) alias == (int) SkillType.Max )
				continue;
			
			// The list is added before the file is read, so a skill whose table is missing or
			// empty still gets an empty list rather than null.
			this.upgradeInfos.Add( (SkillType) alias, new List<UpgradeInfo>() );

			// Joins the prefix with the enum name, e.g. CSV/player_skill_upgrade_Bow for
			// SkillType.Bow.
			TextAsset tableAsset = Resources.Load( PlayerSkillUpgradeInfo.filePrefix + alias.ToString() ) as TextAsset;
			if( tableAsset == null )
			{
				Debug.LogWarning( string.Format( "fail to load upgrade file: {0}", alias.ToString() ) );
				continue;
			}

			// Splitting on both CR and LF leaves an empty entry for each CRLF; the length check
			// below skips it.
			string[] splitedEndLine = tableAsset.ToString().Split( '\x0a', '\x0d' );
			string[] splitedTabChar;
			for( int lineCount = 0; lineCount < splitedEndLine.Length; lineCount ++ )
			{
				string line = splitedEndLine[ lineCount ];
				if( line.Length == 0 )
					continue;
				if( line[ 0 ] == '#' )
					continue;

				splitedTabChar = line.Split( '\x9' );
					// 사이에 문자가 없으면 index 하나 추가됨. 마지막에 문자가 있으면 index 하나 추가됨.
				if( splitedTabChar.Length == 0 )
					continue;

				int grade = 0;
				// Rows whose first column is not an integer or is 0, such as header rows, are
				// skipped, so grade 0 is never loaded.
				if( !int.TryParse( splitedTabChar[ 0 ], out grade )
					|| grade == 0 )
					continue;

				UpgradeInfo upgradeInfo = new UpgradeInfo( (SkillType) alias );
				if( !upgradeInfo.Parse( splitedTabChar ) )
				{
					Debug.LogWarning( string.Format( "fail to parse {0}:{1}", alias.ToString(), lineCount.ToString() ) );
					continue;
				}

				this.upgradeInfos[ (SkillType) alias ].Add( upgradeInfo );
			}
		}

		foreach( KeyValuePair<SkillType, List<UpgradeInfo>> pair in this.upgradeInfos )
		{
			// List.Sort is not stable, so rows with the same grade can change order.
			pair.Value.Sort((UpgradeInfo l, UpgradeInfo r) => {
				return l.skillInfo.grade.CompareTo( r.skillInfo.grade );
			});
		}
	}

	//업그레이드 레벨 리스트 반환 
	public List<UpgradeInfo> FindUpgradeInfos( SkillType skillType )
	{
		if( !this.upgradeInfos.ContainsKey( skillType ) )
			return null;
		return this.upgradeInfos[ skillType ];
	}
	public UpgradeInfo FindUpgradeInfo( SkillType skillType, int grade )
	{
		List<UpgradeInfo> list = FindUpgradeInfos( skillType );
		if( list == null )
			return null;
		// Returns the first entry with that grade, or null if none matches.
		foreach(var info in list)
		{
			if( info.skillInfo.grade == grade )
				return info;
		}
		return null;
	}
	public UpgradeInfo FindMaxUpgradeInfo( SkillType skillType )
	{
		List<UpgradeInfo> list = FindUpgradeInfos( skillType );
		if( list == null || list.Count == 0 )
			return null;
		// Sorts the stored list in place and takes the last element, the highest grade; after Load
		// the list is already in this order.
		list.Sort((UpgradeInfo u1, UpgradeInfo u2) => {
			return u1.skillInfo.grade.CompareTo( u2.skillInfo.grade );
		});
		return list[ list.Count-1 ];
	}
	/// <summary>
	/// Same lookup as FindUpgradeInfo, but returns only the SkillInfo part.
	/// </summary>
	public SkillInfo FindSKillInfo( SkillType skillType, int grade )
	{
		List<UpgradeInfo> list = FindUpgradeInfos( skillType );
		if( list != null )
		{
			foreach( UpgradeInfo info in list )
			{
				if( info.skillInfo.grade == grade )
					return info.skillInfo;
			}
		}
		return null;
	}

	//UI 처리에 사용하는 함수 
	public static void GetDescription( SkillType skillType, out string title, out string desc_1, out string desc_2 )
	{
		title = PlayerSkillUpgradeInfo.skillNameFormat_Title[ (int)skillType ];
		desc_1 = PlayerSkillUpgradeInfo.skillNameFormat_Desc_1[ (int)skillType ];
		desc_2 = PlayerSkillUpgradeInfo.skillNameFormat_Desc_2[ (int)skillType ];
	}
}
