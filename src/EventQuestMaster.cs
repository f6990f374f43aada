/*
 * Loads event-quest master data from three CSV texts and answers queries about the current event's
 * booths: rewards, floors, enemies, positions and weighted random picks. SetCsv stores the texts
 * under a Type key, and ChangeData parses one set into three static dictionaries holding event
 * fields, booth fields and mode weight lists. SetEventId then picks the event that booth queries
 * read, so the calls go in that order. Lookups use composite string keys built from ids and enum
 * names, and a missing value reads as null, 0 or -1 depending on the getter. Some methods also
 * fill BattleData arrays from EventQuestEnemyMaster and Quest data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;



public class EventQuestMaster {

  /// <summary>
  /// Column order of the first CSV, which has one row per booth; each name's position is its column
  /// index.
  /// </summary>
  private enum Csv1Enum {
    EVENT_ID, WEEKDAY, LEVEL,
    FLOOR_NO, BOOTH_NO, BOOTH_NAME,
    AP, STONE,
    MODE, ACHIEVE,
    GOLD, EXP, 
    CARD1, CARD1_PROB,
    CARD2, CARD2_PROB, 
    CARD3, CARD3_PROB, 
    CARD4, CARD4_PROB, 
    CARD5, CARD5_PROB, 
    CLEAR_MAX, BONUS, BONUS_NUM,
    ENEMY, BOSS, 
    NEXT_ID1, NEXT_ID2,
    POS_X, POS_Y,
  }

  /// <summary>
  /// Column order of the third CSV, which has one row per event.
  /// </summary>
  private enum Csv3Enum {
    EVENT_ID,
    MAP_ASSET_PATH,
    BACK_ASSET_PATH,
    FRONT_ASSET_PATH,
    ICON_ASSET_PATH,
    POINT_CALC_BASE_ADDITION,
    POINT_CALC_ADJUST_A,
    POINT_CALC_ADJUST_B,
  }

  /// <summary>
  /// Used only as key suffixes in sEventData; their numeric values are never used as column
  /// indexes.
  /// </summary>
  private enum EventEnum {
    WEEKDAY, LEVEL, MAP_ASSET_PATH,
    BACK_ASSET_PATH, FRONT_ASSET_PATH, 
    ICON_ASSET_PATH, BOOTH_COUNT, POINT_CALC_BASE_ADDITION,
    POINT_CALC_ADJUST_A, POINT_CALC_ADJUST_B,
  }

  /// <summary>
  /// sEventData keys look like "7-LEVEL" and sBoothData keys like "7-3-EXP" (event id, booth
  /// number, column name). sModeData maps a line position in the second CSV to that line's weight
  /// strings.
  /// </summary>
  static Dictionary<string, string> sEventData, sBoothData;
  static Dictionary<int, List<string>> sModeData;

  static int sEventId;


  /// <summary>
  /// Each Type keeps one set of three texts; calling SetCsv again with the same Type replaces the
  /// set.
  /// </summary>
  static Dictionary<System.Type, string[]> sCsvPool = new Dictionary<System.Type, string[]>();
  public static void SetCsv(System.Type tp, string csv1, string csv2, string csv3) {
    var str_arr = new string[] { csv1, csv2, csv3 };
    sCsvPool[tp] = str_arr;
  }

  /// <summary>
  /// Rebuilds all three dictionaries from scratch, so data from a previous call is dropped. Throws
  /// KeyNotFoundException if SetCsv was never called for tp.
  /// </summary>
  public static void ChangeData(System.Type tp) {
    var str_arr = sCsvPool[tp];
    var seq = 0;
    var seq3 = 0;
    
    var row = str_arr[0].Split('\n');
    var mode_row = str_arr[1].Split('\n');
    var row3 = str_arr[2].Split('\n');
    
    sEventData = new Dictionary<string, string>();
    sBoothData = new Dictionary<string, string>();
    sModeData = new Dictionary<int, List<string>>();
    
    Dictionary<string, int> booth_count = new Dictionary<string, int>();
    
    for(var i = 0; i < row.Length; i++) {
      if(row[i].Trim().Length <= 0) {continue;}
      var clm = row[i].Split(',');
      var eid = clm[(int)Csv1Enum.EVENT_ID].Trim();
      var booth_no = clm[(int)Csv1Enum.BOOTH_NO].Trim();
      
      // 各イベント情報の複数勘定分を総計してしまうので...
      try {
        // Indexing a missing key throws KeyNotFoundException, so the first row of an event starts
        // its count at 1. The result is the number of rows per event, which later serves as the
        // booth count.
        booth_count[eid]++;
      } catch {
        booth_count[eid] = 1;
      }
      
      // WEEKDAY and LEVEL are rewritten by every row of the event, so the values from the event's
      // last row remain.
      sEventData[eid+"-"+EventEnum.WEEKDAY] = clm[(int)Csv1Enum.WEEKDAY].Trim();
      sEventData[eid+"-"+EventEnum.LEVEL] = clm[(int)Csv1Enum.LEVEL].Trim();
      // Every column of the row is stored, including EVENT_ID and BOOTH_NO themselves.
      foreach(Csv1Enum enm in System.Enum.GetValues(typeof(Csv1Enum))) {
        string id = eid+"-"+booth_no+"-"+enm;
        sBoothData[id] = clm[(int)enm].Trim();
      }
    }
    for(var i = 0; i < mode_row.Length; i++) {
      if(mode_row[i].Trim().Length <= 0) {continue;}
      var clm = mode_row[i].Split(',');
      // Keyed by line position in the text, not by the value in column 0. Blank lines still
      // advance the key, so the mode passed to GetQuestMode must equal that position.
      sModeData[i] = new List<string>();
      for(int j = 1; j < clm.Length; j++) { // mode_id に入ってる [0] 番目の項目は無視
        sModeData[i].Add(clm[j].Trim());
      }
    }
    for(var i = 0; i < row3.Length; i++) {      
      if(row3[i].Trim().Length <= 0) {continue;}
      var clm = row3[i].Split(',');
      var eid = clm[(int)Csv3Enum.EVENT_ID].Trim();
      
      string id;
      id = eid+"-"+EventEnum.MAP_ASSET_PATH;
      sEventData[id] = clm[(int)Csv3Enum.MAP_ASSET_PATH].Trim();
      id = eid+"-"+EventEnum.BACK_ASSET_PATH;
      sEventData[id] = clm[(int)Csv3Enum.BACK_ASSET_PATH].Trim();
      id = eid+"-"+EventEnum.FRONT_ASSET_PATH;
      sEventData[id] = clm[(int)Csv3Enum.FRONT_ASSET_PATH].Trim();
      id = eid+"-"+EventEnum.ICON_ASSET_PATH;
      sEventData[id] = clm[(int)Csv3Enum.ICON_ASSET_PATH].Trim();
      id = eid+"-"+EventEnum.POINT_CALC_BASE_ADDITION;
      sEventData[id] = clm[(int)Csv3Enum.POINT_CALC_BASE_ADDITION].Trim();
      id = eid+"-"+EventEnum.POINT_CALC_ADJUST_A;
      sEventData[id] = clm[(int)Csv3Enum.POINT_CALC_ADJUST_A].Trim();
      id = eid+"-"+EventEnum.POINT_CALC_ADJUST_B;
      sEventData[id] = clm[(int)Csv3Enum.POINT_CALC_ADJUST_B].Trim();
    }
    // "クエストの数"もイベントごとにセットする
    foreach(string id in booth_count.Keys) {
      string id2 = id+"-"+EventEnum.BOOTH_COUNT;
      // Stored as a string so that it reads back through GetEventDataInt like the CSV fields do.
      sEventData[id2] = ""+booth_count[id];
    }
  }
  
  public static void SetEventId(int event_id) {
    sEventId = event_id;
  }
  /// <summary>
  /// Returns null when the key is absent, such as for an event id with no rows, or for a third-CSV
  /// field of an event that has no row there.
  /// </summary>
  static string GetEventData(int event_id, EventEnum enm) {
    string id = ""+event_id+"-"+enm;
    string value;
    var b = sEventData.TryGetValue(id, out value);
    if(b == false) {
      return null;
    }
    return value;
  }
  /// <summary>
  /// Absent values read as 0; a present value that is not numeric makes int.Parse throw
  /// FormatException.
  /// </summary>
  static int GetEventDataInt(int event_id, EventEnum enm) {
    string value = GetEventData(event_id, enm);
    if(value == null) {
      return 0;
    }
    return int.Parse(value);
  }
  static string GetBoothData(int booth_no, Csv1Enum enm) {
    // ブースの数で割った余りがブース番号になる
    int booth_count = GetEventDataInt(sEventId, EventEnum.BOOTH_COUNT);
    // Example: with 20 booths, booth_no 23 gives 3. If sEventId has no rows, the count is 0 and %
    // throws DivideByZeroException.
    booth_no = booth_no % booth_count;
    
    string id = ""+sEventId+"-"+booth_no+"-"+enm;
    string value;
    var b = sBoothData.TryGetValue(id, out value);
    if(b == false) {
      return null;
    }
    return value;
  }
  public static int GetBoothCount() {
    int booth_count = GetEventDataInt(sEventId, EventEnum.BOOTH_COUNT);
    return booth_count;
  }
  /// <summary>
  /// Missing values read as -1 here, unlike the 0 returned by GetEventDataInt.
  /// </summary>
  static int GetBoothDataInt(int booth_no, Csv1Enum enm) {
    string value = GetBoothData(booth_no, enm);
    if(value == null) {
      return -1;
    }
    return int.Parse(value);
  }

  public static int GetLevel(int event_id) {
    return GetEventDataInt(event_id, EventEnum.LEVEL);
  }
  public static string GetMapAssetPath() {
    return GetEventData(sEventId, EventEnum.MAP_ASSET_PATH);
  }
  public static string[] GetBgAssetPathes() {
    string[] pathes = new string[2];
    pathes[0] = GetEventData(sEventId, EventEnum.FRONT_ASSET_PATH);
    pathes[1] = GetEventData(sEventId, EventEnum.BACK_ASSET_PATH);
    return pathes;
  }
  public static string GetIconAssetPath() {
    return GetEventData(sEventId, EventEnum.ICON_ASSET_PATH);
  }
  /// <summary>
  /// Computes pdd + p / (b + p / (a + p / a)) in float, with the three parameters stored as ints in
  /// the third CSV. Example: a 10, b 1, pdd 0, point 100 gives 100/10 = 10, 10 + 10 = 20, 100/20 =
  /// 5, 1 + 5 = 6, and a result of 100/6 ≈ 16.67.
  /// </summary>
  public static float CalcEventPoint(float point) {
    float pdd = GetEventDataInt(sEventId, EventEnum.POINT_CALC_BASE_ADDITION);
    float adjust_a = GetEventDataInt(sEventId, EventEnum.POINT_CALC_ADJUST_A);
    float adjust_b = GetEventDataInt(sEventId, EventEnum.POINT_CALC_ADJUST_B);
    return pdd + point / (adjust_b + point / (adjust_a + (point / adjust_a)));
  }
  
  /*
   * booth_no → floor_no
   */
  public static int GetFloorNo(int booth_no) {
    var booth_count = GetEventDataInt(sEventId, EventEnum.BOOTH_COUNT);
    // Booth numbers at or past the booth count continue into repeated loops over the same floors.
    var next_loop = booth_no / booth_count;
    
    // The floor after the last booth's floor is the offset added per loop. Example: with 20 booths
    // and booth 19 on floor 4, last_floor is 5. Booth 23 is in loop 1 and reads booth 3; if that
    // is floor 0, the result is 0 + 5 * 1 = 5.
    var prev_last_floor = GetBoothDataInt(booth_count-1, Csv1Enum.FLOOR_NO);
    var last_floor = prev_last_floor + 1;
    
    // last_floor をそのブースに応じて足せば、何ループ目のフロアかわかる
    return GetBoothDataInt(booth_no, Csv1Enum.FLOOR_NO)+(last_floor*next_loop);
  }  
  public static string GetName(int booth_no) {
    return GetBoothData(booth_no, Csv1Enum.BOOTH_NAME);
  }
  public static int GetExpResult(int booth_no) {
    return GetBoothDataInt(booth_no, Csv1Enum.EXP);
  }
  public static int GetApResult(int booth_no) {
    return GetBoothDataInt(booth_no, Csv1Enum.AP);
  }
  public static int GetAchieveResult(int booth_no) {
    return GetBoothDataInt(booth_no, Csv1Enum.ACHIEVE);
  }
  public static int GetGoldResult(int booth_no) {
    return GetBoothDataInt(booth_no, Csv1Enum.GOLD);
  }
  public static int GetHolyStone(int booth_no) {
    return GetBoothDataInt(booth_no, Csv1Enum.STONE);
  }
  /// <summary>
  /// Draws 0 to 99 and walks the cumulative weights of the first four cards; card5 takes whatever
  /// is left, regardless of its own weight. Example: with weights 50, 30, 10, 5 and rnd 85, 85 ≥
  /// 50, then 35 ≥ 30, then 5 &lt; 10, so card3 is chosen.
  /// </summary>
  public static int GetCardResult(int booth_no) {
    int card1 = GetBoothDataInt(booth_no, Csv1Enum.CARD1);
    int card_prob1 = GetBoothDataInt(booth_no, Csv1Enum.CARD1_PROB);
    int card2 = GetBoothDataInt(booth_no, Csv1Enum.CARD2);
    int card_prob2 = GetBoothDataInt(booth_no, Csv1Enum.CARD2_PROB);
    int card3 = GetBoothDataInt(booth_no, Csv1Enum.CARD3);
    int card_prob3 = GetBoothDataInt(booth_no, Csv1Enum.CARD3_PROB);
    int card4 = GetBoothDataInt(booth_no, Csv1Enum.CARD4);
    int card_prob4 = GetBoothDataInt(booth_no, Csv1Enum.CARD4_PROB);
    int card5 = GetBoothDataInt(booth_no, Csv1Enum.CARD5);
    int card_prob5 = GetBoothDataInt(booth_no, Csv1Enum.CARD5_PROB);
    
    int rnd = Random.Range(0, 100);
    if(rnd < card_prob1) {
      return card1;
    }
    rnd -= card_prob1;
    if(rnd < card_prob2) {
      return card2;
    }
    rnd -= card_prob2;
    if(rnd < card_prob3) {
      return card3;
    }
    rnd -= card_prob3;
    if(rnd < card_prob4) {
      return card4;
    }
    return card5;
  }
  public static int GetMode(int booth_no) {
    return GetBoothDataInt(booth_no, Csv1Enum.MODE);
  }
  /*
   * モードに応じて、クエストイベントをルーレット的に選出する
   */
  public static EventQuestEvent GetQuestMode(int mode) {
    int ret = 0;
    // Uses <=, so each weight covers one more value than its size. With weights 30 and 70, rid 30
    // picks index 0, while rid 31 becomes 1 after the subtraction and picks index 1. If no weight
    // is reached, the result stays 0.
    int rid = Random.Range(0, 100);
    // Throws KeyNotFoundException if mode is not a stored line position.
    List<string> mobs = sModeData[mode];
    for(int i = 0, ln = mobs.Count; i < ln; i++) {
      int ofs = int.Parse(mobs[i]);
      if(rid <= ofs) {
        ret = i;
        break;
      }
      rid -= ofs;
    }
    // The list position is cast directly to EventQuestEvent.
    return (EventQuestEvent)ret;
  }
  public static int GetNextId1(int booth_no) {
    return GetBoothDataInt(booth_no, Csv1Enum.NEXT_ID1);
  }
  public static int GetNextId2(int booth_no) {
    return GetBoothDataInt(booth_no, Csv1Enum.NEXT_ID2);
  }
  public static int GetBossId(int booth_no) {
    return GetBoothDataInt(booth_no, Csv1Enum.BOSS);
  }
  public static int GetNum(int floor_no) {
    string floor_str = ""+floor_no;
    string value = null;
    int booth_no = 0;
    int num = 0;
    // Scans booth numbers in order, capped at 300 and at the event's booth count, so each booth is
    // seen once. The scan ends early if a row is missing.
    int booth_count = GetBoothCount();
    for(int i = 0; i < 300 && i < booth_count; i++) {
      value = GetBoothData(booth_no, Csv1Enum.FLOOR_NO);
      if(value == null) {
        break;
      }
      // Compares against the trimmed CSV text as a string, so "05" does not match floor 5.
      if(value == floor_str) {
        num++;
      }
      booth_no++;
    }
    return num;
  }
  static int GetEnemyPack(int booth_no) {
    return GetBoothDataInt(booth_no,Csv1Enum.ENEMY);
  }
  /*
   * 端からエネミーが埋まった配列を返す
   */
  public static int[] GetEnemyId(int booth_no, int boss_flag) {
    // Three slots, where -1 means empty; drawn enemies fill the slots from 0 upward.
    int[] enemy_data = new int[3];
    for(var i = 0; i < 3; i++) {
      enemy_data[i] = -1;
    }
    int enemy_pack = GetEnemyPack(booth_no);

    // A boss booth yields only its boss, in slot 0, and skips the pack draw.
    if(boss_flag == 1) {
      int boss_id = GetBoothDataInt(booth_no, Csv1Enum.BOSS);
      enemy_data[0] = boss_id;    
      return enemy_data;
    }
    
    Hashtable pack_hash = EventQuestEnemyMaster.GetEnemyPackData(enemy_pack);
    int[] enemy = new int[5];
    int[] enemy_prob = new int[5];
    
    // Weights start from a total of 100. A candidate with a negative id has its weight removed
    // from the total and set to zero, so draws fall only on real enemies. Example: weights 40, 30,
    // 30 with enemy3 at -1 give a total of 70.
    int enemy_total = 100;
    enemy[0] = int.Parse(""+pack_hash["enemy1"]);
    enemy_prob[0] = int.Parse(""+pack_hash["enemy1_prob"]);
    if(enemy[0] < 0) {
        enemy_total -= enemy_prob[0];
        enemy_prob[0] = 0;
    }
    enemy[1] = int.Parse(""+pack_hash["enemy2"]);
    enemy_prob[1] = int.Parse(""+pack_hash["enemy2_prob"]);
    if(enemy[1] < 0) {
        enemy_total -= enemy_prob[1];
        enemy_prob[1] = 0;
    }
    enemy[2] = int.Parse(""+pack_hash["enemy3"]);
    enemy_prob[2] = int.Parse(""+pack_hash["enemy3_prob"]);
    if(enemy[2] < 0) {
        enemy_total -= enemy_prob[2];
        enemy_prob[2] = 0;
    }
    enemy[3] = int.Parse(""+pack_hash["enemy4"]);
    enemy_prob[3] = int.Parse(""+pack_hash["enemy4_prob"]);
    if(enemy[3] < 0) {
        enemy_total -= enemy_prob[3];
        enemy_prob[3] = 0;
    }
    enemy[4] = int.Parse(""+pack_hash["enemy5"]);
    enemy_prob[4] = int.Parse(""+pack_hash["enemy5_prob"]);
    if(enemy[4] < 0) {
        enemy_total -= enemy_prob[4];
        enemy_prob[4] = 0;
    }
    //エンカウントパック×ロット数分生成
    int lot = int.Parse(""+pack_hash["lot"]);
    // lot must not exceed 3, the length of enemy_data. Each draw is in [0, enemy_total) and walks
    // the weights: with weights 40, 30, 0 and draw 55, 55 - 40 = 15 < 30, so enemy2 is picked.
    for(int j=0; j<lot; j++){
      int judge_num = Random.Range(0, enemy_total);
      for(int i=0; i<5; i++) {
        if(enemy_prob[i] > judge_num) {
          enemy_data[j] = enemy[i];
          break;
        }else {
          judge_num -= enemy_prob[i];
        }
      }
    }
    return enemy_data;
  }
  /// <summary>
  /// Missing coordinates read as -1, and z is fixed at -99.2.
  /// </summary>
  public static Vector3 GetPos(int booth_no) {
    Vector3 pos;
    pos.x = GetBoothDataInt(booth_no, Csv1Enum.POS_X);
    pos.y = GetBoothDataInt(booth_no, Csv1Enum.POS_Y);
    pos.z = -99.2f;
    return pos;
  }
  
  /// <summary>
  /// Returns 1 when the booth's floor, loops included, equals floor_no, and 0 otherwise.
  /// </summary>
  public static int IsEffectiveBooth(int booth_no, int floor_no) {
    int fn = GetFloorNo(booth_no);
    if(fn == floor_no) {
      return 1;
    } else {
      return 0;
    }
  }
  /*
   * 有効範囲だから最小と最大"ブースNO"の配列を返す
   */
  public static int[] IsEffectiveBoothRange(int booth_no) {
    // Walks down toward 0 and up toward Player.QUEST_MAX (exclusive) while the floor stays the
    // same. Returns the first and last booth numbers of that run, both inclusive.
    int floor_no = GetFloorNo(booth_no);
    int prev_booth = booth_no;
    int next_booth = booth_no;
    for(int i = booth_no; i >= 0; i--) {
      if(GetFloorNo(i) != floor_no) {
        break;
      }
      prev_booth = i;
    }
    for(int i = booth_no; i < Player.QUEST_MAX; i++) {
      if(GetFloorNo(i) != floor_no) {
        break;
      }
      next_booth = i;
    }
    return new int[]{prev_booth, next_booth};
  }
  public static int GetClearMax(int booth_no) {
    return GetBoothDataInt(booth_no, Csv1Enum.CLEAR_MAX);
  }
  public static int GetClearBonus(int booth_no, int achieve_num) {
    return GetBoothDataInt(booth_no, Csv1Enum.BONUS);
  }
  public static int GetClearBonusNum(int booth_no, int achieve_num) {
    return GetBoothDataInt(booth_no, Csv1Enum.BONUS_NUM);
  }
  public static int GetEnemyVariety(int booth_no) {
    // Returns the boss's gender field, read from EventQuestEnemyMaster, as the variety.
    int boss_id = GetBoothDataInt(booth_no, Csv1Enum.BOSS);
    Dictionary<string, string> enemy_data = EventQuestEnemyMaster.GetEnemyData(boss_id);

    int enemy_type = int.Parse(""+enemy_data["gender"]);
    return enemy_type;
  }
  
  /*
   * エネミーのデータを引いて bridge にセットする
   */
  public static void SetEnemyEquipBridge(int enemy_id, int index, int rnd) {
    Dictionary<string, string> enemy_data = EventQuestEnemyMaster.GetEnemyData(enemy_id);

    // The variable type holds the enemy's level field, which later becomes the level of every
    // equip slot.
    var type      = enemy_data["level"];
    var char_type = enemy_data["type"];
    var weapon    = enemy_data["weapon1"];
    var helmet    = enemy_data["helmet1"];
    var mask      = enemy_data["mask1"];
    var sheild    = enemy_data["shield1"];
    var armor     = enemy_data["armor1"];
    var acce      = enemy_data["acce1"];
    
    BattleData.GenderTypeBridge[index] = int.Parse(""+enemy_data["gender"]);
    BattleData.HairTypeBridge[index] = int.Parse(""+enemy_data["hair_type"]);
    BattleData.HairColorBridge[index] = int.Parse(""+enemy_data["hair_color"]);
    // Scale defaults to 1 and is replaced only when the record has a scale key. Invariant culture
    // means a dot is the decimal separator, as in "1.5".
    BattleData.CharaScaleBridge[index] = 1f;
    string scale = null;
    if (enemy_data.TryGetValue("scale", out scale)) {
      BattleData.CharaScaleBridge[index] = float.Parse(scale, CultureInfo.InvariantCulture);
    }
    // Equip slots: 0 weapon, 1 helmet, 2 mask, 3 armor, 4 shield, 5 accessory.
    BattleData.EquipIdBridge[index, 0] = int.Parse(weapon);
    BattleData.EquipIdBridge[index, 1] = int.Parse(helmet);
    BattleData.EquipIdBridge[index, 2] = int.Parse(mask);
    BattleData.EquipIdBridge[index, 4] = int.Parse(sheild);
    BattleData.EquipIdBridge[index, 3] = int.Parse(armor);
    BattleData.EquipIdBridge[index, 5] = int.Parse(acce);
    
    
    // Each Quest.D_enemyEquip_* array may override one slot, indexed by index -
    // Player.CharacterNum. Any exception (index out of range, null, non-numeric) turns into -1,
    // which keeps the master value. The arrays map W to slot 0, S to 4, A to 3, H to 1, F to 2 and
    // AC to 5.
    int eq_id = -1;
    try {
      eq_id = int.Parse(Quest.D_enemyEquip_W[index-Player.CharacterNum]); // index は 4 以上でしか使わないはず...
    } catch {
      eq_id = -1;
    }
    if(eq_id != -1) {
      BattleData.EquipIdBridge[index, 0] = eq_id;
    }
    
    try {
      eq_id = int.Parse(Quest.D_enemyEquip_S[index-Player.CharacterNum]); // index は 4 以上でしか使わないはず...
    } catch {
      eq_id = -1;
    }
    if(eq_id != -1) {
      BattleData.EquipIdBridge[index, 4] = eq_id;
    }
    
    try {
      eq_id = int.Parse(Quest.D_enemyEquip_A[index-Player.CharacterNum]); // index は 4 以上でしか使わないはず...
    } catch {
      eq_id = -1;
    }
    if(eq_id != -1) {
      BattleData.EquipIdBridge[index, 3] = eq_id;
    }
    
    try {
      eq_id = int.Parse(Quest.D_enemyEquip_H[index-Player.CharacterNum]); // index は 4 以上でしか使わないはず...
    } catch {
      eq_id = -1;
    }
    if(eq_id != -1) {
      BattleData.EquipIdBridge[index, 1] = eq_id;
    }
    
    try {
      eq_id = int.Parse(Quest.D_enemyEquip_F[index-Player.CharacterNum]); // index は 4 以上でしか使わないはず...
    } catch {
      eq_id = -1;
    }
    if(eq_id != -1) {
      BattleData.EquipIdBridge[index, 2] = eq_id;
    }
    
    try {
      eq_id = int.Parse(Quest.D_enemyEquip_AC[index-Player.CharacterNum]); // index は 4 以上でしか使わないはず...
    } catch {
      eq_id = -1;
    }
    if(eq_id != -1) {
      BattleData.EquipIdBridge[index, 5] = eq_id;
    }
    
    
    BattleData.EquipLevelBridge[index, 0] = int.Parse(type);
    BattleData.EquipLevelBridge[index, 1] = int.Parse(type);
    BattleData.EquipLevelBridge[index, 2] = int.Parse(type);
    BattleData.EquipLevelBridge[index, 4] = int.Parse(type);
    BattleData.EquipLevelBridge[index, 3] = int.Parse(type);
    BattleData.EquipLevelBridge[index, 5] = int.Parse(type);
    
    // Runs after the overrides, so CardMaster receives the final id of each slot.
    CardMaster.BattleEquip(index, 0, BattleData.EquipIdBridge[index, 0]);
    CardMaster.BattleEquip(index, 1, BattleData.EquipIdBridge[index, 1]);
    CardMaster.BattleEquip(index, 2, BattleData.EquipIdBridge[index, 2]);
    CardMaster.BattleEquip(index, 4, BattleData.EquipIdBridge[index, 4]);
    CardMaster.BattleEquip(index, 3, BattleData.EquipIdBridge[index, 3]);
    CardMaster.BattleEquip(index, 5, BattleData.EquipIdBridge[index, 5]);
    
    BattleData.CharaTypeBridge[index] = int.Parse(char_type);
  }
  
}
