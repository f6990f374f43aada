/*
 * Wraps Android native objects that schedule and clear local notifications and register for remote
 * ones, and sends the registration result to the server. Awake creates the native objects once
 * into static fields shared by every instance. Enable and Start clear pending local notifications,
 * while pause and disable clear them and then book AP and BP recovery reminders. Each static call
 * does nothing while its native object is null and ignores any exception thrown from the native
 * side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class NoticeComponent : MonoBehaviour {

	[DllImport("__Internal")]
	private static extern void Notification_Cancel_All();

	//ローカル通知用
	private static AndroidJavaObject nativeObjLocal;
	//リモート通知用
	private static AndroidJavaObject nativeObjRemote = null;
	
	/// <summary>
	/// リモート通知登録
	/// </summary>
	public static void RegistRemoteNotice() {
		if ( nativeObjRemote != null)
		{
            try {
			    nativeObjRemote.CallStatic("register", new object[] { "YOUR_SENDER_ID" });	//SENDER_ID
            } catch{}
		}
	}
	
	/// <summary>
	/// ノーティスクリア
	/// </summary>
	public static void ClearNotice() {
		if ( nativeObjLocal != null)
		{
            try {
                nativeObjLocal.CallStatic("cancelAll");
            } catch{}
		}
	}
	
	/// <summary>
	/// ノーティス表示(n秒後)
	/// </summary>
	public static void BookNotice(string msg, int after_tm)
	{
		if ( nativeObjLocal != null)
		{
            try {
                // after_tm is passed straight through as the delay, described as seconds, so 300
                // books the message five minutes later.
                nativeObjLocal.CallStatic("register", new object[] { msg, after_tm });
            } catch{}
		}
	}
	
	void OnEnable() {
        Debug.Log("//======================================================================");
        Debug.Log(" NoticeComponent OnEnable");
        Debug.Log("//======================================================================");
        ClearNotice();
	}
	
	void Awake () 
	{
        if( nativeObjLocal == null ) {
		    nativeObjLocal = new AndroidJavaObject("com.quaronex.hound.LocalNotificationReceiver");
        }
		
		if ( nativeObjRemote == null)
		{
			nativeObjRemote = new AndroidJavaObject("com.quaronex.hound.GCMIntentService");
		}
	}
	
	void Start () {
		Debug.Log("//======================================================================");
		Debug.Log(" NoticeComponent Start");
		Debug.Log("//======================================================================");
		ClearNotice();
	}
	
	void Update () {
	}
	
	/// <summary>
	/// Runs on both pause and resume because pauseStatus is not checked, so resuming also clears
	/// and rebooks the reminders.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		Debug.Log("//======================================================================");
		Debug.Log(" NoticeComponent OnApplicationPause");
		Debug.Log("//======================================================================");
		ClearNotice();
		ApBpNotice();
	}
	
	void OnDisable() {
		Debug.Log("//======================================================================");
		Debug.Log(" NoticeComponent OnDisable");
		Debug.Log("//======================================================================");
		ClearNotice();
		ApBpNotice();
	}

	/// <summary>
	/// AP/BP回復時ローカルノーティス行う
	/// </summary>
	private void ApBpNotice() {
		// Books nothing unless the option equals 1; each reminder is booked only when its
		// remaining time is positive, e.g. AP full in 600 with BP already full (0) books only the
		// AP message.
		if( Player.OptionNoticeApBp == 1 ) {
			int remind = Player.GetApMaxTimeRemaind();
			if( remind > 0 ) {
				BookNotice("APが回復しています。今すぐクエストへ！", remind);
			}
			remind = Player.GetBpMaxTimeRemaind();
			if( remind > 0 ) {
				BookNotice("BPが回復しています。今すぐ闘技場へ！", remind);
			}
		}
	}
	
	/// <summary>
	/// Sends the RemoteNoticeToken information to the API.
	/// </summary>
	/// <param name='registrationId'>
	/// Registration identifier.
	/// </param>
	private void OnRegisteredCallJava(string registrationId){
		StartCoroutine (_APICall (registrationId));
	}
	
	/// <summary>
	/// Sends the RemoteNoticeToken to the API.
	/// </summary>
	/// <param name='registrationId'>
	/// Registration identifier.
	/// </param>
	private void OnUnregisteredCallJava(string registrationId){
		// Passes null rather than the id, so the request carries pid only and no token field.
		StartCoroutine (_APICall (null));
	}
	
	/// <summary>
	/// Connect to API.
	/// </summary>
	IEnumerator _APICall(string remoteNoticeToken) {
		Debug.Log ("DeviceTokenRegister: " + remoteNoticeToken);
		
		APIConnecter apiConn = APIConnecter.Create (Const.HOUND_API_DEVICE_TOKEN_REGISTER);
		
		apiConn.AddField ("pid", "" + Player.Pid);
		
		if (remoteNoticeToken != null) {
			apiConn.AddField("remote_notice_token", "" + remoteNoticeToken);
		}

		// Waits until the connection coroutine finishes; null is passed as its argument.
		yield return StartCoroutine(apiConn.connect(null));
	}
}
