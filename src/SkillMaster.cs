/// <summary>
/// Data classes of the skill.

using System.Collections.Generic;
using System.Globalization;

/// ● skilldata.csv 定義
/// SKILL_ID,
/// SKILL_NAME,
/// SKILL_EFFECT,
/// SKILL_ELEMENT,
/// SKILL_VALUE,
/// SKILL_PARAMETER,
/// SKILL_TIMER,
/// SKILL_TIMING,
/// SKILL_USE_NUM,
/// SKILL_USE_TYPE,
/// SKILL_TYPE,
/// SKILL_CATEGORY,
/// SKILL_RANGE,
/// SKILL_DETAIL,
/// SKILL_PAUSE,
/// 
/// 0. id(※使用しない,CSVの1行目～)
/// 1. name
/// 2. effect
/// 3. element
/// 4. value
/// 5. parameter
/// 6. timer
/// 7. timing
/// 8. use_num
/// 9. use_type
/// 10. type
/// 11. category
/// 12. range
/// 13. detail
/// 14. pause

public class SkillMaster
{
	// 各列は、 SkillData の定義に対応しています。
	public const int SKILL_STATUS_ID = 0;
	public const int SKILL_STATUS_NAME = 1;
	public const int SKILL_STATUS_EFFECT = 2;
	public const int SKILL_STATUS_ELEMENT = 3;
	public const int SKILL_STATUS_VALUE = 4;
	public const int SKILL_STATUS_PARAMETER = 5;
	public const int SKILL_STATUS_TIMER = 6;
	public const int SKILL_STATUS_TIMING = 7;
	public const int SKILL_STATUS_USE_NUM = 8;
	public const int SKILL_STATUS_USE_TYPE = 9;
	public const int SKILL_STATUS_SKILL_TYPE = 10;
	public const int SKILL_STATUS_CATEGORY = 11;
	public const int SKILL_STATUS_RANGE = 12;
	public const int SKILL_STATUS_DETAIL = 13;
	public const int SKILL_STATUS_PAUSE = 14;
	/// <summary>
	/// Column count of one skill row. Initialize copies exactly this many fields from each CSV
	/// line, and it equals the second dimension of SkillData. A line with fewer fields throws, and
	/// extra fields are ignored.
	/// </summary>
	public const int SKILL_STATUS_NUM = 15;

	// 各行くは SKILL_ELEMENT に対応しています。
	public const int SKILL_ELEMENT_NO = 0;
	public const int SKILL_ELEMENT_FIRE = 1;
	public const int SKILL_ELEMENT_WATER = 2;
	public const int SKILL_ELEMENT_WIND = 3;
	public const int SKILL_ELEMENT_EARTH = 4;
	public const int SKILL_ELEMENT_LIGHT = 5;
	public const int SKILL_ELEMENT_DARK = 6;
	public const int SKILL_ELEMENT_POISON = 7;
	public const int SKILL_ELEMENT_PARALYS = 8;
	public const int SKILL_ELEMENT_CONFUSION = 9;
	public const int SKILL_ELEMENT_ALL = 10;
	/// <summary>
	/// Count of element codes. GetDamageEffect returns a real effect number only for
	/// SKILL_ELEMENT_NO, FIRE and WATER, and -1 for any other code.
	/// </summary>
	public const int SKILL_ELEMENT_NUM = 11;
	
	// 各行は、 SKILL_TYPE の対応しています。
	public const int SKILL_TYPE_ATTACK = 0;
	public const int SKILL_TYPE_HEAL = 1;
	public const int SKILL_TYPE_SUPPORT = 2;
	public const int SKILL_TYPE_WEAK = 3;
	public const int SKILL_TYPE_SUMMON = 4;
	public const int SKILL_TYPE_ETC = 5;
	
