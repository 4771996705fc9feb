/*
 * Loads a level's block layout and balancing data from text resources and writes it into a
 * BlockManager or LevelManager and into the shared MonsterManager, BackGroundManager and
 * SoundManager objects. Each resource is split into lines on '\n' and into cells on '\t' (skill
 * tables on ','), and empty entries are dropped. A level-table row is found by matching its first
 * cell to a level key. That row's columns then name the background, up to three monsters, item
 * drops, clear gifts and BGM, and each monster row is looked up by name in the monster table.
 * LevelData_Write saves an 8x8 layout in the same tab-separated form the readers parse.
 */
using UnityEngine;
using System;
using System.IO;



public class LevelXML : MonoBehaviour {

	/// <summary>
	/// Has an empty body, so calling it does nothing.
	/// </summary>
	public void LevelClearData_Save(string name){
	}
	
	/// <summary>
	/// Fills data for the level recorded in MyPlayerInfo.lastPlayedLevel; name only picks the block
	/// layout resource. Monster and drop numbers are scaled by the current game mode's
	/// GameModeInfo. Any exception in the body is caught and only prints Read Error, so data may
	/// end up partly filled.
	/// </summary>
	public void LevelData_set(string name, BlockManager data){
			
		try{
				TextAsset txtAsset = Resources.Load("XML/Level/" +name) as TextAsset;				
				string[] temp=txtAsset.ToString().Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
				//¼±Åà¾ÈµÈ»ö»ó cnt
				data._White = data._Blue = data._Purple = data._Green = data._Gold = data._Red = 0;
				// Each text line becomes board row i, and only the first 8 cells of each line are
				// read. A line with fewer than 8 non-empty cells throws, which lands in the catch.
				for(int i=0; i<temp.Length;i++){
					string[] c=temp[i].ToString().Split(new char[]{'\t'}, StringSplitOptions.RemoveEmptyEntries);
					for(int y=0; y<8; y++){
						data._BlockList_read[i,y]=c[y];
						
						// Cells with any other tag are stored but not counted.
						switch (c[y])
						{
						    case "White": data._White++; break;
						    case "Blue": data._Blue++; break;
						    case "Purple": data._Purple++; break;
						    case "Green": data._Green++; break;
						    case "Gold": data._Gold++; break;
                            case "Red": data._Red++; break;
						}
						
					}
				}
				
				
				TextAsset txtAssetL = Resources.Load("CSV/level") as TextAsset;				
				string[] rateL=txtAssetL.ToString().Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
				
				TextAsset txtAssetM = Resources.Load("CSV/monster") as TextAsset;				
				string[] rateM=txtAssetM.ToString().Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
				
				// Init
				int level=-1;
				
				// Level Check
				string checkLevel = MyPlayerInfo.Instance.lastPlayedLevel.levelNumber.ToString();
		        // The key is the level number alone, or number_subnumber when a sub-level is set:
		        // level 3 with sub-level 2 gives "3_2", and sub-level 0 gives "3".
		        if (MyPlayerInfo.Instance.lastPlayedLevel.subLevelNumber != 0) {
		            checkLevel += "_" + MyPlayerInfo.Instance.lastPlayedLevel.subLevelNumber;
		        }
				
				// Linear scan comparing the key with each row's first cell; the first match wins.
				for(int i=0; i < rateL.Length+1; i++){
					
					string[] r=rateL[i].Split(new char[]{'\t'}, StringSplitOptions.RemoveEmptyEntries);
					
					if( checkLevel == r[0]){
						level=i;
						break;
					}
				}
				
				// Columns used below: 1 bonus rate, 2 background, 3-5 monster names, 6-11 block
				// ratios, 12-20 three drop triples (type, rate, value), 21 BGM, 22-24 clear gifts.
				string[] levelRow=rateL[level].Split(new char[]{'\t'}, StringSplitOptions.RemoveEmptyEntries);
				
				// _BlockRatio is indexed Blue, Gold, Green, Purple, Red, White (0 to 5), which is
				// not the column order. Gold comes from column 8 and Green from column 7, while
				// White comes from column 10 and Red from column 11.
				data._BlockRatio[0]=data._RatioBlue=int.Parse(levelRow[6]);
				data._BlockRatio[1]=data._RatioGold=int.Parse(levelRow[8]);
				data._BlockRatio[2]=data._RatioGreen=int.Parse(levelRow[7]);
				data._BlockRatio[3]=data._RatioPurple=int.Parse(levelRow[9]);
				data._BlockRatio[5]=data._RatioWhite=int.Parse(levelRow[10]);
				data._BlockRatio[4]=data._RatioRed=int.Parse(levelRow[11]);
				
				data._BonusRate=int.Parse(levelRow[1]);
				
				BackGroundManager.obj.BackSet(levelRow[2]);
				
	            GameModeData.GameModeInfo gameModeInfo = GameData.Instance.gameModeData.FindGameMode(MyPlayerInfo.Instance.lastPlayedLevelGameMode);
				// A "none" type leaves that drop slot untouched, so values already in
				// MonsterManager stay. The rate is multiplied by rewardAddRatePercent and then
				// truncated by the int cast: with a multiplier of 1.5, a table rate of 25 gives
				// 37.
				if(levelRow[12]!="none"){
					MonsterManager.obj._ItemSetup[0]._DropType=(ItemType)System.Enum.Parse( typeof(ItemType), levelRow[12]);
					
					MonsterManager.obj._ItemSetup[0]._DropRate=(int)( int.Parse(levelRow[13])*gameModeInfo.rewardAddRatePercent );
					MonsterManager.obj._ItemSetup[0]._DropValue=int.Parse(levelRow[14]);
				}
				if(levelRow[15]!="none"){
					MonsterManager.obj._ItemSetup[1]._DropType=(ItemType)System.Enum.Parse( typeof(ItemType), levelRow[15] );
					MonsterManager.obj._ItemSetup[1]._DropRate=(int)(int.Parse(levelRow[16])*gameModeInfo.rewardAddRatePercent);
					MonsterManager.obj._ItemSetup[1]._DropValue=int.Parse(levelRow[17]);
				}
				if(levelRow[18]!="none"){
					MonsterManager.obj._ItemSetup[2]._DropType=(ItemType)System.Enum.Parse( typeof(ItemType), levelRow[18] );
					MonsterManager.obj._ItemSetup[2]._DropRate=(int)(int.Parse(levelRow[19])*gameModeInfo.rewardAddRatePercent);
					MonsterManager.obj._ItemSetup[2]._DropValue=int.Parse(levelRow[20]);
				}
				
				// Columns 3, 4 and 5 fill monster slots 0, 1 and 2 (slot = i - 3). A slot is left
				// unchanged when its column is "none" or when no monster row has that name.
				for(int i=3;i<6;i++)
				{
					if(levelRow[i]!="none"){
						
						for(int j=0; j < rateM.Length; j++){
							
							string[] monsterRow=rateM[j].Split(new char[]{'\t'}, StringSplitOptions.RemoveEmptyEntries);
						
							if( levelRow[i]==monsterRow[0]){
								int slot=i-3;
								
								MonsterManager.obj._MonsterSetup[slot]._Code=(MonsterCode)System.Enum.Parse(typeof(MonsterCode), levelRow[i]) ;
								// HP, attack, attack spread and skill rate are scaled by the game
								// mode's multipliers; turn count, attack type and skill check
								// count are copied as they are.
								MonsterManager.obj._MonsterSetup[slot]._Hp=(int)(int.Parse(monsterRow[3])*gameModeInfo.monsterHpPercent);
								MonsterManager.obj._MonsterSetup[slot]._TurnCount=int.Parse(monsterRow[2]);
								MonsterManager.obj._MonsterSetup[slot]._Atk = (int)(int.Parse(monsterRow[5])*gameModeInfo.monsterAttack);
								MonsterManager.obj._MonsterSetup[slot]._AtkRandom=(int)(int.Parse(monsterRow[6])*gameModeInfo.monsterAttackDamageRandomPercent);
								MonsterManager.obj._MonsterSetup[slot]._AtkType=monsterRow[4];
								
								if(monsterRow[7]!="none")
								{
									MonsterManager.obj._MonsterSetup[slot]._Skill._Skill = (MonsterCode_Skill)System.Enum.Parse(typeof(MonsterCode_Skill), monsterRow[7]);
									MonsterManager.obj._MonsterSetup[slot]._Skill._Rate = (int)((int.Parse(monsterRow[8]))*gameModeInfo.monsterSkillRatePercent);
									MonsterManager.obj._MonsterSetup[slot]._Skill._CheckCount = int.Parse(monsterRow[9]);
									// Each lock type sets flags on data for the lock objects the
									// board may create. This method only ever sets these flags to
									// true, so flags raised by one slot stay set while the other
									// slots are processed.
									MonsterManager.obj._MonsterSetup[slot]._Skill._LockType = (LockType) System.Enum.Parse( typeof(LockType), monsterRow[10]);
									
									//Skill 추가시 변경
									switch (MonsterManager.obj._MonsterSetup[slot]._Skill._LockType)
									{	
										case LockType.Locker: data._LOCK_CREATE=true; break;
										case LockType.Web1: data._WEB_CREATE=true; break;
										case LockType.Freezer1: case LockType.Freezer2: data._FREEZER_CREATE=true; break;
										case LockType.Stone1: data._STONE_CREATE=true;data._SKILL_STONE=true; break;
										case LockType.Stone2: data._STONE_CREATE=true;data._SKILL_STONE2=true;  break;
	                                    case LockType.Ice1: data._SKILL_ICE=true; data._ICE_CREATE = true; break;
	                                    case LockType.Ice2: data._SKILL_ICE2 = true; data._ICE_CREATE = true; break;
										case LockType.WoodChest1: case LockType.WoodChest2: case LockType.WoodChest3: data._WOOD_CREATE=true; break;
									}
									
								}
								// Stops at the first monster row whose name matches.
								break;
							}
						}
					}
				}
				

				//Get Mode
				GameModeData.ModeType[] playedGameMode=MyPlayerInfo.Instance.gamePlayInfo.GetClearedGameModes( MyPlayerInfo.Instance.lastPlayedLevel.levelNumber, MyPlayerInfo.Instance.lastPlayedLevel.subLevelNumber);
				
				data._GameMode=gameModeInfo.mode;
				// Exactly one branch runs. Column 22 applies while no mode of this level has been
				// cleared, column 23 only in Nightmare after one cleared mode, and column 24 only
				// in Hardcore after two. A gift is written Type_Count: Name_5 gives the ItemType
				// parsed from Name, with count 5.
				if(levelRow[22]!="none" && playedGameMode.Length==0){
					
					//Easy or Normal Clear
					string[] GiftItem=levelRow[22].Split(new char[]{'_'}, StringSplitOptions.RemoveEmptyEntries);
					data.ClearItem_Set( (ItemType)System.Enum.Parse( typeof(ItemType), GiftItem[0] ) , int.Parse(GiftItem[1]) );
				}
				else if(levelRow[23]!="none" && data._GameMode==GameModeData.ModeType.Nightmare && playedGameMode.Length==1){
					
					string[] GiftItem=levelRow[23].Split(new char[]{'_'}, StringSplitOptions.RemoveEmptyEntries);
					data.ClearItem_Set( (ItemType)System.Enum.Parse( typeof(ItemType), GiftItem[0] ) , int.Parse(GiftItem[1]) );
                    // Every branch except the first-clear one also multiplies the three drop rates
                    // by _RewardRate_Down.
                    MonsterManager.obj._ItemSetup[0]._DropRate = (int)(MonsterManager.obj._ItemSetup[0]._DropRate * data._RewardRate_Down);
                    MonsterManager.obj._ItemSetup[1]._DropRate = (int)(MonsterManager.obj._ItemSetup[1]._DropRate * data._RewardRate_Down);
                    MonsterManager.obj._ItemSetup[2]._DropRate = (int)(MonsterManager.obj._ItemSetup[2]._DropRate * data._RewardRate_Down);
				}
				else if(levelRow[24]!="none" && data._GameMode==GameModeData.ModeType.Hardcore && playedGameMode.Length==2){
					
					string[] GiftItem=levelRow[24].Split(new char[]{'_'}, StringSplitOptions.RemoveEmptyEntries);
					data.ClearItem_Set( (ItemType)System.Enum.Parse( typeof(ItemType), GiftItem[0] ) , int.Parse(GiftItem[1]) );
                    MonsterManager.obj._ItemSetup[0]._DropRate = (int)(MonsterManager.obj._ItemSetup[0]._DropRate * data._RewardRate_Down);
                    MonsterManager.obj._ItemSetup[1]._DropRate = (int)(MonsterManager.obj._ItemSetup[1]._DropRate * data._RewardRate_Down);
                    MonsterManager.obj._ItemSetup[2]._DropRate = (int)(MonsterManager.obj._ItemSetup[2]._DropRate * data._RewardRate_Down);
				}
				else{
					// When no gift applies, the clear item is set to None with a count of 0.
					data.ClearItem_Set( ItemType.None , 0 );
                    MonsterManager.obj._ItemSetup[0]._DropRate = (int)(MonsterManager.obj._ItemSetup[0]._DropRate * data._RewardRate_Down);
                    MonsterManager.obj._ItemSetup[1]._DropRate = (int)(MonsterManager.obj._ItemSetup[1]._DropRate * data._RewardRate_Down);
                    MonsterManager.obj._ItemSetup[2]._DropRate = (int)(MonsterManager.obj._ItemSetup[2]._DropRate * data._RewardRate_Down);
				}
				
				
				SoundManager.obj._LevelBgmName = levelRow[21];
				
				// Runs after every slot has been filled, so MonsterManager sees this level's
				// setups.
				MonsterManager.obj.MonsterSet();
				
				// Loads each skill table into its static PlayerInfo array, adding the player's
				// upgrade for that skill.
				SkillSet(PlayerInfo._Skill_Bow , "CSV/player_skills_bow" ,MyPlayerInfo.Instance.FindSkillUpgradeInfo(PlayerSkillUpgradeInfo.SkillType.Bow) );
				SkillSet(PlayerInfo._Skill_Poison , "CSV/player_skills_poison" ,MyPlayerInfo.Instance.FindSkillUpgradeInfo(PlayerSkillUpgradeInfo.SkillType.Poison) );
				SkillSet(PlayerInfo._Skill_Shield , "CSV/player_skills_shield" ,MyPlayerInfo.Instance.FindSkillUpgradeInfo(PlayerSkillUpgradeInfo.SkillType.Shield) );
				SkillSet(PlayerInfo._Skill_Sword , "CSV/player_skills_sword" ,MyPlayerInfo.Instance.FindSkillUpgradeInfo(PlayerSkillUpgradeInfo.SkillType.Sword) );
				SkillSet(PlayerInfo._Skill_Weaken , "CSV/player_skills_weaken" ,MyPlayerInfo.Instance.FindSkillUpgradeInfo(PlayerSkillUpgradeInfo.SkillType.Weaken) );
				
			}
			catch{
				print("Read Error");
			} 
	}
	
