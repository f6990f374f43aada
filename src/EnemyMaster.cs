/*
 * Looks up rows of two comma-separated text tables held in static strings: one of enemy packs and
 * one of enemy stats, equipment and looks. Both lookups split the whole text into lines on every
 * call and pick the row whose position in the file equals the requested id. They copy that row's
 * columns into a Hashtable under fixed keys. The Get* helpers each call GetEnemyData and parse one
 * of those string values, so EnemyDataFile must be assigned before any of them runs.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

/// <summary>
/// プレイヤーマップ＆敵出現マスター
/// </summary>
public class EnemyMaster
{
	/// <summary>
	/// Column positions within a pack row: id, lot, country, five enemy columns, then five matching
	/// probability columns (enemy1 at 3 pairs with enemy1_prob at 8).
	/// </summary>
	private static int ENEMY_PACK_ID      = 0;
	private static int ENEMY_PACK_LOT     = 1;
	private static int ENEMY_PACK_COUNTRY = 2;	
	private static int ENEMY_PACK_ENEMY1  = 3;	
	private static int ENEMY_PACK_ENEMY2  = 4;
	private static int ENEMY_PACK_ENEMY3  = 5;
	private static int ENEMY_PACK_ENEMY4  = 6;
	private static int ENEMY_PACK_ENEMY5  = 7;
	private static int ENEMY_PACK_ENEMY1_PROB = 8;
	private static int ENEMY_PACK_ENEMY2_PROB = 9;
	private static int ENEMY_PACK_ENEMY3_PROB = 10;
	private static int ENEMY_PACK_ENEMY4_PROB = 11;
	private static int ENEMY_PACK_ENEMY5_PROB = 12;

    /// <summary>
    /// Column positions within an enemy row; the matched row needs at least 36 comma-separated
    /// fields, since the last index read is 35, or the copy in GetEnemyData throws
    /// IndexOutOfRangeException.
    /// </summary>
    private static int ENEMY_ID       = 0;
	private static int ENEMY_NAME     = 1;
	private static int ENEMY_LEVEL    = 2;
	private static int ENEMY_HP       = 3;
	private static int ENEMY_ITEM     = 4;
	private static int ENEMY_ITEM_NUM = 5;
	private static int ENEMY_DROP     = 6;
	private static int ENEMY_WEAPON1  = 7;
	private static int ENEMY_HELMET1  = 8;
	private static int ENEMY_MASK1    = 9;
	private static int ENEMY_ARMOR1   = 10;
	private static int ENEMY_SHIELD1  = 11;
	private static int ENEMY_ACCE1    = 12;
	private static int ENEMY_WEAPON2  = 13;
	private static int ENEMY_HELMET2  = 14;
	private static int ENEMY_MASK2    = 15;
	private static int ENEMY_ARMOR2   = 16;
	private static int ENEMY_SHIELD2  = 17;
	private static int ENEMY_ACCE2    = 18;
	private static int ENEMY_WEAPON3  = 19;
	private static int ENEMY_HELMET3  = 20;
	private static int ENEMY_MASK3    = 21;
	private static int ENEMY_ARMOR3   = 22;
	private static int ENEMY_SHIELD3  = 23;
	private static int ENEMY_ACCE3    = 24;
	private static int ENEMY_ATK_PHY  = 25;
	private static int ENEMY_ATK_MAG  = 26;
	private static int ENEMY_DEF_PHY  = 27;
	private static int ENEMY_DEF_MAG  = 28;
	private static int ENEMY_TYPE     = 29;
	private static int ENEMY_WAIT     = 30;
    private static int ENEMY_GENDER   = 31;
    private static int ENEMY_HAIR_TYPE = 32;
    private static int ENEMY_HAIR_COLOR = 33;
    private static int ENEMY_SCALE    = 34;
    private static int ENEMY_IS_BOSS  = 35;

	//===========================================================
	// data
	//===========================================================
	public static string EnemyPackDataFile;
    /// <summary>
    /// Raw text of the enemy table; GetEnemyData splits it on '\n' and ',' only, so each row is one
    /// line and fields have no quoting.
    /// </summary>
    public static string EnemyDataFile;

	/// <summary>
	/// 敵出現
	/// </summary>
	public static Hashtable GetEnemyPackData(int pack_id)
	{
		Hashtable result = new Hashtable();
        int i,l;
		string [] lines;
		lines = EnemyPackDataFile.Split (new char[]{'\n'});
		l = lines.Length;
		// A trailing newline leaves an empty last element; dropping it from the count keeps the
		// loop off that blank line. Only one such line is removed.
		if(lines[lines.Length - 1].Trim() == string.Empty){
			l --;
		}

		string [] val = lines[0].Split(new char[]{','});
		int size = val.Length ;
		if(val[val.Length - 1].Trim() == string.Empty){
			size --;
		}
		for(i = 0; i < l; i ++){
			val = lines[i].Split(new char[]{','});
			if(i == pack_id){
				// Only the matched line is indexed, so that line must have all 13 columns or this
				// throws IndexOutOfRangeException.
				result["id"]  			= val[ENEMY_PACK_ID];
				result["lot"] 		   	= val[ENEMY_PACK_LOT];
				result["country"]    	= val[ENEMY_PACK_COUNTRY];
				result["enemy1"]     	= val[ENEMY_PACK_ENEMY1];
				result["enemy2"]     	= val[ENEMY_PACK_ENEMY2];
				result["enemy3"]     	= val[ENEMY_PACK_ENEMY3];
				result["enemy4"]     	= val[ENEMY_PACK_ENEMY4];
				result["enemy5"]     	= val[ENEMY_PACK_ENEMY5];
				result["enemy1_prob"]   = val[ENEMY_PACK_ENEMY1_PROB];
				result["enemy2_prob"]   = val[ENEMY_PACK_ENEMY2_PROB];
				result["enemy3_prob"]   = val[ENEMY_PACK_ENEMY3_PROB];
				result["enemy4_prob"]   = val[ENEMY_PACK_ENEMY4_PROB];
				result["enemy5_prob"]   = val[ENEMY_PACK_ENEMY5_PROB];
			}
		}
		return result;
	}
	
	/// <summary>
	/// Each of these helpers rereads and resplits the whole table through GetEnemyData; if no row
	/// exists for enemy_id that returns null and the indexing here throws NullReferenceException.
	/// int.Parse throws FormatException on a non-numeric field.
	/// </summary>
	public static int GetType(int enemy_id){
		Hashtable data = GetEnemyData(enemy_id);
		return int.Parse("" + data["type"]);
	}
	
    public static int GetGender(int enemy_id)
    {
        Hashtable data = GetEnemyData(enemy_id);
        return int.Parse("" + data["gender"]);
    }

	public static int GetDropItem(int enemy_id){
		Hashtable data = GetEnemyData(enemy_id);
		return int.Parse("" + data["item"]);
	}

	public static int GetDropItemNum(int enemy_id){
		Hashtable data = GetEnemyData(enemy_id);
		return int.Parse("" + data["item_num"]);
	}

	public static int GetDropProb(int enemy_id){
		Hashtable data = GetEnemyData(enemy_id);
		return int.Parse("" + data["drop"]);
	}

    public static int GetHairType(int enemy_id)
    {
        Hashtable data = GetEnemyData(enemy_id);
        return int.Parse("" + data["hair_type"]);
    }

    public static int GetHairColor(int enemy_id)
    {
        Hashtable data = GetEnemyData(enemy_id);
        return int.Parse("" + data["hair_color"]);
    }
    
    public static float GetScale(int enemy_id)
    {
        Hashtable data = GetEnemyData(enemy_id);
        // Parsed with float.Parse and the invariant culture, so the scale column uses a dot as its
        // decimal separator.
        return float.Parse("" + data["scale"], CultureInfo.InvariantCulture);
    }
    
    public static int IsBoss(int enemy_id)
    {
        Hashtable data = GetEnemyData(enemy_id);
        return int.Parse("" + data["is_boss"]);
    }

	/// <summary>
	/// Returns the first equipment set only (the *1 columns) in the order weapon, helmet, mask,
	/// armor, shield, acce1; the *2 and *3 columns are read into the table but not used here.
	/// </summary>
	public static int[] GetEquip(int enemy_id){
		Hashtable data = GetEnemyData(enemy_id);
		int[] equip = new int[6];
		equip[0] = int.Parse("" + data["weapon1"]);
		equip[1] = int.Parse("" + data["helmet1"]);
		equip[2] = int.Parse("" + data["mask1"]);
		equip[3] = int.Parse("" + data["armor1"]);
		equip[4] = int.Parse("" + data["shield1"]);
		equip[5] = int.Parse("" + data["acce1"]);
		return equip;
	}

	public static Hashtable GetEnemyData(int enemy_id)
	{
		Hashtable result = new Hashtable();
		int i,l;
		string [] lines;
		lines = EnemyDataFile.Split (new char[]{'\n'});
		l = lines.Length;
		if(lines[lines.Length - 1].Trim() == string.Empty){
			l --;
		}
		
		string [] val = lines[0].Split(new char[]{','});
		int size = val.Length ;
		if(val[val.Length - 1].Trim() == string.Empty){
			size --;
		}
        // Unlike GetEnemyPackData, a row that is not found gives null instead of an empty table.
        bool is_found = false;
		for(i = 0; i < l; i ++){
			val = lines[i].Split(new char[]{','});
			if(i == enemy_id){
                is_found            = true;
				result["id"]        = val[ENEMY_ID];
				result["name"]      = val[ENEMY_NAME];
				result["level"]     = val[ENEMY_LEVEL];
				result["hp"]        = val[ENEMY_HP];
				result["item"]      = val[ENEMY_ITEM];
				result["item_num"]  = val[ENEMY_ITEM_NUM];
				result["drop"]      = val[ENEMY_DROP];
				result["weapon1"]   = val[ENEMY_WEAPON1];
				result["helmet1"]   = val[ENEMY_HELMET1];
				result["mask1"]     = val[ENEMY_MASK1];
				result["armor1"]    = val[ENEMY_ARMOR1];
				result["shield1"]   = val[ENEMY_SHIELD1];
				result["acce1"]     = val[ENEMY_ACCE1];
				result["weapon2"]   = val[ENEMY_WEAPON2];
				result["helmet2"]   = val[ENEMY_HELMET2];
				result["mask2"]     = val[ENEMY_MASK2];
				result["armor2"]    = val[ENEMY_ARMOR2];
				result["shield2"]   = val[ENEMY_SHIELD2];
				result["acce2"]     = val[ENEMY_ACCE2];
				result["weapon3"]   = val[ENEMY_WEAPON3];
				result["helmet3"]   = val[ENEMY_HELMET3];
				result["mask3"]     = val[ENEMY_MASK3];
				result["armor3"]    = val[ENEMY_ARMOR3];
				result["shield3"]   = val[ENEMY_SHIELD3];
				result["acce3"]     = val[ENEMY_ACCE3];
				result["atk_phy"]   = val[ENEMY_ATK_PHY];
				result["atk_mag"]   = val[ENEMY_ATK_MAG];
				result["def_phy"]   = val[ENEMY_DEF_PHY];
				result["def_mag"]   = val[ENEMY_DEF_MAG];
				result["type"]      = val[ENEMY_TYPE];
				result["wait"]      = val[ENEMY_WAIT];
                result["gender"]    = val[ENEMY_GENDER];
                result["hair_type"] = val[ENEMY_HAIR_TYPE];
                result["hair_color"]= val[ENEMY_HAIR_COLOR];
                result["scale"]     = val[ENEMY_SCALE];
                result["is_boss"]   = val[ENEMY_IS_BOSS];
			}
		}
        if (! is_found)
        {
            result = null;
        }
		return result;
	}
}
