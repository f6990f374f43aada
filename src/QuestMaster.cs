/*
 * Loads a quest table from comma-separated text into a static string grid, one row per line, and
 * answers lookups by parsing the needed cell on each call. Several methods make weighted random
 * picks with Random.Range over integer weights: the card reward, the quest event type from a
 * separate mode table, and enemies drawn from a pack. Enemy lookups go through EnemyMaster.
 * SetEnemyEquipBridge fills the BattleData bridge arrays for one battle slot and then hands every
 * equipment slot to CardMaster. SetQuestData must run before any getter, and QuestModeFile must be
 * set before GetQuestMode.
 */
using UnityEngine;
using System.Collections;

public class QuestMaster {
	/// <summary>
	/// Column positions within each comma-separated quest line. QUEST_NUM (37) is the column count,
	/// and SetQuestData copies columns 0 through 36.
	/// </summary>
	public const int QUEST_INDEX = 0;
	public const int QUEST_MAP_ID = 1;
	public const int QUEST_ID = 2;
	public const int QUEST_NAME = 3;
	public const int QUEST_AP = 4;
	public const int QUEST_STONE = 5;
	public const int QUEST_MODE = 6;
	public const int QUEST_ACHIEVE = 7;
	public const int QUEST_GOLD_MIN = 8;
	public const int QUEST_GOLD_MAX = 9;
	public const int QUEST_EXP = 10;
	
	/// <summary>
	/// Six card and weight pairs that GetCardResult reads as percentage weights, walked in order.
	/// </summary>
	public const int QUEST_CARD1 = 11;
	public const int QUEST_CARD1_PROB = 12;
	public const int QUEST_CARD2 = 13;
	public const int QUEST_CARD2_PROB = 14;
	public const int QUEST_CARD3 = 15;
	public const int QUEST_CARD3_PROB = 16;
	public const int QUEST_CARD4 = 17;
	public const int QUEST_CARD4_PROB = 18;
	public const int QUEST_CARD5 = 19;
	public const int QUEST_CARD5_PROB = 20;
	public const int QUEST_CARD6 = 21;
	public const int QUEST_CARD6_PROB = 22;
	
	public const int QUEST_CLEAR_MAX = 23;
	public const int QUEST_BONUS1 = 24;
	public const int QUEST_BONUS2 = 25;
	public const int QUEST_BONUS1_NUM = 26;
	public const int QUEST_BONUS2_NUM = 27;
	
	public const int QUEST_ENEMY = 28;
	public const int QUEST_BOSS1 = 29;
	public const int QUEST_BOSS2 = 30;
	
	public const int QUEST_CONTE = 31;
	
	public const int QUEST_NEXT_ID1 = 32;
	public const int QUEST_NEXT_ID2 = 33;
	public const int QUEST_POS_X = 34;
	public const int QUEST_POS_Y = 35;
	
	public const int QUEST_USE = 36;
	public const int QUEST_NUM = 37;
	
	/// <summary>
	/// Raw text of the mode table. GetQuestMode re-splits it on every call.
	/// </summary>
	public static string QuestModeFile;
	
	/// <summary>
	/// The row index is the line position in the loaded text, and every quest_id below is that row
	/// index. Cells stay strings until a getter parses them.
	/// </summary>
	public static string[,] QuestDataHash = new string[Player.QUEST_MAX,QUEST_NUM];
	public static readonly int[] CharacterAddition = {1,2};
	