	/// <summary>
	/// Copies a comma-separated table into skill, skipping the first line, so text line i lands in
	/// row i - 1. With an upgrade, upgradeValues[y] is added to column y: the line "10,2" with
	/// upgrades {3,0} gives 13 and 2. With a null upgrade, values are copied unchanged.
	/// </summary>
	void SkillSet(int[,] skill, string file, PlayerSkillUpgradeInfo.SkillInfo upgrade){
		
		TextAsset txtAsset = Resources.Load(file) as TextAsset;				
				string[] temp=txtAsset.ToString().Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
		
		if(upgrade==null){
			for(int i=1; i<temp.Length;i++){
				string[] c=temp[i].ToString().Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
				for(int y=0; y<c.Length; y++){
					skill[(i-1),y]=int.Parse(c[y]);
				}
			}
		}
		else
		{
			int[] upgradeValues = upgrade.ToPlayerInfoSkillIndex();
			for(int i=1; i<temp.Length;i++){
				string[] c=temp[i].ToString().Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
				for(int y=0; y<c.Length; y++){
					skill[(i-1),y]=int.Parse(c[y])+upgradeValues[y];
				}
			}
		}
	}


	/// <summary>
	/// Writes data._BlockList as 8 lines of 8 tags, each tag followed by a tab. The trailing tab
	/// becomes an empty entry that the readers drop when splitting. The path is the data path with
	/// its last 10 characters cut off, followed by Assets/Resources/XML/Level. FileMode.Create
	/// overwrites an existing file.
	/// </summary>
	public void LevelData_Write(string name, LevelManager data){
		string path=Application.dataPath;		
		path=path.Substring(0,path.Length-10);
		
		
		LevelManager.CheckDebug("Save Data -> " +path + "Assets/Resources/XML/Level/"+name+".txt");
		
		
		FileStream fileStream=new FileStream(path + "Assets/Resources/XML/Level/"+name+".txt",FileMode.Create);
		StreamWriter w = new StreamWriter(fileStream);
		string[] temp = new string[8];
		for (int i = 0; i < 8; i++)
		{
			for (int j = 0; j < 8; j++)
			{
					// temp[i] starts as null, and string concatenation treats null as empty, so
					// each line begins with its first tag.
					temp[i] = temp[i]+data._BlockList[i, j].tag+"\t";
		     }
		  
			w.WriteLine(temp[i],0,temp[i].Length);
		}
		
		
		w.Close();
		
	}
	
	
	

	