	// 各行は、 Parameter の対応しています。
	public const int PARAMETER_0 = 0;
	public const int PARAMETER_1 = 1;
	public const int PARAMETER_2 = 2;
	public const int PARAMETER_3 = 3;
	public const int PARAMETER_4 = 4;
	public const int PARAMETER_5 = 5;
	public const int PARAMETER_6 = 6;
	public const int PARAMETER_7 = 7;
	public const int PARAMETER_8 = 8;
	public const int PARAMETER_9 = 9;
	public const int PARAMETER_10 = 10;
	public const int PARAMETER_11 = 11;
	public const int PARAMETER_12 = 12;
	public const int PARAMETER_13 = 13;
	public const int PARAMETER_14 = 14;
	public const int PARAMETER_15 = 15;
	public const int PARAMETER_16 = 16;
	public const int PARAMETER_17 = 17;
	public const int PARAMETER_18 = 18;
	public const int PARAMETER_19 = 19;
	public const int PARAMETER_20 = 20;
	public const int PARAMETER_21 = 21;
	public const int PARAMETER_22 = 22;
	public const int PARAMETER_23 = 23;
	public const int PARAMETER_24 = 24;
	public const int PARAMETER_25 = 25;
	public const int PARAMETER_26 = 26;
	/// <summary>
	/// Static and mutable rather than const, so its value of 10 can be reassigned at runtime and is
	/// shared by every reader.
	/// </summary>
	public static int ID26_Interval = 10;
	public const int PARAMETER_28 = 28;
	public const int PARAMETER_29 = 29;
	public const int PARAMETER_30 = 30;
	public const int PARAMETER_31 = 31;
	public const int PARAMETER_32 = 32;
	public const int PARAMETER_33 = 33;
	public const int PARAMETER_34 = 34;
	public const int PARAMETER_35 = 35;
	public const int PARAMETER_36 = 36;
	public const int PARAMETER_37 = 37;
	public const int PARAMETER_38 = 38;
	public const int PARAMETER_39 = 39;
	public const int PARAMETER_40 = 40;
	public const int PARAMETER_41 = 41;
	public const int PARAMETER_42 = 42;
	public const int PARAMETER_43 = 43;
	public const int PARAMETER_44 = 44;
	public const int PARAMETER_45 = 45;
	public const int PARAMETER_46 = 46;
	public const int PARAMETER_47 = 47;
	public const int PARAMETER_48 = 48;
	public const int PARAMETER_49 = 49;
	public const int PARAMETER_50 = 50;
	public const int PARAMETER_51 = 51;
	public const int PARAMETER_52 = 52;
	public const int PARAMETER_53 = 53;
	public const int PARAMETER_54 = 54;
	public const int PARAMETER_55 = 55;
	public const int PARAMETER_56 = 56;
	public const int PARAMETER_57 = 57;
	public const int PARAMETER_58 = 58;
	public const int PARAMETER_59 = 59;
	public const int PARAMETER_60 = 60;
	public const int PARAMETER_61 = 61;
	public const int PARAMETER_62 = 62;
	public const int PARAMETER_63 = 63;
	public const int PARAMETER_64 = 64;
	public const int PARAMETER_65 = 65;
	
	/// <summary>
	/// Holds entries for element codes 0 to 6 only; higher element codes fall outside the array.
	/// </summary>
	public static string[] SKILL_ELEMENT_STRING = {"non", "Fier", "Water", "Wind", "Earth", "Light", "Dark"};
	public static readonly string[] SMASH_MOTION_STRING = {"Attack_1", "Attack_2", "Attack_3", "Attack_4", "Attack_5", "Attack_6", "Attack_7", "2Chain", "3Chain", "JumpAttack", "JumpRollAttack", "DashAttack"};
	
	/// <summary>
	/// Skill table with one row per skill ID and one string column per SKILL_STATUS_* index. It has
	/// room for 1024 skills. Every getter indexes it directly, so an ID of 1024 or more throws. An
	/// unfilled row yields null from GetName and GetDetail, and an exception from the int.Parse
	/// getters.
	/// </summary>
	public static string[,] SkillData = new string[1024, 15];
	/// <summary>
	/// Next free row, which is also the count of filled rows. Initialize sets it to the loaded line
	/// count and DebugAppend advances it by one.
	/// </summary>
	private static int SkillDataLastIndex = 0;
	
	// Timinng
	public const int TIMING_0	= 0;						// タイミング指定しない
	public const int TIMING_1	= 1;						// ゲームオーバー(スキルあり)
	public const int TIMING_2	= 2;						// 毒継続時回復
	public const int TIMING_3	= 3;						// 使用時
	public const int TIMING_4	= 4;						// 攻撃時(スキルあり)
	public const int TIMING_5	= 5;						// 攻撃開始(スキルあり)
	public const int TIMING_6	= 6;						// 攻撃成功時
	public const int TIMING_7	= 7;						// ターン開始時(スキルあり)
	public const int TIMING_8	= 8;						// ターン経過時
	public const int TIMING_9	= 9;						// ターン終了時(スキルあり)
	public const int TIMING_10	= 10;						// ターン終了時
	public const int TIMING_11	= 11;						// 攻撃力減少
	public const int TIMING_12	= 12;						// 回避率上昇
	public const int TIMING_13	= 13;						// 回避率中上昇
	public const int TIMING_14	= 14;						// 防御力減少
	public const int TIMING_15	= 15;						// 固定ダメージ
	public const int TIMING_16	= 16;						// 防御盾
	
