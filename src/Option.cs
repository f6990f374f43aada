/*
 * Runs an options scene with sound, notice and help entries plus a title button, all driven by the
 * object that Clicker reports in Update. Update handles the controls inside the settings window
 * first. It then returns while the settings window, help or blackout is showing, so the entry
 * buttons react only from the top view. Sound and notice share the same two panes and On/Off
 * objects, and OptionNo decides what each toggle changes. Each toggle flips a Player value between
 * 0 and 1 and stores it through DataMgr, while notice flags go to the server only when the window
 * is cancelled. Help fades the view, shows a web view, and returns through CloseHelp from either
 * the page's "close" message or the top menu's back hook.
 */
using jp.co.quaronex.common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Option : SceneBase {
	public TopMenu TopMenuObject;
	public GameObject TopMenuBottom;

	public GameObject ButtonSound;
	public GameObject ButtonNotice;
	public GameObject ButtonHelp;
	public GameObject BlackOut1;
	public GameObject BlackOut2;

	public GameObject OptionTop;
	public GameObject OptionSetting;
	public GameObject OptionSettingCancel;
	public GameObject Option1Pane;
	public GameObject Option2Pane;
	public GameObject Option1ButtonLeft;
	public GameObject Option1ButtonRight;
	public GameObject Option1On;
	public GameObject Option1Off;
	public GameObject Option2ButtonLeft;
	public GameObject Option2ButtonRight;
	public GameObject Option2On;
	public GameObject Option2Off;
	public GameObject OptionTxtBgm;
	public GameObject OptionTxtSe;
	public GameObject OptionIconAp;
	public GameObject OptionIconBp;
	public GameObject OptionTxtApBpMax;
	public GameObject OptionTxtEventInfo;
	/// <summary>
	/// Mode values for OptionNo: they select whether the Option1/Option2 buttons act on BGM/SE or
	/// on the two notice flags.
	/// </summary>
	private static int OPTION_NO_SOUND = 0;
	private static int OPTION_NO_NOTICE = 1;
	private int OptionNo = OPTION_NO_SOUND;
	
	public GameObject HelpTop;
	public GameObject HelpBg;
	public GameObject HelpInvite1;
	public GameObject HelpInvite2;
	public GameObject HelpInvite3;

	public GameObject ButtonTitle;

    public WebViewObject WebViewObject;
	
	// Initialize the scene
	override protected void Awake() {
		base.Awake();
        // The callback gets string messages from the page: "on_error" loads a bundled error page,
        // "close" leaves help, and "on_browse,<url>" opens the url outside the app.
        this.WebViewObject.Init(
			(msg) => {
				Debug.LogWarning(msg);
				if (msg.CompareTo("on_error") == 0)
				{
					string base_url = "errors/errors_help.html";
					base_url = System.IO.Path.Combine("file:///android_asset", base_url);
					this.WebViewObject.LoadHTML(base_url);
				}
				if (msg.CompareTo("close") == 0)
				{
					SePlay.Play(5);
					CloseHelp();
					TopMenuBottom.SetActive(true);
					// Help was closed by the page rather than by the back key, so the one-shot
					// back hook set in OpenHelp is cleared here; otherwise a later back press
					// would still run CloseHelp.
					TopMenuObject.ClearButtonBackHookOneShot();
				}
				// The message is split at every comma and only msgs[1] is opened, so a url keeps
				// only the text up to its first comma.
				string[] msgs = msg.Split(","[0]);
				if (msgs.Length>=2 && msgs[0].CompareTo("on_browse") == 0)
				{
					UnityEngine.Application.OpenURL(msgs[1]);
				}
			});
	}

	//Initialize the state in the scene
	IEnumerator Start() {
		Player.SetHistory(Application.loadedLevelName , false);
		Player.HideGameObject();

		OptionTop.SetActive(false);

		SceneChangeBg.SetActive(true);
		SceneChangeBg.animation.Play("Default_fadeout");
		Loading1.SetActive(false);
		Loading2.SetActive(false);
		
		// Waits for the fade-out before hiding the fade object and showing the option top.
		yield return new WaitForSeconds(0.3f);
		SceneChangeBg.SetActive(false);
		
		OptionTop.SetActive(true);
		// BGM track 0 is started only when another track, or none, is playing, so music that is
		// already running carries on without a restart.
		if (SoundPlay.isPlayingIndex() != 0) {
			SoundPlay.Play(0);
		}
	}

	// Update is called once per frame
	void Update() {
		GameObject g = Clicker.Get();
		if (g == null)
		{
			return;
		}

		if (g == ButtonTitle) {
			// Back-key handling is enabled before the back press is forced, so the title button
			// follows the same path as the device back key.
			AppLifecycleComponent.SetBackKeyEnable(true);
			AppLifecycleComponent.ForceBackKey();
		}
		else if (g == OptionSettingCancel) {
			// Notice flags are posted once, when the window closes, rather than on each toggle;
			// the sound mode needs no post.
			if (OptionNo == OPTION_NO_NOTICE) {
				PostNoticeFlag();
			}
			SePlay.Play(5);
			CloseOption();
		}
		else if (g == Option1ButtonLeft || g == Option1ButtonRight) {
			SePlay.Play(6);
			if (OptionNo == OPTION_NO_SOUND) {
				// (x+1)%2 flips between 0 and 1: 1 becomes 0 and 0 becomes 1. The left and right
				// buttons do the same thing.
				Player.SoundBgm = (Player.SoundBgm+1) % 2;
				SetSoundBgm();
			}
			else if (OptionNo == OPTION_NO_NOTICE) {
				Player.OptionNoticeApBp = (Player.OptionNoticeApBp+1) % 2;
				SetNoticeApBp();
			}
		}
		else if (g == Option2ButtonLeft || g == Option2ButtonRight) {
			SePlay.Play(6);
			if (OptionNo == OPTION_NO_SOUND) {
				Player.SoundSe = (Player.SoundSe+1) % 2;
				SetSoundSe();
			}
			else if (OptionNo == OPTION_NO_NOTICE) {
				Player.OptionNoticeEventInfo = (Player.OptionNoticeEventInfo+1) % 2;
				SetNoticeEventInfo();
			}
		}

		// These checks come after the window controls, so the entry buttons below are ignored
		// while the window, help or blackout is showing.
		if (OptionSetting.activeSelf == true) {
			return;
		}

		if (HelpTop.activeSelf == true) {
			return;
		}

		if (BlackOut1.activeSelf == true) {
			return;
		}

		if (g == ButtonSound) {
			SePlay.Play(4);
			OptionNo = OPTION_NO_SOUND;
			OpenSound();
		}
		else if (g == ButtonNotice) {
			SePlay.Play(4);
			OptionNo = OPTION_NO_NOTICE;
			OpenNotice();
		}
		else if (g == ButtonHelp) {
			ButtonTitle.SetActive(false);
			SePlay.Play(4);
			StartCoroutine(OpenHelp());
		}
		
	}
	
	/// <summary>
	/// With use_play false, a setting of 1 does not unmute, so the sound is not switched back on
	/// just by opening the window; a setting of 0 still mutes. Either way the value is written to
	/// DataMgr.
	/// </summary>
	void SetSoundBgm(bool use_play = true) {
		if (Player.SoundBgm == 1) {
			Option1On.SetActive(true);
			Option1Off.SetActive(false);
			if (use_play) {
				SoundPlay.MuteOff();
			}
			DataMgr.SetInt("SoundBgm", 1);
		}
		else {
			Option1On.SetActive(false);
			Option1Off.SetActive(true);
			SoundPlay.MuteOn();
			DataMgr.SetInt("SoundBgm", 0);
		}
	}
	
	void SetSoundSe(bool use_play = true) {
		if (Player.SoundSe == 1) {
			Option2On.SetActive(true);
			Option2Off.SetActive(false);
			if (use_play) {
				SePlay.MuteOff();
			}
			DataMgr.SetInt("SoundSe", 1);
		}
		else {
			Option2On.SetActive(false);
			Option2Off.SetActive(true);
			SePlay.MuteOn();
			DataMgr.SetInt("SoundSe", 0);
		}
	}

	void OpenSound() {
		Option1Pane.SetActive(true);
		Option2Pane.SetActive(true);
		BlackOut1.SetActive(true);
		OptionSetting.SetActive(true);
		OptionSetting.animation.Play("Window_zoom_in");
		OptionTxtBgm.SetActive(true);
		OptionTxtSe.SetActive(true);
		OptionIconAp.SetActive(false);
		OptionIconBp.SetActive(false);
		OptionTxtApBpMax.SetActive(false);
		OptionTxtEventInfo.SetActive(false);

		// Passes false so that opening the window only shows the current state.
		SetSoundBgm(false);
		SetSoundSe(false);
	}

	void SetNoticeApBp() {
		if (Player.OptionNoticeApBp == 1) {
			Option1On.SetActive(true);
			Option1Off.SetActive(false);
			DataMgr.SetInt("NoticeApBp", 1);
		}
		else {
			Option1On.SetActive(false);
			Option1Off.SetActive(true);
			DataMgr.SetInt("NoticeApBp", 0);
		}
	}
	
	void SetNoticeEventInfo() {
		if (Player.OptionNoticeEventInfo == 1) {
			Option2On.SetActive(true);
			Option2Off.SetActive(false);
			DataMgr.SetInt("NoticeEventInfo", 1);
		}
		else {
			Option2On.SetActive(false);
			Option2Off.SetActive(true);
			DataMgr.SetInt("NoticeEventInfo", 0);
		}
	}

	/// <summary>
	/// Sends the player id together with both notice flags; the coroutine is started and its
	/// response is not read here.
	/// </summary>
	void PostNoticeFlag() {
		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_OPTION_NOTICE_FLAG);
		conn.AddField("pid", "" + Player.Pid);
		conn.AddField("notice_apbp", Player.OptionNoticeApBp);
		conn.AddField("notice_eventinfo", Player.OptionNoticeEventInfo);
		StartCoroutine(conn.connect());
	}

	void OpenNotice() {
		Option1Pane.SetActive(true);
		Option2Pane.SetActive(true);
		BlackOut1.SetActive(true);
		OptionSetting.SetActive(true);
		OptionSetting.animation.Play("Window_zoom_in");
		OptionTxtBgm.SetActive(false);
		OptionTxtSe.SetActive(false);
		OptionIconAp.SetActive(true);
		OptionIconBp.SetActive(true);
		OptionTxtApBpMax.SetActive(true);
		OptionTxtEventInfo.SetActive(true);
		
		SetNoticeApBp();
		SetNoticeEventInfo();

		// When the stored "push_notice_disable" is "1" after trimming, the event-info pane is
		// hidden and only the AP/BP toggle remains.
		string push_notice = DataMgr.GetString("push_notice_disable").Trim();
		if (push_notice == "1") {
			Option2Pane.SetActive(false);
		}
	}

	void CloseOption() {
		CloseController cc = OptionSetting.GetComponent<CloseController>();
		cc.Close("Window_zoom_out");
		// The blackout is cleared at once, so the guard in Update lets the entry buttons respond
		// while the zoom-out is still playing.
		BlackOut1.SetActive(false);
	}
	
	/// <summary>
	/// Sequence: fade in for 0.4s, swap the top for help, hook the back key, hide the menu bottom,
	/// wait 0.5s, then fade out and show the web view.
	/// </summary>
	IEnumerator OpenHelp() {
		SceneChangeBg.SetActive(true);
		SceneChangeBg.animation.Play("Default_Fadein");
		yield return new WaitForSeconds(0.4f);
		OptionTop.SetActive(false);

		BlackOut2.SetActive(true);
		HelpTop.SetActive(true);
		HelpBg.SetActive(true);
		HelpInvite1.SetActive(false);
		HelpInvite2.SetActive(false);
		HelpInvite3.SetActive(false);

		// A one-shot back hook: the back key closes help once. The page's "close" message runs the
		// same steps and also clears this hook.
		TopMenuObject.SetButtonBackHookOneShot(() => {
			CloseHelp();
			TopMenuBottom.SetActive(true);
		});
		TopMenuObject.Active(false, true);
		TopMenuBottom.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		SceneChangeBg.animation.Play("Default_fadeout");
		
		string url = Const.HOUND_HELP_URL;
		url += "?fc=" + Player.FriendCode;
		// Random.Range with ints excludes the maximum, so r is 0 to 65534 and the url differs on
		// each opening.
		url += "&r=" + Random.Range(0,65535);
        ShowWebView(url);
	}
    
    private void ShowWebView(string url)
    {
        this.WebViewObject.SetTransparent(true);
        this.WebViewObject.LoadURL(url);
        // The top margin starts the web view one sixth down the screen, e.g. 320 px on a 1920 px
        // tall screen.
        this.WebViewObject.SetMargins( 
			0, Screen.height/6,  	// upper y go down
			0, 0);  				// low y go up
        this.WebViewObject.SetVisibility(true);
    }

	/// <summary>
	/// Undoes OpenHelp: it restores the top menu and option top, hides the web view and restores
	/// the title button that OpenHelp hid. Callers restore TopMenuBottom themselves.
	/// </summary>
	void CloseHelp() {
		TopMenuObject.Active(true);
        this.WebViewObject.SetVisibility(false);
		OptionTop.SetActive(true);
		BlackOut2.SetActive(false);
		HelpTop.SetActive(false);
		HelpBg.SetActive(false);

		ButtonTitle.SetActive(true);
	}
	
	/// <summary>
	/// Fades in and then changes scene after 0.2s; the loading indicators show only for "04_Quest".
	/// </summary>
	IEnumerator SceneChange(string scene_name) {
		TopMenuBottom.SetActive(true);
		SceneChangeBg.SetActive(true);
		SceneChangeBg.animation.Play("Default_Fadein");
		if (scene_name.Equals("04_Quest")) {
			Loading1.SetActive(true);		
			Loading2.SetActive(true);
		}
		yield return new WaitForSeconds(0.2f);
		PerformSceneChange(scene_name, true, true);
	}
}