	/// <summary>
	/// Layout-first load into a LevelManager. In a Windows player the file is read straight from
	/// disk and nothing else is set. On other platforms the layout comes from Resources, and the
	/// level table then sets the background and the monster slots using raw table values with no
	/// game-mode scaling.
	/// </summary>
	public void LevelData_set(string name, LevelManager data){
			if(Application.platform == RuntimePlatform.WindowsPlayer){
				string path=Application.dataPath;		
				path=path.Substring(0,path.Length-10);
		
				LevelManager.CheckDebug("Read Data -> " +path + "Assets/Resources/XML/Level/"+name+".txt");
						
				FileStream fileStream=new FileStream(path + "Assets/Resources/XML/Level/"+name+".txt",FileMode.Open);
			
				StreamReader r = new StreamReader(fileStream);
		
				// Reads until the end of the stream; line number cnt fills board row cnt.
				bool eof=r.EndOfStream;
				
				int cnt=0;
				
				while(!eof){
				
						path=r.ReadLine();
						string[] temp=path.Split(new char[]{'\t'}, StringSplitOptions.RemoveEmptyEntries);
						for(int i=0; i<8; i++){
							data._BlockList_read[cnt,i]=temp[i];
						}
						cnt++;
						eof=r.EndOfStream;
					
				}
			r.Close();
			}
			else{
				
				LevelManager.CheckDebug("Read Data -> " +Application.dataPath + "Assets/Resources/XML/Level/"+name+".txt");
				
				
				
				TextAsset txtAsset = Resources.Load("XML/Level/" +name) as TextAsset;
				
				string[] temp=txtAsset.ToString().Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
				
			
				for(int i=0; i<temp.Length;i++){
					
					string[] c=temp[i].ToString().Split(new char[]{'\t'}, StringSplitOptions.RemoveEmptyEntries);
					for(int y=0; y<8; y++){
						data._BlockList_read[i,y]=c[y];
					}
				}
				
				
				TextAsset txtAssetL = Resources.Load("CSV/level") as TextAsset;				
				string[] rateL=txtAssetL.ToString().Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
				
				TextAsset txtAssetM = Resources.Load("CSV/monster") as TextAsset;				
				string[] rateM=txtAssetM.ToString().Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
				
				// Init
				string[] levelText=name.Split(new char[]{'_'}, StringSplitOptions.RemoveEmptyEntries);
				// The key comes from the name itself. "Level_03_2" splits into Level, 03 and 2 and
				// gives "3_2", because int.Parse drops the leading zero; a two-part name gives
				// just "3". The parsed level number stays as the row index if no table row
				// matches.
				int level=int.Parse(levelText[1]);
				string checkLevel=int.Parse(levelText[1]).ToString();
				
				if(levelText.Length>2)
					checkLevel=int.Parse(levelText[1])+"_"+int.Parse(levelText[2]);
				
				// Level Check
			
				for(int i=0; i < rateL.Length; i++){
					
					string[] r=rateL[i].Split(new char[]{'\t'}, StringSplitOptions.RemoveEmptyEntries);
					
					if( checkLevel==r[0]){
						level=i;
						break;
					}
				}
				
				string[] levelRow=rateL[level].Split(new char[]{'\t'}, StringSplitOptions.RemoveEmptyEntries);
				BackGroundManager.obj.BackSet(levelRow[2]);
				for(int i=3;i<6;i++)
				{
					if(levelRow[i]!="none"){
						for(int j=0; j < rateM.Length; j++){
							
							string[] monsterRow=rateM[j].Split(new char[]{'\t'}, StringSplitOptions.RemoveEmptyEntries);
						
							if( levelRow[i]==monsterRow[0]){
								int slot=i-3;
								
								MonsterManager.obj._MonsterSetup[slot]._Code=(MonsterCode)System.Enum.Parse(typeof(MonsterCode), levelRow[i]) ;
								MonsterManager.obj._MonsterSetup[slot]._Hp=int.Parse(monsterRow[3]);
								MonsterManager.obj._MonsterSetup[slot]._TurnCount=int.Parse(monsterRow[2]);
								MonsterManager.obj._MonsterSetup[slot]._Atk=int.Parse(monsterRow[5]);
								MonsterManager.obj._MonsterSetup[slot]._AtkRandom=int.Parse(monsterRow[6]);
								MonsterManager.obj._MonsterSetup[slot]._AtkType=monsterRow[4];
								
								
								if(monsterRow[7]!="none")
								{
									MonsterManager.obj._MonsterSetup[slot]._Skill._Skill = (MonsterCode_Skill)System.Enum.Parse( typeof(MonsterCode_Skill), monsterRow[7]);
									MonsterManager.obj._MonsterSetup[slot]._Skill._Rate = int.Parse(monsterRow[8]);
									MonsterManager.obj._MonsterSetup[slot]._Skill._CheckCount = int.Parse(monsterRow[9]);
									MonsterManager.obj._MonsterSetup[slot]._Skill._LockType = (LockType) System.Enum.Parse( typeof(LockType), monsterRow[10]);
								}
								break;
							}
						}				
					}
					else{
						// A "none" column resets the slot to MonsterCode.None and zeroes HP, turn
						// count, attack and attack spread. The BlockManager overload instead
						// leaves such slots as they were.
						int slot=i-3;
											
						MonsterManager.obj._MonsterSetup[slot]._Code=MonsterCode.None ;
						MonsterManager.obj._MonsterSetup[slot]._Hp=0;
						MonsterManager.obj._MonsterSetup[slot]._TurnCount=0;
						MonsterManager.obj._MonsterSetup[slot]._Atk=0;
						MonsterManager.obj._MonsterSetup[slot]._AtkRandom=0;
						
					}
				}
				
				MonsterManager.obj.MonsterSet();
				
				
			}
}
	

}