	/// <summary>
	/// Each line i fills row i, so the text may hold at most Player.QUEST_MAX lines, and each line
	/// needs at least 37 fields or indexing throws. A trailing empty line is dropped from the
	/// count.
	/// </summary>
	public static void SetQuestData(string text) {
		string[] read_lines = text.Split("\n"[0]);
		int length_count = read_lines.Length;
		if(read_lines[read_lines.Length - 1].Trim() == "") {
			length_count--;	
		}
		string[] params_per_line = read_lines[0].Split(","[0]);
		int num_count = params_per_line.Length;
		if(params_per_line[params_per_line.Length - 1].Trim() == "") {
			num_count--;	
		}
		
		for (int i = 0; i < length_count; i++) {
			params_per_line = read_lines[i].Split(","[0]);
			QuestDataHash[i,QUEST_INDEX] = params_per_line[QUEST_INDEX];
			QuestDataHash[i,QUEST_MAP_ID] = params_per_line[QUEST_MAP_ID];
			QuestDataHash[i,QUEST_ID] = params_per_line[QUEST_ID];
			QuestDataHash[i,QUEST_NAME] = params_per_line[QUEST_NAME];
			QuestDataHash[i,QUEST_AP] = params_per_line[QUEST_AP];
			QuestDataHash[i,QUEST_STONE] = params_per_line[QUEST_STONE];
			QuestDataHash[i,QUEST_MODE] = params_per_line[QUEST_MODE];
			QuestDataHash[i,QUEST_ACHIEVE] = params_per_line[QUEST_ACHIEVE];
			QuestDataHash[i,QUEST_GOLD_MIN] = params_per_line[QUEST_GOLD_MIN];
			QuestDataHash[i,QUEST_GOLD_MAX] = params_per_line[QUEST_GOLD_MAX];
			QuestDataHash[i,QUEST_EXP] = params_per_line[QUEST_EXP];
			QuestDataHash[i,QUEST_CARD1] = params_per_line[QUEST_CARD1];
			QuestDataHash[i,QUEST_CARD1_PROB] = params_per_line[QUEST_CARD1_PROB];
			QuestDataHash[i,QUEST_CARD2] = params_per_line[QUEST_CARD2];
			QuestDataHash[i,QUEST_CARD2_PROB] = params_per_line[QUEST_CARD2_PROB];
			QuestDataHash[i,QUEST_CARD3] = params_per_line[QUEST_CARD3];
			QuestDataHash[i,QUEST_CARD3_PROB] = params_per_line[QUEST_CARD3_PROB];
			QuestDataHash[i,QUEST_CARD4] = params_per_line[QUEST_CARD4];
			QuestDataHash[i,QUEST_CARD4_PROB] = params_per_line[QUEST_CARD4_PROB];
			QuestDataHash[i,QUEST_CARD5] = params_per_line[QUEST_CARD5];
			QuestDataHash[i,QUEST_CARD5_PROB] = params_per_line[QUEST_CARD5_PROB];
			QuestDataHash[i,QUEST_CARD6] = params_per_line[QUEST_CARD6];
			QuestDataHash[i,QUEST_CARD6_PROB] = params_per_line[QUEST_CARD6_PROB];
			QuestDataHash[i,QUEST_CLEAR_MAX] = params_per_line[QUEST_CLEAR_MAX];
			QuestDataHash[i,QUEST_BONUS1] = params_per_line[QUEST_BONUS1];
			QuestDataHash[i,QUEST_BONUS2] = params_per_line[QUEST_BONUS2];
			QuestDataHash[i,QUEST_BONUS1_NUM] = params_per_line[QUEST_BONUS1_NUM];
			QuestDataHash[i,QUEST_BONUS2_NUM] = params_per_line[QUEST_BONUS2_NUM];
			QuestDataHash[i,QUEST_ENEMY] = params_per_line[QUEST_ENEMY];
			QuestDataHash[i,QUEST_BOSS1] = params_per_line[QUEST_BOSS1];
			QuestDataHash[i,QUEST_BOSS2] = params_per_line[QUEST_BOSS2];
			QuestDataHash[i,QUEST_CONTE] = params_per_line[QUEST_CONTE];
			QuestDataHash[i,QUEST_NEXT_ID1] = params_per_line[QUEST_NEXT_ID1];
			QuestDataHash[i,QUEST_NEXT_ID2] = params_per_line[QUEST_NEXT_ID2];
			QuestDataHash[i,QUEST_POS_X] = params_per_line[QUEST_POS_X];
			QuestDataHash[i,QUEST_POS_Y] = params_per_line[QUEST_POS_Y];
			QuestDataHash[i,QUEST_USE] = params_per_line[QUEST_USE];
		}
	}
	/// <summary>
	/// Ids of 1000 or more return -1 without touching the table. Smaller ids index the grid
	/// directly.
	/// </summary>
	public static int GetQuestMapId(int quest_id) {
		if(quest_id < 1000) {
			return int.Parse(""+QuestDataHash[quest_id,QUEST_MAP_ID]);
		} else {
			return -1;
		}
	}
	public static int GetQuestAreaId(int quest_id) {
		return int.Parse(""+QuestDataHash[quest_id,QUEST_ID]);
	}
	public static string GetQuestName(int quest_id) {
		return ""+QuestDataHash[quest_id,QUEST_NAME];
	}
	public static int GetApResult(int quest_id) {
		return int.Parse(""+QuestDataHash[quest_id,QUEST_AP]);
	}
	public static int GetAchieveResult(int quest_id) {
		return int.Parse(""+QuestDataHash[quest_id,QUEST_ACHIEVE]);
	}
	/// <summary>
	/// Reads the QUEST_GOLD_MIN column. GetLuckyGoldResult below reads QUEST_GOLD_MAX.
	/// </summary>
	public static int GetGoldResult(int quest_id) {
		return int.Parse(""+QuestDataHash[quest_id,QUEST_GOLD_MIN]);
	}
	public static int GetLuckyGoldResult(int quest_id) {
		return int.Parse(""+QuestDataHash[quest_id,QUEST_GOLD_MAX]);
	}
	public static int GetHolyStone(int quest_id) {
		return int.Parse(""+QuestDataHash[quest_id,QUEST_STONE]);
	}
	
