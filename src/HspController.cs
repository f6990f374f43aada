/*
 * Drives login through the HSP SDK and turns its callbacks into five caller-supplied actions. Init
 * must run first: it creates the single instance, sets the SDK configuration and registers that
 * instance for logout and account-reset notices. SetListener then stores the actions, and Login
 * picks window, silent or guest login with the instance as result handler. OnLogin retries failed
 * silent logins, then falls back to window mode. When the member number differs from the expected
 * one, it logs out instead, and OnAfterLogout logs in again while a retry is pending.
 */
using HSPNative;
using HSPUI;
using System;
using UnityEngine;

/// <summary>
/// L-SDK核
/// </summary>
public class HspController : HSPCore.HSPLoginCB, HSPCore.HSPAfterLogoutListener, HSPCore.HSPBeforeResetAccountListener, HSPCore.HSPAfterLoginListener {

	private const int RETRY_MAX = 3;
	
	private System.Action OnHspLogin;

	private System.Action OnHspLoginCancel;

	private System.Action OnHspLoginFail;

	private System.Action OnHspLogout;

	private System.Action OnHspReset;

	private int RetryCnt;

	private bool IsForceGuestMode = false;

	/// <summary>
	/// Member number the login must match; a value of 0 or below, such as the default -1 from
	/// Login, skips the check.
	/// </summary>
	private long PoolHspMemberNo;

	private bool IsLoginWindowMode = true;

	/// <summary>
	/// Exposed through GetLoginType: -1 before any Login, 0 for window login of a new account, 1
	/// for silent member login, 2 for guest, and 100 after falling back to window mode.
	/// </summary>
	private int LoginType = -1;
	
	private HspController() {
	}

	private static HspController sInst = null;

	// ------------------------------------------------------------
	// override
	// ------------------------------------------------------------

	/// <summary>
	/// 認証成功
	/// </summary>
	public void OnAfterLogin() {

		if(OnHspLogin != null) {
			OnHspLogin();
		}
	}

	/// <summary>
	/// アカウント削除
	/// </summary>
	public void OnBeforeResetAccount() {

		if(OnHspReset != null) {
			OnHspReset();
		}

	}

	/// <summary>
	/// ログアウト成功
	/// </summary>
	public void OnAfterLogout() {
		// A logout caused by a member-number mismatch in OnLogin leaves RetryCnt above 0, so it
		// turns into a fresh login rather than a logout notice.
		if(RetryCnt > 0) {
			//再ログイン
			HSPCore.GetInstance().Login(IsLoginWindowMode, this, null);
			return;
		}

		if(OnHspLogout != null) {
			OnHspLogout();
		}
	}

	/// <summary>
	/// ログイン結果通知
	/// </summary>
	/// <param name="result"></param>
	/// <param name="is_playable"></param>
	public void OnLogin(HSPResult result, bool is_playable) {

		//--------------------
		//キャンセルされたら
		//--------------------
		if(result == null || result.GetCode() == 16389) {
			// A null result or result code 16389 takes this path. The callbacks here are invoked
			// without null checks, so SetListener must have supplied them.
			RetryCnt = 0;

			OnHspLoginCancel();
			return;
		}

		//成功かどうか
		bool is_success = true;
		//IDが変わったか
		bool is_changed = false;
		if(result.IsSuccess()) {
			//引き継ぎIDの変更チェック
			if(PoolHspMemberNo > 0L && PoolHspMemberNo != HSPCore.GetInstance().GetMemberNo()) {
				is_success = false;
				is_changed = true;
			}
		}
		else {
			is_success = false;
		}

		//成功時
		if(is_success) {
			RetryCnt = 0;
			
			OnHspLogin();
			return;
		}

		//--------------------
		//失敗の場合
		//--------------------

		//ログインウィンドウ経由ならそのまま終了（リトライなし）
		if(IsLoginWindowMode) {
			RetryCnt = 0;
			OnHspLoginFail();
			return;
		}

		//一定数失敗したらウィンドウモードに切り替える
		if(RetryCnt == RETRY_MAX) {
			IsLoginWindowMode = true;
			LoginType = 100;
		}

		RetryCnt++;

		Debug.Log("Login Retry : " + RetryCnt);

		//IDが変わってしまったらログアウトする
		if(!is_changed){
			// Retries use the window-flag overload, so a failed guest login is retried through
			// this call rather than the guest provider.
			HSPCore.GetInstance().Login(IsLoginWindowMode, this, null);
		}
		else {
			HSPCore.GetInstance().Logout(null);
		}

	}

