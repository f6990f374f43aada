//******************************************************************************
// ArenaEnemyMaster.cs
//
// 概要： アリーナ敵キャラマスター
//******************************************************************************

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Looks up one enemy row in a comma-separated master text held in the static EnemyDataFile, which
/// must be assigned before any call. GetEnemyData splits the text into lines, treats each line's
/// position as the enemy id, and copies the fixed columns named by the index constants into a
/// Hashtable of strings keyed by field name.
/// </summary>
public class ArenaEnemyMaster{
	/// <summary>
	/// Column positions within each comma-separated line. Every row read must have at least 21
	/// fields (through ENEMY_IS_BOSS = 20), or the copy throws IndexOutOfRangeException.
	/// </summary>
	static int ENEMY_ID = 0;
	static int ENEMY_NAME = 1;
	static int ENEMY_LEVEL = 2;
	static int ENEMY_HP = 3;
	static int ENEMY_WEAPON = 4;
	static int ENEMY_HELMET = 5;
	static int ENEMY_MASK = 6;
	static int ENEMY_ARMOR = 7;
	static int ENEMY_SHIELD = 8;
	static int ENEMY_ACCE = 9;
	static int ENEMY_ATK_PHY = 10;
	static int ENEMY_ATK_MAG = 11;
	static int ENEMY_DEF_PHY = 12;
	static int ENEMY_DEF_MAG = 13;
	static int ENEMY_TYPE = 14;
	static int ENEMY_WAIT = 15;
	static int ENEMY_GENDER = 16;
	static int ENEMY_HAIR_TYPE = 17;
	static int ENEMY_HAIR_COLOR = 18;
	static int ENEMY_SCALE = 19;
	static int ENEMY_IS_BOSS = 20;


	//敵キャラマスターデータ
	public static string EnemyDataFile;
	
	public static Hashtable GetEnemyData(int enemy_id){
		Hashtable enemy_data = new Hashtable();
		int column;
		int row;
	
		string[] text_cnt = EnemyDataFile.Split('\n');
		row = text_cnt.Length;
		// Text ending in a newline splits into a trailing empty element, so that element is
		// dropped from the row count. Only the last element is checked.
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
		    
			if(i==enemy_id){
				enemy_data["id"]		= cs_val[ENEMY_ID];
				enemy_data["name"]		= cs_val[ENEMY_NAME];
				enemy_data["level"]		= cs_val[ENEMY_LEVEL];
				enemy_data["hp"]  		= cs_val[ENEMY_HP];
				enemy_data["weapon"]	= cs_val[ENEMY_WEAPON];
				enemy_data["helmet"]	= cs_val[ENEMY_HELMET];
				enemy_data["mask"]  	= cs_val[ENEMY_MASK];
				enemy_data["armor"]  	= cs_val[ENEMY_ARMOR];
				enemy_data["shield"]	= cs_val[ENEMY_SHIELD];
				enemy_data["acce"]  	= cs_val[ENEMY_ACCE];
				enemy_data["atk_phy"]  	= cs_val[ENEMY_ATK_PHY];
				enemy_data["atk_mag"]	= cs_val[ENEMY_ATK_MAG];
				enemy_data["def_phy"]	= cs_val[ENEMY_DEF_PHY];
				enemy_data["def_mag"]  	= cs_val[ENEMY_DEF_MAG];
				enemy_data["type"]  	= cs_val[ENEMY_TYPE];
				enemy_data["wait"]  	= cs_val[ENEMY_WAIT];
				enemy_data["gender"]  	= cs_val[ENEMY_GENDER];
				enemy_data["hair_type"] = cs_val[ENEMY_HAIR_TYPE];
				enemy_data["hair_color"]= cs_val[ENEMY_HAIR_COLOR];
				enemy_data["scale"]= cs_val[ENEMY_SCALE];
				enemy_data["is_boss"]	= cs_val[ENEMY_IS_BOSS];
			}
		}
		
		return enemy_data;
	}
}
