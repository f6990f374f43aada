/*
 * Runs the home screen. A two-slot state machine, created in Start and ticked from Update, drives
 * it: slot 0 holds the UI flow (startup, idle, notices, bonuses, dialogs, equipment editing) and
 * slot 1 the characters' facial animation. Most UI states are thin methods that start a coroutine
 * under sm.Bind, set things up on their first call (loop 0), then poll clicks each frame and push,
 * replace or pop states to move on. Equipment editing keeps two TPlayerEquip arrays per character:
 * playerEquipNow matches saved data, and playerEquipNew is the preview that card-dock clicks
 * change; the decide handler commits it through EquipSaveCard, and EquipResetCharacter discards
 * it. currentHomeMode selects the character layout from the scale and position tables. While the
 * tutorial is unfinished, clicks in the idle, dialog and equip states are filtered by TutorialHook
 * according to Tutorial.Status.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; //dictionary
using System;
using System.Linq;
using jp.co.quaronex.common;

public partial class Home : SceneBase
{
	/// <summary>
	/// One object per country; InitState activates only the one whose index equals Player.Country.
	/// </summary>
	public GameObject[] FlagContainers;
	public GameObject BlackoutBG;
	public CardDockController CardDockCtrl;
	public CardDetailController CardDetailCtrl;
	public CardDetailTabbedDialogController CardDetailTabbedCtrl;
	public CharacterStatusController CharaStatusCtrl;
	public GameObject BlackOutEquip;
	public GameObject NGUIGameBlock;
	public ItemDetailController ItemDetailCtrl;
	public GameObject BlackOutItemDetail;
	public GameObject ItemDetailCancel;
	public GameObject rankUpObject;
	public GameObject EquipPlayerClick;
	public GameObject EquipArrowLeft;
	public GameObject EquipArrowRight;
	public GameObject EquipFrontTop;
	public GameObject[] EquipFrontCardObjects;
	public GameObject[] EquipFrontButtonObjects;
	public GameObject EquipFrontArrowLeft;
	public GameObject EquipFrontArrowRight;
	public GameObject EquipFrontPlayerClick;

	/// <summary>
	/// Both arrays are sized Player.CharacterNum in Start. This one is replaced by a clone of
	/// playerEquipNew when EquipSaveCard commits.
	/// </summary>
	private TPlayerEquip[] playerEquipNow; //DBの状態
	/// <summary>
	/// Card-dock clicks write clones here as a preview; EquipResetCharacter overwrites the entry
	/// with a clone of playerEquipNow.
	/// </summary>
	private TPlayerEquip[] playerEquipNew; //装備編集中の状態
	/// <summary>
	/// Set true when a dock click changes the preview and false when the decide handler commits.
	/// EquipResetCharacter reverts only while it is true, then clears it, so a committed or already
	/// reverted preview is not undone twice.
	/// </summary>
	private bool isEquipReset;

	/// <summary>
	/// Maps position i of EquipFrontCardObjects and EquipFrontButtonObjects to an equip type; for
	/// example, front button 3 shows equip type 4.
	/// </summary>
	private static readonly int[] EQUIP_TYPES = { 0, 1, 2, 4, 3, 5 };
	/// <summary>
	/// Indexed by (int)HomeMode: NORMAL 0.7, EQUIP 0.5, FRONT 0.55. HomeMode.COUNT has no entry.
	/// </summary>
	private float[] equipCharacterScales = {
		0.7f,
		0.5f,
		0.55f,
	};
	/// <summary>
	/// Indexed by (int)HomeMode and evaluated per character index. CharacterIndex is read when the
	/// lambda runs, so the selected character sits at x 0, or 110 in the editing modes. For
	/// example, with CharacterIndex 1 in NORMAL, characters 0, 1 and 2 get x 600, 0 and -600.
	/// </summary>
	private Func<int,Vector3>[] equipCharacterPositionFuncs =
	{
		(index)=>new Vector3((-600*index + CharacterIndex*600),-140f,0f), //NORMAL
		(index)=>new Vector3((110 -600*index + CharacterIndex*600), -44f,-20f), //EQUIP
		(index)=>new Vector3((110 -600*index + CharacterIndex*600),-100f,20f), //FRONT
	};

	private HomeMode currentHomeMode = HomeMode.NORMAL;

	private MainMenuController MainMenuCtrl;
	public GameObject MenuButton;
	public GameObject ButtonStatus;
	public GameObject StatusButtonCancel;
	public GameObject ButtonEquip;
	public GameObject ButtonEquipNewMark;
	public GameObject ButtonItem;
	/// <summary>
	/// Static, so the selected character survives reloading this scene within the same process. The
	/// left and right buttons are hidden at the ends, which keeps it between 0 and
	/// Player.CharacterNum-1.
	/// </summary>
	public static int CharacterIndex = 0;
	public GameObject ButtonLeft;
	public GameObject ButtonRight;

	public GameObject TopMenuObject;
	public GameObject TopMenuDeco;
	TopMenu TopMenuScript;

	public GameObject ButtonRanking;
	public GameObject ButtonRankingTitle;
	public GameObject ButtonRankingTxt;
	public GameObject ButtonRankingNum;
	public GameObject ButtonRankingArrowUp;
	public GameObject ButtonRankingArrowDown;
	public GameObject[] RankingFlags;
	public GameObject HitArea;
	public GameObject NoticeWindow;
	public GameObject NoticeButtonCancel;
	public GameObject NoticeInfoA;
	public GameObject NoticeInfoB;
	public GameObject NoticeInfoC;
	public GameObject NoticeInfoD;
	public GameObject NoticeInfoE;
	public GameObject NoticeInfoEventButton;
	public GameObject NoticeInfoEventButton2;
	public GameObject NoticeInfoButton;
	public GameObject CodeWindow;
	public GameObject CodeInputSpace;
	public GameObject CodeWindowNum;
	public GameObject CodeWindowButtonCancel;
	public GameObject CodeWindowButtonOn;
	public GameObject CodeWindowButtonOff;
	public GameObject EffCong;
	public GameObject EffCongSub;
	public HomeBonusController HomeBonusCtrl;
	private TouchScreenKeyboard Keyboard;
	public UICamera[] UiCameras;
	private bool IsCardDockOpened;
	public TutorialColliderController TutorialColliderCtrl;
	private GameObject TutorialObject;
	private Tutorial TutorialScript;
	/// <summary>
	/// Created only when the tutorial is unfinished; TutorialHook returns before reading it once
	/// the tutorial has ended.
	/// </summary>
	private Dictionary<TutorialStatus, Func<GameObject, bool, GameObject>> TutorialFunc;
	private GameObject webView;
	private WebViewObject webViewObject;
	private System.Threading.Timer webViewTimer;
	public GameObject BlackOutBack;
	public GameObject UiTop;
	/// <summary>
	/// Target x per character. IdleState eases the real positions toward it each frame, and the
	/// arrows and _EscapeEquipMode rewrite it.
	/// </summary>
	public int[] CharaPosX;
	private CommonDialog CommonDialogInst;
	private List<Dictionary<string, object>> AddItems;
	private bool isCapMode;
	private CardList cardList = new CardList();
	private string CodeStr = "";
	private string TokutenAlert = "";
	private string addCardString = "";
	private string changeAPString = "";
	private string changeBPString = "";

	/// <summary>
	/// Computed once, when the class is initialised, from the screen size at that moment; the
	/// expanded debug panel is laid out as a 3-by-4 grid of these cells.
	/// </summary>
	private static readonly int BUTTON_WIDE = Screen.width/3;
	private static readonly int BUTTON_HEIGHT = Screen.height/4;
	/// <summary>
	/// Card ids that the addEffectEquip debug button grants, one of each.
	/// </summary>
	private static readonly int[] EFFECT_WEAPON = { 59, 60, 61, 76, 77, 78, 136, 137, 138, 5009, 5043, 4076, 5033, 4035, 4049, 3021, 4009, 4052, 2005, 2029, 4004, 178, 4075, 4074, 8045, 8046, 8047, 9082 };
	private static readonly int[] EFFECT_WEAPON2 = { 58, 58, 58 };
	/// <summary>
	/// Debug-only overlay. Collapsed, it shows status lines and two buttons on rows of a tenth of
	/// the screen height. Expanded, it lays buttons out in three columns, with n counting rows and
	/// reset per column. While it is expanded, Update stops ticking the state machine.
	/// </summary>
	private void OnGUI(){
		if(!Const.IsDebugBuild()) return; //デバッグビルド
		if(!debugShow){
			openDebug = false;
			return;
		}
		if(!openDebug){
			var n = 0;
			// Row height; row n starts at y = n*h, and the skipped n++ leaves one blank row before
			// the two buttons.
			var h = Screen.height / 10;
			//GUIステータス
			if(GUI.Button(new Rect(0f, (n++)*h, 280f, h), "screen size (H) : " + Screen.height)) {}
			if(GUI.Button(new Rect(0f, (n++)*h, 280f, h), "Tutorial=" + Tutorial.Status)) {}
			if(GUI.Button(new Rect(0f, (n++)*h, 280f, h), "cur : " + sm.DebugCurState(0))) {}
			if(GUI.Button(new Rect(0f, (n++)*h, 280f, h), "prev: " + sm.DebugPrevState(0))) {}
			//使いそうな順
			n++;
			if(GUI.Button(new Rect(0f, (n++)*h, 280f, h), "DEBUG-OPEN")){ openDebug = true; }
			if(GUI.Button(new Rect(0f, (n++)*h, 280f, h), "DEBUG-HIDE")){ debugShow = false; }
		}else{
			//使いそうな順に並べ直す
			var n = 0;
			//１カラム目
			if(GUI.Button(new Rect(0, (n++)*BUTTON_HEIGHT, BUTTON_WIDE, BUTTON_HEIGHT), "addEffectEquip")){
				for(int i=0; i<EFFECT_WEAPON.Length ; i++) {
					Player.AddCard(EFFECT_WEAPON[i],1);
				}
			}
			// Raises every held card to its max level, then raises each equipped slot whose level
			// is not negative.
			if(GUI.Button(new Rect(0, (n++)*BUTTON_HEIGHT, BUTTON_WIDE, BUTTON_HEIGHT), "Equip-LevelMAX")){
				for (int i = 0; i < Player.CardNowNum; i++){
					Player.CardLevel[i] = CardMaster.GetMaxLevel(Player.CardId[i]);
				}
				for (int i = 0; i < Player.CharacterNum; i++){
					for (int j = 0; j < 6; j++){
						if(Player.EquipLevel[i, j] >= 0){
							Player.EquipLevel[i,j] = CardMaster.GetMaxLevel(Player.EquipData[i, j]);
						}
					}
				}
			}
			if(GUI.Button(new Rect(0, (n++)*BUTTON_HEIGHT, BUTTON_WIDE, BUTTON_HEIGHT), "AP+")){ Player.MaxAp+=10; }
			if(GUI.Button(new Rect(BUTTON_WIDE*0, (n++)*BUTTON_HEIGHT, BUTTON_WIDE, BUTTON_HEIGHT), "DEBUG-CLOSE")){ openDebug=false; }
			//２カラム目
			n=0;
			if(GUI.Button(new Rect(BUTTON_WIDE*1, (n++)*BUTTON_HEIGHT, BUTTON_WIDE, BUTTON_HEIGHT), "REBOOT ON !")){
				IsForceBoot=true;
			}
			if(GUI.Button(new Rect(BUTTON_WIDE*1, (n++)*BUTTON_HEIGHT, BUTTON_WIDE, BUTTON_HEIGHT), "DeleteCard-NoEquip")){
				// i only advances when the card at i is kept, so after DelCard the same index is
				// checked again; the loop ends when i reaches CardNowNum.
				for(int i=0;i<Player.CardNowNum;){
					if(Player.GetEquipCharaNo(i)==-1){
						Player.DelCard(i);
					}else{
						i++;
					}
				}
			}
			// Zeroes gold, the five item counts and the ten orb counts, saving each group after
			// setting it.
			if(GUI.Button(new Rect(BUTTON_WIDE*1, (n++)*BUTTON_HEIGHT, BUTTON_WIDE, BUTTON_HEIGHT), "Min OrbItemGold\n" + Player.Gold )){
				Player.Gold = 0;
				//アイテム
				for (int i = 0; i < 5; i++){
					Player.ItemNum[i] = 0;
				}
				Player.SaveStatus();
				for (int i = 0; i < 5; i++){
					Player.ItemNum[i] = 0;
				}
				Player.SaveItem();
				for (int i = 0; i < 10; i++){
					Player.Orb[i] = 0;
				}
				Player.SaveOrb();
			}
			// Sets gold, the five item counts and the ten orb counts to fixed large values, saving
			// each group.
			if(GUI.Button(new Rect(BUTTON_WIDE*1, (n++)*BUTTON_HEIGHT, BUTTON_WIDE, BUTTON_HEIGHT), "Max Orb Item Gold\n" + Player.Gold)){
				Player.Gold = 9999999;
				//アイテム
				for (int i = 0; i < 5; i++){
					Player.ItemNum[i] = 99;
				}
				Player.SaveStatus();
				for (int i = 0; i < 5; i++){
					Player.ItemNum[i] = 99;
				}
				Player.SaveItem();
				for (int i = 0; i < 10; i++){
					Player.Orb[i] = 9999;
				}
				Player.SaveOrb();
			}
			//３カラム目
			n=0;
			if(GUI.Button(new Rect(BUTTON_WIDE*2, (n++)*BUTTON_HEIGHT, BUTTON_WIDE, BUTTON_HEIGHT), "INIT EVENT QUEST")){
				Player.ExitEventQuest();
				Player.SaveEventQuestAll();
			}
			// The text field sits in the lower third of the cell, and the addCard button above
			// takes the remaining height.
			addCardString = GUI.TextField(new Rect(BUTTON_WIDE*2, (n)*BUTTON_HEIGHT + BUTTON_HEIGHT/3*2, BUTTON_WIDE, BUTTON_HEIGHT - BUTTON_HEIGHT/3*2), addCardString);
			if(GUI.Button(new Rect(BUTTON_WIDE*2, (n++)*BUTTON_HEIGHT, BUTTON_WIDE, BUTTON_HEIGHT-1 - BUTTON_HEIGHT/3*1), "addCard:" + addCardString)){
				// Accepts either a comma list such as "5,-1,7", which adds 5 and 7 because -1
				// entries are skipped, or an inclusive range such as "10~12", which adds 10, 11
				// and 12.
				if (addCardString.IndexOf("~") == -1){
					//カンマ区切り
					var cards = addCardString.Split(","[0]);
					if (cards.Length > 0){
						for (int i = 0; i < cards.Length; i++){
							//-1はEmpty
							if(int.Parse(cards[i])!=-1)Player.AddCard(int.Parse(cards[i]), 1);
						}
					}
				}
				else{
					//範囲指定
					var cards = addCardString.Split("~"[0]);
					// Range mode stops once 750 cards are held and adds only ids that
					// CardMaster.CheckCardIDtoUsemay accepts.
					for (int i = int.Parse("" + cards[0]); i <= int.Parse("" + cards[1]); i++){
						if(Player.CardNowNum == 750){
							Debug.Log("OverEquip!! CardID:"+i);
							break;
						}
						if(CardMaster.CheckCardIDtoUsemay(i)){
							Player.AddCard(i, 1);
						}
					}
				}
			}
			// Maxes AP, BP and the three Wp values, unlocks map 3, raises the card cap to 750,
			// maxes card and equip levels, then saves the cards.
			if(GUI.Button(new Rect(BUTTON_WIDE*2, (n++)*BUTTON_HEIGHT, BUTTON_WIDE, BUTTON_HEIGHT), "StatusMAX")){
				Player.QuestReleaseMap = 3;
				Player.MaxAp = 9999;
				Player.NowAp = 9999;
				Player.MaxBp = 99;
				Player.NowBp = 99;
				Player.Wp[0] = 9999;
				Player.Wp[1] = 9999;
				Player.Wp[2] = 9999;
				Player.CardMaxNum = 750;
				// カードすべてLv99
				for (int i = 0; i<Player.CardNowNum; i++){
					Player.CardLevel[i] = CardMaster.GetMaxLevel(Player.CardId[i]);
				}
				for (int i = 0; i<Player.CardNowNum; i++){
					int cid = Player.CardId[i];
					Player.CardLevel[i] = CardMaster.GetMaxLevel(cid); //MAX rank取得
					// Each card's exp is set to GetNextExp of the level below its max.
					Player.CardExp[i] = CardMaster.GetNextExp(Player.CardLevel[i]-1); //exp計算
				}
				for (int i = 0; i < Player.CharacterNum; i++){
					for (int j = 0; j < 6; j++){
						if(Player.EquipData[i, j] >= 0){
							Player.EquipLevel[i,j] = CardMaster.GetMaxLevel(Player.EquipData[i, j]);
						}
					}
				}
				Player.SaveCard();
			}
			changeAPString = GUI.TextField(new Rect(BUTTON_WIDE*2, (n)*BUTTON_HEIGHT + BUTTON_HEIGHT/3*2, BUTTON_WIDE/2, BUTTON_HEIGHT - BUTTON_HEIGHT/3*2), changeAPString);
			changeBPString = GUI.TextField(new Rect(BUTTON_WIDE*2.5f, (n)*BUTTON_HEIGHT + BUTTON_HEIGHT/3*2, BUTTON_WIDE/2, BUTTON_HEIGHT - BUTTON_HEIGHT/3*2), changeBPString);
			// Any parse failure lands in the catch, which sets both AP and BP to 0 even if AP had
			// parsed.
			if(GUI.Button(new Rect(BUTTON_WIDE*2, (n++)*BUTTON_HEIGHT, BUTTON_WIDE, BUTTON_HEIGHT-1 - BUTTON_HEIGHT/3*1), "Change AP=" + changeAPString + " BP=" + changeBPString)){
				try{
					Player.NowAp = int.Parse(changeAPString);
					Player.NowBp = int.Parse(changeBPString);
				}catch{
					Player.NowAp = 0;
					Player.NowBp = 0;
				}
			}
		}
	}
	/// <summary>
	/// True while the expanded debug panel is shown; Update skips sm.UpdateAll meanwhile.
	/// </summary>
	private bool openDebug = false;
	/// <summary>
	/// Once DEBUG-HIDE sets this false, OnGUI draws nothing more.
	/// </summary>
	private bool debugShow = true;

    #region sceaneされる前に通る...始。
    /// <summary>
    /// Registers OnSceneChange so the web view is hidden and the new-card flags are cleared when
    /// the scene changes.
    /// </summary>
    protected override void Awake ()
	{
		base.Awake ();
		this.SceneChangeCallback = OnSceneChange;
	}
	#endregion

	#region 初期化。
	/// <summary>
	/// Wires the card dock, the card detail and the tabbed detail callbacks to this scene's
	/// handlers, then builds the home bonus list. Called first in Start.
	/// </summary>
	private void InitScene ()
	{
		// The closure counts consecutive clicks on the same card id and restarts at 1 when a
		// different id is clicked. For example, clicks on A, A, B, A return 1, 2, 1, 1.
		Func<int, int> ClickCount;
		{
			var _clickedCount = 0;
			var _clickedCardId = 0;
			ClickCount = (cardID) =>
			{
				if (_clickedCardId != cardID) {
					_clickedCount = 0;
					_clickedCardId = cardID;
				}
				_clickedCount++;
				return _clickedCount;
			};
		}
		// カードドック
		this.cardList.SetCardData(
			Player.CardNowNum,
			Player.CardId,
			Player.CardIsNew,
			Player.CardLevel,
			null
		);
		// Marks which cards each character wears from Player.EquipCardIndex, so card.Equip can
		// tell worn cards from free ones.
		this.cardList.SetEquipNo(Player.EquipCardIndex);
		CardDockCtrl.SetCardList(this.cardList);
		// Builds a new preview from a clone of the saved equipment. It does not read
		// playerEquipNow until a click arrives, which is after Start has created the arrays.
		CardDockCtrl.SetCardClickCallback ((TCard card) => {
			TutorialHook(null, true);
			SePlay.Play(6);
			// 装備計算
			var show_card = card;
			var nw = playerEquipNow[CharacterIndex].Clone();
			var eq_type = CardMaster.GetEquipType(card.Id);
			var clk_cnt = ClickCount(card.Id);
			// Equip 100000 marks a card worn by nobody (the decide handler sets it so). Clicking a
			// free card that is already previewed shows the card actually worn and keeps the saved
			// slot, dropping the preview. Otherwise the free card is previewed in its slot.
			if (card.Equip == 100000) {
				if (card.Index == playerEquipNew[CharacterIndex].GetIndex(eq_type)) {
					show_card = this.cardList.GetCard(nw.GetIndex(eq_type));
				} else {
					nw.SetIndex(eq_type, card.Index);
				}
			} else if (card.Equip == CharacterIndex && eq_type != 0) {
				// For a card this character wears, in a slot type other than 0, every second
				// consecutive click on the previewed card empties that slot in the preview; any
				// other click puts the card back.
				if (clk_cnt%2==0 && card.Index == playerEquipNew[CharacterIndex].GetIndex(eq_type)) {
					nw.SetIndex(eq_type, -1);
				} else {
					nw.SetIndex(eq_type, card.Index);
				}
			}
			// 装備適用
			playerEquipNew[CharacterIndex] = nw;
			EquipCharacter(CharacterIndex, nw);
			// Lets EquipResetCharacter revert this preview when the character changes or the dock
			// closes.
			isEquipReset = true;
			CharaStatusCtrl.Set(nw);
			// カード詳細
			CardDetailCtrl.card = show_card;
			// EquipCheck decides the flag passed to Open for the shown card.
			CardDetailCtrl.Open(EquipCheck(show_card));
		});
		// ドックの開閉
		CardDockCtrl.SetFilterOpenCallback (OnCardDockFilterTabClick);
		CardDockCtrl.SetFilterSoundCallback (OnCardDockFilterSound);
		CardDockCtrl.SetFilterCallback (OnCardDockFilter);
		CardDockCtrl.SetCloseCallback (OnCardDockCloseClick);
		// カード詳細
		CardDetailCtrl.IsEquipMode = true;
		// Decide commits the preview. Sell opens the tabbed dialog, whose callbacks handle
		// rank-up, single sell, bulk sell and cancel.
		CardDetailCtrl.ClickExecuteCallback = OnCardDetailDecideClick;
		CardDetailCtrl.ClickSellCallback = OnCardDetailSellClick;
		// カード詳細（一括売却）
		CardDetailTabbedCtrl.SePlay = SePlay;
		CardDetailTabbedCtrl.ClickUpCallback = OnTabbedRankUp;
		CardDetailTabbedCtrl.ClickSellCallback = OnTabbedSell;
		CardDetailTabbedCtrl.ClickAllSellCallback = OnTabbedAllSell;
		CardDetailTabbedCtrl.ClickCancelCallback = OnTabbedCancel;
		// ホームボーナス
		SetupHomeBonus ();
	}
	#endregion

	#region 初期化完了してからの処理などを呼ぶ。
	/// <summary>
	/// InitScene must run before the state machine starts so the dock callbacks exist. The equip
	/// arrays are built last, one per character, each new entry starting as a clone of the saved
	/// one.
	/// </summary>
	private void Start()
	{
		InitScene ();

		StartCoroutine (_EffectEnterScene ());

		// Slot 0 runs the UI flow starting at InitState; slot 1 runs FacialState.
		sm = new StateMachine (2, 20); //xf初期化
		sm.PushState(0, InitState);
		sm.PushState(1, FacialState);

		playerEquipNow = new TPlayerEquip[Player.CharacterNum];
		playerEquipNew = new TPlayerEquip[Player.CharacterNum];
		for(int i=0;i<Player.CharacterNum;i++) {
			playerEquipNow[i] = TPlayerEquip.Create(i);
			playerEquipNew[i] = playerEquipNow[i].Clone();
		}
		// The first dock fill is unfiltered; equip mode later filters it to this character's and
		// free cards.
		CardDockCtrl.SetEquipPlayerNo(CharacterIndex).
			DisplayCards(true);
		ButtonEquipNewMark.SetActive(Player.CardIsNewFlag);
	}
	#endregion

	#region 一定間隔で繰り返しする処理。
	/** Update */
	private void Update()
	{
		// デバッグモードはxf更新を停止
		if(openDebug) return;
		// Advances every slot once per frame; the states count their own loop numbers from these
		// calls.
		sm.UpdateAll();
	}
	#endregion

	#region Homeシーンが開始された時の処理。
	/// <summary>
	/// Shows the transition background for one second, fades it for 0.2 s, then deactivates it.
	/// InitState waits for that deactivation before pushing IdleState. The ranking button is filled
	/// in afterwards.
	/// </summary>
	private IEnumerator _EffectEnterScene ()
	{
		UiTop.SetActive(true);
		SceneChangeBg.SetActive(true);
		Loading1.SetActive(false);
		Loading2.SetActive(false);

		yield return new WaitForSeconds (1.0f);
		ButtonLeft.SetActive(true);
		ButtonRight.SetActive(true);
		UiTop.SetActive(false);
		SceneChangeBg.animation.Play ("Default_fadeout");
		yield return new WaitForSeconds (0.2f);
		SceneChangeBg.SetActive(false);

		//ランキングボタン
		if(Player.RankingTotalNo>0){
			ButtonRankingTxt.SetActive(true);
			ButtonRankingNum.GetComponent<TextMesh>().text = "" + Player.RankingTotalNo;
		}else{
			ButtonRankingTxt.SetActive(false);
			ButtonRankingNum.GetComponent<TextMesh>().text = " no rank";
		}
		ButtonRankingArrowUp.SetActive(false);
		ButtonRankingArrowDown.SetActive(false);
		// The sign of RankingArrowType picks the up arrow, the down arrow or neither.
		if(Player.RankingArrowType>0){
			ButtonRankingArrowUp.SetActive(true);
		}else if(Player.RankingArrowType<0){
			ButtonRankingArrowDown.SetActive(true);
		}
		for(int i=0;i<RankingFlags.Length;i++){
			RankingFlags[i].SetActive(false);
		}
		// Every flag is hidden first, then one is shown: the title's flag index, or flag 0 when no
		// title matches the point total.
		RankTitleInfo rank_title_info = RankingMaster.GetRankTitleInfo(Player.RankingTotalPoint);
		if(rank_title_info!=null){
			ButtonRankingTitle.GetComponent<TextMesh>().text = rank_title_info.Title;
			RankingFlags[rank_title_info.Flag].SetActive(true);
		}else{
			ButtonRankingTitle.GetComponent<TextMesh>().text = "-";
			RankingFlags[0].SetActive(true);
		}
	}
	#endregion

	#region コード入力画面の表示。
	private void OpenCodeWindow ()
	{
		CodeWindow.SetActive(true);
		CodeWindowButtonOff.SetActive(false);  // 確認画面でOKを押していない状態でcodeInputSpaceを押しても何も起こってはならない
		CodeWindow.animation.Play("Window_zoom_in");
	}
	#endregion

	#region コード入力画面の非表示。
	/// <summary>
	/// Plays the zoom-out animation, then deactivates the window after 0.4 s.
	/// </summary>
	private IEnumerator _CloseCodeWindow ()
	{
		CodeWindow.animation.Play("Window_zoom_out");
		yield return new WaitForSeconds (0.4f);
		CodeWindow.SetActive(false);
	}
	#endregion

	/// <summary>
	/// dlv carries the slot index to pop.
	/// </summary>
	private void CallbackClosedBonus(object dlv){
		int next_state = (int)dlv;
		sm.PopState(next_state);
	}

	/// <summary>
	/// dlv carries a slot index. A pending TokutenAlert turns that slot into a dialog showing it;
	/// an empty one just pops the slot.
	/// </summary>
	private void CallbackClosedTokutenBonus(object dlv){
		var next_state = (int)dlv;
		if(TokutenAlert.Length>0){
			var prm = new DialogParams();
			prm.msg = TokutenAlert;
			sm.ReplaceState(next_state, DialogState, null, prm); //ダイアログ表示
		}else{
			sm.PopState(next_state); //ダイアログ終了
		}
	}

	//NPCの表示
	private void FacialState(int idx, uint loop, object dlv)
	{
		// On the first call, all characters start the facial_step idle animation. From call 100
		// on, they switch to facial_common and a null state is pushed on this slot.
		if(loop==0) {
			for(int i=0; i<Player.CharacterNum; i++){
				Player.ControllerN[i].Anime("idle", "facial_step");
			}
		}
		if(loop>=100) { // はっきり穏やかになるまで100フレームくらいかかる
			for(int i=0;i<Player.CharacterNum;i++) {
				Player.ControllerN[i].Anime("idle", "facial_common");
			}
			sm.PushState(idx, null);
		}
	}

	//初期化
	private void InitState(int idx, uint loop, object dlv)
	{
		// The first call sets up the tutorial, top and main menus, characters, country flag and
		// notice buttons. Later calls return until the transition background is gone, then push
		// the next states.
		if(loop==0) {
			// バックボタンを無効化
			AppLifecycleComponent.SetBackKeyEnable(false);
			// チュートリアルオブジェクト
			TutorialObject = GameObject.Find("TutorialObject");
			if(TutorialObject != null) {
				TutorialScript = TutorialObject.GetComponent<Tutorial>();
			}
			// TOPメニュー
			TopMenuScript = TopMenuObject.GetComponent<TopMenu>();
			TopMenuScript.Active(false);
			// メインメニュー
			MainMenuObject.SetActive(false);
			MainMenuCtrl = MainMenuObject.GetComponent<MainMenuController>();
			// キャラクター
			for(int i=0;i<Player.CharacterNum;i++) {
				Player.ControllerN[i].Active(true);
				Player.ControllerR[i].Active(false);
			}
			//履歴記録
			Player.SetHistory (Application.loadedLevelName,false);
			// BGM
			if(SoundPlay.isPlayingIndex() != 0) SoundPlay.Play(0);
			//チュートリアル（チュートリアル完遂してたらコライダー無効状態）
			if(Player.IsTutorialEnd(false)){
				TutorialColliderCtrl.DisableAll();
			}else{
				//チュートリアルログ
				var conn = APIConnecter.Create(Const.HOUND_API_TUTORIAL_LOG);
				conn.AddField("pid", Player.Pid);
				conn.AddField("tutorial_no", (int)Tutorial.Status); //送る値は画面番号
				StartCoroutine(conn.connect());
				TutorialFunc = new Dictionary<TutorialStatus, Func<GameObject, bool, GameObject>>();
				InitTutorialHook();
			}
			// キャラクター位置
			CharaPosX = new int[3];
			// Lays out three characters with the NORMAL formula and scale 0.7, matching
			// equipCharacterPositionFuncs[0] and equipCharacterScales[0].
			for (int i = 0; i < 3; i++){ //CharacterNum = 3
				CharaPosX[i] = (-600 * i + CharacterIndex * 600);
				Player.ControllerN[i].Scale(0.7f);
				Player.ObjectN[i].transform.position = new Vector3(CharaPosX[i], -140f, 0);
				Player.ObjectN[i].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			}
			//国旗
			for(int i=0; i<FlagContainers.Length; i++) {
				FlagContainers[i].SetActive(i==Player.Country);
			}
			// みんなのお知らせ
			NoticeInfoEventButton.SetActive(false);
			NoticeInfoEventButton2.SetActive(false);

			// ガチャ完了通知
            bool is_empty = Player.IsGotItemNoticeExists ();
		}

		// シーン切り替え時の画面が消えてから画面入力xfを開始する。
		if(SceneChangeBg.activeSelf) return;
		// Idle is pushed first, then, after the tutorial, the notice and bonus states on top of
		// it. Each pops itself when done, so control falls back toward IdleState.
		sm.PushState(0, IdleState);
		if(Player.IsTutorialEnd(false)){
			sm.PushState(0, InformationWindowState);
			sm.PushState(0, HomeBonusState);
		}
	}

	#region NPCイベント通知。
	//NPCイベント通知
	private void InformationWindowState(int idx, uint loop, object dlv)
	{
		// dlv true (the notice button) shows read notices too; the automatic run at startup passes
		// null and shows only unread ones.
		var isForce = false; //autoでなく強制表示したいため
		if(dlv!=null){
			isForce = (bool)dlv;
		}

		// On the first call, pushes one child per notice from index 9 down to 0: an HTML child
		// when the notice is in its HTML term, otherwise an image child when an image URL is set.
		// The child for the lowest index is pushed last. When this state is called again, it pops
		// itself.
		if(loop==0) {
			for(int i=9;i>=0;i--){ //既読はスキップ、isForceの場合は全部表示
				if(Player.InformationIsRead[i] && !isForce){
					continue;
				}
				if(Player.IsTermOfHtmlInformation(i)){ //Html版
					sm.PushState(idx, InformationHtmlWindowSubState, null, i); //InformationWindowSubStateの子ウィンドウ
				}
				else if(Player.InformationImgUrl[i].Trim().Length>0){ //NPC画面用に振り分けPHPに追加された
					sm.PushState(idx, InformationWindowSubState, null, i);
				}
			}
		}else{
			sm.PopState(idx);
		}
	}
	#endregion

	#region 特典表示。
	/// <summary>
	/// Shows only the highest-indexed notice from 4 down to 0 that is a bonus notice, by replacing
	/// this state with the image child. With none, the state pops itself.
	/// </summary>
	private void TokutenWindowState(int idx, uint loop, object dlv)
	{
		if(loop==0) {
			for(int i=4;i>=0;i--){ //一番新しい一つだけ表示
				if(Player.IsTokutenInformation(i)){ //特典
					sm.ReplaceState(idx, InformationWindowSubState, null, i); //_InformationWindowSubState.特典表示は一つしかない
					return;
				}
			}
		}
		sm.PopState(idx);
	}
	#endregion

	//NPCイベント通知子ウィンドウ
	private void InformationWindowSubState (int idx, uint loop, object dlv)
	{
		StartCoroutine (_InformationWindowSubState(idx, loop, dlv));
	}
	/// <summary>
	/// On the first call, downloads the notice image, with the current tick count appended as a
	/// query so every request URL differs. A download error pops the state without opening the
	/// window. After that, each frame it waits for the cancel or bonus button.
	/// </summary>
	private IEnumerator _InformationWindowSubState (int idx, uint loop, object dlv)
	{
		using (sm.Bind(idx)) {
			var info_idx = (int)dlv;

			BlackOut.SetActive(true);
			if (loop == 0) {
				if(dlv==null){
					sm.PopState(idx);
					yield break;
				}
				// 画像ロード
				var www = new WWW (Const.HOUND_RESOURCE_DIR + Player.InformationImgUrl[info_idx] + "?rnd=" + DateTime.Now.Ticks);

				Loading1.SetActive (true);
				Loading2.SetActive (true);
				yield return www;
				Loading1.SetActive (false);
				Loading2.SetActive (false);

				if (www.error != null) {
					Debug.Log(""+Player.InformationImgUrl[info_idx]+":"+www.error);
					sm.PopState(idx);
					yield break;
				}

				// ウィンドウ開く
				SePlay.Play (9);
				NoticeWindow.SetActive(true);
				NoticeWindow.animation.Play("Window_zoom_in");
				// 画像を表示するオブジェクト切替
				NoticeInfoA.SetActive(false);
				NoticeInfoB.SetActive(false);
				NoticeInfoC.SetActive(false);
				NoticeInfoD.SetActive(false);
				NoticeInfoE.SetActive(false);
				// Only indexes 0 to 4 have a display object; for a larger index the window opens
				// with no image shown.
				switch(info_idx){
				case 0:
					NoticeInfoA.SetActive(true);
					NoticeInfoA.renderer.material.mainTexture = www.texture;
					break;
				case 1:
					NoticeInfoB.SetActive(true);
					NoticeInfoB.renderer.material.mainTexture = www.texture;
					break;
				case 2:
					NoticeInfoC.SetActive(true);
					NoticeInfoC.renderer.material.mainTexture = www.texture;
					break;
				case 3:
					NoticeInfoD.SetActive(true);
					NoticeInfoD.renderer.material.mainTexture = www.texture;
					break;
				case 4:
					NoticeInfoE.SetActive(true);
					NoticeInfoE.renderer.material.mainTexture = www.texture;
					break;
				}
				// 既読フラグON
				Player.InformationIsRead[info_idx] = true;
				// 特典表示チェック（メインメニューから特典見た時はI2も表示される）
				if(Player.IsTokutenInformation(info_idx)){
					NoticeInfoEventButton.SetActive(true);
				}else{
					NoticeInfoEventButton.SetActive(false);
				}
			}
			var clk = Clicker.Get();
			// Cancel waits for the close animation before popping. The bonus button starts closing
			// without waiting and replaces this state with TokutenState at once.
			if (clk == NoticeButtonCancel) {
				yield return StartCoroutine (_CloseNoticeWindow ());
				sm.PopState (idx);
			}
			else if (clk == NoticeInfoEventButton) {
				StartCoroutine (_CloseNoticeWindow ());
				sm.ReplaceState(idx,TokutenState);
			}
		}
	}

	private void InformationHtmlWindowSubState (int idx, uint loop, object dlv)
	{
		StartCoroutine (_InformationHtmlWindowSubState(idx, loop, dlv));
	}
	/// <summary>
	/// On the first call, opens the notice window and, after 0.3 s, loads the notice HTML into a
	/// web view created once and then reused. It polls each frame until the page reports loaded or
	/// failed, or the user cancels. The back key stays disabled until the page closes or the load
	/// is abandoned.
	/// </summary>
	private IEnumerator _InformationHtmlWindowSubState (int idx, uint loop, object dlv)
	{
		using (sm.Bind(idx)) {
			var info_idx = (int)dlv;
			BlackOut.SetActive(true);
			if (loop == 0) {
				if(dlv==null){
					sm.PopState(idx);
					yield break;
				}

				// ウィンドウ開く
				SePlay.Play (9);
				NoticeWindow.SetActive(true);
				NoticeWindow.animation.Play("Window_zoom_in");
				// 画像を表示するオブジェクト切替
				NoticeInfoA.SetActive(false);
				NoticeInfoB.SetActive(false);
				NoticeInfoC.SetActive(false);
				NoticeInfoD.SetActive(false);
				NoticeInfoE.SetActive(false);
				NoticeInfoEventButton.SetActive(false);

				// ウィンドウを表示する時間差
				yield return new WaitForSeconds(0.3f);

				// バックキー封印(HTMLが全部表示し終わるまで)
				AppLifecycleComponent.SetBackKeyEnable(false);
				// WEB_VIEW読み込み
				if(webView == null)
				{
					webView = new GameObject("WebViewObject");
					webViewObject = webView.AddComponent<WebViewObject>();
				}
				var is_webview_ready = false;
				var is_webview_error = false;

				// Messages from the page arrive as comma-separated text: on_loaded and on_error
				// end the wait, on_jump,name changes scene, and on_browse,url opens the URL
				// externally.
				webViewObject.Init(delegate(string msg) {
					//コールバック関数
					var msg_list = msg.Split(","[0]);
					if(msg_list[0].CompareTo("on_loaded")==0)
					{
						// HTMLの読み込みが終わった。
						is_webview_ready = true;
					}
					if(msg_list[0].CompareTo("on_error")==0)
					{
						// HTMLの読み込みに失敗した。
						is_webview_error = true;
					}
					// scene名への変更
					if( msg_list.Length>=2 && msg_list[0].CompareTo("on_jump")==0 ) //注意
					{
						// Jumps only to names that match an entry in Const.SCENE_LEVELS in the
						// form Assets/Scenes/name.unity; other names are ignored.
						var scene_str = "Assets/Scenes/" + msg_list[1] + ".unity";
						for(int i=0; i<Const.SCENE_LEVELS.Length;i++){
							if(Const.SCENE_LEVELS[i].CompareTo(scene_str)==0){
								SePlay.Play(4);

								AppLifecycleComponent.SetBackKeyEnable(true);
								SceneChange(msg_list[1]);
								break;
							}
						}
					}
					// 外部ブラウザ
					if( msg_list.Length>=2 && msg_list[0].CompareTo("on_browse")==0 )
					{
						Application.OpenURL(msg_list[1]);
					}
				});

				// Converts a fixed world point to screen space and uses its distance from the
				// right and top edges as symmetric margins, so the page fits the window frame.
				var margin_guide = new Vector3(-203f, 132f, 0f);
				var tmp_vec = Camera.main.WorldToScreenPoint(margin_guide);
				int mx = (int)(Screen.width - tmp_vec.x);
				int my = (int)(Screen.height - tmp_vec.y);
				webViewObject.SetMargins(mx, my, mx, my); // 0だと表示されない

				//ロード指示
				var html_url = Const.HOUND_STATIC_URL + Player.InformationHtmlUrl[info_idx]+"?r=" + UnityEngine.Random.Range(0, 65535); //static処理
				Debug.Log("HTML load : "+html_url);
				webViewObject.LoadURL(html_url);

				var is_webview_cancel = false;
				Loading1.SetActive (true);
				Loading2.SetActive (true);
				// Yields one frame per check. Cancel is the only click honoured while the page
				// loads.
				while(is_webview_ready==false && is_webview_error==false){
					var clk = Clicker.Get();
					if (clk == NoticeButtonCancel) {
						is_webview_cancel = true;
						break;
					}
					yield return 1;
				}
				Loading1.SetActive(false);
				Loading2.SetActive(false);

				// Cancel or a load error re-enables the back key, closes the window and pops
				// without marking the notice read.
				if(is_webview_cancel || is_webview_error){ //キャンセルorエラー
					AppLifecycleComponent.SetBackKeyEnable(true);
					yield return StartCoroutine (_CloseNoticeWindow());
					sm.PopState(idx);
					yield break;
				}

				// WEBVIEW表示
				webViewObject.SetVisibility(true);

				// 既読フラグON
				Player.InformationIsRead[info_idx] = true;
			}
			{
				// Runs on every call after the page is shown; cancel hides the web view before the
				// window's close animation.
				var clk = Clicker.Get();
				if (clk == NoticeButtonCancel) {
					// バックキー復活
					AppLifecycleComponent.SetBackKeyEnable(true);
					webViewObject.SetVisibility(false); //一旦非表示。 // なんか表示が重なるので
					yield return StartCoroutine(_CloseNoticeWindow());
					sm.PopState(idx);
				}
			}
		}
	}

	//NPCウィンドウを閉じる
	private void CloseNoticeWindow()
	{
		StartCoroutine(_CloseNoticeWindow());
	}
	/// <summary>
	/// Plays the close sound and zoom-out, then deactivates the window after 0.5 s.
	/// </summary>
	private IEnumerator _CloseNoticeWindow ()
	{
		SePlay.Play(5);
		NoticeWindow.animation.Play("Window_zoom_out");
		yield return new WaitForSeconds (0.5f);
		NoticeWindow.SetActive(false);
	}

	/// <summary>
	/// Collects six received-item lists into THomeBonus entries; the ranking, buddy and friend
	/// entries carry their extra count, limit and overflow fields. With no entries,
	/// HomeBonusCtrl.Setup is not called.
	/// </summary>
	private void SetupHomeBonus ()
	{
		var list = new List<THomeBonus> ();
		// ネー活
		{
			var noah_inc_list = Player.GetGotItemNoticeList ("noah_incentive_list", true);
			foreach(var itm in noah_inc_list){
				var home_bonus = new THomeBonus ((int)itm ["item_id"], (int)itm ["item_num"], BonusType.NoahIncentive);
				list.Add (home_bonus);
			}
		}
		// デイリー
		{
			var daliy_bonus_list = Player.GetGotItemNoticeList("daily_bonus_list", true);
			foreach(var itm in daliy_bonus_list) {
				var home_bonus = new THomeBonus((int)itm["item_id"], (int)itm["item_num"], BonusType.DailyBonus);
				list.Add(home_bonus);
			}
		}
		// ランキング
		{
			var ranking_bonus_list = Player.GetGotItemNoticeList("ranking_bonus_list", true);
			foreach (var itm in ranking_bonus_list){
				var home_bonus = new THomeBonus ((int)itm ["item_id"], (int)itm ["item_num"], RankingMaster.GetBonusType ((string)itm ["type"]), (int)itm ["count"]);
				list.Add (home_bonus);
			}
		}
		// おすすめ更新
		{
			var buddy_inc_list = Player.GetGotItemNoticeList ("buddy_incentive_list", true);
			foreach(var itm in buddy_inc_list){
				var home_bonus = new THomeBonus ((int)itm ["item_id"], (int)itm ["item_num"], BonusType.BuddyIncentive, -1, (int)itm ["count"], (int)itm ["limit"], (int)itm ["is_overflow"]);
				list.Add (home_bonus);
			}
		}
		// 一緒に冒険
		{
			var friend_inc_list = Player.GetGotItemNoticeList ("friend_incentive_list", true);
			foreach(var itm in friend_inc_list){
				var home_bonus = new THomeBonus ((int)itm ["item_id"], (int)itm ["item_num"], BonusType.FriendIncentive, -1, (int)itm ["count"], (int)itm ["limit"], (int)itm ["is_overflow"]);
				list.Add (home_bonus);
			}
		}
		// 放店・・明けおめ・期末感謝・・snow感謝
		{
			var itembuf_bonus_array = Player.GetGotItemNoticeList ("itembuf_list", true);
			foreach (var itm in itembuf_bonus_array) {
				var home_bonus = new THomeBonus ((int)itm ["item_id"], (int)itm ["item_num"], BonusType.HotenBonus);
				list.Add (home_bonus);
			}
		}
		if (list.Count <= 0) return;
		HomeBonusCtrl.Setup (list, OnHomeBonusButton, OnHomeBonusClosed);
	}

	private void HomeBonusState (int idx, uint loop, object dlv)
	{
		StartCoroutine (_HomeBonusState (idx, loop, dlv));
	}
	/// <summary>
	/// On the first call, pops at once if no bonus is alive. Otherwise it moves the characters to
	/// layer 18, shows the bonus menu and, after 0.3 s, plays a 1.2 s scale-and-fade effect. The
	/// state is popped from OnHomeBonusClosed.
	/// </summary>
	private IEnumerator _HomeBonusState (int idx, uint loop, object dlv)
	{
		using (sm.Bind(idx)) {
			if (loop == 0) {
				if (!HomeBonusCtrl.IsBonusAlive ()) {
					sm.PopState (idx);
					yield break;
				}
				// 自分よりも手前に持ってくる
				for (int i = 0; i < Player.CharacterNum; i++) MoveToLayer (Player.ControllerN [i].transform, 18);
				// ボーナスメニュー起動
				HomeBonusCtrl.Show (2.0f);
				yield return new WaitForSeconds (0.3f);
				// 報酬エフェクト
				SePlay.Play (2);
				EffCong.SetActive (true);
				iTween.ScaleTo (EffCongSub, iTween.Hash (
					"x", 1.1f, "y", 1.1f,
					"time", 1.2f
				));
				TweenAlpha.Begin (EffCongSub, 1.2f, 0.0f);
			}
			// The effect object is hidden on the 60th call.
			if (loop == 60) { // チャリンポワン分。コルーチン使ってるので、すぐ消しても影響ないよ（0.3f無いとカッコ悪い）
				EffCong.SetActive (false);
			}
		}
	}

	private void OnHomeBonusButton ()
	{
		SePlay.Play (4);
		HomeBonusCtrl.Hide ();
	}

	/// <summary>
	/// Returns the characters to layer 0 and pops slot 0, where the bonus state runs.
	/// </summary>
	private void OnHomeBonusClosed ()
	{
		// レイヤーを元に戻す
		for (int i = 0; i < Player.CharacterNum; i++) MoveToLayer (Player.ControllerN [i].transform, 0);
		sm.PopState (0);
	}

    #region キャラステータス画面。
    //キャラクターステータス
    private void CharacterStatusState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_CharacterStatusState(idx, loop, dlv));
	}
	/// <summary>
	/// Opens the status panel for the selected character on the first call. Cancel closes it, waits
	/// 0.3 s for the animation, clears the blackout and pops.
	/// </summary>
	private IEnumerator _CharacterStatusState (int idx, uint loop, object dlv)
	{
		using (sm.Bind(idx)) {
			if (loop == 0) {
				SePlay.Play (9);
				ButtonStatus.SetActive(true);
				var script = ButtonStatus.GetComponent<CharacterStatus>();
				script.Set(Player.Pid, CharacterIndex);
				script.OpenStatus();
			}
			var clk = Clicker.Get();
			if (clk == StatusButtonCancel) {
				SePlay.Play (5);
				var script = ButtonStatus.GetComponent<CharacterStatus>();
				script.CloseStatus();

				yield return new WaitForSeconds (0.3f);
				ButtonStatus.SetActive(false);
				BlackOut.SetActive(false);

				sm.PopState(idx);
			}
		}
	}
	#endregion

	//ホーム画面
	private void IdleState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_IdleState(idx, loop, dlv));
	}
	/// <summary>
	/// Each frame, eases characters to their targets, updates the arrow buttons and routes clicks.
	/// The equip button works even during the tutorial; other buttons need the tutorial finished.
	/// No button acts while BlackOut is active.
	/// </summary>
	private IEnumerator _IdleState (int idx, uint loop, object dlv)
	{
		using (sm.Bind(idx)) {
			if(!MainMenuObject.activeSelf) {
				BlackOut.SetActive(false);
			}
			if (loop == 0) {
				AppLifecycleComponent.SetBackKeyEnable(true);

				TopMenuScript.Active(true);
				UiTop.SetActive(true);
				if(!Player.IsTutorialEnd(false)) ButtonItem.SetActive(false);
				for(int i=0; i<Player.CharacterNum; i++){
					Player.ControllerN[i].Active(true);
					Player.ControllerR[i].Active(false);
				}
				//特典ボタン
				if( Player.IsTokutenAlive() && Player.IsTutorialEnd(false) ){ //特典はチュートリアル終わってないと表示されない
					NoticeInfoEventButton2.SetActive(true);
				}else{
					NoticeInfoEventButton2.SetActive(false);
				}
				//お知らせボタン
				if(Player.IsHtmlInfoAlive() && Player.IsTutorialEnd(false) ){  
					NoticeInfoButton.SetActive(true);
				}else{
					NoticeInfoButton.SetActive(false);
				}
			}
			// キャラクター
			for(int i=0; i<CharaPosX.Length;i++) {
				var v = CharaPosX[i];
				// Moves a fifth of the remaining distance each frame: from x 600 toward 0 the
				// character goes to 480, then 384, then 307.2.
				var calc = (v+Player.ObjectN[i].transform.position.x*4)/5;
				Player.ObjectN[i].transform.SetPositionX(calc);
			}

			if(CharacterIndex==0){
				ButtonLeft.SetActive(false);
			}else{
				ButtonLeft.SetActive(true);
			}
			if(CharacterIndex==Player.CharacterNum-1){
				ButtonRight.SetActive(false);
			}else{
				ButtonRight.SetActive(true);
			}

			//チュートリアルのタップ処理
			var clk = TutorialHook(Clicker.Get());
			if(clk!=null){
				Debug.Log(clk);
			}

			if (BlackOut.activeSelf == true) {
				yield break;
			}
			
			if (clk == ButtonEquip) {
				SePlay.Play (9);
				ButtonEquipNewMark.SetActive (false); //ボタンの NEW を消す
				// The pushed equip state runs on top of idle until EscapeEquipModeSub pops slot 0.
				sm.PushState (idx, EquipState, null, false); //カードドックを開く
				yield break;
			}
			if(!Player.IsTutorialEnd(false)){
				yield break;
			}
			if (clk == HitArea) {
				sm.PushState(idx, CharacterStatusState);
			}
			else if (clk == ButtonItem) {
				SePlay.Play(4);
				SceneChange("03_ItemMenu");
			}
			else if (clk == ButtonLeft || clk == ButtonRight) {
				SePlay.Play(6);
				// The arrow at the end of the range is hidden, so the index stays within range.
				if(clk == ButtonLeft) CharacterIndex--;
				else CharacterIndex++;
                // Only the targets change here; the easing above slides the characters over the
                // following frames.
                for (int i = 0; i < 3; i++){
					CharaPosX[i] = (-600*i + CharacterIndex*600);
				}
			}
			else if(clk == NoticeInfoEventButton2){
				sm.PushState(idx, TokutenWindowState); //特典表示
			}
			else if(clk == NoticeInfoButton){
				sm.PushState(idx, InformationWindowState, null, true); //Html型対応 //お知らせ強制表示
			}
			else if (clk == this.ButtonRanking) {
				SePlay.Play(4);
				SceneChange ("03_Ranking");
			}
		}
	}

	//特典詳細
	private void TokutenState (int idx, uint loop, object dlv)
	{
		StartCoroutine (_TokutenState(idx, loop, dlv));
	}

	//ダイアログ
	private void DialogState (int idx, uint loop, object dlv)
	{
		StartCoroutine (_DialogState(idx, loop, dlv));
	}
	/// <summary>
	/// dlv must be a DialogParams. The first call builds the shared dialog, created on first use,
	/// and returns. Later calls wait for its cancel click, wait 1.0 s for the close animation,
	/// optionally unblock input, then pop.
	/// </summary>
	private IEnumerator _DialogState (int idx, uint loop, object dlv)
	{
		using(sm.Bind(idx)) {
			var prm = (DialogParams)dlv;
			if(loop==0) {
				BlackOut.SetActive(true);
				NGUIGameBlock.SetActive(true); //誤爆しがちなので、バックキー封印
				Loading1.SetActive(false);
				Loading2.SetActive(false);
				if (CommonDialogInst == null) {
					CommonDialogInst = CommonDialog.Create (false);
				}
				CommonDialogInst.SetFrame(prm.is_gray);
				CommonDialogInst.SetDetailText(prm.msg);
				CommonDialogInst.SetButtonActive ("cancelButton", true);
				CommonDialogInst.SetButtonActive ("Decide_Button_ON", false);
				CommonDialogInst.SetDetailFontSize (5.0f);
				CommonDialogInst.SetDetailAnchor (TextAnchor.MiddleCenter);
				CommonDialogInst.SetDetailAlignment (TextAlignment.Center);
				CommonDialogInst.OpenAnimation ();
				CommonDialogInst.SetStatus (0);
				SePlay.Play (4);
				yield break;
			}
			var clk = TutorialHook(Clicker.Get()); //チュートリアル用に誰かタップしたか
			if(clk==null) yield break;
			if (CommonDialogInst.IsCancelClick (clk)) {
				CommonDialogInst.CloseAnimation ();
				yield return new WaitForSeconds(1.0f); // CloseAnimationが終わるまで待つ
				// Callers that blocked clicks before pushing the dialog set after_block_off so
				// clicking is restored here.
				if(prm.after_block_off){
					BlockClicking (false);
					BlackOut.SetActive(false);
					NGUIGameBlock.SetActive( false );
				}
				sm.PopState(idx);
				yield break;
			}
		}
	}

	//装備画面　編成状態を開く
	private void EquipState(int idx, uint loop, object dlv) {
		StartCoroutine(_EquipState(idx, loop, dlv));
	}
	/// <summary>
	/// The first call enters EQUIP mode unless it is already set. Every call eases characters
	/// toward the position and scale of currentHomeMode. Clicks are handled here only in FRONT mode
	/// with the main menu closed; EQUIP-mode arrows use the public OnClick handlers.
	/// </summary>
	private IEnumerator _EquipState(int idx, uint loop, object dlv) {
		using(sm.Bind(idx)) {
			if(loop==0 && currentHomeMode!=HomeMode.EQUIP) {
				NoticeInfoEventButton2.SetActive(false); //小窓が「装備」とかぶって表示されるのを消しました
				currentHomeMode = HomeMode.EQUIP;
				BlackoutBG.SetActive(true);
				UiTop.SetActive(false);
				EquipPlayerClick.SetActive(true);
				EquipSetArrow();
				HideTopMenuDeco();
				CardDockCtrl.SetEquipPlayerNo(CharacterIndex).
					DisplayCards(true, (lst) => lst.Where(cd => cd.Equip==CharacterIndex || cd.Equip==100000).ToList());
				CardDockCtrl.Show();
				// Makes OnSceneChange clear the new-card flags.
				this.IsCardDockOpened = true; // NEW消去用でドック開いたかチェック
				var statCtrl = CharaStatusCtrl;		//StyleCop
				statCtrl.Reset(playerEquipNew[CharacterIndex]);
				CardDetailCtrl.EqPlayerNo = CharacterIndex;
				CardDetailCtrl.Open(false, true);
				TopMenuScript.Active(true);
				TopMenuScript.SetButtonBackHookOneShot(() =>
				{
					EquipBackKeyHook();
				});
				MainMenuCtrl.AddListener(() => BlockClicking(true), () => BlockClicking(false));
			}
			//自身移動
			for(int i=0; i< Player.CharacterNum;i++) {
				// Eases x and y by a fifth per frame, like IdleState, while z jumps straight to
				// the target.
				var characterPosition = equipCharacterPositionFuncs[(int)currentHomeMode](i);
				var calcX=(characterPosition.x+Player.ObjectN[i].transform.position.x*4)/5;
				var calcY=(characterPosition.y+Player.ObjectN[i].transform.position.y*4)/5;
				// Moves a character to layer 18 once its eased y rises above -46, just short of
				// the EQUIP height -44. Going from EQUIP to FRONT, the first step is (-100 +
				// 4*-44)/5 = -55.2, so the layer 9 set for FRONT is kept.
				if(Player.ControllerN[i].gameObject.layer != 18 && calcY>-46f){
					MoveToLayer(Player.ControllerN[i].transform, 18);
				}
				Player.ObjectN[i].transform.SetPosition(new Vector3(calcX, calcY, characterPosition.z));
				var charcterScale = equipCharacterScales[(int)currentHomeMode];
				// Scale eases by a fifth per frame and snaps to the target once within 0.01, so
				// the comparison with the target becomes equal and easing stops.
				if(Player.ObjectN[i].transform.localScale.x!=charcterScale){ //0.7;
					var calcScale=(charcterScale+Player.ObjectN[i].transform.localScale.x*4)/5;
					if(Math.Abs(charcterScale - calcScale)<0.01f){
						calcScale = charcterScale;
					}
					Player.ControllerN[i].Scale(calcScale);
				}
			}

			//タップ処理
			var clk = TutorialHook(Clicker.Get()); //チュートリアル用に誰かタップしたか
			if(clk==null || currentHomeMode != HomeMode.FRONT || MainMenuCtrl.gameObject.activeSelf) yield break;
			if(clk==EquipFrontArrowLeft) {
				SePlay.Play(6);
				Player.ControllerN[CharacterIndex].Scale(equipCharacterScales[(int)currentHomeMode]);
				// Post-decrement: the character being left has its unsaved preview reverted, then
				// the index moves. For example, index 1 resets character 1 and becomes 0.
				this.EquipResetCharacter(CharacterIndex--);
				EquipMoveCharacter();
			}else if(clk==EquipFrontArrowRight) {
				SePlay.Play(6);
				Player.ControllerN[CharacterIndex].Scale(equipCharacterScales[(int)currentHomeMode]);
				this.EquipResetCharacter(CharacterIndex++);
				EquipMoveCharacter();
			}else if(clk==EquipFrontPlayerClick) {
				SePlay.Play(5);
				EquipBackKeyHook();
			}else if(clk==ItemDetailCancel) {
				SePlay.Play(5);
				var closeCtrl = ItemDetailCtrl.GetComponent<CloseController>();
				closeCtrl.Close("Window_zoom_out");
				BlackOutItemDetail.SetActive(false);
			}
			// 装備カードのタップ処理
			var index = Array.IndexOf (EquipFrontButtonObjects, clk);
			if (index >= 0) {
				var nw = playerEquipNew[CharacterIndex];
				var equip_type = EQUIP_TYPES [index];
				var itemID = nw.GetCardID (equip_type);
				if (itemID >= 0) {
					SePlay.Play (4);
					EquipOpenMemberEquipDetail (itemID, nw.GetLevel (equip_type), nw.GetExp (equip_type));
				}
			}
		}
	}

	/// <summary>
	/// Blocks clicks while the filter panel is open; OnCardDockFilter unblocks them.
	/// </summary>
	private void OnCardDockFilterTabClick ()
	{
		SePlay.Play (9);
		BlockClicking (true);
	}

	private void OnCardDockFilterSound (int no)
	{
		SePlay.Play (6);
	}

	/// <summary>
	/// A changed filter plays one sound, an unchanged one another; in both cases clicks are
	/// unblocked and the filtered list is redrawn.
	/// </summary>
	private void OnCardDockFilter (bool is_change)
	{
		if (is_change) {
			SePlay.Play (6);
		} else {
			SePlay.Play (5);
		}
		BlockClicking (false);
		CardDockCtrl.SetEquipPlayerNo(CharacterIndex).
			DisplayCards(true, (lst) => lst.Where(cd => cd.Equip==CharacterIndex || cd.Equip==100000).ToList());
	}

	/// <summary>
	/// Closing the dock leaves equip mode; in the tutorial this also counts as an NGUI trigger.
	/// </summary>
	private void OnCardDockCloseClick ()
	{
		TutorialHook (null , true);
		SePlay.Play (5);
		EscapeEquipMode ();
	}

	//装備画面の閉じる
	private void EscapeEquipMode()
	{
		StartCoroutine(_EscapeEquipMode ());
	}
	/// <summary>
	/// Acts only in EQUIP mode, so FRONT must be backed out of first. It tweens the characters back
	/// to the NORMAL layout over 0.5 s and updates CharaPosX to match for IdleState. A timed tween
	/// on this object then calls EscapeEquipModeSub when it completes.
	/// </summary>
	private IEnumerator _EscapeEquipMode() {
		if(currentHomeMode != HomeMode.EQUIP)yield break;
		TopMenuScript.ClearButtonBackHookOneShot();
		currentHomeMode = HomeMode.NORMAL;
		ShowTopMenuDeco();
		CardDockCtrl.Hide();
		CardDetailCtrl.Close(true);
		EquipPlayerClick.SetActive(false);
		EquipSetArrow();
		BlackoutBG.SetActive(false);
		float scl = equipCharacterScales[(int)currentHomeMode];
		for(var i = 0; i < Player.CharacterNum; i++) {
			var ch_pos = equipCharacterPositionFuncs[(int)currentHomeMode](i);
			CharaPosX[i] = (int)ch_pos.x;
			iTween.MoveTo(Player.ObjectN[i], iTween.Hash("x", ch_pos.x, "y", ch_pos.y, "z", ch_pos.z, "time", 0.5f));
			iTween.ScaleTo(Player.ObjectN[i], iTween.Hash(
				"x", scl, "y", scl, "z", scl,
				"islocal", true,
				"time", 0.5f
			));
		}
		iTween.ScaleTo(gameObject, iTween.Hash(
			"time", 0.5f,
			"oncomplete", "EscapeEquipModeSub",
			"oncompletetarget", gameObject
		));
	}
	/// <summary>
	/// Public so the tween can call it by name on completion. Restores layers and scales, reverts
	/// any unsaved preview, restores the home buttons, then pops slot 0 back to IdleState.
	/// </summary>
	public void EscapeEquipModeSub() {
		var scl = equipCharacterScales[(int)currentHomeMode];
		for(int i=0; i< Player.CharacterNum; i++){
			MoveToLayer(Player.ControllerN[i].transform, 0);
			Player.ControllerN[i].Scale(scl);
		}
		this.EquipResetCharacter(CharacterIndex);
		Player.ControllerN[CharacterIndex].Scale(scl);
		UiTop.SetActive(true);
		//お知らせボタン
		if(Player.IsHtmlInfoAlive() && Player.IsTutorialEnd(false)){
			NoticeInfoButton.SetActive(true);
		}else{
			NoticeInfoButton.SetActive(false);
		}
		ButtonLeft.SetActive(CharacterIndex>0);
		ButtonRight.SetActive(CharacterIndex<Player.CharacterNum-1);
		//特典ボタン
		if(Player.IsTokutenAlive() && Player.IsTutorialEnd(false)){ //チュートリアル終了後
			NoticeInfoEventButton2.SetActive(true);
		}else{
			NoticeInfoEventButton2.SetActive(false);
		}
		sm.PopState(0);
	}

	/// <summary>
	/// Commits equipment for the selected character. For a card this character wears in a slot type
	/// other than 0, the card in the saved slot is taken off and both arrays clear that slot.
	/// Otherwise the previewed card becomes worn and the previously worn card is freed. Then the
	/// preview is saved as the new state.
	/// </summary>
	public void OnCardDetailDecideClick(TCard card)
	{
		TutorialHook (null , true);
		//現在の装備計算
		var eq_type = CardMaster.GetEquipType(card.Id);
		var cur_card = this.cardList.GetCard(playerEquipNow[CharacterIndex].GetIndex(eq_type));
		var rep_card = this.cardList.GetCard(playerEquipNew[CharacterIndex].GetIndex(eq_type));
		var nxt_card = (TCard)null;
		if (card.Equip == CharacterIndex && CardMaster.GetEquipType(card.Id) != 0){
			if (cur_card != null) {
				cur_card.Equip = 100000;
				nxt_card = cur_card;
				playerEquipNow[CharacterIndex].SetIndex(eq_type, -1);
				playerEquipNew[CharacterIndex].SetIndex(eq_type, -1);
			}
		} else {
			if (rep_card != null) {
				rep_card.Equip = CharacterIndex;
				if (cur_card != null) {
					cur_card.Equip = 100000;
				}
				nxt_card = rep_card;
			}
		}
		CardDockCtrl.SetEquipPlayerNo(CharacterIndex).
			DisplayCards (false, (lst) => lst.Where(cd => cd.Equip==CharacterIndex || cd.Equip==100000).ToList());
		CardDetailCtrl.card = nxt_card;
		CardDetailCtrl.Open (false, false);
		EquipCharacter (CharacterIndex, playerEquipNew[CharacterIndex]);
		// Clears the flag so the commit is not reverted later; EquipSaveCard copies the preview
		// into playerEquipNow and Player data.
		isEquipReset = false;
		EquipSaveCard(CharacterIndex);
		CharaStatusCtrl.Reset(playerEquipNew[CharacterIndex]);
	}

	/// <summary>
	/// Blocks background clicks, closes any rank-up display and, for a card this character wears,
	/// previews it in its slot. Then it opens the tabbed dialog. Clicks stay blocked until a tabbed
	/// callback or its dialog unblocks them.
	/// </summary>
	private void OnCardDetailSellClick (TCard card)
	{
		TutorialHook(null, true);
		// 裏の操作をブロック
		BlockClicking(true);
		SePlay.Play (9);
		// ランクアップ画面を閉じて初期状態にします.
		RankUp (false);
		if (card != null) {
			var eq_type = CardMaster.GetEquipType (card.Id);
			if (card.Equip == CharacterIndex && eq_type != 0) {
				var nw = playerEquipNow[CharacterIndex].Clone ();
				nw.SetIndex (eq_type, card.Index);
				playerEquipNew[CharacterIndex] = nw;
				EquipCharacter (CharacterIndex, nw);
				CharaStatusCtrl.Set (nw);
				// カード詳細
				CardDetailCtrl.card = card;
				CardDetailCtrl.Open (EquipCheck (card));
			}
		}
		// カード詳細一括
		CardDetailTabbedCtrl.Card = card;
		CardDetailTabbedCtrl.Open ();

	}
	/// <summary>
	/// Slides the top-menu decoration back to y 96 at full height over 0.5 s; HideTopMenuDeco moves
	/// it to y 130 at half height.
	/// </summary>
	public void ShowTopMenuDeco(){
		iTween.MoveTo(TopMenuDeco, iTween.Hash(
			"y", 96.0f*1, "scale_y", 1.0f,
			"islocal", true,
			"time", 0.5f
		));
		iTween.ScaleTo(TopMenuDeco, iTween.Hash(
			"y", 1.0f,
			"islocal", true,
			"time", 0.5f
		));
	}
	public void HideTopMenuDeco(){
		iTween.MoveTo(TopMenuDeco, iTween.Hash(
			"y", 130.0f,
			"islocal", true,
			"time", 0.5f
		));
		iTween.ScaleTo(TopMenuDeco, iTween.Hash(
			"y", 0.5f,
			"islocal", true,
			"time", 0.5f
		));
	}
	/// <summary>
	/// The parameters shadow the fields of the same names; the card and status controllers are
	/// updated only when their arguments are given.
	/// </summary>
	private void RankUp(bool active, TCard toCard = null, TPlayerEquip playerEquipNew = null, TPlayerEquip playerEquipNow = null)
	{
		rankUpObject.SetActive(active);
		if (toCard != null) {
			CardDetailCtrl.RankUp (toCard);
		}
		if (playerEquipNew != null) {
			CharaStatusCtrl.RankUp (playerEquipNew, playerEquipNow);
		}
	}
	/// <summary>
	/// NORMAL hides all four arrows. EQUIP and FRONT each show only their own pair, with the right
	/// arrow while CharacterIndex+1 &lt; CharacterNum and the left one while CharacterIndex &gt; 0.
	/// </summary>
	private void EquipSetArrow() {
		switch(currentHomeMode) {
		case HomeMode.NORMAL:
			EquipFrontArrowRight.SetActive(false);
			EquipFrontArrowLeft.SetActive(false);
			EquipArrowRight.SetActive(false);
			EquipArrowLeft.SetActive(false);
			break;
		case HomeMode.EQUIP:
			EquipFrontArrowRight.SetActive(false);
			EquipFrontArrowLeft.SetActive(false);
			EquipArrowRight.SetActive(CharacterIndex+1 < Player.CharacterNum);
			EquipArrowLeft.SetActive(CharacterIndex > 0);
			break;
		case HomeMode.FRONT:
			EquipArrowRight.SetActive(false);
			EquipArrowLeft.SetActive(false);
			EquipFrontArrowRight.SetActive(CharacterIndex+1 < Player.CharacterNum);
			EquipFrontArrowLeft.SetActive(CharacterIndex > 0);
			break;
		}
	}

	/// <summary>
	/// Refreshes everything tied to the selected character after CharacterIndex has changed:
	/// arrows, front card names, dock list, status comparing preview with saved, and an empty card
	/// detail.
	/// </summary>
	private void EquipMoveCharacter() {
		//カードの矢印
		EquipSetArrow();
		//最前面の装備カードオブジェクトを更新
		TPlayerEquip nw = playerEquipNew[CharacterIndex];
		for(int i = 0; i < EQUIP_TYPES.Length; i++) {
			EquipFrontCardObjects[i].SetText(CardMaster.GetName(nw.GetCardID(EQUIP_TYPES[i])));
		}
		//カードリストを更新
		CardDockCtrl.SetEquipPlayerNo(CharacterIndex).
			DisplayCards(false, (lst) => lst.Where(cd => cd.Equip==CharacterIndex || cd.Equip==100000).ToList());
		//ステータス
		CharaStatusCtrl.Set(playerEquipNew[CharacterIndex], playerEquipNow[CharacterIndex]);
		//カード詳細
		CardDetailCtrl.Clear();
		CardDetailCtrl.EqPlayerNo = CharacterIndex;
		CardDetailCtrl.Open(false, false);
	}

	/// <summary>
	/// Enters FRONT mode on top of EQUIP: blocks NGUI input, hooks the back button to return to
	/// EQUIP, moves the characters to layer 9 and fills the front card names in EQUIP_TYPES order.
	/// </summary>
	private void EquipMoveCharacterFront() {
		currentHomeMode = HomeMode.FRONT;
		BlackOutEquip.SetActive(true);
		NGUIGameBlock.SetActive (true);
		EquipSetArrow();
		TopMenuScript.SetButtonBackHookOneShot(() =>
		{
			EquipBackKeyHook();
		});
		for(int i = 0; i < Player.CharacterNum;i++) {
			MoveToLayer(Player.ControllerN[i].transform, 9);
		}
		TopMenuScript.Active(true);
		TPlayerEquip nw = playerEquipNew[CharacterIndex];
		for(int i = 0; i < EQUIP_TYPES.Length; i++) {
			EquipFrontCardObjects[i].SetText(CardMaster.GetName(nw.GetCardID(EQUIP_TYPES[i])));
		}
		EquipFrontPlayerClick.SetActive(true);
		EquipFrontTop.SetActive(true);
	}

	/// <summary>
	/// In EQUIP it leaves equip mode. In FRONT it goes back to EQUIP and undoes what
	/// EquipMoveCharacterFront showed. In NORMAL it does nothing.
	/// </summary>
	private void EquipBackKeyHook() {
		if(currentHomeMode==HomeMode.EQUIP) {
			SePlay.Play(5);
			EscapeEquipMode();
		}else if(currentHomeMode==HomeMode.FRONT) {
			SePlay.Play(5);
			currentHomeMode = HomeMode.EQUIP;
			EquipFrontTop.SetActive(false);
			EquipFrontPlayerClick.SetActive(false);
			EquipSetArrow();
			BlackOutEquip.SetActive(false);
			NGUIGameBlock.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds the character's look from gender, hair and the card id of each of equip types 0 to
	/// 5, in that order.
	/// </summary>
	private void EquipCharacter(int playerIndex, TPlayerEquip playerEquip) {
		Player.ControllerN[playerIndex].Set(playerEquip.GenderType, playerEquip.HairType, playerEquip.HairColor,
			playerEquip.GetCardID(0),
			playerEquip.GetCardID(1),
			playerEquip.GetCardID(2),
			playerEquip.GetCardID(3),
			playerEquip.GetCardID(4),
			playerEquip.GetCardID(5),
			false, false
		);
		// 編集中に装備を変更しまくるとメモリーアウトするので、頻繁に解放する
		AssetBundleManager.Clear();
	}

	/// <summary>
	/// True for a card this character wears in a slot type other than 0. Otherwise it is true only
	/// for a free card, and only when the total card Wp of the preview's six slots fits the
	/// character's Wp; for example, slot totals 10+12+5=27 against Wp 30 gives true.
	/// </summary>
	private bool EquipCheck(TCard card) {
		if(card == null) return false;
		if(card.Equip == CharacterIndex && CardMaster.GetEquipType(card.Id) != 0) {
			return true;
		}else{
			TPlayerEquip nw = playerEquipNew[CharacterIndex];
			int cur_wp = Player.Wp[CharacterIndex];
			int now_wp = 0;
			foreach(int eq_type in EQUIP_TYPES) {
				now_wp += CardMaster.GetCardWp(nw.GetCardID(eq_type));
			}
			return card.Equip == 100000 && now_wp <= cur_wp;
		}
	}

	/// <summary>
	/// Copies the preview's slot indexes into Player.EquipCardIndex, makes the saved state a clone
	/// of the preview, then saves and syncs.
	/// </summary>
	public void EquipSaveCard(int playerIndex) {
		TPlayerEquip nw = playerEquipNew[playerIndex];
		var data = nw.GetEquipDataIndex();
		for(int i = 0; i < data.Length;i++) {
			Player.EquipCardIndex[playerIndex, i] = data[i];
		}
		playerEquipNow[playerIndex] = playerEquipNew[playerIndex].Clone();
		Player.SaveCard();
		Player.SyncEquipCard();
	}

	/// <summary>
	/// Reverts the character's look and preview to the saved equipment, but only if a dock click
	/// has changed the preview since the last commit or reset.
	/// </summary>
	private void EquipResetCharacter(int playerIndex) {
		if(isEquipReset == false) return;
		isEquipReset = false;
		var nw = playerEquipNow[playerIndex].Clone();
		EquipCharacter(playerIndex, nw);
		playerEquipNew[playerIndex] = nw;
	}

	private void EquipOpenMemberEquipDetail(int item_id, int item_level, int item_exp) {
		StartCoroutine(_EquipOpenMemberEquipDetail(item_id, item_level, item_exp));
	}
	/// <summary>
	/// Hides the detail window until the asset bundles it requested have loaded, then shows it with
	/// the zoom-in animation; a negative id opens nothing.
	/// </summary>
	private IEnumerator _EquipOpenMemberEquipDetail(int item_id, int item_level, int item_exp) {
		if(item_id < 0) yield break;
		BlackOutItemDetail.SetActive(true);
		ItemDetailCtrl.gameObject.SetActive(false);
		ItemDetailCtrl.Set(item_id, item_level, item_exp, false, true);
		yield return StartCoroutine(AssetBundleManager.WaitRoutine());
		ItemDetailCtrl.gameObject.SetActive(true);
		ItemDetailCtrl.gameObject.animation.Play("Window_zoom_in");
	}

	/// <summary>
	/// Sets the layer on the object and, recursively, on every descendant.
	/// </summary>
	private void MoveToLayer(Transform root, int layer) {
		root.gameObject.layer = layer;
		foreach(Transform child in root) {
			MoveToLayer(child, layer);
		}
	}

	/// <summary>
	/// Works only in EQUIP mode with the main menu closed and the tutorial finished; resets the
	/// character being left before the index moves.
	/// </summary>
	public void OnClickEquipArrowLeft() {
		if(MainMenuCtrl.gameObject.activeSelf || currentHomeMode != HomeMode.EQUIP || Player.IsTutorialEnd(false)==false) return;
		Player.ControllerN[CharacterIndex].Scale(equipCharacterScales[(int)currentHomeMode]);
		this.EquipResetCharacter(CharacterIndex--);
		EquipMoveCharacter();
	}

	public void OnClickEquipArrowRight() {
		if(MainMenuCtrl.gameObject.activeSelf || currentHomeMode != HomeMode.EQUIP || Player.IsTutorialEnd(false)==false) return;
		Player.ControllerN[CharacterIndex].Scale(equipCharacterScales[(int)currentHomeMode]);
		this.EquipResetCharacter(CharacterIndex++);
		EquipMoveCharacter();
	}

	/// <summary>
	/// Under the same conditions as the arrows, switches from EQUIP to the FRONT view.
	/// </summary>
	public void OnClickEquipCharacter() {
		if(MainMenuCtrl.gameObject.activeSelf || currentHomeMode != HomeMode.EQUIP || Player.IsTutorialEnd(false)==false) return;
		EquipMoveCharacterFront();
	}

	private void OnTabbedRankUp (TCard card, int num)
	{
		StartCoroutine (_OnTabbedRankUp(card, num));
	}
	/// <summary>
	/// num -1 means raise to max rank; any other num is clamped so the rank does not pass max. For
	/// example, max 10, rank 7 and num 5 give addRank 3 and nextRank 10. If the save fails, clicks
	/// are unblocked and nothing else changes.
	/// </summary>
	private IEnumerator _OnTabbedRankUp (TCard card, int num)
	{
		TutorialHook (null , true);
		SePlay.Play(16);
		BlockClicking (true);
		// ランクをMAXまでアップするボタンを押すとマイナスの値が入ってくるので
		var cardMaxRank = CardMaster.GetMaxLevel(card.Id); // このカードのマックスランク
		var cardRank = Player.CardLevel [card.Index]; // このカードの現在のランク
		var addRank = 0;
		if (num == -1) {
			addRank = cardMaxRank - cardRank; // MAXまでアップする場合は [ (Max、現在値)]を代入
		} else {
			addRank = num; //通常アップ時は受け取った値をそのまま代入
			if (cardRank + addRank > cardMaxRank) {//MAXランクを超える時はギリMAXランクにする.
				addRank = cardMaxRank - cardRank;
			}
		}
		// ここから差分を足してみる.
		var nextRank = cardRank + addRank;
		//ランクアップ
		if (!Player.SaveCardRankUp (card, nextRank)) { //API
			BlockClicking (false);
			yield break;
		}
		// Updates the dock's copy of the card so the list shows the new rank and exp without
		// rebuilding it.
		var cdCard = this.cardList.GetCard (card.Index);
		cdCard.Rank = nextRank;
		cdCard.Exp = CardMaster.GetNextExp(nextRank - 1);
		CardDockCtrl.SetEquipPlayerNo(CharacterIndex).
			DisplayCards(false, (lst) => lst.Where(cd => cd.Equip==CharacterIndex || cd.Equip==100000).ToList());
		Player.SyncEquipCard ();
		RankUp (true, cdCard, playerEquipNew[CharacterIndex], playerEquipNow[CharacterIndex]);
		yield return new WaitForSeconds (2.6f);
		// Skills whose required rank (above 0) the card already had are marked -1. Any remaining
		// skill whose required rank the new rank reaches is listed. For example, required ranks 3,
		// 6 and 9 going from rank 5 to 8 list only the second skill.
		var now_skill_lvs = new int[]{-1, -1, -1};
		for(int i=0;i<3;i++){
			now_skill_lvs[i] = CardMaster.GetSkillLevel(card.Id, i);
			if(now_skill_lvs[i] > 0 && cardRank >= now_skill_lvs[i] ) now_skill_lvs[i] = -1;
		}
		var new_skill_names = new List<string>();
		for(var i=0;i<3;i++){
			if(now_skill_lvs[i]<0) continue;
			if(cardRank + addRank >= now_skill_lvs[i]){
				new_skill_names.Add(CardMaster.GetSkillName(card.Id,i));
			}
		}
		var card_name = CardMaster.GetName(card.Id);
		var prm = new DialogParams();
		prm.msg = String.Format ("ランクアップ！\n「{0}」\nがランク {1} に、なりました。", card_name, Player.CardLevel [card.Index]);
		if(new_skill_names.Count>0){
			prm.msg += "\n\n";
		}
		for(var i=0;i<new_skill_names.Count;i++){
			prm.msg += "「"+new_skill_names[i]+"」\n";
		}
		if(new_skill_names.Count>0){
			prm.msg += "のスキルを習得しました。";
		}
		prm.is_gray = false;
		prm.after_block_off = true;
		// after_block_off makes the dialog unblock the clicks blocked at the start.
		sm.PushState(0, DialogState, null, prm);
	}

	/// <summary>
	/// Sells one card for the gold SaveCardSell returns. It then fixes both equip arrays' card
	/// references, rebuilds the card list and dock, reverts any unsaved preview, logs the sale and
	/// pushes a dialog that unblocks clicks.
	/// </summary>
	private void OnTabbedSell(TCard card) {
		SePlay.Play (19);
		var plus_gold = Player.SaveCardSell (card);

		//レベルアップなどでカードが手元から消えてることがあるので、補正
		foreach(var cln in playerEquipNow) cln.RivisionCard ();
		foreach(var cln in playerEquipNew) cln.RivisionCard();

		Player.SaveCard ();
		Player.SyncEquipCard ();
		var card_name = CardMaster.GetName (card.Id);
		CardDetailCtrl.Clear ();
		this.cardList.SetCardData(
			Player.CardNowNum,
			Player.CardId,
			Player.CardIsNew,
			Player.CardLevel,
			null
		);
		this.cardList.SetEquipNo(Player.EquipCardIndex);

		CardDockCtrl.SetCardList (this.cardList).SetEquipPlayerNo(CharacterIndex).
			DisplayCards (false, (lst) => lst.Where(cd => cd.Equip==CharacterIndex || cd.Equip==100000).ToList());

		Player.ControllerN [CharacterIndex].Scale (equipCharacterScales[(int)currentHomeMode]);
		this.EquipResetCharacter (CharacterIndex);
		this.CharaStatusCtrl.Set (playerEquipNew[CharacterIndex]);

		// カード売却ログ
		var conn = APIConnecter.Create (Const.HOUND_API_SYNTHESIS_LOG);
		conn.AddField("pid", ""+Player.Pid);
		var lst = new List<Dictionary<string,object>>();
		var dic = new Dictionary<string,object>();
		dic["buy_id"] = (int)card.Id;
		dic["buy_level"] = (int)card.Rank;
		dic["buy_gold"] = (int)plus_gold;
		lst.Add(dic);
		conn.AddField("card", lst);
		StartCoroutine (conn.connect ());

		var prm = new DialogParams();
		prm.msg = "「"+card_name+"」を\n\n"+plus_gold+" Goldで、\n売却しました。";
		prm.is_gray = false;
		prm.after_block_off = true;
		sm.PushState(0, DialogState, null, prm);
	}

	/// <summary>
	/// Adds the total gold once, capped at 999999, and marks each sold card's id, level and exp -1
	/// before Player.RivisionCard compacts the list. The rest mirrors OnTabbedSell.
	/// </summary>
	private void OnTabbedAllSell (List<int> card_idx_lst, int plus_gold, int rare)
	{
		SePlay.Play (19);
		var prm_lst = new List<Dictionary<string, object>>();
		int first_gold_val = plus_gold; //複数枚売却時のゴールド混合防止策
		Player.Gold += plus_gold;
		if (Player.Gold > 999999) {
			Player.Gold = 999999;
		}
		Player.SaveStatus ();
		foreach (var idx in card_idx_lst) {
			var dic = new Dictionary<string, object> ();
			dic ["buy_id"] = (int)Player.CardId [idx];
			dic ["buy_level"] = (int)Player.CardLevel [idx];
			// The whole total is logged on the first card and 0 on the others; three cards selling
			// for 1500 log 1500, 0 and 0.
			dic ["buy_gold"] = (int)first_gold_val;
			first_gold_val = 0;
			prm_lst.Add (dic);
			Player.CardId [idx] = -1;
			Player.CardLevel [idx] = -1;
			Player.CardExp [idx] = -1;
		}
		Player.RivisionCard ();
		Player.SaveCard ();

		//レベルアップなどでカードが手元から消えてることがあるので、補正
		foreach(var cln in playerEquipNow) cln.RivisionCard ();
		foreach(var cln in playerEquipNew) cln.RivisionCard();

		CardDetailCtrl.Clear ();
		this.cardList.SetCardData(
			Player.CardNowNum,
			Player.CardId,
			Player.CardIsNew,
			Player.CardLevel,
			null
		);
		this.cardList.SetEquipNo(Player.EquipCardIndex);
		CardDockCtrl.SetCardList (this.cardList).SetEquipPlayerNo(CharacterIndex).
			DisplayCards (false, (lst) => lst.Where(cd => cd.Equip==CharacterIndex || cd.Equip==100000).ToList());

		Player.ControllerN [CharacterIndex].Scale (equipCharacterScales[(int)currentHomeMode]);
		this.EquipResetCharacter (CharacterIndex);
		this.CharaStatusCtrl.Set (playerEquipNew[CharacterIndex]);
		var conn = APIConnecter.Create (Const.HOUND_API_SYNTHESIS_LOG);
		conn.AddField ("pid", "" + Player.Pid);
		conn.AddField ("card", prm_lst);
		StartCoroutine (conn.connect ());
		var prm = new DialogParams ();
		prm.msg = String.Format("{0} Goldで、\n一括売却しました。", ""+plus_gold);
		prm.is_gray = false;
		prm.after_block_off = true;
		sm.PushState (0, DialogState, null, prm);
	}

	private void OnTabbedCancel(TCard card, int selectedTabIndex) {
		BlockClicking(false);
	}

	/// <summary>
	/// Blocking turns off the top menu and every UI camera listed in UiCameras; unblocking turns
	/// them back on.
	/// </summary>
	private void BlockClicking(bool block) {
		TopMenuScript.Active (!block);
		for(var i=0; i<UiCameras.Length; i++){
			UiCameras[i].enabled = !block;
		}
	}

    #region シーン遷移。
    /// <summary>
    /// Runs when the scene changes.
    /// </summary>
    private void OnSceneChange()
	{
		// Webビュー
		if(this.webViewObject != null) {
			this.webViewObject.SetVisibility(false);
		}
		// ドックを開いていたらNEWを消去
		if(this.IsCardDockOpened) {
			Player.ClearNewCardFlags();
		}
	}
	void SceneChange (string sceneName)
	{
		PerformSceneChange(sceneName, true, true);
	}
	#endregion

	#region チュートリアル。
	//チュートリアル（クリック出来ない間は停止）
	private void TutorialSubState(int idx, uint loop, object dlv)
	{
		if(Player.IsTutorialEnd(false)) return;
	}

	/// <summary>
	/// With the tutorial finished, the click passes through unchanged. Otherwise the top menu is
	/// turned off and the handler for the current Tutorial.Status decides; with no handler, the
	/// click is swallowed. is_ngui_trig is true when NGUI callbacks call it with no click.
	/// </summary>
	private GameObject TutorialHook(GameObject clk = null, bool is_ngui_trig = false)
	{
		if(Player.IsTutorialEnd(false)) return clk;
		TopMenuScript.Active(false);
		if(false == TutorialFunc.ContainsKey(Tutorial.Status)) return null; //null返しておくと上手く動作させられる。
		return TutorialFunc[Tutorial.Status](clk, is_ngui_trig);
	}

	/// <summary>
	/// Each handler advances Tutorial.Status when its condition is met, so the steps run in status
	/// order. Only the equip-button steps and the dialog-cancel step return the click, letting it
	/// act.
	/// </summary>
	private void InitTutorialHook()
	{
		// Advances unconditionally on its first call, after pointing the arrow at the equip
		// button.
		TutorialFunc[TutorialStatus.NO_03_03] = (GameObject clk, bool is_ngui_trig)=>{
			TopMenuScript.Active(false);
			TutorialScript.Arrow(-140f, -120f, 1, 0.5f);
			Tutorial.Status++;
			return null;
		};
		TutorialFunc[TutorialStatus.NO_03_03_2] = (GameObject clk, bool is_ngui_trig)=>{
			if(clk==ButtonEquip) {
				TutorialColliderCtrl.ColliderOn(TutorialColliderEnum.DOCK_CARD_01);
				TutorialScript.Arrow(-100f, 50f, 0, 1.0f);
				Tutorial.Status++;
				return clk;
			}
			return null;
		};
		TutorialFunc[TutorialStatus.NO_03_03_3] = (GameObject clk, bool is_ngui_trig)=>{
			if (is_ngui_trig) {
				TutorialColliderCtrl.ColliderOn(TutorialColliderEnum.DETAIL_DECIDE);
				TutorialScript.Arrow(130f, -140f, 1, 0.0f);
				Tutorial.Status++;
			}
			return null;
		};
		TutorialFunc[TutorialStatus.NO_03_04] = (GameObject clk, bool is_ngui_trig)=>{
			if (is_ngui_trig) {
				TutorialColliderCtrl.ColliderOn(TutorialColliderEnum.DOCK_CLOSE);
				TutorialScript.Arrow(-100f, -40f, 0, 0.3f);
				Tutorial.Status++;
			}
			return null;
		};
		TutorialFunc[TutorialStatus.NO_03_05] = (GameObject clk, bool is_ngui_trig)=>{
			if (is_ngui_trig) {
				TutorialScript.DelArrow();
				TutorialScript.Npc(true);
				// isTouch is cleared before the message, so the next steps advance only on a fresh
				// touch.
				Tutorial.isTouch = false;
				TutorialScript.Message(6);
				Tutorial.Status++;
			}
			return null;
		};
		TutorialFunc[TutorialStatus.NO_03_06] = (GameObject clk, bool is_ngui_trig)=>{
			if (Tutorial.isTouch) {
				Tutorial.isTouch = false;
				TutorialScript.Message(7);
				Tutorial.Status++;
			}
			return null;
		};
		TutorialFunc[TutorialStatus.NO_03_07] = (GameObject clk, bool is_ngui_trig)=>{
			if (Tutorial.isTouch) {
				Tutorial.isTouch = false;
				ButtonEquip.SetActive(false);
				ButtonItem.SetActive(false);
				TutorialScript.Npc(false);
				TutorialScript.Arrow(-200f, 120f, 0, 0.1f);
				Tutorial.Status++;
			}
			return null;
		};
		// Once the main menu is open, shows every menu button in its Off form and hides the active
		// forms and the cancel button before advancing.
		TutorialFunc[TutorialStatus.NO_03_07_2] = (GameObject clk, bool is_ngui_trig)=>{
			TopMenuScript.Active(true);
			if(MainMenuObject.activeSelf) {
				MainMenuCtrl.ButtonCancel.SetActive(false);
				MainMenuCtrl.ButtonHomeOff.SetActive(true);
				MainMenuCtrl.ButtonSynthesisOff.SetActive(true);
				MainMenuCtrl.ButtonShopOff.SetActive(true);
				MainMenuCtrl.ButtonArenaOff.SetActive(true);
				MainMenuCtrl.ButtonFriendOff.SetActive(true);
				MainMenuCtrl.ButtonEventOff.SetActive(true);
				MainMenuCtrl.ButtonOptionOff.SetActive(true);
				MainMenuCtrl.ButtonHome.SetActive(false);
				MainMenuCtrl.ButtonSynthesis.SetActive(false);
				MainMenuCtrl.ButtonShop.SetActive(false);
				MainMenuCtrl.ButtonArena.SetActive(false);
				MainMenuCtrl.ButtonFriend.SetActive(false);
				MainMenuCtrl.ButtonEvent.SetActive(false);
				MainMenuCtrl.ButtonOption.SetActive(false);
				TutorialScript.Arrow(50f, 50f, 0, 0.5f);
				Tutorial.Status++;
			}
			return null;
		};

		TutorialFunc[TutorialStatus.NO_04_11] = (GameObject clk, bool is_ngui_trig)=>{
			TopMenuScript.Active(false);
			TutorialScript.Arrow(-140f, -120f, 1, 0.5f);
			Tutorial.Status++;
			return null;
		};

		TutorialFunc[TutorialStatus.NO_05_01] = (GameObject clk, bool is_ngui_trig)=>{
			if(clk==ButtonEquip) {
				TutorialColliderCtrl.ColliderOn(TutorialColliderEnum.DOCK_CARD_02);
				TutorialScript.Arrow(-50f, 50f, 0, 1.0f);
				Tutorial.Status++;
				return clk;
			}
			return null;
		};
		TutorialFunc[TutorialStatus.NO_05_02] = (GameObject clk, bool is_ngui_trig)=>{
			if (is_ngui_trig) {
				TutorialColliderCtrl.ColliderOn(TutorialColliderEnum.DETAIL_SELL);
				TutorialScript.Arrow(145f, -100f, 1, 0.3f);
				Tutorial.Status++;
			}
			return null;
		};
		TutorialFunc[TutorialStatus.NO_05_03] = (GameObject clk, bool is_ngui_trig)=>{
			if (is_ngui_trig) {
				TutorialColliderCtrl.ColliderOn(TutorialColliderEnum.DETAIL_TABBED_X1);
				TutorialScript.Arrow(90f, -30f, 0, 0.3f);
				Tutorial.Status++;
			}
			return null;
		};
		TutorialFunc[TutorialStatus.NO_05_04] = (GameObject clk, bool is_ngui_trig)=>{
			if (is_ngui_trig) {
				TutorialScript.Arrow(-110f, 60f, 2, 3.0f);
				Tutorial.Status++;
			}
			return null;
		};
		TutorialFunc[TutorialStatus.NO_05_05] = (GameObject clk, bool is_ngui_trig)=>{
			// Advances only when the shared dialog's cancel button is the click, and returns that
			// click so DialogState closes the dialog.
			if (CommonDialogInst != null && CommonDialogInst.IsCancelClick (clk)) {
				TutorialColliderCtrl.ColliderOn(TutorialColliderEnum.DOCK_CLOSE);
				ButtonEquip.SetActive(false);
				ButtonItem.SetActive(false);
				TutorialScript.Arrow(-100f, -40f, 0, 1.0f);
				Tutorial.Status++;
				return clk;
			}
			return null;
		};
		TutorialFunc[TutorialStatus.NO_05_06] = (GameObject clk, bool is_ngui_trig)=>{
			if (is_ngui_trig) {
				TutorialScript.DelArrow();
				TutorialScript.Npc(true);
				Tutorial.isTouch = false;
				TutorialScript.Message(9);
				Tutorial.Status++;
			}
			return null;
		};
		TutorialFunc[TutorialStatus.NO_05_07] = (GameObject clk, bool is_ngui_trig)=>{
			if (Tutorial.isTouch) {
				Tutorial.isTouch = false;
				TutorialScript.Message(10);
				Tutorial.Status++;
			}
			return null;
		};
		TutorialFunc[TutorialStatus.NO_05_08] = (GameObject clk, bool is_ngui_trig)=>{
			if (Tutorial.isTouch) {
				Tutorial.isTouch = false;
				ButtonEquip.SetActive(false);
				ButtonItem.SetActive(false);
				TutorialScript.Npc(false);
				TutorialScript.Arrow(-200f, 120f, 0, 0.1f);
				Tutorial.Status++;
			}
			return null;
		};
		TutorialFunc[TutorialStatus.NO_05_09] = (GameObject clk, bool is_ngui_trig)=>{
			TopMenuScript.Active(true);
			if(MainMenuObject.activeSelf) {
				MainMenuCtrl.ButtonCancel.SetActive(false);
				MainMenuCtrl.ButtonHomeOff.SetActive(true);
				MainMenuCtrl.ButtonSynthesisOff.SetActive(true);
				MainMenuCtrl.ButtonShopOff.SetActive(true);
				MainMenuCtrl.ButtonArenaOff.SetActive(true);
				MainMenuCtrl.ButtonFriendOff.SetActive(true);
				MainMenuCtrl.ButtonEventOff.SetActive(true);
				MainMenuCtrl.ButtonOptionOff.SetActive(true);
				MainMenuCtrl.ButtonHome.SetActive(false);
				MainMenuCtrl.ButtonSynthesis.SetActive(false);
				MainMenuCtrl.ButtonShop.SetActive(false);
				MainMenuCtrl.ButtonArena.SetActive(false);
				MainMenuCtrl.ButtonFriend.SetActive(false);
				MainMenuCtrl.ButtonEvent.SetActive(false);
				MainMenuCtrl.ButtonOption.SetActive(false);
				TutorialScript.Arrow(50f, 50f, 0, 0.5f);
				Tutorial.Status++;
			}
			return null;
		};
	}
	#endregion

	//ダイアログのパラメータ
	private class DialogParams
	{
		/// <summary>
		/// When true, closing the dialog unblocks clicks and hides BlackOut and NGUIGameBlock.
		/// is_gray selects the dialog frame and defaults to true.
		/// </summary>
		public bool after_block_off;
		public string msg = "";
		public bool is_gray = true;
	}

	/// <summary>
	/// The ordinal of each mode indexes equipCharacterScales and equipCharacterPositionFuncs; COUNT
	/// has no entry in either.
	/// </summary>
	private enum HomeMode
	{
		NORMAL,
		EQUIP,
		FRONT,
		COUNT,
	}
}
