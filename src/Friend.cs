/*
 * Runs the friends screen: tabs for buddies, friends, requests and search, plus a player detail
 * window, follow confirmations, a search by friend code and a GPS nearby-player search. A
 * stack-based StateMachine drives it. Update ticks the machine once per frame, and each state
 * method starts a coroutine that pushes, pops or replaces states on the same slot. Server replies
 * from _LoadApi are parsed into parallel per-member arrays indexed by list position. The paged
 * cell list, the detail window and the follow requests all read those arrays, through SelectMember
 * or a page-relative index. After a successful follow, ReloadFlag is set and a close state is
 * pushed, so the detail window closes, the tab counts are refreshed, and the list tab underneath
 * fetches its members again. InitState must run first: it loads the relationship counts, shows any
 * info web page, and only then pushes the buddy tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using jp.co.quaronex.common;

/// <summary>
/// All member data is stored positionally. A fetch for any tab, or a search, overwrites slots from
/// 0 upward, so indexes held by the detail window or the cells are only valid until the next parse.
/// </summary>
public class Friend : SceneBase
{
	/// <summary>表示可能メンバー数最大</summary>
	const int MEMBER_LIST_MAX = 255;
	/// <summary>次へ</summary>
	const int SLIDE_TYPE_NEXT = 0;
	/// <summary>戻る</summary>
	const int SLIDE_TYPE_BACK = 1;


	/// <summary>モードタブ</summary>
	public GameObject MainMenu;
	/// <summary>トップメニュー</summary>
	public GameObject TopMenuObject;


	/// <summary>リストセル</summary>
	public GameObject ListCell;
	/// <summary>リスト背景</summary>
	public GameObject ListBg;
	/// <summary>フッター</summary>
	public GameObject Footer;
	/// <summary>フッター(フレーム)</summary>
	public GameObject FooterFrame;
	/// <summary>フッター(次へボタン)</summary>
	public GameObject FooterButtonNext;
	/// <summary>フッター(戻るボタン)</summary>
	public GameObject FooterButtonBack;


	/// <summary>詳細表示レイヤー</summary>
	public GameObject ListDetail;
	/// <summary>詳細(クリック判定)</summary>
	public GameObject ListDetailHit;
	/// <summary>検索レイヤー</summary>
	public GameObject ListSearch;


	/// <summary>タブ文字(バディ)</summary>
	public GameObject TabBuddy;
	/// <summary>タブ文字点灯(バディ)</summary>
	public GameObject TabBuddyOn;
	/// <summary>タブ文字(フレンド)</summary>
	public GameObject TabFriend;
	/// <summary>タブ文字点灯(フレンド)</summary>
	public GameObject TabFriendOn;
	/// <summary>タブ文字(リクエスト)</summary>
	public GameObject TabRequest;
	/// <summary>タブ文字点灯(リクエスト)</summary>
	public GameObject TabRequestOn;
	/// <summary>タブ文字(さがす)</summary>
	public GameObject TabSearch;
	/// <summary>タブ文字点灯(さがす)</summary>
	public GameObject TabSearchOn;
	/// <summary>タブ人数(バディ)</summary>
	public GameObject TabBuddyNum;
	/// <summary>タブ人数(フレンド)</summary>
	public GameObject TabFriendNum;


	/// <summary>詳細表示(トップ)</summary>
	public GameObject DetailTop;
	/// <summary>詳細(キャラ)</summary>
	public GameObject DetailCharacter;
	/// <summary>詳細(名前)</summary>
	public GameObject DetailName;
	/// <summary>詳細(国)</summary>
	public GameObject DetailCountry;
	/// <summary>詳細(レベル)</summary>
	public GameObject DetailLevel;
	/// <summary>詳細(経験値)</summary>
	public GameObject DetailExp;
	/// <summary>詳細(次のレベルまで)</summary>
	public GameObject DetailExpNext;
	/// <summary>詳細(HP)</summary>
	public GameObject DetailHp;
	/// <summary>詳細(勝敗)</summary>
	public GameObject DetailWinLose;
	/// <summary>詳細(線)</summary>
	public GameObject DetailLine;
	/// <summary>詳細(勝数)</summary>
	public GameObject DetailWin;
	/// <summary>詳細(敗数)</summary>
	public GameObject DetailLose;
	/// <summary>詳細(物攻)</summary>
	public GameObject DetailPhyAtk;
	/// <summary>詳細(魔攻)</summary>
	public GameObject DetailMagAtk;
	/// <summary>詳細(物防)</summary>
	public GameObject DetailPhyDef;
	/// <summary>詳細(魔防)</summary>
	public GameObject DetailMagDef;
	/// <summary>詳細(WP)</summary>
	public GameObject DetailWpMax;
	/// <summary>詳細(装備WPの合計)</summary>
	public GameObject DetailWp;
	/// <summary>詳細(Cancelボタン)</summary>
	public GameObject DetailButtonCancel;
	/// <summary>詳細(フォロー可能)</summary>
	public GameObject DetailButtonOn;
	/// <summary>詳細(フォロー不可)</summary>
	public GameObject DetailButtonOff;
	/// <summary>詳細(フォローの操作ボタン文字)</summary>
	public GameObject DetailButtonTextOn;
	/// <summary>詳細(フォローの操作ボタン文字)</summary>
	public GameObject DetailButtonTextOff;
	/// <summary>詳細(矢印・上)</summary>
	public GameObject DetailArrowTop;
	/// <summary>詳細(矢印・左)</summary>
	public GameObject DetailArrowLeft;
	/// <summary>詳細(矢印・右)</summary>
	public GameObject DetailArrowRight;


	/// <summary>検索(自分のコード)</summary>
	public GameObject SearchMyCode;
	/// <summary>検索(検索したいコード)</summary>
	public GameObject SearchFriendCode;
	/// <summary>検索(相手のコードフレーム)</summary>
	public GameObject SearchFriendCodeFrame;
	/// <summary>ボーナス説明</summary>
	public GameObject SearchBonusInfo;
	/// <summary>キャンセルボタン</summary>
	public GameObject SearchBonusButtonCencel;
	/// <summary>ボーナス説明(A)</summary>
	public GameObject SearchBonusInfoA;
	/// <summary>ボーナス説明(B)</summary>
	public GameObject SearchBonusInfoB;
	/// <summary>ボーナス説明(C)</summary>
	public GameObject SearchBonusInfoC;
	/// <summary>ボーナス説明(D)</summary>
	public GameObject SearchBonusInfoD;
	/// <summary>ボーナス説明(E)</summary>
	public GameObject SearchBonusInfoE;
	/// <summary>検索中・フェード表示</summary>
	public GameObject SearchingText;


	/// <summary>ボタン(すれちがい)</summary>
	public GameObject ButtonGps;
	/// <summary>ボタン(さがす)</summary>
	public GameObject ButtonSearch;
	/// <summary>ボタン(コピー)</summary>
	public GameObject ButtonCopy;


	/// <summary>ガイド表示</summary>
	public GameObject GpsTextObject;
	/// <summary>インフォメーション</summary>
	public WebViewComponent WebViewComp;

	public static bool CanInvite = false;


	/// <summary>
	/// These five tables are indexed by a member's MemberType value (0 to 5, matching
	/// MemberTypeEnum), so entry k in each table belongs to the same relationship. For example,
	/// type 1 (Buddy) shows the unfollow label and uses the unfollow endpoint, and type 5 (Near)
	/// uses the GPS follow endpoint.
	/// </summary>
	readonly string[] DETAIL_BUTTON_TXT_TBL = {"フォローする","バディから外す","フレンドから外す","フレンドになる","フォローを外す","バディになる"};
	readonly string[] FOLLOW_MSG_TBL        = {"本当にフォローしますか？","本当にバディから\n外しますか？","本当にフレンドから\n外しますか？","本当にフレンド登録を\nしますか？","本当にフォローを\n外しますか？","本当にバディ登録を\nしますか？"};
	/// <summary>
	/// The request each type triggers: Any and Follower get a follow request, Buddy, Friend and
	/// Following get an unfollow request, and Near gets the GPS follow request.
	/// </summary>
	readonly string[] FOLLOW_API_TBL        = {Const.HOUND_API_RELATIONSHIP_FOLLOW,Const.HOUND_API_RELATIONSHIP_UNFOLLOW,Const.HOUND_API_RELATIONSHIP_UNFOLLOW,Const.HOUND_API_RELATIONSHIP_FOLLOW,Const.HOUND_API_RELATIONSHIP_UNFOLLOW,Const.HOUND_API_RELATIONSHIP_GPS_FOLLOW};
	/// <summary>
	/// Static because they are read after the state that chose the entry has been popped;
	/// FollowState and GpsFollowState pick a message by the type the member had when the request
	/// was sent.
	/// </summary>
	static readonly string[] FOLLOW_SUCCESS_MSG_TBL = {"フォローしました","バディから外しました","フレンドから外しました","フレンド登録しました","フォローを外しました","バディ登録しました"};
	static readonly string[] FOLLOW_ERROR_MSG_TBL   = {"フォローできませんでした","バディから\n外せませんでした","フレンドから\n外せませんでした","フレンド登録\nできませんでした","フォローを\n外せませんでした","バディ登録\nできませんでした"};

	/// <summary>セル</summary>
	GameObject[] CellObject = new GameObject[MEMBER_LIST_MAX];
	/// <summary>共闘ボタン</summary>
	GameObject[] BuddyBattleButton = new GameObject[MEMBER_LIST_MAX];


	/// <summary>ガイドメッセージ</summary>
	string GuideTxt1 = string.Empty;
	/// <summary>フレンドコード検索キー</summary>
	string FriendCode = string.Empty;


	/// <summary>
	/// ParseMember stores the server's "type" field here unchanged, so these numeric values must
	/// match the server's codes. Near is never sent by the server; it is assigned locally to GPS
	/// search results.
	/// </summary>
	enum MemberTypeEnum{
		Any = 0,
		Buddy = 1,
		Friend = 2,
		Follower = 3,
		Following = 4,
		Near = 5,
	}
	static readonly MemberTypeEnum[] MEMBER_CHANGE_TYPE_TBL =
	{
		MemberTypeEnum.Following,			// 0
		MemberTypeEnum.Any,					// 1
		MemberTypeEnum.Follower,			// 2
		MemberTypeEnum.Friend,				// 3
		MemberTypeEnum.Any,					// 4
		MemberTypeEnum.Buddy				// 5
	};
	/// <summary>
	/// Indexed by the raw server type and passed to each cell as its status. ParseMember treats 3
	/// and 1 as having a cooldown line and 2 as having a removal date; -1 marks types with no extra
	/// line. A type outside 0 to 5 would make the lookup throw.
	/// </summary>
	static readonly int[] MEMBER_CELL_STATUS_TBL =
	{
		-1,	// Any
		3,	// Buddy
		1,	// Friend
		2,	// Follower
		0,	// Following
		-1	// Near
	};

	/// <summary>
	/// Parallel arrays: slot k of each array describes the same member, filled by ParseMember from
	/// the k-th entry of the last parsed list. Their capacity is MEMBER_LIST_MAX, while only five
	/// cells are shown at a time.
	/// </summary>
	long[] MemberPid = new long[MEMBER_LIST_MAX];
	int[] MemberCountry = new int[MEMBER_LIST_MAX];
	int[] MemberWin = new int[MEMBER_LIST_MAX];
	int[] MemberLose = new int[MEMBER_LIST_MAX];
	string[] MemberName = new string[MEMBER_LIST_MAX];
	int[] MemberLevel = new int[MEMBER_LIST_MAX];
	int[] MemberExp = new int[MEMBER_LIST_MAX];
	int[] MemberHp = new int[MEMBER_LIST_MAX];
	int[] MemberWpMax = new int[MEMBER_LIST_MAX];
	int[] MemberMutual = new int[MEMBER_LIST_MAX];
	int[] MemberGender = new int[MEMBER_LIST_MAX];
	int[] MemberHairType = new int[MEMBER_LIST_MAX];
	int[] MemberHairColor = new int[MEMBER_LIST_MAX];
	int[] MemberWeapon = new int[MEMBER_LIST_MAX];
	int[] MemberHelmet = new int[MEMBER_LIST_MAX];
	int[] MemberMask = new int[MEMBER_LIST_MAX];
	int[] MemberShield = new int[MEMBER_LIST_MAX];
	int[] MemberArmor = new int[MEMBER_LIST_MAX];
	int[] MemberAcce = new int[MEMBER_LIST_MAX];
	int[] MemberWeaponLevel = new int[MEMBER_LIST_MAX];
	int[] MemberHelmetLevel = new int[MEMBER_LIST_MAX];
	int[] MemberMaskLevel = new int[MEMBER_LIST_MAX];
	int[] MemberShieldLevel = new int[MEMBER_LIST_MAX];
	int[] MemberArmorLevel = new int[MEMBER_LIST_MAX];
	int[] MemberAcceLevel = new int[MEMBER_LIST_MAX];
	int[] MemberQuestId = new int[MEMBER_LIST_MAX];
	/// <summary>
	/// Holds the relationship index into the text, API and message tables above; for GPS results it
	/// is forced to Near.
	/// </summary>
	int[] MemberType = new int[MEMBER_LIST_MAX];
	int[] MemberCellStatus = new int[MEMBER_LIST_MAX];
	/// <summary>
	/// Per-member text lines for the cell: the last co-op time or the removal time, and the standby
	/// countdown. ParseMember fills them.
	/// </summary>
	string[] MemberHelpLog = new string[MEMBER_LIST_MAX];
	string[] MemberHelpInterval = new string[MEMBER_LIST_MAX];

	/// <summary>ページ番号(０スタート)</summary>
	static int BuddyPageNo = 0;
	/// <summary>
	/// The page numbers are static, so each tab's page survives the scene being left and reopened.
	/// CalcPageNo clamps them again whenever a list is fetched, in case the member count shrank.
	/// </summary>
	static int FriendPageNo = 0;
	static int RequestPageNo = 0;

	/// <summary>バディ数</summary>
	int BuddyNum = 0;
	/// <summary>フレンド数</summary>
	int FriendNum = 0;
	/// <summary>リクエスト数</summary>
	int RequestNum = 0;
	/// <summary>検索数</summary>
	int SearchNum = 0;
	/// <summary>検索フォロー状態</summary>
	int SearchIsFollowTo = 0;
	/// <summary>検索フォロー状態</summary>
	int SearchIsFollowFrom = 0;
	/// <summary>選択中プレイヤーPid</summary>
	long SelectPid = 0;
	/// <summary>選択中プレイヤー</summary>
	int SelectMember = 0;


	/// <summary>データリロード</summary>
	bool ReloadFlag = false;
	/// <summary> スクローラー </summary>
	ScrollController Scroller;


	/// <summary>キーボード</summary>
	TouchScreenKeyboard keyboard;
	/// <summary>フレンドコードをコピーしたかどうか</summary>
	int CopyFriendCodeStep = 0;

	/// <summary>
	/// One dialog instance is shared by DialogState, FollowState and GpsFollowState; each of them
	/// reconfigures its text and buttons when it opens.
	/// </summary>
	private CommonDialog CommonDialogInst;


	static readonly string[] EQUIP_PARTS_DEBUG = {"Wepon","Shield","Armor","Helmet","Mask","Accessory"};


	/// <summary>
	/// Creates the shared dialog and builds the tab lookup before Start runs. That way the lookup
	/// exists by the time any tab state reads clicks.
	/// </summary>
	protected override void Awake(){
		base.Awake();
		CommonDialogInst = CommonDialog.Create(false);
		SetBlackOut(true, true);
		CommonDialogInst.SetAdjustZByGameObject(SceneChangeBg);
		SetBlackOut(false, false);
		// Maps each tab label to its state. Every list and search state checks a click against
		// this map, so clicking a tab, even the one already shown, pushes that tab's state on top
		// of the current one.
		TabStateDic = new Dictionary<GameObject, FuncStateUpdate>(){
			{TabBuddy, BuddyTabState},
			{TabFriend, FriendTabState},
			{TabRequest, RequestTabState},
			{TabSearch, SearchTabState}
		};
	}

	/// <summary>
	/// A stack of state methods, one stack per slot index. Each state receives its slot, a loop
	/// counter that the code treats as 0 on its first run, and an optional parameter object.
	/// </summary>
	StateMachine mStm;
	/// <summary>
	/// Filled in Awake; its keys are the tab label objects, and clicks are matched to them by
	/// reference.
	/// </summary>
	Dictionary<GameObject, FuncStateUpdate> TabStateDic;

	// Use this for initialization
	void Start ()
	{
		mStm = new StateMachine();

		// 黒塗り 開始時は見えちゃう
		SceneChangeBg.SetActive(true);

		Player.Menu = 6; // GoHome()で使用する番号
		
		// ホーム背景を非表示
		Player.HideGameObject();

		// Backable Settings
		Player.SetHistory(Application.loadedLevelName);

		// Every later state is pushed onto the same index 0 that it receives, so the whole screen
		// shares one stack with InitState at the bottom.
		mStm.PushState(0, InitState);
	}



	// Update is called once per frame
	void Update ()
	{
		// The only per-frame driver; all input handling and transitions happen inside the state
		// coroutines it triggers.
		mStm.UpdateAll();
	}


	/// <summary>
	/// Every XxxState/_XxxState pair follows this pattern: the state method only starts the
	/// coroutine. The using block around mStm.Bind is disposed when the coroutine ends or hits
	/// yield break.
	/// </summary>
	void InitState(int idx, uint loop, object dlv){
		StartCoroutine(_InitState(idx, loop, dlv));
	}
	/// <summary>
	/// Does its work only on its first run. It starts the music if it is not already playing,
	/// fetches the relationship status, and shows the counts and guide text. It then fades out the
	/// loading cover, shows the info web page and waits until it is closed, and finally pushes the
	/// buddy tab. On later runs the body does nothing, so this state simply sits under the tabs.
	/// </summary>
	IEnumerator _InitState(int idx, uint loop, object dlv){
		using (mStm.Bind(idx)) {
			if (loop == 0) {
				if (SoundPlay.isPlayingIndex() != 0) {
					SoundPlay.Play(0);
				}
				// ListDetailHit is taken from the detail layer's CharacterStatus component,
				// replacing whatever object was assigned to the field before.
				CharacterStatus st = ListDetail.GetComponent<CharacterStatus>();
				ListDetailHit      = st.HitArea;

				APIConnecter conn = APIConnecter.Create(Const.HOUND_API_RELATIONSHIP_STATUS);
				conn.AddField("pid",Player.Pid.ToString());
				
				// Starts as a system error, so the checks below treat the request as failed unless
				// the callback overwrites it with a reply.
				APIResponseReply reply_flag = APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR;
				Dictionary<string,object> resp = null;
				// _LoadApi hands back its results through this callback; the captured locals are
				// read only after the yield, once the request coroutine has finished.
				yield return StartCoroutine(_LoadApi(idx,conn,delegate(APIResponseReply reply,Dictionary<string,object> _resp){
					reply_flag = reply;
					resp = _resp;
				}));
				
				// A reply value of 0 is treated as maintenance. This state is replaced by a scene
				// change to 03_Home, and the notice dialog is pushed above it.
				if(reply_flag == 0){
					// メンテナンス中画面
					mStm.ReplaceState(idx, SceneChangeState, null, "03_Home");
					mStm.PushState(idx, DialogState, null, new DialogParam("ただいまメンテナンス中です", true, false, true));
					yield break;
				}
				// Any other non-success reply, including a transport error reported as system
				// error, shows the connection failure message and also leads back to 03_Home.
				if(reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS){
					mStm.ReplaceState(idx, SceneChangeState, null, "03_Home");
					mStm.PushState(idx, DialogState, null, new DialogParam("ネットワークの接続に\n失敗しました。\n通信環境の良いところで\nアプリを再起動して下さい", true, false, true));
					yield break;
				}
				
				// Sets BuddyNum, FriendNum and GuideTxt1, which the next lines display.
				ParseStatus(resp);

				TabBuddyNum.GetComponent<TextMesh>().text  = "" + BuddyNum;
				TabFriendNum.GetComponent<TextMesh>().text = "" + FriendNum;
				
				
				{// ガイドメッセージ
					TextMesh mesh = GpsTextObject.GetComponent<TextMesh>();
					// The guide label keeps its existing text unless the server sent a non-empty
					// message.
					if(GuideTxt1 != null && GuideTxt1 != string.Empty)
					{
						mesh.text = GuideTxt1;
					}
				}
				
				// ロード用黒塗りを非表示
				SceneChangeBg.animation.Play("Default_fadeout");
				// Both loading indicators are shared SceneBase objects; other states turn them on
				// around requests and off again afterwards.
				SceneBase.Loading1.SetActive(false);
				SceneBase.Loading2.SetActive(false);
				
				// Gives the fade-out 0.2 s to play before the cover object is deactivated.
				yield return new WaitForSeconds(0.2f);
				SceneChangeBg.SetActive(false);
				
				// A null URL means there is no info page for this scene, so nothing is shown and
				// the wait loop below ends at once.
				string html_url = Player.GetInfo2HtmlUrl(Application.loadedLevelName);
				if(html_url != null)
				{
					WebViewComp.Show(html_url);
				}
				
				// Waits one frame so the web view can start before IsUsing is polled, then polls
				// every frame until it is closed.
				yield return 1;
				while(WebViewComp.IsUsing())
				{
					yield return 1;
				}
				
				// インフォメーションコンポーネントを削除
				Destroy(WebViewComp.gameObject);
				// The web view is destroyed after its single use. The reference is cleared because
				// this is the only place that reads it, and it runs only once.
				WebViewComp = null;
				
				// The buddy tab is the first list shown; from here the tab states push each other
				// through TabStateDic.
				mStm.PushState(idx, BuddyTabState);
				yield break;
			}
		}
	}



	void BuddyTabState(int idx, uint loop, object dlv){
		StartCoroutine(_BuddyTabState(idx, loop, dlv));
	}
	/// <summary>
	/// On its first run, or when ReloadFlag is set, it highlights its tab, hides the search panel,
	/// clears the current page, fetches the buddy list and builds the clamped page. On every run
	/// after that it handles one click per frame: footer paging, tab switching, opening a member's
	/// detail or starting a co-op battle with that member.
	/// </summary>
	IEnumerator _BuddyTabState(int idx, uint loop, object dlv){
		using (mStm.Bind(idx)) {
			// ReloadFlag is set by the follow states after a successful change. Whichever list tab
			// runs next rebuilds itself from fresh server data and then clears the flag.
			if(loop == 0 || ReloadFlag){
				ReloadFlag = false;
				
				TabBuddyOn.SetActive(true);
				TabFriendOn.SetActive(false);
				TabRequestOn.SetActive(false);
				TabSearchOn.SetActive(false);
				
				ListSearch.SetActive(false);
				
				// The old page is removed before the request, so during the fetch the list area is
				// empty rather than showing members of another tab.
				yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_NEXT));
				
				APIConnecter conn = APIConnecter.Create(Const.HOUND_API_RELATIONSHIP_BUDDY);
				conn.AddField("pid",Player.Pid.ToString());
				
				APIResponseReply reply_flag = APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR;
				Dictionary<string,object> resp = null;
				yield return StartCoroutine(_LoadApi(idx,conn,delegate(APIResponseReply reply,Dictionary<string,object> _resp){
					reply_flag = reply;
					resp = _resp;
				}));
				
				/*
				 * 取得済みのデータを壊さないようにする
				 * */
				if(reply_flag == 0){
					// メンテナンス中画面
					mStm.PushState(idx, DialogState, null, new DialogParam("ただいまメンテナンス中です", true, false, true));
					// On failure the member arrays are left as they were; the cells were already
					// removed above.
					yield break;
				}
				if(reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS){
					mStm.PushState(idx, DialogState, null, new DialogParam("ネットワークの接続に\n失敗しました。\n通信環境の良いところで\nアプリを再起動して下さい", true, false, true));
					yield break;
				}
				// The member count becomes the buddy total shown on the tab, and it is also the
				// bound for paging through slots 0 to BuddyNum-1.
				BuddyNum = ParseMemberList(resp);
				TabBuddyNum.GetComponent<TextMesh>().text = "" + BuddyNum;
				// An increment of 0 only clamps the page. For example, page 3 with 12 buddies
				// becomes page (12-1)/5 = 2.
				BuddyPageNo = CalcPageNo(BuddyPageNo, BuddyNum, 0);
				
				yield return StartCoroutine(_ChangeList(BuddyPageNo, BuddyNum));
			}
			
			// While the main menu overlay is open, clicks are left for it and this state does
			// nothing.
			if(MainMenu.activeSelf){
				yield break;
			}
			
			// Hides the dimming overlay on every idle frame, so it disappears once a dialog or the
			// detail window above has been popped.
			SetBlackOut(false);
			GameObject clk = Clicker.Get();
			if(clk == null){
				yield break;
			}
			// On the last page, CalcPageNo keeps the same page number, so the list slides out and
			// back in with the same members.
			if(clk == FooterButtonNext){
				SePlay.Play(6);
				BuddyPageNo = CalcPageNo(BuddyPageNo, BuddyNum, +1);
				yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_NEXT));
				yield return StartCoroutine(_ChangeList(BuddyPageNo, BuddyNum));
				yield break;
			}
			if(clk == FooterButtonBack){
				SePlay.Play(6);
				BuddyPageNo = CalcPageNo(BuddyPageNo, BuddyNum, -1);
				yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_BACK));
				// Back passes SLIDE_TYPE_BACK to both calls, so cells leave to the right and enter
				// from the left, mirroring Next.
				yield return StartCoroutine(_ChangeList(BuddyPageNo, BuddyNum, SLIDE_TYPE_BACK));
				yield break;
			}
			FuncStateUpdate func = null;
			if(TabStateDic.TryGetValue(clk, out func)){
				SePlay.Play(6);
				mStm.PushState(idx, func);
				yield break;
			}
			
			// Cell i on page p shows member p*5+i. For example, cell 3 on page 2 opens member 13.
			for(int i=0;i<5;i++){
				if(clk == CellObject[i]){
					SePlay.Play(6);
					mStm.PushState(idx, MemberDetailState, null, new MemberDetailParam(BuddyPageNo*5+i));
					yield break;
				}else if(clk == BuddyBattleButton[i]){
					SePlay.Play(6);
					// The member index is passed as a boxed int; TestBattleState unboxes it to
					// look up MemberPid.
					mStm.PushState(idx, TestBattleState, null, BuddyPageNo*5+i);
					yield break;
				}
			}
		}
	}



	/*
	 * フレンドタブへ遷移
	 * */
	void FriendTabState(int idx, uint loop, object dlv){
		StartCoroutine(_FriendTabState(idx, loop, dlv));
	}
	/// <summary>
	/// Same flow as the buddy tab, but it uses the friend endpoint, FriendNum, the friend tab
	/// counter and FriendPageNo.
	/// </summary>
	IEnumerator _FriendTabState(int idx, uint loop, object dlv){
		using (mStm.Bind(idx)) {
			if(loop == 0 || ReloadFlag){
				ReloadFlag = false;
				
				TabBuddyOn.SetActive(false);
				TabFriendOn.SetActive(true);
				TabRequestOn.SetActive(false);
				TabSearchOn.SetActive(false);
				
				ListSearch.SetActive(false);
				
				yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_NEXT));
				
				APIConnecter conn = APIConnecter.Create(Const.HOUND_API_RELATIONSHIP_FRIEND);
				conn.AddField("pid",Player.Pid.ToString());
				
				APIResponseReply reply_flag = APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR;
				Dictionary<string,object> resp = null;
				yield return StartCoroutine(_LoadApi(idx,conn,delegate(APIResponseReply reply,Dictionary<string,object> _resp){
					reply_flag = reply;
					resp = _resp;
				}));
				
				if(reply_flag == 0){
					// メンテナンス中画面
					mStm.PushState(idx, DialogState, null, new DialogParam("ただいまメンテナンス中です", true, false, true));
					yield break;
				}
				if(reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS){
					mStm.PushState(idx, DialogState, null, new DialogParam("ネットワークの接続に\n失敗しました。\n通信環境の良いところで\nアプリを再起動して下さい", true, false, true));
					yield break;
				}
				// This overwrites the same member slots the buddy tab used, so detail and battle
				// indexes now refer to friends.
				FriendNum = ParseMemberList(resp);
				TabFriendNum.GetComponent<TextMesh>().text = "" + FriendNum;
				// Clamps the saved friend page against the new count, as the buddy tab does.
				FriendPageNo = CalcPageNo(FriendPageNo, FriendNum, 0);
				
				yield return StartCoroutine(_ChangeList(FriendPageNo, FriendNum));
			}
			
			if(MainMenu.activeSelf){
				yield break;
			}
			
			SetBlackOut(false);
			GameObject clk = Clicker.Get();
			if (clk == null){
				yield break;
			}
			if(clk == FooterButtonNext){
				SePlay.Play(6);
				FriendPageNo = CalcPageNo(FriendPageNo, FriendNum, +1);
				yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_NEXT));
				yield return StartCoroutine(_ChangeList(FriendPageNo, FriendNum));
				yield break;
			}
			if(clk == FooterButtonBack){
				SePlay.Play(6);
				FriendPageNo = CalcPageNo(FriendPageNo, FriendNum, -1);
				yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_BACK));
				yield return StartCoroutine(_ChangeList(FriendPageNo, FriendNum, SLIDE_TYPE_BACK));
				yield break;
			}
			FuncStateUpdate func = null;
			if(TabStateDic.TryGetValue(clk, out func)){
				SePlay.Play(6);
				mStm.PushState(idx, func);
			}
			
			for(int i=0;i<5;i++){
				if(clk == CellObject[i]){
					SePlay.Play(6);
					mStm.PushState(idx, MemberDetailState, null, new MemberDetailParam(FriendPageNo*5+i));
				}else if(clk == BuddyBattleButton[i]){
					SePlay.Play(6);
					mStm.PushState(idx, TestBattleState, null, FriendPageNo*5+i);
					yield break;
				}
			}
		}
	}
	
	
	
	
	//////////////////////////////////////////
	// 
	// リクエスト
	//
	//////////////////////////////////////////
	void RequestTabState(int idx, uint loop, object dlv){
		StartCoroutine(_RequestTabState(idx, loop, dlv));
	}
	/// <summary>
	/// Same fetch-and-page flow for pending requests. It differs in two ways: the request count is
	/// not shown on any tab counter, and the cells here only open the detail window.
	/// </summary>
	IEnumerator _RequestTabState(int idx, uint loop, object dlv){
		using (mStm.Bind(idx)) {
			if(loop == 0 || ReloadFlag){
				ReloadFlag = false;
				
				TabBuddyOn.SetActive(false);
				TabFriendOn.SetActive(false);
				TabRequestOn.SetActive(true);
				TabSearchOn.SetActive(false);
				
				ListSearch.SetActive(false);
				
				yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_NEXT));
				
				APIConnecter conn = APIConnecter.Create(Const.HOUND_API_RELATIONSHIP_REQUEST);
				conn.AddField("pid",Player.Pid.ToString());
				
				APIResponseReply reply_flag = APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR;
				Dictionary<string,object> resp = null;
				yield return StartCoroutine(_LoadApi(idx,conn,delegate(APIResponseReply reply,Dictionary<string,object> _resp){
					reply_flag = reply;
					resp = _resp;
				}));
				
				if(reply_flag == 0){
					// メンテナンス中画面
					mStm.PushState(idx, DialogState, null, new DialogParam("ただいまメンテナンス中です", true, false, true));
					yield break;
				}
				if(reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS){
					mStm.PushState(idx, DialogState, null, new DialogParam("ネットワークの接続に\n失敗しました。\n通信環境の良いところで\nアプリを再起動して下さい", true, false, true));
					yield break;
				}
				// RequestNum bounds paging only; unlike BuddyNum, it is not used by the
				// follow-button limits.
				RequestNum = ParseMemberList(resp);
				RequestPageNo = CalcPageNo(RequestPageNo, RequestNum, 0);
				
				yield return StartCoroutine(_ChangeList(RequestPageNo, RequestNum));
			}
			
			if(MainMenu.activeSelf){
				yield break;
			}
			
			SetBlackOut(false);
			GameObject clk = Clicker.Get();
			if (clk == null){
				yield break;
			}
			
			FuncStateUpdate func = null;
			if(TabStateDic.TryGetValue(clk, out func)){
				SePlay.Play(6);
				mStm.PushState(idx, func);				
			}
			if(clk == FooterButtonNext){
				SePlay.Play(6);
				RequestPageNo = CalcPageNo(RequestPageNo, RequestNum, +1);
				yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_NEXT));
				yield return StartCoroutine(_ChangeList(RequestPageNo, RequestNum));
				yield break;
			}
			if(clk == FooterButtonBack){
				SePlay.Play(6);
				RequestPageNo = CalcPageNo(RequestPageNo, RequestNum, -1);
				yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_BACK));
				yield return StartCoroutine(_ChangeList(RequestPageNo, RequestNum, SLIDE_TYPE_BACK));
				yield break;
			}

			// Request cells have no co-op battle button handling; a click on a cell opens the
			// detail window for member RequestPageNo*5+i.
			for(int i=0;i<5;i++){
				if(clk == CellObject[i]){
					SePlay.Play(6);
					mStm.PushState(idx, MemberDetailState, null, new MemberDetailParam(RequestPageNo*5+i));
				}
			}
		}
	}
	
	
	
	
	//////////////////////////////////////////
	// 
	// さがす
	//
	//////////////////////////////////////////
	
	void SearchTabState(int idx, uint loop, object dlv){
		StartCoroutine(_SearchTabState(idx, loop, dlv));
	}
	/// <summary>
	/// On its first run it shows the player's own friend code, clears the list, highlights the
	/// search tab and slides the search panel in. Each later frame reports the copy result, applies
	/// finished keyboard input, and handles the GPS, code search, copy, input-frame and tab clicks.
	/// </summary>
	IEnumerator _SearchTabState(int idx, uint loop, object dlv){
		using (mStm.Bind(idx)) {
			// Unlike the list tabs, this state does not check ReloadFlag, so a follow made from a
			// search result does not rebuild this panel.
			if(loop == 0){
				SearchMyCode.GetComponent<TextMesh>().text = Player.FriendCode;
				
				yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_NEXT));
				TabBuddyOn.SetActive(false);
				TabFriendOn.SetActive(false);
				TabRequestOn.SetActive(false);
				TabSearchOn.SetActive(true);
				ListSearch.SetActive(true);
				ListSearch.animation.Play("Default_slide_In_R");
				yield return new WaitForSeconds(0.3f);
			}
			
			if(MainMenu.activeSelf){
				yield break;
			}
			
			SetBlackOut(false);
			
			// CopyFriendCodeStep is read as 2 for a successful copy and -1 for a failed one.
			// Either result shows its dialog once and resets the step to 0, so the dialog is not
			// shown again.
			if(CopyFriendCodeStep == 2){	// コピー成功！
				CopyFriendCodeStep = 0;
				mStm.PushState(idx, DialogState, null, new DialogParam("自分のフレンドコードを\nコピーしました。\n\n他アプリでご使用ください。", false, false, true));
				yield break;
			}else if(CopyFriendCodeStep == -1){	// コピー失敗
				CopyFriendCodeStep = 0;
				mStm.PushState(idx, DialogState, null, new DialogParam("自分のフレンドコードを\nコピーできませんでした。", false, false, true));
				yield break;
			}
			
			// The keyboard is polled every frame. Once it reports done, its text becomes both the
			// displayed code and the FriendCode sent by FriendSearchState.
			if(keyboard != null){
				if(keyboard.done){
					SearchFriendCode.GetComponent<TextMesh>().text = keyboard.text;
					FriendCode = keyboard.text;
				}
			}
			
			GameObject clk = Clicker.Get();
			if (clk == null){
				yield break;
			}

			FuncStateUpdate func = null;
			// Switching tabs from here first slides the search panel out and hides it, because the
			// list tabs only deactivate it and do not animate it.
			if(TabStateDic.TryGetValue(clk, out func)){
				SePlay.Play(6);
				ListSearch.animation.Play("Default_slide_Out_L");
				yield return new WaitForSeconds(0.3f);
				ListSearch.SetActive(false);
				mStm.PushState(idx, func);
			}
			if(clk == ButtonGps){
				mStm.PushState(idx, GpsSearchState);
				yield break;
			}
			if(clk == ButtonSearch){
				// An empty code shows a prompt dialog instead of calling the search API.
				if(FriendCode.Length <= 0){
					mStm.PushState(idx, DialogState, null, new DialogParam("フレンドコードを\n入力してください。", false, false, true));
					yield break;
				}
				mStm.PushState(idx, FriendSearchState);
				yield break;
			}
			if(clk == ButtonCopy){
				// Sets the copy step to 1; this state only reacts once the step becomes 2 or -1.
				CopyFriendCodeStep = 1;
				yield break;
			}
			if(clk == SearchFriendCodeFrame){
				SePlay.Play(6);
				// Opens an ASCII keyboard pre-filled with the current code, so the input can be
				// edited rather than retyped.
				keyboard = TouchScreenKeyboard.Open(FriendCode, TouchScreenKeyboardType.ASCIICapable);
			}
		}
	}




	//////////////////////////////////////////
	// 
	// GPSすれちがい
	//
	//////////////////////////////////////////

	void GpsSearchState(int idx, uint loop, object dlv){
		StartCoroutine(_GpsSearchState(idx, loop, dlv));
	}
	/// <summary>
	/// On its first run it covers the screen, reads the device position, and posts it to the GPS
	/// update endpoint. It then polls the GPS search endpoint until players are found or five
	/// attempts have failed. When players are found it opens the detail window in GPS mode at
	/// result 0. The loop 1 branch hides the loaders and the searching text and pops this state,
	/// returning to the search tab.
	/// </summary>
	IEnumerator _GpsSearchState(int idx, uint loop, object dlv){
		using (mStm.Bind(idx)) {
			if(loop == 0){
				SetBlackOut(true, true);
				SearchingText.SetActive(true);
				yield return 1;	// 黒塗りを出す時間を稼ぎたい
				
				APIResponseReply reply_flag = APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR;
				Dictionary<string,object> resp = null;
				float lat = 0f;
				float lon = 0f;

				SceneBase.Loading1.SetActive(true);
				SceneBase.Loading2.SetActive(true);

				bool is_success = false;
				// The callback only records a position when detection succeeded; otherwise
				// is_success stays false and the GPS prompt dialog is shown.
				yield return StartCoroutine(Dynolib.DetectGps(delegate(bool _is_success, float _lat, float _lon){
					if(!_is_success){
						return;
					}
					is_success = true;
					lat = _lat;
					lon = _lon;
				}));

				SceneBase.Loading1.SetActive(false);
				SceneBase.Loading2.SetActive(false);

				if(!is_success){
					SearchingText.SetActive(false);
					mStm.PushState(idx, DialogState, null, new DialogParam("GPSを有効にしてください", true, false, true));
					yield break;
				}

				APIConnecter conn = APIConnecter.Create(Const.HOUND_API_RELATIONSHIP_GPS_UPDATE);
				conn.AddField("pid",Player.Pid.ToString());
				// Coordinates are formatted with the invariant culture, so the decimal separator
				// is always '.', for example 35.5 and not 35,5 on a device with a comma locale.
				conn.AddField("lat",lat.ToString(CultureInfo.InvariantCulture));
				conn.AddField("lon",lon.ToString(CultureInfo.InvariantCulture));
				
				yield return StartCoroutine(_LoadApi(idx,conn,delegate(APIResponseReply reply,Dictionary<string,object> _resp){
					reply_flag = reply;
					resp = _resp;
				}));
				
				if(reply_flag == 0){
					// メンテナンス中画面
					SearchingText.SetActive(false);
					mStm.PushState(idx, DialogState, null, new DialogParam("ただいまメンテナンス中です", true, false, true));
					yield break;
				}
				// A failed position update is reported with the "player not found" text rather
				// than the network failure text.
				if(reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS){
					SearchingText.SetActive(false);
					mStm.PushState(idx, DialogState, null, new DialogParam("プレイヤーが\n見つかりませんでした", false, false, true));
					yield break;
				}
				
				int mem_num = 0;
				int retry_cnt = 0;

				SceneBase.Loading1.SetActive(true);
				SceneBase.Loading2.SetActive(true);

				// The post-increment gives exactly five attempts (retry_cnt 0 to 4). Each attempt
				// without members waits 1 s, so a search that finds nobody takes at least about 5
				// s.
				while(retry_cnt++ < 5)
				{
					conn = APIConnecter.Create(Const.HOUND_API_RELATIONSHIP_GPS_SEARCH);
					conn.AddField("pid",Player.Pid.ToString());
					// Passes ignore_loading because the loaders are already switched on around the
					// whole polling loop.
					yield return StartCoroutine(_LoadApi(idx,conn,delegate(APIResponseReply reply,Dictionary<string,object> _resp){
						reply_flag = reply;
						resp = _resp;
					}, true));

					if(reply_flag == APIResponseReply.RESPONSE_REPLAY_SUCCESS){
						// is_gps marks every result as Near. A successful reply with an empty list
						// leaves mem_num at 0 and the loop tries again.
						mem_num = ParseMemberList(resp, true);
						
						if(mem_num > 0){
							break;
						}
					}

					yield return new WaitForSeconds(1.0f);
				}

				SceneBase.Loading1.SetActive(false);
				SceneBase.Loading2.SetActive(false);

				SearchingText.SetActive(false);
				
				// Only the last attempt counts: success requires that its reply succeeded and that
				// it returned at least one member.
				if(reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS || mem_num <= 0){
					SearchingText.SetActive(false);
					mStm.PushState(idx, DialogState, null, new DialogParam("プレイヤーが\n見つかりませんでした", false, false, true));
					yield break;
				}

				// SearchNum lets the detail arrows cycle through all results. The GPS flag makes
				// the follow button use GpsFollowState and allows the top arrow to show.
				SearchNum = mem_num;
				mStm.PushState(idx, MemberDetailState, null, new MemberDetailParam(0, true));
			}
			if(loop == 1){
				SceneBase.Loading1.SetActive(false);
				SceneBase.Loading2.SetActive(false);
				SearchingText.SetActive(false);
				mStm.PopState(idx);
			}
		}
	}
	
	
	void FriendSearchState(int idx, uint loop, object dlv){
		StartCoroutine(_FriendSearchState(idx, loop, dlv));
	}
	/// <summary>
	/// Looks up one player by friend code. A "friend done" reply is accepted like success, so a
	/// code that already belongs to a friend still opens the detail window. The loop 1 branch pops
	/// this state back to the search tab.
	/// </summary>
	IEnumerator _FriendSearchState(int idx, uint loop, object dlv){
		using (mStm.Bind(idx)) {
			if(loop == 0){
				APIConnecter conn = APIConnecter.Create(Const.HOUND_API_RELATIONSHIP_SEARCH);
				conn.AddField("pid",Player.Pid.ToString());
				conn.AddField("friend_code",FriendCode.ToString());
				
				APIResponseReply reply_flag = APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR;
				Dictionary<string,object> resp = null;
				yield return StartCoroutine(_LoadApi(idx,conn,delegate(APIResponseReply reply,Dictionary<string,object> _resp){
					reply_flag = reply;
					resp = _resp;
				}));
				
				if(reply_flag == 0){
					// メンテナンス中画面
					mStm.PushState(idx, DialogState, null, new DialogParam("ただいまメンテナンス中です", true, false, true));
					yield break;
				}
				if(reply_flag != APIResponseReply.RESPONSE_REPLAY_FRIEND_DONE && reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS){
					mStm.PushState(idx, DialogState, null, new DialogParam("プレイヤーが\n見つかりませんでした", false, false, true));
					yield break;
				}
				// SearchNum is 1, so the detail arrows wrap onto the same single result.
				SearchNum = 1;
				// The search reply itself holds the member fields at its top level, so it is
				// parsed directly into slot 0 rather than read as a members list.
				ParseMember(0,resp);

				mStm.PushState(idx, MemberDetailState, null, new MemberDetailParam(0));
			}
			if(loop == 1){
				mStm.PopState(idx);
			}
		}
	}
	
	
	



	/// <summary>プレイヤー詳細ウィンドウ表示</summary>
	void MemberDetailState(int idx, uint loop, object dlv){
		StartCoroutine(_MemberDetailState(idx, loop, dlv));
	}
	/// <summary>
	/// On its first run it hides the top menu, fills the window for the chosen member and zooms it
	/// in. On later runs it refreshes the action button's label and its enabled or disabled look
	/// from the member's type and the buddy count, and handles follow, close and arrow clicks.
	/// SetBlackOut(true) runs every frame, keeping the dimming behind the window.
	/// </summary>
	IEnumerator _MemberDetailState(int idx, uint loop, object dlv)
	{
		using (mStm.Bind(idx)) {
			SetBlackOut(true);
			
			// Casting a null parameter to this class gives null, so the null check below still
			// catches a missing parameter.
			MemberDetailParam prm = (MemberDetailParam)dlv;
			
			if(loop == 0){
				if(dlv == null){
					mStm.PopState(idx);
					yield break;
				}
				
				SePlay.Play(9);
				// トップメニューを消す。
				TopMenu topMenu = TopMenuObject.GetComponent<TopMenu>();
				// The top menu stays disabled until _CloseMemberDetail turns it back on.
				topMenu.Active(false);
				
				SelectMember = prm.ArrayIndex;
				DetailTop.SetActive(false);
				yield return StartCoroutine(_MemberDetailSub(SelectMember));
				
				// The top arrow is shown only for GPS results with more than one player.
				DetailArrowTop.SetActive(SearchNum > 1 && prm.IsGps);
				
				DetailTop.SetActive(true);
				DetailTop.animation.Play("Window_zoom_in");
				
				yield break;
			}
			if(loop > 0){
				int mbr = SelectMember;
				// The label comes from the current member's type, so it follows any change made by
				// the arrow keys.
				string txt = DETAIL_BUTTON_TXT_TBL[MemberType[mbr]];
				DetailButtonTextOn.GetComponent<TextMesh>().text  = txt;
				DetailButtonTextOff.GetComponent<TextMesh>().text = txt;
				DetailButtonOn.SetActive(true);
				DetailButtonOff.SetActive(false);
				// The button is disabled when BuddyNum reaches a limit that depends on the
				// member's type: 100 for Any, 20 for Follower and 10 for Near. For example, with
				// 20 buddies a Follower's button is disabled, while an Any member's button is
				// still enabled.
				if(MemberType[mbr] == (int)MemberTypeEnum.Any){
					if(BuddyNum >= 100){
						DetailButtonOn.SetActive(false);
						DetailButtonOff.SetActive(true);
					}
					
				}else if(MemberType[mbr] == (int)MemberTypeEnum.Follower){
					if(BuddyNum >= 20){
						DetailButtonOn.SetActive(false);
						DetailButtonOff.SetActive(true);
					}
					
				}else if(MemberType[mbr] == (int)MemberTypeEnum.Near){
					if(BuddyNum >= 10){
						DetailButtonOn.SetActive(false);
						DetailButtonOff.SetActive(true);
					}
				}
				
				
			}
			
			if(MainMenu.activeSelf){
				yield break;
			}
			GameObject clk = Clicker.Get();
			if(clk == null){
				yield break;
			}
			// Only DetailButtonOn is matched here, so clicking the disabled-looking button does
			// nothing.
			if(clk == DetailButtonOn){
				if(prm.IsGps){
					mStm.PushState(idx, GpsFollowState);
				}else{
					mStm.PushState(idx, FollowState);
				}
				yield break;
			}
			// The window's close animation finishes before the state pops, so the tab underneath
			// does not take clicks while the window is still visible.
			if(clk == DetailButtonCancel){
				yield return StartCoroutine(_CloseMemberDetail());
				mStm.PopState(idx);
			}
			if(clk == DetailArrowLeft)
			{
				SePlay.Play(6);
				// Adding SearchNum before subtracting keeps the index non-negative. For example,
				// with 3 results, moving left from 0 gives (0+3-1)%3 = 2.
				SelectMember = (SelectMember+SearchNum-1)%SearchNum;
				yield return StartCoroutine(_MemberDetailSub(SelectMember));
			}
			if(clk == DetailArrowRight)
			{
				SePlay.Play(6);
				// Wraps forward; with 3 results, moving right from 2 gives 0.
				SelectMember = (SelectMember+1)%SearchNum;
				yield return StartCoroutine(_MemberDetailSub(SelectMember));
			}
		}
	}
	void MemberDetailCloseState(int idx, uint loop, object dlv){
		StartCoroutine(_MemberDetailCloseState(idx, loop, dlv));
	}
	/// <summary>
	/// Pushed by the follow states after a successful change. It closes the detail window and
	/// re-fetches the relationship status without the loading indicators, then pops itself. If the
	/// fetch fails, the tab counters simply keep their old values.
	/// </summary>
	IEnumerator _MemberDetailCloseState(int idx, uint loop, object dlv){
		using (mStm.Bind(idx)) {
			yield return StartCoroutine(_CloseMemberDetail());

			APIConnecter conn = APIConnecter.Create(Const.HOUND_API_RELATIONSHIP_STATUS);
			conn.AddField("pid",Player.Pid.ToString());
			
			APIResponseReply reply_flag = APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR;
			Dictionary<string,object> resp = null;
			yield return StartCoroutine(_LoadApi(idx,conn,delegate(APIResponseReply reply,Dictionary<string,object> _resp){
				reply_flag = reply;
				resp = _resp;
			}, true));
			
			if(reply_flag == APIResponseReply.RESPONSE_REPLAY_SUCCESS){
				ParseStatus(resp);
				TabBuddyNum.GetComponent<TextMesh>().text  = "" + BuddyNum;
				TabFriendNum.GetComponent<TextMesh>().text = "" + FriendNum;
			}
			
			mStm.PopState(idx);
		}
	}

	/// <summary>
	/// Fills the detail window for member mbr. It hides the character, computes the displayed HP
	/// from the equipment's HP-UP skills, and writes the name and level labels. It then sums
	/// attack, defence and WP over the six equipment slots, rebuilds the character model and shows
	/// it once its asset bundles are loaded. The one-frame yields spread this work over several
	/// frames.
	/// </summary>
	IEnumerator _MemberDetailSub(int mbr){
		DetailCharacter.SetActive(false);
		yield return 1;

		// The list holds id,level pairs in this order: weapon, shield, armor, helmet, mask,
		// accessory. SkillCheck reads it two entries at a time.
		List<int> equip_lst = CreateEquipArray(MemberWeapon[mbr],
			MemberWeaponLevel[mbr],
			MemberShield[mbr],
			MemberShieldLevel[mbr],
			MemberArmor[mbr],
			MemberArmorLevel[mbr],
			MemberHelmet[mbr],
			MemberHelmetLevel[mbr],
			MemberMask[mbr],
			MemberMaskLevel[mbr],
			MemberAcce[mbr],
			MemberAcceLevel[mbr]);
		Hashtable skill_hash = SkillCheck(equip_lst);
		yield return 1;

		int pl_hp          = MemberHp[mbr];
		// The HP-UP rate starts at 1 and each HP skill raises it. For example, a base HP of 200
		// with a rate of 1.5 is displayed as Ceil(300) = 300.
		float hp_up_rate   = float.Parse("" + skill_hash["HP-UP"]);

		// SelectPid is updated on every member change, including the arrow keys.
		SelectPid = MemberPid[mbr];

		// Repeats the button limits from MemberDetailState, so the button is correct as soon as a
		// new member is drawn and does not wait for the state's next run.
		DetailButtonOn.SetActive(true);
		DetailButtonOff.SetActive(false);
		if(MemberType[mbr] == (int)MemberTypeEnum.Any){
			if(BuddyNum >= 100){
				DetailButtonOn.SetActive(false);
				DetailButtonOff.SetActive(true);
			}
		}else if(MemberType[mbr] == (int)MemberTypeEnum.Follower){
			if(BuddyNum >= 20){
				DetailButtonOn.SetActive(false);
				DetailButtonOff.SetActive(true);
			}
		}else if(MemberType[mbr] == (int)MemberTypeEnum.Near){
			if(BuddyNum >= 10){
				DetailButtonOn.SetActive(false);
				DetailButtonOff.SetActive(true);
			}
		}

		DetailName.GetComponent<TextMesh>().text    = MemberName[mbr];
		// The country code is used directly as an index into Const.CountryName.
		DetailCountry.GetComponent<TextMesh>().text = Const.CountryName[MemberCountry[mbr]];
		DetailLevel.GetComponent<TextMesh>().text   = "" + MemberLevel[mbr];
		DetailExp.GetComponent<TextMesh>().text     = "" + MemberExp[mbr];
		DetailExpNext.GetComponent<TextMesh>().text = "" + LevelMaster.GetNextExp(MemberLevel[mbr]);
		DetailHp.GetComponent<TextMesh>().text      = "" + Mathf.Ceil(pl_hp * hp_up_rate);
		DetailWpMax.GetComponent<TextMesh>().text   = "" + MemberWpMax[mbr];
		DetailWin.GetComponent<TextMesh>().text     = "" + MemberWin[mbr];
		DetailLose.GetComponent<TextMesh>().text    = "" + MemberLose[mbr];

		// The win and loss labels are filled but then hidden, along with their frame and divider
		// line.
		DetailWin.SetActive(false);
		DetailLose.SetActive(false);
		DetailWinLose.SetActive(false);
		DetailLine.SetActive(false);

		// Each stat is the sum of the card values over the six slots, converted to int. A negative
		// total is shown as 0.
		int phy_atk = (int)(CardMaster.GetCardPhysicalAttack(MemberWeapon[mbr], MemberWeaponLevel[mbr])
		                  + CardMaster.GetCardPhysicalAttack(MemberHelmet[mbr], MemberHelmetLevel[mbr])
		                  + CardMaster.GetCardPhysicalAttack(MemberMask[mbr], MemberMaskLevel[mbr])
		                  + CardMaster.GetCardPhysicalAttack(MemberShield[mbr], MemberShieldLevel[mbr])
		                  + CardMaster.GetCardPhysicalAttack(MemberArmor[mbr], MemberArmorLevel[mbr])
		                  + CardMaster.GetCardPhysicalAttack(MemberAcce[mbr], MemberAcceLevel[mbr]));
		if(phy_atk < 0){phy_atk = 0;}
		DetailPhyAtk.GetComponent<TextMesh>().text = "" + phy_atk;
		yield return 1;

		int mag_atk = (int)(CardMaster.GetCardMagicalAttack(MemberWeapon[mbr], MemberWeaponLevel[mbr])
		                  + CardMaster.GetCardMagicalAttack(MemberHelmet[mbr], MemberHelmetLevel[mbr])
		                  + CardMaster.GetCardMagicalAttack(MemberMask[mbr], MemberMaskLevel[mbr])
		                  + CardMaster.GetCardMagicalAttack(MemberShield[mbr], MemberShieldLevel[mbr])
		                  + CardMaster.GetCardMagicalAttack(MemberArmor[mbr], MemberArmorLevel[mbr])
		                  + CardMaster.GetCardMagicalAttack(MemberAcce[mbr], MemberAcceLevel[mbr]));
		if(mag_atk < 0){mag_atk = 0;}
		DetailMagAtk.GetComponent<TextMesh>().text = "" + mag_atk;
		yield return 1;

		int phy_def = (int)(CardMaster.GetCardPhysicalDeffence(MemberWeapon[mbr], MemberWeaponLevel[mbr])
		                  + CardMaster.GetCardPhysicalDeffence(MemberHelmet[mbr], MemberHelmetLevel[mbr])
		                  + CardMaster.GetCardPhysicalDeffence(MemberMask[mbr], MemberMaskLevel[mbr])
		                  + CardMaster.GetCardPhysicalDeffence(MemberShield[mbr], MemberShieldLevel[mbr])
		                  + CardMaster.GetCardPhysicalDeffence(MemberArmor[mbr], MemberArmorLevel[mbr])
		                  + CardMaster.GetCardPhysicalDeffence(MemberAcce[mbr], MemberAcceLevel[mbr]));
		if(phy_def < 0){phy_def = 0;}
		DetailPhyDef.GetComponent<TextMesh>().text = "" + phy_def;
		yield return 1;

		int mag_def = (int)(CardMaster.GetCardMagicalDeffence(MemberWeapon[mbr], MemberWeaponLevel[mbr])
		                  + CardMaster.GetCardMagicalDeffence(MemberHelmet[mbr], MemberHelmetLevel[mbr])
		                  + CardMaster.GetCardMagicalDeffence(MemberMask[mbr], MemberMaskLevel[mbr])
		                  + CardMaster.GetCardMagicalDeffence(MemberShield[mbr], MemberShieldLevel[mbr])
		                  + CardMaster.GetCardMagicalDeffence(MemberArmor[mbr], MemberArmorLevel[mbr])
		                  + CardMaster.GetCardMagicalDeffence(MemberAcce[mbr], MemberAcceLevel[mbr]));
		if(mag_def < 0){mag_def = 0;}
		DetailMagDef.GetComponent<TextMesh>().text = "" + mag_def;
		yield return 1;

		// The WP total is the sum of each card's WP by id only; the card level is not used, and
		// unlike the stats above it is not clamped.
		DetailWp.GetComponent<TextMesh>().text     = "" + (CardMaster.GetCardWp(MemberWeapon[mbr])
		                                                 + CardMaster.GetCardWp(MemberHelmet[mbr])
		                                                 + CardMaster.GetCardWp(MemberMask[mbr])
		                                                 + CardMaster.GetCardWp(MemberShield[mbr])
		                                                 + CardMaster.GetCardWp(MemberArmor[mbr])
		                                                 + CardMaster.GetCardWp(MemberAcce[mbr]));
		yield return 1;

		CharaEquipController charaEquipController = DetailCharacter.GetComponent<CharaEquipController>();
		charaEquipController.Set(MemberGender[mbr],MemberHairType[mbr],MemberHairColor[mbr],MemberWeapon[mbr],MemberHelmet[mbr],MemberMask[mbr],MemberArmor[mbr],MemberShield[mbr],MemberAcce[mbr]);
		// The character stays hidden until the asset bundles requested by Set have finished
		// loading, so it never appears half-dressed.
		yield return StartCoroutine(AssetBundleManager.WaitRoutine());
		
		DetailCharacter.SetActive(true);
	}
	/// <summary>
	/// Re-enables the top menu and plays the close sound. It plays the zoom-out only if the window
	/// is showing, then waits 0.5 s and hides the window whether or not it was open.
	/// </summary>
	IEnumerator _CloseMemberDetail(){
		// トップメニューを有効にする
		TopMenu topMenu = TopMenuObject.GetComponent<TopMenu>();
		topMenu.Active(true);
	
		SePlay.Play(5);
		if(DetailTop.activeSelf){
			CloseController cls = DetailTop.GetComponent<CloseController>();
			cls.Close("Window_zoom_out");
			DetailCharacter.SetActive(false);
		}
		yield return new WaitForSeconds(0.5f);
		DetailTop.SetActive(false);
	}


	void FollowState(int idx, uint loop, object dlv){
		StartCoroutine(_FollowState(idx, loop, dlv));
	}
	/// <summary>
	/// Shows a confirmation with the message matching the member's type. When the player confirms,
	/// it calls the endpoint chosen by that type with the member's pid as follow_id. Cancelling
	/// closes the dialog and pops back to the detail window.
	/// </summary>
	IEnumerator _FollowState(int idx, uint loop, object dlv){
		using (mStm.Bind(idx)) {
			// Called every frame so the overlay stays at Z 30, in front of the detail window,
			// while the confirmation is open.
			SetBlackOut(true, true);
			if(loop == 0){
				SePlay.Play(9);
				CommonDialogInst.SetFrame(false);
				CommonDialogInst.SetDetailText(FOLLOW_MSG_TBL[MemberType[SelectMember]]);
				CommonDialogInst.SetButtonActive("Decide_Button_ON",true);
				CommonDialogInst.SetButtonActive("cancelButton",true);
				CommonDialogInst.SetDetailFontSize(5);
				CommonDialogInst.OpenAnimation();
			}
			GameObject clk = Clicker.Get();
			if(CommonDialogInst.IsDecideClick(clk)){
				SePlay.Play(4);
				CommonDialogInst.CloseAnimation();
				yield return new WaitForSeconds(0.5f);

				int mbr = SelectMember;
				
				string api = FOLLOW_API_TBL[MemberType[mbr]];
				
				APIConnecter conn = APIConnecter.Create(api);
				conn.AddField("pid",Player.Pid.ToString());
				conn.AddField("follow_id",MemberPid[mbr].ToString());
				
				APIResponseReply reply_flag = APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR;
				Dictionary<string,object> resp = null;
				yield return StartCoroutine(_LoadApi(idx,conn,delegate(APIResponseReply reply,Dictionary<string,object> _resp){
					reply_flag = reply;
					resp = _resp;
				}));
				// The maintenance dialog is pushed on top, and this confirmation state remains
				// underneath it.
				if(reply_flag == 0){
					// メンテナンス中画面
					mStm.PushState(idx, DialogState, null, new DialogParam("ただいまメンテナンス中です", true, false, true));
					yield break;
				}
				if(reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS){	// フォロー失敗
					// On failure the error dialog replaces this state, so closing it returns
					// straight to the detail window.
					mStm.ReplaceState(idx, DialogState, null, new DialogParam(FOLLOW_ERROR_MSG_TBL[MemberType[mbr]], false, false, true));
					yield break;
				}
				// On success this state and the detail state are popped. The close state goes
				// under a success dialog, so the order is: success message, then the window closes
				// and the counts refresh, then the list tab reloads because ReloadFlag is set.
				ReloadFlag = true;
				mStm.PopState(idx);
				mStm.PopState(idx);
				mStm.PushState(idx, MemberDetailCloseState);
				// The message index is read after the request, but MemberType is not changed by
				// it, so the message matches the action performed.
				int old_typ = MemberType[mbr];
				mStm.PushState(idx, DialogState, null, new DialogParam(FOLLOW_SUCCESS_MSG_TBL[old_typ], false, false, true));
			}
			if(CommonDialogInst.IsCancelClick(clk)){
				CommonDialogInst.CloseAnimation();;
				yield return new WaitForSeconds(0.5f);
				mStm.PopState(idx);
			}
		}
	}




	void GpsFollowState(int idx, uint loop, object dlv){
		StartCoroutine(_GpsFollowState(idx, loop, dlv));
	}
	/// <summary>
	/// The same confirmation flow for GPS results, using the GPS follow endpoint. After the follow
	/// call succeeds, it polls the follow status until the server reports a non-Any relationship or
	/// five attempts have failed.
	/// </summary>
	IEnumerator _GpsFollowState(int idx, uint loop, object dlv){
		using (mStm.Bind(idx)) {
			SetBlackOut(true, true);
			if(loop == 0){
				SePlay.Play(9);
				CommonDialogInst.SetFrame(false);
				CommonDialogInst.SetDetailText(FOLLOW_MSG_TBL[MemberType[SelectMember]]);
				CommonDialogInst.SetButtonActive("Decide_Button_ON",true);
				CommonDialogInst.SetButtonActive("cancelButton",true);
				CommonDialogInst.SetDetailFontSize(5);
				CommonDialogInst.OpenAnimation();
			}
			
			GameObject clk = Clicker.Get();
			if(CommonDialogInst.IsDecideClick(clk)){
				SePlay.Play(4);
				CommonDialogInst.CloseAnimation();;
				yield return new WaitForSeconds(0.5f);
				
				int mbr = SelectMember;
				
				string api = FOLLOW_API_TBL[MemberType[mbr]];
				
				APIConnecter conn = APIConnecter.Create(api);
				conn.AddField("pid",Player.Pid.ToString());
				conn.AddField("follow_id",MemberPid[mbr].ToString());
				
				APIResponseReply reply_flag = APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR;
				Dictionary<string,object> resp = null;
				yield return StartCoroutine(_LoadApi(idx,conn,delegate(APIResponseReply reply,Dictionary<string,object> _resp){
					reply_flag = reply;
					resp = _resp;
				}));
				if(reply_flag == 0){
					// メンテナンス中画面
					mStm.PushState(idx, DialogState, null, new DialogParam("ただいまメンテナンス中です", true, false, true));
					yield break;
				}
				if(reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS){	// フォロー失敗
					mStm.ReplaceState(idx, DialogState, null, new DialogParam(FOLLOW_ERROR_MSG_TBL[MemberType[mbr]], false, false, true));
					yield break;
				}
				
				int retry = 0;
				bool is_success = false;

				SceneBase.Loading1.SetActive(true);
				SceneBase.Loading2.SetActive(true);

				// Five status attempts, each unsuccessful one followed by a 1 s wait.
				while(retry++ < 5)
				{
					conn = APIConnecter.Create(Const.HOUND_API_RELATIONSHIP_GPS_FOLLOW_STATUS);
					conn.AddField("pid",Player.Pid.ToString());
					conn.AddField("follow_id",MemberPid[mbr].ToString());
					// Reset before each attempt so that a success from an earlier request is not
					// mistaken for this attempt's result.
					reply_flag = APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR;
					yield return StartCoroutine(_LoadApi(idx,conn,delegate(APIResponseReply reply,Dictionary<string,object> _resp){
						reply_flag = reply;
						resp = _resp;
					},true));
					if(reply_flag == APIResponseReply.RESPONSE_REPLAY_SUCCESS){
						int is_buddy = resp.GetInt("is_buddy");
						// is_buddy is compared with Any (0): any other value means the
						// relationship now exists.
						if(is_buddy != (int)MemberTypeEnum.Any){
							is_success = true;
							break;
						}
					}

					yield return new WaitForSeconds(1.0f);
				}

				SceneBase.Loading1.SetActive(false);
				SceneBase.Loading2.SetActive(false);
				
				// If the relationship never appears within the five attempts, the same
				// follow-error message as a failed request is shown.
				if(!is_success){	// プレイヤーを見失った
					mStm.ReplaceState(idx, DialogState, null, new DialogParam(FOLLOW_ERROR_MSG_TBL[MemberType[mbr]], false, false, true));
					yield break;
				}
				ReloadFlag = true;
				mStm.PopState(idx);
				mStm.PopState(idx);
				// The last status reply is handed to GpsIncentiveState. Pushing it first puts it
				// under the close state and the success dialog, so the reward is shown last, after
				// the dialog and the window close.
				mStm.PushState(idx, GpsIncentiveState, null, resp);
				mStm.PushState(idx, MemberDetailCloseState);
				int old_typ = MemberType[mbr];
				mStm.PushState(idx, DialogState, null, new DialogParam(FOLLOW_SUCCESS_MSG_TBL[old_typ], false, false, true));
			}
			if(CommonDialogInst.IsCancelClick(clk)){
				CommonDialogInst.CloseAnimation();;
				yield return new WaitForSeconds(0.5f);
				mStm.PopState(idx);
			}
		}
	}
	
	
	
	
	/// <summary>
	/// Runs synchronously, without a coroutine. It takes a follow-status reply, updates the gem
	/// counts and reads the buddy incentive. If there is something to award within the limit, it
	/// plays the bonus effect; CallbackCloseExIncentive pops this state when the effect closes.
	/// Otherwise it pops itself at once.
	/// </summary>
	void GpsIncentiveState(int idx, uint loop, object dlv){
		if(dlv == null){
			mStm.PopState(idx);
			return;
		}
		
		SetBlackOut(true);
		
		if(loop == 0){
			Dictionary<string,object> resp = (Dictionary<string,object>)dlv;
			
			// ダイヤ情報更新
			Player.Gem   = resp.GetInt("gem");
			// The gem totals from the reply replace the player's values before the reward is
			// shown.
			Player.Gem2Info = resp.GetInt("gem2");
			
			Dictionary<string,object> data   = (Dictionary<string,object>)resp.GetValue("buddy_incentive");
			int bonus_id_exe = data.GetInt("item_id");
			int num_exe      = data.GetInt("item_num");
			int num          = data.GetInt("count");
			int limit        = data.GetInt("limit");
			
			// Nothing is shown when the item count is zero or less, or when the award count has
			// passed its limit. For example, count 3 with limit 5 is shown, while count 6 with
			// limit 5 pops immediately.
			if(num_exe <= 0 || num > limit){
				mStm.PopState(idx);
				return;
			}
			
			// ボーナス獲得画面画表示
			BonusController bonus = new BonusController();
			// Builds one-entry tables for a single reward: the item, its amount, its type, the
			// number already granted and the limit.
			int[]       id_tbl    = {bonus_id_exe};
			int[]       num_tbl   = {num_exe};
			BonusType[] type_tbl  = {BonusType.BuddyExIncentive};
			int[] num_tbl2        = {num};			// 付与済み日数
			int[] num_total_tbl   = {limit};
			bool res              = bonus.SetBonusList(1, id_tbl, num_tbl, type_tbl, null, num_tbl2, num_total_tbl, null);
			
			if(res)
			{
				BonusEffectController bonusEffect = new GameObject("bonus_eff").AddComponent<BonusEffectController>();
				List<BonusData> bonus_list = bonus.GetData(true);
				if(bonus_list.Count > 0)
				{
					bonusEffect.Init(bonus_list, "", BlackOut);
					// The slot index is passed as the callback argument so the callback can pop
					// the right stack.
					bonusEffect.Run(this.gameObject, CallbackCloseExIncentive, idx);
				}
			}
		}
	}
	/// <summary>
	/// Unboxes the slot index passed to Run and pops the incentive state, ending the GPS follow
	/// sequence.
	/// </summary>
	void CallbackCloseExIncentive(object dlv){
		int idx = (int)dlv;
		mStm.PopState(idx);
	}




	/// <summary>
	/// Sends one request and reports it through cb. The top menu is disabled while the request
	/// runs, and the loading indicators are shown unless ignore_loading is set. A transport error
	/// reports system error with a null response. Otherwise the response's reply_flag is cast to
	/// APIResponseReply and passed along with the whole response. Both exit paths call cb once.
	/// </summary>
	IEnumerator _LoadApi(int idx, APIConnecter conn, Action<APIResponseReply,Dictionary<string,object>> cb, bool ignore_loading = false){
		TopMenu topMenu = TopMenuObject.GetComponent<TopMenu>();
		topMenu.Active(false);

		if(!ignore_loading){
			SceneBase.Loading1.SetActive(true);
			SceneBase.Loading2.SetActive(true);
		}
		
		conn.AddField("pid",Player.Pid.ToString());
		
		yield return StartCoroutine(conn.connect());
		
		if(!ignore_loading){
			SceneBase.Loading1.SetActive(false);
			SceneBase.Loading2.SetActive(false);
		}
		// The top menu is enabled again after the request; callers that must keep it disabled,
		// such as the detail window, rely on the window's own Active calls.
		topMenu.Active(true);
		
		if (conn.IsError()){
			cb(APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR,null);
			yield break;
		}

		Dictionary<string,object> resp = conn.GetResponse();
		// The numeric reply_flag is cast to the enum unchanged, so 0 reaches callers as the value
		// they treat as maintenance.
		APIResponseReply reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
		cb(reply_flag,resp);
	}

	void TestBattleState(int idx, uint loop, object dlv){
		StartCoroutine(_TestBattleState(idx, loop, dlv));
	}
	/// <summary>
	/// Runs only on its first run. It fetches the battle data for member no directly through the
	/// connecter, not through _LoadApi. Errors replace this state with a dialog, and an empty
	/// character list pops back to the tab. Otherwise it prepares the battle data and changes to
	/// the battle scene.
	/// </summary>
	IEnumerator _TestBattleState(int idx, uint loop, object dlv){
		using (mStm.Bind(idx)) {
			if(loop > 0){
				yield break;
			}

			int no = (int)dlv;
			
			APIConnecter conn = APIConnecter.Create(Const.HOUND_API_CHARA_RETRIEVE);
			conn.AddField("pid",Player.Pid.ToString());
			conn.AddField("other_pid",MemberPid[no].ToString());
			
			SetBlackOut(true, true);	
			SceneBase.Loading1.SetActive(true);
			SceneBase.Loading2.SetActive(true);
			
			yield return StartCoroutine(conn.connect());
			
			SceneBase.Loading1.SetActive(false);
			SceneBase.Loading2.SetActive(false);
			SetBlackOut(false);
			
			// Transport errors and non-success replies show the same connection failure text; only
			// a reply of 0 shows the maintenance notice.
			if (conn.IsError()){
				mStm.ReplaceState(idx, DialogState, null, new DialogParam("ネットワークの接続に\n失敗しました。\n通信環境の良いところで\nアプリを再起動して下さい", true, false, true));
				yield break;
			}
			
			Dictionary<string,object> resp = conn.GetResponse();
			APIResponseReply reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
			
			if(reply_flag == 0){
				// メンテナンス中画面
				mStm.ReplaceState(idx, DialogState, null, new DialogParam("ただいまメンテナンス中です", true, false, true));
				yield break;
			}
			if (reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS){
				mStm.ReplaceState(idx, DialogState, null, new DialogParam("ネットワークの接続に\n失敗しました。\n通信環境の良いところで\nアプリを再起動して下さい", true, false, true));
				yield break;
			}
			
			List<Dictionary<string,object>> chara_lst = resp.GetList("chara_list");
			
			if(chara_lst == null || chara_lst.Count <= 0){
				mStm.PopState(idx);
				yield break;
			}
			
			// バトル情報の初期化
			BattleData.SetupBridgeData(chara_lst);

			// The character list must be stored by SetupBridgeData before the scene change starts.
			SceneChange("13_Battle");
			mStm.PushNoneState(idx);
		}
	}


	/// <summary>シーンチェンジ用</summary>
	void SceneChangeState(int idx, uint loop, object dlv){
		// Loads the scene whose name is passed as the parameter, only on its first run; a null
		// name does nothing. InitState uses it to return to 03_Home.
		if(loop == 0){
			if(dlv == null){
				return;
			}
			SceneChange((string)dlv);
		}
	}


	/// <summary>ダイアログ</summary>
	void DialogState(int idx, uint loop, object dlv){
		StartCoroutine(_DialogState(idx, loop, dlv));
	}
	/// <summary>
	/// A generic message dialog configured by a DialogParam. It plays the close animation for 0.5 s
	/// and then pops on either the decide or the cancel button; the two buttons differ only in
	/// their sound.
	/// </summary>
	IEnumerator _DialogState(int idx, uint loop, object dlv){
		using (mStm.Bind(idx)) {
			if(dlv == null){
				mStm.PopState(idx);
			}

			DialogParam prm = (DialogParam)dlv;

			// Keeps the overlay at Z 30, in front of other content, for as long as the dialog is
			// up.
			SetBlackOut(true, true);
			if(loop == 0){
				SePlay.Play(9);
				CommonDialogInst.SetFrame(prm.IsGrayFrame);
				CommonDialogInst.SetDetailText(prm.Msg);
				CommonDialogInst.SetButtonActive("Decide_Button_ON",prm.IsDecideOn);
				CommonDialogInst.SetButtonActive("cancelButton",prm.IsCancelOn);
				CommonDialogInst.SetDetailFontSize(5);
				CommonDialogInst.OpenAnimation();
			}
			GameObject clk = Clicker.Get();

			if(clk == null){
				yield break;
			}
			if(CommonDialogInst.IsDecideClick(clk)){
				SePlay.Play(4);
				CommonDialogInst.CloseAnimation();;
				yield return new WaitForSeconds(0.5f);
				mStm.PopState(idx);
			}
			if(CommonDialogInst.IsCancelClick(clk)){
				SePlay.Play(5);
				CommonDialogInst.CloseAnimation();;
				yield return new WaitForSeconds(0.5f);
				mStm.PopState(idx);
			}
		}
	}



	/// <summary>
	/// Reads the relationship summary: the buddy and friend totals and the guide text.
	/// </summary>
	void ParseStatus(Dictionary<string,object> resp){
		BuddyNum   = resp.GetInt("buddy_num");
		FriendNum  = resp.GetInt("friend_num");
		GuideTxt1  = resp.GetStr("guide_text_1");
	}
	/// <summary>
	/// Copies one member object into slot idx of every member array. It sets the type (forced to
	/// Near for GPS results) and the cell status from the raw type, then builds the cell's co-op or
	/// removal text lines.
	/// </summary>
	void ParseMember(int idx, Dictionary<string,object> resp, bool is_gps = false){
		Dictionary<string,object> mem = resp;
		
		MemberPid[idx]           = mem.GetLong("pid");
		MemberCountry[idx]       = mem.GetInt("country");
		MemberName[idx]          = mem.GetStr("name");
		MemberLevel[idx]         = mem.GetInt("level");
		MemberExp[idx]           = mem.GetInt("exp");
		MemberHp[idx]            = mem.GetInt("hp");
		MemberWpMax[idx]         = mem.GetInt("wp");
		MemberMutual[idx]        = mem.GetInt("is_friend_flag");
		MemberGender[idx]        = mem.GetInt("gender");
		MemberHairType[idx]      = mem.GetInt("hair_type");
		MemberHairColor[idx]     = mem.GetInt("hair_color");
		MemberWeapon[idx]        = mem.GetInt("weapon_id");
		MemberWeaponLevel[idx]   = mem.GetInt("weapon_level");
		MemberHelmet[idx]        = mem.GetInt("helmet_id");
		MemberHelmetLevel[idx]   = mem.GetInt("helmet_level");
		MemberMask[idx]          = mem.GetInt("mask_id");
		MemberMaskLevel[idx]     = mem.GetInt("mask_level");
		MemberShield[idx]        = mem.GetInt("shield_id");
		MemberShieldLevel[idx]   = mem.GetInt("shield_level");
		MemberArmor[idx]         = mem.GetInt("armor_id");
		MemberArmorLevel[idx]    = mem.GetInt("armor_level");
		MemberAcce[idx]          = mem.GetInt("acce_id");
		MemberAcceLevel[idx]     = mem.GetInt("acce_level");
		MemberQuestId[idx]       = mem.GetInt("quest_id");
		int res_typ              = mem.GetInt("type");
		// GPS results get Near so that the detail window uses the GPS labels and endpoint, while
		// their cell status still comes from the server's own type.
		MemberType[idx]          = is_gps ? (int)MemberTypeEnum.Near : res_typ;
		MemberCellStatus[idx]    = MEMBER_CELL_STATUS_TBL[res_typ];

		// Status 3 (buddy) and status 1 (friend) show the last co-op time and a standby countdown.
		if(MemberCellStatus[idx] == 3
		   || MemberCellStatus[idx] == 1)
		{
			int lastHelpSec = mem.GetInt("last_help_date");
			if(lastHelpSec > 0)
			{
				// last_help_date is in Unix seconds; converting from the UTC epoch to local time
				// gives the displayed time.
				DateTime unixDt = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
				DateTime lastHelpDt = unixDt.AddSeconds(lastHelpSec).ToLocalTime();
				MemberHelpLog[idx] = "" + lastHelpDt.ToString("M月d日 HH:mmに共闘しました");

				// The difference between the last co-op time and now is negative for a past time.
				// The cooldown is then added: 3600 s for status 3 and 86400 s otherwise.
				long intervalSec = Convert.ToInt32((lastHelpDt.ToUniversalTime() - DateTime.Now.ToUniversalTime()).TotalSeconds);
				if(MemberCellStatus[idx] == 3)
				{
					intervalSec += 3600;
				}
				else
				{
					intervalSec += 86400;
					
				}

				if(intervalSec > 0)
				{
					// Converts the remaining seconds to minutes as value/60 + 1. For example, a
					// buddy who helped 20 minutes ago has -1200 + 3600 = 2400 s left, which shows
					// as 41 minutes. A zero or negative result shows plain standby instead.
					intervalSec = intervalSec/60 + 1;	// 秒を分に変換（端数は切り上げする）
					MemberHelpInterval[idx] = "" + intervalSec + "分後スタンバイ";
				}
				else
				{
					MemberHelpInterval[idx] = "スタンバイ";
				}
			}
			else
			{
				MemberHelpLog[idx] = "";
				MemberHelpInterval[idx] = "スタンバイ";
			}
		}
		else if(MemberCellStatus[idx] == 2)
		{
			// Status 2 (follower) shows when the relationship will be removed, using deletion_date
			// as Unix seconds.
			int delSec = mem.GetInt("deletion_date");
			DateTime unixDt = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
			DateTime delDt = unixDt.AddSeconds(delSec).ToLocalTime();
			MemberHelpLog[idx] = "" + delDt.ToString("M月d日 HH:mmに解除されます");
			MemberHelpInterval[idx] = "";
		}
		else
		{
			MemberHelpLog[idx] = "";
			MemberHelpInterval[idx] = "";
		}
	}

	/// <summary>
	/// Parses the "members" list into slots 0 to n-1 and returns n. A missing list returns 0 and
	/// leaves the arrays untouched. Slots beyond n keep older data, so callers must use the
	/// returned count as the bound.
	/// </summary>
	int ParseMemberList(Dictionary<string,object> resp, bool is_gps = false){
		List<Dictionary<string,object>> mem_lst = resp.GetList("members");

		if(mem_lst == null){
			return 0;
		}

		for(int i=0;i<mem_lst.Count;i++){
			ParseMember(i, mem_lst[i], is_gps);
		}

		return mem_lst.Count;
	}


	/// <summary>装備配列作る</summary>
	List<int> CreateEquipArray(int _wep_id, int _wep_level, int _she_id, int _she_level, int _are_id, int _are_level, int _hed_id, int _hed_level, int _face_id, int _face_level, int _acc_id, int _acc_level)
	{
		// Builds the id,level pair list SkillCheck expects; the argument order fixes the slot
		// order.
		List<int> equipList = new List<int>();

		equipList.Add(_wep_id);
		equipList.Add(_wep_level);
		equipList.Add(_she_id);
		equipList.Add(_she_level);
		equipList.Add(_are_id);
		equipList.Add(_are_level);
		equipList.Add(_hed_id);
		equipList.Add(_hed_level);
		equipList.Add(_face_id);
		equipList.Add(_face_level);
		equipList.Add(_acc_id);
		equipList.Add(_acc_level);

		return equipList;
	}


	/// <summary>スキル発動</summary>
	Hashtable SkillCheck(List<int> equipList)
	{
		// Starts from the neutral rate table and walks the equipment pairs. It skips negative ids
		// and checks the card's three skills, applying each qualifying skill's value to its named
		// total. Only HP skills qualify, so the result holds just HP-UP.
		Debug.Log("▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲");
		Debug.Log(">>>skillCheck");
		Hashtable resultHash = InitReturnSkillHash();

		for(int i=0;i < equipList.Count;i+=2)
		{
			int cardId   = equipList[i]; 
			int cardNema = equipList[i+1];
			
			if(cardId < 0)
			{
				continue;
			}
			
			for(int j=0;j < 3;j++)
			{
				int skillId 	  = CardMaster.GetSkillId(cardId, j);
				string skillName  = CardMaster.GetSkillName(cardId, j);
				int getSkillLevel = CardMaster.GetSkillLevel(cardId, j);
				
				// Returns null unless the card's level reaches the skill's unlock level and the
				// skill is one of the HP skills, so all other skills are skipped.
				Hashtable paraHash = GetTableDataHash(cardNema, skillId, getSkillLevel); 

				if(paraHash == null)
				{
					continue;
				}
				
				// カードのスキル1,2,3を順番にcalするため、こう
				float value = float.Parse("" + resultHash[paraHash["Name"]]);

				// The running total read just above must already exist in resultHash; only HP-UP
				// is seeded, and it is also the only name GetTableDataHash produces.
				float para  = float.Parse("" + paraHash["Value"]);
				
				// calType 0=足算 1=引き算 2=掛け算 3=割り算 4=下限値 5=上限値  6=補正
				switch((int)paraHash["Caltype"])
				{
					// Case 0 adds the value to the running total.
					case 0:
						value += para;
						break;
						
					case 1:
						value -= para;
						break;
						
					case 2:
						value *= para;
						break;
						
					case 3:
						value /= para;
						break;
						
					case 4:
						if(value < para)
						{
							value = para;
						}
						break;
						
					case 5:
						if(value > para)
						{
							value = para;
						}
						break;
						
					// Case 6 adds only the part above 1, so HP multipliers stack additively. For
					// example, two cards with 1.2 give 1 + 0.2 + 0.2 = 1.4, not 1.44.
					case 6:
						value += para - 1;
						break;
				}
				
				resultHash[paraHash["Name"]] = value;
			}
		}

		return resultHash;
	}
	
	
	/// <summary>
	/// HP-UP starts at 1, the neutral multiplier, so a member with no HP skills is shown with their
	/// base HP.
	/// </summary>
	Hashtable InitReturnSkillHash()
	{
		Hashtable hashTable = new Hashtable();
		
		hashTable["HP-UP"] = 1;
		
		return hashTable;
	}


	/// <summary>
	/// The first argument is the card's level, compared with the skill's unlock level. Only skill
	/// ids 125 to 128 produce an entry, using calculation type 6 and the skill's master value.
	/// </summary>
	Hashtable GetTableDataHash(int _eqLevel, int _skillID, int _skillGET)
	{

		if(_eqLevel >= _skillGET)
		{
			Hashtable hashTable = new Hashtable();

			hashTable["Name"]    = null;
			hashTable["Value"]   = -1;
			hashTable["Caltype"] = -1;


			if(_skillID >= 125 && _skillID <= 128)	// HP増加（75%カットするスキルは除外)
			{
				hashTable["Name"]    = "HP-UP";
				hashTable["Value"]   = SkillMaster.GetValue(_skillID);
				hashTable["Caltype"] = 6;
				return hashTable;
			}
		}

		return null;
	}



	/// <summary>有効なページ番号を計算</summary>
	int CalcPageNo(int now_no, int member_max, int inc){
		int next_no = now_no + inc;
		if(next_no < 0){
			next_no = 0;
		}

		int last_no = (member_max - 1) / 5;
		if(next_no > last_no){
			next_no = last_no;
		}

		return next_no;
	}


	/// <summary>黒塗り設定</summary>
	void SetBlackOut(bool mode_show, bool is_front = false){
		BlackOut.SetActive(mode_show);
		if(is_front){
			BlackOut.transform.SetPositionZ(30);
		}else{
			BlackOut.transform.SetPositionZ(3);
		}
	}

	/// <summary>
	/// Every scene change from this screen goes through PerformSceneChange with both flags set.
	/// </summary>
	void SceneChange(string scene_name){
		PerformSceneChange(scene_name,true,true);
	}



	/// <summary>
	/// 表示中のリストを片付ける
	/// </summary>
	IEnumerator _ChangeListPre(int next_back_type){

		// A page is considered to be showing when the footer is active. The footer and the cells
		// slide out in the chosen direction, and the footer's animation is used as the timer for
		// both.
		if(Footer.activeSelf){
			if(next_back_type == SLIDE_TYPE_NEXT){
				FooterFrame.animation.Play("Default_slide_Out_L");
			}else{
				FooterFrame.animation.Play("Default_slide_Out_R");
			}
			ListOut(next_back_type);
			while(FooterFrame.animation.isPlaying){
				yield return 1;
			}
			FooterFrame.SetActive(false);
		}
		// Waits for pending asset loads before the cells and their assets are released.
		yield return AssetBundleManager.WaitRoutine();
		
		for(int i=0;i<5;i++){
			if(CellObject[i] != null){
				FriendCell cell = CellObject[i].GetComponent<FriendCell>();
				cell.Release();
				Destroy(CellObject[i]);
				CellObject[i] = null;
			}
		}
		// Cleared only after every cell has released its assets.
		AssetBundleManager.Clear();
	}
	/// <summary>
	/// Builds page `page` out of `max` members. It scrolls the list back to the top, creates up to
	/// five cells, waits for their assets and slides them in. It then places the footer under the
	/// last cell, shows Next only if more members follow and Back only after page 0, and limits
	/// scrolling to the cells' height. For example, with max 12 and page 2, members 10 and 11 are
	/// shown, the footer sits at y -65, Next is hidden and Back is shown.
	/// </summary>
	IEnumerator _ChangeList(int page, int max, int next_back_type = SLIDE_TYPE_NEXT)
	{
		ListBg.SetActive(true);
		int cell_cnt = 0;
		Vector3 pos = ListBg.transform.position;
		// Setting the background's y to 0 undoes any scroll left over from the previous page.
		pos.y = 0;
		ListBg.transform.position = pos;
		yield return 1;
		
		for(int i=0;i<5 && page*5+i < max;i++){
			int mbr = page*5+i;
			// Cells are placed 60 units apart from y 44 downward (44, -16, -76, and so on). They
			// are created at that world position and then parented, and Unity's parent setter
			// keeps the world position.
			CellObject[i] = (GameObject)Instantiate(ListCell, new Vector3(0, 44-(60*i), -70), Quaternion.identity);
			CellObject[i].SetActive(true);
			CellObject[i].transform.parent = ListBg.transform;
			CellObject[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			FriendCell cell = CellObject[i].GetComponent<FriendCell>();
			cell.Set(MemberName[mbr],
			         MemberLevel[mbr],
			         MemberGender[mbr],
			         MemberHairType[mbr],
			         MemberHairColor[mbr],
			         MemberWeapon[mbr],
			         MemberHelmet[mbr],
			         MemberMask[mbr],
			         MemberArmor[mbr],
			         MemberShield[mbr],
			         MemberAcce[mbr],
			         MemberCellStatus[mbr],
			         (MemberType[mbr] == (int)MemberTypeEnum.Buddy || MemberType[mbr] == (int)MemberTypeEnum.Friend),
			         MemberHelpLog[mbr],
			         MemberHelpInterval[mbr]);
			// Stores each cell's battle button so the tab states can match a click on it to slot
			// i.
			BuddyBattleButton[i] = cell.CellButtonCall;
			cell_cnt = (i + 1);
		}
		yield return StartCoroutine(AssetBundleManager.WaitRoutine());
		ListIn(next_back_type);

		Footer.SetActive(true);
		FooterFrame.SetActive(true);
		pos = Footer.transform.position;
		pos.y = 55 - cell_cnt*60;
		Footer.transform.position = pos;
		if(next_back_type == SLIDE_TYPE_NEXT){
			FooterFrame.animation.Play("Default_slide_In_R");
		}else{
			FooterFrame.animation.Play("Default_slide_In_L");
		}

		// Next is shown only when members exist beyond this page. For example, page 1 with 5 cells
		// and max 11 gives 5+5 = 10, which is less than 11, so Next is shown.
		if(page * 5 + cell_cnt < max){
			FooterButtonNext.SetActive(true);
		}else{
			FooterButtonNext.SetActive(false);
		}
		
		if(page > 0){
			FooterButtonBack.SetActive(true);
		}else{
			FooterButtonBack.SetActive(false);
		}
		
		Scroller = ListBg.GetComponent<ScrollController>();
		// The scroll limit is 60 units per shown cell, matching the cell spacing.
		Scroller.Limit_y_max = 60*cell_cnt;
	}


	/// <summary>
	/// New cells enter from the right after Next and from the left after Back.
	/// </summary>
	void ListIn(int type){
		for(int i=0;i<5;i++){
			if(CellObject[i] != null){
				FriendCell cell = CellObject[i].GetComponent<FriendCell>();
				if(type == SLIDE_TYPE_NEXT){
					cell.OpenR();
				}else{
					cell.OpenL();
				}
			}
		}
	}
	/// <summary>
	/// Outgoing cells leave to the left for Next and to the right for Back, matching the footer
	/// animation chosen in _ChangeListPre.
	/// </summary>
	void ListOut(int type){
		for(int i=0;i<5;i++){
			if(CellObject[i] != null){
				FriendCell cell = CellObject[i].GetComponent<FriendCell>();
				if(type == SLIDE_TYPE_NEXT){
					cell.CloseL();
				}else{
					cell.CloseR();
				}
			}
		}
	}


	/// <summary>リストクリア</summary>
	void ClearList(){
		for(int i=0;i<MEMBER_LIST_MAX;i++){
			if(CellObject[i] != null){
				Destroy(CellObject[i]);
				CellObject[i] = null;
				BuddyBattleButton[i] = null;
			}
		}
	}


	/// <summary>詳細表示パラメータ</summary>
	class MemberDetailParam{
		/// <summary>
		/// The slot in the member arrays that the detail window opens on. The arrow keys then move
		/// SelectMember from here.
		/// </summary>
		public int ArrayIndex;
		/// <summary>
		/// True only for GPS search results; it selects GpsFollowState and allows the top arrow to
		/// show.
		/// </summary>
		public bool IsGps;
		public MemberDetailParam(int idx, bool is_gps = false){
			ArrayIndex = idx;
			IsGps = is_gps;
		}
	}

	/// <summary>ダイアログパラメータ</summary>
	class DialogParam{
		public string Msg;
		public bool IsGrayFrame;
		public bool IsDecideOn;
		public bool IsCancelOn;
		/// <summary>
		/// The arguments are, in order: message, grey frame, decide button, cancel button. For
		/// example, ("…", true, false, true) gives a grey-framed dialog with only a cancel button.
		/// </summary>
		public DialogParam(string msg, bool gray, bool decide, bool cancel){
			Msg = msg;
			IsGrayFrame = gray;
			IsDecideOn = decide;
			IsCancelOn = cancel;
		}
	}
}
