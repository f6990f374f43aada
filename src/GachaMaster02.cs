/*
 * Keeps gacha settings per grimoire id in static tables and draws card ids from weighted CSV
 * tables. Parse must run first: it builds a GachaData for each record, loads that grimoire's main,
 * extra and up to three bonus tables when a base path is given, and loads a shared table keyed by
 * rarity. It also fills the left and right display lists with entries that pass the quest and
 * level filters. LotteryItemId walks one table with a random number, and GetLotteryItemIdList
 * repeats it to build a full result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ガチャ情報構造体
/// </summary>
public class GachaData {
	public int				GrimoireId;			//対象グリモワ番号
	public int				ColorType;			//色タイプ
	public string			Name;				//表示名
	public string			Description;		//ガチャ説明
	public int				BookVol;			//本棚グリモア表示巻数
	public int				ColumnIdx;			//並び順インデックス
	public bool				IsColumnLeft;		//左列or右列
	public int				UpperLv;			//使用可能レベル上限
	public int				LowerLv;			//使用可能レベル下限
	public int				QuestRelease;		//クエスト解放
	public int				GachaCnt;			//ガチャ回数
	public int				GachaLastCnt;		//番外回数
	public string			GachaCsvPath;		//ガチャ種別ファイル
	public string			GachaLastCsvPath;	//番外ガチャ種別ファイル
	public string			OmakeCsvPath;		//おまけ種別ファイル
	public string			OmakeCsv2Path;		//おまけ種別ファイル２
	public string			OmakeCsv3Path;		//おまけ種別ファイル３
	public int				LimitCnt;			//制限回数
	public int				GemCost;			//単発実行時消費Gem
	public int				OrbCost;			//単発実行時消費Orb
	public bool				IsOverlap;			//抽選時に被り確率がOfにして抽選するフラグ
}

/// <summary>
/// ガチャ情報構造体2
/// </summary>
public class GachaMaster2
{
	/// <summary>
	/// Cap on attempts per phase in GetLotteryItemIdList: the counter rises on every draw, hit or
	/// repeat, and from 1000 on repeats are accepted.
	/// </summary>
	private const int		OVERLAP_LIMIT	= 1000;
	//各行のインデックス
	public const int		GACHA_DATA_MODE1= 0;
	public const int		GACHA_DATA_MODE2= 1;
	public const int		GACHA_DATA_MODE3= 2;
	public const int		GACHA_DATA_MODE4= 3;
	/// <summary>
	/// Column 4 holds the item id in every probability row; columns 0–3 hold weights, of which
	/// LotteryItemId reads column 0 only, since its mode stays 0.
	/// </summary>
	public const int		GACHA_DATA_ID	= 4;
	public const int		GACHA_DATA_NUM	= 5;

	//ガチャマスター構造体
	static Dictionary<int, GachaData>	GachaDataDic;
	//左グリモアリスト
	static List<int>					GrimoireLstL;
	//右グリモアリスト
	static List<int>					GrimoireLstR;
	//ガチャ確率CSVリスト
	static Dictionary<int, List<string[]>>	GachaCsvList;
	//番外ガチャ確率CSVリスト
	static Dictionary<int, List<string[]>>	GachaLastCsvList;
	//おまけ確率CSVリスト
	static Dictionary<int, List<string[]>>	OmakeCsvList;
	//おまけ確率CSVリスト
	static Dictionary<int, List<string[]>>	OmakeCsv2List;
	//おまけ確率CSVリスト
	static Dictionary<int, List<string[]>>	OmakeCsv3List;
	//rare被り抑制時の確率csv
	static Dictionary<int, List<string[]>>	RareRepeatCsvList;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public static void Clear () {
		// Parse recreates GachaDataDic and both display lists itself but creates the CSV tables
		// only when null, so clearing here drops tables from an earlier Parse.
		GachaDataDic    = null;
		GrimoireLstL	= null;
		GrimoireLstR	= null;
		GachaCsvList	= null;
		GachaLastCsvList= null;
		OmakeCsvList	= null;
	}

	/// <summary>
	/// [Debug]抽選結果を確認する
	/// </summary>
	public static IEnumerator _DebugLottery(int grimoire_id, System.Action<string> cb)
	{
		// Draws full lists until at least 2000 ids are tallied, yielding once per list. Percent is
		// count*10000/lot rounded, then /100: 150 of 2000 gives 750, so 7.5. If both counts are
		// zero, lot never grows and it keeps yielding.
		SortedDictionary<int, float> total = new SortedDictionary<int, float>();
		int lot = 0;
		while(lot < 2000){
			List<int> lst = GetLotteryItemIdList(grimoire_id);
			foreach(int id in lst){
				if( !total.ContainsKey(id) ){
					total[id] = 0;
				}
				total[id] ++;
				lot ++;
			}
			yield return 1;
		}
		string ret = string.Empty;
		foreach(int id in total.Keys){
			float calc = Mathf.Round(total[id] * 10000 / lot) / 100;
			string rare = Const.RARE_NAME_TBL[CardMaster.GetRare(id)];
			ret += string.Empty + id + "," + CardMaster.GetName(id) + "(" + rare + ") : " + calc + "%\n";
		}
		cb(ret);
	}

	/// <summary>
	///	ガチャマスターデータ設定
	/// </summary>
	public static bool Parse(List<Dictionary<string, object>> gacha_lst, string path = null)
	{
		// Any exception while building is logged and makes Parse return false, leaving the tables
		// as built up to that point.
		try{
			GachaDataDic	= new Dictionary<int, GachaData>();
			GrimoireLstL	= new List<int>();
			GrimoireLstR	= new List<int>();

			// 該当データがない時
			if (gacha_lst.Count <= 0){
				// データなし
				return false;
			}	

			foreach(Dictionary<string, object> data in gacha_lst){
				GachaData gacha_data = new GachaData();
				gacha_data.GrimoireId    = data.GetInt       ("grimoire_id");
				gacha_data.Name          = data.GetStr       ("name");
				gacha_data.Description   = data.GetStr       ("description");
				gacha_data.ColorType     = data.GetInt       ("color_type");
				gacha_data.BookVol       = data.GetInt       ("book_vol");
				gacha_data.ColumnIdx     = data.GetInt       ("column_index");
				string tmp				 = data.GetStr       ("column_side", "l");
				gacha_data.IsColumnLeft  = true;
				if ("r" == tmp){
					gacha_data.IsColumnLeft = false;
				}
				gacha_data.UpperLv       = data.GetInt       ("upper_lv");
				gacha_data.LowerLv       = data.GetInt       ("lower_lv");
				gacha_data.QuestRelease  = data.GetInt       ("quest_release");
				gacha_data.GachaCnt      = data.GetInt       ("gacha_cnt");
				gacha_data.GachaLastCnt  = data.GetInt       ("gacha_last_cnt");
				gacha_data.GachaCsvPath	 = data.GetStr       ("gacha_csv_path");
				gacha_data.GachaLastCsvPath= data.GetStr     ("gacha_last_csv_path");
				gacha_data.OmakeCsvPath	 = data.GetStr		 ("omake_csv_path");
				gacha_data.OmakeCsv2Path = data.GetStr		 ("omake_csv_2_path");
				gacha_data.OmakeCsv3Path = data.GetStr		 ("omake_csv_3_path");
				gacha_data.LimitCnt      = data.GetInt       ("limit_count");
				gacha_data.GemCost       = data.GetInt       ("gem_cost");
				gacha_data.OrbCost       = data.GetInt       ("orb_cost");
				gacha_data.IsOverlap	 = false;
				int tmp_int				 = data.GetInt       ("is_overlap_flag");
				if(tmp_int != 0){
					gacha_data.IsOverlap = true;
				}

				// ガチャ確率CSVの用意
				if (GachaCsvList == null){
					GachaCsvList = new Dictionary<int, List<string[]>>();
				}

				// ガチャ番外確率CSVの用意
				if (GachaLastCsvList == null){
					GachaLastCsvList = new Dictionary<int, List<string[]>>();
				}

				// おまけCSVの用意
				if (OmakeCsvList == null){
					OmakeCsvList = new Dictionary<int, List<string[]>>();
				}
				if (OmakeCsv2List == null){
					OmakeCsv2List = new Dictionary<int, List<string[]>>();
				}
				if (OmakeCsv3List == null){
					OmakeCsv3List = new Dictionary<int, List<string[]>>();
				}

				// With a null path no CSV table gets an entry for this grimoire, so indexing them
				// for it later throws KeyNotFoundException.
				if (path != null){
					// ガチャ確率CSVの読み込み
					GachaCsvList[gacha_data.GrimoireId] = ExtensionString.ParseCSV(Dynolib.ZipDecode(path + "/" + gacha_data.GachaCsvPath, false), 1);
					// The extra table defaults to the main one, so extra draws use the main odds
					// unless GachaLastCnt is positive and an extra path is set.
					GachaLastCsvList[gacha_data.GrimoireId] = GachaCsvList[gacha_data.GrimoireId];
					OmakeCsvList[gacha_data.GrimoireId] = null;
					OmakeCsv2List[gacha_data.GrimoireId] = null;
					OmakeCsv3List[gacha_data.GrimoireId] = null;

					// 番外確率CSVの読み込み
					if (gacha_data.GachaLastCnt > 0 && 0 < gacha_data.GachaLastCsvPath.Length){
						GachaLastCsvList[gacha_data.GrimoireId] = ExtensionString.ParseCSV(Dynolib.ZipDecode(path + "/" + gacha_data.GachaLastCsvPath, false), 1);
					}

					// おまけ確率CSVの読み込み
					if (0 < gacha_data.OmakeCsvPath.Length){
						OmakeCsvList[gacha_data.GrimoireId] = ExtensionString.ParseCSV(Dynolib.ZipDecode(path + "/" + gacha_data.OmakeCsvPath, false), 1);
					}
					if (0 < gacha_data.OmakeCsv2Path.Length){
						OmakeCsv2List[gacha_data.GrimoireId] = ExtensionString.ParseCSV(Dynolib.ZipDecode(path + "/" + gacha_data.OmakeCsv2Path, false), 1);
					}
					if (0 < gacha_data.OmakeCsv3Path.Length){
						OmakeCsv3List[gacha_data.GrimoireId] = ExtensionString.ParseCSV(Dynolib.ZipDecode(path + "/" + gacha_data.OmakeCsv3Path, false), 1);
					}
				}

				GachaDataDic[gacha_data.GrimoireId] = gacha_data;
			}

			//被り回避時の抽選CSVの取得(デイリー要素時用分岐)
			RareRepeatCsvList = new Dictionary<int, List<string[]>>();
			// With no path this stays empty. Each row needs six columns; the first, the rarity
			// key, is removed so the rest matches the main layout, and rows sharing a key are
			// appended in file order.
			List<string[]> hound_csv = (path == null) ? new List<string[]>() : Dynolib.ZipDecode(System.IO.Path.Combine(path, "data/Hound_Data_RareRepeat.csv"), false).ParseCSV( 0 );	
			foreach(string[] vect in hound_csv)
			{
				//6列ない場合は追加不可能
				if(vect.Length < 6) continue;

				int key = ExtensionString.ToInt(vect[0]);
				List<string[]> lst = RareRepeatCsvList.GetValue(key);
				if(lst == null) lst = new List<string[]>();
				List<string> tmplst = new List<string>(vect);
				tmplst.RemoveAt(0);
				lst.Add(tmplst.ToArray());
				
				RareRepeatCsvList[key] = lst;
			}

			// Finds the highest QuestRelease the player has released. Entries with 0 are
			// unaffected; others stay shown only when equal to it. Example: entries 3 and 5, both
			// released → only 5 stays; none released → both hidden.
			int release_quest = 0;
			foreach(int key in GachaDataDic.Keys) {
				GachaData d = GachaDataDic[key];
				if (d.QuestRelease > 0) {
					if (release_quest < d.QuestRelease && Player.QuestRelease[d.QuestRelease] != 0) {							
						release_quest = d.QuestRelease;
					}
				}
			}
			foreach(int key in GachaDataDic.Keys) {
				GachaData d = GachaDataDic[key];
				if (d.QuestRelease > 0 && d.QuestRelease != release_quest) {
					d.ColumnIdx = -1;
				}
				// gacha disp option
				if(Player.Level[0] > 0){
					if(Player.Level[0] > d.UpperLv || Player.Level[0] < d.LowerLv ){
						d.ColumnIdx = -1;
					}
				}
			}
			
			List<GachaData> dataLst = new List<GachaData>();
			foreach (int key in GachaDataDic.Keys) {
				GachaData d = GachaDataDic[key];
				// A ColumnIdx of -1 drops the entry from both lists, but GetGachaData still
				// returns it.
				if (d.ColumnIdx < 0) {
					continue;
				}
				dataLst.Add(GachaDataDic[key]);
			}
			dataLst.Sort(
				delegate (GachaData a, GachaData b){
					if ( a.ColumnIdx > b.ColumnIdx ){
						return  1 ;
					}else
					if ( a.ColumnIdx < b.ColumnIdx ){
						return -1 ;
					}
					return  0 ;
				}
			);

			foreach (GachaData d in dataLst) {
				if (d.IsColumnLeft) {
					GrimoireLstL.Add(d.GrimoireId);
				}
				else {
					GrimoireLstR.Add(d.GrimoireId);
				}
			}		
		}
		catch(System.Exception e){
			Debug.Log("" + e);
			return false;
		}
		return true;
	}

	/// <summary>
	/// ガチャ情報取得
	/// </summary>
	public static GachaData GetGachaData(int grimoire_id) {
		if (GachaDataDic == null) {
			return null;
		}
		GachaData d;
		if (GachaDataDic.TryGetValue(grimoire_id, out d) == false) {
			return null;
		}
		return d;
	}

	/// <summary>
	/// ガチャ左グリモアリスト取得
	/// </summary>
	public static List<int> GetLeftIdList() {
		return GrimoireLstL;
	}

	/// <summary>
	/// ガチャ右グリモアリスト取得
	/// </summary>
	public static List<int> GetRightIdList() {
		return GrimoireLstR;
	}

	/// <summary>
	/// 抽選処理
	/// </summary>
	public static int LotteryItemId(int grimoire_id, bool is_last = false, int rare_repeat = -1)
	{
		List<string[]>	targetLst = new List<string[]>();

		// rare_repeat 0–5 selects that rarity's table (an empty list if it has no rows, giving 0);
		// otherwise is_last picks the extra or main table.
		bool is_rare_repeat = rare_repeat >= 0 && rare_repeat < 6;
		if( is_rare_repeat){
			List<string[]> rep = RareRepeatCsvList.GetValue(rare_repeat);
			if( rep != null ){
				targetLst = rep;
			}
		}else if( !is_last ){
			targetLst	= GachaCsvList[grimoire_id];
		}else{
			targetLst	= GachaLastCsvList[grimoire_id];
		}
		
		int mode	= 0;
		// Cumulative walk over weights with rnd in 0–99999. Example: weights 500, 2000, 97500, rnd
		// 1800 → 1800 ≥ 500, rnd becomes 1300 → below 2000, so row two wins. Weights summing under
		// 100000 can let rnd pass every row, returning 0.
		int rnd		= UnityEngine.Random.Range(0, 100000);
		foreach(string[] pair in targetLst){
			int prob	= 0;
			switch(mode){
			case 0:
				prob	= int.Parse(pair[0]);
				break;
			case 1:
				prob	= int.Parse(pair[1]);
				break;
			case 2:
				prob	= int.Parse(pair[2]);
				break;
			case 3:
				prob	= int.Parse(pair[3]);
				break;
			}
			int itemId		= int.Parse(pair[4]);
			
			// rare repeat
			if( is_rare_repeat ){
				if( rnd < prob ){
					return itemId;
				}
				rnd -= prob;
				continue;
			}
			
			if(rnd < prob){
				// rare repeat 
				if( Player.GetCardCount(itemId) >= 3 ){
					int rare = CardMaster.GetRare(itemId);
					int lot = LotteryItemId(-1, false, rare);
					if( lot > 0 ) return lot;
				}
				//血晶版のIDチェック（強制固定）
				if ((1310 < itemId) && (itemId < 1323))
				{
					//  血晶描画版のカード３枚以上で書換停止
					if (3 <= Player.GetCardCount(itemId))
					{
						return 0;
					}
				}
				return itemId;
			}
			rnd -= prob;
		}
		return 0;
	}

	/// <summary>
	/// 抽選リスト
	/// </summary>
	public static List<int> GetLotteryItemIdList(int grimoire_id) {
		// Reseeds Unity's global random state from LocalTime.time, which also affects later
		// UnityEngine.Random calls.
		UnityEngine.Random.seed = LocalTime.time;
		GachaData d			= GachaDataDic[grimoire_id];
		HashSet<int> item_row	= new HashSet<int>();
		List<int> result	= new List<int>();
		int					overlap_lmt		= 0;
		// item_row is shared across both phases, so with IsOverlap extra draws also avoid
		// main-phase ids. A miss returns 0, which counts as a repeat once one 0 is in the list.
		for(int i = 0; i < d.GachaCnt; i++){
			overlap_lmt		++;
			int card_id	= LotteryItemId(grimoire_id);
			if( d.IsOverlap ){
				if ( (item_row.Contains(card_id)) && ( overlap_lmt < OVERLAP_LIMIT ) ){
					i--;
					continue;
				}
			}
			result.Add(card_id);
			item_row.Add(card_id);
		}
		overlap_lmt		= 0;
		for(int i = 0; i < d.GachaLastCnt; i++){
			overlap_lmt		++;
			int card_id	= LotteryItemId(grimoire_id, true);
			if( d.IsOverlap ){
				if ( (item_row.Contains(card_id)) && ( overlap_lmt < OVERLAP_LIMIT ) ){
					i--;
					continue;
				}
			}
			result.Add(card_id);
			item_row.Add(card_id);
		}
		return result;
	}

    /// <summary>
    /// おまけ抽選
    /// </summary>
    public static List<Dictionary<string, object>> GetOmakeItemIdList(int grimoire_id) {
		// Needs an entry for grimoire_id in all three bonus tables, else KeyNotFoundException.
		List<string[]>[]	omakeLists		= { OmakeCsvList[grimoire_id], OmakeCsv2List[grimoire_id], OmakeCsv3List[grimoire_id] };
		List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
		// Each non-empty table gives one independent draw and at most one item, so the result
		// holds 0 to 3 entries.
		for(int i = 0;i < omakeLists.Length; i++){
			List<string[]>	targetLst		= omakeLists[i];
			if( targetLst == null || targetLst.Count <= 0 ){
				continue;
			}
			int					mode	= 0;
			int					rnd		= UnityEngine.Random.Range(0, 100000);
			foreach(string[] pair in targetLst){
				int prob	= 0;
				switch(mode){
				case 0:
					prob	= int.Parse(pair[0]);
					break;
				case 1:
					prob	= int.Parse(pair[1]);
					break;
				case 2:
					prob	= int.Parse(pair[2]);
					break;
				case 3:
					prob	= int.Parse(pair[3]);
					break;
				}
				int itemId	= int.Parse(pair[4]);
				int itemNum	= 1;
				if(pair.Length > 5){
					itemNum = int.Parse(pair[5]);
				}
				
				if(rnd < prob){
					Debug.Log("GACHA ITEM:"+itemId);
					result.Add(new Dictionary<string,object>{
						{"item_id"	, itemId},
						{"item_num"	, itemNum}
					});
					break;
				}
				rnd -= prob;
			}
		}
        return result;
    }

	/// <summary>
	/// Wraps one step: with 10 rows, any negative becomes 9 and 10 or more becomes 0.
	/// </summary>
	public static int CalcItemIndex(int grimoire_id, int index){
		int targetLimit = GachaCsvList[grimoire_id].Count;

        if (index < 0) {
            index = targetLimit - 1;
        }
		if( index >= targetLimit ){
			index = 0;
		}
		return index;
	}

	public static int GetItemId(int grimoire_id, int index){
		List<string[]>  targetLst = GachaCsvList[grimoire_id];
		string[] pair = targetLst[index];
		int itemId = int.Parse(pair[4]);
		return itemId;
	}
}