	// Category
	public const int CATEGORY_0		= 0;					// 召喚
	public const int CATEGORY_1		= 1;					// 攻撃力ダウン
	public const int CATEGORY_2		= 2;					// 防御力ダウン
	public const int CATEGORY_3		= 3;
	public const int CATEGORY_4		= 4;
	public const int CATEGORY_5		= 5;					// 命中力ダウン
	public const int CATEGORY_6		= 6;
	public const int CATEGORY_7		= 7;
	public const int CATEGORY_8		= 8;					// 攻撃力アップ
	public const int CATEGORY_9		= 9;					// 防御力アップ
	public const int CATEGORY_10	= 10;					// HPアップ
	public const int CATEGORY_11	= 11;					// 命中力アップ
	public const int CATEGORY_12	= 12;
	public const int CATEGORY_13	= 13;					// 攻撃力変動
	public const int CATEGORY_14	= 14;					// 攻撃力アップ
	public const int CATEGORY_15	= 15;					// 防御力アップ
	public const int CATEGORY_16	= 16;					// HPアップ
	public const int CATEGORY_17	= 17;					// 命中力アップ
	public const int CATEGORY_18	= 18;					// 装備フィールド変更
	public const int CATEGORY_19	= 19;					// 一定ダメージ
	public const int CATEGORY_20	= 20;
	public const int CATEGORY_21	= 21;
	public const int CATEGORY_22	= 22;
	public const int CATEGORY_23	= 23;
	public const int CATEGORY_24	= 24;
	public const int CATEGORY_25	= 25;					// 防御盾
	public const int CATEGORY_26	= 26;
	public const int CATEGORY_27	= 27;
	public const int CATEGORY_28	= 28;
	public const int CATEGORY_29	= 29;					// 回避率上昇
	public const int CATEGORY_30	= 30;					// 回避率大上昇
	public const int CATEGORY_31	= 31;					// 回避率中上昇
	public const int CATEGORY_32	= 32;					// 回避率上昇(スキルあり)
	public const int CATEGORY_33	= 33;					// 回避率大上昇(スキルあり)
	public const int CATEGORY_34	= 34;					// 回避率中上昇(スキルあり)
	public const int CATEGORY_35	= 35;					// 命中力・回避率（下）
	public const int CATEGORY_36	= 36;					// 命中力・回避率（中）
	public const int CATEGORY_37	= 37;					// 命中力・回避率（上）
	public const int CATEGORY_38	= 38;					// 攻撃力アップ(攻撃時)
	public const int CATEGORY_39	= 39;
	public const int CATEGORY_40	= 40;
	public const int CATEGORY_41	= 41;					// 防御力アップ
	public const int CATEGORY_42	= 42;					// HPアップ
	public const int CATEGORY_43	= 43;					// 火属性強アップ
	public const int CATEGORY_44	= 44;					// 水属性強アップ
	public const int CATEGORY_45	= 45;					// 風属性強アップ
	public const int CATEGORY_46	= 46;					// 地属性強アップ

	public const int RANGE_SELF			= 0;				// 自分
	public const int RANGE_FRIEND		= 1;				// 味方全体
	public const int RANGE_FRIEND_ALL	= 2;				// 味方
	public const int RANGE_ENEMY		= 3;				// 敵全体
	public const int RANGE_ENEMIES		= 4;				// 敵1人
	public const int RANGE_ENEMY_ALL	= 5;				// 複数対象
	public const int RANGE_CHARACTER_ALL	= 6;			// 誰でも

	public const int BOSS_EFFECT_ID_1 = 1;					// ブレイク、ガードダウン(攻撃力・防御力ダウン)、ガードブレイク(ガードした時攻撃力・防御力ダウン)
	public const int BOSS_EFFECT_ID_2 = 2;					// 移動速度低下
	public const int BOSS_EFFECT_ID_3 = 3;					// 全体ダメージ
	public const int BOSS_EFFECT_ID_4 = 4;					// 攻撃速度上昇
	public const int BOSS_EFFECT_ID_5 = 5;					// ブレイク、ガード（防御力上昇）
	public const int BOSS_EFFECT_ID_6 = 6;					// 攻撃速度低下
	public const int BOSS_EFFECT_ID_7 = 7;					// 召喚
	public const int BOSS_EFFECT_ID_8 = 8;					// ステータス千日手防止
	public const int BOSS_EFFECT_ID_9 = 9;					// スタミナ消費
	
