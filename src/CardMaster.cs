/*
 * Keeps static card master data for a Unity game and answers queries about it. SetCardDataCsv
 * turns CSV text into one string-to-string column map per card id and fills several lookup tables:
 * evolvable cards, magic weapons, and charm-evolution skills. Companion loaders fill the rank-cost
 * list, the unsellable-id set and the charm result table. The getters parse the stored strings on
 * demand for stats, skills, equip slots, prices and evolution targets. Equip and BattleEquip write
 * card ids into the Player and BattleData arrays and cache per-character weapon and move types.
 * SkillMaster data must be loaded before SetCardDataCsv, and SetAttackPattern must run before
 * GetAttackPattern.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

// -----------------------------------------------------------------------
// カードマスター
// -----------------------------------------------------------------------
public class CardMaster {

	/// <summary>
	/// Per-character weapon type cache indexed by chara_index (0 to 19). Equip and BattleEquip
	/// write it and EquipWeaponType reads it; the default is 0 until one of them runs.
	/// </summary>
	private static int[] WeaponType = new int[20];
	/// <summary>
	/// Attack weights for 20 characters by 13 motions, with columns in the same order as
	/// ATTACK_MOTION_NAMES. SetAttackPattern fills it, and GetAttackPattern reads it and can also
	/// overwrite column 0.
	/// </summary>
	public static int[,] AttackPattern = new int[20, 13];
	/// <summary>
	/// Per-character move type cache, written by Equip and BattleEquip and read by EquipMoveType.
	/// </summary>
	private static int[] MoveType = new int[20];

	/// <summary>
	/// Raw CSV text keyed by a data name; GetHairData reads the entry under "hair_data", so that
	/// key must be present before it is called.
	/// </summary>
	public static Dictionary<string, string> PartsDataFile = new Dictionary<string, string>();
	/// <summary>
	/// Card id to column map built by SetCardDataCsv. A later row with the same id replaces the
	/// earlier map, and GetCardData returns the stored map itself, so callers that edit it change
	/// the master.
	/// </summary>
	private static Dictionary<int, Dictionary<string, string>> _CardDataDic = new Dictionary<int, Dictionary<string, string>>();
	/// <summary>
	/// Card ids that GetAllSellCardIndexList always leaves out, filled by SetCantSellCardIdCsv.
	/// </summary>
	private static HashSet<int> _CantSellCardIdSet = new HashSet<int>();

	/// <summary>
	/// Synthesis CSV text in which the row index equals the level; GetSynthesisData reads columns 0
	/// to 3 as level, total_exp, exp and price.
	/// </summary>
	public static string SynthesisDataFile;
	/// <summary>
	/// Sell price multipliers indexed by rarity (0 to 5). CalcSellCardPrice applies BuyParamA to
	/// (rare + 1) and BuyParamB to the card level.
	/// </summary>
	public static float[] BuyParamA = new float[] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f };
	public static float[] BuyParamB = new float[] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f };
	public static float[] EvolateBase = new float[] { 1.0f, 0.75f, 0.3f, 0.05f, 0.01f, 0.0f };
	public static float[] EvoRate = new float[6];
	/// <summary>
	/// Skill ids whose SkillMaster value CalcSellCardPrice adds on top of the base sell price;
	/// membership is tested with Array.IndexOf.
	/// </summary>
	public static int[] EvoAccerationList = new int[] { 210, 211, 212, 213, 316, 317, 318, 384, 385 };
	/// <summary>
	/// Holds the first skill, from slots 1 to 3, whose category is CharmEvolve_Attack or
	/// CharmEvolve_Magic. Cards with an entry here are kept out of bulk selling.
	/// </summary>
	private static Dictionary<int, int> _EvoCardSkillDic = new Dictionary<int, int>(); // <card_id, skill_id>
	/// <summary>
	/// Largest skill value seen in the charm CSV. GetCharmEvoCardId caps summed values to it, and
	/// GetCharmCardSkillId rejects cards that have already reached it.
	/// </summary>
	private static int _EvoCharmCardMaxSkillValue = 0;
	/// <summary>
	/// Key example: element 3 with value 20 becomes "3-20", which maps to the card produced for
	/// that pair.
	/// </summary>
	private static Dictionary<string, int> _EvoCharmCardIdDic = new Dictionary<string, int>();  // <skill1_element_value, card_id>
	/// <summary>
	/// Only true is ever stored, so a card counts as evolvable when its id is present.
	/// </summary>
	private static Dictionary<int, bool> _CanEvoCardDic = new Dictionary<int, bool>();

	/// <summary>
	/// Presence marks a card whose physical attack is strictly below its magic attack.
	/// </summary>
	private static Dictionary<int, bool> _MagicWeaponCardDic = new Dictionary<int, bool>();

	/// <summary>
	/// Rank cost list; entry i comes from row i of the rank CSV. SetCardDataRank only appends and
	/// ClearCardData does not empty it, so loading twice extends the list.
	/// </summary>
	private static List<int> _CardDataRank = new List<int>();

	/// <summary>
	/// Maps the SpecialCardID.Android_ ids to replacement card ids; GetMigrationCardId returns the
	/// mapped id, or the input id when no entry exists.
	/// </summary>
	private static Dictionary<int, int> _AndroidMigrationIdDic = new Dictionary<int, int>() {
		{ SpecialCardID.Android_464,	597 },
		{ SpecialCardID.Android_1124,	1138 },
		{ SpecialCardID.Android_1125,	1139 },
		{ SpecialCardID.Android_2131,	2158 },
		{ SpecialCardID.Android_4198,	4247 },
		{ SpecialCardID.Android_4199,	4248 },
		{ SpecialCardID.Android_4200,	4249 },
		{ SpecialCardID.Android_6615,	6814 },
		{ SpecialCardID.Android_6616,	6815 },
		{ SpecialCardID.Android_6617,	6816 },
		{ SpecialCardID.Android_9350,	9463 },
		{ SpecialCardID.Android_9351,	9464 },
		{ SpecialCardID.Android_10310,	10324 }
	};

	//　攻撃モーション名一覧
	public static readonly string[] ATTACK_MOTION_NAMES = { 
		"motion_mag" ,
		"motion_atk1",
		"motion_atk2",
		"motion_atk3",
		"motion_atk4",
		"motion_atk5",
		"motion_atk6",
		"motion_atk7",
		"motion_2combo",
		"motion_3combo",
		"motion_jump",
		"motion_rolling",
		"motion_dash" 
	};

	/// <summary>
	/// Empties the tables built by SetCardDataCsv, SetCharmEvoCardIdCsv and SetCantSellCardIdCsv
	/// and resets the charm maximum. Call it before a reload, because the loaders only add or
	/// overwrite entries, so ids missing from new data would otherwise remain. _CardDataRank and
	/// the per-character caches are left untouched.
	/// </summary>
	public static void ClearCardData() {
		_CardDataDic.Clear();
		_EvoCardSkillDic.Clear();
		_EvoCharmCardIdDic.Clear();
		_CanEvoCardDic.Clear();
		_MagicWeaponCardDic.Clear();
		_CantSellCardIdSet.Clear();
		_EvoCharmCardMaxSkillValue = 0;
	}

	/// <summary>
	/// Parses the text with the ParseCSV extension and appends one cost per row: column 1 as an
	/// int, or 30000 when the row has fewer than two columns.
	/// </summary>
	public static void SetCardDataRank(string data) {

		var dataRank = data.ParseCSV();
		foreach (var row in dataRank) {
			_CardDataRank.Add(row.Length > 1 ? row[1].ToInt() : 30000);
		}
	}

	/// <summary>
	/// Sums toRank - fromRank entries starting at list index fromRank - 1. Example: with list [100,
	/// 200, 300], fromRank 1 and toRank 3 give GetRange(0, 2), so 100 + 200 = 300. Out-of-range
	/// arguments return -1 before the slice is taken.
	/// </summary>
	public static int GetCardDataRankCost(int fromRank, int toRank) {
		if (fromRank < 0 || fromRank >= _CardDataRank.Count) return -1;
		if (toRank < 0 || toRank > _CardDataRank.Count) return -1;

		var countList = _CardDataRank.GetRange(fromRank - 1, toRank - fromRank);

		int totalPrice = 0;
		foreach (var count in countList) {
          totalPrice += count;
		}

		return totalPrice;
	}

	/// <summary>
	/// Expects one integer card id per line. int.Parse throws on any other content, including a
	/// blank line that is not the last one.
	/// </summary>
	public static void SetCantSellCardIdCsv(string csv) {
		string[] lineList = csv.Split("\n"[0]);
		int lineListNum = lineList.Length;

		// Splitting text that ends in a newline leaves an empty last element. Only that final
		// element is dropped, which keeps int.Parse from seeing an empty string.
		if (lineList[lineList.Length - 1].Trim() == string.Empty) {
			lineListNum -= 1;
		}

		for (int i = 0; i < lineListNum; i++) {
			int cardId = int.Parse(lineList[i]);
			_CantSellCardIdSet.Add(cardId);
		}
	}

	/// <summary>
	/// Each row is card_id, element, skill value. Rows are keyed as "element-value" so
	/// GetCharmEvoCardId can find the card for a combined value, and the largest value seen becomes
	/// the cap.
	/// </summary>
	public static void SetCharmEvoCardIdCsv(string csv) {
		string[] lineList = csv.Split("\n"[0]);
		int lineListNum = lineList.Length;

		if (lineList[lineList.Length - 1].Trim() == string.Empty) {
			lineListNum -= 1;
		}

		for (int i = 0; i < lineListNum; i++) {	
			string[] dataList = lineList[i].Split(","[0]);

			int skillValue = int.Parse(dataList[2]);
			// Example: the row "5012,3,20" stores key "3-20" pointing to card 5012; a later row
			// with the same key overwrites it.
			string str = string.Empty + dataList[1] + "-" + skillValue;
			_EvoCharmCardIdDic[str] = int.Parse(dataList[0]);

			if (skillValue > _EvoCharmCardMaxSkillValue) {
				_EvoCharmCardMaxSkillValue = skillValue;
			}
		}
	}

	/// <summary>
	/// Both cards must pass GetCharmCardSkillId. The two skill values are added and capped at the
	/// maximum, and the key uses only the base card's element. Example: values 10 and 20 with a
	/// maximum of 25 give 30, which is capped to 25, so the key is "element-25". Returns -1 when
	/// either card fails or no card is registered for that key.
	/// </summary>
	public static int GetCharmEvoCardId(int card_id_base, int card_id_material) {
		int skillIdBase = GetCharmCardSkillId(card_id_base);
		int skillIdMaterial = GetCharmCardSkillId(card_id_material);
		if (skillIdBase >= 0 && skillIdMaterial >= 0) {
			int skillValue = (int)(SkillMaster.GetValue(skillIdBase) + SkillMaster.GetValue(skillIdMaterial)); // 加算
			if (skillValue > _EvoCharmCardMaxSkillValue) {
				skillValue = _EvoCharmCardMaxSkillValue;
			}
			string str = string.Empty + SkillMaster.GetElement(skillIdBase) + "-" + skillValue;

			int cardId;
			if (_EvoCharmCardIdDic.TryGetValue(str, out cardId)) {
				return cardId;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns a skill id only when the card is in _EvoCardSkillDic, the skill category is
	/// CharmEvolve_Attack (Magic-category entries are rejected here), and the value is strictly
	/// below the charm maximum. A card already at the maximum therefore cannot be combined again.
	/// </summary>
	public static int GetCharmCardSkillId(int card_id) {
		int skillId;
		if (!_EvoCardSkillDic.TryGetValue(card_id, out skillId)) {
			return -1;
		}
		if (SkillMaster.GetCategory(skillId) != (int)CardCategory.CharmEvolve_Attack) {
			return -1;
		}
		if (SkillMaster.GetValue(skillId) >= _EvoCharmCardMaxSkillValue) {
			return -1;
		}
		return skillId;
	}

	// カードデータ
	public static void SetCardDataCsv(string type, string csv) {
		// Each line must have at least 47 comma-separated columns, because indices 0 to 46 are
		// read without a length check. Values are stored as raw strings, and the getters parse
		// them on demand.
		string[] lineList = csv.Split("\n"[0]);
		int lineListNum = lineList.Length;

		if (lineList[lineList.Length - 1].Trim() == string.Empty) {
			lineListNum -= 1;
		}

		for (int i = 0; i < lineListNum; i++) {
			Dictionary<string, string> data = new Dictionary<string, string>();

			// Trim strips a trailing '\r' from CRLF text so the last column, evolution5, parses
			// cleanly.
			string line_now = lineList[i].Trim();
			string[] nowData = line_now.Split(","[0]);

			int card_id;
			// A line whose first column is not an integer, such as a header, is skipped without
			// being stored.
			try{
				card_id = int.Parse(nowData[0]);
			}catch{
				continue;
			}
			data["id"] 				= string.Empty + card_id;
			data["name"] 			= nowData[1];
			data["type"] 			= nowData[2];
			data["rare"] 			= nowData[3];
			data["wp"] 				= nowData[4];
			data["max_level"] 		= nowData[5];
			data["atk_phy"] 		= nowData[6];
			data["atk_mag"] 		= nowData[7];
			data["def_phy"] 		= nowData[8];
			data["def_mag"] 		= nowData[9];
			data["atk_phy_up"] 		= nowData[10];
			data["atk_mag_up"] 		= nowData[11];
			data["def_phy_up"] 		= nowData[12];
			data["def_mag_up"] 		= nowData[13];
			data["range"] 			= nowData[14];
			data["element"] 		= nowData[15];
			data["effect"] 			= nowData[16];
			data["motion_mag"] 		= nowData[17];
			data["motion_atk1"] 	= nowData[18];
			data["motion_atk2"] 	= nowData[19];
			data["motion_atk3"] 	= nowData[20];
			data["motion_atk4"] 	= nowData[21];
			data["motion_atk5"] 	= nowData[22];
			data["motion_atk6"] 	= nowData[23];
			data["motion_atk7"] 	= nowData[24];
			data["motion_2combo"] 	= nowData[25];
			data["motion_3combo"] 	= nowData[26];
			data["motion_jump"] 	= nowData[27];
			data["motion_rolling"] 	= nowData[28];
			data["motion_dash"] 	= nowData[29];
			data["move_type"] 		= nowData[30];
			data["skill1_id"] 		= nowData[31];
			data["skill1_level"] 	= nowData[32];
			data["skill1_rate"] 	= nowData[33];
			data["skill2_id"] 		= nowData[34];
			data["skill2_level"] 	= nowData[35];
			data["skill2_rate"] 	= nowData[36];
			data["skill3_id"] 		= nowData[37];
			data["skill3_level"] 	= nowData[38];
			data["skill3_rate"] 	= nowData[39];
			data["filename1"] 		= nowData[40];
			data["icon"] 			= nowData[41];

			data["evolution1"] 		= nowData[42];
			data["evolution2"] 		= nowData[43];
			data["evolution3"] 		= nowData[44];
			data["evolution4"] 		= nowData[45];
			data["evolution5"] 		= nowData[46];
			// A card becomes evolvable when any of evolution1 to evolution5 parses to 0 or more.
			// Negative values mean no target, and blank or non-numeric entries throw and are
			// ignored.
			for(int j=1; j<=5; j++){
				try{
					if(int.Parse(string.Empty + data["evolution"+j]) >= 0){
						_CanEvoCardDic[card_id] = true;
						break;
					}
				}catch{
				}
			}

			// A tie between physical and magic attack does not mark the card, and a parse failure
			// leaves it unmarked.
			try{
				if(float.Parse(string.Empty + data["atk_phy"], CultureInfo.InvariantCulture) < float.Parse(string.Empty + data["atk_mag"], CultureInfo.InvariantCulture)){
					_MagicWeaponCardDic[card_id] = true;
				}
			}catch{
			}
			
			// "0" marks a real card. GetCardData's fallback uses "1", and CheckCardIDtoUsemay
			// compares against that.
			data["is_dummy"]		= "0";

			_CardDataDic[card_id]	= data;

			// Records the first skill slot whose category is a charm-evolve kind and stops there.
			// Blank ids are skipped, but a non-blank, non-numeric id throws and stops the whole
			// load. SkillMaster.GetCategory must already be able to answer for these ids.
			for (int j = 1; j <= 3; ++j) {
				var skillId = data["skill" + j + "_id"];
				if (skillId.Trim() == string.Empty) continue;

				var skillIdInt = int.Parse(skillId);
				var category = SkillMaster.GetCategory(skillIdInt);
				if (category == (int)CardCategory.CharmEvolve_Attack 
					|| category == (int)CardCategory.CharmEvolve_Magic) {
					_EvoCardSkillDic[card_id] = skillIdInt;
					break;
				}
			}
		}
	}

	// カード一覧取得
	public static List<string[]> GetCardList(int weaponType) {

		List<string[]> cardList = new List<string[]>();

		return null;

	}

	// カードデータ取得
	public static Dictionary<string, string> GetCardData(int card_id) {

		// For an unknown id, returns a new map holding only filename1 and is_dummy = "1". Callers
		// that index other keys, such as icon, rare or type, get a KeyNotFoundException for such
		// ids.
		Dictionary<string, string> data;
		
		if (!_CardDataDic.TryGetValue(card_id, out data)) {
			data = new Dictionary<string, string>();
			data["filename1"] = "pc/common/dummy";
			data["is_dummy"] = "1";
			
		}
		
		return data;
	}

	// アイコン名取得
	public static string GetIcon(int card_id) {

		// Raw icon column; an unknown card id throws because the fallback map has no icon key.
		Dictionary<string, string> data = CardMaster.GetCardData(card_id);
		return string.Empty + data["icon"];
	}

	// レア度取得
	public static int GetRare(int card_id) {
		// Ids of 100000 and above are handled through ItemMaster by GetFileName and GetName, and
		// have no rarity here, so -1 is returned.
		if( card_id >= 100000) {
			return -1;
		}

		Dictionary<string, string> data = CardMaster.GetCardData(card_id);
		return int.Parse(string.Empty + data["rare"]);
	}

	// レベル最大値取得
	public static int GetMaxLevel(int card_id) {

		// Negative ids, used for empty slots, report a maximum level of 1 without a lookup.
		if(card_id < 0) {
			return 1;
		}

		Dictionary<string, string> data = CardMaster.GetCardData(card_id);
		return int.Parse(string.Empty + data["max_level"]);
	}

	// ファイル名取得
	public static string GetFileName(int card_id) {

		// Item ids go to ItemMaster. For card ids the fallback map does contain filename1, so an
		// unknown card id returns "pc/common/dummy" instead of throwing.
		if (card_id >= 100000) {
			return ItemMaster.GetFileName(card_id);
		}

		Dictionary<string, string> data = CardMaster.GetCardData(card_id);
		string fileName1 = data["filename1"];

		return fileName1;
	}

	// 名前取得
	public static  string GetName(int card_id) {
		if (card_id >= 100000) {
			return ItemMaster.GetName(card_id);
		}

		Dictionary<string, string> data = CardMaster.GetCardData(card_id);
		string name = data.GetValue("name");

		return name;
	}
	
	// 属性取得
	public static int GetCardElementType(int card_id) {

		// Element column parsed as an int; an unknown card id throws because the fallback map
		// lacks the key.
		Dictionary<string, string> data = CardMaster.GetCardData(card_id);
		string elem = data["element"];

		return int.Parse(elem);
	}

	// 攻撃効果
	public static int GetWeaponEffectType(int card_id) {

		// Effect column parsed as an int, with the same unknown-id behavior as the element lookup.
		Dictionary<string, string> data = CardMaster.GetCardData(card_id);
		string effect = data["effect"];

		return int.Parse(effect);
	}

	// スキルid
	public static int GetSkillId(int card_id, int index) {

		// Index 0, 1 or 2 selects skill1 to skill3 and converts the value with ToInt(-1). Any
		// other index returns -1 without reading the map.
		Dictionary<string, string> data = CardMaster.GetCardData(card_id);

		int skillId = -1;
		switch( index ) {
			case 0 :
				skillId = data["skill1_id"].ToInt(-1);
				break;
			case 1 :
				skillId = data["skill2_id"].ToInt(-1);
				break;
			case 2 :
				skillId = data["skill3_id"].ToInt(-1);
				break;
		}

		return skillId;
	}
	
	// スキル名
	public static string GetSkillName(int card_id, int index) {

		// The id from GetSkillId, which may be -1, is passed straight to SkillMaster.GetName.
		int skillId = CardMaster.GetSkillId(card_id, index );
		return SkillMaster.GetName(skillId);

	}
	
	// スキルlevel
	public static int GetSkillLevel(int card_id, int index) {

		// Unlike GetSkillId, this uses int.Parse, so a blank level column throws. An index outside
		// 0 to 2 returns -1.
		Dictionary<string, string> data = CardMaster.GetCardData(card_id);

		int skillLevel = -1;
		switch( index ) {
			case 0 :
				skillLevel = int.Parse(string.Empty + data["skill1_level"]);
				break;
			case 1 :
				skillLevel = int.Parse(string.Empty + data["skill2_level"]);
				break;
			case 2 :
				skillLevel = int.Parse(string.Empty + data["skill3_level"]);
				break;
		}

		return skillLevel;
	}
	
	// スキルrate
	public static int GetSkillRate(int card_id, int index) {

		// Same slot mapping as GetSkillLevel, applied to the rate columns; blank text throws and
		// an index outside 0 to 2 gives -1.
		Dictionary<string, string> data = CardMaster.GetCardData(card_id);

		int skillRate = -1;
		switch( index ) {
			case 0 :
				skillRate = int.Parse(string.Empty + data["skill1_rate"]);
				break;
			case 1 :
				skillRate = int.Parse(string.Empty + data["skill2_rate"]);
				break;
			case 2 :
				skillRate = int.Parse(string.Empty + data["skill3_rate"]);
				break;
		}

		return skillRate;
	}

	// スキルdetail
	public static string GetSkillDetail(int card_id, int index) {

		// Resolves the slot's skill id, -1 included, and asks SkillMaster for its detail text.
		int skillId = CardMaster.GetSkillId(card_id, index );
		return SkillMaster.GetDetail(skillId);

	}

	// 装備取得
	public static int GetEquipType(int card_id) {

		// Derives the equip slot from id bands alone, without any CSV lookup. There are two
		// parallel bands: 26000 to 29999 and 6000 to 9999 map in 1000-wide steps to slots 1 to 4,
		// while 20000 to 25999 and anything below 6000 give 0. Both 30000 to 99999 and 10000 to
		// 19999 give 5. Examples: 27500 → 2, 7500 → 2, 15000 → 5, 3000 → 0, and 100000 or above →
		// -1.
		if( card_id >= 100000) {
			return -1;
		}

		int type;

		if (card_id >= 30000) {
			type = 5;
		} else if( card_id >= 29000 ) {
			type = 4;
		} else if( card_id >= 28000 ) {
			type = 3;
		} else if( card_id >= 27000 ) {
			type = 2;
		} else if( card_id >= 26000 ) {
			type = 1;
		} else if( card_id >= 20000 ) {
			type = 0;
		} else if( card_id >= 10000 ) {
			type = 5;
		} else if( card_id >= 9000 ) {
			type = 4;
		} else if( card_id >= 8000 ) {
			type = 3;
		} else if( card_id >= 7000 ) {
			type = 2;
		} else if( card_id >= 6000 ) {
			type = 1;
		} else {
			type = 0;
		}

		return type;
	}
	
	// 扱うカードの龍属性最大値
	public static float GetCardPhysicalAttack(int card_id, int level) {

		// Stat at a level is base + up × (level − 1). Example: base 100, up 2.5 at level 10 gives
		// 100 + 22.5 = 122.5, and level 1 gives the base. The invariant culture keeps "2.5"
		// parsing the same on devices that use a comma as the decimal mark.
		if(card_id < 0) {
			return 0f;
		}

		Dictionary<string, string> data = CardMaster.GetCardData(card_id);
		float atk = float.Parse( string.Empty + data["atk_phy"], CultureInfo.InvariantCulture );
		float add = float.Parse( string.Empty + data["atk_phy_up"], CultureInfo.InvariantCulture);
		atk += add * (level - 1);

		return atk;
	}

	// 扱うカードの魔属性最大値
	public static float GetCardMagicalAttack(int card_id, int level) {

		// Same base + up × (level − 1) formula applied to the magic attack columns; negative ids
		// give 0.
		if(card_id < 0) {
			return 0f;
		}

		Dictionary<string, string> data = CardMaster.GetCardData(card_id);
		float atk = float.Parse( string.Empty + data["atk_mag"], CultureInfo.InvariantCulture );
		float add = float.Parse( string.Empty + data["atk_mag_up"], CultureInfo.InvariantCulture);
		atk += add * (level - 1);

		return atk;
	}

	// 扱うカードの龍防御合計値
	public static float GetCardPhysicalDeffence(int card_id, int level) {

		// Physical defence at a level using the same formula; negative ids give 0.
		if(card_id < 0) {
			return 0f;
		}

		Dictionary<string, string> data = CardMaster.GetCardData(card_id);
		float def = float.Parse( string.Empty + data["def_phy"], CultureInfo.InvariantCulture );
		float add = float.Parse( string.Empty + data["def_phy_up"], CultureInfo.InvariantCulture);
		def += add * (level - 1);

		return def;
	}

	// 扱うカードの魔防御合計値
	public static float GetCardMagicalDeffence(int card_id, int level) {

		// Magic defence at a level using the same formula; negative ids give 0.
		if(card_id < 0) {
			return 0f;
		}

		Dictionary<string, string> data = CardMaster.GetCardData(card_id);
		float def = float.Parse( string.Empty + data["def_mag"], CultureInfo.InvariantCulture );
		float add = float.Parse( string.Empty + data["def_mag_up"], CultureInfo.InvariantCulture);
		def += add * (level - 1);

		return def;
	}

	// 扱うカードのwp
	public static int GetCardWp(int card_id) {

		// Raw wp column; negative ids give 0 without a lookup.
		if(card_id < 0) {
			return 0;
		}

		Dictionary<string, string> data = CardMaster.GetCardData(card_id);
		int wp = int.Parse( string.Empty + data["wp"] );

		return wp;
	}

	// 武器のタイプ取得
	public static int GetWeaponType(int chara_index) {

		// Reads the weapon in battle slot 0 of BattleData.EquipIdBridge; an empty slot (-1)
		// reports type 0.
		if(BattleData.EquipIdBridge[chara_index, 0] == -1) {
			return 0;
		}

		Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 0]);
		string type = data["type"];

		return int.Parse(type);
	}

	// 武器数値取得
	public static int GetWeaponLevel(int chara_index) {
		// Level of the weapon in battle slot 0, read directly with no empty-slot check.
		return BattleData.EquipLevelBridge[chara_index, 0];
	}

	// 物理攻撃力取得
	public static float GetPhysicalAttack(int chara_index) {
		// Same formula as GetCardPhysicalAttack, but the id and level come from battle slot 0; an
		// empty weapon slot gives 0.
		if(BattleData.EquipIdBridge[chara_index, 0] == -1) {
			return 0f;
		}

		Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 0]);
		float atk = float.Parse( string.Empty + data["atk_phy"], CultureInfo.InvariantCulture );
		float add = float.Parse( string.Empty + data["atk_phy_up"], CultureInfo.InvariantCulture);

		atk += add * (BattleData.EquipLevelBridge[chara_index, 0] - 1);

		return atk;
	}

	// 魔法攻撃力取得
	public static float GetMagicalAttack(int chara_index) {

		// Magic attack of the battle weapon in slot 0, using the level from EquipLevelBridge; an
		// empty slot gives 0.
		if(BattleData.EquipIdBridge[chara_index, 0] == -1) {
			return 0f;
		}

		Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 0]);
		float atk = float.Parse( string.Empty + data["atk_mag"], CultureInfo.InvariantCulture );
		float add = float.Parse( string.Empty + data["atk_mag_up"], CultureInfo.InvariantCulture);

		atk += add * (BattleData.EquipLevelBridge[chara_index, 0] - 1);

		return atk;
	}

	// 物理防御力取得
	public static float GetPhysicalDeffence(int chara_index) {

		// Total physical defence over battle slots 1 to 5, each worth base + up × (level − 1);
		// empty slots add 0. The weapon in slot 0 is not counted.
		float def = 0;
		if(BattleData.EquipIdBridge[chara_index, 1] != -1) {
			Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 1]);
			def = float.Parse( string.Empty + data["def_phy"], CultureInfo.InvariantCulture );
			float add = float.Parse( string.Empty + data["def_phy_up"], CultureInfo.InvariantCulture);
			def += add * (BattleData.EquipLevelBridge[chara_index, 1] - 1);
		}

		float def_1 = 0;
		if(BattleData.EquipIdBridge[chara_index, 2] != -1) {
			Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 2]);
			def_1 = float.Parse( string.Empty + data["def_phy"], CultureInfo.InvariantCulture );
			float add = float.Parse( string.Empty + data["def_phy_up"], CultureInfo.InvariantCulture);
			def_1 += add * (BattleData.EquipLevelBridge[chara_index, 2] - 1);
		}
		
		float def_2 = 0;
		if(BattleData.EquipIdBridge[chara_index, 3] != -1) {
			Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 3]);
			def_2 = float.Parse( string.Empty + data["def_phy"], CultureInfo.InvariantCulture );
			float add = float.Parse( string.Empty + data["def_phy_up"], CultureInfo.InvariantCulture);
			def_1 += add * (BattleData.EquipLevelBridge[chara_index, 3] - 1);
		}

		float def_3 = 0;
		if(BattleData.EquipIdBridge[chara_index, 4] != -1) {
			Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 4]);
			def_3 = float.Parse( string.Empty + data["def_phy"], CultureInfo.InvariantCulture );
			float add = float.Parse( string.Empty + data["def_phy_up"], CultureInfo.InvariantCulture);
			def_3 += add * (BattleData.EquipLevelBridge[chara_index, 4] - 1);
		}

		float def_4 = 0;
		if(BattleData.EquipIdBridge[chara_index, 5] != -1) {
			Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 5]);
			def_4 = float.Parse( string.Empty + data["def_phy"], CultureInfo.InvariantCulture );
			float add = float.Parse( string.Empty + data["def_phy_up"], CultureInfo.InvariantCulture);
			def_4 += add * (BattleData.EquipLevelBridge[chara_index, 5] - 1);
		}


		float total = def + def_1 + def_3 + def_2 + def_4;
		return total;
	}

	// 魔法障壁取得
	public static float GetMagicalDeffence(int chara_index) {

		// Same sum over slots 1 to 5 using the magic defence columns; empty slots add nothing.
		float def = 0;
		if(BattleData.EquipIdBridge[chara_index, 1] != -1) {
			Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 1]);
			def = float.Parse( string.Empty + data["def_mag"], CultureInfo.InvariantCulture );
			float add = float.Parse( string.Empty + data["def_mag_up"], CultureInfo.InvariantCulture);
			def += add * (BattleData.EquipLevelBridge[chara_index, 1] - 1);
		}
		
		float def_1 = 0;
		if(BattleData.EquipIdBridge[chara_index, 2] != -1) {
			Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 2]);
			def_1 = float.Parse( string.Empty + data["def_mag"], CultureInfo.InvariantCulture );
			float add = float.Parse( string.Empty + data["def_mag_up"], CultureInfo.InvariantCulture);
			def_1 += add * (BattleData.EquipLevelBridge[chara_index, 2] - 1);
		}
		
		float def_2 = 0;
		if(BattleData.EquipIdBridge[chara_index, 3] != -1) {
			Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 3]);
			def_2 = float.Parse( string.Empty + data["def_mag"], CultureInfo.InvariantCulture );
			float add = float.Parse( string.Empty + data["def_mag_up"], CultureInfo.InvariantCulture);
			def_2 += add * (BattleData.EquipLevelBridge[chara_index, 3] - 1);
		}
		
		float def_3 = 0;
		if(BattleData.EquipIdBridge[chara_index, 4] != -1) {
			Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 4]);
			def_3 = float.Parse( string.Empty + data["def_mag"], CultureInfo.InvariantCulture );
			float add = float.Parse( string.Empty + data["def_mag_up"], CultureInfo.InvariantCulture);
			def_3 += add * (BattleData.EquipLevelBridge[chara_index, 4] - 1);
		}
		
		float def_4 = 0;
		if(BattleData.EquipIdBridge[chara_index, 5] != -1) {
			Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 5]);
			def_4 = float.Parse( string.Empty + data["def_mag"], CultureInfo.InvariantCulture );
			float add = float.Parse( string.Empty + data["def_mag_up"], CultureInfo.InvariantCulture);
			def_4 += add * (BattleData.EquipLevelBridge[chara_index, 5] - 1);
		}

		float total = def + def_1 + def_3 + def_2 + def_4;
		return total;
	}

	// 武器の射程取得
	public static int GetWeaponRange(int chara_index) {

		// There is no empty-slot check. A -1 weapon id reaches GetCardData's fallback map, which
		// has no range key, so the lookup throws.
		Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 0]);
		string range = data["range"];

		return int.Parse(range);
	}

	// 攻撃モーションの決まりを生成
	public static void SetAttackPattern(int chara_index) {

		// Copies the 13 motion weight columns, in ATTACK_MOTION_NAMES order, into this character's
		// row. GetAttackPattern depends on this having run for the current weapon.
		Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 0]);
		for (int i = 0; i < ATTACK_MOTION_NAMES.Length; i++) {
			string def_atk = data[ATTACK_MOTION_NAMES[i]];
			AttackPattern[chara_index, i] = int.Parse(def_atk);
		}

	}

	// ランダムで攻撃選択
	public static int GetAttackPattern(int chara_index, int chara_type, Dictionary<string, float> addPercent) {
		// When MagicPlus equals TRUE, column 0 is set to 1 in the shared array, and this persists
		// until SetAttackPattern runs again. A non-null addPercent must contain every key that is
		// read, or the indexer throws.
		if (addPercent != null) {
			int magicPlus = (int)addPercent["MagicPlus"];
			if (magicPlus == (int)SkillDataManager.bool_type.TRUE) {
				AttackPattern[chara_index, 0] = 1;
			}
		}

		// Weighted pick: the weights are summed, a number is drawn in [0, sum), and the loop
		// subtracts each weight until the number falls inside one. Example: weights 1, 0, 3 with
		// the rest 0 give sum 4; a draw of 2 fails slot 0 (2 < 1), leaves 1, fails slot 1, and
		// then 1 < 3 picks slot 2.
		int ptnMax = 0;
		for (int i = 0; i < 13; i++) {
			ptnMax += AttackPattern[chara_index, i];
		}

		int rand = UnityEngine.Random.Range(0, ptnMax);

		for (int i = 0; i < 13; i++) {

			if (rand < AttackPattern[chara_index, i]) {

				// For chara_type 0 the result is 8 + i, so column 8 gives 16. The optional
				// overrides run only when 16 was not drawn. Each needs its column weight above
				// FALSE and passes when a 0–99 roll is below the stored value; for example, 30
				// succeeds 30 times in 100. Later checks overwrite earlier ones, so JumpRoll beats
				// 3chain, 3chain beats 2chain, and 2chain beats MagicBall.
				if (chara_type == 0) {

					int select = 8 + i;  // 8:magic attack

					// 2chain attack
					if (select != 16) {
						int correctionRand = 0;
						int coraectionPlus = 0;

						if (addPercent != null) {
							if (AttackPattern[chara_index, 0] > (int)SkillDataManager.bool_type.FALSE) {
								coraectionPlus = (int)addPercent["MagicBall"];
								if (coraectionPlus != (int)SkillDataManager.bool_type.FALSE) {
									correctionRand = UnityEngine.Random.Range(0, 100);
									if (correctionRand < coraectionPlus) {
										select = 8;
									}
								}
							}
							if (AttackPattern[chara_index, 8] > (int)SkillDataManager.bool_type.FALSE) {
								coraectionPlus = (int)addPercent["2chainAttack"];
								if (coraectionPlus != (int)SkillDataManager.bool_type.FALSE) {
									correctionRand = UnityEngine.Random.Range(0, 100);
									if (correctionRand < coraectionPlus) {
										select = 16;
									}
								}
							}
							if (AttackPattern[chara_index, 9] > (int)SkillDataManager.bool_type.FALSE) {
								coraectionPlus = (int)addPercent["3chainAttack"];
								if (coraectionPlus != (int)SkillDataManager.bool_type.FALSE) {
									correctionRand = UnityEngine.Random.Range(0, 100);
									if (correctionRand < coraectionPlus) {
										select = 17;
									}
								}
							}
							if (AttackPattern[chara_index, 11] > (int)SkillDataManager.bool_type.FALSE) {
								coraectionPlus = (int)addPercent["JumpRollAttack"];
								if (coraectionPlus != (int)SkillDataManager.bool_type.FALSE) {
									correctionRand = UnityEngine.Random.Range(0, 100);
									if (correctionRand < coraectionPlus) {
										select = 19;
									}
								}
							}
						}
					}
					return select;
				}

				// chara_type 1 maps column i to 28 + i and type 3 to 35 + i. Any other type never
				// returns inside the loop and ends with 0.
				if (chara_type == 1) {
					return 28 + i; // 28:magic attack
				}
				
				if (chara_type == 3) {
					return 35 + i; // 35:magic attack
				}
				
			}

			rand -= AttackPattern[chara_index, i];

		}

		// Reached when every weight is zero: Unity's integer Random.Range(0, 0) returns 0, and 0 <
		// 0 never matches. Also reached for unhandled character types.
		return 0;
	}

	// 装備スキルidを取得
	public static int[,] GetEquipSkillId(int character_id) {

		// Builds 6 slots by 3 skill ids from Player.EquipData. An empty slot or a blank id gives
		// -1. Equipping an unknown card id throws, because the fallback map lacks the skill keys.
		int[,] ids = new int[6, 3];

		for (int i = 0; i < 6; i++) {
			if (Player.EquipData[character_id, i] < 0) {

				ids[i, 0] = -1;
				ids[i, 1] = -1;
				ids[i, 2] = -1;
				continue;
			}

			Dictionary<string, string> data = CardMaster.GetCardData(Player.EquipData[character_id, i]);

			string skillId = data["skill1_id"];
			if (skillId == null || skillId.Trim() == string.Empty) {
				ids[i, 0] = -1;
			} else {
				ids[i, 0] = int.Parse(skillId);
			}

			skillId = data["skill2_id"];
			if (skillId == null || skillId.Trim() == string.Empty) {
				ids[i, 1] = -1;
			} else {
				ids[i, 1] = int.Parse(skillId);
			}

			skillId = data["skill3_id"];
			if (skillId == null || skillId.Trim() == string.Empty) {
				ids[i, 2] = -1;
			} else {
				ids[i, 2] = int.Parse(skillId);
			}

		}

		return ids;
	}

	// 装備スキルlevelを取得
	public static int[,] GetEquipSkillLevel(int character_id) {

		// Empty slots give 0 for all three levels. Split never yields null strings, so a blank
		// level column reaches int.Parse and throws.
		int[,] levels = new int[6, 3];

		for (int i = 0; i < 6; i++) {
			if (Player.EquipData[character_id, i] < 0) {
				levels[i, 0] = 0;
				levels[i, 1] = 0;
				levels[i, 2] = 0;
				continue;
			}

			Dictionary<string, string> data = CardMaster.GetCardData(Player.EquipData[character_id, i]);

			string level = data["skill1_level"];
			if (level == null) {
				levels[i, 0] = 0;
			} else {
				levels[i, 0] = int.Parse(level);
			}

			level = data["skill2_level"];
			if (level == null) {
				levels[i, 1] = 0;
			} else {
				levels[i, 1] = int.Parse(level);
			}

			level = data["skill3_level"];
			if (level == null) {
				levels[i, 2] = 0;
			} else {
				levels[i, 2] = int.Parse(level);
			}

		}

		return levels;
	}

	// 能力スキルidを取得
	public static int[,] GetCharaSkillId(int chara_index) {

		// Same 6-by-3 skill id table, but read from the battle copy in BattleData.EquipIdBridge
		// instead of Player.EquipData.
		int[,] ids = new int[6, 3];

		for (int i = 0; i < 6; i++) {
			if (BattleData.EquipIdBridge[chara_index, i] < 0) {

				ids[i, 0] = -1;
				ids[i, 1] = -1;
				ids[i, 2] = -1;
				continue;
			}

			Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, i]);

			string skillId = data["skill1_id"];
			if (skillId == null || skillId.Trim() == string.Empty) {
				ids[i, 0] = -1;
			} else {
				ids[i, 0] = int.Parse(skillId);
			}

			skillId = data["skill2_id"];
			if (skillId == null || skillId.Trim() == string.Empty) {
				ids[i, 1] = -1;
			} else {
				ids[i, 1] = int.Parse(skillId);
			}

			skillId = data["skill3_id"];
			if (skillId == null || skillId.Trim() == string.Empty) {
				ids[i, 2] = -1;
			} else {
				ids[i, 2] = int.Parse(skillId);
			}

		}

		return ids;
	}

	// 能力スキルlevelを取得
	public static int[,] GetCharaSkillLevel(int chara_index) {

		// Battle-side skill levels; empty slots give 0 and a blank level throws in int.Parse.
		int[,] levels = new int[6, 3];

		for (int i = 0; i < 6; i++) {
			if (BattleData.EquipIdBridge[chara_index, i] < 0) {
				levels[i, 0] = 0;
				levels[i, 1] = 0;
				levels[i, 2] = 0;
				continue;
			}

			Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, i]);

			string level = data["skill1_level"];
			if (level == null) {
				levels[i, 0] = 0;
			} else {
				levels[i, 0] = int.Parse(level);
			}
			
			level = data["skill2_level"];
			if (level == null) {
				levels[i, 1] = 0;
			} else {
				levels[i, 1] = int.Parse(level);
			}
			
			level = data["skill3_level"];
			if (level == null) {
				levels[i, 2] = 0;
			} else {
				levels[i, 2] = int.Parse(level);
			}

		}

		return levels;
	}

	// 能力スキルrateを取得
	public static int[,] GetCharaSkillRate(int chara_index) {

		// Battle-side skill rates, using the same slot and blank handling as the level table.
		int[,] rates = new int[6, 3];

		for (int i = 0; i < 6; i++) {
			if (BattleData.EquipIdBridge[chara_index, i] < 0) {
				rates[i, 0] = 0;
				rates[i, 1] = 0;
				rates[i, 2] = 0;
				continue;
			}

			Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, i]);

			string rate = data["skill1_rate"];
			if (rate == null) {
				rates[i, 0] = 0;
			} else {
				rates[i, 0] = int.Parse(rate);
			}
			
			rate = data["skill2_rate"];
			if (rate == null) {
				rates[i, 1] = 0;
			} else {
				rates[i, 1] = int.Parse(rate);
			}
			
			rate = data["skill3_rate"];
			if (rate == null) {
				rates[i, 2] = 0;
			} else {
				rates[i, 2] = int.Parse(rate);
			}

		}

		return rates;
	}


	// --------------------------------------

	// 髪型ファイル名取得
	public static Dictionary<string, string> GetHairData(int gender, int type, int color) {

		// Selects row gender × 6 + type and column color + 1. Example: gender 1, type 2, color 0
		// reads row 8, column 1. When that row does not exist, filename1 stays null.
		Dictionary<string, string> data = new Dictionary<string, string>();

		data["filename1"] = null;

		int i;
		
		string dataString = PartsDataFile["hair_data"];
		
		int num_color = color + 1;	// 0番目はidが入っているため、色は０ではなく１番目から始める
		int num_data = gender * 6 + type;

		string[] lineList = dataString.Split("\n"[0]);
		int lineListNum = lineList.Length;
		if (lineList[lineList.Length-1].Trim() == string.Empty) {
			lineListNum -= 1;
		}
		string[] nowData = lineList[0].Split(","[0]);
		int nowDataNum = lineList[0].Split(","[0]).Length;
		if (nowData[nowData.Length-1].Trim() == string.Empty) {
			nowDataNum -= 1;
		}

		for (i = 0; i < lineListNum; i++) {
			nowData = lineList[i].Split(","[0]);
			if (i == num_data) {
				data["filename1"]	= nowData[num_color];
			}
		}

		return data;

	}

	// パーツファイル名取得
	public static Dictionary<string, string> GetPartsData(int parts_type, int parts_id) {
		Dictionary<string, string> data = new Dictionary<string, string>();
		return data;
	}

	// 装備
	public static void Equip(int chara_index, int equip_type, int card_id, int card_level ) {

		// Stores the id and level in the Player arrays, then refreshes the caches and mirrors the
		// id into Player.PartsData. The BODY case takes the move type from the weapon currently
		// equipped, not from the body card, so the weapon must be equipped first; changing the
		// weapon later does not update MoveType.
		Player.EquipData[chara_index, equip_type]		= card_id;
		Player.EquipLevel[chara_index, equip_type]	= card_level;

		switch(equip_type) {
			case (int)EQUIP_INDEX.WEAPON:	// 武器
				if (card_id == -1) {
					WeaponType[chara_index] = 0;
				} else {
					Dictionary<string, string> data = CardMaster.GetCardData(Player.EquipData[chara_index, (int)EQUIP_INDEX.WEAPON]);
					string type = data.GetStr("type", "0");
					WeaponType[chara_index] = int.Parse(type);
				}

				Player.PartsData[chara_index, 17]		= card_id;
				break;
			case (int)EQUIP_INDEX.TORSO:	// 胴装備
				Player.PartsData[chara_index, 3]		= card_id;
				break;
			case (int)EQUIP_INDEX.GREAVES:	// 腰装備
				Player.PartsData[chara_index, 4]		= card_id;
				break;
			case (int)EQUIP_INDEX.FOOT:	// 足装備
				Player.PartsData[chara_index, 0]	= card_id;
				break;
			case (int)EQUIP_INDEX.BODY:	// 移動方法
				if (card_id == -1) {
					MoveType[chara_index] = (int)MoveTypeKind.MOVE_TYPE_WALK;
				} else {
					if (Player.EquipData[chara_index, (int)EQUIP_INDEX.WEAPON] >= 0) {
						Dictionary<string, string> data = CardMaster.GetCardData(Player.EquipData[chara_index, (int)EQUIP_INDEX.WEAPON]);
						string type = data.GetStr("move_type","0");
						MoveType[chara_index] = int.Parse(type);
					} else {
						MoveType[chara_index] = (int)MoveTypeKind.MOVE_TYPE_WALK;
					}
				}


				// One body card fills twelve PartsData entries, so every part it covers shows the
				// same card id.
				Player.PartsData[chara_index, 1]		= card_id;
				Player.PartsData[chara_index, 2]		= card_id;
				Player.PartsData[chara_index, 7]		= card_id;
				Player.PartsData[chara_index, 11]		= card_id;
				Player.PartsData[chara_index, 8]		= card_id;
				Player.PartsData[chara_index, 9]		= card_id;
				Player.PartsData[chara_index, 10]		= card_id;
				Player.PartsData[chara_index, 12]		= card_id;
				Player.PartsData[chara_index, 13]		= card_id;
				Player.PartsData[chara_index, 14]		= card_id;
				Player.PartsData[chara_index, 15]		= card_id;
				Player.PartsData[chara_index, 16]		= card_id;

				break;
			// Head equipment changes EquipData and EquipLevel but writes no PartsData entry.
			case (int)EQUIP_INDEX.HEAD:	// 頭装備
				break;
		}
	}

	// 戦闘中の装備
	public static void BattleEquip(int chara_index, int equip_type, int card_id ) {

		// After storing the id, weapon and move type are always re-read from slot 0 through the
		// indexer. Slot 0 must therefore hold a known card, even when another slot is being
		// changed, or the missing type key throws. Slots here are numbered 0 to 5 directly, with 3
		// covering the twelve body parts and 4 the foot part.
		BattleData.EquipIdBridge[chara_index, equip_type]		= card_id;

		Dictionary<string, string> data = CardMaster.GetCardData(BattleData.EquipIdBridge[chara_index, 0]);
		string type = data["type"];
		WeaponType[chara_index] = int.Parse(type);
		type = data["move_type"];
		MoveType[chara_index] = int.Parse(type);


		switch(equip_type) {
			case 0:	// 武器
				BattleData.PartsDataBridge[chara_index, 17]		= card_id;
				break;
			case 1:	// 胴装備
				BattleData.PartsDataBridge[chara_index, 3]		= card_id;
				break;
			case 2:	// 腰装備
				BattleData.PartsDataBridge[chara_index, 4]		= card_id;
				break;
			case 4:	// 足装備
				BattleData.PartsDataBridge[chara_index, 0]	= card_id;
				break;
			case 3:	// 移動方法
				BattleData.PartsDataBridge[chara_index, 1]		= card_id;
				BattleData.PartsDataBridge[chara_index, 2]		= card_id;
				BattleData.PartsDataBridge[chara_index, 7]		= card_id;
				BattleData.PartsDataBridge[chara_index, 11]		= card_id;
				BattleData.PartsDataBridge[chara_index, 8]		= card_id;
				BattleData.PartsDataBridge[chara_index, 9]		= card_id;
				BattleData.PartsDataBridge[chara_index, 10]		= card_id;
				BattleData.PartsDataBridge[chara_index, 12]		= card_id;
				BattleData.PartsDataBridge[chara_index, 13]		= card_id;
				BattleData.PartsDataBridge[chara_index, 14]		= card_id;
				BattleData.PartsDataBridge[chara_index, 15]		= card_id;
				BattleData.PartsDataBridge[chara_index, 16]		= card_id;
				break;
			case 5:	// 頭装備
				break;
		}
	}

	/// <summary>
	/// Returns the cache from the last Equip or BattleEquip for this character; it is 0 before
	/// either has run.
	/// </summary>
	public static int EquipWeaponType(int chara_index) {

		return WeaponType[chara_index];
	}

	public static int EquipMoveType(int chara_index) {
		return MoveType[chara_index];
	}

	// メイM存在するIDかどうかを調べる
	public static bool CheckCardIDtoUsemay(int card_id) {

		// False only for ids that are not in _CardDataDic, because those receive the fallback map
		// marked is_dummy = "1".
		Dictionary<string, string> data = CardMaster.GetCardData(card_id);
		if( data["is_dummy"] == "1" ) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// True for cards that SetCardDataCsv flagged as having physical attack below magic attack.
	/// </summary>
	public static bool IsMagicWeapon(int card_id) {
		return _MagicWeaponCardDic.ContainsKey(card_id);
	}

	/// <summary>
	/// Returns -1 for cards without a charm-evolve skill; GetAllSellCardIndexList uses a result of
	/// 0 or more to exclude a card.
	/// </summary>
	public static int GetEvoSkillId(int card_id) {
		int skillId;
		if (!_EvoCardSkillDic.TryGetValue(card_id, out skillId)) {
			skillId = -1;
		}
		return skillId;
	}

	// 進化素材用カードID
	public static int GetEvolutionCardID(int card_id, int index) {
		// Index 0 to 4 selects evolution1 to evolution5. Blank or non-numeric values, or an
		// unknown card whose fallback map lacks the key, are logged and give -1. Every call writes
		// several debug log lines.
		Dictionary<string, string> data = CardMaster.GetCardData(card_id);

		int id = -1;

		Debug.Log("EVO:card_id = " + card_id );
		Debug.Log("EVO:index = " + (index + 1) );

		try {
			id = int.Parse(string.Empty + data["evolution" + (index + 1)]);
			Debug.Log("EVO:Evolution1 = " + data["evolution1"] );
			Debug.Log("EVO:Evolution2 = " + data["evolution2"] );
			Debug.Log("EVO:Evolution3 = " + data["evolution3"] );
			Debug.Log("EVO:Evolution4 = " + data["evolution4"] );
			Debug.Log("EVO:Evolution5 = " + data["evolution5"] );
		}catch(System.Exception e){
			Debug.Log("EVO:ERR..." +e);
			id = -1;
		}

		Debug.Log("EVO:EvolutionCardID = " +id );
		return id;
	}

	/// <summary>
	/// True when any evolution column of the card held a target id of 0 or more at load time.
	/// </summary>
	public static bool GetCanEvo(int card_id) {
		return _CanEvoCardDic.ContainsKey(card_id);
	}

	public static int CalcSellCardPrice(TCard card) {
		return CalcSellCardPrice(card.Index);
	}

	/// <summary>
	/// Price is (rare + 1) × BuyParamA[rare] + level × BuyParamB[rare], plus the SkillMaster value
	/// of each listed skill, truncated to an int. Example: rare 2, level 5, both params 1 and no
	/// listed skills give 3 + 5 = 8.
	/// </summary>
	public static int CalcSellCardPrice(int card_idx) {

		int cardId = Player.CardId[card_idx];
		int rare = GetRare(cardId);
		int level = Player.CardLevel[card_idx];

		float money = (rare + 1) * BuyParamA[rare] + (level * BuyParamB[rare]);

		for (int i = 0; i < 3; ++i) {
			int skillId = GetSkillId(cardId, i);
			if (skillId < 0) continue;

			// IndexOf is used only as a membership test; the position it returns is not otherwise
			// used.
			int skillCategory = System.Array.IndexOf(EvoAccerationList, skillId);
			if (skillCategory >= 0) {
				money += SkillMaster.GetValue(skillId);
			}
		}

		return (int)money;
	}

	// レアX以下を全て売却対象カードを取得
	public static List<int> GetAllSellCardIndexList(int rare) {
		// First collects every card index equipped in any of the 3 teams across all equip slots.
		// Then, for each owned card index, it keeps only level-1 cards that are not equipped, have
		// rarity at or below the argument, are not on the unsellable list, and carry no
		// charm-evolve skill.
		HashSet<int> equipCardIndexSet = new HashSet<int>();
		for (int teamIdx = 0; teamIdx < 3; teamIdx++) {
			for (int equipIdx = 0; equipIdx < (int)EQUIP_INDEX.MAX; equipIdx++) {
				int index = Player.EquipCardIndex[teamIdx, equipIdx];
				if (index < 0) continue;
				equipCardIndexSet.Add(index);
			}
		}

		List<int> cardIndexList = new List<int> ();

		for (int cardIdx = 0; cardIdx < Player.CardNowNum; cardIdx++) {
			if (Player.CardLevel[cardIdx] > 1) continue;
			if (equipCardIndexSet.Contains(cardIdx)) continue;
			int cardId = Player.CardId[cardIdx];
			if (GetRare(cardId) > rare) continue;
			if (_CantSellCardIdSet.Contains(cardId)) continue;
			if (GetEvoSkillId(cardId) >= 0) continue;
			cardIndexList.Add(cardIdx);
		}
		return cardIndexList;
	}

	/// <summary>
	/// The row index equals the requested level. A level past the last row returns an empty map, so
	/// GetNextExp's read of "exp" then throws.
	/// </summary>
	public static Dictionary<string, string> GetSynthesisData(int level) {

		Dictionary<string, string> data = new Dictionary<string, string>();

		int i;
		string[] lineList = SynthesisDataFile.Split("\n"[0]);
		int lineListNum = lineList.Length;
		if (lineList[lineList.Length-1].Trim() == string.Empty) {
			lineListNum -= 1;
		}
		string[] nowData = lineList[0].Split(","[0]);
		int nowDataNum = lineList[0].Split(","[0]).Length;
		if (nowData[nowData.Length-1].Trim() == string.Empty) {
			nowDataNum -= 1;
		}

		for (i = 0; i < lineListNum; i++) {
			nowData = lineList[i].Split(","[0]);
			if (i == level) {
				data["level"]			= nowData[0];
				data["total_exp"]		= nowData[1];
				data["exp"]				= nowData[2];
				data["price"]			= nowData[3];
			}
		}

		return data;

	}

	// 次のレベルまでの経験値を取得
	public static int GetNextExp(int level) {
		// Levels below 1 report 0 without reading the synthesis table.
		if (level < 1) {
			return 0;
		}

		Dictionary<string, string> data = CardMaster.GetSynthesisData(level);
		int nextExp = int.Parse( string.Empty + data["exp"] );
		return nextExp;
	}

	/// <summary>
	/// Non-Android ids pass through unchanged, so it can be applied to every stored card id.
	/// </summary>
	public static int GetMigrationCardId(int card_id) {
		int migrationId;
		if(_AndroidMigrationIdDic.TryGetValue(card_id, out migrationId)) {
			return migrationId;
		} else {
			return card_id;
		}
	}
}
