/*
 * Runs the arena screen. Start shows the tab text for the current entry state and waits for asset
 * bundles. It then builds one page of member cells, runs the bonus-time banner and warns when a
 * character's equipped WP is over the room limit. Update polls Clicker each frame and routes taps
 * to paging, tab switching, battles, the equipment viewer and dialogs. The flags IsSetupEnd,
 * IsMemberChange, IsBattleStart and IsMemberEquipMode decide which taps it accepts. A battle
 * coroutine posts to the server, fills the BattleData bridge arrays for both teams and changes
 * scene. NowPage, IsBattleAfter and the maintenance fields are static, so they keep their values
 * when the scene is loaded again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InArena : SceneBase
{
    public GameObject TopMenuObject;
    /// <summary>
    /// Cached from TopMenuObject in Start. The top menu is turned off during setup and while member
    /// equipment loads, and turned back on once the screen can take input.
    /// </summary>
    TopMenu TopMenuScript;

    public GameObject ArenaList;		// 大会参加メンバーのスクロールリスト

    public GameObject TabNext;
    public GameObject TabNextFrame;     // 前後のページ切り替え時に開くフレーム
	public GameObject TabNextButtonNext;	// 次のページへの進むボタン
	public GameObject TabNextButtonBack;	// 前のページへ戻るボタン
	/// <summary>
	/// While this is true, Update ignores tab taps, page buttons and the member battle buttons. It
	/// also ignores the equipment viewer's arrows.
	/// </summary>
	bool IsMemberChange;						// ページ切り替え中はtrue

    /// <summary>
    /// -1 means no page has been shown yet, and _Setup1stViewPage then picks the page holding the
    /// player's own entry. It is static, so returning to the scene reopens the last page shown.
    /// </summary>
    private static int NowPage = -1;
    /// <summary>
    /// Prefab for a member row while entry is open (Arena.IsEntry true). ArenaMemberCloseCell is
    /// used for result rows once entry has closed.
    /// </summary>
    public GameObject ArenaMemberOpenCell;
    public GameObject ArenaMemberCloseCell;
    /// <summary>
    /// The up to five cells built for the current page, indexed by row on the page. A null slot
    /// marks the end of a short page, and the loops in Update stop or skip there.
    /// </summary>
    GameObject[] ArenaObject = new GameObject[5];
    /// <summary>
    /// Thumbnail hit areas taken from each cell's controller, at the same index as ArenaObject.
    /// Update maps a tap on ThumbHit[i] to member index NowPage * 5 + i.
    /// </summary>
    GameObject[] ThumbHit = new GameObject[5];

    //--------------------------------新ランキングに準拠したモノたち
    public GameObject ArenaDetail;
    public GameObject ArenaDetailName;
	public GameObject ArenaDetailStripOpen;
	public GameObject ArenaDetailStripClose;
	public GameObject ArenaDetailStripCloseBar;
    public GameObject ArenaDetailResultRank;
    public GameObject ArenaDetailButtonEntry;
	public GameObject ArenaDetailButtonEntryOff;
	public GameObject ArenaDetailOpenTime;
    public GameObject ArenaDetailCloseTime;
    public GameObject ArenaDetailComment;
	public GameObject ArenaDetailTypeSolo;
	public GameObject ArenaDetailTypeParty;
    public GameObject ArenaDetailLastHour;
    public GameObject ArenaDetailLastMinute;
    public GameObject ArenaDetailTimeOver;
    public GameObject ArenaBonusDetail;		// ボーナスタイム説明
    public GameObject ArenaBonusButtonCancel;
    public GameObject ArenaTabOpenText;						// 「エントリー状態」のテキスト
	public GameObject ArenaTabCloseText;						// 「大会結果」のテキスト
	public GameObject ArenaTabButtonOn1;						// リストのボタン(ON)
	public GameObject ArenaTabButtonOn2;						// 戦績ボタン(ON)
	public GameObject ArenaTabButtonOff1;						// リストのボタン(OFF)
	public GameObject ArenaTabButtonOff2;						// 戦績のボタン(OFF)
	
	public GameObject ArenaBonusEffect;
	public GameObject ArenaBonusTop;
	public GameObject ArenaBonusMinute;
	public GameObject ArenaBonusSecond;
	public GameObject ArenaBonusBlackOut;

	public GameObject ArenaDialogTop;
	public GameObject ArenaDialogButtonMsg;
	public GameObject ArenaDialogButtonCancel;
	public GameObject ArenaDialogButtonFrame;
	public GameObject ArenaDialogButtonItem;
	public GameObject ArenaDialogButtonShop;
	public GameObject ArenaDialogButtonDecide;
	public GameObject ArenaDialogText1;
	public GameObject ArenaDialogBlackOut;
	
	public GameObject AllArenaBattleButton;           // アリーナ全員バトルボタン
	public GameObject AllArenaBattleButtonText;       // アリーナ全員バトルボタンのテキスト
	public GameObject AllArenaBpButtonText;           // アリーナ全員バトルボタンのBPなしテキスト
	
	public GameObject ArenaDetailMemberMax;
	public GameObject ArenaDetailMemberMaxString;
	
	public GameObject QuestDialogTop;
	public GameObject QuestDialogButtonMsg;
	public GameObject QuestDialogButtonCancel;
	public GameObject QuestDialogButtonFrame;
	public GameObject QuestDialogButtonItem;
	public GameObject QuestDialogButtonShop;
	public GameObject QuestDialogButtonDecide;
	public GameObject QuestDialogText1;
	public GameObject QuestDialogBlackOut;
	
	public GameObject ArenaDetailMemberNumText;       // アリーナエントリー人数
	public GameObject ArenaBonusTextObject;
	

    //--------------------------------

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
    /// The player's own pinned row under the Grandprix rule. It is built once, on the first page
    /// build, and is reused rather than destroyed on later page changes. It stays null under other
    /// rules.
    /// </summary>
    private GameObject ArenaObjectMe;
    /// <summary>
    /// Thumbnail hit area of the pinned own row. Tapping it opens the player's own equipment.
    /// </summary>
    private GameObject ThumbHitMe;

    /// <summary>
    /// Taken from ArenaList in Start. Its Invalid_all flag switches scrolling off during page
    /// builds, detail setup and the equipment view, and Limit_y_max bounds how far the list
    /// scrolls.
    /// </summary>
    private ScrollController Scroller;

	/// <summary>
	/// Update returns at once until Start has finished every setup step.
	/// </summary>
	bool IsSetupEnd = false;

    /// <summary>
    /// Set before a battle request coroutine starts so that Update drops every later tap. It is
    /// cleared again only when the request fails or the server declines it.
    /// </summary>
    bool IsBattleStart = false;
    /// <summary>
    /// Read and cleared at the end of Start. While it is true, the WP limit warning is skipped for
    /// that visit.
    /// </summary>
    public static bool IsBattleAfter = false;
    /// <summary>
    /// The maintenance notice opens only when both values are 1. Start then clears MainteNoticeAct
    /// so the notice shows once, while MainteNoticeFlag stays set.
    /// </summary>
    public static int MainteNoticeFlag = 0;
    public static int MainteNoticeAct = 0;
    /// <summary>
    /// Parsed by _OpenMainteNoticeDialog with the exact pattern yyyy-MM-dd HH:mm:ss.
    /// </summary>
    public static string MainteTime;

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// The row count of one page. The page math in Update and _ChangeMemberList also uses a literal
    /// 5, so both must change together.
    /// </summary>
    const int ONE_PAGE_MEMBER = 5;
    /// <summary>
    /// SLIDE_TYPE_NEXT and SLIDE_TYPE_BACK pick which side cells and the page frame slide in from
    /// and out to.
    /// </summary>
    const int SLIDE_TYPE_NEXT = 0;
    const int SLIDE_TYPE_BACK = 1;
    
    /// <summary>
    /// While true, Update eases the preview characters toward CharaPosX and handles only the
    /// equipment viewer's taps before returning.
    /// </summary>
    bool IsMemberEquipMode = false;
    /// <summary>
    /// Index into EquipItems of the character shown in the equipment viewer. It is reset to 0 each
    /// time the viewer opens.
    /// </summary>
    int CharaIdx = 0;
    EquipItem[] EquipItems;
    /// <summary>
    /// One character's appearance and six equipment ids, read from a chara_list entry. An id below
    /// 0 means an empty slot, and Update then ignores taps on that slot's button.
    /// </summary>
    internal class EquipItem
    {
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
    /// <summary>
    /// Target x position of each preview character. It is set to 109 - 600 * i + 600 * CharaIdx, so
    /// the shown character sits at x 109. With CharaIdx 1, three characters target 709, 109 and
    /// -491.
    /// </summary>
    int[] CharaPosX;
    /// <summary>
    /// Pid sent by _FollowMember. It stays -1 unless the viewed member can be followed.
    /// </summary>
    int EquipPid = -1;
    bool IsFollowing = false;

    /// <summary>
    /// Setup runs in a fixed order. The screen is hidden and the tabs are set, then the prize list
    /// is prepared and asset bundles are awaited. After the fade-out, the first page and the bonus
    /// time are built before the top menu and Update are turned on. The WP check comes last so its
    /// dialog opens over a finished screen.
    /// </summary>
    IEnumerator Start()
    {
        SceneChangeBg.SetActive(true);
        Player.HideGameObject();
		TopMenuScript = TopMenuObject.GetComponent<TopMenu>();
		TopMenuScript.Active( false);
        
        // Music index 2 is started only if it is not already playing, so a track that is already
        // running keeps going across scene changes.
        if( SceneBase.SoundPlay.isPlayingIndex() != 2 )
        {
            SceneBase.SoundPlay.Play( 2 );
        }

        //------------------------------------新ランキングにのっとった処理

        Scroller = ArenaList.GetComponent<ScrollController>();

        // The win streak is reset each time the arena screen opens.
        Battle.StreakWins = 0;

		// While entry is open, the status text is shown instead of the result text. Under the
		// Grandprix rule the all-member battle button is also shown, with one of two labels chosen
		// by whether BP is left.
		if( Arena.IsEntry == true )
		{
			this.ArenaTabOpenText.SetActive( true);
			this.ArenaTabCloseText.SetActive( false);
			
            if( Arena.SelectInfo.Rule == ArenaRule.Grandprix )
            {
                if( Player.NowBp > 0 )
                {
                    this.AllArenaBattleButtonText.SetActive( true);
                    this.AllArenaBpButtonText.SetActive( false);
                }
                else
                {
                    this.AllArenaBattleButtonText.SetActive( false);
                    this.AllArenaBpButtonText.SetActive( true);
                }
                this.AllArenaBattleButton.SetActive( true);
            }
		} else {
			this.ArenaTabOpenText.SetActive( false);
			this.ArenaTabCloseText.SetActive( true);
		}

		// A battle request left over from an earlier visit must not block taps on this one.
		IsBattleStart = false;

        // メンテのいきなり通知フラグが立ってたら、メンテダイアログだす
        if( MainteNoticeFlag == 1 && MainteNoticeAct == 1 )
        {
            // Only the act flag is cleared, so a later visit does not show the same notice again
            // while the notice flag itself stays set.
            MainteNoticeAct = 0;
            OpenMainteNoticeDialog(MainteTime);
        }
        
        // ArenaDetailをシーン移動して最初の1回だけ生成するので、
        // 内部をここで調整しておく
        var detailObj = ArenaDetail.transform.Find("Arena_detail").gameObject;
        // Both Find calls must match the child names in the detail prefab. A missing child makes
        // Find return null, and .gameObject then throws.
        var prizeListObj = detailObj.transform.Find("Prize_list").gameObject;
        PrizeListController.getInstance().ApplyPrizeList(prizeListObj, ArenaDetail, BlackOut);

        // すべてのアセットバンドル読み込み終わるまで
        yield return StartCoroutine(AssetBundleManager.WaitRoutine());
        // The detail panel is hidden only after the bundles it needs have loaded. It opens later
        // through the result tab.
        ArenaDetail.SetActive(false);

        SceneBase.Loading1.SetActive(false);
        SceneBase.Loading2.SetActive(false);

        // The fade animation is given 0.2 s before the cover object is turned off.
        SceneChangeBg.animation.Play( "Default_fadeout");
        yield return new WaitForSeconds(0.2f);
        SceneChangeBg.SetActive(false);
        // The first page is built before the bonus banner, so the banner opens over a filled list.
        yield return StartCoroutine(_Setup1stViewPage());
        yield return StartCoroutine(_SetupBonusTime());

        TopMenuScript.Active( true );

        // The WP check runs only when the screen is not being shown again after a battle.
        if( IsBattleAfter == false )
        {
            // A negative WpLimit turns the check off.
            if( Arena.SelectInfo.WpLimit >= 0 )
            {
                // Solo rooms (Type 0) check only the first character. Party rooms check every
                // character the player has.
                int max = Player.CharacterNum;
                if( Arena.SelectInfo.Type == 0 )
                {
                    max = 1;
                }

                bool is_wp_over = false;
                List<int> wp_lst = new List<int>();
                for( int i=0; i<max; i++ )
                {
                    int wp = 0;
                    // Six equipment slots per character. An index below 0 in EquipCardIndex, or a
                    // card id below 0, counts as an empty slot and adds nothing.
                    for( int j=0; j<6; j++ )
                    {
                        int card_id = -1;
                        // The guard matters in solo rooms, where max is 1 even if the player has
                        // no characters. That character then totals 0 WP.
                        if( i < Player.CharacterNum )
                        {
                            int idx = Player.EquipCardIndex[i,j];
                            if( idx >= 0 )
                            {
                                card_id = Player.CardId[idx];
                            }
                        }

                        if( card_id < 0 )
                        {
                            continue;
                        }

                        wp += CardMaster.GetCardWp( card_id );
                    }

                    // Example: WpLimit 100 and slots worth 40 and 70 give 110, so this character
                    // is over the limit.
                    if( wp > Arena.SelectInfo.WpLimit )
                    {
                        is_wp_over = true;
                    }

                    // Every character's total is kept, including those within the limit. The
                    // dialog picks out the ones that are over by comparing again.
                    wp_lst.Add( wp );
                }

                if( is_wp_over == true )
                {
                    // The warning appears only while the room is not closed.
                    if( Arena.SelectInfo.IsClosed == 0 )
                    {
                        OpenWpLimitOverDialog(wp_lst.ToArray());
                    }
                }
            }
        }
        // Cleared here so that only the visit straight after a battle skips the check.
        IsBattleAfter = false;

        // From here on Update handles input.
        IsSetupEnd = true;
    }
    
    /// <summary>
    /// Builds the opening page without the close or slide-out steps and then waits 0.7 s, so Start
    /// does not go on while the cells are still sliding in.
    /// </summary>
    IEnumerator _Setup1stViewPage()
    {
        {
            int page = NowPage;

            // NowPageがマイナス === 最初の画面
            if( page == -1 )
            {
                // Linear search for the player's own entry. Example: the player at member index 12
                // gives page 12 / 5 = 2. If the player is not listed, page stays -1, and
                // _ChangeMemberList clamps it to 0 and logs.
                for (int i = 0; i < Arena.MemberNum; i++) {
                    if (Arena.Member[i].Id == Player.Pid) {
                        page = i / ONE_PAGE_MEMBER;
                        break;
                    }
                }
            }

            // 最初の画面
            IEnumerator coroutine = _ChangeMemberList(page, SLIDE_TYPE_NEXT, true );
            // With is_1st set, the page build skips the close animation and cell destruction,
            // since no cells exist yet.
            yield return StartCoroutine(coroutine);
        }

        yield return new WaitForSeconds(0.7f);
    }
    
	/// <summary>
	/// Runs only while entry is open. The first bonus of an entry refills BP, draws a point
	/// multiplier and saves it under BTPM. A pending BonusStart starts the timer for BonusTermSec
	/// and shows the effect for 3 s. While the timer runs, the multiplier is shown in the banner.
	/// </summary>
	IEnumerator _SetupBonusTime()
	{
		if( Arena.IsEntry == false )
		{
			yield break;
		}
		
		float multi = 0;
		// The first-bonus path runs once per grant, because IsFirstBonus is set to 0 and
		// BonusStart hands the start over to the next block.
		if( Arena.IsFirstBonus > 0 &&
			Arena.IsFirstBonusActive > 0 && 
			Arena.IsEntry == true )
		{
			Arena.BonusStart = true;
			Arena.IsFirstBonus = 0;
			Player.NowBp = Player.MaxBp;
			Arena.BonusPointMulti = calcBonusTimeRate();
			// The multiplier is also saved under BTPM, so a reload of the scene shows the same
			// value instead of drawing a new one.
			DataMgr.SetFloat( "BTPM", Arena.BonusPointMulti );
		}
		
		if( Arena.BonusStart == true )
		{
			Player.SendLog("bonus time start");
            // StartAndPause sets the term without letting it run. The Resume call below starts the
            // countdown, and the state is saved in between.
            Player.ArenaBonusTimer.StartAndPause( Arena.BonusTermSec );
			Player.SaveArenaBonusTimer();
			SceneBase.SePlay.Play( 15 );
			
			ArenaBonusEffect.SetActive( true);
			Arena.BonusStart = false;
			yield return new WaitForSeconds(3);
			ArenaBonusEffect.SetActive( false );
		}
		// Resume runs on every visit, and it resumes a timer that _BattleStart or
		// _BattleStartGranPrix paused before the battle scene.
		Player.ArenaBonusTimer.Resume();
		if(	Player.ArenaBonusTimer.IsEnd() == false )
		{
			// A multiplier of 0 in memory is restored from BTPM. If BTPM is also 0 or less, a new
			// value is drawn and saved.
			if( Arena.BonusPointMulti == 0)
			{
				multi = DataMgr.GetFloat( "BTPM", false );
				if( multi <= 0 )
				{
					Arena.BonusPointMulti = calcBonusTimeRate();
					DataMgr.SetFloat( "BTPM", Arena.BonusPointMulti );
				}
				else
				{
					Arena.BonusPointMulti = multi;
				}
			}
			
			TextMesh textMesh = this.ArenaBonusTextObject.GetComponent<TextMesh>();
			// The banner text must contain a '/', because tempString[1] is read. The '/' is
			// replaced by the multiplier and the text on each side is kept.
			string[] tempString = textMesh.text.Split('/');
			
			// The multiplier is cut to one decimal. Example: 1.37 becomes 13.7, is floored to 13
			// and divided back to 1.3.
			multi = Arena.BonusPointMulti;
			multi *= 10;
			multi = Mathf.Floor( multi );
			multi /= 10;
			
			textMesh.text = string.Empty + tempString[0] + string.Empty + multi + string.Empty + tempString[1];
							
			// One frame passes after the text change before the banner is turned on and its IN
			// animation plays from the head.
			yield return 1;
						
			this.ArenaBonusTop.SetActive( true );
			ExtensionAnimation.PlayHead( this.ArenaBonusTop.animation,  "06_03_04_Bonus_win_IN");
						
		} else {
			// Once the timer has ended, the saved multiplier is zeroed, so the next bonus draws a
			// new one.
			DataMgr.SetFloat( "BTPM", 0);
		}
	}
	
    /// <summary>
    /// Per-frame work. It refreshes the bonus countdown and keeps the Grandprix tab bar and battle
    /// button labels in step. It eases the equipment preview, then dispatches at most one tapped
    /// object. Several early returns decide which taps are taken: an unfinished setup, a pending
    /// battle, no tap, the equipment viewer, a page change or an open blackout.
    /// </summary>
    void Update()
    {
        if (!IsSetupEnd)
        {
            return;
        }
        
        if (!Player.ArenaBonusTimer.IsEnd())
        {
            // Remaining seconds are split into minutes and zero-padded seconds. Example: 125 shows
            // as 2 and 05.
            int time = Player.ArenaBonusTimer.GetRemaininingTimeInt();
            string minute = string.Empty + (time / 60);
            string second = ((time % 60) < 10) ? "0" + (time % 60) : string.Empty + (time % 60);
            ArenaBonusMinute.GetComponent<TextMesh>().text = string.Empty + minute;
            ArenaBonusSecond.GetComponent<TextMesh>().text = string.Empty + second;
        } else
        {
            // When the timer has ended and the banner is still active, the closing animation is
            // started.
            if (ArenaBonusTop.activeSelf == true)
            {
                CloseArenaBonus();
            }
        }

        //------------------------------------新ランキングにのっとった処理
        
        if( Arena.SelectInfo.Rule == ArenaRule.Grandprix )
        {
            // Under Grandprix the page tab bar follows the scroller 5 units below it, and stops at
            // 54 once the scroller is above 59. Example: scroller y 30 puts the bar at 25.
            if( 59 < this.Scroller.transform.position.y )
            {
                TabNext.transform.SetPositionY( 54f);
            } else {
                TabNext.transform.SetPositionY( Scroller.transform.position.y - 5);
            }
            // While the list is shown, the all-member battle labels follow entry state and BP each
            // frame, so a BP change elsewhere shows without a rebuild.
            if( this.ArenaDetail.activeSelf == false )
            {
                if (!Arena.IsEntry)
                {
                    this.AllArenaBattleButton.SetActive(false);
                    this.AllArenaBpButtonText.SetActive(false);
                    this.AllArenaBattleButtonText.SetActive(false);
                }
                else
                {
                    if (Player.NowBp > 0)
                    {
                        this.AllArenaBattleButtonText.SetActive(true);
                        this.AllArenaBpButtonText.SetActive(false);
                    }
                    else
                    {
                        this.AllArenaBattleButtonText.SetActive(false); this.AllArenaBpButtonText.SetActive(true);
                    }
                }
            }
        }
        
        if( IsMemberEquipMode == true )
        {
            // Each frame moves every character a fifth of the way to its target. Example: from 109
            // toward 709, the next x is (709 + 109 * 4) / 5 = 229.
            for( int i=0; i<CharaPosX.Length; ++i )
            {
                var x_to = (CharaPosX[i] + Player.ObjectN[i].transform.position.x*4) / 5;
                Player.ObjectN[i].transform.SetPositionX( x_to );
            }
        }
        
        // While a battle request is pending, no tap is handled.
        if (IsBattleStart == true)
        {
            return;
        }

        // Clicker.Get gives the object tapped this frame, or null when there was none.
        GameObject obj = Clicker.Get();
        if (obj == null)
        {
            return;
        }
        
        // In the equipment viewer only its own controls and dialog closes are handled, and the
        // return below stops list taps from reaching the list behind. Arrow taps are ignored while
        // a page change is running.
        if( IsMemberEquipMode == true && IsMemberChange == false )
        {
            if( obj == ArrowRight )
            {
                SceneBase.SePlay.Play(6);
                // The right arrow moves one character on and shifts every target 600 to the right.
                // It is hidden when CharaIdx reaches the last entry of EquipItems.
                ++CharaIdx;
                SetMemberEquipText(CharaIdx);
                for( int j=0; j<CharaPosX.Length; ++j )
                {
                    CharaPosX[j] = 109 + (-600 * j) + (CharaIdx * 600);
                }
                if( EquipItems.Length == (CharaIdx+1) )
                {
                    ArrowRight.SetActive(false);
                } else {
                    ArrowRight.SetActive(true);
                }
                ArrowLeft.SetActive(true);
            }
            if( obj == ArrowLeft )
            {
                SceneBase.SePlay.Play(6);
                // The left arrow moves back one character and is hidden at index 0. The right
                // arrow is shown again because a next character now exists.
                --CharaIdx;
                SetMemberEquipText(CharaIdx);
                for( int j=0; j<CharaPosX.Length; ++j )
                {
                    CharaPosX[j] = 109 + (-600 * j) + (CharaIdx * 600);
                }
                if( CharaIdx > 0 )
                {
                    ArrowLeft.SetActive(true);
                } else {
                    ArrowLeft.SetActive(false);
                }
                ArrowRight.SetActive(true);
            }
            // Each equipment button opens the item detail only when that slot holds an id of 0 or
            // more.
            if( obj == ButtonArmor && EquipItems[CharaIdx].armor >= 0 )
            {
                SceneBase.SePlay.Play(4);
                OpenMemberEquipDetail( EquipItems[CharaIdx].armor );
            }
            else if( obj == ButtonWeapon && EquipItems[CharaIdx].weapon >= 0 )
            {
                SceneBase.SePlay.Play(4);
                OpenMemberEquipDetail( EquipItems[CharaIdx].weapon );
            }
            else if( obj == ButtonShield && EquipItems[CharaIdx].shield >= 0 )
            {
                SceneBase.SePlay.Play(4);
                OpenMemberEquipDetail( EquipItems[CharaIdx].shield );
            }
            else if( obj == ButtonHelmet && EquipItems[CharaIdx].helmet >= 0 )
            {
                SceneBase.SePlay.Play(4);
                OpenMemberEquipDetail( EquipItems[CharaIdx].helmet );
            }
            else if( obj == ButtonMask && EquipItems[CharaIdx].mask >= 0 )
            {
                SceneBase.SePlay.Play(4);
                OpenMemberEquipDetail( EquipItems[CharaIdx].mask );
            }
            else if( obj == ButtonAcce && EquipItems[CharaIdx].acce >= 0 )
            {
                SceneBase.SePlay.Play(4);
                OpenMemberEquipDetail( EquipItems[CharaIdx].acce );
            }
            else if( obj == FollowButton )
            {
                SceneBase.SePlay.Play(4);
                FollowMember();
            }
            else if( obj == ArenaDialogButtonCancel)
			{
				SceneBase.SePlay.Play( 5);
				this.CloseArenaDialog();
			}
            else if(obj == ArenaBonusButtonCancel)
			{
				SceneBase.SePlay.Play( 5);
				var closeCtrl = this.ArenaBonusDetail.GetComponent<CloseController>();
				closeCtrl.Close( "Window_zoom_out");
				this.BlackOut.SetActive( false);
			}

            return;
        }
        
        // A tap on the own pinned row shows the player's own equipment. com_id is -1 there, and
        // is_followed keeps its default of 1, so no follow button appears.
        if( obj == ThumbHitMe )
        {
            OpenMemberEquip( (int)Player.Pid, -1);
        }
        // The loop stops at the first empty slot. The member index is NowPage * 5 + i, so slot 3
        // on page 2 is member 13.
        for( int i=0; i<ArenaObject.Length; i++ ){
            if( ArenaObject[i] == null ) break;
            if( obj == ThumbHit[i] ){
                int index = NowPage * 5 + i;
                TMember mdata = Arena.Member[index];
                OpenMemberEquip( mdata.Id, mdata.ComId, mdata.IsFollowed);
            }
        }
        if( obj == ArenaDialogButtonCancel)
		{
			SceneBase.SePlay.Play( 5);
			this.CloseArenaDialog();
		}
		if( obj == QuestDialogButtonCancel)
		{
			SceneBase.SePlay.Play( 4);
			this.CloseEmptyBp();
		}
        
        // The frame button on the arena dialog under Grandprix, or on the quest dialog under other
        // rules, goes to the item menu when either listed item is held. Otherwise it goes to the
        // item shop.
        if(    (obj == ArenaDialogButtonFrame && Arena.SelectInfo.Rule == ArenaRule.Grandprix)
            || (obj == QuestDialogButtonFrame && Arena.SelectInfo.Rule != ArenaRule.Grandprix))
        {
			SceneBase.SePlay.Play( 4);
			if( ItemMaster.GetItemNum(100002) > 0 ||
				ItemMaster.GetItemNum(100003) > 0 )
			{
				SceneChange( "03_ItemMenu", true );
			} else {
				SceneChange( "07_ShopItem", true );
			}
        }
		// Closes the item detail window that _OpenMemberEquipDetail opened, with its zoom-out, and
		// lifts the blackout.
		if(obj == ArenaBonusButtonCancel)
		{
			SceneBase.SePlay.Play( 5);
			var closeCtrl = this.ArenaBonusDetail.GetComponent<CloseController>();
			closeCtrl.Close( "Window_zoom_out");
			this.BlackOut.SetActive( false);
		}
    
        //------------------------------------新ランキングにのっとった処理
        
        if( IsMemberChange == true || BlackOut.activeSelf == true )
        {
            return;
        }
        // The prize list is checked first. A result of 0 or more means it took the tap, and
        // nothing else reacts to it.
        if(PrizeListController.getInstance().CheckClick(obj, SceneBase.SePlay, BlackOut, ArenaBonusDetail) >= 0)
        {
            return;
        }
        // The list tab acts only when it is not already selected and the detail panel's animation
        // has stopped, so a fast double tap cannot switch in the middle of a transition.
        if( obj == ArenaTabButtonOff1 &&
			this.ArenaTabButtonOn1.activeSelf == false)
		{
			if(ArenaDetail.transform.Find("Arena_detail").animation.isPlaying == false)
			{
				SceneBase.SePlay.Play( 6);
				this.ArenaTabButtonOn1.SetActive( true);
				this.ArenaTabButtonOn2.SetActive( false);
				this.OpenMemberList( SLIDE_TYPE_NEXT);
                // Under Grandprix the pinned own row plays its open animation again together with
                // the page cells.
                if( Arena.SelectInfo.Rule == ArenaRule.Grandprix && this.ArenaObjectMe != null )
				{
					var me = this.ArenaObjectMe.GetComponent<ArenaMemberController>();
					me.OpenR();
				}
			}	
		}  else if( obj == ArenaTabButtonOff2 &&
					this.ArenaTabButtonOn2.activeSelf == false)
        {
			// With more than one page of members, the switch to the detail tab waits until the
			// first cell's leaderboard animation has stopped.
			var tab_anime = false;
			if(5 < Arena.MemberNum){
				tab_anime = ArenaObject[0].transform.Find("Arena_leaderboards").animation.isPlaying;
			}
			
			if(tab_anime == false)
			{
				SceneBase.SePlay.Play( 6);
				this.ArenaTabButtonOn1.SetActive( false);
				this.ArenaTabButtonOn2.SetActive( true);
				this.OpenArenaDetail();
                if( Arena.SelectInfo.Rule == ArenaRule.Grandprix )
				{
					this.SetMeAndTabAnimation(true);
				}
			}
        } else if( obj == this.TabNextButtonNext &&
					(NowPage + 1) * ONE_PAGE_MEMBER < Arena.MemberNum)
		{
			SceneBase.SePlay.Play( 6);
            if( Arena.SelectInfo.Rule == ArenaRule.Grandprix )
			{
				this.SetMeAndTabAnimation(false);
			}
            ChangeMemberList(NowPage + 1, SLIDE_TYPE_NEXT);
        } else if(obj == this.TabNextButtonBack &&
				  0 < NowPage)
        {
			SceneBase.SePlay.Play( 6);
            if( Arena.SelectInfo.Rule == ArenaRule.Grandprix )
			{
				this.SetMeAndTabAnimation(false);
			}
			ChangeMemberList(NowPage - 1, SLIDE_TYPE_BACK);
		}
        
        // The all-member battle button is ignored while the list is being dragged. If entry has
        // closed, the tap only hides the button. Otherwise it starts a Grandprix battle when BP is
        // left, or opens the BP shortage dialog.
        if( obj == AllArenaBattleButton  && GetMove() == false && IsBattleStart == false )
        {
            SceneBase.SePlay.Play( 4);
            if( Arena.IsEntry == false )
            {
                this.AllArenaBattleButton.SetActive(false);
                this.AllArenaBpButtonText.SetActive(false);
                this.AllArenaBattleButtonText.SetActive(false);
            } else {
                if( Player.NowBp > 0 )
                {
                    BattleStartGrandPrix();
                } else {
                    OpenEmptyBp();
                }
            }
        }
    
        // Each row's battle button acts only for a member with CantFight 0, and only when no drag,
        // BP dialog or pending battle is in the way. The opponent ids are written to Battle before
        // the request starts.
        for (int i = 0; i < 5; i++)
        {
            if (ArenaObject[i] == null) continue;
            {
                ArenaMemberController mbr_ctl = ArenaObject[i].GetComponent<ArenaMemberController>();
                if (mbr_ctl.ArenaMemberCantFight == 0)
                {
                    if (obj == mbr_ctl.ArenaMemberButton && GetMove() == false && QuestDialogTop.activeSelf == false && IsBattleStart == false)
                    {
                        SceneBase.SePlay.Play(4);
                        if (Player.NowBp > 0)
                        {
                            Battle.ArenaMemberId = mbr_ctl.ArenaMemberId;
                            Battle.ArenaMemberComId = mbr_ctl.ArenaMemberComId;
                            BattleStart(mbr_ctl);
                        }
                        else
                            OpenEmptyBp();
                    }
                }
            }
        }
    }

    //------------------------------------新ランキングにのっとった処理

	private void OpenMemberList( int type)
    {
        this.ArenaList.SetActive(true);
		this.ArenaDetail.SetActive(false);
		if( Arena.SelectInfo.Rule == ArenaRule.Grandprix )
		{
            // Under Grandprix, ArenaObjectMe must already exist. _ChangeMemberList creates it
            // before it calls this method.
            ArenaMemberController ctl = ArenaObjectMe.GetComponent<ArenaMemberController>();
			ctl.ArenaMemberStar.SetActive(false);
            this.AllArenaBattleButton.SetActive(true);
			
			this.TabNextButtonNext.SetActive( true);
			this.TabNextButtonBack.SetActive( true);

            if( Arena.IsEntry == false )
            {
                this.AllArenaBattleButton.SetActive(false);
                this.AllArenaBpButtonText.SetActive(false);
                this.AllArenaBattleButtonText.SetActive(false);
            } else {
                // 自分の名前のタブは常に表示ですが、そこだけはバトルボタンを消す
                if( Player.NowBp > 0 )
                {
                    // The own row never shows a battle button. Only the all-member button label
                    // changes with BP.
                    ctl.ArenaMemberButton.SetActive(false);
                    this.AllArenaBattleButtonText.SetActive(true);
                    this.AllArenaBpButtonText.SetActive(false);
                } else {
                    ctl.ArenaMemberButton.SetActive(false);
                    this.AllArenaBattleButtonText.SetActive(false);
                    this.AllArenaBpButtonText.SetActive(true);
                }
            }
            this.ArenaObjectMe.SetActive(true);
		}
        this.AnimationMemberListOpen( type);
		
        this.TabNext.SetActive( true);
        this.TabNextFrame.SetActive( true);
        if( type == SLIDE_TYPE_NEXT )
        {
            this.TabNextFrame.animation.Play("Default_slide_In_R");
        } else {
            this.TabNextFrame.animation.Play("Default_slide_In_L");
        }
		
		this.TabNextButtonBack.SetActive( true);
		this.TabNextButtonNext.SetActive( true);
		
		// Page 0 hides the back button. Example for the next button: 10 members on page 1 gives (1
		// + 1) * 5 = 10, which is not below 10, so next is hidden.
		if( NowPage == 0)
		{
			this.TabNextButtonBack.SetActive( false);
		}
		if(  (NowPage + 1) * ONE_PAGE_MEMBER >= Arena.MemberNum)
		{
			this.TabNextButtonNext.SetActive( false);
		}
	}

	/// <summary>
	/// Starts a page change without waiting for it. IsMemberChange blocks list input until the
	/// change has finished.
	/// </summary>
	private void ChangeMemberList(int page, int next_back_type, bool is_1st = false)
    {
        StartCoroutine( _ChangeMemberList(page, next_back_type, is_1st ));
	}
    
	/// <summary>
	/// Rebuilds the cells for one page. Scrolling is switched off and IsMemberChange is set first.
	/// Unless is_1st is set, the old cells are animated out, destroyed and their bundles cleared.
	/// The Grandprix own row is created once, new cells are built, the scroll limits are
	/// recomputed, and the list is opened with the slide direction given.
	/// </summary>
	IEnumerator _ChangeMemberList(int page, int next_back_type, bool is_1st)
	{
        // A negative page is clamped to 0 and logged together with the room id.
        if( page < 0 )
        {
            page = 0;
            Player.SendLog( "Arena page is minus ! room_id="+Arena.SelectInfo.RoomId );
        }
		
        Scroller.Invalid_all = true;		// スクロールを無効化
        ArenaList.SetActive(true);		// リストを表示状態に
        IsMemberChange = true;
        // NowPage is updated before any yield, so Update's index math already points at the new
        // page during the change.
        NowPage = page;
        
        if( is_1st == true )
        {
            TabNext.SetActive(false);
        } else {
            TabNext.SetActive(true );

            AnimationMemberListClose(next_back_type);	// 一度セルを消す時のアニメーション
            if( Arena.SelectInfo.Rule != ArenaRule.Grandprix )
            {
                // ページ切り替えアニメ開始
                if (next_back_type == SLIDE_TYPE_NEXT )
                {
                    // Outside Grandprix, the page frame slides out on the side opposite to where
                    // the next page will come in. Each frame is yielded until the animation stops,
                    // and a further 0.3 s follows before the cells are destroyed.
                    TabNextFrame.animation.Play("Default_slide_Out_L");
                } else {
                    TabNextFrame.animation.Play("Default_slide_Out_R");
                }
                while( TabNextFrame.animation.isPlaying )
                {
                    yield return 1;
                }
                TabNextFrame.SetActive(false);
                
                yield return new WaitForSeconds(0.3f);
            }
            
			// すべてのアセットバンドル読み込み終わるまで
			yield return AssetBundleManager.WaitRoutine();
			
            // Old cells are destroyed and their slots nulled together with ThumbHit, so later
            // loops treat the page as empty until new cells exist.
            for (int i = 0; i < 5; i++){
                if (ArenaObject[i] != null ){
                    Destroy( ArenaObject[i] );
                    ArenaObject[i] = null;
					ThumbHit[i] = null;
                }
            }
            
            // Bundles are cleared only after the cells that used them are gone. One frame then
            // passes so the destruction takes effect.
            AssetBundleManager.Clear();
            
            yield return 1;
        }
        
        is_1st = false;
        
        int member_max = 0;
        
        // 自分のアリーナメンバーの生成
        
        if( Arena.SelectInfo.Rule != ArenaRule.Grandprix )
        {
            // Outside Grandprix the list is moved back to the top, because rows there are placed
            // at fixed y values.
            ArenaList.transform.SetPositionY(0);
        }

        if( Arena.SelectInfo.Rule == ArenaRule.Grandprix )
        {
            ArenaMemberController ctl = null;
            var pos = new Vector3(0f,44f,-70f);
            
            // The own row uses the open cell while entry is open and the close cell afterwards. If
            // it already exists, it is only looked up again, so its contents stay as first set.
            if( Arena.IsEntry == true )
            {
                if( this.ArenaObjectMe == null ){
                    this.ArenaObjectMe = Instantiate(this.ArenaMemberOpenCell, pos, Quaternion.identity) as GameObject;
					this.ArenaObjectMe.SetActive( true );
                    this.ArenaObjectMe.transform.parent = this.ArenaList.transform;
                    ctl = this.ArenaObjectMe.GetComponent<ArenaMemberController>();
                    this.ThumbHitMe = ctl.ThumbHitArea;
                    // The own row shows the player's current equipment from EquipData row 0 rather
                    // than the equipment in the member record. The last argument is 0, so the row
                    // is never marked as unable to fight.
                    ctl.SetOpenMember(
                        Arena.MemberMe.Id
                        , Arena.MemberMe.ComId
                        , Arena.MemberMe.Rank
                        , Arena.MemberMe.Name
                        , Arena.MemberMe.Pts
                        , Arena.MemberMe.Gender
						, Arena.MemberMe.HairType
						, Arena.MemberMe.HairColor
                        , Player.EquipData[0, 0]
                        , Player.EquipData[0, 1]
                        , Player.EquipData[0, 2]
                        , Player.EquipData[0, 3]
                        , Player.EquipData[0, 4]
                        , Player.EquipData[0, 5]
                        , 0
                        );
                }else{
                    ctl = this.ArenaObjectMe.GetComponent<ArenaMemberController>();
                }
            } else {
                if( this.ArenaObjectMe == null ){
                    this.ArenaObjectMe = Instantiate(this.ArenaMemberCloseCell, pos, Quaternion.identity) as GameObject;
					this.ArenaObjectMe.SetActive( true );
                    this.ArenaObjectMe.transform.parent = this.ArenaList.transform;
                    ctl = this.ArenaObjectMe.GetComponent<ArenaMemberController>();
                    this.ThumbHitMe = ctl.ThumbHitArea;
                    ctl.SetCloseMember(
                        Arena.MemberMe.Id
                        , Arena.MemberMe.ComId
                        , Arena.MemberMe.Rank
                        , Arena.MemberMe.Name
                        , Arena.MemberMe.Pts
                        , Arena.MemberMe.Gender
                        , Arena.MemberMe.HairType
                        , Arena.MemberMe.HairColor
                        , Player.EquipData[0, 0]
                        , Player.EquipData[0, 1]
                        , Player.EquipData[0, 2]
                        , Player.EquipData[0, 3]
                        , Player.EquipData[0, 4]
                        , Player.EquipData[0, 5] );
                }else{
                    ctl = this.ArenaObjectMe.GetComponent<ArenaMemberController>();
                }
            }
            this.ArenaObjectMe.SetActive(true);
            ctl.OpenR();
        }
        
        for (int i = 0; i < 5; i++){
            // Only members that exist are built. member_max ends as the number of rows on this
            // page, for example 2 on the last page of 12 members.
            if( page * 5 + i < Arena.MemberNum ){
                member_max = i + 1;
                Vector3 pos;
                if( Arena.SelectInfo.Rule == ArenaRule.Grandprix )
                {
                    // Under Grandprix, rows start 56 below the list's current y, leaving room for
                    // the pinned own row, and are 60 apart. Outside Grandprix they start at 44.
                    // The z value rises 0.2 per row so later rows draw in a set order.
                    pos = new Vector3(0f, ArenaList.transform.position.y + 64 - 60 - 60 - i * 60, -70f + i * 0.2f);
                } else {
                    pos = new Vector3(0f, 44 - i * 60, -70f + i*0.2f);
                }
                ArenaMemberController ctl = null;
                int mbr_idx = page * 5 + i;
                if( Arena.IsEntry == true ){
                    ArenaObject[i] = Instantiate(ArenaMemberOpenCell, pos, Quaternion.identity) as GameObject;
					ArenaObject[i].SetActive( true );
                    ctl = ArenaObject[i].GetComponent<ArenaMemberController>();
					ThumbHit[i] = ctl.ThumbHitArea;
                    // The player's own entry in the list also uses current local equipment, with
                    // CantFight 0. Other members use the equipment ids and CantFight value from
                    // their record.
                    if( Arena.Member[mbr_idx].Id == Player.Pid ){
                        ctl.SetOpenMember(
                            Arena.Member[mbr_idx].Id
                            , Arena.Member[mbr_idx].ComId
                            , Arena.Member[mbr_idx].Rank
                            , Arena.Member[mbr_idx].Name
                            , Arena.Member[mbr_idx].Pts
                            , Arena.Member[mbr_idx].Gender
                            , Arena.Member[mbr_idx].HairType
                            , Arena.Member[mbr_idx].HairColor
                            , Player.EquipData[0, 0]
                            , Player.EquipData[0, 1]
                            , Player.EquipData[0, 2]
                            , Player.EquipData[0, 3]
                            , Player.EquipData[0, 4]
                            , Player.EquipData[0, 5]
                            , 0
							);
                    }else{
                        ctl.SetOpenMember(
							Arena.Member[mbr_idx].Id
							, Arena.Member[mbr_idx].ComId
							, Arena.Member[mbr_idx].Rank
							, Arena.Member[mbr_idx].Name
							, Arena.Member[mbr_idx].Pts
							, Arena.Member[mbr_idx].Gender
							, Arena.Member[mbr_idx].HairType
							, Arena.Member[mbr_idx].HairColor
							, Arena.Member[mbr_idx].WeaponId
							, Arena.Member[mbr_idx].HelmetId
							, Arena.Member[mbr_idx].MaskId
							, Arena.Member[mbr_idx].ArmorId
							, Arena.Member[mbr_idx].ShieldId
							, Arena.Member[mbr_idx].AcceId
							, Arena.Member[mbr_idx].CantFight );
                    }
                } else {
                    ArenaObject[i] = Instantiate(ArenaMemberCloseCell, pos, Quaternion.identity) as GameObject;
					ArenaObject[i].SetActive( true );
                    ctl = ArenaObject[i].GetComponent<ArenaMemberController>();
					ThumbHit[i] = ctl.ThumbHitArea;
                    if( Arena.Member[mbr_idx].Id == Player.Pid ){
                        ctl.SetCloseMember(
							Arena.Member[mbr_idx].Id
							, Arena.Member[mbr_idx].ComId
							, Arena.Member[mbr_idx].Rank
							, Arena.Member[mbr_idx].Name
							, Arena.Member[mbr_idx].Pts
							, Arena.Member[mbr_idx].Gender
							, Arena.Member[mbr_idx].HairType
							, Arena.Member[mbr_idx].HairColor
							, Player.EquipData[0, 0]
							, Player.EquipData[0, 1]
							, Player.EquipData[0, 2]
							, Player.EquipData[0, 3]
							, Player.EquipData[0, 4]
							, Player.EquipData[0, 5] );
                    }else{
                        ctl.SetCloseMember(
							Arena.Member[mbr_idx].Id
							, Arena.Member[mbr_idx].ComId
							, Arena.Member[mbr_idx].Rank
							, Arena.Member[mbr_idx].Name
							, Arena.Member[mbr_idx].Pts
							, Arena.Member[mbr_idx].Gender
							, Arena.Member[mbr_idx].HairType
							, Arena.Member[mbr_idx].HairColor
							, Arena.Member[mbr_idx].WeaponId
							, Arena.Member[mbr_idx].HelmetId
							, Arena.Member[mbr_idx].MaskId
							, Arena.Member[mbr_idx].ArmorId
							, Arena.Member[mbr_idx].ShieldId
							, Arena.Member[mbr_idx].AcceId );
                    }
                }
                ArenaObject[i].transform.parent = ArenaList.transform;
            }
        }

        for (int i = 0; i < 5; i++){
            if( page * 5 + i < Arena.MemberNum )
            {
                // New rows are moved 1000 units up while their bundles load, then put back, so
                // half-loaded rows are never seen.
                ArenaObject[i].transform.SetPositionY( ArenaObject[i].transform.position.y + 1000 );
            }
        }
		
		// すべてのアセットバンドル読み込み終わるまで
		yield return StartCoroutine(AssetBundleManager.WaitRoutine());
		
        for (int i = 0; i < 5; i++){
            if( page * 5 + i < Arena.MemberNum )
            {
                ArenaObject[i].transform.SetPositionY( ArenaObject[i].transform.position.y - 1000 );
            }
        }
        
        TabNext.SetActive(true);
        TabNextFrame.SetActive(true);
        // Scroll limit for member_max rows: (member_max - 3) * 60 - 33 + 64. Five rows give 151,
        // and Grandprix adds 120 to make 271. Two rows outside Grandprix give -29, which is
        // clamped to 0, so the list cannot scroll.
        Scroller.Limit_y_max = (member_max - 3) * 60 - 33 + 64;
        if( Arena.SelectInfo.Rule == ArenaRule.Grandprix )
        {
            // Under Grandprix the tab bar is placed from the list's current y. Outside Grandprix
            // it goes 60 units below the last row, for example 55 - 5 * 60 = -245 for a full page.
            if (ArenaList.transform.position.y > 59 )
            {
                TabNext.transform.SetPositionY( 59 - ArenaList.transform.position.y - 5f );
            } else {
                TabNext.transform.SetPositionY( ArenaList.transform.position.y + 55 - 60);
            }
            Scroller.Limit_y_max += 120;
        }else{
            TabNext.transform.SetPositionY(55 - member_max * 60);
            Scroller.Limit_y_max = (member_max - 3) * 60 - 33 + 64;
        }
        if (Scroller.Limit_y_max < 0)
            Scroller.Limit_y_max = 0;
        
        
        // ページ切り替えアニメ
        this.OpenMemberList( next_back_type );
        // The list is unlocked only after OpenMemberList has started the slide-in animations.
        IsMemberChange = false;
            
        Scroller.Invalid_all = false;
    }

	/// <summary>
	/// Shows the detail tab. Scrolling is held off while the panel is filled. Under Grandprix the
	/// pinned row, the page frame and the all-member button are hidden. The panel then gets the
	/// type badge, either the open strip or the closed strip with the final rank, the name, times,
	/// rules, member limit and remaining time.
	/// </summary>
	private void OpenArenaDetail()
	{
		this.Scroller.Invalid_all = true;
		if( Arena.SelectInfo.Rule == ArenaRule.Grandprix )
		{
			this.TabNextFrame.SetActive( false);
			if( this.ArenaObjectMe != null )
			{
				this.ArenaObjectMe.SetActive( false);
				this.AllArenaBattleButton.SetActive( false);
			}
		}

        this.ArenaList.SetActive(false);
        this.ArenaDetail.SetActive(true);
        this.ArenaDetailStripOpen.SetActive(true);
        this.ArenaDetailStripClose.SetActive(false);
        this.ArenaDetailButtonEntry.SetActive(false);
        this.ArenaDetailButtonEntryOff.SetActive(false);
        // Grandprix shows no solo or party badge and no entry count. Other rules show the solo
        // badge for Type 0 and the party badge otherwise.
        if( Arena.SelectInfo.Rule == ArenaRule.Grandprix )
        {
            this.ArenaDetailTypeSolo.SetActive(false);
            this.ArenaDetailTypeParty.SetActive(false);
            this.ArenaDetailMemberNumText.SetActive(false);
        } else if( Arena.SelectInfo.Type == 0 )
        {
            this.ArenaDetailTypeSolo.SetActive(true);
            this.ArenaDetailTypeParty.SetActive(false);
        }else{
            this.ArenaDetailTypeSolo.SetActive(false);
            this.ArenaDetailTypeParty.SetActive(true);
        }
        
        
		
		     // After entry has closed, the result strip takes the place of the open strip and
		     // shows the player's final rank.
		     if( Arena.IsEntry == false)
		     {
		     this.ArenaDetailStripOpen.SetActive( false);
		     this.ArenaDetailStripClose.SetActive( true);
		     this.ArenaDetailStripCloseBar.SetActive( true);
		     
		     this.ArenaDetailResultRank.GetComponent<TextMesh>().text = string.Empty + Arena.SelectInfo.MyRank;
		     }
		
        this.ArenaDetailName.GetComponent<TextMesh>().text = Arena.SelectInfo.Name;
        this.ArenaDetailOpenTime.GetComponent<TextMesh>().text  = Arena.SelectInfo.OpenTime;
        this.ArenaDetailCloseTime.GetComponent<TextMesh>().text = Arena.SelectInfo.CloseTime;
        // RuleText is indexed by the rule's integer value and TypeText by Type. Both arrays must
        // hold an entry for every value a room can have.
        this.ArenaDetailComment.GetComponent<TextMesh>().text = 
			"大会ルール  " + Arena.RuleText[(int)(Arena.SelectInfo.Rule)]
			+ "\n参加形式      " + Arena.TypeText[Arena.SelectInfo.Type]
            + "\n部屋人数";
        // MemberMax 999999 shows a fixed word in place of a number. That label is moved to local x
        // 1 to fill the space left by the empty number.
        if( Arena.SelectInfo.MemberMax == 999999 )
        {
            this.ArenaDetailMemberMax.GetComponent<TextMesh>().text = string.Empty;
            this.ArenaDetailMemberMaxString.GetComponent<TextMesh>().text = "全員";
            this.ArenaDetailMemberMaxString.transform.SetLocalPositionX( 1 );
        } else {
            this.ArenaDetailMemberMax.GetComponent<TextMesh>().text = string.Empty + Arena.SelectInfo.MemberMax;
        }
        
		// Time over is shown only when both hours and minutes are 0 or less. Otherwise both values
		// are shown, even when one of them is 0.
		if(Arena.SelectInfo.LastHour <= 0 &&
		   Arena.SelectInfo.LastMinute <= 0 )
		{
			this.ArenaDetailTimeOver.SetActive( true );
			this.ArenaDetailLastHour.SetActive( false );
			this.ArenaDetailLastMinute.SetActive( false );
		} else {
			this.ArenaDetailTimeOver.SetActive( false );
			this.ArenaDetailLastHour.GetComponent<TextMesh>().text = string.Empty + Arena.SelectInfo.LastHour;
			this.ArenaDetailLastMinute.GetComponent<TextMesh>().text = string.Empty + Arena.SelectInfo.LastMinute;
		}

		this.Scroller.Invalid_all = false;
	}
	
//--------------------------------------------
    
    void CloseArenaBonus()
    {
		StartCoroutine( _CloseArenaBonus());
    }
    
	/// <summary>
	/// Shows 00:00 at once, plays the banner's out animation and hides the banner after 0.5 s.
	/// </summary>
	IEnumerator _CloseArenaBonus()
	{
        ArenaBonusMinute.GetComponent<TextMesh>().text = "00";
        ArenaBonusSecond.GetComponent<TextMesh>().text = "00";
        
        ArenaBonusTop.animation.Play("06_03_04_Bonus_win_Out");
        yield return new WaitForSeconds(0.5f);

        ArenaBonusTop.SetActive( false );
	}

    /// <summary>
    /// Reports whether the list is being dragged. It reports false while the scroller is not yet
    /// set, so taps before Start has cached it are not blocked.
    /// </summary>
    public bool GetMove()
    {
        bool ret = false;
        if( this.Scroller != null )
        {
            ret = Scroller.isMoved;
        }
        return ret;
    }

    /// <summary>
    /// Every scene change from this screen passes true as the third argument of PerformSceneChange.
    /// </summary>
    private void SceneChange(string scene_name, bool flag = false)
    {
        PerformSceneChange(scene_name, flag, true);
    }

	/// <summary>
	/// Draws a bonus multiplier from the room size and the player's own rank, between
	/// BonusLimit_Min and BonusLimit_Max.
	/// </summary>
	private static float calcBonusTimeRate()
	{
		float rate_min = Arena.BonusLimit_Min;
		float rate_max = Arena.BonusLimit_Max;
		
		float wide_max = (float)Arena.MemberNum;
		float wide_my = (float)Arena.MemberMe.Rank;
		
		return calcBonusTimeRate(wide_max, wide_my, rate_min, rate_max);
	}
	
	
	/// <summary>
	/// Skews a uniform draw by rank. Ranks in the top half are pushed toward rate_min and ranks in
	/// the bottom half toward rate_max. The push grows with distance from the middle rank, up to an
	/// exponent of 9. Example with entry 10, min 1 and max 2, and a draw of 0.5: rank 1 gives 1.0,
	/// rank 5 gives 1.5 and rank 10 gives 2.0.
	/// </summary>
	private static float calcBonusTimeRate(float entry, float my_rank, float rate_min, float rate_max)
	{
		var emphasis_passive = 8f;
		var center = entry / 2f;
		// The float form of Random.Range includes both 0 and 1.
		var rand = UnityEngine.Random.Range(0f, 1f);
		
		// An empty room would give a centre of 0 and a division by zero below, so the centre is
		// raised to 1.
		if(center <= 0)
		{
			center = 1f;
		}
		
		float abilitt, rate;
		if(my_rank <= center)
		{
			// A centre of 1, from 2 members, would make the divisor 0. It is set to 1, which gives
			// rank 1 a weight of 0.
			var dividend =  center - 1f;
			//0割をなくす
			if(dividend == 0)
			{
				dividend = 1f;
			}
			var a = (center - 1f - (my_rank - 1f)) / dividend;
			abilitt = (a * emphasis_passive) + 1f;
			// A weight of 1 (rank 1) gives exponent 9, so 0.5 ^ 9 is about 0.002 and the rate
			// stays close to rate_min. A weight of 0 (rank at the centre) gives a linear draw.
			rate = Mathf.Pow(rand, abilitt) * (rate_max - rate_min) + rate_min + 0.04f;
		} else {
			// Below the centre the weight grows from 0 to 1 at the last rank. 1 - rand ^ exponent
			// then pushes the rate toward rate_max.
			var a = (my_rank - center) / center;
			abilitt = (a * emphasis_passive) + 1f;
			rate = ((1f - Mathf.Pow(rand, abilitt)) * (rate_max - rate_min) + rate_min) + 0.04f;
		}
		
		// The result is floored to one decimal after the 0.04 added above. Example: 1.97 becomes
		// 2.01 and is kept as 2.0.
		return Mathf.Floor(rate * 10) / 10f;
	}
	
	/// <summary>
    /// メンテナンスの事前通知ダイアログを表示
	/// </summary>
	private void OpenMainteNoticeDialog( string timestr )
	{
		StartCoroutine( _OpenMainteNoticeDialog(timestr));
	}

    private IEnumerator _OpenMainteNoticeDialog(string timestr)
    {
        // MainteTime must match the exact pattern. Otherwise ParseExact throws before any part of
        // the dialog is shown.
        DateTime dt = DateTime.ParseExact(timestr, "yyyy-MM-dd HH:mm:ss", null);
        
        // The dialog opens 0.1 s later, with only its text, and shows the date as month, day, hour
        // and minute.
        yield return new WaitForSeconds(0.1f);
		this.ArenaDialogBlackOut.SetActive( true );
		this.ArenaDialogTop.SetActive( true );
		this.ArenaDialogTop.animation.Play("Window_zoom_in");
		
        this.ArenaDialogButtonMsg.SetActive( false );
        this.ArenaDialogText1.SetActive( true );
        this.ArenaDialogText1.GetComponent<TextMesh>().text = dt.ToString("MM月dd日HH時mm分")+"より、\nメンテナンスを行います。";
        this.ArenaDialogButtonDecide.SetActive( false );
        this.ArenaDialogButtonShop.SetActive( false );
        this.ArenaDialogButtonItem.SetActive( false );
    }

	/// <summary>
	/// The message dialogs below share ArenaDialogTop and differ only in their text. Each one shows
	/// the cancel button, hides the message, decide and frame buttons, and turns on the dialog
	/// blackout. Update closes them through CloseArenaDialog.
	/// </summary>
	private void OpenNetworkErrorDialog()
	{
		this.ArenaDialogTop.SetActive( true );
		this.ArenaDialogTop.animation.Play("Window_zoom_in");
		
        this.ArenaDialogButtonCancel.SetActive( true );
        this.ArenaDialogButtonMsg.SetActive( false );
		this.ArenaDialogButtonDecide.SetActive( false );
        this.ArenaDialogText1.GetComponent<TextMesh>().text = "通信に失敗しました\n電波の届く場所で\nリトライして下さい" ;
        this.ArenaDialogButtonFrame.SetActive( false ); 
		this.ArenaDialogBlackOut.SetActive( true );
	}
	
    private void OpenMainteDialog()
    {
		this.ArenaDialogTop.SetActive( true );
		this.ArenaDialogTop.animation.Play("Window_zoom_in");

        this.ArenaDialogButtonCancel.SetActive( true );
        this.ArenaDialogButtonMsg.SetActive( false );
		this.ArenaDialogButtonDecide.SetActive( false );
        this.ArenaDialogText1.GetComponent<TextMesh>().text = "ただいまメンテナンス中です" ;
        this.ArenaDialogButtonFrame.SetActive( false ); 
		this.ArenaDialogBlackOut.SetActive( true );
    }
	
	void OpenNoMemberDialog()
    {
		this.ArenaDialogTop.SetActive( true );
		this.ArenaDialogTop.animation.Play("Window_zoom_in");

        this.ArenaDialogButtonCancel.SetActive( true );
        this.ArenaDialogButtonMsg.SetActive( false );
		this.ArenaDialogButtonDecide.SetActive( false );
        this.ArenaDialogText1.GetComponent<TextMesh>().text = "ユーザーデータが\n存在しませんでした" ;
        this.ArenaDialogButtonFrame.SetActive( false ); 
		this.ArenaDialogBlackOut.SetActive( true );
    }
    
	private void OpenFollowedDialog()
    {
		this.ArenaDialogTop.SetActive( true );
		this.ArenaDialogTop.animation.Play("Window_zoom_in");

        this.ArenaDialogButtonCancel.SetActive( true );
        this.ArenaDialogButtonMsg.SetActive( false );
		this.ArenaDialogButtonDecide.SetActive( false );
        this.ArenaDialogText1.GetComponent<TextMesh>().text = "フォローしました。\n\nフレンドの登録状態は\nフレンドメニューで\n確認できます。" ;
        this.ArenaDialogButtonFrame.SetActive( false ); 
		this.ArenaDialogBlackOut.SetActive( true );
    }
    
	private void OpenCollectDialog()
	{
		this.ArenaDialogTop.SetActive( true );
		this.ArenaDialogTop.animation.Play("Window_zoom_in");

        this.ArenaDialogButtonCancel.SetActive( true );
        this.ArenaDialogButtonMsg.SetActive( false );
		this.ArenaDialogButtonDecide.SetActive( false );
        this.ArenaDialogText1.GetComponent<TextMesh>().text = "ただいま大会結果を\n集計中です。\nしばらくお待ちください。" ;
        this.ArenaDialogButtonFrame.SetActive( false ); 
		this.ArenaDialogBlackOut.SetActive( true );
	}
	
	/// <summary>
	/// Builds one line for each character whose WP total is above the limit, numbered from 1.
	/// Example: totals 80 and 120 with limit 100 add one line for character 2 that reads 120 / 100.
	/// </summary>
	private void OpenWpLimitOverDialog( int[] wp )
	{
		this.ArenaDialogTop.SetActive( true);
		this.ArenaDialogTop.animation.Play( "Window_zoom_in");
		
		this.ArenaDialogButtonCancel.SetActive( true );
		this.ArenaDialogButtonMsg.SetActive( false);
		this.ArenaDialogButtonDecide.SetActive( false );
		this.ArenaDialogButtonFrame.SetActive( false);
		this.ArenaDialogBlackOut.SetActive( true);
		
		var msg = "WPのオーバーしている\nキャラクターがいます。\n";
		// The loop is bounded by both the character count and the array length. A solo room's
		// one-entry array can then be checked safely while the player has more characters.
		for( int i=0; i<Player.CharacterNum && i<wp.Length; ++i )
		{
			if( wp[i] <= Arena.SelectInfo.WpLimit )
			{
				continue;
			}
			
			msg += "\nキャラ" + (i+1) + ": " + wp[i] + " / " + Arena.SelectInfo.WpLimit;
		}
		
		this.ArenaDialogText1.GetComponent<TextMesh>().text = msg ;
	}
	
	void CloseArenaDialog()
	{
		StartCoroutine( _CloseArenaDialog() );
	}
	
	/// <summary>
	/// The blackout is lifted at once. The dialog is turned off 0.3 s later, when its zoom-out has
	/// had time to play.
	/// </summary>
	IEnumerator _CloseArenaDialog()
	{
        this.ArenaDialogTop.animation.Play( "Window_zoom_out" );
		this.ArenaDialogBlackOut.SetActive( false);
		
        yield return new WaitForSeconds(0.3f);
		
        this.ArenaDialogTop.SetActive( false );
	}
	
	/// <summary>
    /// 自分自身の情報をセットアップ
	/// </summary>
	private void SetupPlayerBattleData()
	{
		for( int i=0; i < Player.CharacterNum; ++i)
		{
			BattleData.MaxHpBridge[ i] = Player.HitPoint[ i];
			BattleData.GenderTypeBridge[i] = Player.Gender[i];
			BattleData.HairTypeBridge[i] = Player.HairType[i];
			BattleData.HairColorBridge[i] = Player.HairColor[i];
			BattleData.CharaScaleBridge[i] = 1.0f;
			
			BattleData.EquipIdBridge[i,0] = Player.EquipData[i,0];
			BattleData.EquipIdBridge[i,1] = Player.EquipData[i,1];
			BattleData.EquipIdBridge[i,2] = Player.EquipData[i,2];
			BattleData.EquipIdBridge[i,4] = Player.EquipData[i,4];
			BattleData.EquipIdBridge[i,3] = Player.EquipData[i,3];
			BattleData.EquipIdBridge[i,5] = Player.EquipData[i,5];
			BattleData.EquipLevelBridge[i,0] = Player.EquipLevel[i,0];
			BattleData.EquipLevelBridge[i,1] = Player.EquipLevel[i,1];
			BattleData.EquipLevelBridge[i,2] = Player.EquipLevel[i,2];
			BattleData.EquipLevelBridge[i,4] = Player.EquipLevel[i,4];
			BattleData.EquipLevelBridge[i,3] = Player.EquipLevel[i,3];
			BattleData.EquipLevelBridge[i,5] = Player.EquipLevel[i,5];
			CardMaster.BattleEquip( i, 0, BattleData.EquipIdBridge[i,0]);
			CardMaster.BattleEquip( i, 1, BattleData.EquipIdBridge[i,1]);
			CardMaster.BattleEquip( i, 2, BattleData.EquipIdBridge[i,2]);
			CardMaster.BattleEquip( i, 4, BattleData.EquipIdBridge[i,4]);
			CardMaster.BattleEquip( i, 3, BattleData.EquipIdBridge[i,3]);
			CardMaster.BattleEquip( i, 5, BattleData.EquipIdBridge[i,5]);
			
			BattleData.CharaTypeBridge[ i] = 0;	// キャラクター
            Battle.VsComId[ i ] = -1;
		}
	}

	/// <summary>
    /// キャラクターデータをセットアップ
	/// </summary>
    private int SetupCharaData(int ofs, List< Dictionary<string, object> > ch_lst)
    {
		for( int i=0; i < ch_lst.Count; ++i)
		{
			var ch = (Dictionary<string, object>) ch_lst[i];
			
			int idx = ofs + i;
			BattleData.MaxHpBridge[idx] = ExtensionDictionary.GetInt<string, object>( ch, "hp");
			BattleData.GenderTypeBridge[idx] = ExtensionDictionary.GetInt<string, object>( ch, "gender");
			BattleData.HairTypeBridge[idx] = ExtensionDictionary.GetInt<string, object>( ch, "hair_type");
			BattleData.HairColorBridge[idx] = ExtensionDictionary.GetInt<string, object>( ch, "hair_color");
			BattleData.CharaScaleBridge[idx] = 1.0f;
			
			BattleData.IsHelperBridge[ idx] = ExtensionDictionary.GetInt<string, object>( ch, "is_helper");
			
			BattleData.EquipIdBridge[idx,0] = ExtensionDictionary.GetInt<string, object>( ch, "weapon_id");
			BattleData.EquipIdBridge[idx,1] = ExtensionDictionary.GetInt<string, object>( ch, "helmet_id");
			BattleData.EquipIdBridge[idx,2] = ExtensionDictionary.GetInt<string, object>( ch, "mask_id");
			BattleData.EquipIdBridge[idx,4] = ExtensionDictionary.GetInt<string, object>( ch, "shield_id");
			BattleData.EquipIdBridge[idx,3] = ExtensionDictionary.GetInt<string, object>( ch, "armor_id");
			BattleData.EquipIdBridge[idx,5] = ExtensionDictionary.GetInt<string, object>( ch, "acce_id");
			
			BattleData.EquipLevelBridge[idx,0] = ExtensionDictionary.GetInt<string, object>( ch, "weapon_level");
			BattleData.EquipLevelBridge[idx,1] = ExtensionDictionary.GetInt<string, object>( ch, "helmet_level");
			BattleData.EquipLevelBridge[idx,2] = ExtensionDictionary.GetInt<string, object>( ch, "mask_level");
			BattleData.EquipLevelBridge[idx,4] = ExtensionDictionary.GetInt<string, object>( ch, "shield_level");
			BattleData.EquipLevelBridge[idx,3] = ExtensionDictionary.GetInt<string, object>( ch, "armor_level");
			BattleData.EquipLevelBridge[idx,5] = ExtensionDictionary.GetInt<string, object>( ch, "acce_level");
			CardMaster.BattleEquip( idx, 0, BattleData.EquipIdBridge[idx,0]);
			CardMaster.BattleEquip( idx, 1, BattleData.EquipIdBridge[idx,1]);
			CardMaster.BattleEquip( idx, 2, BattleData.EquipIdBridge[idx,2]);
			CardMaster.BattleEquip( idx, 4, BattleData.EquipIdBridge[idx,4]);
			CardMaster.BattleEquip( idx, 3, BattleData.EquipIdBridge[idx,3]);
			CardMaster.BattleEquip( idx, 5, BattleData.EquipIdBridge[idx,5]);
			
			BattleData.CharaTypeBridge[ idx] = 0;	// キャラクター
            Battle.VsComId[ idx ] = -1;
		}
        
        return ch_lst.Count;
    }

	/// <summary>
    /// COMキャラクターデータをセットアップ
	/// </summary>
	private int SetupComData(int ofs, int com_id, int is_boss_flag=0, int boss_index=0)
	{
		Hashtable data = null;
		
		var com_idx = com_id;
		if( is_boss_flag == 1 )
		{
			com_idx = BigArenaEnemyMaster.SelectEnemyIndex( com_id, boss_index );
			data = BigArenaEnemyMaster.GetEnemyData(com_idx);
		} else {
			data = ArenaEnemyMaster.GetEnemyData( com_id );
		}
		
        // The count starts equal to ofs and becomes 1 when the enemy type is 1 or more. Example:
        // ofs 3 with type 0 fills slots 3, 4 and 5 with copies of the same enemy. Type 1 fills
        // slot 3 only.
        int num = ofs;
        // Enemy values are read through their string form with int.Parse, so every field used must
        // hold an integer.
        int type = int.Parse("" + data["type"]);
		if( type >= 1)
		{
			num = 1;
		}
		for( int i=0; i < num; ++i)
		{
			var idx = i + ofs;
			BattleData.MaxHpBridge[idx] = int.Parse("" + data["hp"] );
			BattleData.GenderTypeBridge[idx] = int.Parse("" + data["gender"] );
			BattleData.HairTypeBridge[idx] = int.Parse("" + data["hair_type"] );
			BattleData.HairColorBridge[idx] = int.Parse("" + data["hair_color"] );
			// Each COM slot takes its helper flag from slot i, the slot at the same place on the
			// player's side.
			BattleData.IsHelperBridge[ idx] = BattleData.IsHelperBridge[i];
			BattleData.CharaScaleBridge[idx] = 1.0f;
			
			BattleData.EquipIdBridge[idx,0] = int.Parse("" + data["weapon"] );
			BattleData.EquipIdBridge[idx,1] = int.Parse("" + data["helmet"] );
			BattleData.EquipIdBridge[idx,2] = int.Parse("" + data["mask"] );
			BattleData.EquipIdBridge[idx,4] = int.Parse("" + data["shield"] );
			BattleData.EquipIdBridge[idx,3] = int.Parse("" + data["armor"] );
			BattleData.EquipIdBridge[idx,5] = int.Parse("" + data["acce"] );
			
			BattleData.EquipLevelBridge[idx,0] = 1;
			BattleData.EquipLevelBridge[idx,1] = 1;
			BattleData.EquipLevelBridge[idx,2] = 1;
			BattleData.EquipLevelBridge[idx,4] = 1;
			BattleData.EquipLevelBridge[idx,3] = 1;
			BattleData.EquipLevelBridge[idx,5] = 1;
			CardMaster.BattleEquip( idx, 0, BattleData.EquipIdBridge[idx,0]);
			CardMaster.BattleEquip( idx, 1, BattleData.EquipIdBridge[idx,1]);
			CardMaster.BattleEquip( idx, 2, BattleData.EquipIdBridge[idx,2]);
			CardMaster.BattleEquip( idx, 4, BattleData.EquipIdBridge[idx,4]);
			CardMaster.BattleEquip( idx, 3, BattleData.EquipIdBridge[idx,3]);
			CardMaster.BattleEquip( idx, 5, BattleData.EquipIdBridge[idx,5]);
			
			BattleData.CharaTypeBridge[ idx] = int.Parse("" + data["type"] );
            // VsComId stores the enemy index that was used. For a boss this is the index chosen
            // from boss_index, not com_id.
            Battle.VsComId[ idx ] = com_idx;
		}
        
        return num;
    }
    
    /// <summary>
    /// IsBattleStart is set before the coroutine starts, so Update drops further taps from this
    /// frame on.
    /// </summary>
    private void BattleStart(ArenaMemberController ctl_vs)
    {
        IsBattleStart = true;
        StartCoroutine(_BattleStart(ctl_vs));
    }
    
    /// <summary>
    /// Battle against one chosen member. It stops the music, fills the player's team and sets
    /// provisional points, then posts the battle request. After a success reply it appends helpers
    /// and the opponent's characters or a COM team, and changes to the battle scene. A failed
    /// request or a declined reply shows a dialog and lifts the block on taps.
    /// </summary>
    private IEnumerator _BattleStart(ArenaMemberController ctl_vs)
    {
		GameObject SoundObject = GameObject.Find("GameSound");
        Sound SoundPlay = SoundObject.GetComponent<Sound>();
		SoundPlay.Stop();

		// Solo rooms start as one against one. Party rooms start with all of the player's
		// characters against three. The team sizes are recomputed below from the server reply.
		if( Arena.SelectInfo.Type == 0 )
		{
			Battle.BattleNum = 2;
			Battle.TeamNum1 = 1;
			Battle.TeamNum2 = 1;
		} else {
        	Battle.BattleNum = Player.CharacterNum + 3;
        	Battle.TeamNum1 = Player.CharacterNum;
        	Battle.TeamNum2 = 3;
		}
        SetupPlayerBattleData();		// 自分のキャラ以下2人の情報をセット
        
        // Provisional points, 200 when the opponent has more points than the player and 100
        // otherwise. A success reply replaces them with its win_point, or 50 if that value is
        // missing.
        if( ctl_vs.MemberPts > Arena.MemberMe.Pts )
        {
            Battle.GetBattlePts = 200;
        } else {
            Battle.GetBattlePts = 100;
        }
        Battle.ArenaMemberId = ctl_vs.ArenaMemberId;
        
        SceneChangeBg.SetActive(true);
        SceneChangeBg.animation.Play("Default_Fadein");
        SceneBase.Loading1.SetActive(true);
        SceneBase.Loading2.SetActive(true);
        
        
        var conn = APIConnecter.Create(Const.HOUND_API_ARENA_BATTLE);
        conn.AddField("pid", "" + Player.Pid);
        conn.AddField("ap_max", Player.MaxAp);
        conn.AddField("ap_now", Player.NowAp);
        conn.AddField("bp_max", Player.MaxBp);
        conn.AddField("bp_now", Player.NowBp);
        conn.AddField("level", Player.Level[0] );
        conn.AddField("target", ctl_vs.ArenaMemberId );
        conn.AddField("rule", (int)Arena.SelectInfo.Rule );
        conn.AddField("type", Arena.SelectInfo.Type );
        
        yield return StartCoroutine(conn.connect());
        
        if (conn.IsError())
        {
            SceneChangeBg.SetActive(false);
            SceneBase.Loading1.SetActive(false);
            SceneBase.Loading2.SetActive(false);
            IsBattleStart = false;
			OpenNetworkErrorDialog();
            yield break;
        }
        
        var resp = conn.GetResponse();
        
        var reply_flag = (APIResponseReply)ExtensionDictionary.GetInt<string, object>(resp, "reply_flag");
        // Any reply other than success removes the loading cover and the battle block first. The
        // branch below then picks the dialog: flag 0 is maintenance, the arena count flag means
        // results are being tallied, and anything else counts as a network error.
        if( reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS )
        {
            SceneChangeBg.SetActive(false);
            SceneBase.Loading1.SetActive(false);
            SceneBase.Loading2.SetActive(false);
            IsBattleStart = false;
        }
        
        if((int)reply_flag == 0)
        {
            OpenMainteDialog();
            yield break;
        } else if(reply_flag == APIResponseReply.RESPONSE_REPLAY_WORN_ARENA_COUNT )
        {
			OpenCollectDialog();
            yield break;
		}else if( reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS )  {
			OpenNetworkErrorDialog();
			yield break;
		}
        
        Battle.GetBattlePts = ExtensionDictionary.GetInt<string, object>(resp, "win_point", 50);
        Battle.AllArenaLosePoint = ExtensionDictionary.GetInt<string, object>(resp, "lose_point", 0);
        Battle.LosePointAlpha = ExtensionDictionary.GetFloat<string, object>(resp, "lose_point_alpha", 0.0f);
        
        Battle.StreakWins = ExtensionDictionary.GetInt<string, object>(resp, "streak_num", 0);
        // Rule 0 keeps no win streak, whatever the server sends.
        if( (int)Arena.SelectInfo.Rule == 0 )
        {
            Battle.StreakWins = 0;
        }
        
        
        Battle.HelperBuddyCnt = ExtensionDictionary.GetInt<string, object>(resp, "buddy_helper_cnt" );
        Battle.HelperFriendCnt = ExtensionDictionary.GetInt<string, object>(resp, "friend_helper_cnt" );
        
		var ch_lst = ExtensionDictionary.GetList<string, object>(resp, "helper_chara_data");
		// Helpers are placed straight after the player's own characters and counted into team 1.
		Battle.TeamNum1 += SetupCharaData( Battle.TeamNum1, ch_lst);
		List<int> hlp_lst = new List<int>();
		for( int i=0; i < ch_lst.Count; ++i)
		{
			var ch = (Dictionary<string, object>) ch_lst[i];
			// Each helper's pid must come as a string, because it is cast to string before it is
			// parsed.
			hlp_lst.Add(int.Parse((string)ch["pid"]));
		}
		Battle.HelperPidList = hlp_lst;
		
		ch_lst = ExtensionDictionary.GetList<string, object>(resp, "vs_chara_data");
		// Real opponent characters are used when the server sends any. Otherwise the opponent's
		// com_id picks a COM team from the master data.
		if(ch_lst != null && ch_lst.Count > 0)
		{
			Battle.TeamNum2 = SetupCharaData( Battle.TeamNum1, ch_lst);
        } else {
            Battle.TeamNum2 = SetupComData( Battle.TeamNum1, ctl_vs.ArenaMemberComId );
        }
		
        Battle.BattleNum = Battle.TeamNum1 + Battle.TeamNum2;
        Battle.BgType = 8;
		
		Player.ArenaBonusTimer.Pause();
		
        // The save counter goes up only on this path before the battle scene.
        DataMgr.AddSaveCnt( 1 );
        
        SceneChange( "13_Battle" );
    }
    
    private void BattleStartGrandPrix()
    {
        IsBattleStart = true;
        StartCoroutine(_BattleStartGranPrix());
    }
    
    /// <summary>
    /// Grandprix battle. The server picks the opponent, so no target is sent and rule is fixed at
    /// 1. The reply gives the opponent pid, com_id, points, a boss flag and a boss battle count.
    /// Team 1 starts from char_cnt in the reply rather than the local character count.
    /// </summary>
    private IEnumerator _BattleStartGranPrix()
    {
		GameObject SoundObject = GameObject.Find("GameSound");
        Sound SoundPlay = SoundObject.GetComponent<Sound>();
		SoundPlay.Stop();
        
        SetupPlayerBattleData();		// 自分のキャラ以下2人の情報をセット
        // Placeholders that the reply values below replace.
        int ArenaMemberId = 0;
        int ArenaMemberComId = 1;
        
        SceneChangeBg.SetActive(true);
        SceneChangeBg.animation.Play("Default_Fadein");
        SceneBase.Loading1.SetActive(true);
        SceneBase.Loading2.SetActive(true);
        
        
        var conn = APIConnecter.Create(Const.HOUND_API_ARENA_BATTLE_GRANDPRIX);
        conn.AddField("pid", "" + Player.Pid);
        conn.AddField("ap_max", Player.MaxAp);
        conn.AddField("ap_now", Player.NowAp);
        conn.AddField("bp_max", Player.MaxBp);
        conn.AddField("bp_now", Player.NowBp);
        conn.AddField("level", Player.Level[0] );
        conn.AddField("rule", 1 );
        
        yield return StartCoroutine(conn.connect());
        
        if (conn.IsError())
        {
            SceneChangeBg.SetActive(false);
            SceneBase.Loading1.SetActive(false);
            SceneBase.Loading2.SetActive(false);
            IsBattleStart = false;
			OpenNetworkErrorDialog();
            yield break;
        }
        
        var resp = conn.GetResponse();
        
        var reply_flag = (APIResponseReply)ExtensionDictionary.GetInt<string, object>(resp, "reply_flag");
        // Failure handling matches _BattleStart. The loading cover and the battle block are lifted
        // first, and then the dialog for the reply flag is shown.
        if( reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS )
        {
            SceneChangeBg.SetActive(false);
            SceneBase.Loading1.SetActive(false);
            SceneBase.Loading2.SetActive(false);
            IsBattleStart = false;
        }
        
        if((int)reply_flag == 0)
        {
            OpenMainteDialog();
            yield break;
		} else if(reply_flag == APIResponseReply.RESPONSE_REPLAY_WORN_ARENA_COUNT )
		{
			OpenCollectDialog();
			yield break;
		}else if( reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS ) {
			OpenNetworkErrorDialog();
			yield break;
		}
        
        ArenaMemberId = ExtensionDictionary.GetInt<string, object>(resp, "member_pid");
        Battle.ArenaMemberId = ArenaMemberId;
        
        ArenaMemberComId = ExtensionDictionary.GetInt<string, object>(resp, "com_id");
        Battle.ArenaMemberComId = ArenaMemberComId;
        
        Battle.AllArenaWinPoint = ExtensionDictionary.GetInt<string, object>(resp, "win_point");
        Battle.AllArenaLosePoint = ExtensionDictionary.GetInt<string, object>(resp, "lose_point");
        int is_boss_flag = ExtensionDictionary.GetInt<string, object>(resp, "is_boss_flag");
        int battle_cnt_boss = ExtensionDictionary.GetInt<string, object>(resp, "battle_cnt_boss");
        
        Battle.StreakWins = ExtensionDictionary.GetInt<string, object>(resp, "streak_num");
        
        // GetBattlePts takes the same win_point as AllArenaWinPoint. Unlike _BattleStart, these
        // reads give no default for a missing win_point.
        Battle.GetBattlePts = ExtensionDictionary.GetInt<string, object>(resp, "win_point");
        Battle.GetBattleLosePts = ExtensionDictionary.GetInt<string, object>(resp, "lose_point", 0);
        
        Battle.HelperBuddyCnt = ExtensionDictionary.GetInt<string, object>(resp, "buddy_helper_cnt" );
        Battle.HelperFriendCnt = ExtensionDictionary.GetInt<string, object>(resp, "friend_helper_cnt" );
        int char_cnt = ExtensionDictionary.GetInt<string, object>(resp, "char_cnt" );
        
        // Helper slots start after the char_cnt slots that the server reports for the player.
        Battle.TeamNum1 = char_cnt;
		var ch_lst = ExtensionDictionary.GetList<string, object>(resp, "helper_chara_data");
		Battle.TeamNum1 += SetupCharaData( Battle.TeamNum1, ch_lst);
		List<int> hlp_lst = new List<int>();
		for( int i=0; i < ch_lst.Count; ++i)
		{
			var ch = (Dictionary<string, object>) ch_lst[i];
			hlp_lst.Add(int.Parse((string)ch["pid"]));
		}
		Battle.HelperPidList = hlp_lst;
		
		ch_lst = ExtensionDictionary.GetList<string, object>(resp, "vs_chara_data");
		if(ch_lst != null && ch_lst.Count > 0)
		{
			Battle.TeamNum2 = SetupCharaData( Battle.TeamNum1, ch_lst);
        } else {
            Quest.ResultBoss = 0;//BIGジャイアントに使われていなければ０である。ので0で初期化する。
            // COM slots start after the helpers, at TeamNum1. The boss flag and
            // the boss battle count select the boss.
            Battle.TeamNum2 = SetupComData( Battle.TeamNum1, ArenaMemberComId, is_boss_flag, battle_cnt_boss );
        }
		
        Battle.BattleNum = Battle.TeamNum1 + Battle.TeamNum2;
        Battle.BgType = 8;
        
        Player.ArenaBonusTimer.Pause();
        
        SceneChange( "13_Battle" );
    }
    
    /// <summary>
    /// Returns at once when the BP dialog is already open, so repeated taps do not restart its
    /// zoom-in. The item button is offered when either listed item count is above 0, and the shop
    /// button otherwise.
    /// </summary>
    private void OpenEmptyBp()
    {
        if (QuestDialogBlackOut.activeSelf)
            return;
        
		this.QuestDialogBlackOut.SetActive( true );
		this.QuestDialogTop.SetActive( true );
		this.QuestDialogTop.animation.Play("Window_zoom_in");

        this.QuestDialogButtonMsg.SetActive( false );
        this.QuestDialogText1.SetActive( true );
        this.QuestDialogText1.GetComponent<TextMesh>().text = "BPが不足しています";
        this.QuestDialogButtonDecide.SetActive( false );
        if( Player.ItemNum[2] > 0 ||  Player.ItemNum[3] > 0 )
        {
            QuestDialogButtonShop.SetActive( false );
            QuestDialogButtonItem.SetActive( true );
        } else {
            QuestDialogButtonShop.SetActive( true );
            QuestDialogButtonItem.SetActive( false );
        }
    }
    
    private void CloseEmptyBp()
    {
        StartCoroutine( _CloseEmptyBp());
    }
    
    /// <summary>
    /// Does nothing when the dialog is not open. Otherwise it also clears the equipment blackout
    /// and hides the dialog 0.2 s after the zoom-out starts.
    /// </summary>
    private IEnumerator _CloseEmptyBp()
    {
        if (!QuestDialogBlackOut.activeSelf)
            yield break;
        
        BlackOutEquip.SetActive(false);
        
        QuestDialogBlackOut.SetActive( false );
        
        QuestDialogTop.animation.Play( "Window_zoom_out" );
        
        yield return new WaitForSeconds(0.2f);
        
        QuestDialogTop.SetActive( false );
    }
    
    /// <summary>
    /// Turns the Animation components of the pinned row's leaderboard child and the page frame on
    /// or off. Page changes pass false and the detail tab passes true.
    /// </summary>
    private void SetMeAndTabAnimation(bool flag)
    {
		if( this.ArenaObjectMe != null )
		{
			(this.ArenaObjectMe.transform.Find("Arena_leaderboards").animation).enabled = flag;
		}
        if( this.TabNextFrame != null )
		{
			this.TabNextFrame.animation.enabled = flag;
		}
    }
    
    /// <summary>
    /// Slides the page's cells in. Next enters from the right and back from the left. The close
    /// method mirrors this, so cells leave on the side opposite to where the next page comes in.
    /// </summary>
    private void AnimationMemberListOpen( int type)
    {
        for( int i=0; i<5; ++i )
        {
            if( this.ArenaObject[i] != null )
            {
                ArenaMemberController actl = ArenaObject[i].GetComponent<ArenaMemberController>();
                if( type == SLIDE_TYPE_NEXT )
                {
                    actl.OpenR();
                } else {
                    actl.OpenL();
                }
                checkBattleButtonActive(actl);
            }
        }
    }

    /// <summary>
    /// Applies only while entry is open under the Normal2 rule. Fightable members show
    /// ArenaMemberButtonCommon1, and members with CantFight 1 show ArenaMemberButtonCommon0.
    /// </summary>
    private void checkBattleButtonActive(ArenaMemberController ctl)
    {
        if ( Arena.IsEntry == false )
        {
            return;
        }

        if (Arena.SelectInfo.Rule != ArenaRule.Normal2)
        {
            return;
        }
        
        ctl.ArenaMemberButtonCommon0.SetActive(false);
        ctl.ArenaMemberButtonCommon1.SetActive(true);
        
        if (ctl.ArenaMemberCantFight == 1)
        {
            ctl.ArenaMemberButtonCommon0.SetActive(true);
            ctl.ArenaMemberButtonCommon1.SetActive(false);
        }
    }
    
    private void AnimationMemberListClose( int type)
    {
        for( int i=0; i<5; ++i )
        {
            if( this.ArenaObject[i] != null )
            {
                ArenaMemberController actl = ArenaObject[i].GetComponent<ArenaMemberController>();
                if( type == SLIDE_TYPE_NEXT )
                {
                    actl.CloseL();
                } else {
                    actl.CloseR();
                }
            }
        }
    }

    /// <summary>
    /// The is_followed default of 1 means the follow button stays hidden unless a caller passes 0.
    /// </summary>
    void OpenMemberEquip(int pid, int com_id, int is_followed=1)
    {
        StartCoroutine(_OpenMemberEquip(pid, com_id, is_followed));
    }

    /// <summary>
    /// Loads a member's characters into the equipment viewer. A pid above 0 is fetched from the
    /// server, and otherwise three copies of the COM enemy for com_id are built. The player's
    /// preview models are dressed and placed 600 apart, and after the bundles load the viewer
    /// opens. The back button is hooked to close it.
    /// </summary>
    IEnumerator _OpenMemberEquip(int pid, int com_id, int is_followed=1)
    {
        BlackOutEquip.SetActive(true);
        TopMenuScript.Active(false);
        EquipUiTop.SetActive(false);
        CharaIdx = 0;
        List<Dictionary<string, object>> chara_lst;
        if( pid > 0 )
        {
            var conn = APIConnecter.Create(Const.HOUND_API_CHARA_RETRIEVE);
            conn.AddField("pid", "" + Player.Pid);
            conn.AddField("other_pid", "" + pid);
            conn.AddField("is_arena", "1" );
            
            SceneBase.Loading1.SetActive(true);
            SceneBase.Loading2.SetActive(true);
            
            yield return StartCoroutine(conn.connect());

            SceneBase.Loading1.SetActive(false);
            SceneBase.Loading2.SetActive(false);

            // Each failure path turns the top menu back on, clears the blackout and leaves viewer
            // mode off before it shows its dialog.
            if (conn.IsError())
            {
                IsMemberEquipMode = false;
                TopMenuScript.Active(true);
                BlackOutEquip.SetActive(false);
                OpenNetworkErrorDialog();
                yield break;
            }
            
            var resp = conn.GetResponse();
            
            var reply_flag = (APIResponseReply)ExtensionDictionary.GetInt<string, object>(resp, "reply_flag");
            if ((int)reply_flag == 0)
            {
                IsMemberEquipMode = false;
                TopMenuScript.Active(true);
                BlackOutEquip.SetActive(false);
                OpenMainteDialog();
                yield break;
            }
            if ( reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS )
            {
                IsMemberEquipMode = false;
                TopMenuScript.Active(true);
                BlackOutEquip.SetActive(false);
                OpenNetworkErrorDialog();
                yield break;
            }
            chara_lst = ExtensionDictionary.GetList<string, object>(resp, "chara_list");
        } else {
            chara_lst = new List<Dictionary<string, object>>();
            var hash = ArenaEnemyMaster.GetEnemyData(com_id);
            // COM members get three identical entries shaped like the server's chara_list, so the
            // code below reads both in the same way.
            for(int i=0; i<3; ++i)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic["gender"] = hash["gender"];
                dic["hair_type"] = hash["hair_type"];
                dic["hair_color"] = hash["hair_color"];
                dic["weapon_id"] = hash["weapon"];
                dic["helmet_id"] = hash["helmet"];
                dic["mask_id"] = hash["mask"];
                dic["shield_id"] = hash["shield"];
                dic["armor_id"] = hash["armor"];
                dic["acce_id"] = hash["acce"];
                chara_lst.Add(dic);
            }
        }

        // An empty or missing list shows the no-data dialog instead of the viewer.
        if( chara_lst == null || chara_lst.Count <= 0)
        {
            IsMemberEquipMode = false;
            TopMenuScript.Active(true);
            BlackOutEquip.SetActive(false);
            OpenNoMemberDialog();
            yield break;
        }
        
        EquipPid = -1;
        FollowButton.SetActive(false);
        // Follow is offered only for another real player who is not yet followed, and not under
        // Grandprix.
        if( pid > 0 && pid != Player.Pid && is_followed == 0 && Arena.SelectInfo.Rule != ArenaRule.Grandprix )
        {
            EquipPid = pid;
            FollowButton.SetActive(true);
        }
        
		// Solo rooms show only the first character. chara_cnt must not go beyond the player's
		// preview objects, which are indexed the same way.
		int chara_cnt = chara_lst.Count;		// キャラ出す数
		if( Arena.SelectInfo.Type == 0 )
		{
			chara_cnt = 1;
		}
		
        EquipItems = new EquipItem[chara_cnt];
        CharaPosX = new int[chara_cnt];
        for( int i=0; i<chara_cnt; ++i)
        {
            EquipItems[i] = new EquipItem();
            EquipItems[i].gender   = ExtensionDictionary.GetInt<string, object>(chara_lst[i], "gender");
            EquipItems[i].hair_type  = ExtensionDictionary.GetInt<string, object>(chara_lst[i], "hair_type");
            EquipItems[i].hair_color  = ExtensionDictionary.GetInt<string, object>(chara_lst[i], "hair_color");
            EquipItems[i].weapon   = ExtensionDictionary.GetInt<string, object>(chara_lst[i], "weapon_id");
            EquipItems[i].helmet   = ExtensionDictionary.GetInt<string, object>(chara_lst[i], "helmet_id");
            EquipItems[i].mask     = ExtensionDictionary.GetInt<string, object>(chara_lst[i], "mask_id");
            EquipItems[i].armor    = ExtensionDictionary.GetInt<string, object>(chara_lst[i], "armor_id");
            EquipItems[i].shield   = ExtensionDictionary.GetInt<string, object>(chara_lst[i], "shield_id");
            EquipItems[i].acce     = ExtensionDictionary.GetInt<string, object>(chara_lst[i], "acce_id");
            
            Player.ControllerN[i].Anime("idle", "facial_step");
            Player.ControllerN[i].DestroyAllEffect();
            // The first character is placed at x 109 and each later one 600 further left. The
            // arrows then move the whole row in 600 steps.
            CharaPosX[i] = 109 + (-600 * i);
            Player.ObjectN[i].transform.position = new Vector3( CharaPosX[i], -112, 20 );
            Player.ObjectN[i].transform.localScale = new Vector3( 0.55f, 0.55f, 0.55f );
            // CharaIdx was reset to 0 above, so this adds nothing when the viewer opens.
            Player.ObjectN[i].transform.SetPositionX( Player.ObjectN[i].transform.position.x + 600*CharaIdx );
            Player.ControllerN[i].Set( EquipItems[i].gender,  EquipItems[i].hair_type, EquipItems[i].hair_color,
                                      EquipItems[i].weapon, EquipItems[i].helmet, EquipItems[i].mask,
                                      EquipItems[i].armor, EquipItems[i].shield, EquipItems[i].acce, false, false );
            Player.ControllerN[i].Scale( 0.55f, true );
        }

        yield return StartCoroutine(AssetBundleManager.WaitRoutine());

        // The idle animation is applied again once the bundles have loaded. The models are shown
        // after a further 0.5 s.
        for( int i=0; i<chara_cnt; ++i)
        {
            Player.ControllerN[i].Anime("idle", "facial_step");
        }

        yield return new WaitForSeconds(0.5f);

        for( int i=0; i<chara_cnt; ++i)
        {
            Player.ControllerN[i].Active(true);
            Player.ControllerN[i].FacialCommon();
        }
        TopMenuScript.Active( true );
        IsMemberEquipMode = true;
        
        // The list behind stays locked until CloseMemberEquipStatus unlocks it.
        Scroller.Invalid_all = true;

        // The back button closes the viewer once, through a one-shot hook.
        TopMenuScript.SetButtonBackHookOneShot(CloseMemberEquipStatus);
        EquipUiTop.SetActive(true);
        
        SetMemberEquipText(CharaIdx);

        // Solo rooms hide both arrows. Party rooms show right only when another character follows
        // and left only when CharaIdx is above 0.
        if( Arena.SelectInfo.Type == 0 )
        {
            ArrowRight.SetActive(false);
            ArrowLeft.SetActive(false);
        } else {
            if( CharaIdx + 1 < chara_cnt )
            {
                ArrowRight.SetActive(true);
            } else {
                ArrowRight.SetActive(false);
            }
            
            if( CharaIdx > 0 )
            {
                ArrowLeft.SetActive(true);
            }else{
                ArrowLeft.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Closes the viewer and unlocks the list. It hides the first three preview controllers, which
    /// covers every character the viewer can place from a COM or party list of three.
    /// </summary>
    void CloseMemberEquipStatus()
    {
        SceneBase.SePlay.Play(5);
        
        BlackOutEquip.SetActive(false);
        IsMemberEquipMode = false;
        Scroller.Invalid_all = false;

        EquipUiTop.SetActive(false);

        for( int i=0; i<3; ++i )
        {
            Player.ControllerN[i].Active(false);
        }
    }

    /// <summary>
    /// Fills the six equipment names for character idx. When the player has set the accessory
    /// display off, the accessory shows ? and its detail button is hidden.
    /// </summary>
    void SetMemberEquipText( int idx)
    {
        EquipWeapon.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].weapon);
        EquipShield.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].shield);
        EquipArmor.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].armor);
        EquipHelmet.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].helmet);
        EquipMask.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].mask);
        if (!Player.IsEquipAcceDispOff) {
            EquipAcce.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].acce);
            ButtonAcce.SetActive(true);
        }
        else
        {
            EquipAcce.GetComponent<TextMesh>().text = "?";
            ButtonAcce.SetActive(false);
        }
    }

    void OpenMemberEquipDetail(int item_id)
    {
        StartCoroutine(_OpenMemberEquipDetail(item_id));
    }

    /// <summary>
    /// Reuses the ArenaBonusDetail window as an item detail with dummy parameters. The window is
    /// kept hidden until its bundles have loaded, then zooms in. Update's ArenaBonusButtonCancel
    /// branch closes it.
    /// </summary>
    IEnumerator _OpenMemberEquipDetail(int item_id)
    {
        if(item_id < 0)
            yield break;

        BlackOut.SetActive(true);
        ArenaBonusDetail.SetActive(false);

        var ctl = ArenaBonusDetail.GetComponent<ItemDetailController>();
        ctl.Set(item_id, 1, 0, false, true);
        ctl.SetDummyParameterDetail();
        yield return StartCoroutine(AssetBundleManager.WaitRoutine());

        ArenaBonusDetail.SetActive(true);
        ArenaBonusDetail.animation.Play("Window_zoom_in");
    }

    void FollowMember()
    {
        StartCoroutine(_FollowMember());
    }

    /// <summary>
    /// Sends a follow request for EquipPid. The dialog blackout and loading cover are shown during
    /// the request. On success the follow button is hidden and the followed dialog opens. A failure
    /// opens the maintenance or network error dialog.
    /// </summary>
    IEnumerator _FollowMember()
    {
		SceneBase.SePlay.Play(4);

        var conn = APIConnecter.Create(Const.HOUND_API_RELATIONSHIP_FOLLOW);
        conn.AddField("pid", "" + Player.Pid);
        conn.AddField("follow_id", "" + EquipPid );
        
		ArenaDialogBlackOut.SetActive(true);
        SceneBase.Loading1.SetActive(true);
        SceneBase.Loading2.SetActive(true);
        
        // 矢印は非表示にしないと、Guiイベントを発火するので。。。
        bool l_act = ArrowLeft.activeSelf;
        bool r_act = ArrowRight.activeSelf;
        
        ArrowLeft.SetActive(false);
        ArrowRight.SetActive(false);
        
        yield return StartCoroutine(conn.connect());
        
        ArrowLeft.SetActive( l_act );
        ArrowRight.SetActive( r_act );
        
        SceneBase.Loading1.SetActive(false);
        SceneBase.Loading2.SetActive(false);
        ArenaDialogBlackOut.SetActive(false);

        if (conn.IsError())
        {
            OpenNetworkErrorDialog();
            yield break;
        }
        
        var resp = conn.GetResponse();
        
        var reply_flag = (APIResponseReply)ExtensionDictionary.GetInt<string, object>(resp, "reply_flag");
        if ((int)reply_flag == 0)
        {
            OpenMainteDialog();
            yield break;
        }
        if ( reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS )
        {
            OpenNetworkErrorDialog();
            yield break;
        }

        this.FollowButton.SetActive(false);
        this.OpenFollowedDialog();
        yield break;
    }
}