	public const int HIT_AREA_NOTHING	= 0;				// 当たり判定なし
	public const int HIT_AREA_SMALL		= 1;				// 単体（小）
	public const int HIT_AREA_LARGE		= 2;				// 単体（大）
	public const int HIT_AREA_FRONT		= 3;				// 当たり判定は前側固定	
	
	/// <summary>
	/// デバッグ用のスキルデータを作成する
	/// </summary>
	public static int DebugAppend(string skill_name,
								  string skill_effect,
								  int skill_element,
								  float skill_value,
								  int skill_parameter,
								  int skill_timer,
								  int skill_timing,
								  int skill_use_num,
								  int skill_use_type,
								  int skill_type,
								  int skill_category,
								  int skill_range,
								  string skill_detail,
								  int skill_pause)
	{
		// The ID column is the row index itself, so IDs stay equal to positions. After Initialize
		// loaded 10 rows, an append writes row 10 and returns 10.
		SkillData[SkillDataLastIndex, 0] = "" + SkillDataLastIndex;
		SkillData[SkillDataLastIndex, 1] = skill_name;
		SkillData[SkillDataLastIndex, 2] = skill_effect;
		SkillData[SkillDataLastIndex, 3] = "" + skill_element;
		// Invariant culture keeps the dot separator, so GetValue, which parses with invariant
		// culture, reads the same number back; 1.5f is stored as "1.5".
		SkillData[SkillDataLastIndex, 4] = skill_value.ToString(CultureInfo.InvariantCulture);
		SkillData[SkillDataLastIndex, 5] = "" + skill_parameter;
		SkillData[SkillDataLastIndex, 6] = "" + skill_timer;
		SkillData[SkillDataLastIndex, 7] = "" + skill_timing;
		SkillData[SkillDataLastIndex, 8] = "" + skill_use_num;
		SkillData[SkillDataLastIndex, 9] = "" + skill_use_type;
		SkillData[SkillDataLastIndex, 10] = "" + skill_type;
		SkillData[SkillDataLastIndex, 11] = "" + skill_category;
		SkillData[SkillDataLastIndex, 12] = "" + skill_range;
		SkillData[SkillDataLastIndex, 13] = skill_detail;
		SkillData[SkillDataLastIndex, 14] = "" + skill_pause;
		// The row limit is 1024, so an append when the index has reached 1024 throws an
		// IndexOutOfRangeException.
		SkillDataLastIndex += 1;
		
		// Returns the ID of the row just written, which getLastSkillID now also reports.
		return SkillDataLastIndex - 1;
	}
	
	/// <summary>
	/// csvの文字列からスキルのデータを初期化する
	/// </summary>
	public static void Initialize(string csv_str)
	{
		int i;
		int x, y;
		string[] line_str;
		string[] split_str;
		
		// csvロード
		line_str = csv_str.Split("\n"[0]);
		y = line_str.Length;
		
		// 末尾に\nが存在したら、yを一つ減らす
		if(line_str[line_str.Length - 1].Trim() == string.Empty)
		{
			y -= 1;
		}
		
		// 列数（1行の長さ）を取得
		split_str = line_str[0].Split(","[0]);
		x = split_str.Length;
		// 先頭行が,で終わってるファイルなら、(,で分割) - 1を列数とする
		if(split_str[split_str.Length - 1].Trim() == string.Empty)
		{
			x -= 1;
		}
		
		// スキルデータの初期化
		for(i = 0; i < y; ++i)
		{
			// Copies the first SKILL_STATUS_NUM fields as raw strings; each getter does its own
			// parsing later.
			split_str = line_str[i].Split(","[0]);
			for(int n = 0; n < SkillMaster.SKILL_STATUS_NUM; ++n)
			{
				SkillData[i, n] = split_str[n];
			}
		}
		// Rows past y are not cleared, so data from an earlier, longer load or from DebugAppend
		// stays in the array. getLastSkillID and later appends still start from y.
		SkillDataLastIndex = y;
	}
	
	/// <summary>
	/// 最後のスキルID
	/// </summary>
	public static int getLastSkillID()
	{
		// The last filled row, loaded or appended, is one before the next free row.
		return SkillDataLastIndex - 1;
	}
	