	/// <summary>
	/// Subtracts each weight from one draw in 0..99 until the draw falls under the current weight.
	/// Weights 30 and 20 with a draw of 45 give 45 ≥ 30, then 15 &lt; 20, so card2. A draw at or
	/// past the sum of the first five weights returns card6 whatever its own weight.
	/// </summary>
	public static int GetCardResult(int quest_id) {
		int card1 = int.Parse(""+QuestDataHash[quest_id,QUEST_CARD1]);
		int prob1 = int.Parse(""+QuestDataHash[quest_id,QUEST_CARD1_PROB]);
		int card2 = int.Parse(""+QuestDataHash[quest_id,QUEST_CARD2]);
		int prob2 = int.Parse(""+QuestDataHash[quest_id,QUEST_CARD2_PROB]);
		int card3 = int.Parse(""+QuestDataHash[quest_id,QUEST_CARD3]);
		int prob3 = int.Parse(""+QuestDataHash[quest_id,QUEST_CARD3_PROB]);
		int card4 = int.Parse(""+QuestDataHash[quest_id,QUEST_CARD4]);
		int prob4 = int.Parse(""+QuestDataHash[quest_id,QUEST_CARD4_PROB]);
		int card5 = int.Parse(""+QuestDataHash[quest_id,QUEST_CARD5]);
		int prob5 = int.Parse(""+QuestDataHash[quest_id,QUEST_CARD5_PROB]);
		int card6 = int.Parse(""+QuestDataHash[quest_id,QUEST_CARD6]);
		int prob6 = int.Parse(""+QuestDataHash[quest_id,QUEST_CARD6_PROB]);
		
		int rnd = Random.Range(0,100);
		if(rnd < prob1) {
			return card1;	
		}
		rnd -= prob1;
		if(rnd < prob2) {
			return card2;	
		}
		rnd -= prob2;
		if(rnd < prob3) {
			return card3;	
		}
		rnd -= prob3;
		if(rnd < prob4) {
			return card4;	
		}
		rnd -= prob4;
		if(rnd < prob5) {
			return card5;	
		}
		return card6;
	}
	
