/*
 * Drives the event-quest entry scene: it fetches the event list, then either jumps into the event
 * the player is already in or shows a list to pick from and enter. Start sends the index request
 * and, depending on the reply, changes scene or pushes states onto one state-machine slot (0).
 * Update advances that slot each frame, and the last state pushed runs first. The selection passes
 * between states through static fields such as SelectInfo and IsEntry, so Start clears them first.
 * Entering, a reward hand-out or a back action each end in a scene change or another state on the
 * same slot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using jp.co.quaronex.common;

public class EventQuestEntry : EventQuestBase
{
	// ルールラベル
	public static readonly string[] RuleText = new string[]
	{
		string.Empty, "Daily", "Weekly"
	};
	
	// 人数ラベル
	public static readonly string[] TypeText = new string[]
	{
		"ソロ", "パーティ", "不問"
	};
	
	public const int ARENA_MAX = 10;
	public const int MEMBER_MAX = 100;
	
	public GameObject TopMenuObject;
	private TopMenu TopMenuScript;
	
	public GameObject ArenaList;
	public GameObject ArenaProgramOpen;
	public GameObject ArenaProgramClose;
	
	public GameObject ArenaDetailTop;
	public GameObject EventQuestDetail;
	
	public GameObject ArenaDetailButtonDecide;
	public GameObject ArenaDetailButtonDecideOff;
	public GameObject ArenaDetailButtonDecideOffText;
	public GameObject ArenaDetailStripClose;
	public GameObject ArenaDetailStripCloseBar;
	public GameObject ArenaDetailTime;
	
	public GameObject ArenaDetailComment;
	public GameObject ArenaDetailMemberMax;
	public GameObject ArenaDetailMemberMaxString;
	public GameObject ArenaDetailMemberNumText;
	
	public GameObject BonusDetail;
	public GameObject BonusButtonCancel;
	
	public WebViewComponent WebViewComp;
	
	/// <summary>
	/// Static, so these values survive scene changes; Start resets the selection fields on load,
	/// and EventQuestNum is set when the list is built.
	/// </summary>
	public static int EventQuestNum = 0;
	public static TEventQuestInfo SelectInfo = null;
	public static TEventQuestObject SelectInfoObject = null;
	/// <summary>
	/// Parallel arrays of length EventQuestNum: entry i holds the parsed event and the panel
	/// created for it.
	/// </summary>
	private TEventQuestInfo[] Infos = null;
	private TEventQuestObject[] InfoObjects = null;

	// 各報酬アニメーションの終了状態
	private string RewardAlertMsg;		// ランキング報酬 Alertが上がるので、この後に出すために保持しておく
	/// <summary>
	/// Cleared while a reward effect plays and set again by RewardCallback; RewardState polls it
	/// each frame before moving on.
	/// </summary>
	private bool IsRewardEffectEnd;

	
	// イベント参加可能ならtrue
	public static bool IsEntry = false;
	
	public static bool BonusStart = false;
	
	public static int    IsFirstBonus = 0;
	public static int    IsFirstBonusActive = 0;
	public static int    BonusTermSec  = 300;
	public static float  BonusLimit_Min = 1.5f;
	public static float  BonusLimit_Max = 2.5f;
	public static float  BonusPointMulti = 0;
	public static float  BonusWeakRate = 0;
	public static int    BunusTimeRate = 0;

	// ランキング報酬用
	public static GetItemWindow ItemGetWindow = null;

	// ScrollView
	private ScrollController Scroller;
	
	// アリーナリストのスクロールした高さ保存用
	private float ArenaListScrollY;
	
	// 報酬リスト表示先
	private GameObject prizeListObj;
	
	// Use this for initialization
	override protected void Awake () {
		base.Awake ();
		
		TopMenuScript = TopMenuObject.GetComponent<TopMenu>();
		Scroller = ArenaList.GetComponent<ScrollController> ();

		// The .gameObject access needs a child named Prize_list under EventQuestDetail, or Awake
		// throws.
		prizeListObj = EventQuestDetail.transform.Find("Prize_list").gameObject;
	}
	
	// Use this for initialization
	IEnumerator Start () {
		// A single slot, so every state in this scene uses index 0.
		sm = new StateMachine (1);

		// These fields are static, so a selection left over from an earlier visit must be cleared
		// here.
		SelectInfo = null;
		SelectInfoObject = null;
		ItemGetWindow = null;

		Player.SetHistory(Application.loadedLevelName, false);
		Player.HideGameObject ();

		// Track 2 is started only when it isn't already the one playing, so it isn't restarted.
		if (SceneBase.SoundPlay.isPlayingIndex() != 2) {
			SoundPlay.Play( 2 );
		}

		// API開始
		yield return StartCoroutine( APIEventQuestIndex( delegate(APIConnecter conn) {

			// レスポンスを処理する。エラーなら内部でエラーダイアログ表示状態を積む
			Dictionary<string,object> resp = ParseAndProcessError(0,  conn, SceneChangeHomeState );
			// On failure ParseAndProcessError has already pushed the error dialog with
			// SceneChangeHomeState beneath it; this only lifts the scene cover and shows BlackOut
			// behind the dialog.
			if (resp == null) {
				FadeOut();
				BlackOut.SetActive(true);
				return;
			}
			
			APIResponseReply ret = (APIResponseReply)resp.GetInt("reply_flag");
			
			//ここから////////////////////////////////////////////////
			
			// 前回のスタートボダンで用意した値を初期化
			IsEntry = false;
			SelectInfo = null;
			
			// 保存された情報を取得
			Player.EventId = resp.GetInt ("event_id", Player.EventId);
			// Both ids fall back to the stored values when the response omits them.
			Player.EventOpenId = resp.GetInt ("open_id", Player.EventOpenId);
			
			// レスポンスのリストから、現在参加中のイベントを抽出
			var eventList = resp.GetList ("event_list");
			// An entry is the current event only when both its event_id and its open_id match the
			// stored ones.
			var respEvent = eventList.Find (d => {
				var e = d.GetInt ("event_id", -1);
				var o = d.GetInt ("open_id", -1);
				
				return (e == Player.EventId && o == Player.EventOpenId);
			});
			
			// 参加中のイベントが開催中なら、そのイベントへ移動する
			var info = TEventQuestInfo.infoWithDictionary (respEvent);
			// Jumping straight in needs a matching OPEN event and a reply that is neither counting
			// nor ended. Otherwise the player is taken out of any event and shown the list. For
			// example, an OPEN event with reply EVENT_COUNT still goes to the list.
			if (ret != APIResponseReply.RESPONSE_REPLAY_WORN_EVENT_COUNT &&		//イベント集計中は本体を選ばせない
				ret != APIResponseReply.RESPONSE_REPLAY_WORN_EVENT_END &&		//イベント終了している場合も本体を選ばせない
				info != null && info.Status == EventQuestStatus.OPEN) {
				IsEntry = true;
				Player.PopHistory ();
				ToEventQuest (respEvent);
			} else {
				// ここからWebViewを出して、SelectInfoがnullのままダイアログに行く
				// このあと閉じるを押すとリストへ
				Player.ExitEventQuest ();
				Player.SaveEventQuestAll ();
				
				// イベント一覧
				sm.PushState( 0, EventQuestListState, null, resp );
				sm.PushState( 0, RewardState, null, resp );		//未フェッチ報酬チェック

				sm.PushState( 0, WebViewState );
				sm.PushState( 0, FadeOutState );
			}
			//ここまで////////////////////////////////////////////////
		} ) );

	}

	/// <summary>
	/// Loop 0 shows this scene's page if one exists and freezes list scrolling. Later loops wait
	/// while the web view is in use, then destroy it, unfreeze scrolling and pop to the next state.
	/// </summary>
	private void WebViewState( int idx, uint loop, object dlv )
	{
		if (loop == 0) {
			var scriptTag = Player.GetInfo2HtmlUrl(Application.loadedLevelName);
			if (scriptTag != null) {
				Scroller.Invalid_all = true;
				WebViewComp.Show( scriptTag );
			}
			return;
		}
		
		if ((loop > 0) && WebViewComp.IsUsing()) {
			return;
		}
		
		Destroy(WebViewComp.gameObject);
		WebViewComp = null;
		
		Scroller.Invalid_all = false;

		sm.PopState(0);
	}
	
	private void FadeOutState( int idx, uint loop, object dlv )
	{
		StartCoroutine (_FadeOutState (idx, loop, dlv));
	}
	
	/// <summary>
	/// Pops only after _FadeOut has finished, so the state beneath starts once the cover is hidden.
	/// </summary>
	private IEnumerator _FadeOutState( int idx, uint loop, object dlv )
	{
		using( sm.Bind( idx ) ) {
			if (loop == 0) {
				yield return StartCoroutine (_FadeOut ());
				sm.PopState (idx);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Every state handler in this scene runs from this call.
		sm.UpdateAll ();
	}
	
	void OnEnable() {
		// The scene-change cover starts visible; _FadeOut later hides it, and SceneChange skips
		// the fade while it is still up.
		SceneChangeBg.SetActive (true);
	}
	
	//-------------------------------------------

	IEnumerator APIEventQuestIndex(Action<APIConnecter> cb = null )
	{
		APIConnecter conn = APIConnecter.Create( Const.HOUND_API_EVENT_QUEST_INDEX );
		// pid is sent as a string here, while APIEventQuestEntry sends it unconverted.
		conn.AddField ("pid", "" + Player.Pid);
		conn.AddField ("invent_max", Player.CardMaxNum);
		conn.AddField ("invent_num", Player.CardNowNum);
		conn.AddField ("invent_item_num_list", new List<int>(Player.ItemNum));		// 中に入っているのがintなので

		// The indicators stay on after the request; the list build, _FadeOut or the error dialog
		// turns them off.
		Loading1.SetActive (true);
		Loading2.SetActive (true);
		yield return StartCoroutine (conn.connect (null));
		
		if (cb != null) {
			cb (conn);
		}
	}
	
	
	IEnumerator APIEventQuestEntry(TEventQuestInfo selectEventQuestInfo, Action<APIConnecter> cb = null )
	{
		APIConnecter conn = APIConnecter.Create( Const.HOUND_API_EVENT_QUEST_ENTRY );
		conn.AddField ("pid", Player.Pid);
		conn.AddField ("event_id", selectEventQuestInfo.EventId);
		conn.AddField ("open_id", selectEventQuestInfo.OpenId);
		
		Loading1.SetActive (true);
		Loading2.SetActive (true);
		yield return StartCoroutine (conn.connect (null));
		
		Loading1.SetActive (false);
		Loading2.SetActive (false);
		
		if (cb != null) {
			cb (conn);
		}
	}

	// ホーム画面へ戻るとき用のイベントコールバック関数(メンテナンス画面へも)
	protected void SceneChangeHomeState( int idx, uint loop, object dlv )
	{
		if (loop == 0) {
			// dlv is the reply code pushed by ParseAndProcessError, or -1 after a transport error.
			APIResponseReply ret = (APIResponseReply)(int)dlv;
			if (ret == APIResponseReply.RESPONSE_REPLAY_WORN_EVENT_END) {
				//シーンを移動して、Start()後に処理が戻っても問題が起きないように、最初にイベント中情報を破棄しておく
				Player.ExitEventQuest();
			}
			SceneChange ("03_Home", false);
		}
	}

	private void EventQuestListState( int idx, uint loop, object dlv )
	{
		StartCoroutine (_EventQuestListState (idx, loop, dlv));
	}
	
	/// <summary>
	/// On the first push dlv carries the index response, and panels are built from it. The back
	/// hook pushes this state with no dlv, which reuses the existing panels and only shows them
	/// again.
	/// </summary>
	private IEnumerator _EventQuestListState( int idx, uint loop, object dlv )
	{
		using( sm.Bind( idx ) ) {
			// 初回の処理
			if (loop == 0) {
				
				ArenaDetailTop.SetActive(false);
				
				if (dlv != null) {
					EventQuestNum = 0;
					var resp = (Dictionary<string, object>)dlv;
					var eventList = resp.GetList ("event_list");
					
					if (eventList == null) {
						// WARN1: 何か期待値外の値が返ってきた
						yield break;
					}
					
					EventQuestNum = eventList.Count;
					Infos = new TEventQuestInfo[EventQuestNum];
					InfoObjects = new TEventQuestObject[EventQuestNum];
					// The scroll limit grows by 44 per event, while panels are placed 70 apart
					// starting at y 32. With three events the panels sit at 32, -38 and -108, and
					// Limit_y_max ends at 132.
					Scroller.Limit_y_max = 0;
					
					Loading1.SetActive(true);
					Loading2.SetActive(true);
					
					yield return 1;
					
					for( int i=0; i<eventList.Count; i++ ) {
						Scroller.Limit_y_max += 44;
						
						Infos[i] = TEventQuestInfo.infoWithDictionary (eventList[i]);
						var pos = new Vector3(0, 32 - 70 * i, -90);
						
						
						// Closed or collecting events get the closed prefab, and the same test
						// picks the controller's cell type so both agree.
						var panelOriginal = ((Infos[i].isClose () || Infos[i].isCollectiong()) ? ArenaProgramClose : ArenaProgramOpen);
						
						InfoObjects[i] = new TEventQuestObject();
						InfoObjects[i].Panel = Instantiate( panelOriginal, pos, Quaternion.identity ) as GameObject;
						// Panels stay hidden while they are built, one per frame, and are shown
						// together later.
						InfoObjects[i].Panel.SetActive( false );
						
						var controller = InfoObjects[i].Panel.GetSafeComponent< EventQuestController >();
						controller.SetProgram( (Infos[i].isClose () || Infos[i].isCollectiong()) ? EventQuestCellType.CLOSE : EventQuestCellType.OPEN, Infos[i] );
						
						InfoObjects[i].Panel.transform.parent = ArenaList.transform;
						
						yield return 1;
					}
					
					Loading1.SetActive (false);
					Loading2.SetActive (false);
				}

				// Also reached when event_list is empty.
				if (EventQuestNum <= 0 ) {
					// 開催中のイベントが無い旨のダイアログを表示する
					sm.PushState( idx, NoArenaDialogState );

					
					yield break;
				}
				
				yield return 1;
				
				for( int i=0; i<EventQuestNum; i++ ) {
					InfoObjects[i].Panel.SetActive( true );
				}
				yield break;
			}

			// クリック対象を取得する
			var clk = Clicker.Get ();
			// Clicks are ignored while the main menu is open.
			if ((clk == null) || MainMenuObject.activeSelf)
				yield break;
			
			for( int i=0; i<EventQuestNum; i++ ) {
				
				if (clk != InfoObjects[i].Panel)
				continue;
				
				// A click on a closed daily event's panel is ignored.
				if (Infos[i].Rule == EventQuestRule.DAILY && Infos[i].isClose ()) {
					continue;
				}
				
				SceneBase.SePlay.Play (4);
				SelectInfo = Infos[i];
				
				// Registered before the state changes, so the top menu's back button returns here.
				// It restores the saved scroll position and pushes a fresh list state with no
				// response, which shows the existing panels again.
				TopMenuScript.SetButtonBackHookOneShot( delegate {
					// リストのスクロール位置を戻す
					Scroller.ScrollYto( ArenaListScrollY );
					
					// 戻るSE
					SceneBase.SePlay.Play (5);
					
					// EventQuestListState を次のループで積む
					sm.PushState( 0, EventQuestListState);	
				} );
				
				// ひとつ戻る の前にリストの状態を保存しておく
				ArenaListScrollY = Scroller.ScrollY();
				
				// 終了後の戻り先にするためにここで積む
				if (Infos[i].isClose ()) {
					// Weeklyは
					if (SelectInfo.Rule == EventQuestRule.WEEKLY) {
						ToEventQuestResult (Infos[i]);
					}
				} else {
					// 情報ダイアログ表示するやつ
					sm.PushState( idx, EventQuestInfoState );
				}

				yield break;
			}
		}
	}
	
	// 個別リスト表示とレイアウトを担う SelectInfo は外部状態として認識
	private void EventQuestInfoState( int idx, uint loop, object dlv )
	{
		StartCoroutine (_EventQuestInfoState (idx, loop, dlv));
	}
	
	/// <summary>
	/// Loop 0 hides the list panels and fills the detail view from SelectInfo, then shows it. Later
	/// loops handle the bonus window's back button, the join button, and prize-list clicks.
	/// </summary>
	private IEnumerator _EventQuestInfoState( int idx, uint loop, object dlv )
	{
		using( sm.Bind( idx ) ) {
			// 初回の処理
			if (loop == 0) {

				// スクロール位置を先頭に戻す
				var scl = ArenaDetailTop.GetComponent<ScrollController>();
				scl.ScrollYto( 0 );

				for( int i=0; i<EventQuestNum; i++ ) {
					InfoObjects[i].Panel.SetActive( false );
				}
								
				// Hidden while its parts are set up; WaitAndActive at the end shows it again.
				ArenaDetailTop.SetActive (false);
				ArenaDetailStripClose.SetActive (false);
				// The strip bar is shown only when RoomId is negative.
				if (SelectInfo.RoomId < 0) {
					ArenaDetailStripCloseBar.SetActive (true);
				}
				ArenaDetailTime.SetActive (false);
				ArenaDetailButtonDecideOff.SetActive (false);
				
				// イベクエプログラム表示
				var controller = EventQuestDetail.GetSafeComponent< EventQuestController >();
				controller.SetProgram( EventQuestCellType.OPEN, SelectInfo );
				
				var stringArenaDetailComment = SelectInfo.Description;
				ArenaDetailComment.SetText(stringArenaDetailComment);
				
				ArenaDetailMemberMax.SetText (string.Empty);
				ArenaDetailMemberMaxString.SetText (string.Empty);

				// 参加するボタン
				if (SelectInfo.isOpen ()) {
					ArenaDetailButtonDecide.SetActive (true);
					ArenaDetailButtonDecideOff.SetActive (false);
					ArenaDetailButtonDecideOffText.GetComponent<TextMesh>().text = "参加する";
				} else if (SelectInfo.isCollectiong()) {
					ArenaDetailButtonDecide.SetActive (false);
					ArenaDetailButtonDecideOff.SetActive (true);
					ArenaDetailButtonDecideOffText.GetComponent<TextMesh>().text = "集計中";
				} else {
					ArenaDetailButtonDecide.SetActive (false);
					ArenaDetailButtonDecideOff.SetActive (true);
					ArenaDetailButtonDecideOffText.GetComponent<TextMesh>().text = "準備中";
				}

				// Only weekly events show a prize list, and that list needs vertical scrolling.
				// Otherwise the shared prize list is cleared and scrolling is locked.
				if (SelectInfo.Rule == EventQuestRule.WEEKLY) {
					var PrizeCon = PrizeListController2.getInstance();
					PrizeCon.SetPrizeList(SelectInfo.PrizeMax, SelectInfo.PrizeItem, SelectInfo.PrizeType, SelectInfo.PrizePoint, SelectInfo.PrizeNum, Const.EVENT_PRIZE_TITLES);
					PrizeCon.ApplyPrizeList(prizeListObj, ArenaDetailTop, this.BlackOut);

					scl.Invalid_y = false;
				} else {
					PrizeListController2.getInstance().Clear();
					scl.Invalid_y = true;
				}
				
				// 情報ダイアログを表示
				yield return StartCoroutine (AssetBundleManager.WaitAndActive(ArenaDetailTop));
			}

			// クリック対象を取得する
			var clk = Clicker.Get ();
			if ((clk == null) || MainMenuObject.activeSelf)
				yield break;

			// 戻るボタン
			if (clk == BonusButtonCancel) {
				SceneBase.SePlay.Play (5);
				
				var ctl = BonusDetail.GetComponent<CloseController>();
				ctl.Close("Window_zoom_out");
				
				BlackOut.SetActive(false);
				
				yield break;
			}
			
			// 参加ボタンが押されて、まだ参加していないなら
			if (clk == ArenaDetailButtonDecide && !IsEntry) {

				//ボタンを押した時のSE
				SePlay.Play (4);

				EntryEventQuest (idx);
				// The handler-less state covers this one, so later frames take no further clicks
				// while the entry request runs.
				sm.PushState( idx );
				
				yield break;
			}

			// リスト
			var pcl = PrizeListController2.getInstance();
			// Any other click is passed to the prize list controller together with BlackOut and
			// BonusDetail.
			pcl.CheckClick(clk, SePlay, this.BlackOut, BonusDetail);

		}
	}
	
	// DL報酬を出しつつ行くのでSTATE
	private void RewardState( int idx, uint loop, object dlv )
	{
		// Pops at once when there is no response or no reward entry. Otherwise it stores the
		// reward items and, if a bonus was earned, plays an effect and waits for RewardCallback.
		// Then it shows any alert through RankBonusDialogState, and after that dialog pops it
		// reloads this scene.
		if (loop == 0) {
			if (dlv == null) {
				sm.PopState( idx );
				return;
			}
			var resp = (Dictionary<string, object>)dlv;
			var bonusCon = new BonusController();
			
			var rewardResp = ExtensionDictionary.GetValue<string, object>( resp, "reward" ) as Dictionary<string, object>;
			if (rewardResp == null) {
				sm.PopState( idx );
				return;
			}
			var eventName = rewardResp.GetStr ("name", "イベント");
			RewardAlertMsg = rewardResp.GetStr ("alert");			
			var items = rewardResp.GetList ("items");
			if (items != null && items.Count > 0) {
				int nItems = items.Count;
				
				int[] rankId = new int[nItems];
				int[] rankNum = new int[nItems];
				BonusType[] rankType = new BonusType[nItems];
				int[] rankPoint = new int[nItems];
				
				for (int i = 0; i < nItems; i++) {
					rankId [i] = items [i].GetInt ("id");
					rankNum [i] = items [i].GetInt ("num");
					rankType [i] = (BonusType)items [i].GetInt ("type");
					// Rank rewards carry their value under "rank"; other types carry it under
					// "point".
					if (rankType [i] == BonusType.ArenaRankBonus) {
						rankPoint [i] = items [i].GetInt ("rank");
					} else {
						rankPoint [i] = items [i].GetInt ("point");
					}
				}

				// Set before the bonus check, so with no earned bonus the code below moves on in
				// this same frame.
				IsRewardEffectEnd = true;
				// The save and upload run only when SetBonusList reports true.
				if (bonusCon.SetBonusList (nItems, rankId, rankNum, rankType, rankPoint)) {
					bonusCon.SaveBonus ();
					// Playerの受取アイテムが変わったのでアップロードしてやる
					StartCoroutine(Player._UploadDiffData());
				}

				if (bonusCon.IsGetBonus ()) {
					var bonusGo = new GameObject ("bonus_eff");
					var bonus = bonusGo.AddComponent<BonusEffectController> ();
					bonus.Init (bonusCon.GetData (), eventName);

					bonus.Run (gameObject, RewardCallback, idx);
					IsRewardEffectEnd = false;
				}
			} else {
				IsRewardEffectEnd = true;
			}
		}
		if (IsRewardEffectEnd) {
			if (RewardAlertMsg != null && RewardAlertMsg.Length > 0) {
				// The message is cleared after pushing, so when the dialog pops this state takes
				// the reload branch instead of showing it again.
				sm.PushState ( idx, RankBonusDialogState, null, RewardAlertMsg );
				RewardAlertMsg = null;
			} else {
				// The handler-less state covers this one, so the scene change is requested once.
				sm.PushState ( idx );
				SceneChange("20_EventQuestEntry", true);
			}
		}
	}
	
	private void RankBonusDialogState(int idx, uint loop, object dlv)
	{
		if (loop == 0) {
			string targetMsg = null;
			if (dlv != null) {
				targetMsg = (string)dlv;
			}
			
			// remain counts free equipment slots. For example, max 50 with 48 held gives 2 and the
			// two-left warning, while 50 or more held gives 0 or less and the full message. With
			// no message and more than three free slots, the dialog is skipped.
			int remain = Player.CardMaxNum - Player.CardNowNum;
			if (targetMsg == null || targetMsg.Length <= 0) {
				if (remain > 3) {
					// 所持数 4以上の場合はスルー
					sm.PopState(idx);
					return;
				}
			}
			
			SceneBase.SePlay.Play (8);
			DialogTop.SetActive (true);
			DialogTop.animation.Play("Window_zoom_in");
			DialogButtonCancel.SetActive (true);
			DialogButtonMsg.SetActive (false);
			DialogButtonDecide.SetActive (false);
			BlackOut.SetActive(true);

			if (targetMsg != null) {
				DialogText.GetComponent<TextMesh>().text = targetMsg;
			} else {
				switch (remain) {
				case 3:		// あと3
					DialogText.GetComponent<TextMesh>().text = "あと３つで装備所持数がいっぱいになります。いっぱいになると、\n新たに装備を獲得することができません";
					break;
				case 2:		// あと2
					DialogText.GetComponent<TextMesh>().text = "あと２つで装備所持数がいっぱいになります。いっぱいになると、\n新たに装備を獲得することができません";
					break;
				case 1:		// あと1
					DialogText.GetComponent<TextMesh>().text = "あと１つで装備所持数がいっぱいになります。いっぱいになると、\n新たに装備を獲得することができません";
					break;
				case 0:		// 獲得すると所持オーバー
				default:	// それ以降は所持オーバー
					DialogText.GetComponent<TextMesh>().text = "装備所持数がいっぱいになりました。新たに獲得するためには、\nトランクで最大所持数を増やしていただくか、合成で所持数をへらして下さい";
					break;
					
				}
			}
		}

		// クリック対象を取得する
		var clk = Clicker.Get ();
		if ((clk == null) || MainMenuObject.activeSelf)
			return;

		// 戻るボタン
		if (clk == DialogButtonCancel) {

			//ボタンを押した時のSE
			SePlay.Play (5);
			
			//フェードアニメーションを再生 BlackOutを非表示状態にする
			CloseDialog();
			
			sm.PopState( idx );
		}

	}
	
	/// <summary>
	/// Shown when the list has no events; closing it pops back to the list state, which then has no
	/// panels to match.
	/// </summary>
	private void NoArenaDialogState( int idx, uint loop, object dlv )
	{
		// 初回の処理
		if (loop == 0) {
			DialogTop.SetActive (true);
			DialogTop.animation.Play("Window_zoom_in");
			DialogButtonCancel.SetActive (true);
			DialogButtonMsg.SetActive (false);
			DialogButtonDecide.SetActive (false);
			DialogText.GetComponent<TextMesh>().text = "現在開かれているイベントは\nありません\n今しばらくお待ち下さい";
			BlackOut.SetActive(true);
		}
		
		// クリック対象を取得する
		var clk = Clicker.Get ();
		if ((clk == null) || MainMenuObject.activeSelf)
			return;

		// 戻るボタン
		if (clk == DialogButtonCancel) {
			
			//ボタンを押した時のSE
			SePlay.Play (5);
			
			//フェードアニメーションを再生 BlackOutを非表示状態にする
			CloseDialog();
			
			sm.PopState( idx );
		}
	}
	
	// 報酬完了時コールバック
	private void RewardCallback(object dlv)
	{
		IsRewardEffectEnd = true;
	}
	
	// デイリーのときは選択したときにいきなりQuestに飛ぶので，要らない
	private void ToEventQuestResult( TEventQuestInfo selectEventQuestInfo )
	{	
		// The selected event's ids are handed over through static fields on EventQuestRanking
		// before the scene change.
		EventQuestRanking.SelectEventId = selectEventQuestInfo.EventId;
		EventQuestRanking.SelectEventOpenId = selectEventQuestInfo.OpenId;
		
		SceneChange( "20_EventQuestRanking", true );
	}
	
	private void ToEventQuest( Dictionary<string, object> resp )
	{	
		SelectInfo = TEventQuestInfo.infoWithDictionary(resp);
		// Rules other than daily and weekly leave the scene unchanged.
		if (SelectInfo.Rule == EventQuestRule.DAILY) {
			SceneChange("20_DailyEventQuest", false); 
		
		} else if (SelectInfo.Rule == EventQuestRule.WEEKLY) {
			SceneChange("20_WeeklyEventQuest", false); 
		}
	}
	
	// デイリーはいきなりはじまる
	// ウィークリーは選択しておくだけ
	private void EntryEventQuest( int idx )
	{
		StartCoroutine(_EntryEventQuest(idx));
	}
	
	IEnumerator _EntryEventQuest( int idx )
	{
		// Errors go to slot 0 whatever idx is passed, with SceneChangeHomeState as the state to
		// return to.
		yield return StartCoroutine (APIEventQuestEntry (SelectInfo, delegate(APIConnecter conn) {
			
			// レスポンスを処理する。エラーなら内部でエラーダイアログ表示状態を積む
			Dictionary<string,object> resp = ParseAndProcessError(0,  conn, SceneChangeHomeState  );
			if (resp == null) {
				return;
			}
			
			// ここから////////////////////////////////////////////////
			
			Player.EntryEventQuest (SelectInfo.EventId, SelectInfo.OpenId);
			Player.SaveEventQuestAll ();

			// Both paths set the map UI status; only weekly also calls WeeklyEventQuest.EntryInit
			// before its scene loads.
			if (SelectInfo.Rule == EventQuestRule.WEEKLY) {
				EventQuest.UiStatus = QuestUiStatus.MAP;
				WeeklyEventQuest.EntryInit();
				SceneChange( "20_WeeklyEventQuest", true ); 
			} else {
				EventQuest.UiStatus = QuestUiStatus.MAP;
				SceneChange( "20_DailyEventQuest", true ); 
			}
			
			//ここまで////////////////////////////////////////////////
			
		} ) );
	}
	
	private void SceneChange(string scene_name, bool fadein = true)
	{
		// Fades only when asked to and the cover isn't already showing. For example, fadein true
		// while SceneChangeBg is still active gives false for both flags.
		bool fade_change = (fadein && SceneChangeBg.activeSelf == false);
		PerformSceneChange (scene_name, fade_change, fade_change);
	}
	
	void FadeOut()
	{
		StartCoroutine (_FadeOut ());
	}
	
	IEnumerator _FadeOut()
	{
		SceneChangeBg.animation.Play("Default_fadeout");
		Loading1.SetActive (false);
		Loading2.SetActive (false);
		// Waits 0.2 seconds for the fade animation before deactivating the cover, after which
		// SceneChange sees it as inactive.
		yield return new WaitForSeconds(0.2f);
		SceneChangeBg.SetActive (false);
	}
	
}