	/// <summary>
	/// スキル名を取得する
	/// </summary>
	public static string GetName(int skill_id)
	{
		// A negative ID is the no-skill case for every getter here; each returns its own sentinel
		// instead of indexing the table.
		if(skill_id < 0)
		{
			return string.Empty;
		}
		return SkillData[skill_id, SkillMaster.SKILL_STATUS_NAME];
	}

	/// <summary>
	/// スキルのエフェクト番号を取得する
	/// </summary>
	public static int[] GetEffect(int skill_id)
	{
		if(skill_id < 0)
		{
			return new int[]{-1};
		}
		
		var list = new List<int>();
		
		// The effect column is either one integer or a dash-separated list that contains an "E"
		// token.
		var src = SkillData[skill_id, SkillMaster.SKILL_STATUS_EFFECT];
		// The test IndexOf("E") > 0 needs the E past the first character. "3-E-5" has it at index
		// 2, splits to {"3","E","5"} and returns {3, 5}. A value starting with E, such as "E-3",
		// skips this branch, fails int.Parse below and gives {-1}.
		if(src.IndexOf("E") > 0)
		{
			var tmp_lst = src.Split("-"[0]);
			for(var i = 0; i < tmp_lst.Length; ++i)
			{
				if(tmp_lst[i] != "E")
				{
					// This parse sits outside any try, so a token that is neither "E" nor an
					// integer throws to the caller.
					list.Add(int.Parse(tmp_lst[i]));
				}
			}
			
			return list.ToArray();
		}
		
		try
		{
			// Any text that is not a single integer, including an empty or null field, comes back
			// as {-1}.
			return new int[]{int.Parse(src)};
		}
		catch
		{
			return new int[]{-1};
		}
	}
	
	/// <summary>
	/// スキルの属性を取得する
	/// </summary>
	public static int GetElement(int skill_id)
	{
		if(skill_id < 0)
		{
			// Unlike the other getters, a negative ID yields SKILL_ELEMENT_FIRE (1), not -1 or 0.
			return SkillMaster.SKILL_ELEMENT_FIRE;
		}
		return int.Parse(SkillData[skill_id, SkillMaster.SKILL_STATUS_ELEMENT]);
	}
	
	/// <summary>
	/// スキルの持続時間を取得する
	/// </summary>
	public static int GetTimer(int skill_id)
	{
		if(skill_id < 0)
		{
			return 0;
		}
		// Like the other numeric getters, this throws when the cell holds non-numeric text or is
		// null because the row was never filled.
		return int.Parse(SkillData[skill_id, SkillMaster.SKILL_STATUS_TIMER]);
	}
	
	/// <summary>
	/// スキルの使用タイミングを取得する
	/// </summary>
	public static int GetTiming(int skill_id)
	{
		if(skill_id < 0)
		{
			return -1;
		}
		return int.Parse(SkillData[skill_id, SkillMaster.SKILL_STATUS_TIMING]);
	}

	/// <summary>
	/// スキルの使用回数を取得する
	/// </summary>
	public static int GetUseNum(int skill_id)
	{
		if(skill_id < 0)
		{
			return -1;
		}
		return int.Parse(SkillData[skill_id, SkillMaster.SKILL_STATUS_USE_NUM]);
	}
	
	/// <summary>
	/// スキルの使用条件を取得する
	/// </summary>
	public static int GetUseType(int skill_id)
	{
		if(skill_id < 0)
		{
			return -1;
		}
		return int.Parse(SkillData[skill_id, SkillMaster.SKILL_STATUS_USE_TYPE]);
	}

	/// <summary>
	/// スキルの種類を取得する
	/// </summary>
	public static int GetSkillType(int skill_id)
	{
		if(skill_id < 0)
		{
			return -1;
		}
		return int.Parse(SkillData[skill_id, SkillMaster.SKILL_STATUS_SKILL_TYPE]);
	}
	
	/// <summary>
	/// スキルのカテゴリを取得する
	/// </summary>
	public static int GetCategory(int skill_id)
	{
		if(skill_id < 0)
		{
			return -1;
		}
		return int.Parse(SkillData[skill_id, SkillMaster.SKILL_STATUS_CATEGORY]);
	}

	/// <summary>
	/// スキルのパラメータ変更値を取得する
	/// </summary>
	public static int GetParameter(int skill_id)
	{
		if(skill_id < 0)
		{
			return -1;
		}
		return int.Parse(SkillData[skill_id, SkillMaster.SKILL_STATUS_PARAMETER]);
	}