	public static int GetMode(int quest_id) {
		return int.Parse(""+QuestDataHash[quest_id,QUEST_MODE]);
	}
	
	public static int GetNextId1(int quest_id) {
		return int.Parse(""+QuestDataHash[quest_id,QUEST_NEXT_ID1]);
	}
	public static int GetNextId2(int quest_id) {
		return int.Parse(""+QuestDataHash[quest_id,QUEST_NEXT_ID2]);
	}
	public static int GetBossId(int quest_id) {
		return int.Parse(""+QuestDataHash[quest_id,QUEST_BOSS1]);
	}
	/// <summary>
	/// Line mode_id of the mode table holds four weights in columns 1 to 4. The result is the
	/// zero-based position of the chosen weight, cast to QuestEvent. Weights 50, 30, 20, 0 with a
	/// draw of 85 give 35, then 5 &lt; 20, so 2. If the draw exceeds the sum of all four, the
	/// result stays 0.
	/// </summary>
	public static QuestEvent GetQuestMode(int mode_id) {
		Hashtable read_hash = new Hashtable();
		string[] read_lines = QuestModeFile.Split("\n"[0]);
		int length_count = read_lines.Length;
		if(read_lines[read_lines.Length - 1].Trim() == "") {
			length_count--;	
		}
		string[] param_line = read_lines[0].Split(","[0]);
		int count = param_line.Length;
		if(param_line[param_line.Length - 1].Trim() == "") {
			count--;	
		}
		param_line = read_lines[mode_id].Split(","[0]);
		int use_mode = 0;
		int prob = Random.Range(0,100);
		for (int i = 1; i <= 4; i++) {
			if(prob < int.Parse(param_line[i])) {
				use_mode = i-1;
				break;
			} else {
				prob -= int.Parse(param_line[i]);	
			}
		}
		return (QuestEvent)use_mode;
	}
	/// <summary>
	/// Parses the map id of every row up to Player.QUEST_MAX, so every row must have been loaded
	/// with a numeric map id.
	/// </summary>
	public static int GetQuestNum(int map_id) {
		int count = 0;
		for (int i = 0; i < Player.QUEST_MAX; i++) {
			if(int.Parse(QuestDataHash[i,QUEST_MAP_ID]) == map_id) {
				count++;
			}
		}
		return count;
	}
	/// <summary>
	/// Total cell count divided by the column count, which gives the number of rows the grid was
	/// allocated with.
	/// </summary>
	public static int GetEnemyPackLineMax() {
		return QuestDataHash.Length/QUEST_NUM;
	}
	private static int GetEnemyPack(int quest_id) {
		int enemy = int.Parse(""+QuestDataHash[quest_id,QUEST_ENEMY]);
		return enemy;
	}
	/// <summary>
	/// Returns three slots, with -1 meaning empty. The enemy column is parsed before the branch, so
	/// it must be numeric even for boss quests.
	/// </summary>
	public static int[] GetEnemyId(int quest_id,int boss_flag) {
		int[] enemy = new int[3];
		for (int i = 0; i < 3; i++) {
			enemy[i] = -1;
		}
		int enemy_pack = int.Parse(""+QuestDataHash[quest_id,QUEST_ENEMY]);
		// A boss_flag of 1 puts the two bosses in slots 0 and 1 and leaves slot 2 at -1.
		if(boss_flag == 1) {
			int boss1 = int.Parse(""+QuestDataHash[quest_id,QUEST_BOSS1]);
			int boss2 = int.Parse(""+QuestDataHash[quest_id,QUEST_BOSS2]);
			enemy[0] = boss1;
			enemy[1] = boss2;
			
			return enemy;
		} else {
			Hashtable pack_data = EnemyMaster.GetEnemyPackData(enemy_pack);
			int[] ene_id = new int[5];
			int[] ene_prob = new int[5];
			int denominator = 100;
			
			ene_id[0] = int.Parse(""+pack_data["enemy1"]);
			ene_prob[0] = int.Parse(""+pack_data["enemy1_prob"]);
			// A negative id removes its weight from the draw range and zeroes it, so it can never
			// be picked. With weights 40, 30, 30 and enemy3 at -1, the range becomes 0..69. A draw
			// of 55 gives 55 ≥ 40, then 15 < 30, so enemy2.
			if(ene_id[0] < 0) {
				denominator -= ene_prob[0];
				ene_prob[0] = 0;
			}
			ene_id[1] = int.Parse(""+pack_data["enemy2"]);
			ene_prob[1] = int.Parse(""+pack_data["enemy2_prob"]);
			if(ene_id[1] < 0) {
				denominator -= ene_prob[1];
				ene_prob[1] = 0;
			}
			ene_id[2] = int.Parse(""+pack_data["enemy3"]);
			ene_prob[2] = int.Parse(""+pack_data["enemy3_prob"]);
			if(ene_id[2] < 0) {
				denominator -= ene_prob[2];
				ene_prob[2] = 0;
			}
			ene_id[3] = int.Parse(""+pack_data["enemy4"]);
			ene_prob[3] = int.Parse(""+pack_data["enemy4_prob"]);
			if(ene_id[3] < 0) {
				denominator -= ene_prob[3];
				ene_prob[3] = 0;
			}
			ene_id[4] = int.Parse(""+pack_data["enemy5"]);
			ene_prob[4] = int.Parse(""+pack_data["enemy5_prob"]);
			if(ene_id[4] < 0) {
				denominator -= ene_prob[4];
				ene_prob[4] = 0;
			}
			// The pack's draw count fills slots 0 through lot-1, so it must not exceed 3. A draw
			// past the sum of the remaining weights leaves its slot at -1.
			int max_count = int.Parse(""+pack_data["lot"]);
			for (int i = 0; i < max_count; i++) {
				int rnd = Random.Range(0,denominator);
				for (int j = 0; j < ene_id.Length; j++) {
					if(ene_prob[j] > rnd) {
						enemy[i] = ene_id[j];
						break;
					} else {
						rnd -= ene_prob[j];	
					}
				}
			}
			return enemy;
		}
	}
	
