/*
 * Base component for scene scripts, covering shared setup, dialogs and leaving the scene. Awake
 * sets up the shared helpers, the loading icons kept across scenes and the frame rate. Three
 * state-machine handlers show a one-button message on the shared dialog objects and pop their
 * state when cancel is tapped. PerformSceneChange runs a guarded coroutine that fades out, cleans
 * up (tutorial arrow, player model, upload, save, asset bundles, GC) and then loads the next
 * scene. For most destinations that coroutine first reads the static IsMaintenance, MainteMsg and
 * IsForceBoot flags, and may stop with a maintenance or reboot popup instead of loading.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using jp.co.quaronex.common;
using UnityEngine;

public class SceneBase : MonoBehaviour
{
	/// <summary>
	/// Not assigned in this class; a subclass must set it before any dialog state runs, because
	/// those states call sm.PopState.
	/// </summary>
	protected StateMachine				sm;

	// ボタンなど
	public GameObject					MainMenuObject;
	
	/// <summary>
	/// Starts true, so until other code clears it, every scene change that reaches the reply-code
	/// check in _PerformSceneChange shows the reboot popup instead of loading.
	/// </summary>
	public static bool					IsForceBoot = true;

	// オブジェクト
	public GameObject SceneChangeBg;
	public GameObject SceneChangeWhiteBg;
	public GameObject BlackOut;
	// 共通的なオブジェクト
	public GameObject DialogTop;
	public GameObject DialogButtonCancel;
	public GameObject DialogButtonMsg;
	public GameObject DialogText;
	public GameObject DialogButtonDecide;
	/// <summary>
	/// Only ever set to true here; it makes PerformSceneChange reject a second request on the same
	/// component, and the component in the next scene starts again with false.
	/// </summary>
	private bool IsSceneChanging = false;

	/// <summary>
	/// Created on first use and shared by the maintenance and reboot popups; _ClosePopup assumes it
	/// already exists.
	/// </summary>
	private CommonDialog PopupInst = null;

	
	//--- Load画面(シーン遷移するたびに作っていたが、シーン遷移時はDestroyせず、再利用するように
	private static GameObject LoadingBase = null;
	/// <summary>
	/// Static, so the loading icons survive scene loads together with LoadingBase, and subclasses
	/// can switch them directly.
	/// </summary>
	protected static GameObject Loading1 = null;
	protected static GameObject Loading2 = null;

	
	public static bool IsMaintenance = false;	// メンテナンス中か.
	public static string MainteMsg = string.Empty;

	public static bool IsBooted = false;		// 起動確認済みか

	protected static Sound SoundPlay {
		get { return KeepAlive.Sound; }
	}

	protected static SoundSe SePlay {
		get { return KeepAlive.SoundSe; }
	}
	
	/// <summary>
	/// Invoked once inside _PerformSceneChange, after the tutorial cleanup and before the player
	/// model and save steps, so subclasses can do last work before leaving.
	/// </summary>
	protected System.Action SceneChangeCallback;



	
	// Use this for initialization
	protected virtual void Awake ()
	{
		Const.Initialize();

		KeepAlive.GetInstance();	// instance create

		// Turns touch input back on, because PerformSceneChange switches it off while leaving the
		// previous scene.
		Clicker.SetEnabled(true);
		
		// ローディング(シーン遷移ごとに生成していたがシーン遷移時はDestroyせず、再利用するように)
		if (LoadingBase == null) {
			// Runs only while no loading prefab exists; the instance is kept with
			// DontDestroyOnLoad and its two icon children are cached, so every later scene reuses
			// them.
			GameObject loadPrefab = (GameObject)Resources.Load("UI/Prefab/loading_black", typeof(GameObject));
			LoadingBase = GameObject.Instantiate(loadPrefab) as GameObject;
			DontDestroyOnLoad (LoadingBase);
			Loading1 = LoadingBase.transform.Find("11_01_01_icon_load_1").gameObject;
			Loading1.transform.position = Vector3.zero;
			Loading2 = LoadingBase.transform.Find("11_01_01_icon_load_2").gameObject;
			Loading2.transform.position = Vector3.zero;
		}
		// The z position is set again on each Awake because the object outlives scenes: 2000 in
		// the battle scene, 500 everywhere else.
		if (Application.loadedLevelName == "13_Battle")
		{
			LoadingBase.transform.position = new Vector3(0.0f, 0.0f, 2000.0f);			
		}
		else
		{
			LoadingBase.transform.position = new Vector3(0.0f, 0.0f, 500.0f);			
		}
		Application.targetFrameRate = 30;
	}
	
	//--- 処理系
	protected virtual void NetworkErrorDialogState( int idx, uint loop, object dlv )
	{
		// Setup runs only when loop is 0; on any other call the method just polls for a tap.
		if( loop == 0 )
		{
			// 画面を開く
			DialogTop.SetActive(true);
			// アニメーション
			DialogTop.animation.Play("Window_zoom_in");
			// ボタンの表示非表示
			DialogButtonCancel.SetActive(true);
			DialogButtonMsg.SetActive(false);
			DialogButtonDecide.SetActive(false);
			// テキスト
			DialogText.GetComponent<TextMesh>().text = "通信に失敗しました\n電波の届く場所で\nリトライして下さい";

			// 黒幕
			BlackOut.SetActive(true);
		}
		
		//--- タッチで選択
		var target = Clicker.Get();
		// Taps are ignored while MainMenuObject is showing, so the menu takes priority over the
		// dialog.
		if( target == null || MainMenuObject.activeSelf )
			return;
			
		if( target==DialogButtonCancel )
		{
			SePlay.Play((int)SE.Cancel);
			
			// CloseDialog starts a coroutine, so the state is popped at once while the zoom-out is
			// still playing.
			CloseDialog();
			sm.PopState(idx);
		}
	}

	

	/// <summary>
	/// Same one-button flow as the network-error state, with the maintenance text.
	/// </summary>
	protected virtual void MainteDialogState( int idx, uint loop, object dlv )
	{
		if( loop == 0 )
		{
			// 画面を開く
			DialogTop.SetActive(true);
			// アニメーション
			DialogTop.animation.Play("Window_zoom_in");
			// ボタンの表示非表示
			DialogButtonCancel.SetActive(true);
			DialogButtonMsg.SetActive(false);
			DialogButtonDecide.SetActive(false);
			// テキスト
			DialogText.GetComponent<TextMesh>().text = "ただいまメンテナンス中です";

			// 黒幕
			BlackOut.SetActive(true);
		}
		
		//--- タッチで選択
		var target = Clicker.Get();
		if( target == null || MainMenuObject.activeSelf )
			return;
			
		if( target==DialogButtonCancel )
		{
			SePlay.Play((int)SE.Cancel);
			
			CloseDialog();
			sm.PopState(idx);
		}
	}
	
	/// <summary>
	/// Same flow again, telling the player that event results are being tallied.
	/// </summary>
	protected virtual void CollectDialogState( int idx, uint loop, object dlv )
	{
		if( loop == 0 )
		{
			// 画面を開く
			DialogTop.SetActive(true);
			// アニメーション
			DialogTop.animation.Play("Window_zoom_in");
			// ボタンの表示非表示
			DialogButtonCancel.SetActive(true);
			DialogButtonMsg.SetActive(false);
			DialogButtonDecide.SetActive(false);
			// テキスト
			DialogText.GetComponent<TextMesh>().text = "ただいまイベント結果を\n集計中です。\nしばらくお待ちください。";
			
			// 黒幕
			BlackOut.SetActive(true);
		}
		
		//--- タッチで選択
		var target = Clicker.Get();
		if( target == null || MainMenuObject.activeSelf )
			return;
			
		if( target==DialogButtonCancel )
		{
			SePlay.Play((int)SE.Cancel);
			
			CloseDialog();
			sm.PopState(idx);
		}
	}

	protected void CloseDialog()
	{
		StartCoroutine(_CloseDialog());
	}

	/// <summary>
	/// BlackOut and SceneChangeBg are hidden immediately; DialogTop is deactivated only after 0.3 s
	/// so the zoom-out can play.
	/// </summary>
	protected virtual IEnumerator _CloseDialog()
	{
		DialogTop.animation.Play("Window_zoom_out");
		BlackOut.SetActive(false);
		SceneChangeBg.SetActive(false);
		yield return new WaitForSeconds(0.3f);
		DialogTop.SetActive(false);
	}


	// シーン遷移の実行.
	public bool PerformSceneChange(string scene_name, bool is_blackout=true, bool use_loading=true)
	{
		// A second call on this component while a change is running does nothing and returns
		// false.
		if (IsSceneChanging) {
			return false;
		}

		IsSceneChanging = true;
		// Input stays off for the rest of the transition; only the maintenance and reboot popups
		// turn it back on for their buttons.
		Clicker.SetEnabled(false);
		StartCoroutine(_PerformSceneChange(scene_name, is_blackout, use_loading));
		return true;
	}

	private IEnumerator _PerformSceneChange(string scene_name, bool is_blackout, bool use_loading)
	{
		yield return 1;	// ちょっと必要
		
		// With is_blackout false there is no fade and the loading icons never appear, whatever
		// use_loading says; the fade path waits 0.3 s in total.
		if (is_blackout) {
			SceneChangeBg.SetActive(true);
			SceneChangeBg.animation.Play("Default_Fadein");
			yield return new WaitForSeconds(0.1f);
			if (use_loading) {
				Loading1.SetActive(true);
				Loading2.SetActive(true);
			}
			yield return new WaitForSeconds(0.2f);
		}
		
		// ガチャ引くよ！→コンプガチャ誕生月(中にガチャの画面が入っていますので)の誕生日キャラが来ましたよ！→ガチャ演出
		if ("07_Gacha2"==scene_name && GachaResult.IsCampaignCardAlive ()) {
			// When this swap happens the loading icons are hidden, and the new name 07_GachaResult
			// is also excluded from the reply-code check below.
			Loading1.SetActive(false);
			Loading2.SetActive(false);
			scene_name = "07_GachaResult";//GachaResult
		}
		
		// 使いおわったらチュートリアル矢印消しておく
		GameObject tu_obj = GameObject.Find("TutorialObject");
		if (tu_obj != null)
		{
			Tutorial tu_ctl = tu_obj.GetComponent<Tutorial>();
			tu_ctl.DelArrow();
			// NPC消しておく
			tu_ctl.Npc(false);
		}
		
		yield return 1;	// ちょっと必要
		
		// シーン遷移前DelegateStart
		if (SceneChangeCallback != null) {
			SceneChangeCallback();
		}
		
		// シーン遷移前DelegateEnd
		yield return 1;	// ちょっと必要
		
		//--- モデルデータ表示
		if ( ((Application.loadedLevelName == "03_Home")
				|| (Application.loadedLevelName == "06_InArena")
				|| (Application.loadedLevelName == "06_InArenaGrandprix")
				|| (Application.loadedLevelName == "05_Synthesis2")
				|| (Application.loadedLevelName == "03_Ranking")
				|| (Application.loadedLevelName == "20_EventQuestRanking"))) {
			
			// The player model is set up only when leaving one of the listed scenes, and it is
			// hidden in every case before the next scene loads.
			Player.SetupGameObject();
		}
		Player.HideGameObject();
		
		yield return 1;	// ちょっと必要
		
		// クエストなかに行くとなるとアップロードされないため、シーン遷移時アップロード
		StartCoroutine(Player._UploadDiffData());
		//---------------------------------
		yield return 1;	// ちょっと必要
		
		//--- NewマークをOffにしておく
		MainMenuController.NewMarkPing(false);
		yield return 1;	// ちょっと必要
		
		// Save
		DataMgr.Save();
		yield return AssetBundleManager.WaitRoutine();
	
		//--- Loadingフォルダから移動するタイミング.
		AssetBundleManager.Clear();
		
		yield return 1;	// ちょっと必要
		
		Misc.GC();
		
		yield return 1;	// ちょっと必要
		
		// リプライコードのエラー判定 すでにエラー判断画面にいる場合ははしない
		if( Application.loadedLevelName != "13_Battle" && Application.loadedLevelName != "00_Boot" && Application.loadedLevelName != "00_Boot2nd" && scene_name!="00_Boot2nd"
			&& scene_name!="07_GachaResult" && scene_name!="05_SynthesisResult2" && scene_name != "00_ReplyFlagErrPage"
			&& scene_name!="01_41_MakingCharacter" && scene_name!="01_31_MakingMovieCharacter" && scene_name!="01_12_MakingMovieCharacter2"	// アーティストコンテストのeditor時内部再起動はできない(meshGenerate時の[poitner checking failed])
			&& scene_name!="01_51_MakingMovieFinish" ) {		// IOS CrashReport.(001));の対策

			// The check is skipped when leaving battle or boot scenes and when heading to boot,
			// result, error or character-making scenes. Otherwise maintenance is tested first, so
			// it wins over a forced reboot. Either popup ends the coroutine without loading, and
			// IsSceneChanging stays true.
			if (IsMaintenance) {
				OpenMaintePopup(MainteMsg);
				yield break;// 次のシーンに移行しない
			}
			if (IsForceBoot) {
				OpenRebootPopup();
				yield break;// 次のシーンに移行しない
			}
		}
		// The coroutine is waited on, so it ends only once the asynchronous load has finished.
		yield return StartCoroutine(ChangeScene(scene_name));
	}
	
	private IEnumerator ChangeScene(string scene_name)
	{
		string model_type = Dynolib.GetSysGeneration();
		yield return Application.LoadLevelAsync(scene_name);//アスキャン対策
	}
	
	private void OpenMaintePopup(string msg="")
	{
		// The same popup instance is reused by both the maintenance and reboot popups.
		if (PopupInst == null) {
			PopupInst = CommonDialog.Create(false);
		}
		PopupInst.GetBase().transform.SetPositionZ(510);
	
		PopupInst.SetFrame(true);
		// A null or empty message falls back to the default maintenance text.
		if (msg==null || msg.Length<=0) {
			msg = "ただいまメンテナンス中です";
		}
		PopupInst.SetDetailText(msg);
		PopupInst.SetButtonActive("Decide_Button_ON", false);//OK? / YES or NO
		Clicker.SetEnabled(true);
		// Tapping cancel disables input, plays the close animation and quits the application after
		// the 0.3 s wait in _ClosePopup.
		PopupInst.SetButtonActive("cancelButton", true, (is_tapped)=>{
			Clicker.SetEnabled(false);
			ClosePopup(()=>{
				Application.Quit();
			});
			ClosePopup();
		});
		PopupInst.SetDetailFontSize(5.0f);
		PopupInst.SetDetailAnchor(TextAnchor.MiddleCenter);
		PopupInst.SetDetailAlignment(TextAlignment.Center);
		PopupInst.OpenAnimation();
		PopupInst.SetStatus();
	}
	
	private void OpenRebootPopup()
	{
		if (PopupInst == null) {
			PopupInst = CommonDialog.Create(false);
		}
		PopupInst.GetBase().transform.SetPositionZ(510);
	
		PopupInst.SetFrame(true);
		PopupInst.SetDecideButtonText("戻る");
		PopupInst.SetDetailText("サーバからの情報が\n更新されています。\n\nタイトル画面に戻り、\n情報を更新してください。");
		PopupInst.SetButtonActive("cancelButton", false);//OK? / YES or NO
		Clicker.SetEnabled(true);
		// The decide button closes the popup and then loads 00_Boot2nd straight through
		// ChangeScene, bypassing PerformSceneChange and its checks.
		PopupInst.SetButtonActive("Decide_Button_ON", true, (is_tapped)=>{
			Clicker.SetEnabled(false);
			ClosePopup(()=>{
				StartCoroutine(ChangeScene("00_Boot2nd"));
			});
		});
		PopupInst.SetDetailFontSize(5.0f);
		PopupInst.SetDetailAnchor(TextAnchor.MiddleCenter);
		PopupInst.SetDetailAlignment(TextAlignment.Center);
		PopupInst.OpenAnimation();
		PopupInst.SetStatus();
	}

	private void ClosePopup(Action cb=null)
	{
		StartCoroutine(_ClosePopup(cb));
	}
	
	private IEnumerator _ClosePopup(Action cb)
	{
		// The callback runs 0.3 s after the close animation starts; PopupInst must already have
		// been created by one of the popups.
		PopupInst.CloseAnimation();
		yield return new WaitForSeconds(0.3f);
		if (cb != null) {
			cb();
		}
	}
}
