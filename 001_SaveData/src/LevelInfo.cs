/*
 * Builds a level's monster setup from two tab-separated tables loaded from Resources.
 * LevelInfoLoad turns a level name into a key, finds that key's row in the level table, then looks
 * up each monster column of the row in the monster table and appends a Monster with its stats to
 * the given data. HasLevel only checks that a level resource exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelInfo 
{
	public string _MissonTitle;
	public int[] _TargetScore = new int[3];
	public List<MonsterManager.Monster> _MonsterSetup = new List<MonsterManager.Monster>();
	

	public static bool HasLevel(string name)
	{
		return (Resources.Load("XML/Level/" + name) != null);
	}
	//경로에 로드 되는지 검사 -------------------
	public static void LevelInfoLoad(string name, LevelInfo data)
	{
		//Level의 최대 값을 읽어오기--------------
		TextAsset text_asset = Resources.Load("CSV/level") as TextAsset;
		string[] text = text_asset.ToString().Split (new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
		//----------------------------------------
		
		//Monster의 최대 값을 읽어오기--------------
		TextAsset text_asset_monster = Resources.Load("CSV/monster") as TextAsset;
		string[] text_monster = text_asset_monster.ToString().Split (new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
		//----------------------------------------
		
		string[] readLevelName = name.ToString().Split(new char[]{'_'}, System.StringSplitOptions.RemoveEmptyEntries);
		// The second underscore-separated part is the level number and an optional third part a
		// sub-level: "lv_03_2" gives the key "3_2", since int.Parse drops leading zeros.
		int index = int.Parse(readLevelName[1]);
		string level = index.ToString();
		if(readLevelName.Length == 3){
			level = level + "_" + int.Parse(readLevelName[2]);
		}
		string[] levelRow;
		for(int i = 0; i < text.Length; i++){
			levelRow = text[i].Split(new char[]{'\t'}, System.StringSplitOptions.RemoveEmptyEntries);
			if(level == levelRow[0]){
				// If no row matches, index keeps the parsed level number and that row is read
				// instead.
				index = i;
				break;
			}
		}
		levelRow = text[index].Split(new char[]{'\t'}, System.StringSplitOptions.RemoveEmptyEntries);
		//파싱 끝~!-------------------------------
		
		//몬스터 파츠 +++
		for(int i = 3; i < 6; i++){
			if(levelRow[i] != "none"){
				for(int j = 0; j < text_monster.Length; j++){
					string[] monsterRow = text_monster[j].Split(new char[]{'\t'}, System.StringSplitOptions.RemoveEmptyEntries);
					if(levelRow[i] == monsterRow[0]){
						MonsterManager.Monster temp_setup = new MonsterManager.Monster();
						data._MonsterSetup.Add(temp_setup);
						temp_setup._Code = (MonsterCode)System.Enum.Parse(typeof(MonsterCode), levelRow[i]);
						temp_setup._Hp = int.Parse(monsterRow[3]);
						temp_setup._TurnCount = int.Parse(monsterRow[2]);
						temp_setup._Atk = int.Parse(monsterRow[5]);
						temp_setup._AtkRandom = int.Parse(monsterRow[6]);
						break;
					}
				}
			}
		}
		//---------------
	}
}
