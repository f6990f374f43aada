/*
 * Reads enemy and enemy-pack records from CSV text held in memory. SetCsv registers an enemy CSV
 * and a pack CSV under a System.Type key, and ChangeData must then select one pair before any
 * lookup, because lookups split the selected strings and fail while they are null. GetEnemyData
 * finds a record by using the id as a row index into the enemy CSV and caches the last result; the
 * field getters and GetLotteryDropItem parse values out of that dictionary. GetEnemyPackData does
 * the same for the pack CSV without caching.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class EventQuestEnemyMaster {

	/// <summary>
	/// Column positions within a pack CSV row; a matched row needs at least 12 fields.
	/// </summary>
	private static int ENEMY_PACK_ID = 0;
	private static int ENEMY_PACK_LOT = 1;
	private static int ENEMY_PACK_ENEMY1 = 2;
	private static int ENEMY_PACK_ENEMY2 = 3;
	private static int ENEMY_PACK_ENEMY3 = 4;
	private static int ENEMY_PACK_ENEMY4 = 5;
	private static int ENEMY_PACK_ENEMY5 = 6;
	private static int ENEMY_PACK_ENEMY1_PROB = 7;
	private static int ENEMY_PACK_ENEMY2_PROB = 8;
	private static int ENEMY_PACK_ENEMY3_PROB = 9;
	private static int ENEMY_PACK_ENEMY4_PROB = 10;
	private static int ENEMY_PACK_ENEMY5_PROB = 11;

	/// <summary>
	/// Column positions within an enemy CSV row; a matched row needs at least 33 fields, indices 0
	/// to 32, or indexing throws IndexOutOfRangeException.
	/// </summary>
	private static int ENEMY_ID = 0;
	private static int ENEMY_NAME = 1;
	private static int ENEMY_LEVEL= 2;
	private static int ENEMY_HP = 3;
	private static int ENEMY_ITEM1 = 4;
	private static int ENEMY_ITEM_NUM1 = 5;
	private static int ENEMY_DROP1 = 6;
	private static int ENEMY_ITEM2 = 7;
	private static int ENEMY_ITEM_NUM2 = 8;
	private static int ENEMY_DROP2 = 9;
	private static int ENEMY_ITEM3 = 10;
	private static int ENEMY_ITEM_NUM3 = 11;
	private static int ENEMY_DROP3 = 12;
	private static int ENEMY_ITEM4 = 13;
	private static int ENEMY_ITEM_NUM4 = 14;
	private static int ENEMY_DROP4 = 15;
	private static int ENEMY_WEAPON1 = 16;
	private static int ENEMY_HELMET1 = 17;
	private static int ENEMY_MASK1 = 18;
	private static int ENEMY_ARMOR1 = 19;
	private static int ENEMY_SHIELD1 = 20;
	private static int ENEMY_ACCE1 = 21;
	private static int ENEMY_ATK_PHY = 22;
	private static int ENEMY_ATK_MAG = 23;
	private static int ENEMY_DEF_PHY = 24;
	private static int ENEMY_DEF_MAG = 25;
	private static int ENEMY_TYPE = 26;
	private static int ENEMY_WAIT = 27;
	private static int ENEMY_GENDER = 28;
	private static int ENEMY_HAIR_TYPE = 29;
	private static int ENEMY_HAIR_COLOR = 30;
	private static int ENEMY_SCALE = 31;
    private static int ENEMY_IS_BOSS = 32;
	/// <summary>
	/// Registered CSV text per type: the first pool holds enemy data and the second holds pack
	/// data.
	/// </summary>
	private static Dictionary<System.Type, string> sCsvPool = new Dictionary<System.Type, string>();
	private static Dictionary<System.Type, string> sCsvPool2 = new Dictionary<System.Type, string>();
	/// <summary>
	/// The pair chosen by ChangeData; both are null until it runs.
	/// </summary>
	private static string sCsvStr;
	private static string sCsvStr2;

	/// <summary>
	/// One-entry cache holding the dictionary for sLastEnemyId, or null when nothing is cached or
	/// the last lookup found no row.
	/// </summary>
	static Dictionary<string, string> sEnemyDict = null;
	static int sLastEnemyId = -1;

	public static string EnemyPackDataFile;
	public static string EnemyDataFile;

	/// <summary>
	/// Registering the same type again replaces both strings; a null pack CSV is stored as empty,
	/// which makes GetEnemyPackData return an empty table.
	/// </summary>
	public static void SetCsv(System.Type tp, string csv, string csv2){
		sCsvPool[tp] = csv;
		if( csv2 == null ) csv2 = string.Empty;
		sCsvPool2[tp] = csv2;
	}

	/// <summary>
	/// Throws KeyNotFoundException for a type never passed to SetCsv. Clearing the cache here stops
	/// an id looked up under the previous data from returning that data's record.
	/// </summary>
	public static void ChangeData(System.Type tp){
		sCsvStr = sCsvPool[tp];
		sCsvStr2 = sCsvPool2[tp];

		sEnemyDict = null;
		sLastEnemyId = -1;
	}


	// 敵データ
	public static int GetType (int enemy_id) {
		// If no row matches, GetEnemyData returns null and indexing it throws
		// NullReferenceException; a non-numeric field makes int.Parse throw FormatException. Reads
		// the same column as GetEnemyType.
		Dictionary<string, string> edata = GetEnemyData(enemy_id);
		return int.Parse("" + edata["type"]);
	}
	
	public static int GetGender (int enemy_id) {
		Dictionary<string, string> edata = GetEnemyData(enemy_id);
		return int.Parse("" + edata["gender"]);
	}
	
	public static int GetDropItem(int enemy_id, int idx){
		Dictionary<string, string> edata = GetEnemyData(enemy_id);
		// idx must be 1 to 4; any other value names a key the record lacks and throws
		// KeyNotFoundException.
		return int.Parse("" + edata["item"+idx]);
	}
	
	public static int GetDropItemNum (int enemy_id, int idx) {
		Dictionary<string, string> edata = GetEnemyData(enemy_id);
		return int.Parse("" + edata["item_num"+idx]);
	}
	
	public static int GetDropProb (int enemy_id, int idx) {
		Dictionary<string, string> edata = GetEnemyData(enemy_id);
		return int.Parse("" + edata["drop"+idx]);
	}

	/// <summary>
	/// Weighted pick among the four drop slots, returned as {item id, count}, or {-1, 0} when no
	/// slot is picked.
	/// </summary>
	public static int[] GetLotteryDropItem(int enemy_id){
		int[] item_ids = new int[4];
		int[] item_nums = new int[4];
		int[] probs = new int[4];
		int prob = 0;
		Dictionary<string, string> edata = GetEnemyData(enemy_id);
		// Builds running totals of the weights: drops 30, 0, 50, 20 give 30, 30, 80, 100.
		for(int i=0; i<4; ++i){
			int idx = i+1;
			item_ids[i] = int.Parse("" + edata["item"+(idx)]);
			item_nums[i] = int.Parse("" + edata["item_num"+(idx)]);
			prob += int.Parse("" + edata["drop"+(idx)]);
			probs[i] = prob;
		}
		// The integer overload excludes the upper bound, so a total of 100 rolls 0 to 99; a roll
		// of 45 first falls below 80 and picks slot 3. A zero-weight slot repeats the previous
		// total and can never be picked.
		int rand = Random.Range(0, prob);
		for(int i=0; i<4; ++i){
			if( probs[i] > rand ){
				return new int[2]{item_ids[i], item_nums[i]};
			}
		}
		// Reached when every weight is 0: Random.Range(0, 0) yields 0 and no total exceeds it.
		return new int[2]{-1, 0};
	}
	
	public static int GetEnemyType (int enemy_id) {
		Dictionary<string, string> edata = GetEnemyData(enemy_id);
		return int.Parse("" + edata["type"]);
	}
	
	public static int GetHairType (int enemy_id) {
		Dictionary<string, string> edata = GetEnemyData(enemy_id);
		return int.Parse("" + edata["hair_type"]);
	}
	
	public static int GetHairColor (int enemy_id) {
		Dictionary<string, string> edata = GetEnemyData(enemy_id);
		return int.Parse("" + edata["hair_color"]);
	}
	
	public static float GetScale (int enemy_id) {
		Dictionary<string, string> edata = GetEnemyData(enemy_id);
		// InvariantCulture keeps "1.5" parsing as 1.5 on devices whose locale uses a comma as
		// decimal separator.
		float ret = float.Parse("" + edata["scale"], CultureInfo.InvariantCulture);
		return ret;
	}
	
    /// <summary>
    /// Returns the parsed column value as an int, not as a bool.
    /// </summary>
    public static int IsBoss(int enemy_id){
		Dictionary<string, string> edata = GetEnemyData(enemy_id);
        return int.Parse(""+edata["is_boss"]);
    }
	
	// 装備
	public static int[] GetEquip (int enemy_id) {
		Dictionary<string, string> edata = GetEnemyData(enemy_id);
		// Six ids in column order weapon1, helmet1, mask1, armor1, shield1, acce1, at indices 0 to
		// 5.
		int[] ret = new int[6];
		ret[0] = int.Parse("" + edata["weapon1"]);
		ret[1] = int.Parse("" + edata["helmet1"]);
		ret[2] = int.Parse("" + edata["mask1"]);
		ret[3] = int.Parse("" + edata["armor1"]);
		ret[4] = int.Parse("" + edata["shield1"]);
		ret[5] = int.Parse("" + edata["acce1"]);
		return ret;
	}


	public static Dictionary<string, string> GetEnemyData(int enemy_id){
		// Repeated calls with the same id return the same dictionary object, so changes a caller
		// makes to it appear in later results. A miss caches nothing, so asking again for a
		// missing id rescans the whole text.
		if( sEnemyDict != null && enemy_id == sLastEnemyId )return sEnemyDict;
		sLastEnemyId = enemy_id;

		Dictionary<string, string> edata = new Dictionary<string, string>();
		// ヘッダーを入れるからfor文内の "-1"は無し
		string[] lines = sCsvStr.Split("\n"[0]);
		// Rows are split on '\n' only; each row is trimmed in the loop, which also removes a
		// trailing '\r' from CRLF text.
		int lines_len = lines.Length;
		// A trailing newline leaves a blank last element, which is excluded so it never counts as
		// a row.
		if( lines[lines.Length-1].Trim()==string.Empty ) --lines_len;

		string[] keylines = lines[0].Split(","[0]);
		int keylines_len = keylines.Length;
		if( keylines[keylines.Length-1].Trim() == string.Empty ) --keylines_len;
		bool found = false;

		for( int i=0; i < lines_len; i++ ){
			keylines = lines[i].Trim().Split(","[0]);
			// The row index is the id, counting the first line as row 0, so with a header line id
			// 1 reads the first data row; negative or too-large ids match nothing and the result
			// is null.
			if( i == enemy_id ){
				found = true;
				edata["id"] = keylines[ENEMY_ID];
				edata["name"] = keylines[ENEMY_NAME];
				edata["level"] = keylines[ENEMY_LEVEL];
				edata["hp"] = keylines[ENEMY_HP];
				edata["item1"] = keylines[ENEMY_ITEM1];
				edata["item_num1"] = keylines[ENEMY_ITEM_NUM1];
				edata["drop1"] = keylines[ENEMY_DROP1];
				edata["item2"] = keylines[ENEMY_ITEM2];
				edata["item_num2"] = keylines[ENEMY_ITEM_NUM2];
				edata["drop2"] = keylines[ENEMY_DROP2];
				edata["item3"] = keylines[ENEMY_ITEM3];
				edata["item_num3"] = keylines[ENEMY_ITEM_NUM3];
				edata["drop3"] = keylines[ENEMY_DROP3];
				edata["item4"] = keylines[ENEMY_ITEM4];
				edata["item_num4"] = keylines[ENEMY_ITEM_NUM4];
				edata["drop4"] = keylines[ENEMY_DROP4];
				edata["weapon1"] = keylines[ENEMY_WEAPON1];
				edata["helmet1"] = keylines[ENEMY_HELMET1];
				edata["mask1"] = keylines[ENEMY_MASK1];
				edata["armor1"] = keylines[ENEMY_ARMOR1];
				edata["shield1"] = keylines[ENEMY_SHIELD1];
				edata["acce1"] = keylines[ENEMY_ACCE1];
				edata["atk_phy"] = keylines[ENEMY_ATK_PHY];
				edata["atk_mag"] = keylines[ENEMY_ATK_MAG];
				edata["def_phy"] = keylines[ENEMY_DEF_PHY];
				edata["def_mag"] = keylines[ENEMY_DEF_MAG];
				edata["type"] = keylines[ENEMY_TYPE];
				edata["wait"] = keylines[ENEMY_WAIT];
				edata["gender"] = keylines[ENEMY_GENDER];
				edata["hair_type"] = keylines[ENEMY_HAIR_TYPE];
				edata["hair_color"] = keylines[ENEMY_HAIR_COLOR];
				edata["scale"] = keylines[ENEMY_SCALE];
                edata["is_boss"] = keylines[ENEMY_IS_BOSS];
			}
		}
		if( !found ) edata = null;
		sEnemyDict = edata;
		return edata;
	}

	/// <summary>
	/// Same row-index lookup on the pack CSV, but with no caching and no trimming of rows; an
	/// unmatched id returns an empty Hashtable rather than null.
	/// </summary>
	public static Hashtable GetEnemyPackData (int pack_id) {
		Hashtable ret = new Hashtable();
		string[] lines = sCsvStr2.Split("\n"[0]);
		int lines_len = lines.Length;
		if( lines[lines.Length-1].Trim()==string.Empty ) --lines_len;

		string[] keylines = lines[0].Split(","[0]);
		int keylines_len = keylines.Length;
		if( keylines[keylines.Length-1].Trim() == string.Empty ) --keylines_len;

		for( int i=0; i < lines_len; i++ ){
			keylines = lines[i].Split(","[0]);
			if( i == pack_id ){
				ret["id"] = keylines[ENEMY_PACK_ID];
				ret["lot"] = keylines[ENEMY_PACK_LOT];
				ret["enemy1"] = keylines[ENEMY_PACK_ENEMY1];
				ret["enemy2"] = keylines[ENEMY_PACK_ENEMY2];
				ret["enemy3"] = keylines[ENEMY_PACK_ENEMY3];
				ret["enemy4"] = keylines[ENEMY_PACK_ENEMY4];
				ret["enemy5"] = keylines[ENEMY_PACK_ENEMY5];
				ret["enemy1_prob"] = keylines[ENEMY_PACK_ENEMY1_PROB];
				ret["enemy2_prob"] = keylines[ENEMY_PACK_ENEMY2_PROB];
				ret["enemy3_prob"] = keylines[ENEMY_PACK_ENEMY3_PROB];
				ret["enemy4_prob"] = keylines[ENEMY_PACK_ENEMY4_PROB];
				ret["enemy5_prob"] = keylines[ENEMY_PACK_ENEMY5_PROB];
			}
		}
		return ret;
	}

}
