//******************************************************************************
// BigArenaEnemyMaster.cs
//
// 概要： アリーナ敵キャラマスター
//******************************************************************************

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Reads a comma-separated enemy master from the static EnemyDataFile, which must be assigned
/// first, to pick an enemy row for a battle and then read that row. SelectEnemyIndex chooses a line
/// index for an ordinary (COM) or boss fight and records the kind in Battle.EnemyType. GetEnemyData
/// takes that line index and copies the row's columns into a Hashtable of strings keyed by field
/// name. Values stay unparsed strings, except the type column, which SelectEnemyIndex parses as an
/// int.
/// </summary>
public class BigArenaEnemyMaster{
	public const int ENEMY_ID = 0;
	public const int ENEMY_NAME = 1;
	public const int ENEMY_LEVEL = 2;
	public const int ENEMY_HP = 3;
	public const int ENEMY_WEAPON = 4;
	public const int ENEMY_HELMET = 5;
	public const int ENEMY_MASK = 6;
	public const int ENEMY_ARMOR = 7;
	public const int ENEMY_SHIELD = 8;
	public const int ENEMY_ACCE = 9;
	public const int ENEMY_ATK_PHY = 10;
	public const int ENEMY_ATK_MAG = 11;
	public const int ENEMY_DEF_PHY = 12;
	public const int ENEMY_DEF_MAG = 13;
	public const int ENEMY_TYPE = 14;
	public const int ENEMY_WAIT = 15;
	public const int ENEMY_GENDER = 16;
	public const int ENEMY_HAIR_TYPE = 17;
	public const int ENEMY_HAIR_COLOR = 18;
	public const int ENEMY_SCALE = 19;
	public const int ENEMY_IS_BOSS = 20;

	/// <summary>
	/// Values for SelectEnemyIndex's enemy_type. Any other value returns 0 and leaves
	/// Battle.EnemyType unchanged.
	/// </summary>
	public const int BIGARENAENEMY_COM = 0;
	public const int BIGARENAENEMY_BOSS = 1;
	
	//敵キャラマスターデータ
	public static string EnemyDataFile;
	
	public static int SelectEnemyIndex(int enemy_type, int boss_battle_cnt){

		Hashtable enemy_hash = new Hashtable();
		int column;
		int row;
	
		string[] text_cnt = EnemyDataFile.Split('\n');
		row = text_cnt.Length;
		if(text_cnt[text_cnt.Length-1].Trim() == string.Empty){
		   row = row -1;
		}
		string[] cs_header = text_cnt[0].Split(',');
		column = cs_header.Length;
		if(cs_header[cs_header.Length-1].Trim() == string.Empty){
		   column = column -1;
		}
		
		int cnt = 0;
		if(enemy_type == BIGARENAENEMY_COM){
			//COM
			Battle.EnemyType = 1;
			int com_cnt = 0;
			for(int i=0; i<row; i++){
				string[] cs_val = text_cnt[i].Split(',');
				enemy_hash["type"]  		= cs_val[ENEMY_TYPE];
				// Type 0 marks a COM row. Every such row in the text is counted, wherever it sits.
				if(int.Parse(""+enemy_hash["type"]) == 0){
					com_cnt++;
				}
			}
			// Returns a number in [0, com_cnt) that is used as a line index. It lands on a COM row
			// only when the COM rows are the first com_cnt lines.
			int rndnum = UnityEngine.Random.Range(0, com_cnt);
			cnt = rndnum;
		}else if(enemy_type == BIGARENAENEMY_BOSS){
			//BOSS
			Battle.EnemyType = 2;
			int boss_head = -1;
			for(int i=0; i<row; i++){
				string[] cs_val = text_cnt[i].Split(',');
				enemy_hash["type"]  		= cs_val[ENEMY_TYPE];
				// The first row with a type above 0 is taken as the start of the boss rows, and
				// later boss fights step forward from it.
				if(0 < int.Parse(""+enemy_hash["type"])){
					boss_head = i;
					break;
				}
			}
			int select_boss = boss_head + boss_battle_cnt;
			if(row <= select_boss){
				select_boss = row - 1;
			}
			cnt = select_boss;
		}
		
		return cnt;
	}
	
	
	public static Hashtable GetEnemyData(int enemy_id){
		Hashtable enemy_data = new Hashtable();
		int column;
		int row;
	
		string[] text_cnt = EnemyDataFile.Split('\n');
		row = text_cnt.Length;
		if(text_cnt[text_cnt.Length-1].Trim() == string.Empty){
		   row = row -1;
		}
		string[] cs_header = text_cnt[0].Split(',');
		column = cs_header.Length;
		if(cs_header[cs_header.Length-1].Trim() == string.Empty){
		   column = column -1;
		}

		for(int i=0; i<row; i++){
		    string[] cs_val = text_cnt[i].Split(',');
		    
			// Line position is the id, matching what SelectEnemyIndex returns; an id past the last
			// row returns an empty Hashtable. The literal indexes 0 to 9 equal the constants of
			// the same values.
			if(i==enemy_id){
				enemy_data["id"]		= cs_val[0];
				enemy_data["name"]		= cs_val[1];
				enemy_data["level"]		= cs_val[2];
				enemy_data["hp"]  		= cs_val[3];
				enemy_data["weapon"]	= cs_val[4];
				enemy_data["helmet"]	= cs_val[5];

				enemy_data["mask"]  	= cs_val[6];
				enemy_data["armor"]  	= cs_val[7];
				enemy_data["shield"]	= cs_val[8];
				enemy_data["acce"]  	= cs_val[9];

				enemy_data["atk_phy"]  	= cs_val[ENEMY_ATK_PHY];
				enemy_data["atk_mag"]	= cs_val[ENEMY_ATK_MAG];
				enemy_data["def_phy"]	= cs_val[ENEMY_DEF_PHY];
				enemy_data["def_mag"]  	= cs_val[ENEMY_DEF_MAG];
				enemy_data["type"]  	= cs_val[ENEMY_TYPE];
				enemy_data["wait"]  	= cs_val[ENEMY_WAIT];
				enemy_data["gender"]  	= cs_val[ENEMY_GENDER];
				enemy_data["hair_type"] = cs_val[ENEMY_HAIR_TYPE];
				enemy_data["hair_color"]= cs_val[ENEMY_HAIR_COLOR];
				enemy_data["scale"]		= cs_val[ENEMY_SCALE];
				enemy_data["is_boss"]	= cs_val[ENEMY_IS_BOSS];
			}
		}
		
		return enemy_data;
	}
}