	public static Vector3 GetQuestPos(int quest_id) {
		Vector3 temp;
		// The stored coordinates are shifted by fixed offsets, so an x of 300 becomes 60.
		temp.x = int.Parse(""+QuestDataHash[quest_id,QUEST_POS_X]) - 240;
		temp.y = int.Parse(""+QuestDataHash[quest_id,QUEST_POS_Y]) - 160;
		temp.z = -99.2f;//描画位置を他と合わせるため
		return temp;
	}
	public static int GetQuestUse(int quest_id) {
		return int.Parse(""+QuestDataHash[quest_id,QUEST_USE]);
	}
	public static int GetClearMax(int quest_id) {
		return int.Parse(""+QuestDataHash[quest_id,QUEST_CLEAR_MAX]);
	}
	/// <summary>
	/// Picks the first bonus while achieve_num is below the clear maximum, and the second bonus
	/// from then on. With a maximum of 3, achieve 2 gives bonus1 and achieve 3 gives bonus2.
	/// GetClearBonusNum uses the same threshold, so the id and the count stay paired.
	/// </summary>
	public static int GetClearBonus(int quest_id,int achieve_num) {
		int clear_max = int.Parse(""+QuestDataHash[quest_id,QUEST_CLEAR_MAX]);
		int bonus = 0;
		if(achieve_num < clear_max) {
			bonus = int.Parse(""+QuestDataHash[quest_id,QUEST_BONUS1]);	
		} else {
			bonus = int.Parse(""+QuestDataHash[quest_id,QUEST_BONUS2]);	
		}
		return bonus;
	}
	public static int GetClearBonusNum(int quest_id,int achieve_num) {
		int clear_max = int.Parse(""+QuestDataHash[quest_id,QUEST_CLEAR_MAX]);
		int bonus = 0;
		if(achieve_num < clear_max) {
			bonus = int.Parse(""+QuestDataHash[quest_id,QUEST_BONUS1_NUM]);	
		} else {
			bonus = int.Parse(""+QuestDataHash[quest_id,QUEST_BONUS2_NUM]);	
		}
		return bonus;
	}
	public static int GetConte(int quest_id) {
		return int.Parse(""+QuestDataHash[quest_id,QUEST_CONTE]);
	}
	/// <summary>
	/// Both this method and GetEnemyVariety describe the quest through its first boss's EnemyMaster
	/// record.
	/// </summary>
	public static int GetEnemyType(int quest_id) {
		int boss_id = int.Parse(""+QuestDataHash[quest_id,QUEST_BOSS1]);
		Hashtable data = EnemyMaster.GetEnemyData(boss_id);
		int type = int.Parse(""+data["type"]);
		return type;
	}
	public static int GetEnemyTypeByEnemyID(int ene_id) {
		Hashtable data = EnemyMaster.GetEnemyData(ene_id);
		int type = int.Parse(""+data["type"]);
		return type;
	}
	public static int GetEnemyVariety(int quest_id) {
		int boss_id = int.Parse(""+QuestDataHash[quest_id,QUEST_BOSS1]);
		Hashtable data = EnemyMaster.GetEnemyData(boss_id);
		int gndr = int.Parse(""+data["gender"]);
		return gndr;
	}
	
