/*
 * Runs the boot scene as a two-channel state machine: channel 0 runs SubState every frame to
 * redraw the loading gauge and tips, and channel 1 carries the startup flow. On channel 1 the flow
 * goes from InitState (config, tips, maintenance check) to either StandbyState or Setup1State,
 * LoginState and the HSP login callbacks. It then runs Setup2State to Setup3State (resource lists,
 * main resources, master data, effects), Setup4State (player load and upload), UploadedState,
 * GrimoireLoadState, Setup5State (image resources), Setup6State and back to StandbyState, which
 * changes scene. Most steps are coroutines started from a state method and guarded by the loop
 * counter. LoadingCnt/LoadingMax and ResSaveVersion with the "res_ver" preference are shared
 * between states. Each failure pushes a dialog state that either quits the app or drops into
 * ErrorStandbyState.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jp.co.quaronex.common;
using System.Globalization;

/// <summary>
/// ブートクラス
/// </summary>
public class Boot : SceneBase
{
	readonly Regex RETURN_CODE_REGEX = new Regex(@"[^/A-Za-z0-9.,_-]+") ;

	/// <summary>
	/// Fixed number of progress steps added to LoadingMax in Setup3, on top of the main resource
	/// count and the effect count, so the gauge does not fill while master data is unpacked and
	/// effects are loaded.
	/// </summary>
	private const int SETUP_LOADING_CNT = 17 ;

	/// <summary>
	/// Set to "IS_READ" in OnSceneChange whenever a scene change starts.
	/// </summary>
	private const string PREINFO_READ_KEY = "PRE_INFO_READ_PREF";
	/// <summary>
	/// Setup1State skips the new-or-continue prompt and goes straight to login when this key is
	/// "IS_READ" or "res_ver" is non-empty; OnHspLogin sets it after any successful login.
	/// </summary>
	private const string SUGGEST_READ_KEY = "GUEST_SUGGEST";
	/// <summary>
	/// Set to "0" when the new-or-continue prompt is shown and to "1" when the player picks the
	/// new-user button.
	/// </summary>
	private const string IS_GUEST_LOGIN = "IS_GUEST_LOGIN";

	/// <summary>
	/// NoahConnectState turns on Noah debug mode for any non-empty value of this preference other
	/// than "0".
	/// </summary>
	public const string	NOAH_DEBUG_MODE_KEY = "noah_debug_mode" ;
	/// <summary>
	/// Only one of these two keys is read, chosen by Const.IsDebugBuild(); a value parsed as 2.9 or
	/// higher disables Noah for that boot.
	/// </summary>
	public const string	NOAH_DEV_DISABLE_VER_KEY = "noah_dev_disable_ver" ;
	public const string	NOAH_PROD_DISABLE_VER_KEY = "noah_prod_disable_ver" ;

	public const string	NO_CHECK_HSP_KEY = "no_check_hsp" ;
	/// <summary>
	/// StandbyState copies this preference into Player.IsEquipAcceDispOff; only the exact string
	/// "1" turns the display off.
	/// </summary>
	public const string	IS_EQUIP_ACCE_DISP_OFF = "acce_disp_off" ;
	/// <summary>
	/// Read the same way as IS_EQUIP_ACCE_DISP_OFF, but copied into
	/// HomeUiButtonAnimCtrl.IsRankingOff.
	/// </summary>
	public const string	IS_RANKING_DISP_OFF = "ranking_disp_off" ;

	//****************************************************
	// PUBLIC
	//****************************************************
	public GameObject	LoadingBar ;
	public GameObject	LoadingGauge ;
	public GameObject	LoadingNum ;
	public GameObject	Popup1stTop ;			// 初回起動広告用
	public GameObject	Popup1stBoard ;			// 初回起動広告用
	public GameObject	TitleLogo ;
	public GameObject	ButtonStart ;
	public GameObject	LogoEffect ;
	public GameObject	Dialog ;
	public GameObject	HspButton ;				// HSP
	public GameObject	WebButton ;				// HSP WEBVIEW
	public GameObject	LoadingText ;			// 読み込み中の解説
	public GameObject	NewPlayTop ;			// 新規かどうか聞くやつ
	public GameObject	NewUserButton;			// 新規のやつ
	public GameObject	ContinueUserButton;		// 続きからのやつ

	//****************************************************
	// PRIVATE
	//****************************************************
	private	GameObject		KeepAliveInst ;
	private	CommonDialog	CommonDialogInst ;
	/// <summary>
	/// True only after the player picks the new-user button in Setup1State; LoginState then skips
	/// loading the stored member id and asks HSP for a fresh login with id -1.
	/// </summary>
	private bool IsNewlyLogin;

	/// <summary>
	/// Highest resource list version taken from update.csv. It is written back to "res_ver" only
	/// once image loading finishes without errors (or when there are no images to load), so an
	/// interrupted boot loads the lists again.
	/// </summary>
	public static float	ResSaveVersion ;	// リソース保持ファイルのVersion

	private Hashtable	ResFileMap ;
	/// <summary>
	/// Parallel download count passed to both loaders; 1 unless the "load_para_max" preference,
	/// which a config.tsv row can set, holds an integer.
	/// </summary>
	private int	LoaderParaMax ;
	/// <summary>
	/// -1 stops RotateLoadingTips from doing anything; any other value is the last 8-second slot
	/// shown, and 99999 is above any real slot, so the next call always refreshes the text.
	/// </summary>
	private int	LoadingTipsRotation = -1 ;
	/// <summary>
	/// Loads the .csv and "I"-flagged files listed by update.csv; it is added to this scene's
	/// object and destroyed once its files are in.
	/// </summary>
	private ResLoaderComponent	MainLoader ;
	/// <summary>
	/// Loads every other listed file; it lives on KeepAliveInst and is reused if that object
	/// already has a loader.
	/// </summary>
	private ResLoaderComponent	ImgLoader ;
	/// <summary>
	/// Numerator and denominator for the gauge that SubState redraws each frame; states set them to
	/// 2/1 or 1/1 to pin the gauge at 100%.
	/// </summary>
	private int LoadingCnt ;
	private int LoadingMax ;
	/// <summary>
	/// Text shown in the debug overlay to mark how far the boot flow has got.
	/// </summary>
	private string DebugMsg = string.Empty ;
	private GameObject webView ;
	private WebViewObject webViewObject ;
	private System.Threading.Timer webViewTimer ;
	
	/// <summary>
	/// Debug-build toggle from the overlay: LoginState skips the HSP login, IsNoHspAccount reports
	/// an account as present, and a failed login with no member id quits the app.
	/// </summary>
	private bool DebugIsHspSkip = false ;
	/// <summary>
	/// Set when ReflectServerDataState starts and cleared at each login; in this class it is only
	/// shown in the debug overlay.
	/// </summary>
	private bool DebugIsRollBack = false ;
	private bool DebugIsMigrationed = false ;

	/// <summary>
	/// Debug-only overlay that stacks 20-pixel rows of state, path, version, token and player info,
	/// plus a crash button, an HSP-skip toggle and a reset button.
	/// </summary>
	void OnGUI()
	{
		if ( ! Const.IsDebugBuild() ) { return ; }

		int	grid = 0 ;
		GUI.Button( new Rect( 0, grid++ * 20, 240, 20 ), Const.HOUND_URL ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 240, 20 ), "cur : " + sm.DebugCurState(1) ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 240, 20 ), "prev: " + sm.DebugPrevState(1) ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 680, 20 ), Dynolib.GetDocumentPath() ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 680, 20 ), DebugMsg ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 240, 20 ), "Res Save Ver from = [" + PlayerPrefs.GetString( "res_ver" ).Trim() + "], to = [" + ResSaveVersion + "]" ) ;
		string DeviceToken = PlayerPrefs.GetString( "RemoteNoticeToken" ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 240, 20 ), "DeviceToken     [" + DeviceToken + "]" ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 240, 20 ), "member no = " + Player.HspMemberId ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 240, 20 ), "Player.Play1stAppVer = " + Player.Play1stAppVersion ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 240, 20 ), "Player.Tutorial = " + Player.Tutorial ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 240, 20 ), "save cnt:" + DataMgr.GetSaveCnt() ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 240, 20 ), "Rollback :" + DebugIsRollBack ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 240, 20 ), "Migration :" + DebugIsMigrationed ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 240, 20 ), "Noah :" + NoahHandler.IsOn ) ;
		GUI.Button( new Rect( 0, grid++ * 20, 240, 20 ), "Login Type : "+HspController.GetLoginType()) ;

		grid++ ;
		if( GUI.Button( new Rect( 0, grid * 20, 140, 30 ), "KICK EXCEPTION" ) )
		{
			// Just Crash the app.
			int zero = 0 ;
			// Divides through a variable because a literal 1/0 would not build; this throws
			// DivideByZeroException to test crash handling.
			int crash = 1/zero ;
		}

		grid++ ;
		if( GUI.Button( new Rect( 240, 0, 280, 50 ), "HSP Skip = " + DebugIsHspSkip ) )
		{
			// 検査スキップモード
			DebugIsHspSkip = ! DebugIsHspSkip ;
		}

		// RESET is offered only while channel 1 is in StandbyState, so it cannot cut into a
		// running load or login.
		if( sm.CurState(1) == new FuncStateUpdate( StandbyState ) )
		{
			if( GUI.Button( new Rect( 0, grid++ * 20 + 20, 210, 30 ), "RESET" ) )
			{
				CloseDialog() ;

				if ( webViewObject != null )
				{
					webViewObject.SetVisibility( false ) ;
				}
				// Re-initialises the player, sets Play1stAppVersion to the literal 2.9, rebuilds
				// the game objects and saves, then pushes StandbyState again so the title screen
				// restarts from its entry frame.
				Player.Init(false);
				Player.Play1stAppVersion = 2.9f;
				Player.SetupGameObject(false);
				Player.SaveAll();

				sm.PushState( 1, StandbyState, null, null ) ;
			}
		}
	}

	/**
	 * HSPログインしました
	 */
	public void OnHspLogin()
	{
		// メモリーにID退避
		Player.HspMemberId = HspController.GetMemberNo();

		//新規登録であれば、読んだというようにしちゃう
		PlayerPrefs.SetString(SUGGEST_READ_KEY, "IS_READ");

		// Continues boot from Setup2State on channel 1 after the member number has been copied
		// into Player.
		sm.PushState( 1, Setup2State, null, null ) ;
	}

	/**
	 * HSPログインキャンセルしました
	 */
	public void OnHspLoginCancel()
	{
		// Hides the loading overlays and shows the start button again, so the player can retry
		// from whichever state is waiting for the click.
		BlackOut.SetActive( false );
		Loading1.SetActive( false ) ;
		Loading2.SetActive( false );
		LoadingText.SetActive( false );

		ButtonStart.SetActive( true ) ;
	}

	/**
	 * HSPログイン失敗しました
	 */
	public void OnHspLoginFail()
	{
		// A positive stored member id means an existing account failed to log in, which shows a
		// support dialog with code "002" plus the friend code. Otherwise local data is wiped and
		// login starts over, unless a debug build has HSP skip on, in which case the app quits. In
		// both branches the stored member id then becomes -1.
		if( Player.HspMemberId > 0 )
		{
			// エラー
			Player.LoadFriendCode() ;
			Player.SendLog( "login error 002. new hsp id = "+HspController.GetMemberNo()+", ("+Player.FriendCode+")" ) ;
			sm.PushState( 1, LoginFailureDialogState, null, "002" + Player.FriendCode ) ;
		}
		else
		{
			// デバッグ版で検査スキップなら終了する
			if( Const.IsDebugBuild() && DebugIsHspSkip )
			{
				AppLifecycleComponent.Quit() ;
				return ;
			}

			// 新規で始めることにする
			DeleteData() ;
			sm.PushState( 1, LoginState, null, null ) ;
		}

		// ユーザー情報がクリアされたのでHSPのメンバ番号もクリア
		Player.HspMemberId = -1 ;
	}

	/// <summary>
	/// Starts uploading all data without a completion callback, then wipes local data and clears
	/// IsBooted and Noah. The wipe runs right after the coroutine starts, so any part of the upload
	/// that happens after its first yield runs after the data has been wiped.
	/// </summary>
	void OnHspReset()
	{
		StartCoroutine( Player._UploadAllData( false, null ) ) ;
		DeleteData() ;
		MainMenuController.ClearMark() ;

		// 再起動
		SceneBase.IsBooted = false ;

		// Noahをクリア
		NoahHandler.ClearNoah() ;

	}
	/// <summary>
	/// Same sequence as OnHspReset: upload without a callback, wipe local data, clear the home
	/// mark, mark the app as not booted and clear Noah.
	/// </summary>
	void OnHspLogout()
	{
		StartCoroutine( Player._UploadAllData( false, null ) ) ;
		DeleteData() ;
		MainMenuController.ClearMark() ;
		
		// 再起動
		SceneBase.IsBooted = false ;

		// Noahをクリア
		NoahHandler.ClearNoah() ;
	}

	/// <summary>
	/// Registers OnSceneChange before anything can change scene and creates the state machine that
	/// Start and Update depend on; channels 0 and 1 are the only ones this class uses.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		SceneChangeCallback = OnSceneChange;

		// ステートマシンの初期化
		this.sm = new StateMachine( 2, 8 ) ;
	}

	/// <summary>
	/// Hides the tutorial NPC and arrow if a tutorial object survives from another scene, then
	/// starts the main flow on channel 1 and the per-frame sub loop on channel 0.
	/// </summary>
	void Start()
	{
		if( ! Player.IsTutorialEnd( false ) )
		{
			GameObject gbj = GameObject.Find( "TutorialObject" ) ;
			if( gbj != null )
			{
				Tutorial tuto = gbj.GetComponent<Tutorial>() ;
				tuto.Npc( false ) ;
				tuto.DelArrow() ;
			}
		}

		// 初期化処理
		sm.PushState( 1, InitState, null, null ) ;

		// サブループステートマシンの開始
		sm.PushState( 0, SubState, SubMsgState, null ) ;
	}

	/// <summary>
	/// Advances both state channels once per frame; the null check covers frames before Awake has
	/// created the machine.
	/// </summary>
	void Update()
	{
		if( sm == null ) { return ; }

		// メインステートマシンの動作
		sm.UpdateAll() ;
	}

	/// <summary>
	/// Runs every frame on channel 0 regardless of channel 1, so any state only needs to set
	/// LoadingCnt, LoadingMax and LoadingTipsRotation for the display to follow.
	/// </summary>
	private void SubState( int idx, uint loop, System.Object dlv )
	{
		// liner: true. 毎フレーム行う.

		RotateLoadingTips() ;

		LoadingProgress( LoadingCnt, LoadingMax ) ;
	}

	/// <summary>
	/// Message handler for channel 0; it reports every message as not handled.
	/// </summary>
	private bool SubMsgState( int idx, Message msg )
	{
		return false ;
	}

	// 初期化状態
	private void InitState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _InitState( idx, loop, dlv ) ) ;
	}
	
	private IEnumerator _InitState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			// InitState starts this coroutine on every update, so returning at once for any loop
			// above 0 makes the setup below run only on the entry frame.
			if ( loop > 0 ) { yield break; }
	
			// 戻るキーを使用不可に
			AppLifecycleComponent.SetBackKeyEnable( false ) ;
			Debug.Log( "loop=" + loop ) ;
			
			Player.HideGameObject() ;
	
			Screen.sleepTimeout = SleepTimeout.NeverSleep ;
			
			// HSPのセットアップ
			HspController.Init();
			HspController.SetListener( OnHspLogin, OnHspLoginCancel, OnHspLoginFail, OnHspReset, OnHspLogout ) ;
	
			// KeepAlive
			KeepAliveInst = KeepAlive.GetInstance() ;
			// The crash-log check and the component setup happen only on the first boot of the
			// process; a later return to this scene keeps the components already on KeepAliveInst.
			if ( ! SceneBase.IsBooted )
			{
				//	DynolibのDocumentDirができるのが遅いので、これをここで行う( debugログもここから)
				if( AppLifecycleComponent.GetCrashLog().Trim().Length > 0 )
				{
					Debug.Log( "CRASH LOG !!! [" + AppLifecycleComponent.GetCrashLog() + "]" ) ;
					// After a crash the saved resource version is cleared, so Setup3State treats
					// every resource list as unloaded and fetches them all again.
					PlayerPrefs.SetString( "res_ver", string.Empty ) ;
				}
				
				if( KeepAliveInst.GetComponent< AppLifecycleComponent >() == null ) { KeepAliveInst.AddComponent<AppLifecycleComponent>() ; }
				if( KeepAliveInst.GetComponent< ApBpTimer >() == null ) { KeepAliveInst.AddComponent<ApBpTimer>() ; }
			}
				
			// アプリ的なもの
			UnityEngine.Random.seed = System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second ;
				
			// Stops music and sound effects left over from the previous scene before the boot
			// screen takes over.
			SceneBase.SoundPlay.Stop() ;
			SceneBase.SePlay.Stop() ;
				
			TitleLogo.SetActive( false ) ;
			ButtonStart.SetActive( false ) ;
				
			BlackOut.SetActive( true ) ;
			Loading1.SetActive( true ) ;
			Loading2.SetActive( true ) ;
			LoadingBar.SetActive( false ) ;
			ButtonStart.SetActive( false ) ;
			
			LoadingTipsRotation = -1 ;
			LoadingText.SetActive( false ) ;
			
			// Resets the gauge and its number to zero; LoadingProgress eases the gauge toward its
			// target, so a stale scale would otherwise carry over.
			ExtensionTransform.SetLocalScaleX( LoadingGauge.transform, 0.0f );
			LoadingNum.GetComponent<TextMesh>().text =  "0" ;
			
			// ロード前チェック
			if ( ! Dynolib.CheckUsableMemory() )
			{
				// Each check below that fails pushes an error dialog and ends this coroutine; the
				// dialog states either quit the app or fall back to ErrorStandbyState.
				sm.PushState( idx, MemoryErrorDialogState, null, "memory check" ) ;
				yield break;
			}
	
			// A device with no network stops here with code N01 before any request is made.
			if ( Application.internetReachability == NetworkReachability.NotReachable )
			{
				sm.PushState( idx, NetworkErrorDialogState, null, "N01" ) ;
				yield break;
			}
			// Appending the current tick count makes the URL differ on every request.
			string config_url = Const.HOUND_CONFIG_URL + "?rnd=" + System.DateTime.Now.Ticks;
			WWW	www = new WWW( config_url ) ;
			yield return www ;
			if ( www.error != null )
			{
				Debug.Log( "config.tsv error(" + www.error + ") : " + config_url );
				sm.PushState( idx, NetworkErrorDialogState, null, "N02" ) ;
				yield break;
			}
			Debug.Log( "config.csv Loaded!!!" ) ;
			// Each non-blank row is split on tabs. One field deletes that preference key, two
			// fields store key and value, and rows with more fields are ignored; for example
			// "load_para_max<TAB>3" sets LoaderParaMax to 3 in Setup3State.
			string[] rows = www.text.Split( "\n"[ 0 ] ) ;
			for ( int i = 0; i < rows.Length; i++ )
			{
				if ( rows[ i ].Trim().Length <= 0 ) { continue ; }
				string[]	clms = rows[i].Split( "\t"[ 0 ] ) ;
				
				// クリア
				if ( clms.Length == 1 )
				{
					PlayerPrefs.DeleteKey( clms[ 0 ] ) ;
					continue ;
				}
				
				// 格納
				if ( clms.Length == 2 )
				{
					Debug.Log( "config.csv = " + clms[ 0 ] + ":" + clms[ 1 ] ) ;
					PlayerPrefs.SetString( clms[ 0 ], clms[ 1 ] ) ;
				}
			}
			// Writes the config values to storage before the next download, so they survive even
			// if a later step fails.
			PlayerPrefs.Save() ;

			// Tips text feeds the loading tips through Tutorial.GetTips; a failed download stops
			// boot with N03 (N04 for battle tips).
			www = new WWW( Const.HOUND_RESOURCE_DIR + "/tips.txt?rnd=" + System.DateTime.Now.Ticks ) ;
			yield return www ;
			Debug.Log( "tips.txt Loaded!!!" ) ;
			if ( www.error != null )
			{
				sm.PushState( idx, NetworkErrorDialogState, null, "N03" ) ;
				yield break;
			}
			
			Tutorial.SetTipsData( www.text ) ;

			www = new WWW( Const.HOUND_RESOURCE_DIR + "/battle_tips.txt?rnd=" + System.DateTime.Now.Ticks ) ;
			yield return www ;
			Debug.Log( "battle_tips.txt Loaded!!!" ) ;
			if ( www.error != null )
			{
				sm.PushState( idx, NetworkErrorDialogState, null, "N04" ) ;
				yield break;
			}
			
			Battle.SetTipsData( www.text ) ;

			// Tips only exist after this download, so rotation is enabled here and the first tip
			// is drawn at once.
			LoadingTipsRotation = 99999 ;		// 強制的にRotateLoadingTips()を動作させる
			RotateLoadingTips();

			// メンテナンス・アプリバージョンアップチェック
			yield return new WaitForSeconds(0.3f);
			
			// The maintenance check blocks boot only when the request succeeds and reply_flag is
			// not success; a failed request lets boot continue.
			APIConnecter apiConn = APIConnecter.Create( Const.HOUND_API_MAINTENANCE ) ;
			yield return StartCoroutine( apiConn.connect(null) );
	
			if ( ! apiConn.IsError() )
			{
				Dictionary<string, object>	resp = apiConn.GetResponse() ;
				APIResponseReply	reply_flag = ( APIResponseReply )ExtensionDictionary.GetInt( resp, "reply_flag" );
				if ( reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS )
				{
					string msg = ExtensionDictionary.GetStr( resp, "mainte_msg", string.Empty ) ;
					
					// The maintenance dialog is pushed before InformationState, so both states sit
					// on channel 1 with the information page pushed last.
					sm.PushState( idx, MainteDialogState, null, msg ) ;
					sm.PushState( idx, InformationState, null, null ) ;
					yield break ;
				}
			}
			
			// 次の状態で動き出す
			if ( SceneBase.IsForceBoot )
			{
				// With IsForceBoot set, the title screen is skipped: a first boot runs the full
				// setup from Setup1State, and a later boot goes straight to Setup2State. Otherwise
				// StandbyState shows the title while NoahConnectState is pushed after it and pops
				// itself when done.
				if ( ! SceneBase.IsBooted )
				{
					sm.PushState( idx, Setup1State, null, null ) ;
				}
				else
				{
					sm.PushState( idx, Setup2State, null, null ) ;
				}
			}
			else
			{
				sm.PushState( idx, StandbyState, null, null ) ;
				sm.PushState( idx, NoahConnectState, null, null ) ;
			}
		}
	}
	
	// インフォメーション状態
	private void InformationState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _InformationState( idx, loop, dlv ) ) ;
	}
	/// <summary>
	/// Opens the information web view once, on the second call (loop 1); the page URL carries the
	/// friend code and a random number from 0 to 65534.
	/// </summary>
	private IEnumerator _InformationState( int idx, uint loop, System.Object dlv )
	{
		using ( sm.Bind( idx ) )
		{
			if ( loop == 1 )
			{
				ShowWebView( Const.HOUND_INFO_URL + "?fc=" + Player.FriendCode + "&r=" +UnityEngine.Random.Range( 0, 65535 ) ) ;
			}
		}
		yield break;
	}

	/**
	 * WEBViewの表示
	 */
	private void ShowWebView( string url )
	{
		// Androidの戻るキー・戻るボタンを使用不可にする
		AppLifecycleComponent.SetBackKeyEnable( false ) ;
		
		// The web view object is created once and reused, so its callback is registered only once.
		if ( webView == null )
		{
			// WEBViewObject作成
			webView = new GameObject( "WebViewObject" ) ;
			webViewObject = webView.AddComponent<WebViewObject>() ;
			webViewObject.Init( WebViewCB ) ;
		}
        
		// The page is loaded here; _WebViewCB makes the view visible when the "on_loaded" message
		// arrives.
		webViewObject.LoadURL( url ) ;

		DebugMsg = "web end" ;
	}
	/**
	 * WEBView閉じた際のコールバック
	 */
	private void WebViewCB( string msg ){
		StartCoroutine( _WebViewCB( msg ) ) ;
	}
	/// <summary>
	/// Handles the messages sent by the web view: "on_error" loads a page bundled in the Android
	/// assets, "close" hides the view and pops channel 1, "on_loaded" shows the view, and
	/// "on_browse,&lt;url&gt;" opens the URL in the system browser.
	/// </summary>
	private IEnumerator _WebViewCB( string msg ){
    	Debug.Log("msg:" + msg);

    	// WEBView自体がもう消えているのでなんもしない
    	if ( webViewObject == null ) { yield break ; }

		// エラーが発生した場合は、エラー画像をセットする
		
		// たまに、WEBITEMが操作してないのにコールバックが来やがるので
		// ここではmsgのスペルチェック
		if ( msg.CompareTo("on_error") == 0 )
		{
			string fallbackPath = "errors/errors_info.html";
			fallbackPath = Path.Combine( "file:///android_asset", fallbackPath );
			webViewObject.LoadHTML( fallbackPath );
		}

		// 戻るボタンが押されてFINISHになった場合の処理。WebView.ManageBackKeyになっている時は必ずメッセージがくる
		if ( msg.CompareTo( "close" ) == 0 )
		{
			// パタン

			SceneBase.SePlay.Play( 5 ) ;
			
			// Waits one frame after the close sound before hiding the view.
			yield return 1 ;
			
			webViewObject.SetVisibility( false ) ;
			
			AppLifecycleComponent.SetBackKeyEnable( false ) ;
			
			// Pops the state that opened the page (InformationState) from channel 1, returning to
			// what lies beneath it, such as StandbyState.
			sm.PopState( 1 ) ;

			yield break ;
		}
		
		// 表示完了の場合は非表示から表示へ変更する
		if ( msg.CompareTo( "on_loaded" ) == 0 )
		{
			webViewObject.SetVisibility( true ) ;
		}
		
	    // Runs after the checks above for every message except "close"; only a message with at
	    // least two comma-separated parts whose first part is exactly "on_browse" opens a browser.
	    string[]	msg_arr = msg.Split( new char[]{ ',' } ) ;
	    if (  msg_arr.Length >= 2  &&  msg_arr[ 0 ].CompareTo( "on_browse" ) == 0 )
	    {
	    	// 記事のところをクリックした場合は、デフォルトブラウザを起動させる。
			Application.OpenURL( msg_arr[ 1 ] ) ;
			yield break ;
	    }
    }
	
	// 初期化!!
	private void Setup1State( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _Setup1State( idx, loop, dlv ) ) ;
	}
	/// <summary>
	/// On the entry frame this either goes straight to login or shows the new-or-continue prompt;
	/// on later frames it waits for one of the three buttons.
	/// </summary>
	private IEnumerator _Setup1State( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			//同意済み(バージョン違い含む)なら飛ばして同意画面は二度と出てこないようにする
			if ( loop == 0 )
			{
				// A non-empty "res_ver" proves an earlier boot finished loading resources, so
				// either it or a prior login counts as already answered.
				if(PlayerPrefs.GetString("res_ver").Length > 0 || PlayerPrefs.GetString(SUGGEST_READ_KEY) == "IS_READ")
				{
					sm.PushState( idx, LoginState, null, null ) ;
				}
				else
				{
					// A player who has never got this far starts from a full wipe, which also
					// erases the config.tsv values stored at InitState.
					DeleteData();

					//NewPlayWindow表示中
					NewPlayTop.SetActive(true);
		
					Loading1.SetActive( false ) ;
					Loading2.SetActive( false ) ;

					BlackOut.SetActive( false );
					PlayerPrefs.SetString(Boot.IS_GUEST_LOGIN, "0" ) ;
				}
				yield break;
			}
			// クリック処理
			GameObject	clk = Clicker.Get() ;
			// Clicker.Get returns null when nothing was clicked this frame, so the state simply
			// waits.
			if ( clk == null ) { yield break ; }
			bool	flg = false ;
			// The new-user button marks the login as new, which makes LoginState log in without
			// the stored member id.
			if(clk == NewUserButton)
			{
				flg = true ;
				IsNewlyLogin = true ;
				PlayerPrefs.SetString(Boot.IS_GUEST_LOGIN, "1" ) ;
			}
			else if (clk == ContinueUserButton || clk == HspButton )
			{
				// Continue and the HSP button both keep IsNewlyLogin false, so the stored member
				// id is loaded and handed to HSP.
				flg = true ;
				IsNewlyLogin = false;
			}

			if( flg )
			{
				// Hides the prompt and pushes LoginState, which starts login on its own entry
				// frame.
				NewPlayTop.SetActive( false ) ;
				BlackOut.SetActive( true );
				sm.PushState( idx, LoginState, null, null ) ;
				yield break;
			}
		}
	}

	private void LoginState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _LoginState( idx, loop, dlv ) ) ;
	}

	/**
	 * ログイン状態
	 */
	private IEnumerator _LoginState( int idx, uint loop, System.Object dlv )
	{
		// On the entry frame login starts at once; after that it restarts only when the start or
		// HSP button is clicked, as happens after OnHspLoginCancel shows the start button again.
		// HspController.Login then gets false and -1 for a new player, or true and the stored
		// member id; its outcome comes back through the OnHspLogin* callbacks.
		using ( sm.Bind( idx ) )
		{
			// クリック処理
			bool	login_start = false ;
			if ( loop == 0 )
			{
				LoadingText.SetActive( true ) ;
				LoadingTipsRotation = 99999 ;		// 強制的にRotateLoadingTips()を動作させる
				RotateLoadingTips();
				login_start = true ;
			}
			
			GameObject	clk = Clicker.Get() ;
			if ( clk == ButtonStart )
			{
				SceneBase.SePlay.Play(  4 ) ;
				ButtonStart.SetActive( false ) ;
				login_start = true ;
			}
			if ( clk == HspButton )
			{
				SceneBase.SePlay.Play(  6 ) ;
				ButtonStart.SetActive( false ) ;
				login_start = true ;
			}
			if ( ! login_start ) { yield break ; }

			// ロード前チェック
			DebugMsg = "Login" ;
	
			DebugIsRollBack = false ;
	
			//ロードの表示
			Loading1.SetActive( true ) ;
			Loading2.SetActive( true ) ;
			
			ButtonStart.SetActive( false ) ;

			// PrefsからのデータをAPIに飛ばす為ロードする
			DataMgr.Load() ;
			
			// メンバーIDのみを先にロード
			if ( ! IsNewlyLogin )
			{
				// Only the member id is read here, so it can be passed to HSP before the full
				// player load in Setup4State.
				Player.LoadMemberId() ;
			}
	
			// クラッシュしてたら報告を上げる
			if( AppLifecycleComponent.GetCrashLog().Trim().Length > 0 )
			{
				// A crash log recorded by the lifecycle component is sent once and then cleared,
				// so it is not reported again on the next login.
				Player.SendLog( "crash log "+AppLifecycleComponent.GetCrashLog() ) ;
				AppLifecycleComponent.ClearCrashLog() ;
			}
				
			if( Const.IsDebugBuild() )
			{
				// Debug builds always wait 5 seconds here, and with HSP skip on they go straight
				// to Setup2State without any HSP login.
				yield return new WaitForSeconds(5);	// 検査にかからなくても5秒待たせる
				
				if( DebugIsHspSkip )
				{
					sm.PushState( idx, Setup2State, null, null ) ;
					yield break ;
				}
			}

			// ここでHSPログイン処理
			if( IsNewlyLogin )
			{
				// IDは消す
				HspController.Login(false,-1);
			}
			else
			{
				// IDは引き継ぐ
				HspController.Login(true,Player.HspMemberId);
			}
		}
	}

	private void Setup2State( int idx, uint loop, System.Object dlv )
	{
		// Everything here runs only on the entry frame. Setup3State is pushed before
		// NoahConnectState, which pops itself when done.
		if ( loop > 0 ) { return ; }

		AppLifecycleComponent.SetBackKeyEnable( false ) ;

		BlackOut.SetActive( true ) ;
		Loading1.SetActive( true ) ;
		Loading2.SetActive( true ) ;
		LoadingBar.SetActive( false ) ;
		ButtonStart.SetActive( false ) ;
		LoadingText.SetActive( true ) ;

		// ゲームオブジェクト初期化
		sm.PushState( idx, Setup3State, null, null ) ;
		
		// Noahの初期化を開始
		sm.PushState( idx, NoahConnectState, null, null ) ;
	}

	private void NoahConnectState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _NoahConnectState( idx, loop, dlv ) ) ;
	}
	/// <summary>
	/// Decides whether Noah is enabled, connects it, and pops itself off the channel in every path.
	/// </summary>
	private IEnumerator _NoahConnectState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			// 起動できないバージョンであれば、Noah自体を殺す
			string noah_disable_ver ;
			if ( Const.IsDebugBuild() )
			{
				noah_disable_ver = PlayerPrefs.GetString( Boot.NOAH_DEV_DISABLE_VER_KEY ) ;
			}
			else
			{
				noah_disable_ver = PlayerPrefs.GetString( Boot.NOAH_PROD_DISABLE_VER_KEY ) ;
			}
			// The literal 2.9 is compared with the configured value: for example "3.0" disables
			// Noah and "2.5" leaves it on. The string is parsed with InvariantCulture so "3.0"
			// reads the same on any device locale.
			if ( noah_disable_ver.Length > 0 && 2.9f <= float.Parse( noah_disable_ver, CultureInfo.InvariantCulture ) )
			{
				NoahHandler.SetEnable( false ) ;
				sm.PopState( idx ) ;
				yield break;
			}
			
			// シングルトンを生成する
			NoahHandler.GetInstance() ;

			// デバッグモードかどうか
			string is_noah_debug = PlayerPrefs.GetString( Boot.NOAH_DEBUG_MODE_KEY ) ;
			if ( is_noah_debug.Length > 0  &&  is_noah_debug != "0" )
			{
				NoahUnity.Noah.Instance.SetDebugMode( true ) ;
			}
			
			NoahHandler.SetEnable( true ) ;
			NoahHandler.ConnectNoah() ;

			int	retry = 0 ;
			// Polls readiness at most five times, one second apart, so this state ends after about
			// five seconds even if Noah never becomes ready.
			while( ! NoahHandler.IsNoahReady()  &&  retry++ < 5 )
			{
				// 1秒待つ
				yield return new WaitForSeconds(1);
			}

			sm.PopState( idx ) ;
		}
	}

	private void Setup3State( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _Setup3State( idx, loop, dlv ) ) ;
	}
	/// <summary>
	/// Reads update.csv and queues every newer resource list into the two loaders, then downloads
	/// the main resources and unpacks master data. It loads effects last, with progress reported
	/// through LoadingCnt/LoadingMax.
	/// </summary>
	private IEnumerator _Setup3State( int idx, uint loop, System.Object dlv ){
		using( sm.Bind( idx ) )
		{
			LoaderParaMax = 1 ;
			string para_max = PlayerPrefs.GetString( "load_para_max" ) ;
			if ( para_max.Trim().Length > 0 )
			{
				// int.Parse throws on a non-numeric "load_para_max", so that preference must hold
				// an integer.
				LoaderParaMax = int.Parse( para_max ) ;
			}
	
	 		Debug.Log( "==============================================" ) ;
	 		Debug.Log( "RESORCE LOAD : START" );
			
			// コンポーネントの追加
			MainLoader = gameObject.AddComponent<ResLoaderComponent>() ;
			
			// The image loader is reused when KeepAliveInst already has one, so files queued on an
			// earlier pass and still present stay in its list.
			if ( KeepAliveInst.GetComponent< ResLoaderComponent >() == null )
			{
				ImgLoader = KeepAliveInst.AddComponent<ResLoaderComponent>() ;
			}
			else
			{
				ImgLoader = KeepAliveInst.GetComponent<ResLoaderComponent>() ;
			}
			
			Misc.GC() ;
			
			Debug.Log( "++++++UPDATE_URL:" + Const.HOUND_RESOURCE_DIR + "/update.csv?rnd=" + System.DateTime.Now.Ticks );
			// The first row must be "hound_update_list,<version>"; the rows after it are
			// "<version>,<list file>" pairs.
			WWW www = new WWW( Const.HOUND_RESOURCE_DIR + "/update.csv?rnd=" + System.DateTime.Now.Ticks );
			yield return www;
			if ( www.error != null )
			{
				Debug.Log( www.error );
				Debug.Log( "ERROR:update.csv" );
				sm.PushState( idx, NetworkErrorDialogState, null, "N06" ) ;
				yield break;
			}
			string[] rows = www.text.Split("\n"[0]);
			string[] clms = rows[ 0 ].Split( ","[ 0 ] );
			if ( clms[ 0 ] != "hound_update_list")
			{
				sm.PushState( idx, NetworkErrorDialogState, null, "N07" ) ;
				yield break;
			}
			// If the version in the header row is above the literal 2.9, boot stops in the update
			// dialog. Debug builds force this whenever the "DebugNewVersion" preference is set,
			// and remove it so it fires only once.
			float new_version = float.Parse( clms[ 1 ], CultureInfo.InvariantCulture ) ;
			Debug.Log( "Check APK Version Now:"+2.9f+" New:"+new_version ) ;

			// デバッグ版はデバッグするためにだます
			if( Const.IsDebugBuild() )
			{
				if( PlayerPrefs.GetString("DebugNewVersion").Length > 0 )
				{
					new_version = 1000.0f;
				}
				PlayerPrefs.DeleteKey("DebugNewVersion");
			}

			if ( new_version > 2.9f )
			{
				sm.PushState( idx, AppVersionUpDialog, null, null ) ;
				yield break;
			}
			
			ResSaveVersion = 0.0f ;
			string ver_str = PlayerPrefs.GetString( "res_ver" ).Trim() ;
			if ( ver_str.Length > 0 )
			{
				// Unlike the other version parses here, this one uses the device culture, matching
				// the ToString() with which the value is written back to "res_ver".
				ResSaveVersion = float.Parse( ver_str ) ;
			}

			// res_verをクリアし、必ず最後に再度セットする様にし、再起動時にもう一度やり直しをするように
			PlayerPrefs.SetString( "res_ver", string.Empty ) ;
			PlayerPrefs.Save() ;

			// update.csv を元に、リソースを読み込む
			DebugMsg = "load csv" ;
			// Set when any non-csv, non-initial file is queued, which clears Unity's asset cache
			// once all lists are read.
			bool is_asset_cache_clear = false ;
			float max_csv_ver = ResSaveVersion ;
			// Rows whose version is not above the saved one are skipped, and a blank version reads
			// as 0, so it is never loaded. For example, with saved 3.0 and rows 2.5, 3.1, 3.2 and
			// 9999, the last three load and max_csv_ver becomes 3.2. The 9999 row never raises the
			// saved version, so it is fetched on every boot.
			for ( int i = 1; i < rows.Length; i++ )
			{
				if ( rows[ i ].Trim().Length <= 0 ) { continue; }
				
				clms = rows[ i ].Split(","[0]);
				ver_str = clms[0].Trim() ;
				
				float ver = 0 ;
				if ( ver_str.Length > 0 )
				{
					ver = float.Parse( ver_str, CultureInfo.InvariantCulture ) ;
				}
	
				// 既にロード済みの場合はロードしない
				if ( ResSaveVersion >= ver ) { continue; }
				
				Debug.Log( "load list !!!!!!!! :(" + ver + ", " + ResSaveVersion + ")" +Const.HOUND_RESOURCE_DIR + "/" + clms[1] + "?ver=" + ver_str);
				
				// 最大csvのvarをストックしておく
				if ( ver > max_csv_ver  &&  ver != 9999 ) { max_csv_ver = ver ; }
				
				// csvファイル一つ読む
				string	csv_url = Const.HOUND_RESOURCE_DIR + "/" + clms[1] + "?ver=" + ver_str ;
				// Any list that fails to download is logged to the server and stops boot with N08.
				www = new WWW( csv_url );
				yield return www;
				if ( www.error != null )
				{
					Player.SendLog( "csv load error : " + csv_url ) ;
					sm.PushState( idx, NetworkErrorDialogState, null, "N08" ) ;
					yield break;
				}
				
				string[] rows2 = www.text.Split("\n"[0]);
				for ( int j = 0; j < rows2.Length; j++ )
				{
					if ( rows2[ j ].Trim().Length <= 0 ) { continue; }
					//csvから取り出した値を替える処理
					string[] clms2 = rows2[ j ].Split(","[0]);
					string	fl = clms2[0].Trim() ;

					// フラグの取得
					// Iは初回導入用。プリインストールのみ読み込み可。
					// Fはユーザーファイル
					bool	is_initial_res = false ;
					int		ld_flg = 1 ;	// 1: チェックありロード。2: チェックなしロード。
					if ( clms2.Length >= 2 )
					{
						string flg = clms2[1].Trim() ;
						if ( flg == "I" )
						{
							Debug.Log( "Initial file:" + flg ) ;	// 新規アカウント用データは回収しておく
							is_initial_res = true ;
						}
						else if ( flg == "F" )
						{
							ld_flg = 2 ;
						}
					}

					// ロードリストに追加
					if ( fl.LastIndexOf( ".csv" ) >= 0 || is_initial_res )
					{
						// Files with ".csv" anywhere in their name, and initial files, go to
						// MainLoader; everything else goes to ImgLoader, which loads later in
						// Setup5State.
						MainLoader.AddLoadFile( fl, ld_flg ) ;
					}
					else
					{
						ImgLoader.AddLoadFile( fl, ld_flg ) ;
						is_asset_cache_clear = true ;
					}
				}
				Misc.GC() ;
			}
			
			if ( is_asset_cache_clear )
			{
				Caching.CleanCache() ;
			}
	
			// このProgressのmaxを求める... :(
			ResSaveVersion = max_csv_ver ;
			
			Loading1.SetActive( false ) ;
			Loading2.SetActive( false ) ;
			LoadingCnt = 0 ;
			// For example, with 17 setup steps, 40 main files and 60 effects, LoadingMax is 117;
			// the count climbs with files loaded, then one step for the unpack and one per effect.
			LoadingMax = SETUP_LOADING_CNT + MainLoader.GetTotalCnt() + Effect.EffectNum ;	// プログレスのmaxは、setupの数＋メインリソース数
			LoadingProgress( 0.0f, 1.0f ) ;
			LoadingBar.SetActive( true ) ;
	
			DebugMsg = "load ResFile (csvzip)" ;
			if ( MainLoader.GetTotalCnt() >= 0 )
			{
		 		MainLoader.LoadStart( LoaderParaMax, ResSaveVersion ) ;
		 		// LoadingCnt follows the loader's loaded count each frame, and SubState turns it
		 		// into the gauge.
		 		while ( ! MainLoader.IsEnd() )
		 		{
		 			LoadingCnt = MainLoader.GetLoadedCnt() ;
		 			yield return 1;
		 		}
		 		if ( MainLoader.IsError() )
		 		{
				    // 最後に必ずセーブします！
				    PlayerPrefs.Save() ;
				    string	err_fl = "network error";
				    // Only the first error file is taken for the log line; "network error" remains
				    // if the loader lists none.
				    foreach ( string efl in MainLoader.GetErrorFiles() )
				    {
				    	err_fl = efl ;
				    	break ;
				    }
				    
					Debug.Log( "error : " + err_fl ) ;
		 			sm.PushState( idx, NetworkErrorDialogState, null, "N09" ) ;
		 			yield break;
		 		}
		 		MainLoader.Clear();
		 		MainLoader.DestroySelf() ;
			}
			DebugMsg = "load ResFile (csvzip) End" ;
	
			// 有効なバージョンをテンポラリーに持っておく。（まだ解凍中なので）
			LoadingCnt++;
			yield return 1;
			
			DebugMsg = "data unzip" ;
			bool	is_csv_err = true ;
			string	path = Dynolib.GetDocumentPath() ;
			{
				// Steps the master-data loader by hand, yielding a frame per step so the scene
				// keeps drawing while files are unpacked; its IsError result is checked only after
				// it finishes.
				IEnumerator enm = MasterDataManager.LoadCSV( path ) ;
				int dbg_unzip = 0 ;
				while ( enm.MoveNext() )
				{
					Debug.Log( "unzip " + dbg_unzip++ ) ;
					yield return 1 ;
				}
				is_csv_err = MasterDataManager.IsError ;
			}
			
			if ( is_csv_err )
			{
				sm.PushState( idx, NetworkErrorDialogState, null, "N10" ) ;
				yield break ;
			}
			
			// char_data ensureはここで行う 間に合わねぇ
			for ( int i = 0 ; i < Effect.EffectNum ; i ++ )
			{
				// Loads every effect, adding one progress step each and yielding a frame after
				// every tenth (indices 0, 10, 20 and so on).
				Effect.EffectLoadAt( i ) ;
				LoadingCnt++;
				if( i%10 == 0 ) { yield return 1; }
			}
			
			// ここまでがsetup部分
			LoadingCnt = 2 ;
			LoadingMax = 1 ;
			
			DebugMsg = "data unzip end" ;
			yield return 1;
			sm.PushState( idx, Setup4State, null, null ) ;
		}
	}

	/// <summary>
	/// Spreads its work over loop counts: 0 checks the data manager's load result, 1 re-initialises
	/// and loads the player, and 10 starts the upload. Frames 2 to 9 do nothing.
	/// </summary>
	private void Setup4State( int idx, uint loop, System.Object dlv )
	{
		if ( loop == 0 )
		{
			if ( DataMgr.IsLoadError() )
			{
				// Random.Range with integers excludes the upper bound, so the error code shown is
				// a number from 40 to 48.
				sm.PushState( idx, DataErrorDialogState, null, string.Empty + ( UnityEngine.Random.Range( 40, 49 ) ) ) ;
				return ;
			}
		}
		if ( loop == 1 )
		{
			Player.Init( false ) ;
			if ( ! Player.Load() )
			{
				sm.PushState( idx, DataErrorDialogState, null, string.Empty + ( UnityEngine.Random.Range( 40, 49 ) ) ) ;
				return ;
			}
		}
		if ( loop == 10 )
		{
			Loading1.SetActive( true ) ;
			Loading2.SetActive( true ) ;
			LoadingBar.SetActive( false ) ;
						
			LoadingCnt++ ;
			DebugMsg = "upload--->" ;
			// OnUploaded is called when the upload finishes, and it pushes the next state on
			// channel 1; this state does nothing more after loop 10.
			StartCoroutine( Player._UploadAllData(  true, OnUploaded ) ) ;
			DebugMsg = "<--upload" ;
		}
	}
	
	private void Setup5State( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _Setup5State( idx, loop, dlv ) ) ;
	}
	/// <summary>
	/// Three paths: with no image files, the resource version is saved at once. During the
	/// tutorial, loading starts and is suspended right away. Otherwise every file loads while the
	/// gauge shows progress. All three paths end in Setup6State.
	/// </summary>
	private IEnumerator _Setup5State( int idx, uint loop, System.Object dlv ){
		using( sm.Bind( idx ) )
		{
			// 見るファイルが何一つ無ければここで終了絵
			if ( ImgLoader.GetTotalCnt() <= 0 )
			{
				// No image files are queued, so the main resources are complete and the version
				// can be written now instead of in OnImgLoadEnd.
				ImgLoader.DestroySelf() ;
				ImgLoader = null ;
				
				Debug.Log( ">>>>> Res Save Version !! :" + ResSaveVersion ) ;
				
				PlayerPrefs.SetString( "res_ver", ResSaveVersion.ToString() ) ;
				PlayerPrefs.Save() ;
				
				sm.PushState( idx, Setup6State, null, null ) ;
				yield break;
			}
			
			// ハウンドロードとほぼ同じ
			if ( ! Player.IsTutorialEnd( false ) )
			{
				// Before the tutorial ends, the image loader starts, runs for one frame and is
				// suspended; it stays on KeepAliveInst and boot continues. OnImgLoadEnd saves the
				// version whenever it finishes.
				ImgLoader.LoadStart( LoaderParaMax, ResSaveVersion, OnImgLoadEnd ) ;
				
				yield return 1;
				
				// 仮止め
				ImgLoader.Suspend() ;
				
				sm.PushState( idx, Setup6State, null, null ) ;
				yield break;
			}
			
			
			// ロードの表示
			DebugMsg = "Setup5:(" + ImgLoader.GetTotalCnt() + ")" ;
			
			LoadingCnt = 0 ;
			// The gauge now counts image files only, starting again from zero.
			LoadingMax = ImgLoader.GetTotalCnt() ;
	
			Loading1.SetActive( false ) ;
			Loading2.SetActive( false ) ;
			LoadingProgress( 0.0f, 1.0f ) ;
			LoadingBar.SetActive( true ) ;
	
			// ロードスタート！
			ImgLoader.LoadStart( LoaderParaMax, ResSaveVersion, OnImgLoadEnd ) ;
			while ( ! ImgLoader.IsEnd() )
			{
				LoadingCnt = ImgLoader.GetLoadedCnt() ;
				yield return 1 ;
			}
			
			// Clear and destroy only after IsEnd, by which time OnImgLoadEnd has had its chance to
			// write "res_ver".
			ImgLoader.Clear() ;
			ImgLoader.DestroySelf() ;
			ImgLoader = null ;
			
			// 読み込み完了!
			LoadingCnt = 1 ;
			LoadingMax = 1 ;
			
			yield return new WaitForSeconds(0.5f);
			
			Loading1.SetActive( true ) ;
			Loading2.SetActive( true ) ;
			LoadingBar.SetActive( false ) ;
			
			sm.PushState( idx, Setup6State, null, null ) ;
		}
	}

	/**
	 * res_verは一度これで決着を付ける。ここで
	 * ここでロード中のやつも保存しちゃえwwww
	 */
	static public void OnImgLoadEnd( ResLoaderComponent ldr )
	{
		//	こっから出るならエラー
		string	list = Dynolib.ListToTsv( ldr.GetErrorFiles() ) ;
		// エラーがある場合は、新規は保存しない
		if ( list != null && list.Trim().Length > 0 )
		{
			// Any failed file leaves "res_ver" empty from Setup3State, so the next boot treats the
			// lists as unloaded and fetches them again.
			return ;
		}
		
		Debug.Log( ">>>>> Res Save Version !! :" + ResSaveVersion ) ;
		
		PlayerPrefs.SetString( "res_ver", ResSaveVersion.ToString() ) ;
		PlayerPrefs.Save() ;
	}

	private void Setup6State( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _Setup6State( idx, loop, dlv ) ) ;
	}
	/// <summary>
	/// Builds the player's game objects, waits three seconds, then shows the title screen through
	/// StandbyState.
	/// </summary>
	private IEnumerator _Setup6State( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			Player.SetupGameObject( false ) ;
			
			yield return new WaitForSeconds(3);
			
			sm.PushState( idx, StandbyState, null, null ) ;
 		}
	}

	// 終端状態 ------------------------------------------------------------

	private void StandbyState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _StandbyState( idx, loop, dlv ) ) ;
	}
	private IEnumerator _StandbyState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			// Entry frame: if the tutorial is finished and resources are fully saved, the
			// information page is pushed over this state, and weekly event quests are initialised.
			if ( loop == 0 )
			{
				// APIにて取得したお知らせ情報のポップアップ
				if( Player.IsTutorialEnd( false ) && PlayerPrefs.GetString( "res_ver" ).Length > 0 )
				{
					sm.PushState( idx, InformationState, null, null ) ;
				}

				WeeklyEventQuest.EntryInit() ;
				yield break ;
			}
			
			// Second frame: attaches NoticeComponent and shows the title screen. On the first boot
			// of the process it also starts the AP/BP timer and the arena bonus timer.
			if ( loop == 1 )
			{
				if ( KeepAliveInst.GetComponent( typeof( NoticeComponent ) ) == null )
				{
					KeepAliveInst.AddComponent( typeof( NoticeComponent ) ) ;
				}
				
				//座標表示を消す。(OFFになってたら)
				Loading1.SetActive( false ) ;
				Loading2.SetActive( false ) ;				
				
				// 乱数テーブルをシャッフルして置く
				UnityEngine.Random.seed = LocalTime.time ;

				// 初回起動
				if ( ! SceneBase.IsBooted )
				{
					// AP BPタイマーの初期化
					ApBpTimer apbp_timer = (ApBpTimer)KeepAliveInst.GetComponent( typeof( ApBpTimer ) ) ;
					// ApBpTimer was added to KeepAliveInst in _InitState on first boot, so this
					// cast finds it.
					apbp_timer.Init1st() ;
					
					// テンポラリデータの初期化
					Player.InitArenaBonusTimer() ;
				}

				// Back key is enabled only here on the success path; the loading states disable
				// it.
				AppLifecycleComponent.SetBackKeyEnable( true ) ;

				BlackOut.SetActive( false ) ;
				Loading1.SetActive( false ) ;
				Loading2.SetActive( false ) ;
				LoadingBar.SetActive( false ) ;
				LoadingText.SetActive( false ) ;
				TitleLogo.SetActive( true ) ;
				LogoEffect.SetActive( true ) ;				
				ButtonStart.SetActive( true ) ;
				
				SceneBase.SePlay.Play(  8 ) ;
				
				// ホームに戻ってきた時にNOAHを表示
				NoahHandler.ShowNoahView() ;
			}

			// クリック処理
			GameObject	clk = Clicker.Get() ;
			// The HSP button starts a login when there is no account or the member id is 0;
			// otherwise it opens the HSP page and the title screen stays.
			if ( clk == HspButton )
			{
				SceneBase.SePlay.Play( 6 ) ;
				if( IsNoHspAccount() || Player.HspMemberId == 0 )
				{
					// まだないよね出してない
					sm.PushState( idx, LoginState, null, null ) ;
				}
				else
				{
					// もうあるよね出してる
					HspController.LaunchGamePlusPage() ;
				}
				yield break;
			}
			// Every click other than the start button is ignored, so the state keeps waiting.
			if ( clk != ButtonStart ) { yield break ; }
			
			NoahHandler.CloseNoahView() ;
			
			ButtonStart.SetActive( false ) ;
			// Checks in order: no HSP account while a member id other than 0 is stored gives N11;
			// no account or id 0 goes back to LoginState; otherwise the channel is cleared and a
			// scene is picked.
			SceneBase.SePlay.Play(  4 ) ;
			
			// アカウントがなくて、ＩＤがあったら失敗
			if( IsNoHspAccount() && Player.HspMemberId != 0 )
			{
				// エラーは起こりません
				sm.PushState( idx, NetworkErrorDialogState, null, "N11" ) ;
				yield break ;
			}

			// アカウントを取り込んでいない場合も
			if( IsNoHspAccount() || Player.HspMemberId == 0 )
			{
				// ログインをやる
				sm.PushState( idx, LoginState, null, null ) ;
				yield break ;
			}
			
			// そうでなければスタート画面へ
			sm.PushNoneState( idx ) ;
			
			// ホーム画面へ戻る場合はここでチュートリアル終了チェック
			if ( SceneBase.IsBooted && Player.IsTutorialEnd( false ) )
			{
				// Returning here after an earlier boot with the tutorial done goes straight home
				// without resetting the display preferences below.
				SceneBase.IsForceBoot = false ;
				SceneChange( "03_Home" ) ;
				yield break ;
			}
			
			// Marks the process as booted, so a later return to this scene skips first-boot setup
			// in _InitState and StandbyState.
			SceneBase.IsBooted = true ;
			SceneBase.IsForceBoot = false ;
			
			// 端末内に保存された設定を元にして装備バナー表示を取込む
			Player.IsEquipAcceDispOff = false;
			// Display settings are read from preferences here because DeleteData and config rows
			// can change them between boots.
			if ( PlayerPrefs.GetString (IS_EQUIP_ACCE_DISP_OFF) == "1") {
				Player.IsEquipAcceDispOff = true;
			}
			
			// 端末内に保存された設定を元にして最強バナー表示を取込む
			HomeUiButtonAnimCtrl.IsRankingOff = false;
			if ( PlayerPrefs.GetString (IS_RANKING_DISP_OFF) == "1") {
				HomeUiButtonAnimCtrl.IsRankingOff = true;
			}

			// チュートリアル中はどのページから来ようがホーム画面へ飛ばしてチュートリアル動作
			if ( ! Player.IsTutorialEnd( true ) )
			{
				// A player with no characters replays the opening; otherwise the first quest's
				// progress picks the tutorial step. For example, progress 0 with count 1 and boss
				// 1 resumes at the boss kill, and progress 300 resumes at the equip step. A player
				// matching none of the conditions stays on this scene.
				Quest.SelectQuestId = 0 ;
				if( Player.CharacterNum == 0 )
				{
					// 檻に入れられてからチュートリアル
					SceneChange( "15_Opening", false );
					yield break;
				}
				else
				{
					// 始めを選択したあとのチュートリアル
					Debug.Log( "QUEST_PROCESS:" + Player.QuestProgress[ 0 ] );
					Debug.Log( "QUEST_ACHIEVE_NUM:" + Player.QuestProgressNum[ 0 ] ) ;
					
					if ( Player.QuestProgress[ 0 ] == 0 && Player.QuestProgressNum[ 0 ] == 1 && Player.QuestBoss[ 0 ] == 1 )
					{
						Debug.Log( "TUTORIAL:QUEST=100% BOSS:YES" ) ;
						
						Tutorial.Status = TutorialStatus.NO_06_09 ;
						Quest.UiStatus = QuestUiStatus.BOSS_KILL ;
						SceneChange( "04_Quest" ) ;
					}
					else if ( Player.QuestProgress[ 0 ] == 0 && Player.QuestProgressNum[ 0 ] == 1 && Player.QuestBoss[ 0 ] == 0 )
					{
						Debug.Log( "TUTORIAL:QUEST=100% BOSS:NO" ) ;
						
						Tutorial.Status = TutorialStatus.NO_06_04 ;
						Quest.UiStatus = QuestUiStatus.BOSS ;
						SceneChange( "04_Quest" ) ;
					}
					else if ( Player.QuestProgress[ 0 ] >= 500 )
					{
						Debug.Log( "TUTORIAL:QUEST=75% SYNTHESIS" ) ;
						// Resuming at the synthesis step resets the first equipment and card
						// levels, card experience and gold so that step starts from a fixed state.
						Player.EquipLevel[0, 0] = 1;
						Player.CardLevel[0] = 1 ;
						Player.CardExp[0] = 0 ;
						Player.Gold = 550;

						Tutorial.Status = TutorialStatus.NO_04_08 ;
						Quest.UiStatus = QuestUiStatus.QUEST ;
						SceneChange( "04_Quest" ) ;
					}
					else if ( Player.QuestProgress[ 0 ] >= 250 )
					{
						Debug.Log( "TUTORIAL:QUEST=25% EQUIP" ) ;
						// Resuming at the equip step clears one slot of the first equipment row.
						Player.EquipData[0, 3] = -1;
						
						Tutorial.Status = TutorialStatus.NO_02_06 ;
						Quest.UiStatus = QuestUiStatus.QUEST ;
						SceneChange( "04_Quest" ) ;
					}
					else if ( Player.QuestProgress[ 0 ] == 0 && Player.QuestProgressNum[ 0 ] == 0 )
					{
						Debug.Log( "TUTORIAL:QUEST=0% CODE=NO" ) ;
						
						Tutorial.Status = TutorialStatus.NO_01_01 ;
						Quest.UiStatus = QuestUiStatus.MAP ;
						SceneChange( "16_Tutorial" );
					}
				}
				yield break ;
			}
			else if( !Player.IsTutorialEnd( false ) )
			{
				// 初出撃後タイトルへ
				SceneChange( "16_TutorialAfterLoading" );
				yield break;
			}
			
			// 先にクエストの初回振り分け（1本目だけ）
			Player.QuestRelease[ 1 ] = 1 ;
			
			// 時々、イフ展開
			if ( Player.QuestRelease[ QuestMaster.CharacterAddition[ 0 ]+1 ] == 1 && Player.CharacterNum == 1 )
			{
				// The extra character movie plays when the quest after the first
				// character-addition point is released and the player has one character, or the
				// same holds for the second point with two characters.
				Player.makingCharcter = 1;
				SceneChange( "01_12_MakingMovieCharacter2", false );
			}
			else if( Player.QuestRelease[ QuestMaster.CharacterAddition[ 1 ]+1 ] == 1 && Player.CharacterNum == 2 )
			{
				Player.makingCharcter = 1;
				SceneChange( "01_12_MakingMovieCharacter2", false );
			}
			else
			{
				// Every other finished-tutorial player goes to the home scene.
				SceneChange( "03_Home" );
			}
		}
	}

	/**
	 * 起動側でエラーが発生した際の状態
	 * ※　この状態はエラーを解消しても自分は復帰しない
	 */
	private void ErrorStandbyState( int idx, uint loop, System.Object code )
	{
		// Entry frame sets up a dark screen with the back key enabled and raises the HSP button to
		// z 20 so it can still be used. This state never leaves on its own; the HSP button only
		// pushes LoginState when HSP has no member number.
		if ( loop == 0 )
		{
			BlackOut.SetActive( true ) ;
			Loading1.SetActive( false ) ;
			Loading2.SetActive( false ) ;
			
			LoadingBar.SetActive( false ) ;
			ButtonStart.SetActive( false ) ;
			
			// 新規登録が出来ないので上げておく
			ExtensionTransform.SetLocalPositionZ( HspButton.transform, 20.0f );
			
			// Androidの戻るキー・戻るボタンを使用可能にする
			AppLifecycleComponent.SetBackKeyEnable( true ) ;
		}

		// クリック処理
		GameObject	clk = Clicker.Get() ;
		if ( clk == HspButton )
		{
			SceneBase.SePlay.Play( 6 ) ;
			// Asks HSP directly for the member number instead of reading Player.HspMemberId, which
			// a failed login has set to -1.
			if( HspController.GetMemberNo() <= 0 )
			{
				// まだないよね出してない
				sm.PushState( idx, LoginState, null, null ) ;
			}
			else
			{
				// もうあるよね出してる
				HspController.LaunchGamePlusPage() ;
			}
		}
	}

	/**
	 * データを消去する
	 */
	public static void DeleteData()
	{
			// Deletes every preference, including "res_ver" and the values from config.tsv, then
			// saves a freshly initialised player. As a result, the next boot reloads every
			// resource list.
			PlayerPrefs.DeleteAll();
			DataMgr.ClearAll(  ) ;

			Player.Init( true ) ;
			Player.SaveAll();
	}

	/**
	 * データから取得した結果をセットするステート
	 */
	private void NewlyDataState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _NewlyDataState( idx, loop, dlv ) ) ;
	}
	/// <summary>
	/// Runs when the upload reply flags a new account: it copies the server's data into Player,
	/// restarts the queued image loads, rebuilds the game objects and saves before popping itself.
	/// </summary>
	private IEnumerator _NewlyDataState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			// With null data the state pops itself but the coroutine goes on after one frame, so
			// the cast and ReflectDataNewly below run with null.
			if ( dlv == null )
			{
				sm.PopState( idx ) ;
				yield return 1;
			}
			
			// APIからの結果をPlayerにセット
			Dictionary<string, object>	resp = ( Dictionary<string, object> )dlv ;
			Player.ReflectDataNewly( resp ) ;

			// 保持しているファイルをすべてロードする
			if ( ImgLoader != null  &&  ImgLoader.GetTotalCnt() > 0 )
			{
				// Starts the queued image files and suspends them a frame later, as in the
				// tutorial path of Setup5State.
				ImgLoader.LoadStart( LoaderParaMax, ResSaveVersion, OnImgLoadEnd ) ;
				yield return 1;
				
				// 仮止め
				ImgLoader.Suspend() ;
			}

			// すべての結果をレイアウトするメソッドを呼び出す
			Player.SetupGameObject( false ) ;			// ここでsetupする事でマップ情報更新
			
			yield return new WaitForSeconds(2);

			// ここで保存
			Player.SaveAll() ;
			// A failed immediate save shows the storage dialog with the friend code and leaves
			// this state on the channel.
			if ( ! DataMgr.SaveImmediate( 1 ) )
			{
				// 保存エラー
				sm.PushState( idx, StorageErrorDialogState, null, Player.FriendCode ) ;				
				yield break ;
			}
			
			// 自分を終了
			sm.PopState( idx ) ;
		}
	}

	/**
	 * データから取得した結果をロールバックするステート
	 */
	private void ReflectServerDataState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _ReflectServerDataState( idx, loop, dlv ) ) ;
	}
	private IEnumerator _ReflectServerDataState( int idx, uint loop, System.Object dlv )
	{
		// Copies the server's data over the local player for the install, rollback and
		// parameter-error replies, showing the loading marks around the copy.
		using( sm.Bind( idx ) )
		{
			// ロールバック中はサーバとの通信禁止
			DebugIsRollBack = true ;

			// No data means there is nothing to apply, so the state just pops.
			if( dlv == null ) {
				sm.PopState( idx ) ;
				yield break ;
			}
			
			Loading1.SetActive( true ) ;
			Loading2.SetActive( true ) ;
			
			// APIからの結果をPlayerにセット
			yield return 1 ;

			Dictionary<string, object>	resp = ( Dictionary<string, object> )dlv ;
			// Copying waits a frame so the loading marks are drawn first, and another frame after
			// it before they are hidden.
			Player.ReflectDataRollback( resp ) ;
			
			yield return 1 ;
			
			Loading1.SetActive( false ) ;
			Loading2.SetActive( false ) ;

			// 自分を終了
			sm.PopState( idx ) ;
		}
	}

	/**
	 * APIサーバへのアップロード後に行われる処理
	 */
	private void OnUploaded( bool is_success, Dictionary<string, object> resp )
	{
		DebugMsg = "OnUpload" ;

		Debug.Log( "upload is success = " + is_success ) ;

		// Called when the upload started in Setup4State finishes; a failed upload ends boot with
		// N12, and any other result passes the reply to UploadedState on channel 1.
		if ( ! is_success )
		{
			// エラー
			sm.PushState( 1, NetworkErrorDialogState, null, "N12" ) ;
			return ;
		}
		
		sm.PushState( 1, UploadedState, null, resp ) ;
	}

	private void UploadedState( int idx, uint loop, System.Object dlv )
	{
		// Entry frame picks the follow-up from reply_flag; loop 1 enables auto save, applies the
		// sound settings, registers remote notices and moves on to GrimoireLoadState.
		Dictionary<string, object>	resp = ( Dictionary<string, object> )dlv ;
		if ( loop == 0 )
		{
			APIResponseReply	reply_flag = (APIResponseReply)ExtensionDictionary.GetInt( resp, "reply_flag" ) ;
			// Friend code used in error codes; "___" when the reply has none.
			string friend_code = ExtensionDictionary.GetStr ( resp, "player.friend_code", "___");
			DebugMsg = "UpdatedState:" + reply_flag ;

			if ( reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE )
			{
				string msg = ExtensionDictionary.GetStr( resp, "mainte_msg", string.Empty ) ;
				sm.PushState( idx, MainteDialogState, null, msg ) ;
			}
			else if ( reply_flag == APIResponseReply.RESPONSE_REPLAY_NAM_ERROR )
			{
				// A new-account reply pushes NewlyDataState, which applies the data and saves.
				sm.PushState( idx, NewlyDataState, null, resp ) ;
			}
			else if ( reply_flag == APIResponseReply.RESPONSE_REPLAY_INSTALLATION )
			{
				// Install and rollback replies both go through ReflectServerDataState, which
				// overwrites local data with the server's.
				sm.PushState( idx, ReflectServerDataState, null, resp ) ;
			}
			else if ( reply_flag == APIResponseReply.RESPONSE_REPLAY_ROLLBACK )
			{
				sm.PushState( idx, ReflectServerDataState, null, resp ) ;
			}
			// jsonエラー
			else if ( reply_flag == APIResponseReply.RESPONSE_REPLAY_STATUS_ERROR )
			{
				sm.PushState( idx, LoginFailureDialogState, null, "05" + friend_code );
			}
// サーバで立て直しを行わなくなったので、第一引数はバリデーションエラー
			else if ( reply_flag == APIResponseReply.RESPONSE_REPLAY_PARAM_ERROR )
			{
				// ReflectServerDataState is pushed before the error dialog, so the two sit on the
				// channel with the dialog pushed last. Its code is 20 to 28 followed by the friend
				// code.
				sm.PushState( idx, ReflectServerDataState, null, resp);
				sm.PushState( idx, DataErrorDialogState, null, string.Empty + UnityEngine.Random.Range( 20, 29 ) + friend_code) ;
			}
			else if ( reply_flag == APIResponseReply.RESPONSE_REPLAY_SERVER_ERROR )
			{
				// Server errors show the login failure dialog with a code from 30 to 38 followed
				// by the friend code.
				sm.PushState( idx, LoginFailureDialogState, null, string.Empty + UnityEngine.Random.Range( 30, 39 )+ friend_code) ;
			}
			else
			{
				// A success (or any unlisted flag) applies the reply to Player here.
				Player.ReflectData( resp ) ;
			}
		}
		if ( loop == 1 )
		{
			AppLifecycleComponent.SetAutoSaveEnable( true ) ;

			// Nonzero Player.SoundBgm/SoundSe unmute music and effects; zero mutes them.
			if ( Player.SoundBgm != 0 ) { SceneBase.SoundPlay.MuteOff() ; }else{ SceneBase.SoundPlay.MuteOn() ; }
			if ( Player.SoundSe != 0 )  { SceneBase.SePlay.MuteOff() ; }else{ SceneBase.SePlay.MuteOn() ; }
			
			NoticeComponent.RegistRemoteNotice() ;
			
			sm.PushState( idx, GrimoireLoadState, null, null ) ;
		}
	}

	/**
	 * グリモアマスタロードステート(ここでキャラ制限処理を行う。)
	 */
	private void GrimoireLoadState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _GrimoireLoadState( idx, loop, dlv ) ) ;
	}
	private IEnumerator _GrimoireLoadState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			// Sends the player id to the grimoire API. Any failure here (N13 to N15) or a
			// maintenance reply stops boot with a dialog.
			APIConnecter	conn = APIConnecter.Create(  Const.HOUND_API_GRIMOIRE ) ;
			
			conn.AddField( "pid", string.Empty + Player.Pid ) ;
			
			yield return StartCoroutine( conn.connect(null) ) ;
			
			if ( conn.IsError() )
			{
				// エラーはおこりません
				sm.PushState( idx, NetworkErrorDialogState, null, "N13" ) ;
				yield break ;
			}
			
			Dictionary<string, object>	resp = conn.GetResponse() ;
			
			APIResponseReply	reply_flag = (APIResponseReply)ExtensionDictionary.GetInt( resp, "reply_flag" ) ;
			
			if ( reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE )
			{
				string msg = ExtensionDictionary.GetStr( resp, "mainte_msg", string.Empty ) ;
				sm.PushState( idx, MainteDialogState, null, msg ) ;
				
				yield break;
			}
			// えらーは起こりません
			if ( reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS )
			{
				// エラーは起こりません
				sm.PushState( idx, NetworkErrorDialogState, null, "N14" ) ;
				yield break;
			}
			
			// The "gacha_master2" list is parsed into GachaMaster2 after clearing it, so its
			// contents come only from this reply.
			List<Dictionary<string, object>> lst = ExtensionDictionary.GetList( resp, "gacha_master2" );

			//マスタの取得
			string path = Dynolib.GetDocumentPath() ;
			
			GachaMaster2.Clear() ;
			if ( ! GachaMaster2.Parse( lst, path ) )
			{
				// えらーは起こりません
				sm.PushState( idx, NetworkErrorDialogState, null, "N15" ) ;
				yield break;
			}
			
			// デバッグ用文字列。
			DebugMsg = "grimoire end" ;
			
			// キャラが0だったら保存しない (b2_loginが失敗です)
			if ( Player.CharacterNum <= 0 )
			{
				// With no characters, nothing is saved and boot returns to the title screen.
				sm.PushState( idx, StandbyState, null, null ) ;
				yield break;
			}

			// ここで話かえて保存
			Player.SaveAll() ;
			// Saves the player at once before the image loads begin; a storage failure shows the
			// storage dialog and stops here.
			if ( ! DataMgr.SaveImmediate( 1 ) )
			{
				// 保存エラー
				sm.PushState( idx, StorageErrorDialogState, null, Player.FriendCode ) ;				
				yield break ;
			}

			// Image resources load last, in Setup5State.
			sm.PushState( idx, Setup5State, null, null ) ;
		}
	}

	/**
	 * [ゲージ]update.loadingrate.csv
	 * @params now_cnt	このゲージの現在の数
	 * @params total_cnt	このゲージの最大値(now_cntがtotal_cntを超えた場合は無視される)
	 */
	private void LoadingProgress( float now_cnt, float total_cnt )
	{
		// Turns now/total into a ratio, clamps it at 1 and raises it to the power 0.7 so the early
		// part moves faster. For example, 5 of 20 gives 0.25 and then about 0.379. A total of 0 or
		// less leaves it at 0.
		float	p = 0.0f ;
		if ( total_cnt > 0.0f )
		{
			p = now_cnt / total_cnt ;
			if ( p > 1.0f ){ p = 1.0f ; }
			p = Mathf.Pow( p, 0.7f ) ;
		}
		
		// A full ratio snaps the gauge to 1 and shows "100"; a zero ratio snaps it to 0.
		if ( p >= 1.0f )
		{
			ExtensionTransform.SetLocalScaleX( LoadingGauge.transform, 1.0f );
			LoadingNum.GetComponent<TextMesh>().text =  "100" ;
		}
		else
		{
			if ( p <= 0.0f )
			{
				ExtensionTransform.SetLocalScaleX( LoadingGauge.transform, 0.0f );
			}
			else
			{
				Vector3	v = LoadingGauge.transform.localScale ;
				// Other values move the gauge a tenth of the way toward the target each frame.
				// From 0 toward 0.379 the first frame gives 0.0379, but the text shows the target
				// at once as "37.9".
				v.x = ( v.x * 9.0f + p ) / 10.0f ;
				LoadingGauge.transform.localScale = v ;
			}
			LoadingNum.GetComponent<TextMesh>().text =  string.Empty + ( p * 100.0f ).ToString( "N1" ) ;
		}
	}
	
	/**
	 * ダイアログを閉じるコルーチン
	 */
	protected override IEnumerator _CloseDialog()
	{
		// Plays the zoom-out animation and deactivates the dialog after half a second.
		Dialog.animation.Play( "Window_zoom_out" ) ;
		yield return new WaitForSeconds(0.5f);
		Dialog.SetActive( false );
	}

	private void DataErrorDialogState( int idx, uint loop, System.Object code )
	{
		StartCoroutine( _DataErrorDialogState( idx, loop, code ) ) ;
	}
	/// <summary>
	/// Entry frame opens the shared common dialog with the data error code. On the decide button it
	/// re-initialises the player, resets the save count to 0 and pops back to the state below.
	/// </summary>
	private IEnumerator _DataErrorDialogState( int idx, uint loop, System.Object code )
	{
		using( sm.Bind( idx ) )
		{
			if( loop == 0 )
			{
				//背景を暗くする
				BlackOut.SetActive( true ) ;
				Loading1.SetActive( false ) ;
				Loading2.SetActive( false ) ;
				
				LoadingBar.SetActive( false ) ;
				LoadingText.SetActive( false ) ;
			
				string	msg = "データ不整合が発生したため\nサーバから\nデータを復帰します。\nERROR:" + ((string)code) ;

				// The common dialog is created once and reused, so repeat errors only update its
				// text.
				if( CommonDialogInst == null ) CommonDialogInst = CommonDialog.Create(msg, true);
				CommonDialogInst.SetDetailText( msg ) ;
				CommonDialogInst.SetButtonActive( "cancelButton", false );
				CommonDialogInst.SetButtonActive( "Decide_Button_ON", true ) ;
				CommonDialogInst.SetDetailFontSize( 5.0f );
				CommonDialogInst.SetDetailAnchor( TextAnchor.MiddleCenter );
				CommonDialogInst.SetDetailAlignment( TextAlignment.Center );
				CommonDialogInst.OpenAnimation();

				CommonDialogInst.SetStatus( 0 ) ;
				SceneBase.SePlay.Play( 4 ) ;
				yield break;
			}

			GameObject	clk = Clicker.Get() ;
			if ( clk == null ) { yield break ; }

			if ( CommonDialogInst.IsDecideClick( clk ) )
			{
				CommonDialogInst.CloseAnimation() ;
				yield return new WaitForSeconds(1.0f) ;
				
				// Waits a second for the close animation before resetting and popping.
				Player.Init( false ) ;
				DataMgr.SetSaveCnt( 0 ) ;
				sm.PopState( idx ) ;

				yield break ;
			}
		}
	}

	/**
	 * ネットワークとかの切断が発生したことを知らせるダイアログ
	 */
	protected override void NetworkErrorDialogState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _NetworkErrorDialogState( idx, loop, dlv ) ) ;
	}
	private IEnumerator _NetworkErrorDialogState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			if ( loop == 0 )
			{
				// Callers pass codes such as "N01"; "N00" is shown when none is given. The only
				// way out is the cancel button, which closes the dialog and quits the app.
				string	code = "N00" ;
				if ( dlv != null ) { code = ( string )dlv ; }
				
				//背景を暗くする
				BlackOut.SetActive( true ) ;
				Loading1.SetActive( false ) ;
				Loading2.SetActive( false ) ;
				
				LoadingBar.SetActive( false ) ;

				LoadingText.SetActive( false ) ;
				ButtonStart.SetActive( false ) ;
				
				Dialog.SetActive( true ) ;
				Dialog.animation.Play( "Window_zoom_in" ) ;
				
				DialogButtonCancel.SetActive( true );
				DialogButtonMsg.SetActive( false );

				DialogText.GetComponent<TextMesh>().text = "ネットワークの接続に\n失敗しました。\n通信環境の良いところで\nアプリを再起動して下さい。\nERROR:" + code ;
				
				// Androidの戻るキー・戻るボタンを使用可能にする
				AppLifecycleComponent.SetBackKeyEnable( true ) ;
			}

			// The quit waits one second so the close animation can play.
			GameObject	clk_gobj = Clicker.Get() ;
			if( clk_gobj == DialogButtonCancel )
			{
				CloseDialog();
				yield return new WaitForSeconds(1);
				
				// 終了
				AppLifecycleComponent.Quit() ;
			}
		}
		yield break;
	}
	
	protected override void MainteDialogState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _MainteDialogState( idx, loop, dlv ) ) ;
	}
	private IEnumerator _MainteDialogState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			if ( loop == 0 )
			{
				string	msg = "ただいまメンテナンス中です" ;
				// A blank or missing message falls back to the default maintenance text.
				if ( dlv != null  &&  ( ( string )dlv ).Trim().Length > 0 ) { msg = ( string )dlv ; }
				
				//背景を暗くする
				BlackOut.SetActive( true ) ;
				Loading1.SetActive( false ) ;
				Loading2.SetActive( false ) ;
				
				LoadingBar.SetActive( false ) ;

				ButtonStart.SetActive( false ) ;
				
				Dialog.SetActive( true ) ;
				Dialog.animation.Play( "Window_zoom_in" ) ;
				
				DialogButtonCancel.SetActive( true );
				DialogButtonMsg.SetActive( false );

				DialogText.GetComponent<TextMesh>().text = msg ;
				
				// Androidの戻るキー・戻るボタンを使用可能にする
				AppLifecycleComponent.SetBackKeyEnable( true ) ;
			}

			GameObject	clk_gobj = Clicker.Get() ;
			if( clk_gobj == DialogButtonCancel )
			{
				// During maintenance, cancel quits the app after one second without playing the
				// close animation.
				yield return new WaitForSeconds(1);
				
				// maintenanceの時は終了
				AppLifecycleComponent.Quit() ;
			}
		}
		yield break;
	}

	private void MemoryErrorDialogState( int idx, uint loop, System.Object dlv )
	{
		// Shown when Dynolib reports too little usable memory; cancel closes it and falls back to
		// ErrorStandbyState.
		if ( loop == 0 )
		{
			//背景を暗くする
			BlackOut.SetActive( true ) ;
			Loading1.SetActive( false ) ;
			Loading2.SetActive( false ) ;
			
			LoadingBar.SetActive( false ) ;
			ButtonStart.SetActive( false ) ;
			
			Dialog.SetActive( true ) ;
			Dialog.animation.Play( "Window_zoom_in" ) ;
			
			DialogButtonCancel.SetActive( true );
			DialogButtonMsg.SetActive( false );

			DialogText.GetComponent<TextMesh>().text = "アプリを実行するための\nメモリー領域が足りません\n\nお使いのスマートフォンの\n再起動後、再度ご確認ください" ;
			
			// Androidの戻るキー・戻るボタンを使用可能にする
			AppLifecycleComponent.SetBackKeyEnable( true ) ;
		}
			
		GameObject	clk = Clicker.Get() ;
		
		if ( clk == DialogButtonCancel )
		{
			// ErrorStandbyState takes over the dark screen and back key from here.
			CloseDialog();
			sm.PushState( idx, ErrorStandbyState, null, null ) ;
			return ;
		}
	}

	private void StorageErrorDialogState( int idx, uint loop, System.Object dlv )
	{
		if ( loop == 0 )
		{
			//背景を暗くする
			BlackOut.SetActive( true ) ;
			Loading1.SetActive( false ) ;
			Loading2.SetActive( false ) ;
			
			LoadingBar.SetActive( false ) ;
			ButtonStart.SetActive( false ) ;
			
			Dialog.SetActive( true ) ;
			Dialog.animation.Play( "Window_zoom_in" ) ;
			
			DialogButtonCancel.SetActive( true );
			DialogButtonMsg.SetActive( false );

			string	fc = "アプリを実行するための\n保存領域が足りません" ;
			// The friend code passed by the save steps is appended to the message.
			if ( dlv != null ) { fc += ( string )dlv ; }
			DialogText.GetComponent<TextMesh>().text = fc ;
			
			// Androidの戻るキー・戻るボタンを使用可能にする
			AppLifecycleComponent.SetBackKeyEnable( true ) ;
		}
			
		GameObject	clk = Clicker.Get() ;
		
		if ( clk == DialogButtonCancel )
		{
			CloseDialog();
			sm.PushState( idx, ErrorStandbyState, null, null ) ;
			return ;
		}
	}
	
	/// <summary>
	/// Shown when update.csv reports a newer version than the literal 2.9.
	/// </summary>
	private void AppVersionUpDialog( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _AppVersionUpDialog( idx, loop, dlv ) ) ;
	}
	private IEnumerator _AppVersionUpDialog( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			if ( loop == 0 )
			{
				//背景を暗くする
				BlackOut.SetActive( true ) ;
				Loading1.SetActive( false ) ;
				Loading2.SetActive( false ) ;
				
				LoadingBar.SetActive( false ) ;
				ButtonStart.SetActive( false ) ;
				
				Dialog.SetActive( true ) ;
				Dialog.animation.Play( "Window_zoom_in" ) ;
				
				DialogButtonCancel.SetActive( true );
				DialogButtonMsg.SetActive( false );

				DialogText.GetComponent<TextMesh>().text = "最新版を\nダウンロードしてください" ;
				
				// Androidの戻るキー・戻るボタンを使用可能にする
				AppLifecycleComponent.SetBackKeyEnable( true ) ;
			}

			GameObject	clk_gobj = Clicker.Get() ;
			
			if ( clk_gobj == DialogButtonCancel )
			{
				// Pushes a null state to stop further updates on this channel, closes the dialog,
				// and a second later opens the URL stored in "app_version_up_scheme", which
				// config.tsv can set.
				sm.PushState( idx, null, null, null ) ;
				CloseDialog();
				yield return new WaitForSeconds(1);
				
				AppLifecycleComponent.SetBackKeyEnable( true ) ;
				
				// アップデート先のURLがres_cacheにあるので、そこに飛ぶ
				string	scheme = PlayerPrefs.GetString( "app_version_up_scheme" ) ;
				Application.OpenURL( scheme ) ;
			}
		}
	}

	private void LoginFailureDialogState( int idx, uint loop, System.Object dlv )
	{
		// The code passed in (for example "002" or "05" followed by the friend code) is shown
		// after "ERROR:"; cancel falls back to ErrorStandbyState.
		if ( loop == 0 )
		{
			//背景を暗くする
			BlackOut.SetActive( true ) ;
			Loading1.SetActive( false ) ;
			Loading2.SetActive( false ) ;
			
			LoadingBar.SetActive( false ) ;
			ButtonStart.SetActive( false ) ;
			
			Dialog.SetActive( true ) ;
			Dialog.animation.Play( "Window_zoom_in" ) ;
			
			DialogButtonCancel.SetActive( true );
			DialogButtonMsg.SetActive( false );

			DialogText.GetComponent<TextMesh>().text = "ログイン認証に失敗しました。\n新たなゲストログインや\n再インストール等行わず\nサポートまでメールしてください。\nhelp@game-support.example\n\nERROR:" + ( string )dlv ;
			
			// Androidの戻るキー・戻るボタンを使用可能にする
			AppLifecycleComponent.SetBackKeyEnable( true ) ;
		}
			
		GameObject	clk = Clicker.Get() ;
		
		if ( clk == DialogButtonCancel )
		{
			CloseDialog();
			sm.PushState( idx, ErrorStandbyState, null, null ) ;
			return ;
		}
	}

	private void KakuninLoadResourceState( int idx, uint loop, System.Object dlv )
	{
		// Shows the file name in the dialog with both buttons hidden, so this state offers no way
		// out by click.
		if ( loop > 0 ) { return; }
		
		string	fl_name = ( string )dlv ;
		
		//背景を暗くする
		BlackOut.SetActive( false );
		Loading1.SetActive( false ) ;
		Loading2.SetActive( false ) ;
		
		LoadingBar.SetActive( false ) ;
		ButtonStart.SetActive( false ) ;
		
		Dialog.SetActive( true ) ;
		Dialog.animation.Play( "Window_zoom_in" );

		DialogButtonCancel.SetActive( false );
		DialogButtonMsg.SetActive( false );

		DialogText.GetComponent<TextMesh>().text = "["+fl_name+"]" ;
	
		Debug.Log( "file not found. " + Const.HOUND_RESOURCE_DIR + "/" + fl_name ) ;
	}
	
	private void DebugPopupState( int idx, uint loop, System.Object dlv )
	{
		// Shows the text passed in, with only the cancel button visible; this state has no click
		// handling.
		if ( loop > 0 ) { return ; }
		
		Dialog.SetActive( true ) ;
		Dialog.animation.Play( "Window_zoom_in" );

		DialogButtonCancel.SetActive( true );
		DialogButtonMsg.SetActive( false );

		DialogText.GetComponent<TextMesh>().text = ( string )dlv ;
	
		Debug.Log( ( string )dlv ) ;
	}
	
	/**
	 * 読み込み中のTIPS(オレンジの猫とか説明部分)のローテーションを行う
	 */
	private void RotateLoadingTips()
	{
		// Tips change every 8 seconds of the hour: at minute 12 second 30 the slot is 750 / 8 =
		// 93, and the text is refreshed only when the slot number changes.
		if ( LoadingTipsRotation < 0 ) { return ; }
		
		int	rot = ( System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second ) / 8 ;
		if ( LoadingTipsRotation == rot ) { return ; }
		
		LoadingTipsRotation = rot ;
		
		LoadingText.GetComponent<TextMesh>().text = Tutorial.GetTips() ;
		
	}
	
	/**
	 * アカウントが存在していないか
	 */
	private bool IsNoHspAccount()
	{
		// With HSP skip on in a debug build, an account always counts as present.
		if( Const.IsDebugBuild() && DebugIsHspSkip )
		{
			return false;
		}

		if( HspController.GetMemberNo() <= 0 )
		{
			return true;
		}
		return false;
	}
	
	/**
	 * 画面遷移が始まった際のコールバック
	 */
	void OnSceneChange () {
		// Marks the info page as read and undoes the NeverSleep set in _InitState, so the device's
		// own sleep setting applies again after this scene.
		PlayerPrefs.SetString(Boot.PREINFO_READ_KEY, "IS_READ");
		
		// 画面がオフにならないように設定しちゃうのは良くないので、ここではきちんと設定を戻す
		Screen.sleepTimeout = SleepTimeout.SystemSetting ;
	}
	
	private void SceneChange( string scene_name, bool use_loading = true )
	{
		// Every scene change from this class goes through here, with the loading screen unless
		// use_loading is false.
		PerformSceneChange( scene_name, true, use_loading ) ;
	}
}
