/*
 * Handles events for the whole app: a logged exception is stored as a crash log in PlayerPrefs
 * before quitting, DataMgr saves on pause and disable when auto save is on, and the back key
 * becomes a scene-based exit. An Escape press or ForceBackKey is checked by IsCanProcessBack, then
 * PreProcessBack stops sound and QuitStep becomes 2, so ProcessBack runs on the next Update. The
 * state is static, shared by every instance and set through the public static setters.
 */
using UnityEngine;

public class AppLifecycleComponent : MonoBehaviour {
	public const string PLAYER_PREFS_CRASH_LOG = "crash_log";

	//他プレのシーンに行ってしまったときにESC連打でシーン飛ばしじゃなくて普通に終了したいのでそのタイマー
	//ESC_SKIP_INTERVAL秒間に連続してESCが押された場合
	private const int ESC_SKIP_INTERVAL = 30;
	
	/// <summary>
	/// Both start false, so saving on pause and the back key stay off until their setters are
	/// called.
	/// </summary>
	private static bool IsAutoSaveEnable;
	private static bool IsBackKeyEnable;
	static string PoolLoadedLevelName = string.Empty;

	//ESC連打時の誤作動防止用のタイマーカウント
	static int EscSkipTimer;

	//バックボタンで終了するまでの処理を間に挟んだりする用
	static int QuitStep;

	void Awake() {
		Application.RegisterLogCallback(new Application.LogCallback(this.HandleLog));
	}
	
	void Update() {
		// A scene change restarts the guard: for ESC_SKIP_INTERVAL Update calls after a new level
		// loads, IsCanProcessBack refuses the back key.
		if (PoolLoadedLevelName != Application.loadedLevelName) {
			EscSkipTimer = ESC_SKIP_INTERVAL;
			PoolLoadedLevelName = Application.loadedLevelName;
		}

		EscSkipTimer --;
		if( EscSkipTimer < 0 )
		{
			EscSkipTimer = 0;
		}

		// Step 2 is reached one Update after PreProcessBack, so the two never run in the same
		// frame.
		if( QuitStep == 2 )
		{
			QuitStep = 0;
			ProcessBack();
			return;
		}

		// back button
		if( Input.GetKey(KeyCode.Escape) || QuitStep == 1 )
		{
			if( !IsCanProcessBack() ) //条件チェック
			{
				QuitStep = 0;
				return;
			}
			
			PreProcessBack(); //終了前に処理

			//一旦その前に何か処理を挟む
			QuitStep = 2;
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		if (!pauseStatus) {
			LocalTime.OnResume();
			MainMenuController.NewMarkPing(false);
			// メモリ解放
			System.GC.Collect();
		} else {
			SoundSe oSe = ExtensionGameObject.GetSafeComponent<SoundSe>(GameObject.Find("GameSe"));
			oSe.Stop();
			if (IsAutoSaveEnable) {
				DataMgr.SaveImmediate();
			}
		}
	}
	
	void OnDisable() {
		AssetBundleManager.Clear();
		if (IsAutoSaveEnable) {
			DataMgr.SaveImmediate();
		}
		Application.RegisterLogCallback(null);
	}

	void OnApplicationQuit() {
		AssetBundleManager.UnloadAllAssetBundle();
	}

	void HandleLog(string log, string stack_trace, LogType log_type) {
		if (log_type == LogType.Exception) {
			// The scene name is appended so the stored log shows where the exception was thrown.
			string lastLog = log + " at " + stack_trace + " (" + Application.loadedLevelName + ")";
			PlayerPrefs.SetString(PLAYER_PREFS_CRASH_LOG, lastLog);
			PlayerPrefs.Save();
			Quit();
		}
	}

	// crash_log出力して緊急終了（APIが終了できないような状態のため）
	public static void SetLogAndQuit(string log) {
		PlayerPrefs.SetString(PLAYER_PREFS_CRASH_LOG, log);
		PlayerPrefs.Save();
		Quit();
	}

	public static string GetCrashLog() {
		return PlayerPrefs.GetString(PLAYER_PREFS_CRASH_LOG);
	}
	
	public static void ClearCrashLog() {
		PlayerPrefs.SetString(PLAYER_PREFS_CRASH_LOG, string.Empty);
		PlayerPrefs.Save();
	}
	
	public static void SetAutoSaveEnable(bool flg) {
		IsAutoSaveEnable = flg;
	}
	
	public static void SetBackKeyEnable(bool flg) {
		IsBackKeyEnable = flg;
	}	

	public static void Quit() {
		// In the editor playback is paused instead, since Application.Quit has no effect there.
		if (Application.isEditor) {
			Debug.Break();
		}
		else {
			Application.Quit();
		}
	}

	//バックキー押下で終了処理するかどうか
	static bool IsCanProcessBack()
	{
		//ESC連打誤作動防止中
		if( EscSkipTimer > 0 )
		{
			return false;
		}
		//ここに停止できないシーンを列挙
		string loadedLevelName = Application.loadedLevelName;
		if(	loadedLevelName=="13_Battle" ||
			loadedLevelName=="16_TutorialAfterLoading" ||
			loadedLevelName=="07_Gacha2" ||
			loadedLevelName=="07_GachaResult" ||
			loadedLevelName=="07_ShopItem" ||
			loadedLevelName=="07_ShopGem"
		){
			return false;
		}
		//API通信しているときは無効
		if( APIConnecter.DoingCnt > 0 )
		{
			return false;
		}

		if(!IsBackKeyEnable)
		{
			return false;
		}

		return true;
	}

	//終了処理 直前に行う処理を追加する場所
	static void PreProcessBack( )
	{
		// GameObject.Find returns null when no GameSound object exists, so this needs that object
		// wherever the back key is accepted.
		Sound oSound =  GameObject.Find("GameSound").GetComponent<Sound>();
		SoundSe oSe = ExtensionGameObject.GetSafeComponent<SoundSe>(GameObject.Find("GameSe"));
		oSound.Stop();
		oSe.Stop();
	}

	//終了処理　本体 この後すぐにシーンが切り替わるので処理はほぼしない
	static void ProcessBack( )
	{
		//終了処理の前処理でシーンが残ってしまったりするので、作っておいたシーンチェンジ用のシーンを再度オプジェクトロードして抜ける
		//別になくてもアプリは終了できるので状況次第で外してもいい
		
		if(Application.loadedLevelName == "00_Boot" || Application.loadedLevelName == "00_Boot2nd"){
			//ロード用シーンなら無視してそのまま終了。
			Quit();
		}else{
			if(!Player.IsTutorialEnd(false)){ //チュートリアル中なら
				SceneBase.IsForceBoot = false; //ユーザー情報取得フラグを降ろす
				//2点シーンに飛ぶのではなく一度ブートを通した上でシーンを飛ばす
			}
			Player.SetHistory(Application.loadedLevelName); //終了前の状態を保存してブートから直でシーンを飛ばすようにする
			Application.LoadLevel("00_Boot2nd"); //一時ロード用シーンに切り替え
		}
	}
	
	static public void ForceBackKey()
	{
		// The next Update treats step 1 like an Escape press, still subject to IsCanProcessBack.
		QuitStep = 1;
	}
}
