/*
 * Runs the weekly event quest ranking scene, which has three tabs: a room ranking, a ranking of
 * members within the player's room, and an event detail page. Start checks the selected event
 * against the index API, then EventQuestRankingReload fills the static ranking arrays and the
 * state for the remembered tab is pushed. Each tab state points RankingMembers at one of those
 * arrays and calls PutRankingList, which lays out five reusable cells per page. The per-frame
 * state _EventQuestEventState handles every click: paging, tab switches, opening a member's
 * equipment view, following that member and editing the player's own message. The edited message
 * is posted before the scene changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jp.co.quaronex.common;


public class EventQuestRanking : SceneBase
{
	/// <summary>
	/// Update cuts the player's edited message to this many characters before showing it in the
	/// player's own cell.
	/// </summary>
	private const int MEMBER_MESSAGE_MAX_LENGTH = 18;
	/// <summary>
	/// Page size: page p shows entries p*5 to p*5+4 of RankingMembers, so page 2 shows indexes 10
	/// to 14.
	/// </summary>
	private const int ONE_PAGE_MEMBER = 5;

	/// <summary>
	/// NEXT closes the cells to the left (CloseL) and opens them from the right (OpenR,
	/// "Default_slide_In_R"); BACK does the mirror image.
	/// </summary>
	private const int SLIDE_TYPE_NEXT = 0;
	private const int SLIDE_TYPE_BACK = 1;

	/** TobMenu */
	public GameObject TopMenuObject;
	private TopMenu TopMenuScript;
	
	/** リスト */
	public GameObject ArenaList;
	/// <summary>
	/// Cells are created lazily by _PutRankingList and then reused across pages and tabs, never
	/// destroyed here.
	/// </summary>
	private GameObject[] ArenaObject = new GameObject[ONE_PAGE_MEMBER];

	/** Ｊ闘技場スイッチ */
	public GameObject TabNext;
	public GameObject TabNextFrame;
	public GameObject TabNextButtonNext;
	public GameObject TabNextButtonBack;
	
	/** ロード関連 */
	public GameObject ArenaMemberOpenCell;
	public GameObject ArenaMemberCloseCell;

	/** 詳細 */
	public GameObject ArenaDetail;
	public GameObject EventQuestDetail;
	public GameObject ArenaDetailName;
	public GameObject ArenaDetailStripClose;
	public GameObject ArenaDetailStripCloseBar;
	public GameObject ArenaDetailButtonEntry;
	public GameObject ArenaDetailButtonEntryOff;
	public GameObject ArenaDetailOpenTime;
	public GameObject ArenaDetailCloseTime;
	public GameObject ArenaDetailComment;
	public GameObject ArenaDetailLastHour;
	public GameObject ArenaDetailLastMinute;
	public GameObject ArenaDetailTimeOver;
	public GameObject ArenaDetailMemberMax;
	public GameObject ArenaDetailMemberMaxString;
	public GameObject ArenaDetailMemberNumText;
	/** 報酬詳細 */
	public GameObject ArenaBonusDetail;
	public GameObject ArenaBonusButtonCancel;

	/** Ｊタブ */
	public GameObject ArenaTabOpenText;
	public GameObject ArenaTabCloseText;
	public GameObject ArenaTabButtonOn1;
	public GameObject ArenaTabButtonOn2;
	public GameObject ArenaTabButtonOn3;
	public GameObject ArenaTabButtonOff1;
	public GameObject ArenaTabButtonOff2;
	public GameObject ArenaTabButtonOff3;

	/** 報酬関連 */
	public GameObject ArenaBonusEffect;
	public GameObject ArenaBonusTop;
	public GameObject ArenaBonusMinute;
	public GameObject ArenaBonusSecond;
	public GameObject ArenaBonusBlackOut;

	/** 自分のランキング関連 */
	private GameObject ArenaObjectMyRoom;
	/// <summary>
	/// Controller of the cell showing the player on the current page; while it is set, Update
	/// writes memberMessage into its text every frame.
	/// </summary>
	private EventQuestMemberController ArenaObjectMe;
	/// <summary>
	/// Hit area of the pinned own-room cell; clicking it opens the equipment view for
	/// RankingMemberMe.
	/// </summary>
	private GameObject ThumbHitMe;

	/** 引き分け、報酬渡し確認ダイアログ */
	public GameObject ArenaDialogTop;
	public GameObject ArenaDialogButtonMsg;
	public GameObject ArenaDialogButtonCancel;
	public GameObject ArenaDialogButtonFrame;
	public GameObject ArenaDialogButtonItem;
	public GameObject ArenaDialogButtonShop;
	public GameObject ArenaDialogButtonDecide;
	public GameObject ArenaDialogText1;
	public GameObject ArenaDialogBlackOut;
	/** 挑戦、偵察ダイアログ */
	public GameObject QuestDialogTop;
	public GameObject QuestDialogButtonMsg;
	public GameObject QuestDialogButtonCancel;
	public GameObject QuestDialogButtonFrame;
	public GameObject QuestDialogButtonItem;
	public GameObject QuestDialogButtonShop;
	public GameObject QuestDialogButtonDecide;
	public GameObject QuestDialogText1;
	public GameObject QuestDialogBlackOut;
	/** 報酬詳細文章 */
	public GameObject ArenaBonusTextObject;
	/** メンバー装備情報 */
	public GameObject EquipUiTop;
	public GameObject BlackOutEquip;
	public GameObject EquipWeapon;
	public GameObject EquipShield;
	public GameObject EquipArmor;
	public GameObject EquipHelmet;
	public GameObject EquipMask;
	public GameObject EquipAcce;
	public GameObject ButtonWeapon;
	public GameObject ButtonShield;
	public GameObject ButtonArmor;
	public GameObject ButtonHelmet;
	public GameObject ButtonMask;
	public GameObject ButtonAcce;
	public GameObject ArrowLeft;
	public GameObject ArrowRight;
	public GameObject FollowButton;

	/// <summary>
	/// Taken from ArenaList in Awake; Invalid_all is set while a page is rebuilt or the equipment
	/// view is open.
	/// </summary>
	private ScrollController Scroller;
	
	/// <summary>
	/// True while _PutRankingList is rebuilding a page; click handling stops early while it is set.
	/// </summary>
	private bool IsMemberChange;
	/// <summary>
	/// True while the equipment view is open; the per-frame state then eases the characters and
	/// reads only the equipment-view buttons.
	/// </summary>
	private bool IsMemberEquipMode;

	/// <summary>
	/// Index into EquipItems of the character currently shown in the equipment view.
	/// </summary>
	private int CharaIdx;

	private EquipItem[] EquipItems;
	/// <summary>
	/// Target x of each character in the equipment view; the per-frame state moves each model a
	/// fifth of the way toward it every frame.
	/// </summary>
	private int[] CharaPosX;
	/// <summary>
	/// Player id that the follow button will follow, or -1 when the button is hidden.
	/// </summary>
	private int EquipPid;
	private bool IsFollowing;
	
	/// <summary>
	/// Hit areas of the visible cells, indexed like ArenaObject; entries are cleared to null before
	/// each rebuild.
	/// </summary>
	private GameObject[] ThumbHit = new GameObject[ONE_PAGE_MEMBER];

	/// <summary>
	/// Message as last received from the server; APIEventQuestPostWord posts only when
	/// memberMessage differs from it.
	/// </summary>
	private string memberMessageOrg = string.Empty;
	private string memberMessage = string.Empty;

	//-----------------------------------------------
	// ランキング関連
	//-----------------------------------------------
	private enum EventQuestRankingType
	{
		/// <summary>
		/// INFO is the detail tab, ROOM the room ranking and ROOM_MEMBER the ranking of members in
		/// the player's room.
		/// </summary>
		INFO,
		ROOM,
		ROOM_MEMBER,
	}
	/// <summary>
	/// Static fields here keep their values across scene loads; NowPage is reset to 0 by each
	/// ranking tab state.
	/// </summary>
	private static int NowPage = -1;

	/// <summary>
	/// Set from outside before this scene loads; Start sends the player back to the entry scene
	/// while it is negative.
	/// </summary>
	public static int SelectEventId = -1;
	public static int SelectEventOpenId = -1;
	
	/// <summary>
	/// Tab reopened on the next visit: 2 is the detail tab, 3 the member tab, and any other value
	/// gives the room tab.
	/// </summary>
	public static int LastTabNo = 1;

	/// <summary>
	/// Alias of whichever of RankingRooms or RankingRoomMembers the current tab shows; paging and
	/// clicks index into it.
	/// </summary>
	private static TEventQuestMember[] RankingMembers;
	private static TEventQuestMember RankingMemberMe;
	private static EventQuestRankingType RankingType;
	private static TEventQuestMember[] RankingRoomMembers;
	private static TEventQuestMember RankingRoomMemberMe;
	private static TEventQuestMember[] RankingRooms;
	private static TEventQuestMember RankingRoomMe;
	private static TEventQuestInfo SelectInfo;

	private TouchScreenKeyboard keyboard;
	private GameObject currentMoveObject;

	//-----------------------------------------------
	// イベント処理系
	//-----------------------------------------------
	
	protected override void Awake()
	{
		base.Awake();
		
		Scroller = ArenaList.GetComponent<ScrollController>();
		
		// The state machine drives every state below; Update advances it once per frame with
		// UpdateAll.
		sm = new StateMachine(1, 10);
	}

	private IEnumerator Start()
	{
		// Back key stays off until the per-frame state first runs and turns it on.
		AppLifecycleComponent.SetBackKeyEnable(false);
		
		/** Selfがイベントクエストに行っていない */
		if(SelectEventId < 0) {
			// No event has been chosen, so the player returns to the entry scene.
			this.SceneChange("20_EventQuestEntry", true);
			yield break;
		}

		// Script
		GameObject scriptObject = GameObject.Find("Script").gameObject;
		// Both menus get the same "Script" object as their scene script.
		TopMenu.SceneScriptObject = scriptObject;
		MainMenuController.SceneScriptObject = scriptObject;
		
		// MasterData
		EventQuestMaster.ChangeData(typeof(WeeklyEventQuest));
		// Event master data is switched to the weekly table and narrowed to the chosen event
		// before any ranking data is read.
		EventQuestMaster.SetEventId(SelectEventId);
		
		SceneChangeBg.SetActive(true);
		
		Player.SetHistory(Application.loadedLevelName, false);
		Player.HideGameObject();

		TopMenuScript = TopMenuObject.GetComponent<TopMenu>();
		// One-shot back hook: pressing back plays a sound and returns to the previous scene in the
		// player history, posting the edited message first through SceneChange.
		TopMenuScript.SetButtonBackHookOneShot(() => 
		{
			SceneBase.SePlay.Play(5);
			this.SceneChange(Player.BackHistory(), true);
		});
		TopMenuScript.Active(false);

		// Music track 2 is started only if it is not already playing, so it carries on without
		// restarting.
		if(SceneBase.SoundPlay.isPlayingIndex() != 2) 
		{	
			SceneBase.SoundPlay.Play(2);
		}

		// The index API has to list an entry with both the chosen event_id and open_id; otherwise
		// the player is sent to the entry scene and SelectInfo is not replaced.
		yield return StartCoroutine(APIEventQuestIndex((bool success, Dictionary<string, object> resp) => {
			if(!success) {
				return;
			}

			List<Dictionary<string,object>> list = resp.GetList("event_list");
			if(list == null) {
				this.SceneChange("20_EventQuestEntry", true);
				return;
			}
			Dictionary<string,object> info = list.Find(i => i.GetInt("event_id", -1) == SelectEventId && i.GetInt("open_id", -1) == SelectEventOpenId);
			if(info == null) {
				this.SceneChange("20_EventQuestEntry", true);
				return;
			}
			SelectInfo = TEventQuestInfo.infoWithDictionary(info);
		}));

		// SelectInfo is static, so it can still hold the event from an earlier visit when the
		// lookup above fails.
		if(SelectInfo != null) 
		{
			// The callback runs only when the ranking reload fully succeeds; it pushes the
			// per-frame click state and then the state for the remembered tab, with only that
			// tab's highlight shown.
			yield return StartCoroutine(EventQuestRankingReload(() => 
			{
				sm.PushState(0, EventQuestEventState);
	
				ArenaTabButtonOn1.SetActive(false);
				ArenaTabButtonOn2.SetActive(false);
				ArenaTabButtonOn3.SetActive(false);
	
				if(LastTabNo <= 1 || LastTabNo > 3) {			//	データの中身がおかしいとき
					ArenaTabButtonOn1.SetActive(true);	
					sm.PushState(0, EventQuestRankingRoomState);
				}
				else if(LastTabNo == 2) {
					ArenaTabButtonOn2.SetActive(true);
					sm.PushState(0, EventQuestInfoState);
				}
				else if(LastTabNo == 3) {
					ArenaTabButtonOn3.SetActive(true);
					sm.PushState(0, EventQuestRankingRoomMemberState);
				}
			}));

			ArenaTabOpenText.SetActive(true);
			ArenaTabCloseText.SetActive(false);

			GameObject detailObj = ArenaDetail.transform.Find("EventQuest_detail").gameObject;
			GameObject prizeListObj = detailObj.transform.Find("Prize_list").gameObject;
			// Hooks the prize list inside the detail panel to the detail object and the shared
			// BlackOut.
			PrizeListController2.getInstance().ApplyPrizeList(prizeListObj, ArenaDetail, BlackOut);


			TopMenuScript.Active(true);
		}

	}

	private void Update()
	{
		// The keyboard text is taken only once editing is done and while the player's own cell is
		// on screen.
		if(keyboard != null && ArenaObjectMe != null && keyboard.done) {
			memberMessage = keyboard.text;
		}
		if(ArenaObjectMe != null) {
			// For example, a 25-character message is cut to its first 18 characters.
			if(memberMessage.Length > MEMBER_MESSAGE_MAX_LENGTH) {
				memberMessage = memberMessage.Substring(0, MEMBER_MESSAGE_MAX_LENGTH);
			}
			ArenaObjectMe.messageSelfTextObject.SetText(memberMessage);
		}
		
		sm.UpdateAll();
	}
	private void OnGUI()
	{
	}

	//-----------------------------------------------
	// API
	//-----------------------------------------------

	private IEnumerator APIEventQuestIndex(Action<bool, Dictionary<string, object>> cb = null)
	{
		// The index request sends the player's inventory size, item counts and the chosen event;
		// the loading overlays cover the request.
		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_EVENT_QUEST_INDEX);
		conn.AddField("pid", "" + Player.Pid);
		conn.AddField("event_id", "" + SelectEventId);
		conn.AddField("open_id", "" + SelectEventOpenId);
		conn.AddField("invent_max", Player.CardMaxNum);
		conn.AddField("invent_num", Player.CardNowNum);
		conn.AddField("invent_item_num_list", new List<int>(Player.ItemNum));

		SceneBase.Loading1.SetActive(true);
		SceneBase.Loading2.SetActive(true);
		yield return StartCoroutine(conn.connect(null));
		SceneBase.Loading1.SetActive(false);
		SceneBase.Loading2.SetActive(false);

		// On a transport error the error dialog is pushed and the callback still runs with success
		// false.
		bool success = !conn.IsError();
		var resp = conn.GetResponse();
		if(conn.IsError()) {
			sm.PushState(0, NetworkErrorDialogState);
			if(cb != null) {
				cb(success, resp);
			}
			yield break;
		}

		APIResponseReply reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
		// A reply saying the event has ended still counts as success, so an ended event's ranking
		// can still be viewed.
		if(reply_flag == APIResponseReply.RESPONSE_REPLAY_SUCCESS ||
		   reply_flag == APIResponseReply.RESPONSE_REPLAY_WORN_EVENT_END) {
			success = true;
		}
		else if(reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE) {
			sm.PushState(0, MainteDialogState);
			success = false;
		}
		else if(reply_flag == APIResponseReply.RESPONSE_REPLAY_WORN_EVENT_COUNT) {
			sm.PushState(0, CollectDialogState);
			TopMenuScript.Active(true);
			success = false;
		}
		else {
			sm.PushState(0, NetworkErrorDialogState);
			TopMenuScript.Active(true);
			success = false;
		}
		if(cb != null) {
			cb(success, resp);
		}
	}
	
	/// <summary>
	/// Fetches the room ranking, the player's room and the member ranking; the callback always
	/// runs, with success true only on a SUCCESS reply.
	/// </summary>
	private IEnumerator APIEventQuestRanking(Action<bool, Dictionary<string, object>> cb = null)
	{
		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_EVENT_QUEST_WEEKLY_RANKING);
		conn.AddField("pid", "" + Player.Pid);
		conn.AddField("event_id", SelectEventId);
		conn.AddField("open_id", "" + SelectEventOpenId);

		SceneBase.Loading1.SetActive(true);
		SceneBase.Loading2.SetActive(true);
		yield return StartCoroutine(conn.connect(null));
		// The entry fade-out starts as soon as the request returns, whatever its result.
		EffectEnterScene();
		SceneBase.Loading1.SetActive(false);
		SceneBase.Loading2.SetActive(false);
		
		bool success = !conn.IsError();
		var resp = conn.GetResponse();
		if(conn.IsError()) {
			sm.PushState(0, NetworkErrorDialogState);
			if(cb != null) {
				cb(success, resp);
			}
			yield break;
		}
		
		APIResponseReply reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
		if(reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE) {
			sm.PushState(0, MainteDialogState);
			success = false;
		}
		else if(reply_flag == APIResponseReply.RESPONSE_REPLAY_WORN_EVENT_COUNT) {
			sm.PushState(0, CollectDialogState);
			success = false;
		}
		else if(reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS) {
			sm.PushState(0, NetworkErrorDialogState);
			success = false;
		}
		if(cb != null) {
			cb(success, resp);
		}
	}
	
	private IEnumerator APIEventQuestPostWord()
	{
		// Nothing is sent when the message is empty or unchanged from what the server gave, so
		// leaving the scene normally costs no request.
		if(memberMessage == null || memberMessage.Length == 0 || memberMessage == memberMessageOrg) {
			yield break;
		}
		
		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_EVENT_QUEST_WEEKLY_POST_WORD);
		conn.AddField("pid", "" + Player.Pid);
		conn.AddField("event_id", "" + SelectEventId);
		conn.AddField("open_id", "" + SelectEventOpenId);
		conn.AddField("word", memberMessage);

		// No loading overlay is shown for this post; a failure only pushes a dialog.
		yield return StartCoroutine(conn.connect(null));

		var resp = conn.GetResponse();
		if(conn.IsError()) {
			sm.PushState(0, NetworkErrorDialogState);
			yield break;
		}
		
		APIResponseReply reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
		if(reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE) {
			sm.PushState(0, MainteDialogState);
		}
		else if(reply_flag == APIResponseReply.RESPONSE_REPLAY_WORN_EVENT_COUNT) {
			sm.PushState(0, CollectDialogState);
		}
		else if(reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS) {
			sm.PushState(0, NetworkErrorDialogState);
		}
		conn = null;
	}

	//-----------------------------------------------
	// 状態遷移系
	//-----------------------------------------------

	private void EventQuestEventState(int idx, uint loop, object dlv)
	{
		// The state machine calls this every frame; each call starts a fresh coroutine, and most
		// of its paths finish within that frame.
		StartCoroutine(_EventQuestEventState(idx, loop, dlv));
	}

	private IEnumerator _EventQuestEventState(int idx, uint loop, object dlv)
	{
		// On the room tab the page bar follows the list until the list scrolls past y 59; from
		// then on it is moved to the list's parent and pinned at y 54. Otherwise it rides 5 units
		// below the list.
		if(RankingType == EventQuestRankingType.ROOM) {
			if(Scroller.transform.position.y > 59f) {
				if(TabNext.transform.parent == Scroller.transform) {
					TabNext.transform.parent = Scroller.transform.parent;
					TabNext.transform.SetPositionY(54f);
				}
			}
			else {
				if(TabNext.transform.parent != Scroller.transform) {
					TabNext.transform.parent = Scroller.transform;
				}
				TabNext.transform.SetPositionY(Scroller.transform.position.y - 5f);
			}
		}
		else {
			if(TabNext.transform.parent != Scroller.transform) {
				TabNext.transform.parent = Scroller.transform;
			}
		}
		
		if(IsMemberEquipMode) {
			for(int i = 0; i < CharaPosX.Length; i++) {
				// Eases each model toward its target: with target 109 and current x 709 the new x
				// is (109 + 709*4)/5 = 589, so the move slows as it nears the target.
				float calc = (CharaPosX[i] + Player.ObjectN[i].transform.position.x * 4f) / 5f;
				Player.ObjectN[i].transform.SetPositionX(calc);
			}
		}

		AppLifecycleComponent.SetBackKeyEnable(true);
		
		// Clicker.Get returns the object clicked this frame, or null when nothing was clicked.
		GameObject clk = Clicker.Get();
		if(clk == null) {
			yield break;
		}
		
		// Equipment clicks are ignored while a ranking page is being rebuilt.
		if(IsMemberEquipMode && !IsMemberChange) {
			if(clk == ArrowRight) {
				SceneBase.SePlay.Play(6);
				CharaIdx++;
				SetMemberEquipText(CharaIdx);
				for(int i = 0; i < CharaPosX.Length; i++) {
					// Targets put the current character at x 109 and the others 600 apart; with
					// CharaIdx 1, character 0 goes to 709 and character 1 to 109.
					CharaPosX[i] = 109 - 600 * i + CharaIdx * 600;
				}
				// The right arrow stays only while a character exists past CharaIdx; the left
				// arrow reappears because a step right always leaves one behind.
				if(EquipItems.Length > CharaIdx + 1) {
					ArrowRight.SetActive(true);
				}
				else {
					ArrowRight.SetActive(false);
				}
				ArrowLeft.SetActive(true);
			}
			if(clk == ArrowLeft) {
				SceneBase.SePlay.Play(6);
				CharaIdx--;
				SetMemberEquipText(CharaIdx);
				for(int i = 0; i < CharaPosX.Length; i++) {
					CharaPosX[i] = 109 - 600 * i + CharaIdx * 600;
				}
				if(CharaIdx > 0) {
					ArrowLeft.SetActive(true);
				}
				else {
					ArrowLeft.SetActive(false);
				}
				ArrowRight.SetActive(true);
			}
			if(clk == ButtonArmor) {
				// Negative ids mean an empty slot, and clicking an empty slot does nothing.
				if(EquipItems[CharaIdx].armor >= 0) {
					SceneBase.SePlay.Play(4);
					OpenMemberEquipDetail(EquipItems[CharaIdx].armor);
				}
			}
			else if(clk == ButtonWeapon) {
				if(EquipItems[CharaIdx].weapon >= 0) {
					SceneBase.SePlay.Play(4);
					OpenMemberEquipDetail(EquipItems[CharaIdx].weapon);
				}
			}
			else if(clk == ButtonShield) {
				if(EquipItems[CharaIdx].shield >= 0) {
					SceneBase.SePlay.Play(4);
					OpenMemberEquipDetail(EquipItems[CharaIdx].shield);
				}
			}
			else if(clk == ButtonHelmet) {
				if(EquipItems[CharaIdx].helmet >= 0) {
					SceneBase.SePlay.Play(4);
					OpenMemberEquipDetail(EquipItems[CharaIdx].helmet);
				}
			}
			else if(clk == ButtonMask) {
				if(EquipItems[CharaIdx].mask >= 0) {
					SceneBase.SePlay.Play(4);
					OpenMemberEquipDetail(EquipItems[CharaIdx].mask);
				}
			}
			else if(clk == ButtonAcce) {
				if(EquipItems[CharaIdx].acce >= 0) {
					SceneBase.SePlay.Play(4);
					OpenMemberEquipDetail(EquipItems[CharaIdx].acce);
				}
			}
			else if(clk == FollowButton) {
				SceneBase.SePlay.Play(4);
				FollowMember();
			}
			else if(clk == ArenaBonusButtonCancel) {
				SceneBase.SePlay.Play(5);
				CloseController closeController = ArenaBonusDetail.GetComponent<CloseController>();
				closeController.Close("Window_zoom_out");
				BlackOut.SetActive(false);
			}
		}
		else {
			if(clk == ThumbHitMe) {
				// The pinned own-room cell opens the equipment view with the default followed
				// value, so no follow button is offered for it.
				OpenMemberEquip(RankingMemberMe.Id, 1);
			}
			// Visible cells are packed from the start of the array, so the first null ends the
			// search.
			for(int i = 0; i < ArenaObject.Length; i++) {
				if(ArenaObject[i] == null) {
					break;
				}
				if(clk == ThumbHit[i]) {
					// Maps the clicked cell back to its ranking entry: cell 3 on page 1 is entry
					// 8.
					int mbr_idx = NowPage * ONE_PAGE_MEMBER + i;
					OpenMemberEquip(RankingMembers[mbr_idx].Id, RankingMembers[mbr_idx].IsFollowed);
				}
			}
			
			if(clk == QuestDialogButtonCancel) {
				SceneBase.SePlay.Play(4);
			}
			if(clk == QuestDialogButtonFrame) {
				SceneBase.SePlay.Play(4);
				// With either of these two items owned the player goes to the item menu; otherwise
				// to the item shop.
				if(ItemMaster.GetItemNum(100002) > 0 || ItemMaster.GetItemNum(100003) > 0) {	//	どちらかの剣を持っているとき
					SceneChange("03_ItemMenu", true);
				}
				else {
					SceneChange("07_ShopItem", true);
				}
			}
			
			if(clk == ArenaBonusButtonCancel) {
				SceneBase.SePlay.Play(5);
				CloseController closeController = ArenaBonusDetail.GetComponent<CloseController>();
				closeController.Close("Window_zoom_out");
				BlackOut.SetActive(false);
			}
			
			// These guards keep clicks from reaching the list while a page rebuilds, a window is
			// over the screen, or the prize list has already used the click.
			if(IsMemberChange) {
				yield break;
			}
			
			if(BlackOut.activeSelf) {
				yield break;
			}
			
			if(PrizeListController2.getInstance().CheckClick(clk, SceneBase.SePlay, BlackOut, ArenaBonusDetail) >= 0) {
				yield break;
			}

			if(ArenaObjectMe != null) {
				// Tapping the player's own message text or frame opens the device keyboard with
				// the current message; Update picks up the result.
				if(clk == ArenaObjectMe.messageSelfTextObject || clk == ArenaObjectMe.messageSelfFrameObject) {
					SceneBase.SePlay.Play(4);
					TouchScreenKeyboard.hideInput = false;
					keyboard = TouchScreenKeyboard.Open(memberMessage, TouchScreenKeyboardType.Default);
				}
			}
	
			if(clk == ArenaTabButtonOff1 && !ArenaTabButtonOn1.activeSelf) {
				// Switching to the room tab waits until the detail panel's animation has finished.
				if(!ArenaDetail.transform.Find("EventQuest_detail").animation.isPlaying) {
					SceneBase.SePlay.Play(6);
					ArenaTabButtonOn1.SetActive(true);
					ArenaTabButtonOn2.SetActive(false);
					ArenaTabButtonOn3.SetActive(false);
					LastTabNo = 1;
					sm.PushState(idx, EventQuestRankingRoomState, null, false);
				}
				yield break;
			}
			if(clk == ArenaTabButtonOff2 && !ArenaTabButtonOn2.activeSelf) {
				bool moveFlag = false;
				// The slide animation is checked only when the list has more than one page; with
				// five or fewer members the tab switches at once.
				if(ONE_PAGE_MEMBER < RankingMembers.Length) {
					moveFlag = currentMoveObject.animation.isPlaying;
				}
				if(!moveFlag) {
					SceneBase.SePlay.Play(6);
					ArenaTabButtonOn1.SetActive(false);
					ArenaTabButtonOn2.SetActive(true);
					ArenaTabButtonOn3.SetActive(false);
					LastTabNo = 2;
					// The detail tab is pushed at level 0 and the own-room and page-bar animations
					// are enabled again.
					sm.PushState(0, EventQuestInfoState);
					SetMeAndTabAnimation(true);
				}
				yield break;
			}
			if(clk == ArenaTabButtonOff3 && !ArenaTabButtonOn3.activeSelf) {
				bool moveFlag = false;
				if(ONE_PAGE_MEMBER < RankingMembers.Length) {
					moveFlag = currentMoveObject.animation.isPlaying;
				}
				if(!moveFlag) {
					SceneBase.SePlay.Play(6);
					ArenaTabButtonOn1.SetActive(false);
					ArenaTabButtonOn2.SetActive(false);
					ArenaTabButtonOn3.SetActive(true);
					LastTabNo = 3;
					sm.PushState(idx, EventQuestRankingRoomMemberState, null, false);
				}
				yield break;
			}
	
			// ページ送りボタン
			if(clk == TabNextButtonNext) {
				// Next is allowed only if the next page starts inside the list: with 12 members,
				// page 1 can go on (10 < 12) but page 2 cannot (15 >= 12).
				if((NowPage + 1) * ONE_PAGE_MEMBER < RankingMembers.Length) {
					SceneBase.SePlay.Play(6);
					if(RankingType == EventQuestRankingType.INFO) {
						SetMeAndTabAnimation(false);
					}
					PutRankingList(NowPage + 1, SLIDE_TYPE_NEXT);
				}
				yield break;
			}
			if(clk == TabNextButtonBack) {
				// Back is allowed on every page but the first.
				if(0 < NowPage) {
					SceneBase.SePlay.Play(6);
					if(RankingType == EventQuestRankingType.INFO) {
						SetMeAndTabAnimation(false);
					}
					PutRankingList(NowPage - 1, SLIDE_TYPE_BACK);
				}
				yield break;
			}
		}

	}

	private void EventQuestRankingRoomState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_EventQuestRankingRoomState(idx, loop, dlv));
	}

	/// <summary>
	/// Runs once, on the state's first frame: the room ranking becomes the shown list, page 0 is
	/// laid out, the pinned own-room cell is shown and the state pops itself.
	/// </summary>
	private IEnumerator _EventQuestRankingRoomState(int idx, uint loop, object dlv)
	{
		if(loop == 0) {
			RankingType = EventQuestRankingType.ROOM;

			currentMoveObject = TabNextFrame;

			NowPage = 0;
			ArenaDetail.SetActive(false);
			
			RankingMembers = RankingRooms;
			RankingMemberMe = RankingRoomMe;

			PutRankingList(NowPage, SLIDE_TYPE_NEXT);
			ArenaObjectMyRoom.SetActive(true);
			
			sm.PopState(idx);
			yield break;
		}
	}

	/// <summary>
	/// Runs once: the room's member ranking becomes the shown list, RankingMemberMe becomes the
	/// player's entry if it is listed, page 0 is laid out and the pinned room cell is hidden.
	/// </summary>
	private void EventQuestRankingRoomMemberState(int idx, uint loop, object dlv)
	{
		if(loop == 0) {
			RankingType = EventQuestRankingType.ROOM_MEMBER;

			currentMoveObject = TabNextFrame;
			
			NowPage = 0;
			ArenaDetail.SetActive(false);
			
			RankingMembers = RankingRoomMembers;
			
			int nowPage = NowPage;
			for(int i = 0; i < RankingMembers.Length; i++) {
				if(RankingMembers[i].Id == Player.Pid) {
					RankingMemberMe = RankingMembers[i];
					if(nowPage < 0) {
						nowPage = i / ONE_PAGE_MEMBER;
					}
					break;
				}
			}
			
			// With NowPage just set to 0, the list always opens on its first page.
			PutRankingList(nowPage, SLIDE_TYPE_NEXT);
			if(ArenaObjectMyRoom != null) {
				ArenaObjectMyRoom.SetActive(false);
			}
			sm.PopState(idx);
		}
	}
	
	private void EventQuestInfoState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_EventQuestInfoState(idx, loop, dlv));
	}

	/// <summary>
	/// Runs once: hides the list, fills the detail panel from SelectInfo, waits for the panel's
	/// assets to load and then pops itself.
	/// </summary>
	private IEnumerator _EventQuestInfoState(int idx, uint loop, object dlv)
	{
		using(sm.Bind(idx)) {
			if(loop == 0) {
				RankingType = EventQuestRankingType.INFO;

				currentMoveObject = EventQuestDetail;
				
				Scroller.Invalid_all = true;
				ArenaList.SetActive(false);
				ArenaDetail.SetActive(true);
				ArenaDetailStripClose.SetActive(false);
				ArenaDetailButtonEntry.SetActive(false);
				ArenaDetailButtonEntryOff.SetActive(false);
				// The closed strip is shown only for a closed event; it is hidden just above and
				// not hidden again here.
				if(SelectInfo.isClose()) {
					ArenaDetailStripClose.SetActive(true);
					ArenaDetailStripCloseBar.SetActive(true);
				}

				EventQuestController eventQuestController = EventQuestDetail.GetSafeComponent<EventQuestController>();
				eventQuestController.SetProgram(EventQuestCellType.OPEN, SelectInfo);

				string stringArenaDetailComment = SelectInfo.Description;
				string stringArenaDetailMemberMax = string.Empty;
				string stringArenaDetailMemberMaxString = string.Empty;
				// The weekly rule leaves both member-count texts empty, the same as their
				// defaults.
				if(SelectInfo.Rule == EventQuestRule.WEEKLY) {
					stringArenaDetailMemberMax = string.Empty;
					stringArenaDetailMemberMaxString = string.Empty;
				}
				
				ArenaDetailComment.SetText(stringArenaDetailComment);
				ArenaDetailMemberMax.SetText(stringArenaDetailMemberMax);
				ArenaDetailMemberMaxString.SetText(stringArenaDetailMemberMaxString);
				
				// With no hours and no minutes left, the time-over label replaces the
				// remaining-time texts.
				if(SelectInfo.LastHour <= 0 && SelectInfo.LastMinute <= 0) {
					ArenaDetailTimeOver.SetActive(true);
					ArenaDetailLastHour.SetActive(false);
					ArenaDetailLastMinute.SetActive(false);
				}
				else {
					ArenaDetailTimeOver.SetActive(false);
					ArenaDetailLastHour.SetText("" + SelectInfo.LastHour);
					ArenaDetailLastMinute.SetText("" + SelectInfo.LastMinute);
				}
				
				/** 報酬情報を処理 */

				GameObject prizeListObj = EventQuestDetail.transform.Find("Prize_list").gameObject;
				// Loads the event's prize tiers into the shared prize list controller before
				// binding it to the panel, so prize clicks in the per-frame state show these
				// prizes.
				PrizeListController2.getInstance().SetPrizeList(SelectInfo.PrizeMax, SelectInfo.PrizeItem,
				                                                SelectInfo.PrizeType, SelectInfo.PrizePoint, SelectInfo.PrizeNum, Const.EVENT_PRIZE_TITLES);
				PrizeListController2.getInstance().ApplyPrizeList(prizeListObj, ArenaDetail, BlackOut);
				
				yield return StartCoroutine(AssetBundleManager.WaitAndActive(ArenaDetail));
				
				sm.PopState(idx);
			}
		}

	}
	
	/// <summary>
	/// Confirmation shown after a follow succeeds: on its first frame it sets up the shared dialog
	/// with only the close button, and it pops itself when that button is pressed.
	/// </summary>
	protected virtual void FollowedDialogState(int idx, uint loop, object dlv)
	{
		if(loop == 0) {
			DialogTop.SetActive(true);
			DialogTop.animation.Play("Window_zoom_in");
			DialogButtonCancel.SetActive(true);
			DialogButtonMsg.SetActive(false);
			DialogButtonDecide.SetActive(false);
			DialogText.GetComponent<TextMesh>().text = "フォローしました。" + "\n\n" + 
				"フレンドの登録状態は" + "\n" + "フレンドメニューで" + "\n" + "確認できます。";
			BlackOut.SetActive(true);
		}
		
		GameObject clk = Clicker.Get();
		// Clicks are ignored while the main menu is open.
		if(clk == null || MainMenuObject.activeSelf) {
			return;
		}
		
		if(clk == DialogButtonCancel) {
			SceneBase.SePlay.Play(5);
			CloseDialog();
			sm.PopState(idx);
		}
	}

	//-----------------------------------------------
	// イベント処理
	//-----------------------------------------------

	private IEnumerator EventQuestRankingReload(Action cb = null)
	{
		// Each part of the response is parsed in order, and a missing part stops parsing there;
		// the callback runs only when all three are present. Arrays filled before a stop keep
		// their new contents.
		yield return StartCoroutine(APIEventQuestRanking((bool success, Dictionary<string, object> resp) => {
			if(!success) {
				return;
			}
			
			List<Dictionary<string,object>> rooms = resp.GetList("room_ranking");
			if(rooms == null) {
				return;
			}

			RankingRooms = new TEventQuestMember[rooms.Count];
			for(int i = 0; i < RankingRooms.Length; i++) {
				RankingRooms[i] = TEventQuestMember.roomWithDictionary(rooms[i]);
			}
			Dictionary<string,object> room = resp.GetDictionary("my_room_ranking");
			if(room == null) {
				return;
			}
			RankingRoomMe = TEventQuestMember.roomWithDictionary(room);
			
			List<Dictionary<string,object>> members = resp.GetList("room_player_ranking");
			if(members == null) {
				return;
			}

			// The player's own entry is looked up by pid and moved with Extract and Unshift before
			// the member array is built.
			int myIdx = members.FindIndex(dict => dict.GetInt("pid") == Player.Pid);
			if(myIdx > -1) {
				Dictionary<string,object> _me = members.Extract(myIdx);
				members.Unshift(_me);
			}

			RankingRoomMembers = new TEventQuestMember[members.Count];
			for(int i = 0; i < RankingRoomMembers.Length; i++) {
				RankingRoomMembers[i] = TEventQuestMember.memberWithDictionary(members[i]);
				// The player's entry sets the room id on SelectInfo and gives both the editable
				// message and its unchanged copy.
				if(RankingRoomMembers[i].Id == Player.Pid) {
					SelectInfo.RoomId = RankingRoomMembers[i].RoomId;
					memberMessage = memberMessageOrg = RankingRoomMembers[i].Message;
				}
			}

			// Group is set to the number of members in the player's room.
			SelectInfo.Group = RankingRoomMembers.Length;
			if(cb != null) {
				cb();
			}
		}));
	}

	private void PutRankingList(int page, int next_back_type)
	{
		StartCoroutine(_PutRankingList(page, next_back_type));
	}

	/// <summary>
	/// Rebuilds the visible page: the old cells play their closing slide, the cells are refilled
	/// for the new page, it waits for assets and then slides them in. IsMemberChange blocks clicks
	/// the whole time.
	/// </summary>
	private IEnumerator _PutRankingList(int page, int next_back_type)
	{
		SceneBase.Loading1.SetActive(true);
		SceneBase.Loading2.SetActive(true);

		Scroller.Invalid_all = true;
		ArenaList.SetActive(false);

		IsMemberChange = true;
		
		NowPage = page;
		
		AnimationMemberListClose(next_back_type);

		for(int i = 0; i < ONE_PAGE_MEMBER; i++) {
			if(ArenaObject[i] == null) {
				// The prefab depends on whether the event was open when the cell was first made;
				// reused cells keep that look.
				GameObject prefab = (SelectInfo.isOpen()) ? ArenaMemberOpenCell : ArenaMemberCloseCell;
				ArenaObject[i] = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
				ArenaObject[i].transform.parent = ArenaList.transform;
			}
			ArenaObject[i].SetActive(false);
			ThumbHit[i] = null;
		}

		int member_max = 0;
		if(RankingType == EventQuestRankingType.ROOM) {
			EventQuestMemberController ctl = null;
			// The own-room cell is made and filled only on the first visit to the room tab; later
			// visits reuse it as it is.
			if(ArenaObjectMyRoom == null) {
				Vector3 pos = new Vector3(0f, 44f, 0f);
				ArenaObjectMyRoom = GameObject.Instantiate((SelectInfo.isOpen()) ? ArenaMemberOpenCell : ArenaMemberCloseCell, pos, Quaternion.identity) as GameObject;
				ArenaObjectMyRoom.name = "ArenaObjectMyRoom";
				ArenaObjectMyRoom.transform.parent = ArenaList.transform;
				ArenaObjectMyRoom.transform.localPosition = pos;
				ArenaObjectMyRoom.SetActive(true);
				
				ctl = ArenaObjectMyRoom.GetSafeComponent<EventQuestMemberController>();
				ThumbHitMe = ctl.ThumbHitArea;
				
				ctl.SetMember(SelectInfo.isOpen(),
				             RankingMemberMe.Id,
				             RankingMemberMe.RoomId,
				             RankingMemberMe.Rank,
				             RankingMemberMe.Name,
				             RankingMemberMe.Pts,
				             RankingMemberMe.Gender,
				             RankingMemberMe.HairType,
				             RankingMemberMe.HairColor,
				             RankingMemberMe.WeaponId,
				             RankingMemberMe.HelmetId,
				             RankingMemberMe.MaskId,
				             RankingMemberMe.ArmorId,
				             RankingMemberMe.ShieldId,
				             RankingMemberMe.AcceId,
				             RankingMemberMe.Message,
				             EventQuestMemberType.GROUP
				             );	
			}
			else {
				ctl = ArenaObjectMyRoom.GetSafeComponent<EventQuestMemberController>();
			}
		}
		else {
			ArenaList.transform.SetPositionY(0);
		}

		for(int i = 0; i < ONE_PAGE_MEMBER; i++) {
			// Only slots inside the list are filled; the rest stay inactive, and member_max ends
			// as the number shown, such as 2 on the last page of a 12-entry list.
			if((page * ONE_PAGE_MEMBER + i) < RankingMembers.Length) {
				member_max = i + 1;
				int mbr_idx = page * ONE_PAGE_MEMBER + i;
				Vector3 pos = Vector3.zero;
				if(RankingType == EventQuestRankingType.ROOM) {
					// Room rows start below the pinned room cell: with the list at y 0, row 0 sits
					// at y -56 and each row is 60 lower. Other tabs start at 44. Each row is 0.2
					// further back in z.
					pos = new Vector3(0f, ArenaList.transform.position.y + 64f - 60f - 60f - i * 60, -70f + i * 0.2f);
				}
				else {
					pos = new Vector3(0f, 44f - i * 60, -70f + i * 0.2f);
				}
				ArenaObject[i].transform.position = pos;
				ArenaObject[i].SetActive(true);

				EventQuestMemberController ctl = ArenaObject[i].GetSafeComponent<EventQuestMemberController>();
				ThumbHit[i] = ctl.ThumbHitArea;
				
				// Flags combine by bitwise OR: every cell is GROUP, member-tab cells add MEMBER,
				// leaders add LEADER and the player's cell adds SELF.
				EventQuestMemberType type = EventQuestMemberType.GROUP;
				if(RankingType == EventQuestRankingType.ROOM_MEMBER) {
					type |= EventQuestMemberType.MEMBER;
				}
				if(RankingMembers[mbr_idx].IsLeader) {
					type |= EventQuestMemberType.LEADER;
				}
				// The player's cell shows the player's current equipment from Player.EquipData
				// instead of the ranking data, and becomes the cell whose message Update keeps in
				// sync.
				if(RankingMembers[mbr_idx].Id == Player.Pid) {
					ctl.SetMember(SelectInfo.isOpen(),
						RankingMembers[mbr_idx].Id,
						RankingMembers[mbr_idx].RoomId,
						RankingMembers[mbr_idx].Rank,
						RankingMembers[mbr_idx].Name,
						RankingMembers[mbr_idx].Pts,
						RankingMembers[mbr_idx].Gender,
						RankingMembers[mbr_idx].HairType,
						RankingMembers[mbr_idx].HairColor, 
						Player.EquipData[0,0],
						Player.EquipData[0,1],
						Player.EquipData[0,2],
						Player.EquipData[0,3],
						Player.EquipData[0,4],
						Player.EquipData[0,5],
						RankingMembers[mbr_idx].Message,
						type | EventQuestMemberType.SELF
						);
					ArenaObjectMe = ctl;
				}
				else {
					ctl.SetMember(SelectInfo.isOpen(),
					             RankingMembers[mbr_idx].Id,
					             RankingMembers[mbr_idx].RoomId,
					             RankingMembers[mbr_idx].Rank,
					             RankingMembers[mbr_idx].Name,
					             RankingMembers[mbr_idx].Pts,
					             RankingMembers[mbr_idx].Gender,
					             RankingMembers[mbr_idx].HairType,
					             RankingMembers[mbr_idx].HairColor, 
					             RankingMembers[mbr_idx].WeaponId, 
					             RankingMembers[mbr_idx].HelmetId, 
					             RankingMembers[mbr_idx].MaskId, 
					             RankingMembers[mbr_idx].ArmorId, 
					             RankingMembers[mbr_idx].ShieldId, 
					             RankingMembers[mbr_idx].AcceId, 
					             RankingMembers[mbr_idx].Message,
					             type
					             );
				}
			}
		}

		// 読み込み完了まで表示中のパネルを画面外へ退避
		for(int i = 0; i < ONE_PAGE_MEMBER; i++) {
			// Filled cells wait 1000 units above their place while their assets load and are put
			// back after the wait.
			if((page * ONE_PAGE_MEMBER + i) < RankingMembers.Length) {
				ArenaObject[i].transform.SetPositionY(ArenaObject[i].transform.position.y + 1000f);
			}
		}
		
		yield return StartCoroutine(AssetBundleManager.WaitRoutine());
		
		// 退避したキャラを元の場所に戻す
		for(int i = 0; i < ONE_PAGE_MEMBER; i++) {
			if((page * ONE_PAGE_MEMBER + i) < RankingMembers.Length) {
				ArenaObject[i].transform.SetPositionY(ArenaObject[i].transform.position.y - 1000f);
			}
		}
		
		TabNext.SetActive(true);
		TabNextFrame.SetActive(true);

		// Scroll limit: five rows give (5 - 3)*60 - 33 + 64 = 151, and the room tab adds 120 for
		// the pinned cell, giving 271.
		Scroller.Limit_y_max = (member_max - 3) * 60 - 33 + 64;
		if(RankingType == EventQuestRankingType.ROOM) {
			if(Scroller.transform.position.y > 59f) {
				TabNext.transform.SetPositionY(54f);
			}
			else {
				TabNext.transform.SetPositionY(Scroller.transform.position.y - 5f);
			}
			Scroller.Limit_y_max += 120f;
		}
		else {
			// Other tabs put the page bar under the last row: five rows give 55 - 300 = -245.
			TabNext.transform.SetPositionY(55 - member_max * 60);
			Scroller.Limit_y_max = (member_max - 3) * 60 - 33 + 64;
		}
		// Short pages give a negative limit, for example two rows give -29, which is clamped to 0
		// so the list cannot scroll.
		if(Scroller.Limit_y_max < 0) {
			Scroller.Limit_y_max = 0;
		}
		
		OpenMemberList(next_back_type);
		
		IsMemberChange = false;

		Scroller.Invalid_all = false;
		
		SceneBase.Loading1.SetActive(false);
		SceneBase.Loading2.SetActive(false);
		
	}

	private void OpenMemberList(int type)
	{
		ArenaList.SetActive(true);
		ArenaDetail.SetActive(false);
		
		AnimationMemberListOpen(type);

		TabNext.SetActive(true);
		TabNextFrame.SetActive(true);
		if(type == SLIDE_TYPE_NEXT) {
			TabNextFrame.animation.Play("Default_slide_In_R");
		}
		else {
			TabNextFrame.animation.Play("Default_slide_In_L");
		}
		TabNextButtonBack.SetActive(true);
		TabNextButtonNext.SetActive(true);
		// The back button is hidden on the first page and the next button when no entry follows
		// this page, matching the click checks.
		if(NowPage == 0) {
			TabNextButtonBack.SetActive(false);
		}
		if((NowPage + 1) * ONE_PAGE_MEMBER >= RankingMembers.Length) {
			TabNextButtonNext.SetActive(false);
		}
	}
	
	/// <summary>
	/// Turns the animation components of the own-room cell and the page bar on or off. Paging from
	/// the detail tab turns them off, and opening the detail tab turns them on.
	/// </summary>
	private void SetMeAndTabAnimation(bool flag)
	{
		if(ArenaObjectMyRoom != null) {
			ArenaObjectMyRoom.transform.Find("Arena_leaderboards").animation.enabled = flag;
		}
		if(TabNextFrame != null) {
			TabNextFrame.animation.enabled = flag;
		}
	}

	/// <summary>
	/// Starts the opening slide on every cell created so far and on the own-room cell, from the
	/// right for NEXT and from the left for BACK.
	/// </summary>
	private void AnimationMemberListOpen(int type)
	{ 
		for(int i = 0; i < ONE_PAGE_MEMBER; i++) {
			if(ArenaObject[i] != null) {
				EventQuestMemberController ctl = ArenaObject[i].GetSafeComponent<EventQuestMemberController>();
				if(type == SLIDE_TYPE_NEXT) {
					ctl.OpenR();
				}
				else {
					ctl.OpenL();
				}
			}
		}

		if(ArenaObjectMyRoom != null) {
			EventQuestMemberController ctl = ArenaObjectMyRoom.GetSafeComponent<EventQuestMemberController>();
			if(type == SLIDE_TYPE_NEXT) {
				ctl.OpenR();
			}
			else {
				ctl.OpenL();
			}
		}
	}
	
	/// <summary>
	/// Starts the closing slide on every existing cell: toward the left for NEXT, so the new page
	/// can enter from the right.
	/// </summary>
	private void AnimationMemberListClose(int type)
	{ 
		for(int i = 0; i < ONE_PAGE_MEMBER; i++) {
			if(ArenaObject[i] != null) {
				EventQuestMemberController ctl = ArenaObject[i].GetComponent<EventQuestMemberController>();
				if(type == SLIDE_TYPE_NEXT) {
					ctl.CloseL();
				}
				else {
					ctl.CloseR();
				}
			}
		}
		
		if(ArenaObjectMyRoom != null) {
			EventQuestMemberController ctl = ArenaObjectMyRoom.GetSafeComponent<EventQuestMemberController>();
			if(type == SLIDE_TYPE_NEXT) {
				ctl.CloseL();
			}
			else {
				ctl.CloseR();
			}
		}
	}

	private void SceneChange(string scene_name, bool flag = false)
	{
		StartCoroutine(_SceneChange(scene_name, flag));
	}

	/// <summary>
	/// The edited message is posted, and the post finishes, before the scene is left.
	/// </summary>
	private IEnumerator _SceneChange(string scene_name, bool flag)
	{
		yield return StartCoroutine(APIEventQuestPostWord());
		PerformSceneChange(scene_name, true, true);
	}

	private void EffectEnterScene()
	{
		StartCoroutine(_EffectEnterScene());
	}

	/// <summary>
	/// Fades the scene-change background out and deactivates it 0.2 seconds later.
	/// </summary>
	private IEnumerator _EffectEnterScene()
	{
		SceneChangeBg.animation.Play("Default_fadeout");
		yield return new WaitForSeconds(0.2f);
		SceneChangeBg.SetActive(false);
	}
	
	protected void SceneClose()
	{
		// Posts the edited message without changing the scene; it returns at once when the message
		// is unchanged.
		StartCoroutine(APIEventQuestPostWord());
	}

	/** メンバー装備情報を表示する */
	private void OpenMemberEquip(int pid, int is_followed = 1)
	{
		// The default is_followed of 1 means no follow button is offered.
		SceneBase.SePlay.Play(4);
		StartCoroutine(_OpenMemberEquip(pid, is_followed));
	}

	private IEnumerator _OpenMemberEquip(int pid, int is_followed = 1)
	{
		// Equipment view setup: the world is darkened and the top menu hidden while the other
		// player's characters load, and the view starts on the first character.
		BlackOutEquip.SetActive(true);
		TopMenuScript.Active(false);
		EquipUiTop.SetActive(false);
		CharaIdx = 0;
		
		List<Dictionary<string, object>> chara_lst = null;
		// A pid of 0 or less makes no request and closes the view again through the empty-list
		// check below.
		if(pid > 0) {
			APIConnecter conn = APIConnecter.Create(Const.HOUND_API_CHARA_RETRIEVE);
			conn.AddField("pid", "" + Player.Pid);
			conn.AddField("other_pid", "" + pid);

			SceneBase.Loading1.SetActive(true);
			SceneBase.Loading2.SetActive(true);
			yield return StartCoroutine(conn.connect(null));

			SceneBase.Loading1.SetActive(false);
			SceneBase.Loading2.SetActive(false);
			
			// Every failure closes the view the same way: equipment mode off, top menu back, dark
			// overlay removed, then the right dialog.
			if(conn.IsError()) {
				IsMemberEquipMode = false;
				TopMenuScript.Active(true);
				BlackOutEquip.SetActive(false);
				sm.PushState(0, NetworkErrorDialogState);
				yield break;
			}
			
			Dictionary<string, object> resp = conn.GetResponse();
			APIResponseReply reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
			if(reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE) {
				IsMemberEquipMode = false;
				TopMenuScript.Active(true);
				BlackOutEquip.SetActive(false);
				sm.PushState(0, MainteDialogState);
				yield break;
			}
			if(reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS) {
				IsMemberEquipMode = false;
				TopMenuScript.Active(true);
				BlackOutEquip.SetActive(false);
				sm.PushState(0, NetworkErrorDialogState);
				yield break;
			}

			chara_lst = resp.GetList("chara_list");
		}
		
		if(chara_lst == null || chara_lst.Count <= 0) {
			IsMemberEquipMode = false;
			TopMenuScript.Active(true);
			BlackOutEquip.SetActive(false);
			yield break;
		}

		EquipPid = -1;
		FollowButton.SetActive(false);
		// Follow is offered only for another player the player does not yet follow; EquipPid keeps
		// the target for _FollowMember.
		if(pid >= 0 && pid != Player.Pid && is_followed == 0) {
			EquipPid = pid;
			FollowButton.SetActive(true);
		}
		
		int chara_cnt = chara_lst.Count;
		// Type 0 events show only the first character, and the arrows stay hidden.
		if(SelectInfo.Type == 0) {
			// FREE
			chara_cnt = 1;
		}
		
		EquipItems = new EquipItem[chara_cnt];
		CharaPosX = new int[chara_cnt];
		
		for(int i = 0; i < chara_cnt; i++) {
			EquipItems[i] = new EquipItem();
			EquipItems[i].gender = chara_lst[i].GetInt("gender");
			EquipItems[i].hair_type = chara_lst[i].GetInt("hair_type");
			EquipItems[i].hair_color = chara_lst[i].GetInt("hair_color");
			EquipItems[i].weapon = chara_lst[i].GetInt("weapon_id");
			EquipItems[i].helmet = chara_lst[i].GetInt("helmet_id");
			EquipItems[i].mask = chara_lst[i].GetInt("mask_id");
			EquipItems[i].armor = chara_lst[i].GetInt("armor_id");
			EquipItems[i].shield = chara_lst[i].GetInt("shield_id");
			EquipItems[i].acce = chara_lst[i].GetInt("acce_id");
			
			Player.ControllerN[i].Anime("idle", "facial_step");
			Player.ControllerN[i].DestroyAllEffect();
			// Models start 600 apart from x 109 at a 0.55 scale; CharaIdx is 0 here, so the extra
			// shift is zero.
			CharaPosX[i] = 109 - 600 * i;
			Player.ObjectN[i].transform.position = new Vector3(CharaPosX[i], -112, 20);
			Player.ObjectN[i].transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
			Player.ObjectN[i].transform.SetPositionX(Player.ObjectN[i].transform.position.x + 600 * CharaIdx);
			
			Player.ControllerN[i].Set(
				EquipItems[i].gender,
				EquipItems[i].hair_type,
				EquipItems[i].hair_color,
				EquipItems[i].weapon,
				EquipItems[i].helmet,
				EquipItems[i].mask,
				EquipItems[i].armor,
				EquipItems[i].shield,
				EquipItems[i].acce,
				false,
				false
			);
			Player.ControllerN[i].Scale(0.55f, true);
		}
		// Models are made active and set to idle only after their assets have loaded.
		yield return StartCoroutine(AssetBundleManager.WaitRoutine());
		AssetBundleManager.Clear();
		
		for(int i = 0; i < chara_cnt; i++) {
			Player.ControllerN[i].Active(true);
			Player.ControllerN[i].Anime("idle", "facial_step");
		}
		
		TopMenuScript.Active(true);
		IsMemberEquipMode = true;
		Scroller.Invalid_all = true;
		// Back now closes the equipment view; the hook is one-shot, so it is set again each time
		// the view opens.
		TopMenuScript.SetButtonBackHookOneShot(CloseMemberEquipStatus);
		EquipUiTop.SetActive(true);
		SetMemberEquipText(CharaIdx);
		if(SelectInfo.Type == 0) {
			// FREE
			ArrowRight.SetActive(false);
			ArrowLeft.SetActive(false);
		}
		else {
			if(CharaIdx + 1 < chara_cnt) {
				ArrowRight.SetActive(true);
			}
			else {
				ArrowRight.SetActive(false);
			}
			if(CharaIdx > 0) {
				ArrowLeft.SetActive(true);
			}
			else {
				ArrowLeft.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Leaves the equipment view and hides the first three character models used for it.
	/// </summary>
	private void CloseMemberEquipStatus()
	{
		SceneBase.SePlay.Play(5);
		BlackOutEquip.SetActive(false);
		IsMemberEquipMode = false;
		Scroller.Invalid_all = false;
		EquipUiTop.SetActive(false);
		for(int i = 0; i < 3; i++) {
			Player.ControllerN[i].Active(false);
		}
	}
	/// <summary>
	/// Shows the item names of the chosen character's equipment. When the accessory display is
	/// turned off for the player, a "?" is shown and the accessory button is hidden.
	/// </summary>
	private void SetMemberEquipText(int idx)
	{
		EquipWeapon.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].weapon);
		EquipShield.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].shield);
		EquipArmor.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].armor);
		EquipHelmet.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].helmet);
		EquipMask.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].mask);
		if(Player.IsEquipAcceDispOff == false) {
			EquipAcce.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].acce);
			ButtonAcce.SetActive(true);
		}
		else {
			EquipAcce.GetComponent<TextMesh>().text = "?";
			ButtonAcce.SetActive(false);
		}
	}

	private void OpenMemberEquipDetail(int item_id)
	{
		StartCoroutine(_OpenMemberEquipDetail(item_id));
	}

	private IEnumerator _OpenMemberEquipDetail(int item_id)
	{
		// Negative ids are empty slots and open nothing.
		if(item_id < 0) {
			yield break;
		}
		
		BlackOut.SetActive(true);
		// The detail window stays hidden while its assets load and then opens with a zoom-in.
		ArenaBonusDetail.SetActive(false);
		ItemDetailController ctl = ArenaBonusDetail.GetComponent<ItemDetailController>();
		ctl.Set(item_id, 1, 0, false, true);
		ctl.SetDummyParameterDetail();
		yield return StartCoroutine(AssetBundleManager.WaitRoutine());

		ArenaBonusDetail.SetActive(true);
		ArenaBonusDetail.animation.Play("Window_zoom_in");
	}
	
	// フォロー
	private void FollowMember()
	{
		StartCoroutine(_FollowMember());
	}

	private IEnumerator _FollowMember()
	{
		SceneBase.SePlay.Play(4);
		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_RELATIONSHIP_FOLLOW);
		conn.AddField("pid", "" + Player.Pid);
		conn.AddField("follow_id", "" + EquipPid);

		ArenaDialogBlackOut.SetActive(true);
		SceneBase.Loading1.SetActive(true);
		SceneBase.Loading2.SetActive(true);
		// The arrows are hidden during the request so the shown character cannot change, then
		// restored to their earlier states.
		bool l_act = ArrowLeft.activeSelf;
		bool r_act = ArrowRight.activeSelf;
		ArrowLeft.SetActive(false);
		ArrowRight.SetActive(false);
		yield return StartCoroutine(conn.connect(null));
		ArrowLeft.SetActive(l_act);
		ArrowRight.SetActive(r_act);
		SceneBase.Loading1.SetActive(false);
		SceneBase.Loading2.SetActive(false);
		ArenaDialogBlackOut.SetActive(false);
		
		if(conn.IsError()) {
			sm.PushState(0, NetworkErrorDialogState);
			yield break;
		}
		Dictionary<string, object> resp = conn.GetResponse();
		APIResponseReply reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
		if(reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE) {
			sm.PushState(0, MainteDialogState);
			yield break;
		}
		if(reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS) {
			sm.PushState(0, NetworkErrorDialogState);
			yield break;
		}
		
		// After a successful follow the button is hidden and the confirmation dialog is pushed.
		FollowButton.SetActive(false);
		sm.PushState(0, FollowedDialogState);
		yield break;
	}

	// CharaList
	internal class EquipItem
	{
		/// <summary>
		/// One character's look and equipment ids as read from chara_list; a negative equipment id
		/// is treated as an empty slot.
		/// </summary>
		public int gender;
		public int hair_type;
		public int hair_color;
		public int weapon;
		public int helmet;
		public int mask;
		public int armor;
		public int shield;
		public int acce;
	}
}