	public static void SetEnemyEquipBridge(int enemy_id,int index,int rnd) {
		SetEnemyEquipBridge(enemy_id,index,rnd,false);
	}
	/// <summary>
	/// Fills battle slot index with an enemy's appearance, equipment and level. Slots are 0 weapon,
	/// 1 helmet, 2 mask, 3 armor, 4 shield and 5 accessory.
	/// </summary>
	public static void SetEnemyEquipBridge(int enemy_id,int index,int rnd,bool support_flag) {
		Hashtable data = EnemyMaster.GetEnemyData(enemy_id);
		string enemy_level = (string)data["level"];
		string enemy_type = (string)data["type"];
		int country;
		// Chooses one of the two countries other than the player's: rnd 0 picks the first listed
		// and any other value the second. A support character uses the player's own country
		// instead.
		if(Player.Country == Const.COUNTRY_VAS) {
			if(rnd == 0) {
				country = Const.COUNTRY_VAL;
			} else {
				country = Const.COUNTRY_LED;
			}
		} else if(Player.Country == Const.COUNTRY_VAL) {
			if(rnd == 0) {
				country = Const.COUNTRY_VAS;
			} else {
				country = Const.COUNTRY_LED;
			}
		} else {
			if(rnd == 0) {
				country = Const.COUNTRY_VAL;
			} else {
				country = Const.COUNTRY_VAS;
			}
		}
		if(support_flag) {
			country = Player.Country;	
		}
		string weapon = null;
		string helmet = null;
		string mask = null;
		string shield = null;
		string armor = null;
		string acce = null;
		// Country selects the equipment column set: COUNTRY_VAS uses set 1, COUNTRY_VAL set 2, and
		// any other country set 3.
		if(country == Const.COUNTRY_VAS) {
			weapon = (string)data["weapon1"];
			helmet = (string)data["helmet1"];
			mask = (string)data["mask1"];
			shield = (string)data["shield1"];
			armor = (string)data["armor1"];
			acce = (string)data["acce1"];
		} else if(country == Const.COUNTRY_VAL) {
			weapon = (string)data["weapon2"];
			helmet = (string)data["helmet2"];
			mask = (string)data["mask2"];
			shield = (string)data["shield2"];
			armor = (string)data["armor2"];
			acce = (string)data["acce2"];
		} else {
			weapon = (string)data["weapon3"];
			helmet = (string)data["helmet3"];
			mask = (string)data["mask3"];
			shield = (string)data["shield3"];
			armor = (string)data["armor3"];
			acce = (string)data["acce3"];
		}
		BattleData.GenderTypeBridge[index] = int.Parse(""+data["gender"]);
		BattleData.HairTypeBridge[index] = int.Parse(""+data["hair_type"]);
		BattleData.HairColorBridge[index] = int.Parse(""+data["hair_color"]);
		BattleData.CharaScaleBridge[index] = 1.0f;
		BattleData.IsHelperBridge[index] = 0;
		if(support_flag) {
			BattleData.IsHelperBridge[index] = 1;	
		}
		BattleData.EquipIdBridge[index,0] = int.Parse(weapon);
		BattleData.EquipIdBridge[index,1] = int.Parse(helmet);
		BattleData.EquipIdBridge[index,2] = int.Parse(mask);
		BattleData.EquipIdBridge[index,4] = int.Parse(shield);
		BattleData.EquipIdBridge[index,3] = int.Parse(armor);
		BattleData.EquipIdBridge[index,5] = int.Parse(acce);
		// Per-slot overrides come from the Quest arrays at index minus Player.CharacterNum. A
		// missing, out-of-range or non-numeric entry is caught as -1 and keeps the master
		// equipment.
		int temp = -1;
		try {
			temp = int.Parse(Quest.D_enemyEquip_W[index-Player.CharacterNum]);
		} catch {
			temp = -1;
		}
		if(temp != -1) {
			BattleData.EquipIdBridge[index,0] = temp;
		}
		try {
			temp = int.Parse(Quest.D_enemyEquip_S[index-Player.CharacterNum]);
		} catch {
			temp = -1;
		}
		if(temp != -1) {
			BattleData.EquipIdBridge[index,4] = temp;
		}
		try {
			temp = int.Parse(Quest.D_enemyEquip_A[index-Player.CharacterNum]);
		} catch {
			temp = -1;
		}
		if(temp != -1) {
			BattleData.EquipIdBridge[index,3] = temp;
		}
		try {
			temp = int.Parse(Quest.D_enemyEquip_H[index-Player.CharacterNum]);
		} catch {
			temp = -1;
		}
		if(temp != -1) {
			BattleData.EquipIdBridge[index,1] = temp;
		}
		try {
			temp = int.Parse(Quest.D_enemyEquip_F[index-Player.CharacterNum]);
		} catch {
			temp = -1;
		}
		if(temp != -1) {
			BattleData.EquipIdBridge[index,2] = temp;
		}
		try {
			temp = int.Parse(Quest.D_enemyEquip_AC[index-Player.CharacterNum]);
		} catch {
			temp = -1;
		}
		if(temp != -1) {
			BattleData.EquipIdBridge[index,5] = temp;
		}
		// Every equipment slot takes the enemy's own level.
		BattleData.EquipLevelBridge[index,0] = int.Parse(enemy_level);
		BattleData.EquipLevelBridge[index,1] = int.Parse(enemy_level);
		BattleData.EquipLevelBridge[index,2] = int.Parse(enemy_level);
		BattleData.EquipLevelBridge[index,4] = int.Parse(enemy_level);
		BattleData.EquipLevelBridge[index,3] = int.Parse(enemy_level);
		BattleData.EquipLevelBridge[index,5] = int.Parse(enemy_level);
		
		// Runs after the overrides, so CardMaster receives the final equipment id for each slot.
		CardMaster.BattleEquip(index,0,BattleData.EquipIdBridge[index,0]);
		CardMaster.BattleEquip(index,1,BattleData.EquipIdBridge[index,1]);
		CardMaster.BattleEquip(index,2,BattleData.EquipIdBridge[index,2]);
		CardMaster.BattleEquip(index,4,BattleData.EquipIdBridge[index,4]);
		CardMaster.BattleEquip(index,3,BattleData.EquipIdBridge[index,3]);
		CardMaster.BattleEquip(index,5,BattleData.EquipIdBridge[index,5]);
		BattleData.CharaTypeBridge[index] = int.Parse(enemy_type);
	}
}
