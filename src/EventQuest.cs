/*
 * Runs an event-quest map scene as a layered state machine: Start creates sm and pushes InitState,
 * Update ticks it each frame, and each state method starts a coroutine that branches on the loop
 * value it is given and pushes or pops further states. InitState builds the booth map, the player
 * figure and the boss figures, then resumes the screen named by the static UiStatus, which
 * together with the static Result fields carries a run across the trip to the battle scene. A run
 * goes through BeforeExecQuestState, then either BattleStartState, which loads the battle scene,
 * or AfterExecQuestState, which credits rewards, advances booth progress and releases the next
 * booths. A second layer runs BackgroundSubState, which applies deferred blackout changes and
 * camera scrolling. Subclasses supply the start and battle hooks and may override the virtual
 * states.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using jp.co.quaronex.common;
 
public abstract class EventQuest : EventQuestBase {

	public GameObject BlackOutFront;
	public GameObject BlackOutBack;
	/// <summary>
	/// Countdown that SetBlackOut sets to 2 and BackgroundSubState decrements on each call; the
	/// pending change in BlackOutFlags is applied when it reaches 0, then the value is parked at -1
	/// so later decrements stay below 0.
	/// </summary>
	private int BlackOutStep;

	public GameObject UiTop;
	public GameObject PlayerGold;
	public GameObject PrefabBoothS;
	public GameObject PrefabBoothL;
	public GameObject PrefabPointLine;
	public GameObject UiPc;
	public GameObject UiBoss;
	public GameObject GrimoireObject;

	// Quest map
	public GameObject QuestCamera;
	public GameObject QuestMap;
	/// <summary>
	/// Set in InitState loop 2 and used to load the map texture and to turn booth positions into
	/// scroll positions.
	/// </summary>
	[System.NonSerialized] protected QuestMapController QuestMapCtrl;
	public GameObject QuestMapButtonLeft;
	public GameObject QuestMapButtonRight;
	public GameObject QuestMapButtonAreaMap;
	public GameObject QuestMapButtonNew;
	
	// Quest areamap
	public GameObject QuestAreaMapTop;
	public GameObject QuestAreaMapButtonCancel;
	public GameObject QuestAreaMapButton1;
	public GameObject QuestAreaMapButton2;
	public GameObject QuestAreaMapButton3;
	public GameObject QuestAreaMapButton4;
	
	// Quest window
	public GameObject QuestWindowTop;
	public GameObject QuestWindowDetail;
	public GameObject QuestWindowBg;
	public GameObject QuestWindowButtonCancel;
	public GameObject QuestWindowBossDetail;
	public GameObject QuestWindowQuestId1;
	public GameObject QuestWindowQuestId2;
	public GameObject QuestWindowTextHifun;
	public GameObject QuestWindowName;
	public GameObject QuestWindowAp;
	public GameObject QuestWindowStar1Off;
	public GameObject QuestWindowStar2Off;
	public GameObject QuestWindowStar3Off;
	public GameObject QuestWindowStar4Off;
	public GameObject QuestWindowStar5Off;
	public GameObject QuestWindowStar6Off;
	public GameObject QuestWindowStar7Off;
	public GameObject QuestWindowStar8Off;
	public GameObject QuestWindowStar1A;
	public GameObject QuestWindowStar1B;
	public GameObject QuestWindowStar2A;
	public GameObject QuestWindowStar2B;
	public GameObject QuestWindowStar3A;
	public GameObject QuestWindowStar3B;
	public GameObject QuestWindowStar4A;
	public GameObject QuestWindowStar4B;
	public GameObject QuestWindowStar5A;
	public GameObject QuestWindowStar5B;
	public GameObject QuestWindowStar6A;
	public GameObject QuestWindowStar6B;
	public GameObject QuestWindowStar7A;
	public GameObject QuestWindowStar7B;
	public GameObject QuestWindowStar8A;
	public GameObject QuestWindowStar8B;
	public GameObject QuestWindowGauge;
	public GameObject QuestWindowProgress;
	public GameObject QuestWindowButtonDecide;
	public GameObject QuestWindowButtonDecideOff;
	public GameObject QuestWindowButtonAction;
	public GameObject QuestWindowButtonAp;
	public GameObject QuestWindowBonusItemTop;
	public GameObject QuestWindowBonusItem;
	public GameObject QuestWindowBonusOrbTop;
	public GameObject QuestWindowBonusOrbNum;
	public GameObject QuestWindowStoneMove;
	public GameObject QuestWindowHolyStoneTop;
	public GameObject QuestWindowHolyStoneNum;
	
	// Quest effect
	public GameObject QuestEffectSuccess;
	public GameObject QuestEffectBoss;
	public GameObject QuestEffectBoss_AnimationObject;
	public GameObject QuestEffectClear;
	public GameObject QuestEffectBossKill;
	public GameObject QuestEffectItemBronze;
	public GameObject QuestEffectItemSilver;
	public GameObject QuestEffectItemGold;
	public GameObject QuestEffectItemPlatinum;
	public GameObject QuestEffectItemSuper;
	public GameObject QuestEffectItemSSuper;
	public GameObject QuestFloorNo;
	public GameObject QuestFloorClear;
	public GameObject EventOptionalButton;
	
	// Quest (Boss) detail window
	public GameObject QuestBossDetail;
	public GameObject QuestBossButtonDecide;
	public GameObject QuestBossButtonDecideOff;
	
	// Dialog
	public GameObject QuestDialogTop;
	public GameObject QuestDialogFrame;
	public GameObject QuestDialogBtnMsg;
	public GameObject QuestDialogResult;
	public GameObject QuestDialogResultGold;
	public GameObject QuestDialogResultGoldNum;
	public GameObject QuestDialogResultStone;
	public GameObject QuestDialogResultStoneNum;
	public GameObject QuestDialogButtonTop;
	public GameObject QuestDialogButtonCancel;
	public GameObject QuestDialogButtonGet;
	public GameObject QuestDialogButtonItem;
	public GameObject QuestDialogButtonShop;
	public GameObject QuestDialogButtonDecide;
	public GameObject QuestDialogText1;
	public GameObject QuestDialogButton_TextInsert;
	public GameObject ItemDetail;
	public GameObject ItemDetailButtonCancel;
	
	// Chara detail window
	public GameObject CharaDetail;
	public GameObject CharaDetailButton;
	public GameObject CharaDetailButtonOff;
	
	// Menu objects
	public GameObject TopMenuObject;
	[System.NonSerialized] protected TopMenu TopMenuScript;
	[System.NonSerialized] protected MainMenuController MainMenuCtrl;
	
	// New items
	public GameObject ItemFullWindow;
	public GameObject ItemFullWindowText;

	public GameObject QuestDetailButton_RunQuest;
	public GameObject QuestDetailButton_BossBattle;
	public GameObject QuestDetailButton_BossBattleOff;

	public GameObject QuestDetailGauge_BossHpRoot;
	public GameObject QuestDetailGauge_NumHP;
	public GameObject QuestDetailGauge_BossHpBar;
	
	//-----------
	// Non-display object
	//-----------
	private bool[]	BlackOutFlags = new bool[2];	// ative, is_front
	
	
	// 
	protected GameObject MyObject = null;
	/// <summary>
	/// MyObject is the player figure that _SetupQuestMap builds; MyObjCtl is its PartsController,
	/// through which its idle animation is started and stopped together with the boss figures.
	/// </summary>
	protected PartsController MyObjCtl = null;
	
	//
	protected Dictionary<int, GameObject> BossObjectDic = new Dictionary<int, GameObject>();	// 自キャラ以外
	/// <summary>
	/// Both dictionaries are keyed by booth number and hold entries only for booths whose boss is
	/// still undefeated when the map is built; SceneChange sets both to null.
	/// </summary>
	protected Dictionary<int, Animation> BossAnimDic = new Dictionary<int, Animation>();

	//
	protected int FriendObjectNum;
	protected int[] FriendObjectIdx = new int[6];
	protected int[] FriendQuestId = new int[6];
	/// <summary>
	/// Progress still to animate in GaugeUpState; once the gauge is full it keeps decreasing, and
	/// its negative values time the star update and the pop.
	/// </summary>
	protected float GaugeMove;
	protected bool isGaugeMove;
	/// <summary>
	/// Camera offset still to scroll; BackgroundSubState moves 10 units per call toward zero, so a
	/// multiple of 10 is expected, e.g. 30 reaches 0 after three calls.
	/// </summary>
	protected int MapScrollCounter;
	protected ScrollController Scroller;
	/// <summary>
	/// Booth whose quest window is open; -1 until one is chosen, which _QuestBossWindowState
	/// replaces with Player.EventBoothNo.
	/// </summary>
	protected int SelectBoothNo = -1;
	/// <summary>
	/// Star to animate after a clear, set by AfterExecQuestState to the new clear count, or to 0
	/// when that count is above the booth's clear maximum, which SetStarAnimation treats as nothing
	/// to animate.
	/// </summary>
	protected int AnimationStarNum;

	// 
	protected GameObject WindowGetOrbUseItem;

	//
	private bool IsStopBossAnim;

	// Debug
	protected string	DbgMsg = string.Empty;
	protected bool IsDebugOpen;

	//-----------
	// Public static interface
	//-----------

	public static QuestUiStatus UiStatus = QuestUiStatus.MAP;

	/// <summary>
	/// Static, so the mode chosen before the battle scene is still known when this scene starts
	/// again and AfterExecQuestState runs.
	/// </summary>
	protected static EventQuestEvent SelectedEventNo = EventQuestEvent.NORMAL;

	/// <summary>
	/// Indexed by booth number, with two next-booth slots per booth for the next IDs and the
	/// connecting lines.
	/// </summary>
	[System.NonSerialized] protected static int[,] QuestNextId = new int[Player.QUEST_MAX,2];
	[System.NonSerialized] protected static GameObject[] QuestBooth = new GameObject[Player.QUEST_MAX];
	[System.NonSerialized] protected static GameObject[,] QuestBoothLine = new GameObject[Player.QUEST_MAX,2];

	//
	// Battle Result
	//
	protected bool BattleResultWin;

	//
	// Quest Result
	//
	public static int ResultGold = 0;
	/// <summary>
	/// These result fields are static, so they keep their values while another scene is loaded;
	/// BeforeExecQuestState and BattleStartState set them before the battle scene, and
	/// AfterExecQuestState reads them when this scene starts again.
	/// </summary>
	public static int ResultExp = 0;
	public static bool IsResultItemLost = false;
	/// <summary>
	/// Progress this run adds, in the units of Player.EventBoothProgress where 1000 fills a gauge;
	/// AfterExecQuestState trims it so the gauge animation stops at exactly 1000.
	/// </summary>
	public static int ResultProgress = 0;

	//
	// Quest Bonus
	//
	public static int ResultBonus = -1;
	public static bool IsResultBonusLost = false;
	public static int ResultBonusNum = 0;

	//
	public static int ResultItem = -1;					// 歴戦の装備アイテム
	public static int ResultItemNum = 0;
	/// <summary>
	/// 1 marks a boss run and 0 a normal run; AfterExecQuestState uses it to choose between the
	/// boss-kill or boss-window path and the normal result path.
	/// </summary>
	public static int ResultBoss = -1;
	public static int OutputProgress = 0;				// クエスト前の到達度
	public static int OutputProgressNum = 0;			// クエスト前の到達度
	public static bool ResultClearFlag = false;			// True: クエスト到達度が500以上になった
	public static int ReleaseAnimation1 = -1;			// 開放されたボタンID
	public static int ReleaseAnimation2 = -1;			// 開放されたボタンID
	public static bool IsReleaseNewFloor = false;		// 新フロアーの開放
	public static bool IsEventClear = false;			// クリア済み

	public static float ResultStoneRate = 0f;			// 神の雫スキル
	public static float ResultOrbRate = 0f;				// オーブ獲得スキル

	/// <summary>
	/// One list per party member, built by QuestSkillCheck in InitState; each entry maps keys such
	/// as ID, LEVEL and VALUE to floats and is read by the CheckQuestSkill methods.
	/// </summary>
	protected List<List<Dictionary<string,float>>> SkillList;
	
	//--------------
	// Unity
	//--------------
	protected override void Awake() {
		base.Awake();
	}

	//
	private void Start(){
		// The back key stays disabled until MapState or a quest window state turns it on.
		AppLifecycleComponent.SetBackKeyEnable (false);

		//
		UnityEngine.Random.seed = LocalTime.time;
		
		Player.SetHistory( Application.loadedLevelName, false );

		// Result の処理でクリアしているのでバトルでは判定しない
		if( UiStatus == QuestUiStatus.BATTLE_RESULT ){
			// The shared flag is cleared right after copying so a later start of this scene does
			// not read the same win again.
			BattleResultWin = Battle.BattleResultWin;
			Battle.BattleResultWin = false;
		}
		Debug.Log( "BattleResultWin = " + BattleResultWin );

		GetCommonDialog().SetBlack( BlackOutFront );
		
		Player.HideGameObject();
		
		//
		sm = new StateMachine( 5, 8 );

		SetBlackOut( false );
		SceneChangeBg.SetActive( true );
		SceneBase.Loading1.SetActive( true );
		SceneBase.Loading2.SetActive( true );
		
        // Layer 0 carries the main screen flow; InitState later pushes BackgroundSubState on layer
        // 1 so it runs beside whatever state layer 0 holds.
        sm.PushState(0, InitState, null, null);
	}

	//
	private void Update() {
		// While the debug view is open the whole state machine is frozen, including layer 1
		// scrolling and blackout updates.
		if( IsDebugOpen )return;

        sm.UpdateAll();
	}

	/// <summary>
	/// Acts only on loop 0 so the scene change is requested once; dlv carries the error code as a
	/// boxed int and defaults to 1, which falls to the default branch and goes home.
	/// </summary>
	protected void SceneChangeOnErrorState(int idx, uint loop, System.Object dlv) {
		if( loop == 0 ){
			int err = 1;
			if( dlv != null ){
				err = (int)dlv;
			}
			switch( err ){
				case 11:
					SceneChange( "03_Home" );
				break;
				
				case 26:	// 	API_event_check_update	イベントが開始されていない（もしくは終了している）
				case 27:	// 	API_event_check_update	クエスト期間外
					Player.ExitEventQuest();
					SceneChange( "20_EventQuestEntry", false );
				break;

				case 28:	// 	API_event_check_update	不明 通常のortパスで入ってしまった場合
					Player.ExitEventQuest();
					SceneChange( "03_Home" );
				break;

				default:
					SceneChange( "03_Home" );
				break;
			}
		}
	}

	
	/// <summary>
	/// Pushed beneath a dialog: once the dialog pops, this state runs and leaves for the home
	/// scene.
	/// </summary>
	protected void SceneChangeHomeState(int idx, uint loop, System.Object dlv) {
		if( loop == 0 ){
			SceneChange( "03_Home" );
		}
	}
	

	
	//
	// var: QuestWindowParam
	//
	private void InitState(int idx, uint loop, System.Object dlv) {
		// Each call starts a new _InitState coroutine with the current loop value, so setup is
		// spread over calls by the loop branches.
		StartCoroutine( _InitState(idx, loop, dlv) );
	}

	private IEnumerator _InitState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				QuestMapButtonAreaMap.SetActive(false);
				EventOptionalButton.SetActive(true);
				// _OnStartBefore runs first, while the loading overlays turned on in Start are
				// still showing.
				yield return StartCoroutine( _OnStartBefore(0) );
			}

			// メニュー生成
			if( loop == 1 ) {
				
				//
				TopMenuScript = TopMenuObject.GetComponent<TopMenu>();
				// The top menu stays inactive while skills and the map load; loop 2 turns it back
				// on once the map is in place.
				TopMenuScript.Active(false);

				//
				QuestSkillCheck();
				
				//
				if( SceneBase.SoundPlay.isPlayingIndex() != 1 ){
					// Track 1 is started only when a different one is playing, so coming back to
					// this scene does not restart it.
					SceneBase.SoundPlay.Play(1);
				}
				
			}
			
			// オブジェクトマネージャ初期化
			if( loop == 2 ) {
				// _SetupQuestMap has to finish first, because SetMyObjectPos reads QuestBooth and
				// BossObjectDic to place the player figure.
				yield return StartCoroutine(_SetupQuestMap());

				//
				SetMyObjectPos(Player.EventBoothNo);
				MyObject.SetActive(true);

				//
				Battle.TeamNum1 = Player.CharacterNum;

				// Floor no
				int floor_no = EventQuestMaster.GetFloorNo( Player.EventBoothNo );
				// Floor numbers come back 0-based and are shown 1-based, e.g. floor 0 is displayed
				// as 1.
				QuestFloorNo.GetComponent<TextMesh>().text = "" + (floor_no+1);
				
				MainMenuController.SceneScriptObject = GameObject.Find( "Script" ).gameObject;
				MainMenuCtrl = MainMenuObject.GetComponent<MainMenuController>();
				
				//
				yield return StartCoroutine(AssetBundleManager.WaitRoutine());

				// Map

				string map_asset_name = EventQuestMaster.GetMapAssetPath();
				QuestMapCtrl = QuestMap.GetComponent<QuestMapController>();
				QuestMapCtrl.SetTexture(map_asset_name, false);
				yield return StartCoroutine(AssetBundleManager.WaitRoutine());

				QuestMap.SetActive(true);

				//
				Vector3 pos = EventQuestMaster.GetPos( Player.EventBoothNo );
				// Stores the scroll position computed for the player's booth in
				// Player.EventFloorPos, the value _SetupQuestMap applies to the map when the scene
				// is next built.
				Player.EventFloorPos = QuestMapCtrl.EventAdjustPos(pos,Scroller,false);
				TopMenuScript.Active(true);
				UiTop.SetActive(true);
				UiTop.transform.SetPositionZ(1f);

				// BackgroundSubState goes on layer 1 so scrolling, the gold text and deferred
				// blackout changes keep updating under any layer 0 state.
				sm.PushState(1, BackgroundSubState, null, null);

				// The listeners are added only after Scroller exists, since both write
				// Scroller.Invalid_all.
				MainMenuCtrl.AddListener( MenuOpenListener, MenuCloseListener );
			}
			
			//
			if( loop == 3 ) {
				// Pending flags from the last run come first: an event clear shows
				// ClearDialogState, a new floor shows NewFloorDialogState, and only otherwise is
				// UiStatus used to pick the screen.
				if( IsEventClear ){
					sm.PushState(0, ClearDialogState, null, null);
				} else if( IsReleaseNewFloor ){
					sm.PushState(0, NewFloorDialogState, null, null);
				} else {
					// Check item
					if( 2 >= Player.CardMaxNum-Player.CardNowNum ){
						sm.PushState(idx, SceneChangeHomeState, null, null);
						sm.PushState(idx, DialogState, null, new DialogParam("装備所持数の空きが\n不足しています。\nイベントをプレイするには、\n合成かショップでの\nトランク拡張で所持数を\n２つ以上減らして下さい。",2));
						yield break;
					}

					// UiStatus is static, so it still names the screen that was active when the
					// scene was left, and each case resumes that screen.
					switch( UiStatus ) {
						case QuestUiStatus.MAP:
							sm.PushState(0, MapState, null, null);
							break;
						case QuestUiStatus.QUEST:
							// A negative EventBoothNo means no booth is selected, so the map is
							// shown instead of a quest window.
							if( 0 <= Player.EventBoothNo ){
								sm.PushState(0, QuestWindowState, null, null);
							} else{
								sm.PushState(0, MapState, null, null);
							}
							break;
						case QuestUiStatus.BATTLE_RESULT:
							sm.PushState(0, AfterExecQuestState, null, null);
							break;
						case QuestUiStatus.QUEST_RESULT:
							sm.PushState(0, QuestResultState, null, null);
							break;
						case QuestUiStatus.BOSS:
							sm.PushState(0, QuestBossWindowState, null, null);
							break;
						case QuestUiStatus.BOSS_KILL:
							sm.PushState(0, QuestBossKillState, null, null);
							break;
					}
				}
				// 開始
				StartCoroutine( _FadeOut() );
				SetBlackOut(true);
				
				yield return StartCoroutine( _OnStartAfter(0) );
			}
		}
	}

	//
	protected IEnumerator _FadeIn() {
		// The fade animation and its 0.3 s wait run only when the transition background is hidden;
		// if it already shows, only the loading overlays are turned on.
		SceneBase.Loading1.SetActive( true );
		SceneBase.Loading2.SetActive( true );
		
		if( !SceneChangeBg.activeSelf ){
			SceneChangeBg.SetActive( true );
			SceneChangeBg.transform.SetLocalPositionZ( 50f );
			SceneChangeBg.animation.Play("Default_Fadein");

			// 遷移演出
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	//
	protected IEnumerator _FadeOut() {
		// 遷移演出
		yield return new WaitForSeconds(0.5f);

		// The whole fade-out takes 0.8 s: 0.5 s before the animation starts and 0.3 s after it
		// before the background is deactivated.
		SceneChangeBg.transform.SetLocalPositionZ( 50f );
		SceneChangeBg.animation.Play("Default_fadeout");

		SceneBase.Loading1.SetActive( false );
		SceneBase.Loading2.SetActive( false );
		
		// 遷移演出
		yield return new WaitForSeconds(0.3f);

		SceneChangeBg.SetActive(false);
	}

	//
	// Menu listener
	//
	protected void MenuOpenListener() {
		// Opening the main menu locks scrolling and pushes DummyState on layer 0, so the state
		// underneath stops handling clicks; MenuCloseListener pops it again, so open and close
		// calls have to come in pairs.
		Scroller.Invalid_all = true;
		sm.PushState(0, DummyState, null, null);
	}
	protected void MenuCloseListener() {
		Scroller.Invalid_all = false;
		sm.PopState(0);
	}
	
	//
	protected void DummyState(int idx, uint loop, System.Object dlv) {
	}

	// マップカーソル移動制御
	protected void BackgroundSubState(int idx, uint loop, System.Object dlv) {
		// Moves the camera 10 units per call toward the pending offset and changes the counter by
		// the same amount, e.g. -30 moves left three times and ends at 0.
		if( MapScrollCounter != 0 ){
			if( MapScrollCounter < 0 ){
				QuestCamera.transform.SetPositionX( QuestCamera.transform.position.x - 10f );
				MapScrollCounter += 10;
			} else {
				QuestCamera.transform.SetPositionX( QuestCamera.transform.position.x + 10f );
				MapScrollCounter -= 10;
			}
		}

		// The gold text is refreshed on every call, so gold credited by SaveResultItem shows
		// without any other redraw.
		PlayerGold.GetComponent<TextMesh>().text = "" + Player.Gold;

		// 
		--BlackOutStep;
		// SetBlackOut sets the step to 2, so the change lands on the second call after it: 2
		// becomes 1, then 0 applies the flags, and the step is set to -1 so later decrements never
		// reach 0 again.
		if( BlackOutStep == 0 ) {
			BlackOutStep = -1;
			// Showing a blackout picks the front or back overlay, locks scrolling and stops the
			// map figure animations; clearing it hides both overlays, unlocks scrolling and
			// resumes them.
			if( BlackOutFlags[0] ){
				BlackOutFront.SetActive(BlackOutFlags[1]);
				BlackOutBack.SetActive(!BlackOutFlags[1]);
				Scroller.Invalid_all = true;
				StopBossObjectAnimation();
			} else{
				BlackOutFront.SetActive(false);
				BlackOutBack.SetActive(false);
				if( Scroller != null ){
					Scroller.Invalid_all = false;
				}
				PlayBossObjectAnimation();
			}
		}
	}

	//
	protected void SetBlackOut(bool mode_show, bool is_front = true) {
		// A request with the same flags as the last one returns without resetting the countdown,
		// so calling this on every frame does not keep postponing the change.
		if( BlackOutFlags[0] == mode_show && BlackOutFlags[1] == is_front ){
			return;
		}
		BlackOutFlags[0] = mode_show;
		BlackOutFlags[1] = is_front;
		BlackOutStep = 2;
	}
	/// <summary>
	/// These three states apply one blackout setting and pop at once, so a blackout change can be
	/// queued under another state; QuestWindowState pushes SetBlackOutBackState beneath the detail
	/// dialog so the back overlay returns when the dialog closes.
	/// </summary>
	protected void SetBlackOutBackState(int idx, uint loop, System.Object dlv) {
		SetBlackOut(true, false);
		sm.PopState(idx);
	}
	protected void SetBlackOutFrontState(int idx, uint loop, System.Object dlv) {
		SetBlackOut(true);
		sm.PopState(idx);
	}
	protected void SetBlackOutOffState(int idx, uint loop, System.Object dlv) {
		SetBlackOut(false);
		sm.PopState(idx);
	}

	//
	//
	//
	protected void MapState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _MapState(idx, loop, dlv) );
	}
	protected virtual IEnumerator _MapState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				TopMenuScript.Active(true);
				AppLifecycleComponent.SetBackKeyEnable (true);
				UiStatus = QuestUiStatus.MAP;
				Scroller.Invalid_all = false;
				SetBlackOut(false,false);
			}

			// Each call handles at most one click from Clicker.Get; when it returns null the call
			// ends with nothing done.
			GameObject clk = Clicker.Get();
			if( clk == null )yield break;

			// Booths are matched by object identity against QuestBooth, so the index found is the
			// booth number passed to QuestWindowState with animation on.
			for(int i=0; i<Player.QUEST_MAX; ++i ){
				if( clk == QuestBooth[i] ){
					sm.PushState(idx, QuestWindowState, null, new QuestWindowParam(i, true));
					yield break;
				}
			}
			
			if( clk == EventOptionalButton ){
				OnClickEventOptionalButton();
			}
		}
	}

	//
	protected virtual void OnClickEventOptionalButton() {
		// The default use of the optional button leaves the event and opens the entry scene;
		// subclasses can override it.
		Player.ExitEventQuest();
		SceneChange("20_EventQuestEntry", false);
	}

	//
	internal class QuestWindowParam {
		/// <summary>
		/// selectId is the booth to show; when QuestWindowState receives no parameter it uses
		/// Player.EventBoothNo without animation.
		/// </summary>
		public int		selectId = -1;
		public bool		useAnim;
		
		public QuestWindowParam() {}
		public QuestWindowParam(int select_id, bool use_anim) {
			selectId = select_id;
			useAnim = use_anim;
		}
	}
	
	//
	protected virtual bool IsBossBattleTiming(int quest_id) {
		// A boss fight is due only when all four hold: the booth has a boss, its clear count
		// equals the maximum exactly, its progress is back at 0 and its boss flag is still 0, e.g.
		// max 3 with count 3 and progress 0 qualifies, count 2 does not.
		if( EventQuestMaster.GetBossId( quest_id ) >= 0 && 
			Player.EventBoothClearCnt[quest_id] == EventQuestMaster.GetClearMax(quest_id) &&
			Player.EventBoothProgress[quest_id] == 0 &&
			Player.EventBoothBoss[quest_id] == 0
		){
			return true;
		}
		return false;
	}

	//
	protected void QuestWindowState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _QuestWindowState(idx, loop, dlv) );
	}
	protected IEnumerator _QuestWindowState(int idx, uint loop, System.Object dlv) {
		QuestWindowParam prm;
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				UiStatus = QuestUiStatus.QUEST;
				Scroller.Invalid_all = true;
				SetBlackOut( true, false );
				
				// OutputProgress and OutputProgressNum snapshot the booth's progress and clear
				// count; the window and GaugeUpState draw from these copies, not from Player.
				prm = (QuestWindowParam)dlv;
				if( prm == null ){
					prm = new QuestWindowParam(Player.EventBoothNo,false);
				}
				SelectBoothNo = prm.selectId;
				OutputProgress = Player.EventBoothProgress[SelectBoothNo];
				OutputProgressNum = Player.EventBoothClearCnt[SelectBoothNo];
				
				// useAnim drives both the slide-in and the boss layout check, so a click from the
				// map animates and may show the boss layout, while a resumed window does neither.
				yield return StartCoroutine(_OpenQuestWindow( SelectBoothNo, prm.useAnim, prm.useAnim ));

				// Saved after the window opens, when _OpenQuestWindow may have just made this
				// booth the player's current one.
				Player.SaveEventQuest(SelectBoothNo);
			}

			// Boss result
			if( loop == 1 ){
				if( SelectBoothNo == 289 ){
					sm.PushState(idx, DialogState, null, new DialogParam("本バージョンでは、\nまだこの先に行くことが\nできません。アップデートを\nお待ちください。",2) );
					yield break;
				}

				// When a boss fight is due, the boss window state takes over on this layer.
				if( IsBossBattleTiming(SelectBoothNo) ){
					sm.PushState(idx, QuestBossWindowState, null, null);
					yield break;
				}
			}

			if( !QuestWindowTop.activeSelf )QuestWindowTop.SetActive(true);
			
			//
			if( loop == 2 ){
				// On loop 2 the top menu and back key are turned on; loop 0 leaves them as the
				// previous state set them.
				TopMenuScript.Active(true);
				AppLifecycleComponent.SetBackKeyEnable (true);
			}

			GameObject clk = Clicker.Get();
			if( clk == null )yield break;

			// Cancel finishes the slide-out before pushing MapState, so the map only takes clicks
			// once the window is gone.
			if( clk == QuestWindowButtonCancel ){
				yield return StartCoroutine(_CloseQuestWindow());
				sm.PushState(idx, MapState, null, null);
			} else if( clk == QuestWindowBonusItem ){
				sm.PushState(idx, SetBlackOutBackState, null, null);

				// 表示する
				int bonus_item = EventQuestMaster.GetClearBonus(SelectBoothNo,Player.EventBoothClearCnt[SelectBoothNo]);
				sm.PushState(idx, ParameterDetailDialogState, null, new ParameterDetailParam(bonus_item,false,false));
			}
			
			// Start quest
			else if( clk == QuestWindowButtonDecide ){
				// AP is checked again at click time; the decide button is swapped for its off
				// version before the run starts, so later clicks land on the off button instead.
				if( Player.NowAp >= EventQuestMaster.GetApResult( SelectBoothNo ) ){
					QuestWindowButtonDecide.SetActive(false);
					QuestWindowButtonDecideOff.SetActive(true);
					sm.PushState(idx, BeforeExecQuestState, null, null);
				} else {
					sm.PushState(idx, EmptyApState, null, null);
				}
			}
		}
	}
	
	//
	protected virtual IEnumerator _OpenQuestWindow( int booth_no, bool use_anim, bool check_boss = false, bool is_enable = true ) {
		// Records the current map position so the next build of the scene restores this scroll.
		Player.EventFloorPos = QuestMap.transform.position;

		QuestWindowTop.SetActive(true);
		QuestWindowDetail.SetActive(true);
		QuestWindowBg.SetActive(true);
		QuestWindowButtonCancel.SetActive(true);
		QuestWindowBossDetail.SetActive(false);
		QuestWindowQuestId1.SetActive(false);
		QuestWindowQuestId2.SetActive(true);
		QuestWindowTextHifun.SetActive(false);
		QuestWindowQuestId2.SetText(( booth_no + 1 ) + "");
		QuestDetailGauge_BossHpRoot.SetActive(false);
		QuestDetailButton_BossBattleOff.SetActive(false);
		QuestWindowName.transform.SetLocalPositionX(121f);

		QuestWindowName.GetComponent<TextMesh>().text = EventQuestMaster.GetName(booth_no);
		QuestWindowAp.GetComponent<TextMesh>().text = "" + EventQuestMaster.GetApResult(booth_no);
		// Progress is held in tenths of a percent: 1000 is full, so 550 shows 55 and scales the
		// gauge to 0.55.
		QuestWindowProgress.GetComponent<TextMesh>().text = "" + OutputProgress/10;
		QuestWindowGauge.transform.SetLocalScaleX( OutputProgress/1000f );
		
		int clear_max = EventQuestMaster.GetClearMax( booth_no );
		// One empty star slot is shown per possible clear, and the displayed clear count is capped
		// at that maximum before stars are filled.
		SetStarOff( clear_max );
		if( OutputProgressNum > clear_max ){
			OutputProgressNum = clear_max;
		}
		SetStar( OutputProgressNum );
				
		// Holy stone
		QuestWindowHolyStoneTop.SetActive(false);
		//
		if( Player.EventBoothClearCnt[booth_no] >= OutputProgressNum && 
			Player.EventBoothBoss[ booth_no ] == 1
		) {	
			// A booth whose boss flag is 1 is finished: it shows a full gauge and only the
			// disabled decide button.
			QuestWindowProgress.GetComponent<TextMesh>().text = "100";
			QuestWindowGauge.transform.SetLocalScaleX( 1f );
			QuestWindowButtonDecide.SetActive(false);
			QuestWindowButtonDecideOff.SetActive(true);
		} else if( Player.EventBoothRelease[booth_no] == 1 ){
			Player.EventBoothNo = booth_no;
			SetMyObjectPos(booth_no);
			MyObject.SetActive(true);

			QuestWindowButtonDecide.SetActive(true);
			if( Player.NowAp >= EventQuestMaster.GetApResult( booth_no ) ){
				QuestWindowButtonAction.SetActive(true);
				QuestWindowButtonAp.SetActive(false);
			} else {
				QuestWindowButtonAction.SetActive(false);
				QuestWindowButtonAp.SetActive(true);
			}
			QuestWindowButtonDecideOff.SetActive(false);
		} else {
			QuestWindowButtonDecide.SetActive(false);
			QuestWindowButtonDecideOff.SetActive(true);
		}
		
		// is_enable false forces the disabled button whatever the booth state; QuestResultState
		// opens the window this way while results play.
		if(is_enable == false)
		{
			QuestWindowButtonDecide.SetActive(false);
			QuestWindowButtonDecideOff.SetActive(true);
		}

		//
		QuestBossButtonDecide.SetActive(false);
		QuestBossButtonDecideOff.SetActive(false);
		// With check_boss set, the window switches to the boss layout when a fight is due.
		if( check_boss && IsBossBattleTiming(booth_no) ){
			SetupQuestBossWindow();
		}
		
		//
		SetupClearBonusIcon( booth_no );
		
		// With use_anim the window slides in once pending assets are ready, and the 0.5 s wait
		// lets the slide finish before the caller continues.
		if( use_anim ){
			yield return StartCoroutine(AssetBundleManager.WaitAndActive(QuestWindowTop,"Default_slide_In_R"));
			SceneBase.SePlay.Play(4);
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	//
	protected IEnumerator _CloseQuestWindow() {
		// Does nothing when the window is already hidden, so callers can close it without
		// checking; the 0.4 s wait covers the slide-out before deactivation.
		if( !QuestWindowTop.activeSelf )yield break;

		SetBlackOut(true,false);
		SceneBase.SePlay.Play(5);
		
		IconController icon_script = QuestWindowBonusItem.GetComponent<IconController>();
		icon_script.Reset();
		
		CloseController closeController = QuestWindowTop.GetComponent<CloseController>();
		closeController.Close("Default_slide_Out_L");

		yield return new WaitForSeconds(0.4f);
		QuestWindowTop.SetActive(false);
	}

	//
	protected void SetupClearBonusIcon( int booth_no ) {
		// Item cgheck
		int item_id = EventQuestMaster.GetClearBonus(booth_no,OutputProgressNum);
		// Bonus IDs of 100000 and up use the orb display, 0 to 99999 the item icon, and a negative
		// ID hides both.
		int item_num = EventQuestMaster.GetClearBonusNum(booth_no,OutputProgressNum);

		if( item_id >= 100000 ){
			SetupOrb( item_id, item_num );
		} else if( item_id >= 0 ){
			if( !QuestWindowBonusItemTop.activeSelf )QuestWindowBonusItemTop.SetActive(true);
			QuestWindowBonusOrbTop.SetActive(false);
			IconController icon_script = QuestWindowBonusItem.GetComponent<IconController>();
			icon_script.Set( item_id );
		} else{
			QuestWindowBonusItemTop.SetActive(false);
			QuestWindowBonusOrbTop.SetActive(false);
		}
	}



	//
	// boss detailを表示する
	// var: QuestWindowParam
	//
	protected void QuestBossWindowState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _QuestBossWindowState(idx, loop, dlv) );
	}
	protected virtual IEnumerator _QuestBossWindowState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				Scroller.Invalid_all = true;
				SetBlackOut( true, false );
				// With no booth selected yet, the boss window uses the player's current booth.
				if( SelectBoothNo < 0 ){
					SelectBoothNo = Player.EventBoothNo;
				}
				yield return StartCoroutine(_OpenQuestWindow( SelectBoothNo, false, true ));

				// dlv, when given, is a boxed bool that can turn the boss intro off;
				// AfterExecQuestState passes false after a lost boss battle so the window returns
				// without it.
				bool use_effect = true;
				if( dlv != null ){
					use_effect = (bool)dlv;
				}
				if( use_effect ){
					yield return StartCoroutine(_OpenBossEffect());
				}
				SetupQuestBossWindow();

				UiStatus = QuestUiStatus.BOSS;
			}

			if( loop == 2 ){
				SetBlackOut( true, false );
				TopMenuScript.Active(true);
				AppLifecycleComponent.SetBackKeyEnable (true);
			}

			GameObject clk = Clicker.Get();
			if( clk == null )yield break;
			
			if( clk == QuestWindowButtonCancel ){
				yield return StartCoroutine(_CloseQuestWindow());
				sm.PushState(idx, MapState, null, null);
			} else if( clk == QuestBossButtonDecide ){
				sm.PushState(idx, BeforeExecQuestState, null, null);
			}
			else if( clk == QuestWindowBonusItem && QuestWindowBonusItem.activeSelf == true ){
				sm.PushState(idx, SetBlackOutBackState, null, null);
				
				// 表示する
				int bonus_item = EventQuestMaster.GetClearBonus(SelectBoothNo,Player.EventBoothClearCnt[SelectBoothNo]);
				sm.PushState(idx, ParameterDetailDialogState, null, new ParameterDetailParam(bonus_item,false,false));
			}
		}
	}
	
	//
	protected virtual IEnumerator _OpenBossEffect() {
		// Front overlay, a 1 s pause, then the boss effect and sound for 2 s, 3 s in all.
		SetBlackOut(true, true);
		
		yield return new WaitForSeconds(1f);

		//
		SceneBase.SePlay.Play(11);
		QuestEffectBoss.SetActive(true);

		yield return new WaitForSeconds(2f);
		
		QuestEffectBoss.SetActive(false);
	}
	
	//
	protected virtual void SetupQuestBossWindow() {
		// Switches the shared quest window to its boss layout: the detail panel and normal decide
		// buttons are hidden and the boss decide button, which _QuestBossWindowState listens for,
		// is shown.
		QuestWindowTop.SetActive(true);
		QuestBossDetail.SetActive(true);
		QuestDetailGauge_BossHpRoot.SetActive(false);
		QuestDetailButton_BossBattleOff.SetActive(false);
		ItemDetail.SetActive(false);

		QuestWindowBg.SetActive(true);
		QuestWindowDetail.SetActive(false);
		QuestWindowButtonDecide.SetActive(false);
		QuestWindowButtonDecideOff.SetActive(false);
		
		QuestBossButtonDecide.SetActive(true);
		QuestBossButtonDecideOff.SetActive(false);
	}

	//
	// Dialog parameter
	//
	internal class DialogParam {
		/// <summary>
		/// Button layouts: BOTH shows top and cancel, TOP hides every other button, CANCEL shows
		/// only cancel. A set btnTxt hides the fixed-label buttons and shows the text button, and
		/// btnTxtSz above 0 sets its character size.
		/// </summary>
		public const int BUTTON_TYPE_BOTH = 0;
		public const int BUTTON_TYPE_TOP = 1;
		public const int BUTTON_TYPE_CANCEL = 2;

		public int		type;
		public string	btnTxt;
		public bool		isGray;
		public string	txt = string.Empty;
		public string	txt2 = string.Empty;
		public int		btnTxtSz = -1;

		public DialogParam(string txt, int type) {
			this.txt = txt;
			this.type = type;
			isGray = false;
		}
		public DialogParam(string txt, int type, bool is_gray) {
			this.txt = txt;
			this.type = type;
			isGray = is_gray;
		}
		public DialogParam(string txt, int type, string btn_txt) {
			this.txt = txt;
			this.type = type;
			btnTxt = btn_txt;
			isGray = false;
		}
		public DialogParam(string txt, int type, string btn_txt, int sz) {
			this.txt = txt;
			this.type = type;
			btnTxt = btn_txt;
			btnTxtSz = sz;
			isGray = false;
		}
	}

	//
	protected void DialogState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _DialogState(idx, loop, dlv) );
	}
	
	protected IEnumerator _DialogState(int idx, uint loop, System.Object dlv) {
		DialogParam prm;
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				// A null parameter pops the state at once, so nothing is shown.
				if( dlv == null ){
					sm.PopState(idx);
					yield break;
				}
				
				prm = (DialogParam)dlv;
				
				SceneBase.Loading1.SetActive(false);
				SceneBase.Loading2.SetActive(false);

				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_in");
				QuestDialogBtnMsg.SetActive(false);
				QuestDialogResult.SetActive(false);
				SetBlackOut(true);

				QuestDialogText1.GetComponent<TextMesh>().text = prm.txt;
				
				QuestDialogFrame.SetActive(!prm.isGray);
				
				if( prm.type == DialogParam.BUTTON_TYPE_BOTH ){
					QuestDialogButtonTop.SetActive(true);
					QuestDialogButtonCancel.SetActive(true);
				} else if( prm.type == DialogParam.BUTTON_TYPE_TOP ){
					QuestDialogButtonTop.SetActive(true);
					QuestDialogButtonGet.SetActive(false);
					QuestDialogButtonItem.SetActive(false);
					QuestDialogButtonShop.SetActive(false);
					QuestDialogButtonDecide.SetActive(false);
					QuestDialogButtonCancel.SetActive(false);
				} else{
					QuestDialogButtonTop.SetActive(false);
					QuestDialogButtonCancel.SetActive(true);
				}

				//
				QuestDialogButton_TextInsert.SetActive(false);
				if( prm.btnTxt != null ){
					QuestDialogButtonGet.SetActive(false);
					QuestDialogButtonItem.SetActive(false);
					QuestDialogButtonShop.SetActive(false);
					QuestDialogButtonDecide.SetActive(false);
					QuestDialogButton_TextInsert.SetActive(true);
					QuestDialogButton_TextInsert.GetComponent<TextMesh>().text = prm.btnTxt;
					if( prm.btnTxtSz > 0 ){
						QuestDialogButton_TextInsert.GetComponent<TextMesh>().characterSize = prm.btnTxtSz;
					}
				}
			}

			GameObject clk = Clicker.Get();
			if( clk == null )yield break;
			
			// --------------------------
			//  Cancel
			// --------------------------
			if( clk == QuestDialogButtonCancel ){
				// Cancel and top close the dialog the same way: zoom out, wait 0.3 s, hide and
				// pop.
				QuestDialogTop.animation.Play("Window_zoom_out");
				SceneBase.SePlay.Play(5);
				yield return new WaitForSeconds(0.3f);
				QuestDialogTop.SetActive(false);
				sm.PopState(idx);
			}

			// --------------------------
			//  cloese
			// --------------------------
			if( clk == QuestDialogButtonTop ){
				QuestDialogTop.animation.Play("Window_zoom_out");
				SceneBase.SePlay.Play(5);
				yield return new WaitForSeconds(0.3f);
				QuestDialogTop.SetActive(false);
				sm.PopState(idx);
			}
		}
	}

	//
	// New floor
	//
	protected virtual void ClearDialogState(int idx, uint loop, System.Object dlv) {
		// Pops at once here; subclasses can override it.
		sm.PopState(idx);
	}

	//
	// New floor
	//
	protected void NewFloorDialogState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _NewFloorDialogState(idx, loop, dlv) );
	}
	protected IEnumerator _NewFloorDialogState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				// The flag is cleared first so the reload started below does not route into this
				// dialog again.
				IsReleaseNewFloor = false;
				
				SetBlackOut(true, true);

				yield return new WaitForSeconds(0.5f);
				SceneBase.SePlay.Play(15);

				QuestFloorClear.SetActive(true);
				
				yield return new WaitForSeconds(3f);
				QuestFloorClear.SetActive(false);

				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_in");
				QuestDialogBtnMsg.SetActive(false);
				QuestDialogResult.SetActive(false);
				QuestDialogButtonTop.SetActive(false);
				QuestDialogButtonCancel.SetActive(true);
				
				QuestDialogText1.SetActive(true);
				QuestDialogText1.GetComponent<TextMesh>().text = "次のフロアーへ進みます。";
			}
			
			GameObject clk = Clicker.Get();
			if( clk == null )yield break;
			
			// --------------------------
			//  cloese
			// --------------------------
			if( clk == QuestDialogButtonCancel ){			// Top & Cancel
				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_out");
				yield return new WaitForSeconds(0.3f);
				QuestDialogTop.SetActive(false);

				UiStatus = QuestUiStatus.MAP;
				// Reloading the same scene with UiStatus MAP rebuilds the map around EventBoothNo,
				// which SetBoothRelease has already moved to the booth on the next floor.
				SceneChange( Application.loadedLevelName );
			}
		}
	}

	//
	protected void BeforeExecQuestState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _BeforeExecQuestState(idx, loop, dlv) );
	}
	protected IEnumerator _BeforeExecQuestState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			// Locks the menu and back key and marks the run as executing before anything is paid.
			TopMenuScript.Active(false);
			AppLifecycleComponent.SetBackKeyEnable (false);
			UiStatus = QuestUiStatus.QUEST_EXEC;
			
			SceneBase.SePlay.Play(10);
			yield return new WaitForSeconds(0.3f);

			// 
			if( IsBossBattleTiming(Player.EventBoothNo) ){
				// A due boss fight overrides the booth's own mode; otherwise the booth's mode
				// number is mapped to an event kind by EventQuestMaster.
				SelectedEventNo = EventQuestEvent.BOSS;
			} else {
				int mode = EventQuestMaster.GetMode( Player.EventBoothNo );
				SelectedEventNo = EventQuestMaster.GetQuestMode( mode );
			}

			// The static result fields still hold the previous run, so they are reset before this
			// one fills them.
			ResultGold = 0;
			ResultItem = -1;
			ResultItemNum = 0;
			ResultBonus = -1;
			ResultBonusNum = 0;

			//
			if( SelectedEventNo == EventQuestEvent.BATTLE ){
				// Battle and boss runs go on to BattleStartState, which pays the cost and loads
				// the battle scene; other modes pay AP and holy stone here and go straight to
				// AfterExecQuestState with ResultBoss 0.
				ResultProgress = EventQuestMaster.GetAchieveResult(Player.EventBoothNo);
				sm.PushState(idx, BattleStartState, null, null);
			} else if( SelectedEventNo == EventQuestEvent.BOSS ){
				sm.PushState(idx, BattleStartState, null, null);
			} else {
				ResultExp = 0;
				ResultBoss = 0;
				ResultProgress = EventQuestMaster.GetAchieveResult(Player.EventBoothNo);
				
				int use_ap = EventQuestMaster.GetApResult( Player.EventBoothNo );
				int use_stone = EventQuestMaster.GetHolyStone( Player.EventBoothNo );
				Player.NowAp -= use_ap;
				Player.Stone -= use_stone;
				sm.PushState(idx, AfterExecQuestState, null, null);
			}
		}
	}

	//
	protected void AfterExecQuestState(int idx, uint loop, System.Object dlv) {
		TopMenuScript.Active(false);
		
		// The stone and orb rates are read before SaveResultItem, which scales dropped amounts by
		// them.
		ResultStoneRate = CheckQuestSkillStone();
		ResultOrbRate = CheckQuestSkillOrb();

		if( SelectedEventNo != EventQuestEvent.BATTLE && 
			SelectedEventNo != EventQuestEvent.BOSS
		){
			// NORMAL gold is the booth's base gold times a random factor from 0.9 to 1.1,
			// truncated, e.g. base 1000 gives 900 to 1100; ITEM takes the booth's card result.
			switch( SelectedEventNo ){
				case EventQuestEvent.NORMAL:
					int orign_gold = EventQuestMaster.GetGoldResult(Player.EventBoothNo);
					ResultGold = (int)UnityEngine.Random.Range(orign_gold*0.9f,orign_gold*1.1f);
					break;
				case EventQuestEvent.ITEM:
					ResultItem = EventQuestMaster.GetCardResult(Player.EventBoothNo);
					break;
			}
		} else if( BattleResultWin ){
			// Lottery item
			ResultItem = -1;
			// Enemies sit after the party in Battle.VsComId, so this scans indices TeamNum1 to
			// BattleNum - 1; the first enemy whose lottery returns an ID of 0 or more gives the
			// drop and the rest are skipped.
			for( int i=Battle.BattleNum-Battle.TeamNum2; i<Battle.BattleNum; ++i ){
				int[] item = EventQuestEnemyMaster.GetLotteryDropItem( Battle.VsComId[i] );
				if( item[0] >= 0 ){
					ResultItem = item[0];
					ResultItemNum = item[1];
					break;
				}
			}
		}
		// True only when a card could not be added; the detail dialog later shows it as lost.
		IsResultItemLost = SaveResultItem();

		// The values before this run are kept so GaugeUpState can animate from them.
		OutputProgress = Player.EventBoothProgress[Player.EventBoothNo];
		OutputProgressNum = Player.EventBoothClearCnt[Player.EventBoothNo];

		Player.EventBoothProgress[Player.EventBoothNo] += ResultProgress;
		bool boss_flg = false;
		ResultClearFlag = false;
		// Reaching 1000 completes one clear: the overflow is taken out of ResultProgress so the
		// gauge stops at full, progress resets to 0 and the clear count rises, e.g. 950 plus 100
		// gives 1050, ResultProgress becomes 50 and progress 0.
		if( ResultBoss != 1 &&
			Player.EventBoothProgress[Player.EventBoothNo] >= 1000
		) {
			ResultProgress -= Player.EventBoothProgress[Player.EventBoothNo]-1000;
			Player.EventBoothProgress[Player.EventBoothNo] = 0;
			++Player.EventBoothClearCnt[Player.EventBoothNo];
			AnimationStarNum = Player.EventBoothClearCnt[Player.EventBoothNo];
			int clear_max = EventQuestMaster.GetClearMax(Player.EventBoothNo);
			// A count above the maximum leaves no star to animate.
			if(AnimationStarNum > clear_max){
				AnimationStarNum = 0;
			}
			int over_clear = Player.EventBoothClearCnt[Player.EventBoothNo];
			// From the maximum on, each further clear credits the clear bonus and sets
			// ResultClearFlag; a booth without a boss is marked finished here, while a boss booth
			// waits for IsBossBattleTiming.
			if(over_clear >= clear_max)
			{
				IsResultBonusLost = SaveResultBonus( Player.EventBoothNo, over_clear );
				ResultClearFlag = true;
				if( EventQuestMaster.GetBossId( Player.EventBoothNo  )  < 0 ){
					boss_flg = true;
				}
			}
		} else if( ResultBoss == 1 && BattleResultWin ){
			// A boss booth is finished only by winning a boss run.
			boss_flg = true;
		}
		Player.SaveEventQuest(Player.EventBoothNo);
		
		// The boss flag marks the booth finished and releases its next booths; SetBoothRelease may
		// also set the new-floor or event-clear flags read by later states.
		if( boss_flg ){
			Player.EventBoothBoss[Player.EventBoothNo] = 1;
			SetBoothRelease();
		}

		// 
		if( ResultBoss == 1 ){
			// After a boss run, a win hides the boss figure and goes to the kill state, and a loss
			// reopens the boss window without its intro; OnBossBattleAfter runs in both cases.
			if( BattleResultWin ){
				GameObject obj;
				if( BossObjectDic.TryGetValue(Player.EventBoothNo,out obj) ){
					obj.SetActive( false );
				}

				sm.PushState(idx, QuestBossKillState, null, null);
			} else {
				sm.PushState(idx, QuestBossWindowState, null, false);
			}

			// Add on boss kill
			OnBossBattleAfter(idx);
		} else{
			sm.PushState(idx, QuestResultState, null, null);
		}
	}

	//
	protected bool SaveResultItem() {
		// Gold from charm skill
		float gold_rate = CheckQuestSkillGold();
		// The gold skill multiplier applies after the random roll, and the total is capped at
		// 999999.
		ResultGold = (int)( ResultGold * gold_rate );
		
		// Save result gold
		Player.Gold += ResultGold;
		if(Player.Gold > 999999)
		{
			Player.Gold = 999999;		//ゴールド999,999が上限
		}
		Player.SaveStatus();

		// Stone from stone skill
		if( ResultItem == 100150 ){
			// ID 100150 goes to Player.Stone scaled by ResultStoneRate and truncated, e.g. 5 at
			// rate 1.5 gives 7.
			ResultItemNum = (int)( ResultItemNum * ResultStoneRate );
			Player.Stone += ResultItemNum;
			Player.SaveStatus();
		} else if( ResultItem >= 100100 && ResultItem <= 100109 ){
			// IDs 100100 to 100109 go to Player.Orb at index ID - 100100, scaled by ResultOrbRate
			// and capped at 9999, e.g. 100103 with 4 at rate 1.5 adds 6 to Orb[3].
			int orb_type = ResultItem-100100;
			ResultItemNum = (int)( ResultItemNum * ResultOrbRate );
			Player.Orb[orb_type] += ResultItemNum;
			if( Player.Orb[orb_type] > 9999 ){
				Player.Orb[orb_type] = 9999;
			}
			Player.SaveOrb();
		} else if( ResultItem >= 100000 && ResultItem <= 100004 ){
			// IDs 100000 to 100004 go to Player.ItemNum at index ID - 100000, capped at 99, with
			// no skill rate.
			int itm = ResultItem-100000;
			Player.ItemNum[itm] += ResultItemNum;
			if( Player.ItemNum[itm] > 99 ){
				Player.ItemNum[itm] = 99;
			}
			Player.SaveItem();
		} else if( ResultItem >= 0 && ResultItem < 100000 ){
			// IDs below 100000 are cards; true comes back only when AddCard fails, and every other
			// ID, negative ones included, returns false.
			return !Player.AddCard( ResultItem, 1 );
		}
		return false;
	}

	//
	protected bool SaveResultBonus( int booth_no, int prog_num ) {
		// The bonus index is the new clear count minus 1, the same index the window showed before
		// the clear, e.g. reaching 3 clears credits entry 2; orbs and items are capped as drops
		// are but not scaled by skills, and there is no stone branch.
		ResultBonus = EventQuestMaster.GetClearBonus(Player.EventBoothNo,prog_num-1);
		ResultBonusNum = EventQuestMaster.GetClearBonusNum(Player.EventBoothNo,prog_num-1);
		if( ResultBonus >= 100100 && ResultBonus <= 100109 ){
			int orb_type = ResultBonus-100100;
			Player.Orb[ResultBonus-100100] += ResultBonusNum;
			if( Player.Orb[orb_type] > 9999 ){
				Player.Orb[orb_type] = 9999;
			}
			Player.SaveOrb();
		} else if( ResultBonus >= 100000 && ResultBonus <= 100004 ){
			int itm = ResultBonus-100000;
			Player.ItemNum[itm] += ResultBonusNum;
			if( Player.ItemNum[itm] > 99 ){
				Player.ItemNum[itm] = 99;
			}
			Player.SaveItem();
		} else if( ResultBonus >= 0 && ResultBonus < 100000 ){
			return !Player.AddCard( ResultBonus, 1 );
		}
		return false;
	}

	//
	protected virtual void OnBossBattleAfter(int idx) {
	}


	//
	protected void BattleStartState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _BattleStartState(idx, loop, dlv) );
	}
	protected IEnumerator _BattleStartState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				// Skill獲得経験値
				float exp_rate = CheckQuestSkillExp();
				// Boss runs cost nothing here and give three times the booth's experience with no
				// progress; other battles pay AP and holy stone now and give normal experience,
				// both scaled by the experience skill, e.g. base 100 at 1.2 gives 120, or 360 for
				// a boss.
				int exp = EventQuestMaster.GetExpResult(Player.EventBoothNo);
				if( SelectedEventNo != EventQuestEvent.BOSS ){
					int use_ap = EventQuestMaster.GetApResult( Player.EventBoothNo );
					int use_stone = EventQuestMaster.GetHolyStone( Player.EventBoothNo );
					Player.NowAp -= use_ap;
					Player.Stone -= use_stone;
					ResultExp = (int)(exp * exp_rate);
					ResultProgress = EventQuestMaster.GetAchieveResult(Player.EventBoothNo);
					ResultBoss = 0;
				} else {
					ResultExp = (int)(exp * 3 * exp_rate);
					ResultProgress = 0;
					ResultBoss = 1;
				}
	
				// Battle start
				SceneBase.Loading1.SetActive(true);
				SceneBase.Loading2.SetActive(true);
				SetBlackOut(true, true);

				//
				Battle.ResultTotalAchieve = Player.EventBoothProgress[Player.EventBoothNo];
				Battle.ResultAchieveNum = Player.EventBoothClearCnt[Player.EventBoothNo];
				Battle.TeamNum1 = 0;		// Team1(自分)の数
				// Each party member's stats and six equipment slots are copied into the BattleData
				// bridge arrays and registered with CardMaster; party slots get VsComId -1, unlike
				// the enemy slots written after them, and TeamNum1 ends equal to CharacterNum.
				for(int i=0; i<Player.CharacterNum; ++i ) {
					BattleData.CharaScaleBridge[i] = 1f;
					BattleData.IsHelperBridge[i] = 0;
					BattleData.MaxHpBridge[i] = Player.HitPoint[i];
					BattleData.GenderTypeBridge[i] = Player.Gender[i];
					BattleData.HairTypeBridge[i] = Player.HairType[i];
					BattleData.HairColorBridge[i] = Player.HairColor[i];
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
					CardMaster.BattleEquip( i, 0, BattleData.EquipIdBridge[i,0] );
					CardMaster.BattleEquip( i, 1, BattleData.EquipIdBridge[i,1] );
					CardMaster.BattleEquip( i, 2, BattleData.EquipIdBridge[i,2] );
					CardMaster.BattleEquip( i, 4, BattleData.EquipIdBridge[i,4] );
					CardMaster.BattleEquip( i, 3, BattleData.EquipIdBridge[i,3] );
					CardMaster.BattleEquip( i, 5, BattleData.EquipIdBridge[i,5] );
					BattleData.CharaTypeBridge[i] = 0;

					Battle.VsComId[i] = -1;
					++Battle.TeamNum1;
				}
				
				yield return StartCoroutine(_OnBattleStart(idx));
			}
				
			// Seed enemy
			if( loop == 1 ){
				int enemy_num = 0;
				// Integer Random.Range excludes its upper bound, so rnd is 0 or 1, and the same
				// value is used for every enemy's equipment.
				int rnd = UnityEngine.Random.Range(0,2);
				int[] enemy_id = EventQuestMaster.GetEnemyId(Player.EventBoothNo,ResultBoss);
				
				// Up to three enemy IDs are read; negative ones are skipped and the rest packed
				// right after the party, e.g. a party of 3 with IDs 5, -1, 7 fills slots 3 and 4,
				// giving TeamNum2 2 and BattleNum 5.
				for( int i=0; i<3; ++i ){
					if( enemy_id[i] >= 0 ){
						EventQuestMaster.SetEnemyEquipBridge( enemy_id[i], Battle.TeamNum1 + enemy_num, rnd );
						Battle.VsComId[ Battle.TeamNum1+enemy_num ] = enemy_id[i];
						++enemy_num;
					}
				}
					
				Battle.TeamNum2 = enemy_num;
				Battle.BattleNum = Battle.TeamNum1 + Battle.TeamNum2;
					
				Battle.BgType = 0;
					
				// The static result fields set above keep their values for when this scene starts
				// again after the battle.
				SceneChange("13_Battle", true);
			}
		}
	}

	//
	protected abstract IEnumerator _OnStartBefore(int idx);
	protected abstract IEnumerator _OnStartAfter(int idx);
	protected abstract IEnumerator _OnBattleStart(int idx);

	//
	// Item set
	//
	protected void SetupOrb(int item_id, int num) {
		// An orb bonus replaces the item icon with the orb display and shows its amount as text.
		QuestWindowBonusItemTop.SetActive(false);
		if( !QuestWindowBonusOrbTop.activeSelf )QuestWindowBonusOrbTop.SetActive(true);
		OrbController orb = QuestWindowBonusOrbTop.GetComponent<OrbController>();
		orb.Set( item_id );
		QuestWindowBonusOrbNum.GetComponent<TextMesh>().text = "" + num;
	}

	//
	protected void SetMyObjectPos(int quest_id, bool is_only_my_obj = false) {
		// Booths outside the built range have no object, so the call does nothing for them.
		if( QuestBooth[quest_id] == null ){
			return;
		}
		
		Vector3 pos = QuestBooth[quest_id].transform.position;
		
		MyObject.transform.position = pos;
		// The player figure sits 19 units further along z than its booth.
		MyObject.transform.SetPositionZ(pos.z+19f);
		
		// Without an undefeated boss at this booth the player figure stays centred on it.
		if( EventQuestMaster.GetBossId(quest_id) < 0 || 
			Player.EventBoothBoss[quest_id] != 0
		){
			return;
		}
		
		GameObject boss_obj;
		BossObjectDic.TryGetValue(quest_id,out boss_obj);
		if( boss_obj == null )return;	// ボスが不正なIDだった場合→MyObjectのみ移動
		
		// ボスと自分を分ける
		int boss_id = EventQuestMaster.GetBossId(quest_id);
		// With a boss present the two stand apart: the player 32 units left and the boss 32 times
		// its scale right, e.g. scale 1.5 puts the boss 48 units right; is_only_my_obj keeps the
		// player centred.
		if( !is_only_my_obj && Player.EventBoothBoss[quest_id] == 0 && boss_id >= 0 ){
			MyObject.transform.SetPositionX( pos.x-32f );
			float scale = EventQuestEnemyMaster.GetScale(boss_id);
			boss_obj.transform.SetPositionX( pos.x+32f*scale );
		}
	}
	
	//
	protected void OpenSuccessEffectState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _OpenSuccessEffectState(idx, loop, dlv) );
	}
	
	protected IEnumerator _OpenSuccessEffectState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			// The window is redrawn from OutputProgress, still the pre-run value, so GaugeUpState
			// fills the gauge from there; the success effect shows for 3 s and the state pops.
			SetBlackOut(true, true);
			QuestEffectItemBronze.SetActive(false);
			QuestEffectItemSilver.SetActive(false);
			QuestEffectItemGold.SetActive(false);
			QuestEffectItemPlatinum.SetActive(false);
			QuestEffectItemSuper.SetActive(false);
			QuestEffectItemSSuper.SetActive(false);
			
			// 既存の枠を押した時の処理
			QuestWindowButtonDecide.SetActive(false);
			QuestWindowButtonDecideOff.SetActive(true);
			
			// ボスの枠を押した時の処理
			QuestWindowBossDetail.SetActive(false);
			
			// -----
			QuestWindowName.GetComponent<TextMesh>().text = EventQuestMaster.GetName( Player.EventBoothNo );
			QuestWindowAp.GetComponent<TextMesh>().text = "" + EventQuestMaster.GetApResult( Player.EventBoothNo );
			QuestWindowProgress.GetComponent<TextMesh>().text = "" + OutputProgress/10;
			QuestWindowGauge.transform.SetLocalScaleX( OutputProgress/1000f );
			
			int clear_max = EventQuestMaster.GetClearMax( Player.EventBoothNo );
			if(OutputProgressNum > clear_max){
				OutputProgressNum = clear_max;
			}
			SetStar(OutputProgressNum);
			
			// Success
			QuestEffectSuccess.SetActive(true);
			yield return new WaitForSeconds(3f);
			QuestEffectSuccess.SetActive(false);
			
			sm.PopState(idx);
		}
	}
	
	//
	// parameter detail window
	//
	internal class ParameterDetailParam {
		/// <summary>
		/// A cardId below 0 or of 100000 and up makes the dialog pop at once; isTxtOn enables the
		/// warning text and isLostOn chooses the lost message over the free-slot warnings.
		/// </summary>
		public int		cardId = -1;
		public bool		isTxtOn;
		public bool		isLostOn;
		
		public ParameterDetailParam(int card_id, bool text_on, bool lost_on) {
			cardId = card_id;
			isTxtOn = text_on;
			isLostOn = lost_on;
		}
	}
	
	//
	protected void ParameterDetailDialogState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _ParameterDetailDialogState(idx, loop, dlv) );
	}
	
	protected IEnumerator _ParameterDetailDialogState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				if( dlv == null ){
					sm.PopState(idx);
					yield break;
				}
				
				ParameterDetailParam prm = (ParameterDetailParam)dlv;
				if( prm.cardId < 0 || prm.cardId >= 100000 ){
					sm.PopState(idx);
					yield break;
				}
				
				SetBlackOut( true, true );
				
				// Bronce
				QuestEffectItemBronze.SetActive(false);
				QuestEffectItemSilver.SetActive(false);
				QuestEffectItemGold.SetActive(false);
				QuestEffectItemPlatinum.SetActive(false);
				QuestEffectItemSuper.SetActive(false);
				
				// Detail
				ItemDetailController item_detail_script = ItemDetail.GetComponent<ItemDetailController>();
				item_detail_script.Set(prm.cardId,1,0,false,true);
				
				//アニメが開始されるまで呼び出し側に制御を戻したくない為明示的に待ち
				//  GUIオブジェクトの絶対Z位置が 表示されない場所(現在100) から
				// 表示される場所(現在0)に変わり表示されるので焦らないように待つ
				float old_z = ItemDetail.transform.SetPositionZ(1000.0f);
				ItemDetail.SetActive(false);
				yield return StartCoroutine(AssetBundleManager.WaitRoutine());
				ItemDetail.SetActive(true);
				ItemDetail.transform.SetPositionZ(old_z);
				
				ItemDetail.animation.PlayHead("Window_zoom_in");
				SceneBase.SePlay.Play(9);
				
				// Text
				if( prm.isTxtOn ){
					if( prm.isLostOn ){
						ItemDetail.transform.SetPositionY(40f);
						OpenItemLostWindow();
					} else{
						// Free item numを確認.
						switch( Player.CardMaxNum-Player.CardNowNum ){
							// Only one to three free slots add a warning and raise the detail
							// window to y 40 to make room; any other count, 0 included, keeps it
							// at y 0.
							case 1:
								ItemDetail.transform.SetPositionY(40f);
								OpenItemFull1Window();
							break;
							
							case 2:
								ItemDetail.transform.SetPositionY(40f);
								OpenItemFull2Window();
							break;
							
							case 3:
								ItemDetail.transform.SetPositionY(40f);
								OpenItemFull3Window();
							break;
							
							default:
								ItemDetail.transform.SetPositionY(0f);
							break;
						}
					}
				}
				yield break;
			}

			GameObject clk = Clicker.Get();
			if( clk == null )yield break;
			
			// --------------------------
			//  cloese
			// --------------------------
			if( clk == ItemDetailButtonCancel ){			// Cancel
				SceneBase.SePlay.Play(5);
				ItemDetail.animation.Play("Window_zoom_out");
				// The warning window zooms out only if it was opened, but is deactivated either
				// way.
				if( ItemFullWindow.activeSelf ){
					ItemFullWindow.animation.Play("Window_zoom_out");
				}
				yield return new WaitForSeconds(0.3f);
				ItemDetail.SetActive(false);
				ItemFullWindow.SetActive(false);
				sm.PopState(idx);
			}
		}
	}

	//
	protected void PopupResultCardState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _PopupResultCardState(idx, loop, dlv) );
	}
	protected IEnumerator _PopupResultCardState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			// dlv must be a boxed int card ID, since unboxing a null throws; rarity 0 to 5 turns
			// on one of six effects and any other rarity shows none.
			int card_id = (int)dlv;
				
			// Bronce
			QuestEffectItemBronze.SetActive(false);
			QuestEffectItemSilver.SetActive(false);
			QuestEffectItemGold.SetActive(false);
			QuestEffectItemPlatinum.SetActive(false);
			QuestEffectItemSuper.SetActive(false);
			QuestEffectItemSSuper.SetActive(false);
			
			BonusItemController bonus_item_script = null;
			switch( CardMaster.GetRare(card_id) ){
				case 0:
					QuestEffectItemBronze.SetActive(true);
					bonus_item_script = QuestEffectItemBronze.GetComponent<BonusItemController>();
					bonus_item_script.CardId = ResultItem;
					break;
				case 1:
					QuestEffectItemSilver.SetActive(true);
					bonus_item_script = QuestEffectItemSilver.GetComponent<BonusItemController>();
					bonus_item_script.CardId = ResultItem;
					break;
				case 2:
					QuestEffectItemGold.SetActive(true);
					bonus_item_script = QuestEffectItemGold.GetComponent<BonusItemController>();
					bonus_item_script.CardId = ResultItem;
					break;
				case 3:
					QuestEffectItemPlatinum.SetActive(true);
					bonus_item_script = QuestEffectItemPlatinum.GetComponent<BonusItemController>();
					bonus_item_script.CardId = ResultItem;
					break;
				case 4:
					QuestEffectItemSuper.SetActive(true);
					bonus_item_script = QuestEffectItemSuper.GetComponent<BonusItemController>();
					bonus_item_script.CardId = ResultItem;
					break;
				case 5:
					QuestEffectItemSSuper.SetActive(true);
					bonus_item_script = QuestEffectItemSSuper.GetComponent<BonusItemController>();
					bonus_item_script.CardId = ResultItem;
					break;
			}
			// The sound plays and the state pops only after pending asset loads finish.
			yield return StartCoroutine(AssetBundleManager.WaitRoutine());
			SceneBase.SePlay.Play(8);
			
			sm.PopState(idx);
		}
	}
	
	//
	internal class ResultItemOrOrbParam {
		/// <summary>
		/// itemId and itemNum go to the window as they are; isClearBonus turns on its quest-bonus
		/// marking.
		/// </summary>
		public int		itemId;
		public int		itemNum;
		public bool		isClearBonus;
		public ResultItemOrOrbParam(int item_id, int item_num, bool is_clear_bonus) {
			itemId = item_id;
			itemNum = item_num;
			isClearBonus = is_clear_bonus;
		}
	}

	//
	protected void ResultItemOrOrbDialogState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _ResultItemOrOrbDialogState(idx, loop, dlv) );
	}
	
	protected IEnumerator _ResultItemOrOrbDialogState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				SetBlackOut( true, true );
				SceneBase.SePlay.Play(8);

				ResultItemOrOrbParam prm = (ResultItemOrOrbParam)dlv;

				// A new window is instantiated from Resources on each entry, kept hidden until
				// pending asset loads finish and then zoomed in; DeleteWindow destroys it 1 s
				// after its button is clicked.
				GameObject pfb = Resources.Load( "Prefabs/get_window_orb_useitem", typeof(GameObject) ) as GameObject;
				WindowGetOrbUseItem = Instantiate(pfb) as GameObject;
				WindowGetOrbUseItem.SetActive(false);

				GetWindowItemAndOrb script = WindowGetOrbUseItem.GetComponent<GetWindowItemAndOrb>();
				script.SetAll(prm.itemId, prm.itemNum);
				script.SetInActiveRibbonAll();
				script.SetActiveQuestBonus(prm.isClearBonus);

				yield return StartCoroutine(AssetBundleManager.WaitRoutine());
				WindowGetOrbUseItem.SetActive(true);
				WindowGetOrbUseItem.animation.Play("Window_zoom_in");
			}

			GameObject clk = Clicker.Get();
			if( clk == null )yield break;
			
			GetWindowItemAndOrb wnd = WindowGetOrbUseItem.GetComponent<GetWindowItemAndOrb>();
			if( clk == wnd.GetButton() ){
				SceneBase.SePlay.Play(4);
				
				if( WindowGetOrbUseItem != null ){
					WindowGetOrbUseItem.animation.Play("Window_zoom_out");
				}
				DeleteWindow();
				sm.PopState(idx);
			}
		}
	}
	
	//
	protected void ResultGoldOrStoneDialogState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _ResultGoldOrStoneDialogState(idx, loop, dlv) );
	}
	
	protected IEnumerator _ResultGoldOrStoneDialogState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				SetBlackOut( true, true );
				
				SceneBase.SePlay.Play(8);
				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_in");
				QuestDialogBtnMsg.SetActive(false);
				QuestDialogText1.SetActive(false);
				QuestDialogButtonCancel.SetActive(false);
				QuestDialogButtonGet.SetActive(true);
				QuestDialogButtonItem.SetActive(false);
				QuestDialogButtonShop.SetActive(false);
				QuestDialogButtonDecide.SetActive(false);
				QuestDialogButton_TextInsert.SetActive(false);
				QuestDialogResult.SetActive(true);
				QuestDialogResultGold.SetActive(false);
				QuestDialogResultGoldNum.SetActive(false);
				QuestDialogResultStone.SetActive(false);
				QuestDialogResultStoneNum.SetActive(false);
				// Gold takes priority: the stone amount shows only when no gold was earned and the
				// result item is 100150.
				if( ResultGold > 0 ){
					QuestDialogResultGold.SetActive(true);
					QuestDialogResultGoldNum.SetActive(true);
					QuestDialogResultGoldNum.GetComponent<TextMesh>().text = string.Empty + ResultGold;
				} else if( ResultItem == 100150 ){
					QuestDialogResultStone.SetActive(true);
					QuestDialogResultStoneNum.SetActive(true);
					QuestDialogResultStoneNum.GetComponent<TextMesh>().text = string.Empty + ResultItemNum;
				}
			}

			GameObject clk = Clicker.Get();
			if( clk == null )yield break;

			if( clk == QuestDialogButtonTop ){
				SceneBase.SePlay.Play(4);
				
				QuestDialogTop.animation.Play("Window_zoom_out");
				yield return new WaitForSeconds(0.3f);
				QuestDialogTop.SetActive(false);
	
				sm.PopState(idx);
			}
		}
	}
	
	//
	protected void QuestResultState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _QuestResultState(idx, loop, dlv) );
	}
	protected IEnumerator _QuestResultState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				TopMenuScript.Active(false);
				UiStatus = QuestUiStatus.QUEST_RESULT;
				yield return StartCoroutine( _OpenQuestWindow(Player.EventBoothNo, false, false, false) );
			}

			if( loop == 1 ){
				// Gauge up
				sm.PushState( idx, GaugeUpState, null, null );
				
				// Check if detail window
				if( ResultItem >= 100000 && ResultItem <= 100109 ){
					sm.PushState( idx, ResultItemOrOrbDialogState, null, new ResultItemOrOrbParam(ResultItem,ResultItemNum,false) );
				} else if( ResultItem >= 0 && ResultItem < 100000 ){
					sm.PushState( idx, ParameterDetailDialogState, null, new ParameterDetailParam(ResultItem,true,IsResultItemLost) );
				} else if( ResultGold > 0 || ResultItem == 100150 ){
					sm.PushState( idx, ResultGoldOrStoneDialogState, null, null );
				}

				// Open success effect
				if( SelectedEventNo != EventQuestEvent.BATTLE ){
					sm.PushState( idx, OpenSuccessEffectState, null, null );
				}
			}
			
			if( loop == 2 ) {
				if( ResultClearFlag ){
					sm.PushState( idx, QuestClearState, null, null );
				} else {
					TopMenuScript.Active(true);
					sm.PushState(idx, QuestWindowState, null, null);
				}
			}
		}
	}
	
	//
	//
	//
	protected void GaugeUpState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _GaugeUpState(idx, loop, dlv) );
	}
	protected virtual IEnumerator _GaugeUpState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				SetBlackOut(true, false);
				QuestWindowButtonDecide.SetActive(false);
				QuestWindowButtonDecideOff.SetActive(true);
				
				// GaugeMove starts at this run's progress and is spent one step per call.
				GaugeMove = ResultProgress;
				
				if( QuestDialogTop.activeSelf ){
					CloseController closeController = QuestDialogTop.GetComponent<CloseController>();
					closeController.Close("Window_zoom_out");
					yield return new WaitForSeconds(0.3f);
				}
			}

			// The first step takes the remainder mod 10 and later steps 10, so the gauge lands
			// exactly on target, e.g. 55 moves 5 then 10 five times; GaugeMove then goes 0, -10,
			// -20 (stars update), -30, and -40 pops. A run with 0 progress moves nothing.
			int move_value = (int)GaugeMove%10;
			if( move_value == 0 ){
				move_value = 10;
			}
			GaugeMove -= move_value;
			if( GaugeMove >= 0 ){
				OutputProgress += move_value;
				float value = OutputProgress/1000f;
				// Values at or past 1000 show 100 and a full gauge.
				if( value >= 1f ){
					QuestWindowProgress.GetComponent<TextMesh>().text = "100";
					QuestWindowGauge.transform.SetLocalScaleX( 1f );
				} else {
					QuestWindowProgress.GetComponent<TextMesh>().text = "" + OutputProgress/10;
					QuestWindowGauge.transform.SetLocalScaleX( OutputProgress/1000f );
				}
			} else if( GaugeMove == -20 ){
				// After the gauge, the window takes the stored Player values, e.g. progress 0
				// after a clear, the new star animates, and reaching the maximum on a clear adds a
				// 1 s pause.
				OutputProgress = Player.EventBoothProgress[Player.EventBoothNo];
				OutputProgressNum = Player.EventBoothClearCnt[Player.EventBoothNo];
				SetStarAnimation(AnimationStarNum, true);
				AnimationStarNum = 0;
				bool wait_flg = false;
				//Star animation
				if(OutputProgressNum == EventQuestMaster.GetClearMax(Player.EventBoothNo)){
					wait_flg = true;
				}
				if(ResultClearFlag && wait_flg){
					yield return new WaitForSeconds(1f);
				}
			} else if( GaugeMove < -30 ){
				sm.PopState(idx);
			}
		}
	}

	//
	protected IEnumerator _OpenClearEffect() {
		// Plays the clear effect for 3 s on the front overlay, disabling the decide button first
		// if the quest window is open.
		SetBlackOut(true, true);
		
		// Big boss
		SceneBase.SePlay.Play(2);
		ItemDetail.SetActive(false);
		// Big boss
		if( QuestWindowTop.activeSelf ){
			QuestWindowButtonDecide.SetActive(false);
			QuestWindowButtonDecideOff.SetActive(true);
		}
		QuestEffectItemBronze.SetActive(false);
		QuestEffectItemSilver.SetActive(false);
		QuestEffectItemGold.SetActive(false);
		QuestEffectItemPlatinum.SetActive(false);
		QuestEffectItemSuper.SetActive(false);
		QuestEffectClear.SetActive(true);
		
		yield return new WaitForSeconds(3f);
		
		QuestEffectClear.SetActive(false);
	}

	//
	protected void QuestClearState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _QuestClearState(idx, loop, dlv) );
	}
	protected IEnumerator _QuestClearState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				TopMenuScript.Active(false);
				
				// Bonus item
				if( ResultBonus >= 100000 && ResultBonus <= 100109 ){
					// Bonus IDs 100000 to 100109 use the item and orb window and other
					// non-negative IDs the detail dialog, which pops at once for IDs of 100000 and
					// up.
					sm.PushState( idx, ResultItemOrOrbDialogState, null, new ResultItemOrOrbParam(ResultBonus,ResultBonusNum,true) );
				} else if( ResultBonus >= 0 ){
					sm.PushState( idx, ParameterDetailDialogState, null, new ParameterDetailParam(ResultBonus,true,IsResultBonusLost) );
				}

				//
				yield return StartCoroutine( _OpenClearEffect() );
			}

			if( loop == 1 ){
				// After a clear, a newly due boss fight comes first, then an event clear, then a
				// new floor; each pushes its state and ends this call.
				if( IsBossBattleTiming( Player.EventBoothNo ) ){
					sm.PushState(idx, QuestBossWindowState, null, null);
					yield break;
				}

				// イベント報酬取得
				if( IsEventClear ){
					sm.PushState(0, ClearDialogState, null, null);
					yield break;
				}
				
				//
				if( IsReleaseNewFloor ){
					sm.PushState(idx, NewFloorDialogState, null, null);
					yield break;
				}
			}
			
			// Close quest window
			if( loop == 2 ){
				// The window closes 0.5 s after the effects, then any booths released this run are
				// animated.
				yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine(_CloseQuestWindow());

				// Quest release animation
				yield return StartCoroutine(_OpenQuestReleaseAnimation());
			}
			
			if( loop == 3 ){
				sm.PushState(idx, MapState, null, null);
			}
		}
	}

	//
	protected void QuestBossKillState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _QuestBossKillState(idx, loop, dlv) );
	}
	
	protected virtual IEnumerator _QuestBossKillState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				TopMenuScript.Active(false);
				UiStatus = QuestUiStatus.BOSS_KILL;
				
				// Check if detail window
				if( ResultItem >= 100000 && ResultItem <= 100109 ){
					sm.PushState( idx, ResultItemOrOrbDialogState, null, new ResultItemOrOrbParam(ResultItem,ResultItemNum,false) );
				} else if( ResultItem >= 0 && ResultItem < 100000 ){
					sm.PushState( idx, ParameterDetailDialogState, null, new ParameterDetailParam(ResultItem,true,IsResultItemLost) );
				} else if( ResultGold > 0 || ResultItem == 100150 ){
					sm.PushState( idx, ResultGoldOrStoneDialogState, null, null );
				}
				
				sm.PushState( idx, OpenBossKillEffectState, null, null );
				yield break;
			}

			// イベント報酬取得
			if( loop == 1 ){
				if( IsEventClear ){
					sm.PushState(0, ClearDialogState, null, null);
					yield break;
				}
				
				//
				if( IsReleaseNewFloor ){
					sm.PushState(idx, NewFloorDialogState, null, null);
					yield break;
				}
			}
			
			// Close quest window
			if( loop == 2 ){
				yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine(_CloseQuestWindow());

				// Quest release animation
				yield return StartCoroutine(_OpenQuestReleaseAnimation());

				sm.PushState(idx, MapState, null, null);
			}
		}
	}

	//
	protected void OpenBossKillEffectState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _OpenBossKillEffectState(idx, loop, dlv) );
	}
	protected IEnumerator _OpenBossKillEffectState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				SetBlackOut(true, true);
				SceneBase.SePlay.Play(2);
				QuestEffectBossKill.SetActive(true);
				
				yield return new WaitForSeconds(3f);
				sm.PopState(idx);
			}
		}
	}

	//
	protected virtual void SetBoothRelease() {
		IsEventClear = false;
		IsReleaseNewFloor = false;
		// cur_booth keeps the starting booth, because the id1 branch can move EventBoothNo to the
		// next floor before id2 is looked up.
		int cur_booth = Player.EventBoothNo;
		int cur_floor = EventQuestMaster.GetFloorNo(Player.EventBoothNo);
		int id1 = EventQuestMaster.GetNextId1( Player.EventBoothNo );
		//
		if( id1 > 0 && Player.EventBoothRelease[id1] == 0 ) {
			Player.EventBoothRelease[id1] = 1;
			int next_floor = EventQuestMaster.GetFloorNo(id1);
			if( cur_floor == next_floor ){
				ReleaseAnimation1 = id1;
			} else if( cur_floor < next_floor ){
				Player.EventBoothNo = id1;
				IsReleaseNewFloor = true;
			}
			Player.SaveEventQuest(id1);
		} else if( id1 <= 0 || id1 == Player.EventBoothNo) {
			IsEventClear = true;
			Player.EventId = -1;
			Player.SaveEventQuestAll();	// 進行中のものを終了させる
		}

		// id2 follows the same release rules but has no event-clear path.
		int id2 = EventQuestMaster.GetNextId2( cur_booth );
		if( id2 > 0 && Player.EventBoothRelease[id2] == 0 ) {
			Player.EventBoothRelease[id2] = 1;
			int next_floor = EventQuestMaster.GetFloorNo(id2);
			if( cur_floor == next_floor ){
				ReleaseAnimation2 = id2;
			} else if( cur_floor < next_floor ){
				Player.EventBoothNo = id2;
				IsReleaseNewFloor = true;
			}
			Player.SaveEventQuest(id2);
		}
	}
	
	protected IEnumerator _OpenQuestReleaseAnimation() {
		// Release btn 1
		int floor_no = EventQuestMaster.GetFloorNo( Player.EventBoothNo );
		// Only releases on the player's current floor animate, and the map scrolls only to the
		// first one; both IDs are reset to -1 either way so a later build does not replay them.
		if( ReleaseAnimation1 >= 0 ){
			if( floor_no == EventQuestMaster.GetFloorNo(ReleaseAnimation1) ){
				SetBlackOut( false, false );
				// 開放ボタンにスクロールをあわせる
				Vector3 pos = EventQuestMaster.GetPos( ReleaseAnimation1 );
				QuestMapCtrl.EventAdjustPos(pos,Scroller,true);
				Player.EventFloorPos = QuestMap.transform.position;

				//
				if( QuestBooth[ReleaseAnimation1] != null ){
					BoothController ctl = QuestBooth[ReleaseAnimation1].GetComponent<BoothController>();
					ctl.Open();
				}
			}
			ReleaseAnimation1 = -1;
		}
		
		// Release btn 2
		if( ReleaseAnimation2 >= 0 ){
			if( floor_no == EventQuestMaster.GetFloorNo(ReleaseAnimation2) ){
				SetBlackOut( false, false );
				if( QuestBooth[ReleaseAnimation2] != null ){
					BoothController ctl = QuestBooth[ReleaseAnimation2].GetComponent<BoothController>();
					ctl.Open();
				}
			}
			ReleaseAnimation2 = -1;
		}

		yield return new WaitForSeconds(1f);
	}


	//
	private IEnumerator _SetupBossObj( int boss_idx, int type, float scale, Action<GameObject> cb ) {
		// type indexes both tables and must be 0 to 4; type 0 loads a prefab from Resources at
		// once, the others through AssetBundleManager with the figure built in the callback. Scale
		// is the type default times the master scale, e.g. type 2 at 1.2 gives 0.6.
		string[] PATH_TBL = new string[] {
			"Objects/Prefabs/Player1",
			"Resources/Objects/Boss/Prefabs/PrefabTypeB1",
			"Resources/Objects/Boss/Prefabs/PrefabTypeC1",
			"Resources/Objects/Boss/Prefabs/PrefabTypeD1",
			"Resources/Objects/Boss/Prefabs/PrefabTypeE1",
		};
		float[] DEFAULT_SCALE_TBL = new float[] {
			0.35f,
			0.5f,
			0.5f,
			0.5f,
			0.5f,
		};

		// Read from master data
		int hair_type = EventQuestEnemyMaster.GetHairType( boss_idx );
		int hair_color = EventQuestEnemyMaster.GetHairColor( boss_idx );
		int[] equip = EventQuestEnemyMaster.GetEquip( boss_idx );
		int variety = EventQuestEnemyMaster.GetGender( boss_idx );
		
		if( type == 0 ) {
			GameObject prefab = Resources.Load( PATH_TBL[type], typeof(GameObject) ) as GameObject;
			GameObject boss_inst = Instantiate(prefab) as GameObject;
			boss_inst.transform.parent = QuestMap.transform;

			// PartsControllerを使ってボス生成
			PartsController parts_ctl = boss_inst.GetComponent<PartsController>();
			parts_ctl.CharacterType = type;
			parts_ctl.Set(variety,hair_type,hair_color,equip[0],equip[1],equip[2],equip[3],equip[4],equip[5],true);
			float scl = DEFAULT_SCALE_TBL[type] * scale;
			parts_ctl.Scale(scl);
			parts_ctl.GaugeType = -1;
			
			cb( boss_inst );
			
		} else {
			AssetBundleManager.LoadLocalAsset(PATH_TBL[type],false,(asset, url) => {
				GameObject boss_inst = Instantiate(asset) as GameObject;
				boss_inst.transform.parent = QuestMap.transform;
				
				// PartsControllerを使ってボス生成
				PartsController parts_ctl = boss_inst.GetComponent<PartsController>();
				parts_ctl.CharacterType = type;
				parts_ctl.Set(variety,hair_type,hair_color,equip[0],equip[1],equip[2],equip[3],equip[4],equip[5],true);
				float scl = DEFAULT_SCALE_TBL[type] * scale;
				parts_ctl.Scale(scl);
				parts_ctl.GaugeType = -1;
			
				cb( boss_inst );
			});
		}
		// The caller reads the dictionary entry that cb writes right after this returns, so it
		// relies on this wait to let the bundle callback run.
		yield return StartCoroutine( AssetBundleManager.WaitRoutine() );
	}

	private Animation GetBossObjAnim( int type, GameObject gobj ) {
		string[] ANIM_TBL = new string[] {
			"pc 1",
			"TypeB 1",
			"TypeC 1",
			"TypeD 1",
			"TypeE 1",
		};

		// The animation is taken from a child named per type; Transform.Find returns null when no
		// such child exists.
		Animation anim = gobj.transform.Find(ANIM_TBL[type]).animation;

		return anim;
	}

	protected IEnumerator _SetupQuestMap() {
		// Scrolling starts locked and limited to 160 units each way from centre; MapState unlocks
		// it.
		Scroller = QuestMap.GetComponent<ScrollController>();
		Scroller.Invalid_all = true;
		Scroller.Limit_x_min = -160;
		Scroller.Limit_x_max = 160;
		Scroller.Limit_y_min = -160f;
		Scroller.Limit_y_max = 160f;
		//--------
		// マイオブジェクト作成
		//--------
		GameObject prefab = Resources.Load( "Objects/Prefabs/Player0", typeof(GameObject) ) as GameObject;
		// The player figure is built from party member 0's gender, hair and six equipment IDs at
		// scale 0.35 with no gauge.
		MyObject = Instantiate(prefab) as GameObject;
		
		MyObject.name = "MyObject";
		MyObject.transform.parent = QuestMap.transform;
		MyObjCtl = MyObject.GetComponent<PartsController>();
		MyObjCtl.Set(Player.Gender[0],Player.HairType[0],Player.HairColor[0],Player.EquipData[0,0],Player.EquipData[0,1],Player.EquipData[0,2],Player.EquipData[0,3],Player.EquipData[0,4],Player.EquipData[0,5],true);
		MyObjCtl.Scale(0.35f);
		MyObjCtl.GaugeType = -1;

		MyObject.SetActive(true);

		//
		// Clear booth object
		//
		for( int i=0; i<Player.QUEST_MAX; ++i ){
			// QuestBooth and QuestBoothLine are static, so objects left from an earlier load of
			// the scene are destroyed and nulled before rebuilding.
			if( QuestBooth[i] != null ){
				Destroy( QuestBooth[i] );
				QuestBooth[i] = null;
			}
			if( QuestBoothLine[i,0] != null ){
				Destroy( QuestBoothLine[i,0] );
				QuestBoothLine[i,0] = null;
			}
			if( QuestBoothLine[i,1] != null ){
				Destroy( QuestBoothLine[i,1] );
				QuestBoothLine[i,1] = null;
			}
		}
		
		//
		//	Create booth
		//
		int[] range = EventQuestMaster.IsEffectiveBoothRange( Player.EventBoothNo );
		// Only booths in the range returned for the player's booth, both ends included, are built;
		// yield return 1 spreads the work at one booth per frame.
		for( int i=range[0]; i<=range[1]; ++i ){
			yield return 1;
			
			Vector3 pos = EventQuestMaster.GetPos(i);
			
			int boss = EventQuestMaster.GetBossId(i);
			// Boss booths use the large booth prefab.
			if( boss < 0 ){
				QuestBooth[i] = Instantiate(PrefabBoothS, pos, Quaternion.identity) as GameObject;
			} else {
				QuestBooth[i] = Instantiate(PrefabBoothL, pos, Quaternion.identity) as GameObject;
			}
			BoothController boothController = QuestBooth[i].GetComponent<BoothController>();
			QuestBooth[i].SetActive(true);
			// A released booth shows open unless it awaits its release animation, in which case it
			// starts closed so BoothController.Open can animate it later.
			if( Player.EventBoothRelease[i] == 1 ){
				if( i!=ReleaseAnimation1 && i!=ReleaseAnimation2 ){
					boothController.Set(true);
				} else {
					boothController.Set(false);
				}
			} else {
				boothController.Set(false);
			}
			
			QuestBooth[i].transform.parent = QuestMap.transform;
			
			// Set line
			QuestNextId[i,0] = EventQuestMaster.GetNextId1(i);
			QuestNextId[i,1] = EventQuestMaster.GetNextId2(i);
			// A line goes to each next booth on the same floor: centred at the midpoint, rotated
			// by the angle from the next booth to this one and stretched along x to their
			// distance, e.g. this booth at (0,0) and next at (30,40) gives centre (15,20), about
			// -126.9 degrees and length 50.
			for( int j=0; j<2; ++j ){
				if( QuestNextId[i,j] >= 0 && 
					EventQuestMaster.GetFloorNo(i) == EventQuestMaster.GetFloorNo(QuestNextId[i,j])
				){
					Vector3 pos_back = EventQuestMaster.GetPos(QuestNextId[i,j]);
					Vector3 line_pos = new Vector3((pos.x + pos_back.x) / 2, (pos.y + pos_back.y) / 2, -99.3f);
					QuestBoothLine[i,j] = Instantiate(PrefabPointLine, line_pos, Quaternion.identity) as GameObject;
					float angle = Mathf.Atan2(pos.y - pos_back.y, pos.x - pos_back.x) * (180f / Mathf.PI);	// 角度をつける
					QuestBoothLine[i,j].transform.Rotate(0f, 0f, angle);

					// Line size
					QuestBoothLine[i,j].transform.SetLocalScaleX( Mathf.Sqrt((pos.x-pos_back.x)*(pos.x-pos_back.x)+(pos.y-pos_back.y)*(pos.y-pos_back.y)) );
					QuestBoothLine[i,j].transform.parent = QuestMap.transform;
				}
			}
			
			//----- Have Bosse move start
			if( boss >= 0 && Player.EventBoothBoss[i] == 0 ){
				// Undefeated bosses get a figure playing idle, stored by booth number and placed 9
				// units further along z than the booth; the callback writes BossObjectDic[i]
				// through the loop variable, which holds the right booth because the setup
				// coroutine is awaited before i advances.
				int boss_type = EventQuestEnemyMaster.GetEnemyType(boss);
				float boss_scale = EventQuestEnemyMaster.GetScale(boss);
				yield return StartCoroutine( _SetupBossObj( boss, boss_type, boss_scale, (GameObject gobj) => { BossObjectDic[i] = gobj; } ) );

				BossObjectDic[i].name = "BossMapObject"+i;
				Animation anim = GetBossObjAnim(boss_type,BossObjectDic[i]);
				anim.animation.Play("idle");
				BossAnimDic[i] = anim;
				
				BossObjectDic[i].transform.position = new Vector3(pos.x, pos.y, pos.z+9f);
			}
		}
		
		// スクロール位置.
		QuestMap.transform.position = Player.EventFloorPos;
		// The map returns to the scroll position saved in Player.EventFloorPos, with z fixed at
		// -100.
		QuestMap.transform.SetLocalPositionZ(-100f);
	}
	
	protected void EmptyApState(int idx, uint loop, System.Object dlv) {
		StartCoroutine( _EmptyApState(idx, loop, dlv) );
	}
	
	protected IEnumerator _EmptyApState(int idx, uint loop, System.Object dlv) {
		using (sm.Bind(idx)) {
			if( loop == 0 ){
				SetBlackOut(true, true);
				SceneBase.SePlay.Play(9);
				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_in");
				QuestDialogBtnMsg.SetActive(false);
				QuestDialogResult.SetActive(false);
				QuestDialogText1.SetActive(true);
				QuestDialogText1.GetComponent<TextMesh>().text = "APが不足しています";
				QuestDialogButton_TextInsert.SetActive(false);
				QuestDialogButtonCancel.SetActive(true);
				// The item button shows when either of the two checked item stocks is above 0,
				// otherwise the shop button; the top button later opens the matching scene.
				if( ItemMaster.GetItemNum(100000) > 0 || ItemMaster.GetItemNum(100001) > 0 ){
					QuestDialogButtonItem.SetActive(true);
					QuestDialogButtonShop.SetActive(false);
				} else{
					QuestDialogButtonShop.SetActive(true);
					QuestDialogButtonItem.SetActive(false);
				}
				QuestDialogButtonGet.SetActive(false);
				QuestDialogButtonDecide.SetActive(false);
			}
			
			GameObject clk = Clicker.Get();
			if( clk == null )yield break;
			
			// --------------------------
			//  Cancel
			// --------------------------
			if( clk == QuestDialogButtonCancel ){
				QuestDialogTop.animation.Play("Window_zoom_out");
				SceneBase.SePlay.Play(5);
				yield return new WaitForSeconds(0.3f);
				// Cancel returns to the back overlay that the quest window uses.
				SetBlackOut(true,false);
				QuestDialogTop.SetActive(false);
				sm.PopState(idx);
			}
			
			// --------------------------
			//  TOP
			// --------------------------
			if( clk == QuestDialogButtonTop ){
				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_out");
				yield return new WaitForSeconds(0.3f);
				QuestDialogTop.SetActive(false);
				if( ItemMaster.GetItemNum(100000) > 0 || ItemMaster.GetItemNum(100001) > 0 ){
					SceneChange( "03_ItemMenu" );
				} else {
					SceneChange( "07_ShopItem" );
				}
			}
		}
	}
	
	
	//
	protected void SetStarOff(int num){
		// Shows empty star slots 1 to num and hides the rest; num above 8 shows all eight.
		if( num >= 1 ) {
			QuestWindowStar1Off.SetActive(true);
		} else{
			QuestWindowStar1Off.SetActive(false);
		}
		if( num >= 2 ) {
			QuestWindowStar2Off.SetActive(true);
		} else{
			QuestWindowStar2Off.SetActive(false);
		}
		if( num >= 3 ) {
			QuestWindowStar3Off.SetActive(true);
		} else{
			QuestWindowStar3Off.SetActive(false);
		}
		if( num >= 4 ) {
			QuestWindowStar4Off.SetActive(true);
		} else{
			QuestWindowStar4Off.SetActive(false);
		}
		if( num >= 5 ) {
			QuestWindowStar5Off.SetActive(true);
		} else{
			QuestWindowStar5Off.SetActive(false);
		}
		if( num >= 6 ) {
			QuestWindowStar6Off.SetActive(true);
		} else{
			QuestWindowStar6Off.SetActive(false);
		}
		if( num >= 7 ) {
			QuestWindowStar7Off.SetActive(true);
		} else{
			QuestWindowStar7Off.SetActive(false);
		}
		if( num >= 8 ) {
			QuestWindowStar8Off.SetActive(true);
		} else{
			QuestWindowStar8Off.SetActive(false);
		}
	}
	
	//
	private void SetStar(int num){
		// Earned stars show their A part with B hidden; unearned ones hide both, leaving the empty
		// slot drawn by SetStarOff.
		if( num >= 1 ) {
			QuestWindowStar1A.SetActive(true);
			QuestWindowStar1B.SetActive(false);
		} else{
			QuestWindowStar1A.SetActive(false);
			QuestWindowStar1B.SetActive(false);
		}
		if( num >= 2 ) {
			QuestWindowStar2A.SetActive(true);
			QuestWindowStar2B.SetActive(false);
		} else{
			QuestWindowStar2A.SetActive(false);
			QuestWindowStar2B.SetActive(false);
		}
		if( num >= 3 ) {
			QuestWindowStar3A.SetActive(true);
			QuestWindowStar3B.SetActive(false);
		} else{
			QuestWindowStar3A.SetActive(false);
			QuestWindowStar3B.SetActive(false);
		}
		if( num >= 4 ) {
			QuestWindowStar4A.SetActive(true);
			QuestWindowStar4B.SetActive(false);
		} else{
			QuestWindowStar4A.SetActive(false);
			QuestWindowStar4B.SetActive(false);
		}
		if( num >= 5 ) {
			QuestWindowStar5A.SetActive(true);
			QuestWindowStar5B.SetActive(false);
		} else{
			QuestWindowStar5A.SetActive(false);
			QuestWindowStar5B.SetActive(false);
		}
		if( num >= 6 ) {
			QuestWindowStar6A.SetActive(true);
			QuestWindowStar6B.SetActive(false);
		} else{
			QuestWindowStar6A.SetActive(false);
			QuestWindowStar6B.SetActive(false);
		}
		if( num >= 7 ) {
			QuestWindowStar7A.SetActive(true);
			QuestWindowStar7B.SetActive(false);
		} else{
			QuestWindowStar7A.SetActive(false);
			QuestWindowStar7B.SetActive(false);
		}
		if( num >= 8 ) {
			QuestWindowStar8A.SetActive(true);
			QuestWindowStar8B.SetActive(false);
		} else{
			QuestWindowStar8A.SetActive(false);
			QuestWindowStar8B.SetActive(false);
		}
	}
	
	//
	//
	protected void SetStarAnimation(int num, bool se_play){
		// Animates star num only when its A part is still hidden, so a star already drawn by
		// SetStar is skipped; the sound plays only when an animation starts, so num 0 or above 8
		// is silent.
		switch(num) {
			case 1:
				if(QuestWindowStar1A.activeSelf == false)
				{
					QuestWindowStar1A.SetActive(true);
					QuestWindowStar1B.SetActive(true);
					QuestWindowStar1A.animation.Play("04_01_02_star_set1");
					QuestWindowStar1B.animation.Play("04_01_02_star_set2");
				}else{
					se_play = false;
				}
				break;
			case 2:
				if(QuestWindowStar2A.activeSelf == false)
				{
					QuestWindowStar2A.SetActive(true);
					QuestWindowStar2B.SetActive(true);
					QuestWindowStar2A.animation.Play("04_01_02_star_set1");
					QuestWindowStar2B.animation.Play("04_01_02_star_set2");
				}else{
					se_play = false;
				}
				break;
			case 3:
				if(QuestWindowStar3A.activeSelf == false)
				{
					QuestWindowStar3A.SetActive(true);
					QuestWindowStar3B.SetActive(true);
					QuestWindowStar3A.animation.Play("04_01_02_star_set1");
					QuestWindowStar3B.animation.Play("04_01_02_star_set2");
				}else{
					se_play = false;
				}
				break;
			case 4:
				if(QuestWindowStar4A.activeSelf == false)
				{
					QuestWindowStar4A.SetActive(true);
					QuestWindowStar4B.SetActive(true);
					QuestWindowStar4A.animation.Play("04_01_02_star_set1");
					QuestWindowStar4B.animation.Play("04_01_02_star_set2");
				}else{
					se_play = false;
				}
				break;
			case 5:
				if(QuestWindowStar5A.activeSelf == false)
				{
					QuestWindowStar5A.SetActive(true);
					QuestWindowStar5B.SetActive(true);
					QuestWindowStar5A.animation.Play("04_01_02_star_set1");
					QuestWindowStar5B.animation.Play("04_01_02_star_set2");
				}else{
					se_play = false;
				}
				break;
			case 6:
				if(QuestWindowStar6A.activeSelf == false)
				{
					QuestWindowStar6A.SetActive(true);
					QuestWindowStar6B.SetActive(true);
					QuestWindowStar6A.animation.Play("04_01_02_star_set1");
					QuestWindowStar6B.animation.Play("04_01_02_star_set2");
				}else{
					se_play = false;
				}
				break;
			case 7:
				if(QuestWindowStar7A.activeSelf == false)
				{
					QuestWindowStar7A.SetActive(true);
					QuestWindowStar7B.SetActive(true);
					QuestWindowStar7A.animation.Play("04_01_02_star_set1");
					QuestWindowStar7B.animation.Play("04_01_02_star_set2");
				}else{
					se_play = false;
				}
				break;
			case 8:
				if(QuestWindowStar8A.activeSelf == false)
				{
					QuestWindowStar8A.SetActive(true);
					QuestWindowStar8B.SetActive(true);
					QuestWindowStar8A.animation.Play("04_01_02_star_set1");
					QuestWindowStar8B.animation.Play("04_01_02_star_set2");
				}else{
					se_play = false;
				}
				break;
			default:
				se_play = false;
				break;
		}
		
		if( se_play ){
			SceneBase.SePlay.Play(25);
		}
	}
	
	//
	protected void OpenItemFull3Window() {
		// The three warnings differ only in the number of free slots left;
		// ParameterDetailDialogState opens the one matching the current count.
		ItemFullWindow.SetActive(true);
		ItemFullWindow.animation.Play("Window_zoom_in");
		ItemFullWindowText.GetComponent<TextMesh>().text = "あと３つで装備所持数がいっぱいになります。いっぱいになると、\n新たに装備を獲得することができません";
	}
	
	//
	protected void OpenItemFull2Window() {
		ItemFullWindow.SetActive(true);
		ItemFullWindow.animation.Play("Window_zoom_in");
		ItemFullWindowText.GetComponent<TextMesh>().text = "あと２つで装備所持数がいっぱいになります。いっぱいになると、\n新たに装備を獲得することができません";
	}
	
	//
	protected void OpenItemFull1Window() {
		ItemFullWindow.SetActive(true);
		ItemFullWindow.animation.Play("Window_zoom_in");
		ItemFullWindowText.GetComponent<TextMesh>().text = "あと１つで装備所持数がいっぱいになります。いっぱいになると、\n新たに装備を獲得することができません";
	}
	
	//
	protected void OpenItemFullWindow() {
		ItemFullWindow.SetActive(true);
		ItemFullWindow.animation.Play("Window_zoom_in");
		ItemFullWindowText.GetComponent<TextMesh>().text = "装備所持数がいっぱいになりました。新たに獲得するためには、\nトランクで最大所持数を増やしていただくか、合成で所持数をへらして下さい";
	}

	//
	protected void OpenItemLostWindow() {
		ItemFullWindow.SetActive(true);
		ItemFullWindow.animation.Play("Window_zoom_in");
		ItemFullWindowText.GetComponent<TextMesh>().text = "装備所持数がいっぱいで獲得できませんでした。新たに獲得するためには、\nトランクで最大所持数を増やしていただくか、合成で所持数をへらして下さい";
	}

	//
	//------------------
	//
	public void SceneChange( string scene_name, bool flag = false ) {
		// Both boss dictionaries are dropped before the transition is handed to
		// PerformSceneChange.
		CacheBossObject();
		BossObjectDic = null;
		BossAnimDic = null;
		
		SceneChangeBg.transform.SetLocalPositionZ(50f);
		PerformSceneChange( scene_name, flag, true );
	}

	//
	//
	//
	protected void PlayBossObjectAnimation() {
		// IsStopBossAnim makes play and stop take effect once each, and repeated calls in the same
		// direction return early; a figure whose name contains Grimoire gets its own clip instead
		// of idle.
		if( !IsStopBossAnim ){
			return;
		}
		IsStopBossAnim = false;

		foreach( int booth_no in BossAnimDic.Keys ) {
			if( BossObjectDic[booth_no].name.IndexOf( "Grimoire" ) >= 0 ){
				BossAnimDic[booth_no].Play("04_01_01_grimoire");
			} else{
				BossAnimDic[booth_no].Play("idle");
			}
		}
		MyObjCtl.Anime( "idle", "facial_step" );
	}

	protected void StopBossObjectAnimation() {
		if( IsStopBossAnim ){
			return;
		}
		IsStopBossAnim = true;
		
		foreach( int booth_no in BossAnimDic.Keys ) {
			BossAnimDic[booth_no].Stop();
		}
		MyObjCtl.AnimeStop();
	}
	
	//
	//
	//
	protected void CacheBossObject() {
	}
	
	//
	//
	//
	protected void SceneClose() {
		SceneChangeBg.transform.SetLocalPositionZ(100f);
		
		// Any status other than MAP becomes QUEST, so the next start of this scene reopens the
		// quest window for EventBoothNo instead of a result or boss screen.
		if( UiStatus != QuestUiStatus.MAP ){
			UiStatus = QuestUiStatus.QUEST;
		}
		CacheBossObject();
	}
	
	//
	// スキル
	//
	protected void QuestSkillCheck() {
		// スキル情報を取得
		SkillList = new List<List<Dictionary<string,float>>>();
		// Builds one list per party member over six equipment slots with three skills each; IDs
		// 304 to 309 are skipped before lookup, and an entry is dropped when its ID is -1 or its
		// required level is above the equipment level, e.g. a level 5 skill on level 3 equipment.
		for( int i=0; i<Player.CharacterNum; ++i ) {
			int lv = 0;
			int[,] skill_id = CardMaster.GetEquipSkillId( i );
			int[,] skill_lv = CardMaster.GetEquipSkillLevel( i );
			int[,] skill_rate = GetEquipSkillRate( i );
			List<Dictionary<string,float>> tmp = new List<Dictionary<string,float>>();
			for( int j=0; j<6; ++j ) {
				lv = Player.EquipLevel[i,j];
				
				for( int a=0; a<3; ++a ) {
					Dictionary<string,float> skl = new Dictionary<string,float>();
					skl["ID"] = skill_id[j,a];
					// 専用スキルは除外
					if( skill_id[j,a] >= 304 && skill_id[j,a] <= 309 ) {
						continue;
					}
					skl["LEVEL"] = skill_lv[j,a];
					skl["RATE"] = skill_rate[j,a];
					skl["NUM"] = SkillMaster.GetUseNum((int)skl["ID"]);			// スキル使用回数
					skl["VALUE"] = SkillMaster.GetValue((int)skl["ID"]);		// スキル効果値
					skl["TIMING"] = SkillMaster.GetTiming((int)skl["ID"]);		// スキル効果タイミング
					skl["CATEGORY"] = SkillMaster.GetCategory((int)skl["ID"]);	// スキル分類番号
					if( skl["ID"] == -1 || lv < skill_lv[j,a] ) {
						continue;
					}
					tmp.Add( skl );
				}
			}
			SkillList.Add( tmp );
		}
	}

	//
	protected float CheckQuestSkillGold() {
		// Skills with IDs 141 to 144 add up rather than multiply: each adds its value minus 1 to a
		// base of 1, e.g. 1.2 and 1.3 give 1.5.
		float mul = 1.0f;
		for( int i=0; i<Player.CharacterNum; ++i ) {
			List<Dictionary<string,float>> skill_list = SkillList[i];
			for( int j=0; j<skill_list.Count; ++j ) {
				Dictionary<string,float> skl = skill_list[j];
				int skl_id = (int)skl["ID"];
				if( skl_id >= 141 && skl_id <= 144 ){
					float val = skl["VALUE"];
					mul += ( val - 1.0f );
				}
			}
		}
		return mul;
	}

	
	//
	protected float CheckQuestSkillExp() {
		// Same additive rule as the gold multiplier, for skill IDs 137 to 140.
		float mul = 1.0f;
		for( int i=0; i<Player.CharacterNum; ++i ) {
			List<Dictionary<string,float>> skill_list = SkillList[i];
			for( int j=0; j<skill_list.Count; ++j ) {
				Dictionary<string,float> skl = skill_list[j];
				int skl_id = (int)skl["ID"];
				if( skl_id >= 137 && skl_id <= 140 ){
					float val = skl["VALUE"];
					mul += ( val - 1.0f );
				}
			}
		}
		return mul;
	}

	//
	protected float CheckQuestSkillOrb() {
		// Takes the largest value among skills with ID 299 across the party, never below 1, e.g.
		// 1.5 and 2.0 give 2.0.
		float mul = 1.0f;
		for( int i=0; i<Player.CharacterNum; ++i ) {
			List<Dictionary<string,float>> skill_list = SkillList[i];
			for( int j=0; j<skill_list.Count; ++j ) {
				Dictionary<string,float> skl = skill_list[j];
				int skl_id = (int)skl["ID"];
				if( skl_id == 299 ){
					float val = skl["VALUE"];
					if( mul < val ){
						mul = val;
					}
				}
			}
		}
		return mul;
	}

	//
	protected float CheckQuestSkillStone() {
		// Same as the orb rate, for skill ID 300.
		float mul = 1.0f;
		for( int i=0; i<Player.CharacterNum; ++i ) {
			List<Dictionary<string,float>> skill_list = SkillList[i];
			for( int j=0; j<skill_list.Count; ++j ) {
				Dictionary<string,float> skl = skill_list[j];
				int skl_id = (int)skl["ID"];
				if( skl_id == 300 ){
					float val = skl["VALUE"];
					if( mul < val ){
						mul = val;
					}
				}
			}
		}
		return mul;
	}
	
	//
	//
	//
	public static int[,] GetEquipSkillRate( int character_id ) {
		// Returns a 6 by 3 table of rates per equipment slot and skill; empty slots and null rate
		// strings give 0, and other strings go through int.Parse, which throws on non-numeric
		// text.
		int[,] rate = new int[6,3];
		string tmp;
		for( int i=0; i<6; ++i ) {
			if( Player.EquipData[character_id,i] < 0 ) {
				rate[i,0] = 0;
				rate[i,1] = 0;
				rate[i,2] = 0;
			} else {
				Dictionary<string,string> data = CardMaster.GetCardData( Player.EquipData[character_id,i] );
				tmp = data["skill1_rate"];
				if( tmp == null ) {
					rate[i,0] = 0;
				} else {
					rate[i,0] = int.Parse(tmp);
				}
				tmp = data["skill2_rate"];
				if( tmp == null ) {
					rate[i,1] = 0;
				} else {
					rate[i,1] = int.Parse(tmp);
				}
				tmp = data["skill3_rate"];
				if( tmp == null ) {
					rate[i,2] = 0;
				} else {
					rate[i,2] = int.Parse(tmp);
				}
			}
		}
		return rate;
	}
	
	//
	//
	//
	protected void DeleteWindow()
	{
		StartCoroutine( _DeleteWindow() );
	}
	
	protected IEnumerator _DeleteWindow()
	{
		// The 1 s delay lets the zoom-out play before the window is destroyed, and the null check
		// makes a second pending call harmless.
		yield return new WaitForSeconds(1f);
		if(WindowGetOrbUseItem != null)
		{
			Destroy(WindowGetOrbUseItem);
			WindowGetOrbUseItem = null;
		}
	}
}
