/*
 * Keeps the game's saved values as strings in one in-memory map and persists the whole map to a
 * single compressed file through Zenlavan. Load fills the map from that file; the typed getters
 * and setters read and write the map, and each Set that changes a value bumps a change counter and
 * records the key in a diff pool. SaveSub writes the map while that counter is non-zero or a save
 * is forced. Before each write it stamps an incremented save counter into the map so that Load can
 * restore it. Failures are not thrown but kept in a load flag and an exception string for callers
 * to query.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

//データ読み書き
public static class DataMgr
{
	// Save levels for Save/SaveImmediate; the one save file is kind 0, written when something changed.
	public static class DataKind { public const int A_MOTOCHO = 0; }

	private static readonly object LOCK = new object();

	/// <summary>
	/// Static initializers run in text order, so these names and sDocumentPath are set before the
	/// path fields below combine them, and the save directory is created during that type
	/// initialization.
	/// </summary>
	private static string SAVE_FILE = "bg_00_00_001.png";
	private static string SAVE_FILE_OLD = "bg_00_00_001.png";

	private static string SAVE_CNT_KEY = "aDssAVef2UAer";
	
	private static string HSP_MEMBER_ID_KEY = "HspMemberId";

	//オンラインセーブカウンタ
	private static long sSaveCnt = 0L;

	//ロード失敗
	private static bool sIsLoadError = false;

	//例外登録
	private static string sExceptionStr = string.Empty;

	//セーブデータマップ
	private static Dictionary<string,string> sDataMap = new Dictionary<string,string>();

	//セーブデータマップの<差分>プール
	private static HashSet<string> sPoolDiff = new HashSet<string>();

	//セーブデータ変更フラグ
	private static long sDataChangeCnt = 0L;

	//ドキュメントディレクトリ
	private static string sDocumentPath = Zenlavan.GetDocumentPath();

	//現在のSDデータの保存ディレクトリ
	private static string sSaveFilePathCurrent = GetCurrentSaveDirectoryPath() + "/" + SAVE_FILE;

	//古い方のSDデータの保存ディレクトリ
	private static string sSaveFilePathOld = GetOldSaveDirectoryPath() + "/" + SAVE_FILE_OLD;

	///////////////////////////////////////////////////////////
	//アクセサ
	///////////////////////////////////////////////////////////

	public static string GetString(string key)
	{
		return Get(key);
	}

	public static bool HasKey(string key)
	{
		return sDataMap.ContainsKey(key);
	}

	/// <summary>
	/// A missing key or the stored text NaN gives 0. Text that fails int.Parse also gives 0 and,
	/// unless ignore is true, is recorded for IsException; no method here clears that record, so
	/// IsException stays true after the first failure.
	/// </summary>
	public static int GetInt(string key, bool ignore = false)
	{
		int ret = 0;

		string data = Get(key);

		try {
			if(data.Length > 0 && data != "NaN") {
				ret = int.Parse(string.Empty + data);
			}
		}
		catch(Exception exc) {
			Debug.Log("Exception : " + key + ", " + data);

			if(!ignore) {
				sExceptionStr = key+":"+data+"("+exc.ToString()+")";
			}
		}

		return ret;
	}

	public static float GetFloat(string key, bool ignore = false)
	{
		float ret = 0f;

		string data = Get(key);

		try {
			if(data.Length > 0 && data != "NaN") {
				ret = float.Parse(string.Empty + data);
			}
		}
		catch(Exception exc) {
			Debug.Log("Exception : " + key + ", " + data);

			if(!ignore) {
				sExceptionStr = key+":"+data+"("+exc.ToString()+")";
			}
		}

		return ret;
	}

	private static string Get(string key)
	{
		if(sDataMap != null) {
			string val = sDataMap.GetValue(key);
			if(val != null) {
				return val;
			}
		}

		return string.Empty;
	}

	public static void SetString(string key, string param)
	{
		Set(key, param);
	}

	public static void SetInt(string key, int param)
	{
		Set(key, param.ToString());
	}

	public static void SetLong(string key,long param)
	{
		Set(key, param.ToString());
	}

	public static void SetFloat(string key, float param)
	{
		Set(key, param.ToString());
	}

	/// <summary>
	/// Writing a value equal to the stored one does nothing, so an unchanged Set neither marks the
	/// data dirty nor enters the diff pool. The comparison runs outside the lock, while the counter
	/// bump, map write and pool entry happen together inside it.
	/// </summary>
	private static void Set(string key, string val)
	{
		string orgVal = sDataMap.GetValue(key);

		if(val != orgVal)
		{
			lock(LOCK) {
				sDataChangeCnt++;
				sDataMap[key] = val;
				sPoolDiff.Add(key);
			}
		}
	}

	public static bool HasSaveData()
	{
		return File.Exists(sSaveFilePathCurrent);
	}

	public static bool HasMigrateSaveData() {
		return File.Exists(sSaveFilePathOld);
	}

	public static void DeleteMigrateSaveData() {
		File.Delete(sSaveFilePathCurrent);
	}

	//初回ロード
	public static void Load()
	{
		Debug.Log("in DataMgr.Load ============================================>");

		string data = null;

		try {
			// A read or decode exception sets the load error and leaves the map as it was; a null
			// result means no save exists and is not an error.
			data = Zenlavan.ZipDecode(sSaveFilePathCurrent, true);
		}
		catch(Exception exc) {
			Debug.Log("Load Error <==================================================" + exc);
			sExceptionStr = string.Empty + exc;
			sIsLoadError = true;
			return;
		}

		//データなし
		if(data == null) {
			Debug.Log("No Data <=====================================================");
			return;
		}

		try {
			// Entries alternate key and value, each followed by 0x0C, so the trailing separator
			// leaves one empty last element: k1,v1,k2,v2 plus that empty element is five items,
			// and & ~1 rounds 5 down to 4, giving two pairs.
			string[] datas = data.Split(new char[]{(char)0x0C});
			data = null;

			int len = datas.Length & ~1;

			for(int i = 0; i < len; i += 2) {
				sDataMap[datas[i]] = datas[i+1];
			}

			sSaveCnt = 0L;

			try {
				string cntStr = sDataMap.GetValue(SAVE_CNT_KEY);
				if(cntStr != null && cntStr.Length > 0) {
					sSaveCnt = Convert.ToInt64(cntStr);
				}
			}
			catch{}
		}
		catch(Exception exc) {
			Debug.Log("Load Error <==================================================" + exc);
			sExceptionStr = string.Empty + exc;
			sIsLoadError = true;
		}

		Debug.Log("<============================================= in DataMgr.Load");
	}

	/// <summary>
	/// Runs the write synchronously. Any non-zero level forces one pass even when nothing changed,
	/// and onComplete receives the same result that is returned.
	/// </summary>
	public static bool SaveImmediate(int level = 0, Action<bool> onComplete = null)
	{
		bool is_force = false;
		if(level != 0) {
			is_force = true;
		}

		bool result = SaveSub(is_force);

		if(onComplete != null) {
			onComplete(result);
		}

		return result;
	}

	public static void Save(int level = 0, Action<bool> onComplete = null)
	{
		bool is_force = false;
		if(level != 0) {
			is_force = true;
		}

		SaveImmediate(level, onComplete);
	}

	private static bool SaveSub(bool is_force = false)
	{
		Debug.Log("in DataMgr.Save Start ...");

		bool result = true;

		// A Set that waits on the lock during a pass lands afterwards and raises the counter
		// again, which causes another pass.
		while(sDataChangeCnt > 0L || is_force) {
			is_force = false;

			lock(LOCK) {

				// The save counter rises on every write, so 41 becomes 42 and is stored before the
				// map is serialized. SetLong itself counts as a change, which is why the change
				// counter is reset only after it.
				sSaveCnt++;
				SetLong(SAVE_CNT_KEY, sSaveCnt);

				string data = string.Empty;

				//一旦クリアしてから処理する
				sDataChangeCnt = 0L;

				foreach(string key in sDataMap.Keys) {
					data += key + (char)0x0C + sDataMap[key] + (char)0x0C;
				}

				try {
					Zenlavan.ZipEncodeWrite(data, sSaveFilePathCurrent);

					Debug.Log("<============================================ in DataMgr.Save End");
				}
				catch(Exception exc) {
					sExceptionStr = string.Empty + exc;
					result = false;

					Debug.Log("<============= Write Data Error !!!!!!!!!!!!!!!!!!!!!!!!!!!!" + exc);

					// A write failure stops the loop and returns false. The change counter is
					// already 0 by then, so an unforced save does not write again until something
					// new is set.
					break;
				}
			}
		}

		return result;
	}

	public static void LogDump()
	{
		Debug.Log("DataMgr Dump =============================>");
		Debug.Log("SaveCnt="+sSaveCnt);
		Debug.Log("IsLoadError="+sIsLoadError);

		SortedDictionary<string,string> datas = new SortedDictionary<string,string>(sDataMap);

		foreach(KeyValuePair<string,string> pair in datas) {
			Debug.Log("key = " + pair.Key + ", data = " + pair.Value);
		}
		Debug.Log("<==========================================");
	}

	/// <summary>
	/// 現在のSDデータの保存ディレクトリのパスを取得する
	/// </summary>
	/// <returns>The current save directory path.</returns>
	private static string GetCurrentSaveDirectoryPath()
	{
		var directoryPath = sDocumentPath;
		directoryPath += "/textures/bg";
		
		// ディレクトリが無いなら作る
		if(Directory.Exists(directoryPath) == false){
			Directory.CreateDirectory(directoryPath);
		}

		return directoryPath;
	}

	/// <summary>
	/// 古いSDデータの保存ディレクトリのパスを取得する
	/// </summary>
	/// <returns>The old save directory path.</returns>
	private static string GetOldSaveDirectoryPath()
	{
		var directoryPath = sDocumentPath + "/textures/bg";

		if(Directory.Exists(directoryPath) == false){
			Directory.CreateDirectory(directoryPath);
		}

		return directoryPath;
	}

	public static void ClearAll()
	{
		sSaveCnt = 0L;
		sDataMap = new Dictionary<string,string>();

		try {
			File.Delete(sSaveFilePathCurrent);
		}
		catch{}
	}

	public static long GetSaveCnt()
	{
		return sSaveCnt;
	}

	/// <summary>
	/// Counts as a change so the next unforced save writes. That save then adds one, so
	/// SetSaveCnt(10) followed by Save stores 11.
	/// </summary>
	public static void SetSaveCnt(long cnt)
	{
		sDataChangeCnt++;
		sSaveCnt = cnt;
	}

	public static void AddSaveCnt(long cnt)
	{
		sDataChangeCnt++;
		sSaveCnt += cnt;
	}

	/// <summary>
	/// Returns the live set, not a copy. It holds every key changed since the last ClearPoolDiff,
	/// including the save-counter key after each write.
	/// </summary>
	public static HashSet<string> GetPoolDiff()
	{
		return sPoolDiff;
	}

	public static void ClearPoolDiff()
	{
		sPoolDiff.Clear();
	}

	public static bool IsException()
	{
		return sExceptionStr.Length > 0;
	}

	public static string GetExceptionStr()
	{
		return sExceptionStr;
	}

	public static bool IsLoadError()
	{
		return sIsLoadError;
	}
}
