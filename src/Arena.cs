/*
 * Drives the arena lobby scene. On start it posts the player's equipment and item counts to the
 * arena API. Depending on the reply and whether the player is already entered, it either heads
 * toward the in-arena scene or shows an optional web page, then the arena list with any pending
 * reward. Screens are state methods pushed onto the StateMachine created in Start and run each
 * frame from Update, and the ones that need the server response get it through dlv. Picking an
 * open arena shows its detail and can post an entry, while a closed arena fetches results. Both
 * paths fill the static SelectInfo, Member and MemberMe before changing scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using jp.co.quaronex.common;

public class Arena : SceneBase
{
    // アリーナ
    public const string ARENA_BONUS_POINT_MULTI_KEY = "BTPM";       // ボーナス機能 ポイント倍率
    public const int ARENA_MAX = 10;
    /// <summary>
    /// Group sizes below this value get the "人" suffix in the detail view; the value 999999 is
    /// handled separately as everyone.
    /// </summary>
    public const int MEMBER_MAX = 100;
public GameObject TopMenuObject;
    private TopMenu TopMenuScript;
    public GameObject ArenaList;

    public GameObject ArenaProgramOpen;
    public GameObject ArenaProgramClose;
    public GameObject ArenaDetailTop;
    public GameObject ArenaDetailButtonDecide;
    public GameObject ArenaDetailButtonDecideOff;
    public GameObject ArenaDetailButtonDecideOffText;
    public GameObject ArenaDetailName;
    public GameObject ArenaDetailStripClose;
    public GameObject ArenaDetailStripCloseBar;
    public GameObject ArenaDetailTime;
    public GameObject ArenaDetailOpenTime;
    public GameObject ArenaDetailCloseTime;
    public GameObject ArenaDetailComment;
    public GameObject ArenaDetailTypeSolo;
    public GameObject ArenaDetailTypeParty;
    public GameObject ArenaDetailMemberMax;
    public GameObject ArenaDetailMemberMaxString;
    public GameObject BonusDetail;
    public GameObject BonusButtonCancel;
    public GameObject ArenaDetail;
    public GameObject ArenaDetailMemberNumText;
    public WebViewComponent WebViewComp;
    /// <summary>
    /// Starting local X of the member-count suffix, read in Start; the detail view moves the suffix
    /// relative to it, 25 units left for small groups.
    /// </summary>
    float PosXArenaDetailMemberMaxString;
	/// <summary>
	/// Indexed by (int)SelectInfo.Rule in the detail text; indices 0 and 2 both read as normal
	/// battle, and 1 reads as grand prix.
	/// </summary>
	public static readonly string[] RuleText = { "ノーマル戦", "グランプリ戦", "ノーマル戦" };
    /// <summary>
    /// Indexed by the arena Type: 0 solo, 1 party, 2 either. The detail view treats every Type
    /// other than 0 as party when it shows the icons.
    /// </summary>
    public static readonly string[] TypeText = { "ソロ", "パーティ", "不問" };
    // -----------------------------
    private TArenaInfo[] Infos;
    private TArenaObject[] InfoObjects;
    public static int ArenaNum = 0;
    /// <summary>
    /// SelectInfo holds the arena picked in the list and is filled further by ToInArena or
    /// _ResultArena; being static, it stays set after a scene change, so Start resets it to null
    /// before its request.
    /// </summary>
    public static TArenaInfo SelectInfo;
    public static TArenaObject SelectInfoObject;

    /// <summary>
    /// The roster and the player's own entry, rebuilt by ToInArena or _ResultArena; for grand prix,
    /// MemberMe may instead be built separately from the roster.
    /// </summary>
    public static int MemberNum = 0;
    public static TMember[] Member;
    public static TMember MemberMe;

    /// <summary>
    /// Filled from firstbonusflag and firstbonusAct in ToInArena, and 0 when the response omits
    /// them.
    /// </summary>
    public static int IsFirstBonus = 0;
    public static int IsFirstBonusActive = 0;

    /// <summary>
    /// Bonus-time settings; ToInArena overwrites them from the response with its own defaults, and
    /// there the max rate defaults to 2.0 rather than this 2.5.
    /// </summary>
    public static int BonusTermSec = 300;
    public static float BonusLimit_Min = 1.5f;
    public static float BonusLimit_Max = 2.5f;
    public static float BonusPointMulti = 0.0f;
    public static float BonusWeakRate = 0.0f;
    public static int BunusTimeRate = 0;

    /// <summary>
    /// Alert text from the reward block; RankBonusDialogState shows it once and RewardState then
    /// clears it.
    /// </summary>
    string RewardAlertMsg;
    /// <summary>
    /// False while a BonusEffectController plays; RewardCallback sets it back to true, which lets
    /// RewardState or ToInArenaState continue.
    /// </summary>
    bool IsRewardEffectEnd;

    private ScrollController Scroller;
    private PrizeListController prizeListController;

    /// <summary>
    /// Pending surprise bonus, where -1 means none. ToInArenaState grants it only when the id is 0
    /// or more and the count above 0.
    /// </summary>
    public static int SurpriseBonusId = -1;
    public static int SurpriseBonusNum = -1;
    // アイテムGETウィンドウ
    public static GetItemWindow ItemGetWindow = null;

    /// <summary>
    /// Set in Start from is_entry_flag. While true, Start goes straight to ToInArenaState and the
    /// detail view's decide button does nothing.
    /// </summary>
    public static bool IsEntry = false;
    public static bool BonusStart = false;

    /// <summary>
    /// Debug builds only: draws three stacked 280x30 buttons at y = 0, 30 and 60 with memory use
    /// and the current and previous state at index 0.
    /// </summary>
    void OnGUI(){
		if( !Const.IsDebugBuild() ){ return; }
		int i = 0;
		GUI.Button(new Rect( 0, i++ * 30, 280, 30 ), "Memory " + CheckMemory.GetMemoryDataString() );
		GUI.Button(new Rect( 0, i++ * 30, 280, 30 ), "cur : " + sm.DebugCurState(0) );
		GUI.Button(new Rect( 0, i++ * 30, 280, 30 ), "prev: " + sm.DebugPrevState(0) );
	}

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // Per-visit statics are cleared before the request so that an early exit does not leave a
        // selection from an earlier visit.
        Battle.BattleResultWin = false;
        sm = new StateMachine( 1,8 );

        SelectInfo = null;
        SelectInfoObject = null;
        Member = null;
        MemberMe = null;
        ItemGetWindow = null;

        // ### PlayerData ###
        Player.SetHistory(Application.loadedLevelName, false);
        Player.HideGameObject();

        TopMenuScript = TopMenuObject.GetComponent<TopMenu>();
        Scroller = ArenaList.GetComponent<ScrollController>();

        // Starts track 2 only if it is not already playing, so returning to this scene does not
        // restart it.
        if (SoundPlay.isPlayingIndex() != 2)
        {
            SoundPlay.Play(2);
        }
        Player.Menu = 1;

        PosXArenaDetailMemberMaxString = ArenaDetailMemberMaxString.transform.localPosition.x;

        //通信
        APIConnecter conn = APIConnecter.Create(Const.HOUND_API_ARENA);
        // Sends the player id, equipment capacity and count and a copy of the item counts; the
        // reply decides which state is pushed next.
        conn.AddField("pid", "" + Player.Pid);
        conn.AddField("invent_max", Player.CardMaxNum);
        conn.AddField("invent_num", Player.CardNowNum);
        conn.AddField("invent_item_num_list", new List<int>(Player.ItemNum));
        yield return StartCoroutine( conn.connect() );

        // Every early exit calls EffectEnterScene first, so the loading indicators are hidden and
        // the cover faded before the dialog state runs.
        if (conn.IsError())
        {
            EffectEnterScene();
            sm.PushState(0, NetworkErrorDialogState);
            yield break;
        }

        var resp = conn.GetResponse();
        var reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
        // Maintenance and the count warning get their own dialogs; any other reply that is not
        // success is handled like a network error.
        if (reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE)
        {
            EffectEnterScene();
            sm.PushState(0, MainteDialogState);
            yield break;
        }
        else if (reply_flag == APIResponseReply.RESPONSE_REPLAY_WORN_ARENA_COUNT)
        {
            EffectEnterScene();
            sm.PushState(0, CollectDialogState);
            yield break;
        }
        else if (reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS)
        {
            EffectEnterScene();
            sm.PushState(0, NetworkErrorDialogState);
            yield break;
        }

        // A fresh TArenaInfo gives ToInArena an object to fill when the player is already entered;
        // clicking a list panel replaces it with that arena's row.
        SelectInfo = new TArenaInfo();
        IsEntry = false;
        if (resp.GetInt("is_entry_flag", 0) != 0)
        {
            IsEntry = true;
        }

        //レスポンスでフェードアウトの位置移動この上に書かない
        if (IsEntry)
        {
            // An entered player skips the list and goes toward the in-arena scene; otherwise the
            // web page and list flow start. Either state gets the whole response through dlv.
            sm.PushState(0, ToInArenaState, null, resp);
        }
        else
        {
            sm.PushState(0, WebViewState, null, resp);
        }
    }

    /// <summary>
    /// Each frame runs the current states of the machine, so the state methods below are polled
    /// once per frame.
    /// </summary>
    void Update()
    {
        // 状態遷移
        sm.UpdateAll();
    }


    /// <summary>
    /// State callback that runs its body as a coroutine, so the body can wait; the same pattern is
    /// used for the detail state.
    /// </summary>
    void WebViewState(int idx, uint loop, object dlv)
    {
        StartCoroutine(_WebViewState(idx, loop, dlv));
    }

    IEnumerator _WebViewState(int idx, uint loop, object dlv)
    {
        using (sm.Bind(0))
        {
            // First call: fade the scene in, wait half a second, then open the notice page for
            // this scene if it has one, with list scrolling disabled while it shows.
            if (loop == 0)
            {
                EffectEnterScene();
                yield return new WaitForSeconds(0.5f);
                string html_url = Player.GetInfo2HtmlUrl(Application.loadedLevelName);
                if (html_url != null)
                {
                    Scroller.Invalid_all = true;
                    WebViewComp.Show(html_url);
                }
                yield break;
            }
            else if (loop > 0 && WebViewComp.IsUsing())
            {
                yield break;
            }

            // When the page is done the web view is destroyed and scrolling re-enabled.
            // RewardState is pushed after ArenaListState and pops itself when it finishes.
            Destroy(WebViewComp.gameObject);
            WebViewComp = null;
            Scroller.Invalid_all = false;

            var resp = (Dictionary<string, object>)dlv;
            sm.PushState(0, ArenaListState, null, resp);
            sm.PushState(0, RewardState, null, resp);
        }
    }


    /// <summary>
    /// Plays the reward effect for a finished arena, then shows any alert, then hands control back
    /// by popping.
    /// </summary>
    void RewardState(int idx, uint loop, object dlv)
    {
        if (loop == 0)
        {
            // Without a response, or without a reward block in it, there is nothing to show and
            // the state pops at once.
            if (dlv == null)
            {
                sm.PopState(idx);
                return;
            }

            var resp = (Dictionary<string, object>)dlv;

            // 報酬確定演出
            var bonus_ctrl = new BonusController();
            bool needsave = false;
            var reward = resp.GetValue("reward") as Dictionary<string, object>;
            if (reward == null)
            {   //データが来てなかったら以下飛ばす
                sm.PopState(idx);
                return;
            }

            // The default title "大会" is used when the reward has no name; it labels the effect.
            string name = reward.GetStr("name", "大会");
            RewardAlertMsg = reward.GetStr("alert", string.Empty);
            var rew_lst = reward.GetList("items");
            if (rew_lst != null && rew_lst.Count > 0)
            {
                int num = rew_lst.Count;
                int[] ids = new int[num];
                int[] nums = new int[num];
                BonusType[] types = new BonusType[num];
                int[] ranks = new int[num];
                // For rank-bonus entries the ranks array holds the rank, and for every other type
                // it holds the point value. Example: a rank bonus with rank 3 and another type
                // with point 500 give ranks = {3, 500}.
                for (int i = 0; i < num; ++i)
                {
                    ids[i] = rew_lst[i].GetInt("id");
                    nums[i] = rew_lst[i].GetInt("num");
                    types[i] = (BonusType)rew_lst[i].GetInt("type");
                    if (types[i] == BonusType.ArenaRankBonus)
                    {
                        ranks[i] = rew_lst[i].GetInt("rank");
                    }
                    else
                    {
                        ranks[i] = rew_lst[i].GetInt("point");
                    }
                }

                // Assumed finished unless an effect starts below; saving and the diff upload run
                // only when SetBonusList returns true.
                IsRewardEffectEnd = true;
                if (bonus_ctrl.SetBonusList(num, ids, nums, types, ranks, null, null, null))
                {
                    bonus_ctrl.SaveBonus();
                    StartCoroutine(Player._UploadDiffData());
                }

                if (bonus_ctrl.IsGetBonus())
                {
                    // The effect calls RewardCallback when it completes, which sets
                    // IsRewardEffectEnd back to true.
                    var eff = new GameObject("bonus_eff").AddComponent<BonusEffectController>();
                    eff.Init(bonus_ctrl.GetData(), name);
                    eff.Run(gameObject, RewardCallback, idx);
                    IsRewardEffectEnd = false;
                }
            }
            else
            {
                IsRewardEffectEnd = true;
            }
        }

        // Runs on every call once the effect is over. A pending alert is pushed first and then
        // cleared, so the next call after that dialog pops takes the else branch, enables the list
        // scroller and pops this state.
        if (IsRewardEffectEnd)
        {
            if (RewardAlertMsg != null && RewardAlertMsg.Length > 0)
            {
                sm.PushState(idx, RankBonusDialogState, null, RewardAlertMsg);
                RewardAlertMsg = null;
            }
            else
            {
                Scroller.Active(true);
                sm.PopState(idx);
            }
        }

    }

    void RewardCallback(object dlv)
    {
        IsRewardEffectEnd = true;
    }


    /// <summary>
    /// Scroll position saved when a panel is clicked; BackArenaList scrolls back to it.
    /// </summary>
    float ArenaListScrollY = 0;
    /// <summary>
    /// Builds or re-shows the arena list on its first call, then polls for panel clicks on later
    /// calls.
    /// </summary>
    void ArenaListState( int idx, uint loop, object dlv )
    {
		if( loop == 0 ){
			// ### 初期化 ###
			ArenaDetailTop.SetActive(false);

			// リソースの受け取り
			if( dlv != null ){
				Dictionary<string, object> resp = (Dictionary<string, object>)dlv;



				var items = resp.GetList("arena");

				ArenaNum = 0;
				// A response without an arena list leaves ArenaNum at 0 and returns before the
				// display step below.
				if( items == null ){ return; }
				Scroller.Limit_y_max = 0;

				ArenaNum = items.Count;
				Infos = new TArenaInfo[ ArenaNum ];
				InfoObjects = new TArenaObject[ ArenaNum ];
				for(int i = 0; i < ArenaNum; ++ i ){

					// The scroll range grows by 40 per arena: three arenas give Limit_y_max 120.
					Scroller.Limit_y_max += 40;

					Infos[i] = new TArenaInfo();
					InfoObjects[i] = new TArenaObject();

					Infos[i].OpenId 		= items[i].GetInt("open_id");
					Infos[i].OpenStatus 	= items[i].GetInt("status");
					Infos[i].IsClosed 	    = items[i].GetInt("is_close_flag");
					Infos[i].Group 			= items[i].GetInt("group");
					Infos[i].Grade 			= items[i].GetInt("grade");
					Infos[i].Rule 			= (ArenaRule)items[i].GetInt("rule");
					Infos[i].Type 			= items[i].GetInt("type");
					Infos[i].StartTime 		= items[i].GetStr("start_date");
					Infos[i].EndTime 		= items[i].GetStr("end_date");
					Infos[i].Name 			= items[i].GetStr("name");
					Infos[i].Item1 			= items[i].GetInt("item1");
					Infos[i].Item2 			= items[i].GetInt("item2");
					Infos[i].Item3 			= items[i].GetInt("item3");
					Infos[i].Item4 			= items[i].GetInt("item4");
					Infos[i].Item1Rank 		= items[i].GetInt("rank1");
					Infos[i].Item2Rank 		= items[i].GetInt("rank2");
					Infos[i].Item3Rank 		= items[i].GetInt("rank3");
					Infos[i].Challenge 		= items[i].GetInt("challenge");

					// ## prize_listの参照
					var prize = items[i].GetList("prize");
					// The prize arrays of each TArenaInfo are written in place, one entry per
					// prize in the response.
					Infos[i].PrizeMax = prize.Count;
					for(int j = 0; j < Infos[i].PrizeMax; ++ j ){
						Infos[i].PrizeType[j]  = prize[j].GetInt("prize_type");
						Infos[i].PrizePoint[j] = prize[j].GetInt("prize_point");
						Infos[i].PrizeItem[j]  = prize[j].GetInt("prize_item");
						Infos[i].PrizeNum[j]  = prize[j].GetInt("prize_num");
					}

					// Panels stack 70 units apart from y = 32, giving 32, -38 and -108 for the
					// first three, all at z = -90.
					var go_pos = new Vector3(0, 32 - i * 70, -90f);

					// An open arena gets the open template with its dates and type; a closed one
					// gets the close template with the player's rank.
					if( Infos[i].IsClosed == 0 ){

						InfoObjects[i].Panel = Instantiate(ArenaProgramOpen, go_pos, Quaternion.identity) as GameObject;

						InfoObjects[i].Panel.SetActive(true);
						ArenaController script = InfoObjects[i].Panel.GetComponent<ArenaController>();
						script.SetProgramOpen(Infos[i].Name, Infos[i].StartTime, Infos[i].EndTime, Infos[i].Type);
						InfoObjects[i].Panel.transform.parent = ArenaList.transform;
					}
					else{
						// my_rank is read from the top level of the response, not from the arena
						// row, so every closed panel shows the same rank, 0 if it is absent.
						int my_rank = resp.GetInt("my_rank", 0);
						InfoObjects[i].Panel = Instantiate(ArenaProgramClose, go_pos, Quaternion.identity) as GameObject;
						InfoObjects[i].Panel.SetActive(true);
						ArenaController script = InfoObjects[i].Panel.GetComponent<ArenaController>();
						script.SetProgramClose(Infos[i].Name, my_rank );
						InfoObjects[i].Panel.transform.parent = ArenaList.transform;
					}
				}
			}

			// ### 表示 ###
			if( ArenaNum <= 0 ){
				sm.PushState(idx, null, null );
				sm.PushState(idx, NoArenaDialogState, null, null );
				return;
			}
			else{
				// Panels are activated again on each first call because the detail view hides
				// them.
				for(int i = 0; i < ArenaNum; ++ i ){
					InfoObjects[i].Panel.SetActive(true);
				}
			}
		}


		// ### クリックチェック###
		// テンプレのクリック判定
        GameObject clk = Clicker.Get();
		// Clicks are ignored while the main menu is open.
		if( clk == null || MainMenuObject.activeSelf ){ return; }
		for(int i = 0; i < ArenaNum; ++ i ){
			if( clk == InfoObjects[i].Panel ){
				SePlay.Play(4);
				SelectInfo = Infos[i];
				// The back hook fires once and returns to the list at the scroll position saved on
				// the next line.
				TopMenuScript.SetButtonBackHookOneShot(BackArenaList);
				ArenaListScrollY = Scroller.ScrollY();
				// Open arenas go to the detail view; closed ones record history with the flag true
				// and fetch results directly.
				if( Infos[i].IsClosed == 0 ){
					sm.PushState(idx, ArenaDetailState);
				}
				else{
					Player.SetHistory(Application.loadedLevelName, true);
					ResultArena(idx);
				}
				break;
			}
		}
	}
    /// <summary>
    /// Back-button target: restores the saved scroll, plays the back sound and pushes the list
    /// state without a response, so nothing is rebuilt.
    /// </summary>
    void BackArenaList()
    {
        Scroller.ScrollYto(ArenaListScrollY);
        SePlay.Play(5);
        sm.PushState(0, ArenaListState);
    }


    void ArenaDetailState(int idx, uint loop, object dlv)
    {
        StartCoroutine(_ArenaDetailState(idx, loop, dlv));
    }

    IEnumerator _ArenaDetailState( int idx, uint loop, object dlv )
    {
		using (sm.Bind(idx)) {
			// First call: hide the list, fill the detail texts and buttons from SelectInfo, load
			// the prize list, then wait for the detail root.
			if( loop == 0 ){
				ScrollController scl = ArenaDetailTop.GetComponent<ScrollController>();
				scl.ScrollYto(0.0f);

				for(int i = 0; i < ArenaNum; ++ i ){
					InfoObjects[i].Panel.SetActive(false);
				}
				ArenaDetailTop.SetActive(false);
				ArenaDetailStripClose.SetActive(false);
				// A negative RoomId shows the closing strip bar.
				if( SelectInfo.RoomId < 0 ){
					ArenaDetailStripCloseBar.SetActive(true);
				}
				ArenaDetailTime.SetActive(false);
				ArenaDetailButtonDecideOff.SetActive(false);

				ArenaDetailName.GetComponent<TextMesh>().text = SelectInfo.Name;
				ArenaDetailOpenTime.GetComponent<TextMesh>().text = SelectInfo.StartTime;
				ArenaDetailCloseTime.GetComponent<TextMesh>().text = SelectInfo.EndTime;
				// Example: Rule 1 with Type 0 shows the grand prix and solo labels; the room size
				// itself goes into the separate number and suffix texts below.
				ArenaDetailComment.GetComponent<TextMesh>().text = "大会ルール  " + RuleText[(int)SelectInfo.Rule] + "\n参加形式      " + TypeText[SelectInfo.Type] + "\n部屋人数";

				// Group 999999 shows "全員" with no number, at local X 1. Below MEMBER_MAX the
				// number gets the "人" suffix placed 25 left of its starting X; sizes from 100 to
				// 999998 show the number and leave the suffix text unchanged.
				if( SelectInfo.Group == 999999 ){
					ArenaDetailMemberMax.GetComponent<TextMesh>().text = "";
					ArenaDetailMemberMaxString.GetComponent<TextMesh>().text = "全員";
					ArenaDetailMemberMaxString.transform.SetLocalPositionX(1);
				}
				else{
					ArenaDetailMemberMax.GetComponent<TextMesh>().text = "" + SelectInfo.Group;
					if (SelectInfo.Group < MEMBER_MAX) {
						ArenaDetailMemberMaxString.GetComponent<TextMesh>().text = "人";
						ArenaDetailMemberMaxString.transform.SetLocalPositionX(PosXArenaDetailMemberMaxString-25);
					}
				}
				// Only OpenStatus 1 enables joining; any other status shows the disabled button
				// with "準備中".
				if( SelectInfo.OpenStatus == 1 ){
					ArenaDetailButtonDecide.SetActive(true);
					ArenaDetailButtonDecideOff.SetActive(false);
					ArenaDetailButtonDecideOffText.GetComponent<TextMesh>().text = "参加する";

				}
				else{
					ArenaDetailButtonDecide.SetActive(false);
					ArenaDetailButtonDecideOff.SetActive(true);
					ArenaDetailButtonDecideOffText.GetComponent<TextMesh>().text = "準備中";
				}

                // Grand prix hides the type icons and member count. Type 0 is solo; every other
                // type, including 2, is shown as party and needs exactly three characters, or the
                // decide button is swapped for the disabled one.
                if( SelectInfo.Rule == ArenaRule.Grandprix ){
					ArenaDetailTypeSolo.SetActive(false);
					ArenaDetailTypeParty.SetActive(false);
					ArenaDetailMemberNumText.SetActive(false);
				}
				else if( SelectInfo.Type == 0 ){
					ArenaDetailTypeSolo.SetActive(true);
					ArenaDetailTypeParty.SetActive(false);
				}
				else{
					ArenaDetailTypeSolo.SetActive(false);
					ArenaDetailTypeParty.SetActive(true);

					if( Player.CharacterNum != 3 )
					{
						ArenaDetailButtonDecide.SetActive(false);
						ArenaDetailButtonDecideOff.SetActive(true);
					}
				}

				// 報酬
				PrizeListController prize_list_ctrl = PrizeListController.getInstance();
				prize_list_ctrl.SetPrizeList(SelectInfo.PrizeMax, SelectInfo.PrizeItem, SelectInfo.PrizeType, SelectInfo.PrizePoint, SelectInfo.PrizeNum);

				// The prize list is attached to the Prize_list child under
				// ArenaDetail/Arena_detail, and ApplyPrizeList also receives the detail root and
				// BlackOut.
				var detailObj = ArenaDetail.transform.Find("Arena_detail").gameObject;
				var prizeListObj = detailObj.transform.Find("Prize_list").gameObject;
				prize_list_ctrl.SetPrizeList(SelectInfo.PrizeMax, SelectInfo.PrizeItem, SelectInfo.PrizeType, SelectInfo.PrizePoint, SelectInfo.PrizeNum);
				prize_list_ctrl.ApplyPrizeList(prizeListObj, ArenaDetailTop, BlackOut);
				// Waits until AssetBundleManager has the detail root active before any alert is
				// pushed.
				yield return StartCoroutine( AssetBundleManager.WaitAndActive( ArenaDetailTop ) );


				// ## party & member limit
				if( SelectInfo.Rule != ArenaRule.Grandprix && SelectInfo.Type != 0 && Player.CharacterNum != 3 )
				{
					yield return new WaitForSeconds(0.3f);
					sm.PushState(idx, NotEnoughMemberAlertState);
					yield break;
				}
			}

			// ### クリックチェック###
			// テンプレのクリック判定
			GameObject clk = Clicker.Get();
			if (clk == null || MainMenuObject.activeSelf) { yield break; }
			// Cancel on the bonus detail window plays the zoom-out close, waits 0.6 seconds for
			// it, then hides BlackOut.
			if (clk == BonusButtonCancel)
			{
				SePlay.Play(5);
				CloseController ctl = BonusDetail.GetComponent<CloseController>();
				ctl.Close("Window_zoom_out");
				yield return new WaitForSeconds(0.6f);
				BlackOut.SetActive(false);
				yield break;
			}
			else if (clk == ArenaDetailButtonDecide && !IsEntry)
			{
				SePlay.Play(4);
				EntryArena(idx);
				yield break;
			}

			// 報酬ボタン
			PrizeListController.getInstance().CheckClick(clk, SePlay, BlackOut, BonusDetail);
		}
	}


	/// <summary>
	/// Grants any pending surprise bonus with its effect, then applies the response and starts the
	/// change to the in-arena scene.
	/// </summary>
	void ToInArenaState( int idx, uint loop, object dlv )
	{
		if( dlv == null ){
			sm.PopState(idx);
			return;
		}
		var resp = (Dictionary<string, object>)dlv;

		if( loop == 0 ){
			// The pending bonus is taken into locals and both statics reset to -1 before granting,
			// so the same bonus is not handed out on a later entry.
			if (SurpriseBonusId >= 0 && SurpriseBonusNum > 0)
			{
				var bonus_ctrl = new BonusController();
				var bid = new[] {SurpriseBonusId};
				var num = new[] {SurpriseBonusNum};
				SurpriseBonusId = -1;
				SurpriseBonusNum = -1;
				var types = new[] {BonusType.ArenaSurpriseBonus};
				if (bonus_ctrl.SetBonusList(1, bid, num, types, null, null, null, null))
				{
					bonus_ctrl.SaveBonus();
				}

				if (bonus_ctrl.IsGetBonus())
				{
					//サプライズボーナスでダイアログを呼ぶ時にローディングを隠す
					SceneBase.Loading1.SetActive(false);
					// Loading indicators are hidden and SceneChangeBg moved to z = 10 so the
					// effect and its dialog are visible.
					SceneBase.Loading2.SetActive(false);
					// アイテム獲得演出
					SceneChangeBg.transform.SetPositionZ(10);
					// The effect reports completion through RewardCallback, as in RewardState.
					var eff = new GameObject("bonus_eff").AddComponent<BonusEffectController>();
					eff.Init(bonus_ctrl.GetData(), string.Empty);
					eff.Run(gameObject, RewardCallback, idx);
					IsRewardEffectEnd = false;
				}
			}
			else
			{
				IsRewardEffectEnd = true;
			}

		}
		// After the effect, or at once without one, the loading indicators return, the response is
		// applied and the scene change begins; an empty state is then pushed on this index.
		if (IsRewardEffectEnd)
		{
			SceneBase.Loading1.SetActive(true);
			SceneBase.Loading2.SetActive(true);
			ToInArena(resp);
			sm.PushNoneState(idx);
		}

	}


	/// <summary>
	/// Copies the entered arena's settings, the member roster and the player's own entry from the
	/// response into statics, then changes scene by rule.
	/// </summary>
	void ToInArena(Dictionary<string, object> resp)
	{
		// room_id defaults to -1 and entry_room_max to 17 when missing.
		SelectInfo.RoomId = resp.GetInt("room_id", -1);
		SelectInfo.MyRank = resp.GetInt("my_rank");
		SelectInfo.MyPoint = resp.GetInt("my_point");
		SelectInfo.MemberMax = resp.GetInt("entry_room_max", 17);
		SelectInfo.Rule = (ArenaRule)resp.GetInt("rule");
		SelectInfo.Type = resp.GetInt("type");

		// Without is_wp_limit, the weapon limit is -1 and all three penalties 1.0; with it, the
		// penalties are read as integers and stored as floats.
		SelectInfo.WpLimit = -1;
		SelectInfo.WpLimitParamAtk = 1.0f;
		SelectInfo.WpLimitParamDef = 1.0f;
		SelectInfo.WpLimitParamSkl = 1.0f;
		if( resp.GetInt("is_wp_limit", 0) != 0 ){
			SelectInfo.WpLimit = resp.GetInt("wp_limit");
			SelectInfo.WpLimitParamAtk = resp.GetInt("wp_penalty_atk");
			SelectInfo.WpLimitParamDef = resp.GetInt("wp_penalty_dfn");
			SelectInfo.WpLimitParamSkl = resp.GetInt("wp_penalty_skl");
		}

		// ElmType -1 means no element; the element multipliers are read only for 0 or above, and
		// otherwise keep their previous values.
		SelectInfo.ElmType = resp.GetInt("elm_type", -1);
		if( SelectInfo.ElmType >= 0 ){
			SelectInfo.ElmAtkUp = resp.GetFloat("elm_atk_up");
			SelectInfo.ElmDefUp = resp.GetFloat("elm_def_up");
		}

		// The physical and magic multipliers default to 1.0.
		SelectInfo.PhyAtkUp = resp.GetFloat("phy_atk_up", 1.0f);
		SelectInfo.PhyDefUp = resp.GetFloat("phy_def_up", 1.0f);
		SelectInfo.MagAtkUp = resp.GetFloat("mag_atk_up", 1.0f);
		SelectInfo.MagDefUp = resp.GetFloat("mag_def_up", 1.0f);

		SelectInfo.BattleMsg = resp.GetStr("battle_msg");
		SelectInfo.Name = resp.GetStr("name");
		SelectInfo.OpenTime = resp.GetStr("start_time");
		SelectInfo.CloseTime = resp.GetStr("end_time");
		SelectInfo.LastHour = resp.GetInt("last_hour");
		SelectInfo.LastMinute = resp.GetInt("last_minute");
		SelectInfo.Item1 = resp.GetInt("item1");
		SelectInfo.Item2 = resp.GetInt("item2");
		SelectInfo.Item3 = resp.GetInt("item3");
		SelectInfo.Item4 = resp.GetInt("item4");
		SelectInfo.Item1Rank = resp.GetInt("rank1");
		SelectInfo.Item2Rank = resp.GetInt("rank2");
		SelectInfo.Item3Rank = resp.GetInt("rank3");
		SelectInfo.Challenge = resp.GetInt("challenge");
		IsFirstBonusActive = resp.GetInt("firstbonusAct", 0);
		IsFirstBonus = resp.GetInt("firstbonusflag", 0);

		BonusLimit_Min = resp.GetFloat("bonus_time_point_min_rate", 1.5f);
		BonusLimit_Max = resp.GetFloat("bonus_time_point_max_rate", 2.0f);

		SelectInfo.GetItemNum = resp.GetInt("present_num", 0);
		SelectInfo.GetBonusNum = resp.GetInt("bonus_num", 0);

		// ## prize

		var prize = resp.GetList("prize");
		// The prize arrays are reallocated to the response's prize count and handed to the shared
		// PrizeListController.
		SelectInfo.PrizeMax = prize.Count;
		SelectInfo.PrizeItem = new int[SelectInfo.PrizeMax];
		SelectInfo.PrizeType = new int[SelectInfo.PrizeMax];
		SelectInfo.PrizePoint = new int[SelectInfo.PrizeMax];
		SelectInfo.PrizeNum = new int[SelectInfo.PrizeMax];

		for (int i = 0; i < SelectInfo.PrizeMax; ++i )
		{
			SelectInfo.PrizeType[i]  = prize[i].GetInt("prize_type");
			SelectInfo.PrizePoint[i] = prize[i].GetInt("prize_point");
			SelectInfo.PrizeItem[i] = prize[i].GetInt("prize_item");
			SelectInfo.PrizeNum[i] = prize[i].GetInt("prize_num");
		}
		PrizeListController prize_list_ctrl = PrizeListController.getInstance();
		prize_list_ctrl.SetPrizeList(SelectInfo.PrizeMax, SelectInfo.PrizeItem, SelectInfo.PrizeType, SelectInfo.PrizePoint, SelectInfo.PrizeNum);

		// Maintenance notice data handed to InArena for the next scene.
		InArena.MainteNoticeFlag = resp.GetInt("mainteNoticeFlag", 0);
        InArena.MainteNoticeAct = resp.GetInt("mainteNoticeAct", 0);
		InArena.MainteTime = resp.GetStr("mainteTime", string.Empty);

        // Defaults: time rate 3, term 300 seconds, weak rate 3.0.
        BunusTimeRate = resp.GetInt("bonus_time_rate", 3);
		BonusTermSec = resp.GetInt("bonus_time_term", 300);//ボーナス時間
        BonusWeakRate = resp.GetFloat("bonus_time_weak_rate", 3);

		// ## member
		var mbr_lst = resp.GetList("member");
		// The roster is rebuilt from the member list in response order.
		MemberNum = mbr_lst.Count;
		Member = new TMember[MemberNum];
		for (int i = 0; i < MemberNum; ++i )
		{
			Member[i] = new TMember();
			Member[i].Id        = mbr_lst[i].GetInt("pid");
			Member[i].ComId     = mbr_lst[i].GetInt("com_id");
			Member[i].Pts       = mbr_lst[i].GetInt("point");
			Member[i].Rank      = mbr_lst[i].GetInt("rank");
			Member[i].CantFight = mbr_lst[i].GetInt("cant_fight");
			// A negative com_id marks a player, whose look and gear come from the response;
			// otherwise it is a COM looked up in ArenaEnemyMaster, with every gear level set to 1.
			if (Member[i].ComId < 0) {			// ## player
				Member[i].Name      = mbr_lst[i].GetStr("name");
				Member[i].Level     = mbr_lst[i].GetInt("level");
				Member[i].Gender    = mbr_lst[i].GetInt("gender");
				Member[i].HairType  = mbr_lst[i].GetInt("hair_type");
				Member[i].HairColor = mbr_lst[i].GetInt("hair_color");
				Member[i].WeaponId  = mbr_lst[i].GetInt("weapon_id");
				Member[i].WeaponLevel = mbr_lst[i].GetInt("weapon_level");
				Member[i].HelmetId  = mbr_lst[i].GetInt("helmet_id");
				Member[i].HelmetLevel = mbr_lst[i].GetInt("helmet_level");
				Member[i].MaskId    = mbr_lst[i].GetInt("mask_id");
				Member[i].MaskLevel = mbr_lst[i].GetInt("mask_level");
				Member[i].ArmorId   = mbr_lst[i].GetInt("armor_id");
				Member[i].ArmorLevel = mbr_lst[i].GetInt("armor_level");
				Member[i].ShieldId  = mbr_lst[i].GetInt("shield_id");
				Member[i].ShieldLevel = mbr_lst[i].GetInt("shield_level");
				Member[i].AcceId    = mbr_lst[i].GetInt("acce_id");
				Member[i].AcceLevel = mbr_lst[i].GetInt("acce_level");
				Member[i].IsFollowed = mbr_lst[i].GetInt("is_followed", 1);
			} else {							// ## enemy
				var hash = ArenaEnemyMaster.GetEnemyData(Member[i].ComId);
				Member[i].Name      =(string)hash["name"];
				// Master values are turned into text and parsed, so a value whose text is not an
				// integer throws FormatException.
				Member[i].Level     =int.Parse("" + hash["level"]);
				Member[i].Gender    =int.Parse("" + hash["gender"]);
				Member[i].HairType  =int.Parse("" + hash["hair_type"]);
				Member[i].HairColor =int.Parse("" + hash["hair_color"]);
				Member[i].WeaponId  =int.Parse("" + hash["weapon"]);
				Member[i].WeaponLevel = 1;
				Member[i].HelmetId  =int.Parse("" + hash["helmet"]);
				Member[i].HelmetLevel = 1;
				Member[i].MaskId    =int.Parse("" + hash["mask"]);
				Member[i].MaskLevel = 1;
				Member[i].ArmorId   =int.Parse("" + hash["armor"]);
				Member[i].ArmorLevel = 1;
				Member[i].ShieldId  =int.Parse("" + hash["shield"]);
				Member[i].ShieldLevel = 1;
				Member[i].AcceId    =int.Parse("" + hash["acce"]);
				Member[i].AcceLevel = 1;
				Member[i].IsFollowed = 1;
			}
		}


		// For normal rules the player's own row is found by pid; if no row matches, MemberMe keeps
		// its current value.
		if( SelectInfo.Rule == ArenaRule.Normal || SelectInfo.Rule == ArenaRule.Normal2 ){
			// 自分を見つけてくる
			for(int i = 0; i < MemberNum; ++i){
				if( Member[i].Id != Player.Pid ){ continue; }
				MemberMe = Member[i];
				break;
			}
		}
		else if( SelectInfo.Rule == ArenaRule.Grandprix ){
			// Grand prix sends the player's own data separately in my_data.
			var my = resp.GetValue("my_data") as Dictionary<string, object>;
			MemberMe = new TMember();
			MemberMe.Id        = my.GetInt("pid");
			MemberMe.ComId     = my.GetInt("com_id");
			MemberMe.Pts       = my.GetInt("point");
			MemberMe.Rank      = my.GetInt("rank");
			MemberMe.Name      = my.GetStr("name");
			MemberMe.Level     = my.GetInt("level");
			MemberMe.Gender    = my.GetInt("gender");
			MemberMe.HairType  = my.GetInt("hair_type");
			MemberMe.HairColor = my.GetInt("hair_color");
			MemberMe.WeaponId  = my.GetInt("weapon_id");
			MemberMe.WeaponLevel = my.GetInt("weapon_level");
			MemberMe.HelmetId  = my.GetInt("helmet_id");
			MemberMe.HelmetLevel = my.GetInt("helmet_level");
			MemberMe.MaskId    = my.GetInt("mask_id");
			MemberMe.MaskLevel = my.GetInt("mask_level");
			MemberMe.ArmorId   = my.GetInt("armor_id");
			MemberMe.ArmorLevel = my.GetInt("armor_level");
			MemberMe.ShieldId  = my.GetInt("shield_id");
			MemberMe.ShieldLevel = my.GetInt("shield_level");
			MemberMe.AcceId    = my.GetInt("acce_id");
			MemberMe.AcceLevel = my.GetInt("acce_level");
			MemberMe.IsFollowed = 1;
		}

		// Only these rule values change scene; any other rule leaves the scene as it is.
		if( SelectInfo.Rule == ArenaRule.Normal || SelectInfo.Rule == ArenaRule.Normal2 ){
			PerformSceneChange("06_InArena");
		}
		else if(SelectInfo.Rule == ArenaRule.Grandprix ){
			PerformSceneChange("06_InArenaGrandprix");
		}
	}

	void EntryArena( int idx )
	{
		StartCoroutine(_EntryArena(idx));
	}

	IEnumerator _EntryArena(int idx)
	{
		// 通信でデータを取ってくる
		APIConnecter conn = APIConnecter.Create( Const.HOUND_API_ARENA_ENTRY );
		conn.AddField( "pid", "" + Player.Pid );
		conn.AddField( "open_id", SelectInfo.OpenId );
		// com_level is the first character's level minus one, so level 10 sends 9.
		conn.AddField("com_level", Player.Level[0]-1);
		yield return StartCoroutine( conn.connect() );

		if (conn.IsError()) {
			sm.PushState(idx, NetworkErrorDialogState);
			yield break;
		}

		var resp = conn.GetResponse();
		var reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
		// Only the maintenance and count-warning replies stop here; any other reply goes on to use
		// room_id.
		if (reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE)
		{
			sm.PushState(idx, MainteDialogState);
			yield break;
		}
		else if (reply_flag == APIResponseReply.RESPONSE_REPLAY_WORN_ARENA_COUNT)
		{
			sm.PushState(idx, CollectDialogState);
			yield break;
		}


		// The room id is stored before the reload; SceneChange always passes true to
		// PerformSceneChange.
		SelectInfo.RoomId = resp.GetInt("room_id");
		SceneChange("06_Arena");
	}


	void ResultArena( int idx )
	{
		StartCoroutine(_ResultArena(idx));
	}

    /// <summary>
    /// Fetches the results of a closed arena, rebuilds the roster from them and changes to the
    /// in-arena scene that matches the rule.
    /// </summary>
    IEnumerator _ResultArena(int idx) {

		// The clicked arena's prizes are loaded into the shared controller before the request is
		// sent.
		PrizeListController prize_list_ctrl = PrizeListController.getInstance();
		prize_list_ctrl.SetPrizeList(SelectInfo.PrizeMax, SelectInfo.PrizeItem, SelectInfo.PrizeType, SelectInfo.PrizePoint, SelectInfo.PrizeNum);

			// 通信でデータを取ってくる
			APIConnecter conn = APIConnecter.Create( Const.HOUND_API_ARENA_RESULT );
			conn.AddField( "pid", "" + Player.Pid );
			yield return StartCoroutine( conn.connect() );

		if (conn.IsError()) {
			sm.PushState(idx, NetworkErrorDialogState);
			yield break;
		}

		var resp = conn.GetResponse();

		var reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
		if (reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE)
		{
			sm.PushState(idx, MainteDialogState);
			yield break;
		}
		else if (reply_flag == APIResponseReply.RESPONSE_REPLAY_WORN_ARENA_COUNT)
		{
			sm.PushState(idx, CollectDialogState);
			yield break;
		}
		else if (reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS)
		{
			sm.PushState(idx, NetworkErrorDialogState);
			yield break;
		}


		// For grand prix, MemberMe comes from the earlier match data, or is created here if none exists.
		if (SelectInfo.Rule == ArenaRule.Grandprix) {
			if (MemberMe == null) {
				MemberMe = new TMember();
				MemberMe.Id        = (int)Player.Pid;
				MemberMe.ComId     = -1;
				MemberMe.Gender    = Player.Gender[0];
				MemberMe.HairType  = Player.HairType[0];
				MemberMe.HairColor = Player.HairColor[0];
			}
			MemberMe.Rank      = SelectInfo.MyRank;
			MemberMe.Name      = Player.Name[0];
			MemberMe.Pts       = SelectInfo.MyPoint;
		}

		// 対戦していたメンバーも変更する
		var mbr_lst = resp.GetList("member");
		// The roster is replaced with the result members; these rows carry appearance and gear ids
		// but no levels.
		MemberNum = mbr_lst.Count;
		Member = new TMember[MemberNum];
		for (int i = 0; i < mbr_lst.Count; ++ i )
		{
			Member[i] = new TMember();
			Member[i].Id        = mbr_lst[i].GetInt("pid");
			Member[i].ComId     = mbr_lst[i].GetInt("com_id");
			Member[i].Pts       = mbr_lst[i].GetInt("point");
			Member[i].Rank      = mbr_lst[i].GetInt("rank");

			if (Member[i].ComId < 0) {			// ## 戦った相手がプレイだった場合
				Member[i].Name      = mbr_lst[i].GetStr("name");
                Member[i].Gender    = mbr_lst[i].GetInt("gender");
				Member[i].HairType  = mbr_lst[i].GetInt("hair_type");
				Member[i].HairColor = mbr_lst[i].GetInt("hair_color");
				Member[i].WeaponId  = mbr_lst[i].GetInt("weapon_id");
				Member[i].HelmetId  = mbr_lst[i].GetInt("helmet_id");
				Member[i].MaskId    = mbr_lst[i].GetInt("mask_id");
				Member[i].ArmorId   = mbr_lst[i].GetInt("armor_id");
				Member[i].ShieldId  = mbr_lst[i].GetInt("shield_id");
				Member[i].AcceId    = mbr_lst[i].GetInt("acce_id");
			} else {							// ## 戦った相手がＣＯＭだった場合
				var hash = ArenaEnemyMaster.GetEnemyData(Member[i].ComId);

				Member[i].Name      =(string)hash["name"];
                Member[i].Gender    =int.Parse("" + hash["gender"]);
				Member[i].HairType  =int.Parse("" + hash["hair_type"]);
				Member[i].HairColor =int.Parse("" + hash["hair_color"]);
				Member[i].WeaponId  =int.Parse("" + hash["weapon"]);
				Member[i].HelmetId  =int.Parse("" + hash["helmet"]);
				Member[i].MaskId    =int.Parse("" + hash["mask"]);
				Member[i].ArmorId   =int.Parse("" + hash["armor"]);
				Member[i].ShieldId  =int.Parse("" + hash["shield"]);
				Member[i].AcceId    =int.Parse("" + hash["acce"]);
			}
			// A row matching the player becomes MemberMe and updates MyRank, replacing any grand
			// prix MemberMe prepared above.
			if (Member[i].Id == Player.Pid) {
				MemberMe = Member[i];
				SelectInfo.MyRank = Member[i].Rank;
			}
		}

		// The room size is set to the number of result rows.
		SelectInfo.MemberMax = mbr_lst.Count;

		// The scene choice matches ToInArena, but with the flag true, as in SceneChange.
		if (SelectInfo.Rule == ArenaRule.Grandprix) {
			PerformSceneChange("06_InArenaGrandprix", true);
		} else {
			PerformSceneChange("06_InArena", true);
		}
	}

	/// <summary>
	/// Shows the special alert text passed in dlv, or with none a warning about free equipment
	/// slots. Within this file it is pushed only from RewardState, with a non-empty message.
	/// </summary>
	void RankBonusDialogState( int idx, uint loop, object dlv )
	{
		// ダイアログ
		if( loop == 0 ){
			// 配信用の特殊文言が入っていたら入れる
			string special = null;
			if (dlv != null) {
				special = (string)dlv;
			}
			// Free equipment slots: a capacity of 50 with 48 held gives 2.
			int emp_num = Player.CardMaxNum - Player.CardNowNum;
			// Without special text the dialog shows only when 3 or fewer slots are free; otherwise
			// the state pops at once.
			if( (special == null || special.Length <= 0) && emp_num > 3 ){
				sm.PopState(idx);
				return;
			}
			SePlay.Play(8);
			DialogTop.SetActive(true);
			DialogTop.animation.Play("Window_zoom_in");
			DialogButtonCancel.SetActive(true);
			DialogButtonMsg.SetActive(false);
			DialogButtonDecide.SetActive(false);
			BlackOut.SetActive(true);


			// 配信用の特殊文言が入っていたら文言だけ入れ替える
			if (special != null) {
				DialogText.GetComponent<TextMesh>().text = special;
			} else {
				//メンテであってもすでにアリーナにいる場合は所持装備数関係なしにアリーナ報酬受け取り可能
				switch( emp_num ){
					// Exactly 3, 2 or 1 free slots get a countdown message; 0 or a negative count
					// gets the full-inventory message.
					case 3:
						DialogText.GetComponent<TextMesh>().text = "あと３つで装備所持数がいっぱいになります。いっぱいになると、\n新たに装備を獲得することができません";
						break;
					case 2:
						DialogText.GetComponent<TextMesh>().text = "あと２つで装備所持数がいっぱいになります。いっぱいになると、\n新たに装備を獲得することができません";
						break;
					case 1:
						DialogText.GetComponent<TextMesh>().text = "あと１つで装備所持数がいっぱいになります。いっぱいになると、\n新たに装備を獲得することができません";
						break;
					default:
						DialogText.GetComponent<TextMesh>().text = "装備所持数がいっぱいになりました。新たに獲得するためには、\nトランクで最大所持数を増やしていただくか、合成で所持数をへらして下さい";
						break;
				}

			}
		}
		// ボタン処理
        GameObject clk = Clicker.Get();
		if( clk == null || MainMenuObject.activeSelf ){ return; }
		// Only the cancel button responds; it closes the dialog and pops this state.
		if (clk == DialogButtonCancel) {
			SePlay.Play(5);
			CloseDialog();
			sm.PopState(idx);
		}

	}

	/// <summary>
	/// Pushed from the detail view when a party arena is chosen without three characters.
	/// </summary>
	void NotEnoughMemberAlertState( int idx, uint loop, object dlv )
	{
		// ダイアログ
		if( loop == 0 ){
			DialogTop.SetActive(true);
			DialogTop.animation.Play("Window_zoom_in");
			DialogButtonCancel.SetActive(true);
			DialogButtonMsg.SetActive(false);
			DialogButtonDecide.SetActive(false);
			DialogText.GetComponent<TextMesh>().text = "パーティ戦参加のためには、\nクエスト1-3\n「三人目の仲間」まで\nクリアして下さい。\n(クリアまでの所要時間約２分)";
			BlackOut.SetActive(true);
		}
		// ボタン処理
		GameObject clk = Clicker.Get();
		if( clk == null || MainMenuObject.activeSelf ){ return; }
		if (clk == DialogButtonCancel) {
			SePlay.Play(5);
			CloseDialog();
			sm.PopState(idx);
		}
	}

	/// <summary>
	/// Pushed from the list state when it has no arenas to show.
	/// </summary>
	void NoArenaDialogState( int idx, uint loop, object dlv )
	{
		// ダイアログ
		if( loop == 0 ){
			DialogTop.SetActive(true);
			DialogTop.animation.Play("Window_zoom_in");
			DialogButtonCancel.SetActive(true);
			DialogButtonMsg.SetActive(false);
			DialogButtonDecide.SetActive(false);
			DialogText.GetComponent<TextMesh>().text = "現在開かれている大会は\nありません\n今しばらくお待ち下さい";
			BlackOut.SetActive(true);
		}
		// ボタン処理
		GameObject clk = Clicker.Get();
		if( clk == null || MainMenuObject.activeSelf ){ return; }
		if (clk == DialogButtonCancel) {
			SePlay.Play(5);
			CloseDialog();
			sm.PopState(idx);
		}
	}

	void SceneChange( string scene_name ){
		PerformSceneChange(scene_name, true);
	}

	/// <summary>
	/// Fades the scene cover out: plays the fadeout, hides the loading indicators, and deactivates
	/// the cover 0.2 seconds later.
	/// </summary>
	void EffectEnterScene()
	{
		StartCoroutine(_EffectEnterScene());
	}

	IEnumerator _EffectEnterScene()
	{
		SceneChangeBg.animation.Play("Default_fadeout");
		SceneBase.Loading1.SetActive(false);
		SceneBase.Loading2.SetActive(false);

		yield return new WaitForSeconds(0.2f);

		SceneChangeBg.SetActive(false);

	}

	/// <summary>
	/// Reactivates SceneChangeBg whenever this component is enabled, so EffectEnterScene has a
	/// cover to fade.
	/// </summary>
	void OnEnable()
	{
		SceneChangeBg.SetActive(true);
	}

}