	/// <summary>
	/// スキルのパラメータ変更値を取得する
	/// </summary>
	public static float GetValue(int skill_id)
	{
		if(skill_id < 0)
		{
			return 0;
		}
		
		var tmp_cost = 0f;
		var tmp_value = SkillData[skill_id, SkillMaster.SKILL_STATUS_VALUE];
		// The same E marker as in the effect column applies here. "1.5-E-2" keeps only the part
		// before the first dash, "1.5", giving 1.5f. An E at index 0 is not treated as a marker.
		if(tmp_value.IndexOf("E") > 0)
		{
			var tmp_lst = tmp_value.Split("-"[0]);
			tmp_value = tmp_lst[0];
		}
		try
		{
			// The CSV always uses a dot as the decimal separator, whatever the current culture.
			tmp_cost = float.Parse(tmp_value, CultureInfo.InvariantCulture);	// cost取得
		}
		catch
		{
			// Fallback for text the float parse rejects. If it fails too, the result is 0, the
			// same as for a negative ID.
			try
			{
				tmp_cost = int.Parse(tmp_value);
			}
			catch
			{
				return 0;
			}
		}

		return tmp_cost;
	}
	
	/// <summary>
	/// スキルの効果範囲を取得する
	/// </summary>
	public static int GetRange(int skill_id)
	{
		if(skill_id < 0)
		{
			return -1;
		}
		return int.Parse(SkillData[skill_id, SkillMaster.SKILL_STATUS_RANGE]);
	}

	/// <summary>
	/// スキルの詳細内容を返す
	/// </summary>
	public static string GetDetail(int skill_id)
	{
		if(skill_id < 0)
		{
			return string.Empty;
		}
		return SkillData[skill_id, SkillMaster.SKILL_STATUS_DETAIL];
	}

	/// <summary>
	/// スキルの停止時間を取得する
	/// </summary>
	public static int GetPauseTime(int skill_id)
	{
		if(skill_id < 0)
		{
			return 0;
		}
		return int.Parse(SkillData[skill_id, SkillMaster.SKILL_STATUS_PAUSE]);
	}
	
	 /// <summary>
	/// 属性攻撃の種類を取得する
	/// </summary>
	public static int GetDamageEffect(int type, int level, float critical)
	{
		var effect = 0;
		var grade = GetWeaponGrade(level);	// 属性攻撃の範囲（小中大）
		
		// The base effect is chosen per element by whether critical exceeds 1, then offset by a
		// grade of 0 to 2. Fire at level 45 with critical 1.5 gets grade 1, so 37 + 1 = 38. A
		// critical of exactly 1 counts as normal, giving 4 + 1 = 5.
		switch(type)
		{
		// SKILL_ELEMENT_NO shares the fire numbers.
		case SkillMaster.SKILL_ELEMENT_NO:
		case SkillMaster.SKILL_ELEMENT_FIRE:
			effect = critical > 1 ? 37 : 4;
			effect += grade;
			break;
		case SkillMaster.SKILL_ELEMENT_WATER:
			effect = critical > 1 ? 43 : 7;
			effect += grade;
			break;
		// Wind and every later element code get no effect and yield -1.
		default:
			effect = -1;
			break;
		}
		return effect;
	}

	/// <summary>
	/// 属性攻撃の効果範囲
	/// </summary>
	public static float GetTraceSize(int range)
	{
		// Ranges 1 to 7 map to growing sizes. Zero, negative values and values above 7 keep the
		// default 1f, the same size as 7.
		var tmp_size = 1f;
		switch(range)
		{
			case 1:		tmp_size = 0.22f;	break;
			case 2:		tmp_size = 0.35f;	break;
			case 3:		tmp_size = 0.48f;	break;
			case 4:		tmp_size = 0.61f;	break;
			case 5:		tmp_size = 0.72f;	break;
			case 6:		tmp_size = 0.85f;	break;
			case 7:		tmp_size = 1f;		break;
		}
		return tmp_size;
	}
	
	/// <summary>
	/// 武器の属性攻撃の範囲を返す
	/// 0:大	1:中	2:小
	/// </summary>
	public static int GetWeaponGrade(int level)
	{
		// Level 30 and below gives 0, levels 31 to 60 give 1, and anything above 60 gives 2.
		// GetDamageEffect adds this to its base effect.
		if(level <= 30)
		{
			return 0;
		}
		// PARAMETER_60 serves here only as the number 60.
		if(level <= PARAMETER_60)
		{
			return 1;
		}
		return 2;
	}
}