	/// <summary>
	/// With RetryCnt at 0, a later logout goes to OnHspLogout instead of a re-login, and the
	/// member-number check is switched off.
	/// </summary>
	public void Clear() {
		PoolHspMemberNo = 0L;
		RetryCnt = 0;
	}

	// ------------------------------------------------------------
	// static
	// ------------------------------------------------------------ 

	/// <summary>
	/// 初期化
	/// </summary>
	public static void Init() {

		if(sInst != null) {
			return;
		}

		//---------------
		//作成
		//---------------
		sInst = new HspController();

		HSPConfiguration.LaunchingZone = HSPLaunchingZoneType.HSP_LAUNCHING_ZONE_TRIAL;
		HSPConfiguration.MarketCode = "JA";

		if(Const.IsDebugBuild()) {
			HSPConfiguration.LogLevel = HSPLogLevelType.HSP_LOG_LEVEL_INFO;
		}
		else {
			HSPConfiguration.LogLevel = HSPLogLevelType.HSP_LOG_LEVEL_OFF;
		}

		HSPConfiguration.UseUiForMaintenance = false;
		HSPConfiguration.UseUiForVersionCheck = false;
		HSPConfiguration.UseUiForWelcomeMessage = true;

		HSPCore.CreateInstance(0, "YOUR_SECRET_KEY", "2.9.0");

		//再ログイン用
		HSPCore.GetInstance().AddAfterLogoutListener(sInst);
		HSPCore.GetInstance().AddBeforeResetAccountListener(sInst);
	}

	/// <summary>
	/// 監視登録
	/// </summary>
	public static void SetListener(
		System.Action on_login,
		System.Action on_login_cancel,
		System.Action on_login_fail,
		System.Action on_logout,
		System.Action on_reset
	) {

		if(sInst == null) {
			return;
		}

		sInst.OnHspLogin = on_login;
		sInst.OnHspLoginCancel = on_login_cancel;
		sInst.OnHspLoginFail = on_login_fail;
		sInst.OnHspLogout = on_logout;
		sInst.OnHspReset = on_reset;
	}

	/// <summary>
	/// ログイン
	/// </summary>
	public static void Login(bool is_member_login, long pool_hsp_member_no = -1) {

		// Requires Init, since sInst is used without a null check. A negative pool number means a
		// new account and forces window mode.
		sInst.PoolHspMemberNo = pool_hsp_member_no;

		//ハンゲ認証
		if(is_member_login) {

			//新規アカウント作成時はウィンドウモードで認証
			if(pool_hsp_member_no < 0) {
				sInst.LoginType = 0;
				sInst.IsLoginWindowMode = true;
			}
			//ゲストログイン有りのハンゲ認証
			else {
				sInst.LoginType = 1;
				sInst.IsLoginWindowMode = false;
			}

			Debug.Log("HSP lanching zone : " + HSPConfiguration.GetInstance().GetLaunchingZone());

			HSPCore.GetInstance().Login(sInst.IsLoginWindowMode, sInst, null);
		}
		//ハンゲ以外の認証
		else {
			sInst.LoginType = 2;
			sInst.IsLoginWindowMode = false;

			Debug.Log("HSP lanching zone : " + HSPConfiguration.GetInstance().GetLaunchingZone());

			HSPCore.GetInstance().Login(HSPCore.HSPOAuthProviderType.HSP_PROVIDER_GUEST, sInst, null);
		}
	}

	/// <summary>
	/// HSP-IDを取得
	/// </summary>
	/// <returns></returns>
	public static long GetMemberNo() {
		// -1 means the SDK instance has not been created yet.
		if(HSPCore.GetInstance() == null) {
			return -1;
		}

		return HSPCore.GetInstance().GetMemberNo();
	}

	public static void Logout() {
		HSPCore.GetInstance().Logout(null);
	}

	/// <summary>
	/// 毎回ログインかけるので必要ない
	/// </summary>
	public static void Resume() {
	}

	/// <summary>
	/// GamePlusページを開く
	/// </summary>
	public static void LaunchGamePlusPage() {

		var plus_uri = HSPUiFactory.GetUiUri("gameplus");

		HSPUiLauncher.GetInstance().Launch(plus_uri);
	}

	/// <summary>
	/// L-SDKに存在しない機能
	/// </summary>
	public static void Reset() {
	}

	/// <summary>
	/// L-SDKに存在しない機能（ダミー）
	/// </summary>
	/// <returns></returns>
	public static string GetUniqueDeviceID() {
		return string.Empty;
	}

	/// <summary>
	/// HSP State
	/// </summary>
	public static HSPCore.HSPState GetState() {
		return HSPCore.GetInstance().GetState();
	}

	public static int GetLoginType() {

		if(sInst == null) {
			return -1;
		}

		return sInst.LoginType;
	}
}
