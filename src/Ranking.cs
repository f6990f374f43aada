/*
 * Runs a ranking screen as a stack of state-machine states, and each state method starts a
 * coroutine that does the state's work. The init state fades in, waits for an optional web page,
 * then pushes the list state. On its first call the list state fetches one of four rankings from
 * the server, parses each entry into parallel per-member arrays, and builds one page of up to ten
 * cells plus a cell for the user. Clicks then page the list, switch tab or view mode, open info,
 * leave the scene, or push the equipment state for a tapped member, which can in turn push an
 * item-detail state or start a battle. The tab, page and view mode are static, so they keep their
 * values when the scene is loaded again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//---------------------------------------------------------
// ランキング
//---------------------------------------------------------    
public class Ranking : SceneBase
{
    // ランクリストの種類（APIの指定数字とは異なる）
    private enum RankTypeEnum
    {
        /// <summary>
        /// These values are also used as indices into TabsRankOn by the tab-highlight loops, so
        /// their order must match the order of the tab objects.
        /// </summary>
        Total    = 0,    // 総合勝利数
        Win      = 1,    // 1v1勝利数
        HelpWin  = 2,    // ヘルプ勝利数
        Damage   = 3     // 最大ダメージ
    }

    // 1リストの最大
    private const int MEMBER_LIST_MAX = 255;
    // 1ページ分のリスト要素の最大
    private const int RANK_LIST_PAGE_MAX = 10;
    // リストの１ページ下の空き幅
    private const int LIST_CELL_OFS_Y = 44;
    // リストの１要素の高さ
    private const int LIST_CELL_HEIGHT = 60;
    // リストスライドバー幅
    private const int LIST_BAR_HEIGHT = 34;
    // リストスライドバー初期値Y
    private const int LIST_BAR_DEFAULT_Y = 1;
    // リストスライドバー移動可能Y最大
    private const int LIST_BAR_LIMIT_Y = 60;

    // ListState: 次のリストへ進む
    private const int SLIDE_TYPE_NEXT = 0;
    // ListState: 前のリストへ戻る
    private const int SLIDE_TYPE_BACK = 1;
    
    /// <summary>
    /// While this menu object is active, the list state moves the list bar but returns before
    /// reading any click.
    /// </summary>
    public GameObject MainMenu;

    // トップメニューのスクリプトを参照
    public TopMenu TopMenuScript;               // トップメニューのスクリプトを参照
    // リスト１要素のプレハブ
    public GameObject PrefabListCell;           // リスト１要素のプレハブ
    // リストのベースオブジェクト
    public GameObject ListBase;                 // リストのベースオブジェクト
    // 各リストオプション選択部分
    public GameObject ListBar;
    /// <summary>
    /// The frame is slid in and out by animation, and _ChangeListPre waits until that animation
    /// stops before it hides the frame.
    /// </summary>
    public GameObject ListBarFrame;
    /// <summary>
    /// _ChangeList toggles Prev and Next for each page; MyRank and MyRankBack are set as opposites
    /// from IsMyRank, so exactly one of them is visible.
    /// </summary>
    public GameObject ListBarButtonPrev;
    public GameObject ListBarButtonNext;
    public GameObject ListBarButtonMyRank;
    public GameObject ListBarButtonMyRankBack;          // トップランク表示・マイランク表示
    // リストの詳細部分
    public GameObject ListDetail;
    // リストの詳細部分の透明ボタンの参照
    public GameObject ListDetailHit;
    // スイッチングリストのタブオブジェクトの配列
    public GameObject[] TabsRank;
    /// <summary>
    /// Highlight objects for the tabs; exactly one is active at a time, chosen by comparing each
    /// index with (int)RankType, so at least four entries are needed.
    /// </summary>
    public GameObject[] TabsRankOn;
    // リスト要素のオブジェクトの配列
    private GameObject[] CellObject = new GameObject[MEMBER_LIST_MAX];

    /// <summary>
    /// Given the telop string after a successful load, hidden while the info page is open and
    /// before leaving for another scene.
    /// </summary>
    public RankingUiAnimCtrl RakingUiCtrl;
    /// <summary>
    /// Clicking it closes the list, sets Gacha2's yellow-only flag and changes to the 07_Gacha2
    /// scene.
    /// </summary>
    public GameObject BtnYellow;

    /// <summary>
    /// Opens InfoState, which shows RankingInfoHtml in the web view.
    /// </summary>
    public GameObject BtnInfo;
    public GameObject Telop;

    // リスト最上部に表示するユーザー自身の要素のオブジェクト
    private GameObject MyCellObject;

    // 画面左上の装備一式ボタンに表示する
    public GameObject EquipUiTop;
    // 装備ウィンドウ
    public GameObject BlackOutEquip;
    /// <summary>
    /// Text meshes that SetMemberEquipText fills with item names for the selected character.
    /// </summary>
    public GameObject EquipWeapon;
    public GameObject EquipShield;
    public GameObject EquipArmor;
    public GameObject EquipHelmet;
    public GameObject EquipMask;
    public GameObject EquipAcce;
    /// <summary>
    /// A click pushes the detail state only when the matching item id of the selected character is
    /// zero or more.
    /// </summary>
    public GameObject ButtonWeapon;
    public GameObject ButtonShield;
    public GameObject ButtonArmor;
    public GameObject ButtonHelmet;
    public GameObject ButtonMask;
    public GameObject ButtonAcce;

    /// <summary>
    /// Shown or hidden from CharaIdx so that the left arrow never steps below 0 and the right one
    /// never steps past the last character.
    /// </summary>
    public GameObject ArrowLeft;
    public GameObject ArrowRight;
    /// <summary>
    /// Visible only when the viewed player's id differs from the user's own id.
    /// </summary>
    public GameObject BattleButton;

    private static readonly string[] EQUIP_PARTS_DEBUG = 
    {
        "Wepon",
        "Shield",
        "Armor",
        "Helmet",
        "Mask",
        "Accessory"
    };

    // リストの種類（総合）
    private static RankTypeEnum RankType = RankTypeEnum.Total;
    // ユーザーが現在見ているリストのページ
    private static int PageNo = 0;
    // リスト全員の数
    private static int ListItemNum = 0;
    // 自分のいる周辺のランクを表示するか 0=トップランク 1=マイランク周辺
    private static int IsMyRank = 0;

    /// <summary>
    /// Used by the init and info states; OnDisable destroys its GameObject and clears the
    /// reference.
    /// </summary>
    public WebViewComponent WebViewComp;
    /// <summary>
    /// Shows one item's details in the equip-detail state, filled with dummy parameters.
    /// </summary>
    public ItemDetailController  ItemDetailCtrl;

    // タブとランクの種類の対応
    private Dictionary<GameObject, RankTypeEnum> TabToRankTypeDic;
    // 装備表示中のキャラ番号
    private int CharaIdx;
    // 装備表示中のキャラの装備情報
    private EquipItem[] EquipItems;
    // 装備表示中のキャラの目標X座標
    private int[] CharaPosX;
    // 装備表示中のプレイヤーID
    private long EquipPid;
    // リストのスクロール制御
    private ScrollController Scroller;
    // 共通ダイアログ
    private CommonDialog CommonDialogInst;
    // 装備表示中のキャラ情報リスト
    private List<Dictionary<string, object>> MemberEquipList;

    // 装備情報を格納
    internal class EquipItem
    {
        /// <summary>
        /// Filled from one entry of chara_list in the equipment state; a negative item id makes
        /// that slot's button do nothing.
        /// </summary>
        public int gender;       // 性別
        public int hair_type;    // 髪型
        public int hair_color;   // 髪色
        public int weapon;       // 武器のアイテムタイプID
        public int helmet;       // ヘルメットのアイテムタイプID
        public int mask;         // マスクのアイテムタイプID
        public int armor;        // 鎧のアイテムタイプID
        public int shield;       // 盾のアイテムタイプID
        public int acce;         // アクセサリーのアイテムタイプID
    }

    // ダイアログ表示用パラメータ
    private class DialogParam
    {
        /// <summary>
        /// The defaults give a normal frame with only the cancel button, and every dialog pushed in
        /// this class uses them for the buttons.
        /// </summary>
        public string Msg;          // メッセージ
        public bool IsGrayFrame;    // グレーフレームか
        public bool IsDecideOn;     // 決定ボタン表示
        public bool IsCancelOn;     // キャンセルボタン表示

        public DialogParam(string msg, bool gray = false, bool decide = false, bool cancel = true)
        {
            Msg = msg;
            IsGrayFrame = gray;
            IsDecideOn = decide;
            IsCancelOn = cancel;
        }
    }

    
    // メンバーを格納
    private long[]   MemberPid        = new long[MEMBER_LIST_MAX];   // プレイヤーID
    /// <summary>
    /// Parallel arrays indexed by member slot: slots 0 to count-1 hold ranking_list entries in
    /// server order, and slot 254, the last one, holds the user's own entry.
    /// </summary>
    private string[] MemberName       = new string[MEMBER_LIST_MAX]; // 名前
    private string[] MemberRank       = new string[MEMBER_LIST_MAX]; // ランク
    private string[] MemberPoint      = new string[MEMBER_LIST_MAX]; // ポイント
    private int[]    MemberRankFlag   = new int[MEMBER_LIST_MAX];    // 称号有無
    private string[] MemberRankTitle  = new string[MEMBER_LIST_MAX]; // 称号文字列
    private int[]    MemberLevel      = new int[MEMBER_LIST_MAX];    // レベル
    private int[]    MemberExp        = new int[MEMBER_LIST_MAX];    // 経験値
    private int[]    MemberHp         = new int[MEMBER_LIST_MAX];    // HP
    private int[]    MemberWpMax      = new int[MEMBER_LIST_MAX];    // WP最大値
    
    /// <summary>
    /// Appearance and equipment ids that are passed to RankingCell.Set for each drawn cell.
    /// </summary>
    private int[]    MemberGender     = new int[MEMBER_LIST_MAX];    // 性別
    private int[]    MemberHairType   = new int[MEMBER_LIST_MAX];    // 髪型
    private int[]    MemberHairColor  = new int[MEMBER_LIST_MAX];    // 髪色
    private int[]    MemberWeapon     = new int[MEMBER_LIST_MAX];    // 武器アイテムタイプID
    private int[]    MemberHelmet     = new int[MEMBER_LIST_MAX];    // ヘルメットアイテムタイプID
    private int[]    MemberMask       = new int[MEMBER_LIST_MAX];    // マスクアイテムタイプID
    private int[]    MemberShield     = new int[MEMBER_LIST_MAX];    // 盾アイテムタイプID
    private int[]    MemberArmor      = new int[MEMBER_LIST_MAX];    // 鎧アイテムタイプID
    private int[]    MemberAcce       = new int[MEMBER_LIST_MAX];    // アクセアイテムタイプID
    private int[]    MemberWeaponLevel = new int[MEMBER_LIST_MAX];    // 武器の強化レベル
    private int[]    MemberHelmetLevel = new int[MEMBER_LIST_MAX];    // ヘルメットの強化レベル
    private int[]    MemberMaskLevel   = new int[MEMBER_LIST_MAX];    // マスクの強化レベル
    private int[]    MemberShieldLevel = new int[MEMBER_LIST_MAX];    // 盾の強化レベル
    private int[]    MemberArmorLevel  = new int[MEMBER_LIST_MAX];    // 鎧の強化レベル
    private int[]    MemberAcceLevel   = new int[MEMBER_LIST_MAX];    // アクセサリの強化レベル

    private int[]    MemberCellStatus = new int[MEMBER_LIST_MAX];    // リスト要素の状態
    /// <summary>
    /// ParseMember sets this by comparing the current rank with the old rank.
    /// </summary>
    private int[]    MemberArrowType  = new int[MEMBER_LIST_MAX];    // ランクの上下矢印の方向 0=なし 1=上向き -1=下向き
    
    /// <summary>
    /// Creates the shared dialog and sets its Z from SceneChangeBg, with the black-out briefly
    /// raised to the front, then hidden again.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        CommonDialogInst = CommonDialog.Create ( false );
        SetBlackOut(true, true);

        CommonDialogInst.SetAdjustZByGameObject(SceneChangeBg);
        SetBlackOut(false, false);
        
        // タブと絵の種類を対応させる
        TabToRankTypeDic = new Dictionary<GameObject, RankTypeEnum>()
        {
            { TabsRank[0], RankTypeEnum.Total},
            { TabsRank[1], RankTypeEnum.Win},
            { TabsRank[2], RankTypeEnum.HelpWin},
            { TabsRank[3], RankTypeEnum.Damage},
        };
    }
    
    /// <summary>
    /// Builds the state machine before Update first runs it, and pushes InitState as the root state
    /// at index 0.
    /// </summary>
    void Start ()
    {
        sm = new jp.co.quaronex.common.StateMachine();
        SceneChangeBg.SetActive( true);
        Player.HideGameObject();
        // Records this scene in the player's history before any state runs.
        Player.SetHistory(Application.loadedLevelName, false);
        sm.PushState(0, InitState, null, null);
    }

    /// <summary>
    /// Advances the state machine every frame; each state's coroutine is started from the state
    /// method that this drives.
    /// </summary>
    void Update ()
    {
        sm.UpdateAll();
    }

    // 情報のロード
    void InitState(int idx, uint loop, object dlv)
    {
        // The state method only starts the coroutine; the work runs inside sm.Bind(idx) in the
        // coroutine.
        StartCoroutine(_InitState(idx, loop, dlv));
    }
    IEnumerator _InitState(int idx, uint loop, object dlv)
    {
        using(sm.Bind(idx))
        {
            // The setup runs only when loop is 0; on later calls this state does nothing.
            if (loop == 0)
            {
                TopMenuScript.Active(false);
                Player.Menu = 5;
                // RankType is static, so the tab highlighted here is the one last chosen, even
                // after the scene is loaded again.
                for (int t = 0; t < 4; t++)
                {
                    TabsRankOn[t].SetActive(t == (int)RankType);
                }
                // Restarts track 0 only when a different index is playing, so music that is
                // already right keeps going without a restart.
                if (SoundPlay.isPlayingIndex() != 0)
                {
                    SoundPlay.Play(0);
                }
                SceneChangeBg.animation.Play("Default_fadeout");
                Loading1.SetActive(false);
                Loading2.SetActive(false);

                // Gives the fade-out 0.2 seconds before the background object is deactivated.
                yield return new WaitForSeconds(0.2f);

                SceneChangeBg.SetActive(false);
                
                // A null URL skips the web view, and the wait loop below then ends at once.
                string html_url = Player.GetInfo2HtmlUrl(Application.loadedLevelName);
                if (html_url != null)
                {
                    WebViewComp.Show(html_url);
                }
                // Waits one frame first, then keeps waiting until the web view is no longer in
                // use, before the list state is pushed.
                yield return 1;
                while(WebViewComp.IsUsing())
                {
                    yield return 1;
                }

                // Pushes the list state on top of this one, so the init state stays below it on
                // the stack.
                sm.PushState(idx, RankListState, null, null);
            }
        }
        yield break;
    }

    // リスト表示の最上位ステート
    void RankListState(int idx, uint loop, object dlv)
    {
        // The list state's coroutine fetches on the first call and then handles bar position and
        // clicks on every call.
        StartCoroutine(_RankListState(idx, loop, dlv));
    }

    IEnumerator _RankListState(int idx, uint loop, object dlv)
    {
        using(sm.Bind(idx))
        {
            // This block is the fetch-and-build step; tab, view-mode and page changes reach it
            // again by pushing a new RankListState.
            if (loop == 0)
            {
                TopMenuScript.Active(false);
                for (int t = 0; t < 4; t++)
                {
                    TabsRankOn[t].SetActive(t == (int)RankType);
                }

                // リストを最初に取得するとき、リストが無いことも考えて無理やり閉じる
                yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_NEXT));
                
                // リストの取得
                APIConnecter conn = APIConnecter.Create(Const.HOUND_API_RANKING);

                // The request carries the user's pid, the ranking type string for the current tab,
                // and the is_my_rank flag, 0 for top ranks and 1 for ranks around the user.
                conn.AddField("pid", Player.Pid.ToString());
                
                // ランキングの種類
                switch (RankType)
                {
                    // Each tab maps to a fixed type string here; RankTypeEnum's numbers are not
                    // sent.
                    case RankTypeEnum.Total:
                        conn.AddField("type", "rank_total");
                        break;
                    case RankTypeEnum.Win:
                        conn.AddField("type", "rank_win");
                        break;
                    case RankTypeEnum.HelpWin:
                        conn.AddField("type", "rank_help_win");
                        break;
                    case RankTypeEnum.Damage:
                        conn.AddField("type", "rank_max_damage");
                        break;
                    default:
                        // ここにはこない
                        break;
                }
                // マイランク周辺でのランク表示か
                conn.AddField("is_my_rank", IsMyRank);
                
                // Starts as system error, and the callback from _LoadApi overwrites both the flag
                // and the response.
                APIResponseReply reply_flag = APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR;
                Dictionary<string, object> resp = null;
                yield return StartCoroutine(_LoadApi (idx, conn, (reply, _resp) => 
                {
                    reply_flag = reply;
                    resp = _resp;
                }));
                // _LoadApi also reports a failed connection as system error, so a dropped
                // connection shows the maintenance message too.
                if (reply_flag == APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR)
                {
                    TopMenuScript.Active(true);
                    sm.PushState(idx, DialogState, null, new DialogParam("ただいまメンテナンス中です", true ));
                    yield break;
                }
                else if (reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS)
                {
                    // Any reply other than success or system error shows the network-failure
                    // dialog and stops before the response is read.
                    TopMenuScript.Active(true);
                    sm.PushState(idx, DialogState, null, new DialogParam("ネットワークの接続に\n失敗しました。\n通信環境の良いところで\nアプリを再起動して下さい", true ));
                    yield break;
                }

                // [my_ranking] 自分が存在したときだけあるらしい
                var my_lst = resp.GetList("my_ranking");
                
                // 自分が存在していないパターン
                if (my_lst == null || my_lst.Count <= 0)
                {
                    // Without the user's own entry nothing is drawn; the old cells were already
                    // destroyed by _ChangeListPre above.
                    ListItemNum = 0;
                    TopMenuScript.Active(true);
                    sm.PushState(idx, DialogState, null, new DialogParam("データがありません。"));
                    yield break;
                }
                
                // Slot 254 is the last of the MEMBER_LIST_MAX slots, kept for the user so that
                // list entries parsed from slot 0 up do not touch it while the list has fewer than
                // 254 entries.
                ParseMember( 254, my_lst[0]);

                // 自分の称号の取得
                var mytitle_info = RankingMaster.GetRankTitleInfo(Player.RankingTotalPoint);
                // The user's title comes from Player.RankingTotalPoint and overwrites the title
                // that ParseMember took from monthly_total_point; with no match the flag is 0 and
                // the title is "-".
                if (mytitle_info != null)
                {
                    MemberRankFlag[254] = mytitle_info.Flag;
                    MemberRankTitle[254] = mytitle_info.Title;
                }
                else
                {
                    MemberRankFlag[254]  = 0;
                    MemberRankTitle[254] = "-";
                }

                // The ranking list itself; the user's cell is already parsed, but nothing is drawn
                // if this list is missing.
                var lst = resp.GetList("ranking_list");

                // rankingが存在しないパターン
                if (lst == null)
                {
                    // With no ranking list the count is reset and the coroutine ends before any
                    // cells are made.
                    TopMenuScript.Active(true);
                    ListItemNum = 0;
                    yield break;
                }
                
                // Entry j goes into slot j, so slot order follows the order the server sent.
                for (int j = 0 ; j < lst.Count; j++)
                {
                    ParseMember( j, lst[j]);
                }
                
                ListItemNum = lst.Count;
                // Passing 0 only clamps the stored page to the new list size: a page of 4 with 25
                // new entries gives a page_max of 2, so page 2 is shown.
                PageNo = CalcPageNo (PageNo, ListItemNum, 0);
                yield return StartCoroutine(_ChangeList(PageNo, ListItemNum, SLIDE_TYPE_NEXT));
                
                TopMenuScript.Active(true);

                // Stores the page for InfoState in place of the default path set on the field.
                RankingInfoHtml = resp.GetStr("info_html");

                // Shows the ranking UI with the server's telop string once the list is drawn.
                RakingUiCtrl.Show(resp.GetStr("telop_str"));
            }
            
            // リストのスライドバー対応 Default_slideから移植
            if (ListBase.transform.localPosition.y > LIST_BAR_LIMIT_Y)
            {
                // Runs on every call: past the limit, the bar's local Y becomes 1 minus ListBase's
                // world Y plus 60, so a world Y of 100 gives -39.
                float calc_pos = LIST_BAR_DEFAULT_Y - ListBase.transform.position.y + LIST_BAR_LIMIT_Y;
                ListBar.transform.SetLocalPositionY( calc_pos );
            }
            else
            {
                // At or below the limit, the bar stays at its default local Y of 1.
                ListBar.transform.SetLocalPositionY( LIST_BAR_DEFAULT_Y );
            }

            // No clicks are handled while the main menu is open, but the bar position above is
            // still updated.
            if (MainMenu.activeSelf == true)
            {
                yield break;
            }
            
            // Hides the black-out at its back depth of Z 3 before clicks are read.
            SetBlackOut(false);
            
            // クリック判定
            GameObject obj = Clicker.Get();
            // At most one branch below handles the click, since each one ends the coroutine with
            // yield break.
            if (obj != null)
            {
                // [ NEXT ] リストを進める
                if (obj == ListBarButtonNext)
                {
                    // Next steps one page forward, clamped at the last page, then slides the old
                    // cells out to the left before building the new page.
                    SePlay.Play(6);
                    PageNo = CalcPageNo (PageNo, ListItemNum, 1);
                    yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_NEXT));
                    yield return StartCoroutine(_ChangeList(PageNo, ListItemNum, SLIDE_TYPE_NEXT));
                    yield break;
                }
                // [ PREV ] リストを戻す
                if (obj == ListBarButtonPrev)
                {
                    SePlay.Play(6);
                    // Prev steps back, clamped at page 0, and uses the back direction so that
                    // cells leave to the right and enter from the left.
                    PageNo = CalcPageNo (PageNo, ListItemNum, -1);
                    yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_BACK));
                    yield return StartCoroutine(_ChangeList(PageNo, ListItemNum, SLIDE_TYPE_BACK));
                    yield break;
                }
                // [ マイランク周辺表示 ]
                if (obj == ListBarButtonMyRank)
                {
                    // Switching view mode needs a new fetch, so the page is reset and a fresh
                    // RankListState is pushed, which refetches on its first call.
                    IsMyRank = 1;
                    PageNo = 0;
                    SePlay.Play(6);
                    sm.PushState(idx, RankListState, null, null);
                    yield break;
                }
                // [ トップランク表示 ] マイランク周辺からトップランクへ取って返す
                if (obj == ListBarButtonMyRankBack)
                {
                    // Returns to the top ranks the same way: it resets the flag and the page, then
                    // pushes a new list state that refetches.
                    IsMyRank = 0;
                    PageNo = 0;
                    SePlay.Play(6);
                    sm.PushState(idx, RankListState, null, null);
                    yield break;
                }
                // [ YELLOW BTN ] Gacha2 へ行く
                if (obj == BtnYellow)
                {
                    // Hides the ranking UI and slides the list out before the state is cleared and
                    // the scene changes.
                    SePlay.Play(6);
                    RakingUiCtrl.Hide();
                    yield return StartCoroutine(_ChangeListPre(SLIDE_TYPE_NEXT));
                    sm.PushNoneState( idx );
                    Gacha2.sIsYellowOnly = true;
                    SceneChange("07_Gacha2");
                    yield break;
                }
                // [ INFO BTN ] INFO表示
                if (obj == BtnInfo)
                {
                    // The info state pops itself when the web view closes, which returns control
                    // to this list state.
                    SePlay.Play(6);
                    sm.PushState(idx, InfoState, null, null);
                    yield break;
                }
                // [ TAB ]
                RankTypeEnum type;
                // Any of the four tab objects selects its ranking type; the page is reset, and the
                // pushed state fetches that ranking.
                if (TabToRankTypeDic.TryGetValue(obj, out type))
                {
                    RankType = type;
                    PageNo = 0;
                    SePlay.Play(6);
                    sm.PushState(idx, RankListState, null, null);
                    yield break;
                }

                // [ LIST CELL (= MEMBER)] 
                for (int j = 0; j < RANK_LIST_PAGE_MAX; j++) 
                {
                    // CellObject holds only the current page's cells, so a match at position j
                    // must be turned into a slot in the member arrays.
                    if (obj == CellObject[j])
                    {
                        SePlay.Play(6);
                        
                        // The absolute slot is PageNo times 10 plus the cell's position, so cell 3
                        // on page 2 is slot 23.
                        int no = PageNo * RANK_LIST_PAGE_MAX + j;
                        sm.PushState(idx, MemberEquipState, null, no);
                        yield break;
                    }
                }
            }
        }

        yield break;
    }
    
    /// <summary>
    /// Shows RankingInfoHtml in the web view and pops itself once the view is closed.
    /// </summary>
    void InfoState( int idx, uint loop, object dlv )
    {
        StartCoroutine(_InfoState(idx, loop, dlv));
    }

    /// <summary>
    /// Default path, replaced by info_html from every successful ranking fetch.
    /// </summary>
    string RankingInfoHtml = "info/info.html";
    IEnumerator _InfoState( int idx, uint loop, object dlv )
    {
        using(sm.Bind(idx))  
        {
            // Stops list scrolling while the page is open; Scroller is set only in _ChangeList, so
            // it exists only after a list has been built.
            Scroller.Invalid_all = true;
            RakingUiCtrl.Hide();
            string html_url = RankingInfoHtml;
            if (html_url != null)
            {
                WebViewComp.Show(html_url);
            }
            yield return 1;
            while(WebViewComp.IsUsing())
            {
                yield return 1;
            }
            Scroller.Invalid_all = false;
            // Shows the ranking UI again with a null string.
            RakingUiCtrl.Show(null);
            // Popping returns control to the list state that pushed this one.
            sm.PopState(idx);
        }
    }    
    

    /// <summary>
    /// Sends the request, with the loading indicator shown unless ignore_loading is set, then
    /// passes the reply flag and the response to cb once the request ends.
    /// </summary>
    IEnumerator _LoadApi(int idx, APIConnecter conn, Action<APIResponseReply, Dictionary<string, object>> cb, bool ignore_loading = false)
    {        
        // 「Now Loading・・・」を表示させるフラグ
        if ( ignore_loading == false)
        {
            Loading1.SetActive ( true );
            Loading2.SetActive ( true );
        }
        
        // API(本接続)
        yield return StartCoroutine ( conn.connect(null) );
        
        // 「Now Loading・・・」を非表示にする
        if ( ignore_loading == false)
        {
            Loading1.SetActive ( false );
            Loading2.SetActive ( false );
        }
        
        // A connection error is reported as system error with a null response, so callers must
        // check the flag before they read the response.
        if ( conn.IsError() == true )
        {
            // 通信失敗2
            cb(APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR, null);
            yield break;
        }
        
        Dictionary<string, object> resp = conn.GetResponse();
        // On success the server's integer reply_flag is cast to APIResponseReply, so any reply the
        // server sends reaches the caller.
        APIResponseReply reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
        
        // callback呼び出し
        cb(reply_flag, resp);
    }
    
    /// <summary>
    /// Shows the shared dialog with the DialogParam passed as dlv and pops itself after the user
    /// clicks a button.
    /// </summary>
    void DialogState( int idx, uint loop, object dlv)
    {
        StartCoroutine(_DialogState(idx, loop, dlv));
    }

    IEnumerator _DialogState( int idx, uint loop, object dlv)
    {
        using(sm.Bind(idx))
        {
            if (dlv == null)
                sm.PopState(idx);
            var prm = (DialogParam)dlv;

            // Raises the black-out to the front depth of Z 30 on every call, so it stays above the
            // list while the dialog is open.
            SetBlackOut(true, true);
            
            if (loop == 0)
            {
                // The frame, text, buttons, font size and open animation are set only on the first
                // call.
                SePlay.Play(9);

                CommonDialogInst.SetFrame(prm.IsGrayFrame);
                CommonDialogInst.SetDetailText(prm.Msg);
                CommonDialogInst.SetButtonActive("Decide_Button_ON", prm.IsDecideOn, null);
                CommonDialogInst.SetButtonActive("cancelButton", prm.IsCancelOn, null);
                CommonDialogInst.SetDetailFontSize(5f);
                CommonDialogInst.OpenAnimation();
            }

            // Later calls only poll for a click and return when there is none.
            GameObject obj = Clicker.Get();
            if (obj == null)
                yield break;

            // [決定]
            if (CommonDialogInst.IsDecideClick (obj))
            {
                // Decide plays its sound, closes the dialog and lowers the black-out; the
                // 0.5-second wait lets the close animation run before the state pops.
                SePlay.Play(4);
                CommonDialogInst.CloseAnimation();
                SetBlackOut ( false );

                yield return new WaitForSeconds (0.5f);
                sm.PopState(idx);
            }
            // [ｷｬﾝｾﾙ]
            if (CommonDialogInst.IsCancelClick(obj))
            {
                // Cancel closes the dialog the same way with a different sound, so a state that
                // pushed a dialog gets control back after about 0.5 seconds.
                SePlay.Play(5);
                // ﾀﾞｲｱﾛｸﾞｸﾛｰｽﾞｱﾆﾒｰｼｮﾝ
                CommonDialogInst.CloseAnimation();
                SetBlackOut ( false );
                
                yield return new WaitForSeconds (0.5f);
                sm.PopState(idx);
            }
        }
    }
    
    /// <summary>
    /// Fills slot idx of every parsed member array from one server entry; the rank and point keys
    /// depend on the static RankType, so it must run after RankType is set for this fetch.
    /// </summary>
    void ParseMember( int idx, Dictionary<string, object> resp, bool is_gps = false)
    {
        if (resp == null )
            return;

        // Both ranks default to -1 when their key is missing, which sends the entry to the "no
        // rank" branch below.
        int rank_tmp = 0;
        int old_rank_tmp = 0;
        var dict = resp;

        MemberPid[idx] = dict.GetLong("pid");
        MemberName[idx] = dict.GetStr("name" );
        
        // ランキングの種類により、ランクのパラメタ名が異なる
        switch (RankType)
        {
        // For the total and win tabs the rank and point text are set only when the rank is
        // positive.
        case RankTypeEnum.Total:
            rank_tmp = dict.GetInt("rank_total", -1);
            old_rank_tmp = dict.GetInt("old_rank_total", -1);
            if (rank_tmp > 0)
            {
                MemberRank[idx] = rank_tmp.ToString() + "位";
				// The total tab shows the integer total_point after "pt: ".
				MemberPoint[idx] = "pt: " + dict.GetInt("total_point");
            }
            break;
        case RankTypeEnum.Win:
            rank_tmp = dict.GetInt("rank_win", -1);
            old_rank_tmp = dict.GetInt("old_rank_win", -1);
            if (rank_tmp > 0)
            {
                MemberRank[idx] = dict.GetInt("rank_win").ToString() + "位";
                // The win ratio is formatted to one decimal, so 57.34 shows as "57.3 %".
                MemberPoint[idx] = dict.GetFloat("win_ratio", 0f).ToString("0.0") + " %";
            }
            break;
        case RankTypeEnum.HelpWin:     
            rank_tmp = dict.GetInt("rank_help_win", -1);
            old_rank_tmp = dict.GetInt("old_rank_help_win", -1);
            // The help-win and damage tabs set their text without a rank check, and the rank_tmp
            // check below replaces it when the rank is not positive.
            MemberRank[idx] = dict.GetInt("rank_help_win").ToString() + "位";
            MemberPoint[idx] = dict.GetFloat("help_win_ratio", 0F).ToString("0.0") + " %";
            break;
        case RankTypeEnum.Damage:
            rank_tmp = dict.GetInt("rank_max_damage", -1);
            old_rank_tmp = dict.GetInt("old_rank_max_damage", -1);
            MemberRank[idx] = dict.GetInt("rank_max_damage").ToString() + "位";
            MemberPoint[idx] = "dmg: " + dict.GetInt("max_damage_point");
            break;
        }
        
        // The arrow is cleared first, so it stays 0 for unranked entries, for entries with no old
        // rank, and for an unchanged rank.
        MemberArrowType[idx] = 0;
        // A rank of 0 or -1 gives "no rank" with empty point text.
        if (rank_tmp <= 0)
        {
            MemberRank[idx] = "no rank";
            MemberPoint[idx] = String.Empty;
        }
        else if (old_rank_tmp > 0)
        {
            // A smaller number is a better rank: moving from 5 to 3 gives 1 (up), from 5 to 7
            // gives -1 (down).
            if (rank_tmp < old_rank_tmp)
            {
                MemberArrowType[idx] = 1;   // 上向き
            }
            else if (rank_tmp > old_rank_tmp)
            {
                MemberArrowType[idx] = -1;  // 下向き
            }
        }        
        
        // ポイントを称号リストに照らし合わせる
        int rank_total_point = dict.GetInt("monthly_total_point",0);
        // The title comes from monthly_total_point for every tab; with no match the flag is 0 and
        // the title is "-".
        var titleinfo = RankingMaster.GetRankTitleInfo(rank_total_point);
        if (titleinfo != null)
        {
            MemberRankFlag[idx] = titleinfo.Flag;
            MemberRankTitle[idx] = titleinfo.Title;
        }
        else
        {
            MemberRankFlag[idx]  = 0;
            MemberRankTitle[idx] = "-";
        }
        
        
        // Stats and equipment ids are copied the same way for every tab.
        MemberLevel[idx] = dict.GetInt("level");
        MemberExp[idx] = dict.GetInt("exp" ); 
        MemberHp[idx] = dict.GetInt("hp" );     
        MemberWpMax[idx] = dict.GetInt("wp" ); 
        MemberGender[idx] = dict.GetInt("gender" ); 
        MemberHairType[idx] = dict.GetInt("hair_type" ); 
        MemberHairColor[idx] = dict.GetInt("hair_color" ); 
        MemberWeapon[idx] = dict.GetInt("weapon_id" ); 
        MemberWeaponLevel[idx] = dict.GetInt("weapon_level" ); 
        MemberHelmet[idx] = dict.GetInt("helmet_id" ); 
        MemberHelmetLevel[idx] = dict.GetInt("helmet_level" ); 
        MemberMask[idx] = dict.GetInt("mask_id" ); 
        MemberMaskLevel[idx] = dict.GetInt("mask_level" ); 
        MemberShield[idx] = dict.GetInt("shield_id" ); 
        MemberShieldLevel[idx] = dict.GetInt("shield_level" ); 
        MemberArmor[idx] = dict.GetInt("armor_id" ); 
        MemberArmorLevel[idx] = dict.GetInt("armor_level" ); 
        MemberAcce[idx] = dict.GetInt("acce_id" ); 
        MemberAcceLevel[idx] = dict.GetInt("acce_level" ); 
        
        return; 
    }

    /// <summary>
    /// Closes and destroys the current page and the user's cell; every path that builds a list
    /// calls this first, so old cells never stay behind.
    /// </summary>
    IEnumerator _ChangeListPre( int next_back_type)
    {
        // リストが表示されていたら非表示にして、閉じた後に後始末する
        if( ListBar.activeSelf == true)
        {
            // Next slides the frame out to the left and back slides it out to the right, the
            // reverse of the in animations in _ChangeList.
            if (next_back_type == SLIDE_TYPE_NEXT)
            {
                ListBarFrame.animation.Play("Default_slide_Out_L");
            }
            else
            {
                ListBarFrame.animation.Play("Default_slide_Out_R");
            }
            
            // Starts the cell close animations in the same direction while the frame animation
            // plays.
            ListOut(next_back_type);
            // Waits for the frame animation to stop before the frame is hidden.
            while(ListBarFrame.animation.isPlaying)
            {
                yield return 1;
            }
            ListBarFrame.SetActive(false);
        }
        
        yield return AssetBundleManager.WaitRoutine();
        
        // [いま自分が見ている1位から数えた順位] 
        if (MyCellObject != null)
        {
            // Each cell is released before it is destroyed, and its slot is set to null so that
            // ListIn and ListOut skip it.
            RankingCell myrank_cell = MyCellObject.GetComponent<RankingCell>();            
            myrank_cell.Release();
            Destroy(MyCellObject);
            MyCellObject = null;
        }
        
        // リストの削除
        for( int i = 0; i < RANK_LIST_PAGE_MAX; i++ )
        {
            if (CellObject[i] != null)
            {
                RankingCell alist_cell = CellObject[i].GetComponent<RankingCell>();
                alist_cell.Release();
                
                Destroy (CellObject[i]);
                CellObject[i] = null;
            }
        }
        
        // Asset bundles are cleared only after every cell is released.
        AssetBundleManager.Clear();
        
        yield break;
    }

    /// <summary>
    /// Builds the user's cell and up to ten cells for the page, waits for their assets, opens them,
    /// then sets the buttons and the scroll limit for this page.
    /// </summary>
    IEnumerator _ChangeList( int page, int max, int next_back_type )
    {
        // リストの描画
        ListBase.SetActive(true);
        
        // 実際に表示したリストの数
        int cell_cnt = 0;

        // 最初の時点ではスクロールバーは一番上に配置しておく
        ListBase.transform.SetPositionY(0F);
        
        // Now Loading...の表示
        Loading1.SetActive(true);
        // The loading indicator stays on until the cells' assets have loaded.
        Loading2.SetActive(true);
        
        // Yields one frame so the loading indicator appears before the cells are created.
        yield return 1;

        // [トップに表示されている自分のランク] 
        MyCellObject = (GameObject)Instantiate (PrefabListCell, new Vector3 (0F, LIST_CELL_OFS_Y, -70), Quaternion.identity);
        // The user's cell sits above the list at Y 44 and takes its data from the reserved slot
        // 254.
        MyCellObject.SetActive (true);
        MyCellObject.transform.parent        = ListBase.transform;
        MyCellObject.transform.localScale    = new Vector3 (1F, 1F, 1F);
        RankingCell myrank_cell = MyCellObject.GetComponent<RankingCell>();
        int idx_myrank = 254;
        
        myrank_cell.Set( MemberName[idx_myrank], MemberRank[idx_myrank], MemberPoint[idx_myrank], MemberRankFlag[idx_myrank], MemberRankTitle[idx_myrank], 
                        MemberGender[idx_myrank], MemberHairType[idx_myrank], MemberHairColor[idx_myrank],   
                        MemberWeapon[idx_myrank], MemberHelmet[idx_myrank], MemberMask[idx_myrank], MemberArmor[idx_myrank], MemberShield[idx_myrank], MemberAcce[idx_myrank],
                        MemberArrowType[idx_myrank] );
        
        // [リストのセル] 
        for ( int i = 0 ; i < RANK_LIST_PAGE_MAX && ( page * RANK_LIST_PAGE_MAX + i ) < max ; i++)
        {
            // リスト情報のコピー
            int idx = page * RANK_LIST_PAGE_MAX + i;

            // Cell i starts at Y 10 - (i+1)*60, so cell 0 is at -50 and cell 9 at -590.
            CellObject[i] = (GameObject)Instantiate (PrefabListCell, new Vector3 (0F, ( RANK_LIST_PAGE_MAX - ( ( i + 1 ) * 60 ) ), -70), Quaternion.identity);
            CellObject[i].SetActive(true);
            CellObject[i].transform.parent     = ListBase.transform;
            CellObject[i].transform.localScale = new Vector3(1F, 1F, 1F);
            
            RankingCell acell = CellObject[i].GetComponent<RankingCell>();
            acell.Set( MemberName[idx], MemberRank[idx], MemberPoint[idx], MemberRankFlag[idx], MemberRankTitle[idx], 
                      MemberGender[idx], MemberHairType[idx], MemberHairColor[idx],   
                      MemberWeapon[idx], MemberHelmet[idx], MemberMask[idx], MemberArmor[idx], MemberShield[idx], MemberAcce[idx],
                      MemberArrowType[idx]);
            
            // On page 2 of 25 entries the loop stops after i = 4, which leaves cell_cnt at 5.
            cell_cnt = i + 1;   // iの代入された値そのものを返さないのは、ページがきれたときに表示したセル数を返すため
        }
        
        // Waits for the cells' assets before the loading indicator is hidden and the cells open.
        yield return StartCoroutine(AssetBundleManager.WaitRoutine());
        
        // Now Loading...を消す
        Loading1.SetActive(false);
        // Hiding the indicator here means it covers the whole time the cells' assets load.
        Loading2.SetActive(false);

        // オブジェクトのセル開く
        // ListInはListOutの逆
        ListIn(next_back_type);
        
        // 各リストオプション選択部分を表示
        ListBar.SetActive(true);
        // The bar and frame become visible again after _ChangeListPre hid the frame.
        ListBarFrame.SetActive(true);

        // カーソル表示と同時に、リスト部分も初期値に戻しておく(フレームがチラついて見えるかもしれないが・・・
        ListBar.transform.SetLocalPositionY( LIST_BAR_DEFAULT_Y );

        // 各リストオプション選択部分のアニメを開始
        if (next_back_type == SLIDE_TYPE_NEXT)
        {
            // Next brings the frame in from the right and back brings it in from the left,
            // matching the cells opened by ListIn.
            ListBarFrame.animation.Play("Default_slide_In_R");
        }
        else
        {
            ListBarFrame.animation.Play("Default_slide_In_L");
        }
        
        // リストオプション選択部分を表示
        if (page * RANK_LIST_PAGE_MAX + cell_cnt < max)
        {
            // Next shows while entries remain after this page: page 0 of 25 gives 10 < 25, so it
            // shows; page 2 gives 25 < 25, so it hides.
            ListBarButtonNext.SetActive(true);
        }
        else
        {
            ListBarButtonNext.SetActive(false);
        }
        if (page > 0)
        {
            // Prev shows on every page after the first.
            ListBarButtonPrev.SetActive(true);
        }
        else
        {
            ListBarButtonPrev.SetActive(false);
        }
        
        // 自分周辺表示/トップランク表示のリスト制御
        bool is_myrank = (IsMyRank != 0);
        // Exactly one of the two view-mode buttons is shown: MyRank in the top view and MyRankBack
        // in the around-my-rank view.
        ListBarButtonMyRank.SetActive( ! is_myrank );
        ListBarButtonMyRankBack.SetActive( is_myrank);
        
        // リストの座標に範囲を持たせる
        Scroller = ListBase.GetComponent<ScrollController>();
        // The scroll range grows by 60 for each drawn cell, so a full page of ten cells gives 600.
        Scroller.Limit_y_max = LIST_CELL_HEIGHT * cell_cnt;
    }

    /// <summary>
    /// Opens the user's cell and every non-null page cell, from the right for next and from the
    /// left for back.
    /// </summary>
    void ListIn( int type )
    {
        if (MyCellObject != null)
        {
            RankingCell myrank_cell = MyCellObject.GetComponent<RankingCell>();
            
            // 右からきも左からにょきにょき出させる
            if (type == SLIDE_TYPE_NEXT)
            {
                // The user's cell opens the same way as the page cells.
                myrank_cell.OpenR();
            }
            else
            {
                myrank_cell.OpenL();
            }
        }
        
        // リストのセルを開く
        for ( int i = 0; i < RANK_LIST_PAGE_MAX; i++)
        {
            // Null slots are past the end of a short page and are skipped.
            if (CellObject[i] != null)
            {
                RankingCell acell = CellObject[i].GetComponent<RankingCell>();
                
                // 右からきも左からにょきにょき出させる
                if (type == SLIDE_TYPE_NEXT)
                {
                    acell.OpenR();
                }
                else
                {
                    acell.OpenL();
                }
            }
        }               

        return;
    }


    /// <summary>
    /// Closes the same cells as ListIn; next closes them to the left and back to the right.
    /// </summary>
    void ListOut( int type )
    {
        if (MyCellObject != null)
        {
            RankingCell myrank_cell = MyCellObject.GetComponent<RankingCell>();
            
            // ListInの逆
            if (type == SLIDE_TYPE_NEXT)
            {
                // Leaving to the left on next matches new cells that arrive from the right.
                myrank_cell.CloseL();
            }
            else
            {
                myrank_cell.CloseR();
            }
        }
        
        // リストのセルを閉じる
        for ( int i = 0; i < RANK_LIST_PAGE_MAX; i++)
        {
            if (CellObject[i] != null)
            {
                RankingCell acell = CellObject[i].GetComponent<RankingCell>();
                
                if (type == SLIDE_TYPE_NEXT)
                {
                    acell.CloseL();
                }
                else
                {
                    acell.CloseR();
                }
            }
        }               
        
        return;
    }
    
    // 表示しているリスト一切を非表示にする
    // 未使用
    void ClearList()
    {
        // Walks all MEMBER_LIST_MAX slots of CellObject, destroying each non-null cell and
        // clearing its slot.
        for (int i = 0; i < MEMBER_LIST_MAX; i++)
        {
            if (CellObject[i] != null)
            {
                Destroy (CellObject[i]);
                CellObject[i] = null;
            }
        }
    }
    
    // 何ページ目か計算して返す
    int CalcPageNo( int now_no, int member_max, int inc )
    {
        // Adds inc to the current page, then clamps the result between 0 and member_max / 10.
        int calc = now_no + inc; // next_back_typeプラスはnextで、マイナスはback
        if (calc < 0)
        {
            calc = 0;
        }
        // With 25 members page_max is 2, so page 2 plus 1 stays at 2 and page 0 minus 1 stays at
        // 0.
        int page_max = member_max / RANK_LIST_PAGE_MAX;
        if (calc > page_max)
        {
            calc = page_max;
        }
        
        return calc;
    }
    
    // 装備表示ステート
    void MemberEquipState(int idx, uint loop, object dlv)
    {
        // Fetches the tapped member's characters, shows them with their equipment, and handles the
        // arrows, the item buttons and the battle button.
        StartCoroutine(_MemberEquipState(idx, loop, dlv));
    }

    IEnumerator _MemberEquipState(int idx, uint loop, object dlv)
    {
        using(sm.Bind(idx))  
        {
            if (loop == 0)
            {
                // Needs the member slot as dlv; without it the state pops at once.
                if (dlv == null)
                {
                    sm.PopState(idx);
                    yield break;
                }
                
                // dlv is the absolute slot worked out in the list state, used to look up the
                // member's pid.
                int no = (int)dlv;
                BlackOutEquip.SetActive(true);
                TopMenuScript.Active(false);
                EquipUiTop.SetActive(false);
                // Always starts at the first character.
                CharaIdx = 0;
                
                // 装備情報の取得
                APIConnecter conn = APIConnecter.Create(Const.HOUND_API_CHARA_RETRIEVE);
                conn.AddField("pid", Player.Pid.ToString());
                // other_pid is the tapped member's id, and the response describes that player's
                // characters.
                conn.AddField("other_pid", MemberPid[no].ToString());
                
                // Now Loading...を出す
                Loading1.SetActive(true);
                Loading2.SetActive(true);
                
                yield return StartCoroutine(conn.connect(null));

				// Now Loading...を消す
                Loading1.SetActive(false);
                Loading2.SetActive(false);
                
                // 失敗した場合
                if (conn.IsError() == true)
                {
                    // Failures replace this state with the dialog instead of pushing one, so
                    // closing the dialog returns to the list state.
                    TopMenuScript.Active(true);
                    BlackOutEquip.SetActive(false);
                    sm.ReplaceState(idx, DialogState, null, new DialogParam("ネットワークの接続に\n失敗しました。\n通信環境の良いところで\nアプリを再起動して下さい", true ));
                    yield break;
                }

                Dictionary<string, object> resp = conn.GetResponse();
                APIResponseReply reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
                
                if (reply_flag == APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR)
                {
                    TopMenuScript.Active(true);
                    BlackOutEquip.SetActive(false);
                    sm.ReplaceState(idx, DialogState, null, new DialogParam("ただいまメンテナンス中です", true ));
                    yield break;
                }
                else if (reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS)
                {
                    TopMenuScript.Active(true);
                    BlackOutEquip.SetActive(false);
                    sm.ReplaceState(idx, DialogState, null, new DialogParam("ネットワークの接続に\n失敗しました。\n通信環境の良いところで\nアプリを再起動して下さい", true ));
                    yield break;
                }

                var chara_lst = resp.GetList("chara_list");

                // chara_listが表示できない
                if (chara_lst == null || chara_lst.Count <= 0)
                {
                    // An empty character list closes the black-out and pops without any message.
                    TopMenuScript.Active(true);
                    BlackOutEquip.SetActive(false);
                    sm.PopState(idx);
                    yield break;
                }
                
                // その人の情報をいただいたのでここで保存
                MemberEquipList = chara_lst;
                // The viewed pid decides below whether the battle button shows and whether the
                // accessory is shown by force.
                EquipPid = MemberPid[no];
                
                // キャラ数分の装備情報を格納する配列
                int chara_cnt = chara_lst.Count;
                // The item and target-position arrays are sized to this player's character count,
                // and the move and click code below indexes them by CharaIdx.
                EquipItems = new EquipItem[chara_cnt];
                CharaPosX  = new int[chara_cnt];
                for (int j = 0; j < chara_cnt; j++)
                {
                    // 装備情報の取得
                    EquipItems[j] = new EquipItem();
                    EquipItems[j].gender      = chara_lst[j].GetInt("gender" );
                    EquipItems[j].hair_type   = chara_lst[j].GetInt("hair_type" );
                    EquipItems[j].hair_color  = chara_lst[j].GetInt("hair_color" );
                    EquipItems[j].weapon      = chara_lst[j].GetInt("weapon_id" );
                    EquipItems[j].helmet      = chara_lst[j].GetInt("helmet_id" );
                    EquipItems[j].mask        = chara_lst[j].GetInt("mask_id" );
                    EquipItems[j].armor       = chara_lst[j].GetInt("armor_id" );
                    EquipItems[j].shield      = chara_lst[j].GetInt("shield_id" );
                    EquipItems[j].acce        = chara_lst[j].GetInt("acce_id" );

                    // 生成したキャラクターの状態をリセットしておく
                    Player.ControllerN[j].Anime("idle", "facial_step");
                    Player.ControllerN[j].DestroyAllEffect();
                    // Targets are 600 apart: character 0 at 109, character 1 at -491, character 2
                    // at -1091.
                    CharaPosX[j] = 109 - 600 * j;
                    Player.ObjectN[j].transform.position = new Vector3(CharaPosX[j], -112, 20);
                    Player.ObjectN[j].transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                    // CharaIdx is 0 here, so this shift adds nothing on first entry.
                    Player.ObjectN[j].transform.SetPositionX( Player.ObjectN[j].transform.position.x + 600 * CharaIdx );
                    
                    // 先に服だけ着替えさせ、その後にアニメーションを開始する
                    Player.ControllerN[j].Set(EquipItems[j].gender, 
                                              EquipItems[j].hair_type, 
                                              EquipItems[j].hair_color, 
                                              EquipItems[j].weapon, 
                                              EquipItems[j].helmet,
                                              EquipItems[j].mask, 
                                              EquipItems[j].armor, 
                                              EquipItems[j].shield, 
                                              EquipItems[j].acce, 
                                              false, 
                                              false);
                    // The controllers are dressed first and scaled to match the object's 0.55
                    // scale; the animation is restarted only after the assets load.
                    Player.ControllerN[j].Scale(0.55f, true);
                }
                
                // キャラの着替えが終わったので、それまで待つ
                yield return StartCoroutine(AssetBundleManager.WaitRoutine());

                // アニメーションはここで更新
                for (int j = 0; j < chara_cnt; j++)
                {
                    // Restarts the idle animation now that the new equipment assets are in.
                    Player.ControllerN[j].Anime("idle", "facial_step");
                }
                
                // Waits 0.5 seconds before the characters are made visible.
                yield return new WaitForSeconds(0.5f);

                // 表示
	            for (int j = 0; j < chara_cnt; j++)
	            {
	                // Characters are activated only after dressing and the animation restart.
	                Player.ControllerN[j].Active(true);
	                Player.ControllerN[j].FacialCommon();
	            }
                
                TopMenuScript.Active(true);

                // Stops the list from scrolling while the characters are shown.
                Scroller.Invalid_all = true;
                
                // トップへ戻るを共通関数からトップへ戻る
                TopMenuScript.SetButtonBackHookOneShot(()=>
                                                       {
                    // The back-button hook runs once; it undoes this state's display, hides
                    // character controllers 0 to 2 and pops back to the list.
                    SePlay.Play(5);
                    BlackOutEquip.SetActive(false);
                    Scroller.Invalid_all = false;
                    EquipUiTop.SetActive(false);
                    for (int j = 0; j < 3; j++)
                    {
                        Player.ControllerN[j].Active(false);
                    }
                    sm.PopState(idx);
                });

                // 装備ボタンを出して、装備名を代入
                EquipUiTop.SetActive(true);
                
                // Shows the battle button only when the viewed player is not the user.
                BattleButton.SetActive((EquipPid != Player.Pid));
                // Passing true when viewing the user's own characters forces the accessory to be
                // shown.
                SetMemberEquipText(CharaIdx, EquipPid == Player.Pid);
                
                // 左右矢印の表示・非表示
                if (CharaIdx + 1 < chara_cnt)
                {
                    // The right arrow shows when a character exists after CharaIdx, and the left
                    // one when CharaIdx is above 0.
                    ArrowRight.SetActive(true);
                }
                else
                {
                    ArrowRight.SetActive(false);
                }
                if (CharaIdx > 0)
                {
                    ArrowLeft.SetActive(true);
                }
                else
                {
                    ArrowLeft.SetActive(false);
                }
            }
        }
        
        // 装備したキャラの移動を行う
	    for (int j = 0; j < CharaPosX.Length; j++)
	    {
	        // Runs on every call and moves each character a fifth of the way to its target: from
	        // 709 toward 109 gives (109 + 2836) / 5 = 589.
	        float calc_x = (CharaPosX[j] + Player.ObjectN[j].transform.position.x * 4) / 5;
	        Player.ObjectN[j].transform.SetPositionX(calc_x);
	    }
                
        // クリック判定
        GameObject obj = Clicker.Get();
        if (obj == null)
        {
            yield break;
        }
        
        // 右ボタン
        if (obj == ArrowRight)
        {
            // The right arrow is shown only while a next character exists, so CharaIdx stays
            // within EquipItems.
            SePlay.Play(6);
            CharaIdx++;
            SetMemberEquipText(CharaIdx, EquipPid == Player.Pid);

            for (int j = 0; j < CharaPosX.Length; j++)
            {
                // Every target moves 600 to the right for each step, so the selected character
                // aims at 109: with CharaIdx 1, character 0 aims at 709 and character 1 at 109.
                CharaPosX[j] = 109 - 600 * j + CharaIdx * 600;
            }
            
            // 左右矢印の表示・非表示
            if (EquipItems.Length > (CharaIdx + 1) )
            {
                // Right stays visible only while another character follows; left is always shown
                // after a step right.
                ArrowRight.SetActive(true);
            }
            else
            {
                ArrowRight.SetActive(false);
            }
            ArrowLeft.SetActive(true);
        }
                    
        // 左ボタン
        if (obj == ArrowLeft)
        {
            SePlay.Play(6);
            CharaIdx--;
            SetMemberEquipText(CharaIdx, EquipPid == Player.Pid);

            for (int j = 0; j < CharaPosX.Length; j++)
            {
                // Targets move back by 600 when CharaIdx goes down, by the same formula as the
                // right arrow.
                CharaPosX[j] = 109 - 600 * j+ CharaIdx * 600;
            }
            
            // 左右矢印の表示・非表示
            if (CharaIdx > 0)
            {
                ArrowLeft.SetActive(true);
            }
            else
            {
                ArrowLeft.SetActive(false);
            }
            // After a step left a character to the right exists, so the right arrow is always
            // shown.
            ArrowRight.SetActive(true);
        }
        
        // 装備ボタンの壁ボタン 
        // [ARMOR]
        if (obj == ButtonArmor && EquipItems[CharaIdx].armor >= 0)
        {
            // Only the first matching branch runs, and an item button whose id is negative falls
            // through without effect.
            SePlay.Play(4);
            sm.PushState(idx, MemberEquipDetailState, null, EquipItems[CharaIdx].armor);
        }
        // [WEAPON]
        else if (obj == ButtonWeapon && EquipItems[CharaIdx].weapon >= 0)
        {
            SePlay.Play(4);
            sm.PushState(idx, MemberEquipDetailState, null, EquipItems[CharaIdx].weapon);
        }
        // [SHIELD]
        else if (obj == ButtonShield && EquipItems[CharaIdx].shield >= 0)
        {
            SePlay.Play(4);
            sm.PushState(idx, MemberEquipDetailState, null, EquipItems[CharaIdx].shield);
        }
        // [HELMET]
        else if (obj == ButtonHelmet && EquipItems[CharaIdx].helmet >= 0)
        {
            SePlay.Play(4);
            sm.PushState(idx, MemberEquipDetailState, null, EquipItems[CharaIdx].helmet);
        }
        // [MASK]
        else if (obj == ButtonMask && EquipItems[CharaIdx].mask >= 0)
        {
            SePlay.Play(4);
            sm.PushState(idx, MemberEquipDetailState, null, EquipItems[CharaIdx].mask);
        }
        // [ACCESSARY]
        else if (obj == ButtonAcce && EquipItems[CharaIdx].acce >= 0)
        {
            SePlay.Play(4);
            sm.PushState(idx, MemberEquipDetailState, null, EquipItems[CharaIdx].acce);
        }
        // [BATTLE]
        else if (obj == BattleButton)
        {
            SePlay.Play(4);
            // Hands the viewed player's full character list to the battle scene before the change;
            // the none-state then stops this state from running further.
            BattleData.SetupBridgeData(MemberEquipList);
            SceneChange ("13_Battle");
            sm.PushNoneState(idx);
        }
    }
    
    // 装備アイテムを表示
    void SetMemberEquipText(int idx, bool is_acce_force = false)
    {
        // idx is the character index, and each text is the item name that CardMaster gives for
        // that character's equipment id.
        EquipWeapon.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].weapon);
        EquipShield.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].shield);
        EquipArmor.GetComponent<TextMesh>().text  = CardMaster.GetName(EquipItems[idx].armor);
        EquipHelmet.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].helmet);
        EquipMask.GetComponent<TextMesh>().text   = CardMaster.GetName(EquipItems[idx].mask);

        // アクセサリ。自分であっても、見えなくする設定がされていると見えなくする
        if( Player.IsEquipAcceDispOff == false || is_acce_force == true ) 
        {
			// The accessory name and button show when the player's hide setting is off or when
			// is_acce_force is true.
			EquipAcce.GetComponent<TextMesh>().text   = CardMaster.GetName(EquipItems[idx].acce);
            ButtonAcce.SetActive(true);
        }
        else
        {
			// Otherwise the name becomes "?" and its button is hidden, so it cannot open the
			// detail state.
			EquipAcce.GetComponent<TextMesh>().text   = "?";
            ButtonAcce.SetActive(false);
        }
    }
    
    // 装備詳細ステート
    void MemberEquipDetailState(int idx, uint loop, object dlv)
    {
        // Shows one item's detail window over the equipment view and pops back to it when the
        // window is closed.
        StartCoroutine(_MemberEquipDetailState(idx, loop, dlv));
    }

    IEnumerator _MemberEquipDetailState(int idx, uint loop, object dlv)
    {
        using(sm.Bind(idx))  
        {
            // 初回画面表示
            if (loop == 0)
            {
                // 詳細表示でないなら何もしない
                if (dlv == null)
                {
                    yield break;
                }

                // dlv is the boxed item id from the equipment buttons; a null or negative id
                // leaves the state doing nothing on its first call.
                Int32 item_id = (Int32)dlv;
                if (item_id < 0)
                {
                    yield break;
                }
                SetBlackOut(true, true);
                
                // ダミー部分
                ItemDetailCtrl.gameObject.SetActive (false);
                
                // ダミー値を使ってアイテム詳細を表示させる
                ItemDetailCtrl.Set(item_id, 1, 0, false, true);
                // The window is filled while still inactive and shown only after the asset wait,
                // so it appears complete.
                ItemDetailCtrl.SetDummyParameterDetail();
                
				yield return StartCoroutine(AssetBundleManager.WaitRoutine());
				
                ItemDetailCtrl.gameObject.SetActive (true);
                // Zooms the window in once its assets have loaded.
                ItemDetailCtrl.gameObject.animation.Play ("Window_zoom_in");
            }
            
            // クリック判定
            GameObject obj = Clicker.Get();
            if (obj == null)
            {
                yield break;
            }
            
            // [中央の詳細閉じるボタン]
            if (obj == ItemDetailCtrl.ItemDetailButtonCancel)
            {
                // Cancel zooms the window out, hides the black-out and pops back to the equipment
                // state.
                SePlay.Play(5);
                CloseController cc = ItemDetailCtrl.gameObject.GetComponent<CloseController>();
                cc.Close("Window_zoom_out");
                SetBlackOut(false, false);
                sm.PopState(idx);
                yield break;
            }
        }
    }
    
    /// <summary>
    /// Shows or hides the black-out; is_front chooses Z 30, otherwise Z 3.
    /// </summary>
    void SetBlackOut(bool mode_show, bool is_front = false)
    {
        BlackOut.SetActive(mode_show);
        if (is_front)
        {
            BlackOut.transform.SetPositionZ(30F);
        }
        else
        {
            BlackOut.transform.SetPositionZ(3F);
        }
    }
    
    /// <summary>
    /// Every scene change from this screen animates both fade-in and fade-out.
    /// </summary>
    void SceneChange(string scene_name)
    {
        // フェードイン、フェードアウト両方アニメーションさせる
        PerformSceneChange (scene_name, true, true);
    }
    
    // UIWebviewをすぐに消す
    void OnDisable()
    {
        // The web view's GameObject is destroyed here, and the reference is cleared so it is not
        // used again.
        if (WebViewComp != null)
        {
            Destroy(WebViewComp.gameObject);
            WebViewComp = null;
        }
    }
}
