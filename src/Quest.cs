/*
 * Runs the quest map scene. Start builds the booths, their connecting lines, the player figure and
 * the boss figures for the map in Player.QuestMapId. It then uses UiStatus and ReleaseNewMap to
 * pick the first slot-0 state, and Update ticks the state machine every frame. A quest run goes
 * from QuestWindowState to BeforeExecQuestState, which either starts the battle scene through
 * _BattleStart or moves straight to AfterExecQuestState. AfterExecQuestState grants rewards and
 * progress, then hands off to result, clear or boss states that stack dialogs and effects on the
 * same slot. Clicks read from Clicker pass through TutorialHook, which during the tutorial may
 * swallow them or rewrite the result fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using jp.co.quaronex.common;
using UnityEngine;

/// <summary>
/// Quest-map scene controller. Every UI phase is a state function pushed onto the StateMachine sm;
/// slot 0 holds the main UI flow, slot 1 the background scroll and HUD refresh, and slot 2 the
/// tutorial overrides. The static fields below outlive a scene reload, which is how results travel
/// between this scene and the battle scene.
/// </summary>
public class Quest : SceneBase
{
	public GameObject								BlackOutFront;
	public GameObject								BlackOutBack;
	public GameObject								UiTop;
	public GameObject								PlayerGold;
	public GameObject								PlayerStone;
	public GameObject								PrefabBoothS;
	public GameObject								PrefabBoothL;
	public GameObject								PrefabPointLine;
	public GameObject								UiPc;
	public GameObject								UiBoss;
	public GameObject								GrimoireObject;
	public GameObject								QuestCamera;
	public GameObject								QuestMap;
	private QuestMapController	QuestMapCtrl;
	public GameObject								QuestMapButtonLeft;
	public GameObject								QuestMapButtonRight;
	public GameObject								QuestMapButtonAreaMap;
	public GameObject								QuestMapButtonNew;
	public GameObject								QuestAreaMapTop;
	public GameObject								QuestAreaMapButtonCancel;
	public GameObject								QuestAreaMapButton1;
	public GameObject								QuestAreaMapButton2;
	public GameObject								QuestAreaMapButton3;
	public GameObject								QuestAreaMapButton4;
	public GameObject								QuestWindowTop;
	public GameObject								QuestWindowDetail;
	public GameObject								QuestWindowBg;
	public GameObject								QuestWindowButtonCancel;
	public GameObject								QuestWindowQuestId1;
	public GameObject								QuestWindowQuestId2;
	public GameObject								QuestWindowTextHifun;
	public GameObject								QuestWindowName;
	public GameObject								QuestWindowAp;
	public GameObject								QuestWindowStar1Off;
	public GameObject								QuestWindowStar2Off;
	public GameObject								QuestWindowStar3Off;
	public GameObject								QuestWindowStar4Off;
	public GameObject								QuestWindowStar5Off;
	public GameObject								QuestWindowStar6Off;
	public GameObject								QuestWindowStar7Off;
	public GameObject								QuestWindowStar8Off;
	public GameObject								QuestWindowStar1A;
	public GameObject								QuestWindowStar1B;
	public GameObject								QuestWindowStar2A;
	public GameObject								QuestWindowStar2B;
	public GameObject								QuestWindowStar3A;
	public GameObject								QuestWindowStar3B;
	public GameObject								QuestWindowStar4A;
	public GameObject								QuestWindowStar4B;
	public GameObject								QuestWindowStar5A;
	public GameObject								QuestWindowStar5B;
	public GameObject								QuestWindowStar6A;
	public GameObject								QuestWindowStar6B;
	public GameObject								QuestWindowStar7A;
	public GameObject								QuestWindowStar7B;
	public GameObject								QuestWindowStar8A;
	public GameObject								QuestWindowStar8B;
	public GameObject								QuestWindowGauge;
	public GameObject								QuestWindowProgress;
	public GameObject								QuestWindowButtonDecide;
	public GameObject								QuestWindowButtonDecideOff;
	public GameObject								QuestWindowButtonAction;
	public GameObject								QuestWindowButtonActionOff;
	public GameObject								QuestWindowButtonAp;
	public GameObject								QuestWindowBonusItemTop;
	public GameObject								QuestWindowBonusItem;
	public GameObject								QuestWindowBonusOrbTop;
	public GameObject								QuestWindowBonusOrbNum;
	public GameObject								QuestWindowStoneMove;
	public GameObject								QuestWindowHolyStoneTop;
	public GameObject								QuestWindowHolyStoneNum;
	public GameObject								QuestEffectSuccess;
	public GameObject								QuestEffectBoss;
	public GameObject								QuestEffectBoss_AnimationObject;
	public GameObject								QuestEffectClear;
	public GameObject								QuestEffectBossKill;
	public GameObject								QuestEffectItemBronze;
	public GameObject								QuestEffectItemSilver;
	public GameObject								QuestEffectItemGold;
	public GameObject								QuestEffectItemPlatinum;
	public GameObject								QuestEffectItemSuper;
	public GameObject								QuestEffectItemSSuper;
	public GameObject								QuestBossDetail;
	public GameObject								QuestBossButtonDecide;
	public GameObject								QuestBossButtonDecideOff;
	public GameObject								QuestDialogTop;
	public GameObject								QuestDialogBtnMsg;
	public GameObject								QuestDialogResult;
	public GameObject								QuestDialogResultItem;
	public GameObject								QuestDialogResultItemName;
	public GameObject								QuestDialogResultGold;
	public GameObject								QuestDialogResultGoldNum;
	public GameObject								QuestDialogResultOrb;
	public GameObject								QuestDialogResultOrbNum;
	public GameObject								QuestDialogResultStone;
	public GameObject								QuestDialogResultStoneNum;
	public GameObject								QuestDialogClearBonus;
	public GameObject								QuestDialogClearBonusOrb;
	public GameObject								QuestDialogClearBonusOrbNum;
	public GameObject								QuestDialogOrb;
	public GameObject								QuestDialogButtonCancel;
	public GameObject								QuestDialogButtonTop;
	public GameObject								QuestDialogButtonRecv;
	public GameObject								QuestDialogButtonGet;
	public GameObject								QuestDialogButtonItem;
	public GameObject								QuestDialogButtonShop;
	public GameObject								QuestDialogButtonMake;
	public GameObject								QuestDialogButtonCharge;
	public GameObject								QuestDialogButtonDecide;
	public GameObject								QuestDialogText1;
	public GameObject								QuestDialogText2;
	public GameObject								QuestDialogButton_TextInsert;
	public GameObject								ItemDetail;
	public GameObject								ItemDetailButtonCancel;
	public GameObject								CharaDetail;
	public GameObject								CharaDetailButton;
	public GameObject								CharaDetailButtonOff;
	private GameObject								MyObject;
	protected PartsController					MyObjCtl;
	public GameObject								TopMenuObject;
	private TopMenu									TopMenuScript;
	private MainMenuController					MainMenuCtrl;
	private int										FriendObjectNum;
	private int[]									FriendObjectIdx = new int[6];
	private int[]									FriendQuestId = new int[6];
	/// <summary>
	/// Progress points still to add during the gauge animation. _GaugeUpState loads it from
	/// ResultProgress and lowers it each tick, and keeps counting below zero to time the star
	/// animation and its own pop.
	/// </summary>
	private float									GaugeMove;
	private bool									isGaugeMove;
	/// <summary>
	/// Pending horizontal camera pan in units. BackgroundSubState moves the camera 10 per frame
	/// toward zero, and a negative value pans left: -30 gives three frames of -10.
	/// </summary>
	private int										MapScrollCounter;
	private ScrollController					Scroller;
	/// <summary>
	/// Star index that _GaugeUpState animates once the gauge fills. AfterExecQuestState sets it to
	/// the new star count, or to 0 when that count exceeds the quest's clear max, and
	/// SetStarAnimation plays nothing for 0.
	/// </summary>
	private int										AnimationStarNum;
	/// <summary>
	/// Reward window instantiated from a Resources prefab by _ResultItemOrOrbDialogState and
	/// destroyed by _DeleteWindow one second after it closes. Tutorial hooks check it for null
	/// before matching its button.
	/// </summary>
	private GameObject							WindowGetOrbUseItem;
	public GameObject								ItemFullWindow;
	public GameObject								ItemFullWindowText;
	public GameObject								QuestDetailButton_RunQuest;
	public GameObject								QuestDetailButton_BossBattle;
	public GameObject								QuestDetailButton_BossBattleOff;
	public GameObject								QuestDetailGauge_Progress;
	public GameObject								QuestDetailGauge_BossHpRoot;
	public GameObject								QuestDetailGauge_NumHP;
	public GameObject								QuestDetailGauge_BossHpBar;
	/// <summary>
	/// True while the boss idle animations and the player figure's animation are stopped.
	/// PlayBossObjectAnimation and StopBossObjectAnimation check it first, so each acts only on a
	/// change and a repeated call does nothing.
	/// </summary>
	private bool									IsStopBossAnim;
	// TUTORIAL
	private GameObject TutorialObject;
	private Tutorial TutorialScript;
	/// <summary>
	/// Maps a tutorial step to its hook and is built only while the tutorial is unfinished. Each
	/// hook receives the clicked object and returns it to let the click through, or null to swallow
	/// it.
	/// </summary>
	private Dictionary<TutorialStatus, Func<GameObject, GameObject>> TutorialFunc;

	public Quest()
	{}

	/// <summary>
	/// Holds two follow-on quest ids per quest, filled by _SetupQuestMap from GetNextId1 and
	/// GetNextId2. A negative entry means there is no link.
	/// </summary>
	private static int[,]								QuestNextId = new int[Player.QUEST_MAX, 2];
	/// <summary>
	/// Booth object per quest id. Because it is static, it still holds the previous load's objects
	/// when the scene reloads, so _SetupQuestMap destroys every entry before it creates booths for
	/// quests on the current map.
	/// </summary>
	private static GameObject[]						QuestBooth = new GameObject[Player.QUEST_MAX];
	/// <summary>
	/// Connecting line per quest and follow-on slot, cleared the same way as QuestBooth. An entry
	/// is created only when both quests sit on the same map.
	/// </summary>
	private static GameObject[,]						QuestBoothLine = new GameObject[Player.QUEST_MAX, 2];
	/// <summary>
	/// Quest whose window is open or was last opened; -1 means none. When UiStatus is QUEST, Start
	/// reopens this quest's window if the value is non-negative and shows the plain map otherwise.
	/// </summary>
	public static int									SelectQuestId = -1;
	/// <summary>
	/// UI phase the scene was in. Start switches on it to choose the first slot-0 state, so a
	/// return from battle with BATTLE_RESULT resumes in AfterExecQuestState.
	/// </summary>
	public static QuestUiStatus			UiStatus = QuestUiStatus.MAP;
	/// <summary>
	/// Gold from the last run after skill scaling. AfterExecQuestState adds it to Player.Gold, and
	/// the result dialogs show it when it is above 0.
	/// </summary>
	public static int									ResultGold = 0;
	public static int									ResultExp = 0;
	/// <summary>
	/// Card id won by an ITEM event, or -1 for none. Only values from 0 to 99999 are handled as
	/// cards.
	/// </summary>
	public static int									ResultCard = -1;
	/// <summary>
	/// Set when Player.AddCard refused the card. The card detail then opens OpenItemLostWindow
	/// instead of the free-slot warnings.
	/// </summary>
	public static bool									ResultCardLost = false;
	/// <summary>
	/// Progress points gained this run on a gauge that runs from 0 to 1000. When the gauge
	/// overflows, AfterExecQuestState trims this to the part that fits before the gauge animation
	/// reads it.
	/// </summary>
	public static int									ResultProgress = 0;
	/// <summary>
	/// Clear bonus id granted when the last star is reached. Ids from 100100 add orbs, and lower
	/// non-negative ids go through Player.AddCard.
	/// </summary>
	public static int									ResultBonus = -1;
	public static bool									ResultBonusLost = false;
	public static int									ResultBonusNum = 0;
	/// <summary>
	/// Item dropped in a battle: 100000–100004 are items, 100100–100109 are orbs, 100150 adds to
	/// Player.Stone, and -1 means none.
	/// </summary>
	public static int									ResultItem = -1;
	public static int									ResultItemNum = 0;
	/// <summary>
	/// 1 for a boss fight, 0 for other runs, and -1 as set by tutorial steps. AfterExecQuestState
	/// branches on whether it equals 1.
	/// </summary>
	public static int									ResultBoss = -1;
	/// <summary>
	/// Gauge value (0–1000) and star count that the quest window draws. They are copied from Player
	/// before progress is applied, so the gauge can animate up from the old value.
	/// </summary>
	public static int									OutputProgress = 0;
	public static int									OutputProgressNum = 0;
	/// <summary>
	/// Set when this run reached the quest's clear max; QuestResultState then moves on to
	/// QuestClearState.
	/// </summary>
	public static bool									ResultClearFlag = false;
	/// <summary>
	/// Newly released quests on the current map whose booths still have to play their open
	/// animation; -1 means none. SetQuestRelease sets these, and _OpenQuestReleaseAnimation plays
	/// and resets them.
	/// </summary>
	public static int									ReleaseAnimation1 = -1;
	public static int									ReleaseAnimation2 = -1;
	/// <summary>
	/// Raised by SetQuestRelease when a quest unlocks on a map above Player.QuestReleaseMap.
	/// NewMapDialogState clears it as soon as it opens, so a reload does not show the dialog again.
	/// </summary>
	public static bool									ReleaseNewMap = false;
	/// <summary>
	/// Multipliers for stone and orb drops taken from the party's skills; 1.0 when no matching
	/// skill is equipped.
	/// </summary>
	public static float									ResultStoneRate = 0.0f;
	public static float									ResultOrbRate = 0.0f;
	/// <summary>
	/// Units trimmed from each side of the horizontal scroll range on screens wider than 3:2. Start
	/// recomputes it, and ChangeArea uses it to inset its start positions.
	/// </summary>
	private static int									ScrollLimitNum = 88;
	/// <summary>
	/// Debug switch that treats every quest as released and fills the gauge on any progress.
	/// </summary>
	public static bool									IsDebugRelease = false;
	/// <summary>
	/// Event chosen for the current run. Being static, BeforeExecQuestState's choice survives the
	/// trip to the battle scene and back, so AfterExecQuestState can read it.
	/// </summary>
	private static QuestEvent			SelectedEventNo;
	/// <summary>
	/// Battle outcome read once in Start on a return from battle. The static flag on Battle is
	/// cleared there, so a later load does not see an old win.
	/// </summary>
	private bool									BattleResultWin;
	/// <summary>
	/// Applicable equipment skills per character, each stored as a dictionary with ID, LEVEL, RATE,
	/// NUM, VALUE, TIMING and CATEGORY keys.
	/// </summary>
	private List<List<Dictionary<string,float>>>		SkillList;

	private bool isDebugHide = false;
	private bool isDebugOpen = false;
    
    private static       DebugData DebugInstance;
	private static bool  DebugBossRevivalFlag  = false;
	/// <summary>
	/// Debug override for the next run's event. The debug panel cycles it, and BeforeExecQuestState
	/// applies it only when its value is non-negative.
	/// </summary>
	private static QuestEvent DebugNextQuestResult = QuestEvent.DUMMY;
	/// <summary>
	/// Labels for the debug panel, indexed by the override's numeric value.
	/// </summary>
	private static readonly string[] questModeName = { "Normal", "Lucky", "Card", "Battle" };
	private static float DebugExpMulti = 1;
	private CheckMemory DebugMemoryChecker;
	
	/// <summary>
	/// Boss figure per quest id for bosses still unbeaten on this map. _SetupQuestMap fills it, in
	/// some cases only once an asset-load callback has run.
	/// </summary>
	Dictionary<int, GameObject> BossObjectDic = new Dictionary<int, GameObject>();
	/// <summary>
	/// Animation per quest id, paired with BossObjectDic by key, that the play and stop helpers
	/// drive.
	/// </summary>
	Dictionary<int, Animation> BossAnimDic = new Dictionary<int, Animation>();

	/// <summary>
	/// Index of the preset in D_EquipSet that the debug EquipSet button copies.
	/// </summary>
	public static int        D_EquipSetNumber = 0;
	/// <summary>
	/// Debug presets: each of the three sets gives six equipment ids for each of three enemies,
	/// with -1 for an empty slot.
	/// </summary>
	public static int[][][]  D_EquipSet       = new int[][][]{
		new int[][]{
		new int[]{-1,-1,-1,-1,-1,-1},
		new int[]{-1,-1,-1,-1,-1,-1},
		new int[]{-1,-1,-1,-1,-1,-1},
		},
		new int[][]{
		new int[]{171,9185,8304,6312,-1,-1},
		new int[]{171,9185,8304,6312,-1,-1},
		new int[]{171,9185,8304,6312,-1,-1},
		},
		new int[][]{
		new int[]{171,171,171,171,-1,-1},
		new int[]{171,171,171,171,-1,-1},
		new int[]{171,171,171,171,-1,-1},
		},
	};
	/// <summary>
	/// Debug text per enemy (three entries) for each of the six equipment slots. They are edited on
	/// debug page 1 and filled from D_EquipSet.
	/// </summary>
	public static string[]   D_enemyEquip_W   = new string[]{"-1","-1","-1"};
	public static string[]   D_enemyEquip_S   = new string[]{"-1","-1","-1"};
	public static string[]   D_enemyEquip_A   = new string[]{"-1","-1","-1"};
	public static string[]   D_enemyEquip_H   = new string[]{"-1","-1","-1"};
	public static string[]   D_enemyEquip_F   = new string[]{"-1","-1","-1"};
	public static string[]   D_enemyEquip_AC  = new string[]{"-1","-1","-1"};
	
	string DbgMsg = string.Empty;
	GUIStyle guiStyle = new GUIStyle();
	GUIStyleState guiState = new GUIStyleState();
	string    Dskillplayer = string.Empty;
	string    DskillID     = string.Empty;
	string    DskillNUM     = string.Empty;
	string    DskillRATE    = string.Empty;

	private int									DebugPage = 0;
	
	protected override void Awake()
	{
		base.Awake();
		// OnSceneChange runs before the scene is left and releases the boss dictionaries.
		SceneChangeCallback = OnSceneChange;
	}

	private IEnumerator Start()
	{
		// スタート時にポップアップしていた場合にバックボタンを無効にする処理
		AppLifecycleComponent.SetBackKeyEnable(false);

		// Reseeds Unity's random generator, which the gold ranges, drop rolls and enemy equipment
		// choice all draw from.
		UnityEngine.Random.seed = LocalTime.time;

		Player.Menu = 0;
		Player.SetHistory(Application.loadedLevelName);

		// Only a return from battle carries a result. The flag on Battle is cleared after copying,
		// so the next return reads a fresh value.
		if (UiStatus == QuestUiStatus.BATTLE_RESULT)
		{
			BattleResultWin = Battle.BattleResultWin;
			Battle.BattleResultWin = false;
		}

		// Debug builds keep a debug data source for OnGUI's timing readouts, plus a memory
		// checker.
		if (Const.IsDebugBuild()){
			DebugInstance = DebugData.getInstance();
			DebugMemoryChecker  = new CheckMemory();
		}

		// 初期化
		SetBlackOut(false,true);
		SceneChangeBg.SetActive(true);
		Player.HideGameObject();

		// TUTORIAL
		if (!Player.IsTutorialEnd())
		{
			// チュートリアルログ
			APIConnecter hAPIConn = APIConnecter.Create(Const.HOUND_API_TUTORIAL_LOG);
			// Logs the current tutorial step without waiting for the reply. The hook table is
			// built next so that TutorialHook has entries to consult.
			hAPIConn.AddField("pid", Player.Pid);
			hAPIConn.AddField("tutorial_no", (int)Tutorial.Status);
			StartCoroutine(hAPIConn.connect(null));

			TutorialObject = GameObject.Find("TutorialObject");
			TutorialScript = TutorialObject.GetComponent<Tutorial>();
			TutorialFunc   = new Dictionary<TutorialStatus, Func<GameObject, GameObject>>();
			InitTutorialHook();
		}

		sm = new StateMachine(3, 8);
		TopMenuScript = TopMenuObject.GetComponent<TopMenu>();
		TopMenuScript.Active(false);

		// Must run before any CheckQuestSkill call, because those methods index SkillList by
		// character.
		QuestSkillCheck();

		if (SceneBase.SoundPlay.isPlayingIndex() != 1)
			SceneBase.SoundPlay.Play(1);

		// Lets one frame pass before the scroll and map setup.
		yield return 1;

		Scroller = QuestMap.GetComponent<ScrollController>();
		Scroller.Invalid_all = true;
		Scroller.Limit_x_min = -480.0f;
		Scroller.Limit_x_max = 480.0f;
		Scroller.Limit_y_min = -320.0f;
		Scroller.Limit_y_max = 320.0f;

		// Worked example: on 1136x640 the ratio is 1.775, and 1.775 / 1.5 = 1.183. Then 480 ×
		// 1.183 − 480 = 88, halved to 44, so x scrolls between −436 and 436. A 3:2 or narrower
		// screen gives 0.
		ScrollLimitNum = 0;
		if (Screen.height > 1)
		{
			float iRate = (float)Screen.width / Screen.height;
			float calc = iRate / 1.5f;
			ScrollLimitNum = (int)(480.0f * calc - 480.0f) / 2;
			if (ScrollLimitNum < 0) {
				ScrollLimitNum = 0;
			}
		}

		Scroller.Limit_x_min += ScrollLimitNum;
		Scroller.Limit_x_max -= ScrollLimitNum;
		
		// Team 1 starts as the player's characters; _BattleStart may raise it when helpers join.
		Battle.TeamNum1 = Player.CharacterNum;

		// _SetupQuestMap must finish first, because it creates the booths and boss figures that
		// _SetupGameObject repositions and SetMyObjectPos reads.
		yield return StartCoroutine(_SetupQuestMap());
		yield return StartCoroutine(_SetupGameObject());

		// 新規遷移時にリストの先頭を表示するようにするための処理
		if (QuestMaster.GetQuestMapId(Player.QuestNowId) != Player.QuestMapId) {
			// When the saved quest belongs to another map, the lowest-numbered quest on the shown
			// map becomes current. If no quest matches, QuestNowId keeps its old value.
			for (int i = 0; i < Player.QUEST_MAX; i++) {
				if (QuestMaster.GetQuestMapId(i) != Player.QuestMapId) {
					continue;
				}
				Player.QuestNowId = i;
				break;
			}
		}

		SetMyObjectPos(Player.QuestNowId);
		MyObject.SetActive(true);

		MainMenuController.SceneScriptObject = GameObject.Find("Script").gameObject;
		MainMenuCtrl = MainMenuObject.GetComponent<MainMenuController>();

		yield return 1;

		// Fetched at this point because AdjustPos below needs it.
		QuestMapCtrl = QuestMap.GetComponent<QuestMapController>();
		QuestMapCtrl.SetTexture(Player.QuestMapId);

		yield return StartCoroutine(AssetBundleManager.WaitRoutine());
		yield return 1;

		// Ids above 1000 fall back to quest 1 before the map is centred on the current quest.
		if (Player.QuestNowId > 1000)
		{
			Player.QuestNowId = 1;
		}
		Vector3 pos = QuestMaster.GetQuestPos(Player.QuestNowId);
		pos = QuestMapCtrl.AdjustPos(pos, Scroller);
		Player.QuestMapPos = pos;

		TopMenuScript.Active(true);

		// 新マップリリースがあっていたら点滅
		if (Player.QuestReleaseNew == 1)
		{
			QuestMapButtonNew.SetActive(true);
		}
		else
		{
			QuestMapButtonNew.SetActive(false);
		}

		UiTop.SetActive(true);
		UiTop.transform.SetPositionZ(1.0f);

		// The background and tutorial slots tick alongside whatever state runs in slot 0.
		sm.PushState(1, BackgroundSubState);

		// TUTORIAL
		sm.PushState(2, TutorialSubState);

		MainMenuCtrl.AddListener(MenuOpenListener, MenuCloseListener);

		// 新規マップリリースがあっていたら表示。
		if (ReleaseNewMap)
		{
			// MapState goes in under the dialog, so closing the dialog, which pops slot 0, lands
			// on the map.
			sm.PushState(0, MapState);
			sm.PushState(0, NewMapDialogState);
		}
		else
		{
			// Picks the slot-0 state that matches where the player left off. For example, a return
			// from battle resumes in AfterExecQuestState to grant the rewards.
			switch (UiStatus)
			{
			case QuestUiStatus.QUEST:
				if (SelectQuestId >= 0)
				{
					sm.PushState(0, QuestWindowState);
				}
				else
				{
					sm.PushState(0, MapState);
				}
				break;

			case QuestUiStatus.BATTLE_RESULT:
				sm.PushState(0, AfterExecQuestState);
				break;

			case QuestUiStatus.QUEST_RESULT:
				sm.PushState(0, QuestResultState);
				break;

			case QuestUiStatus.BOSS:
				sm.PushState(0, QuestBossWindowState);
				break;

			case QuestUiStatus.BOSS_KILL:
				sm.PushState(0, QuestBossKillState);
				break;

			case QuestUiStatus.NEWCHARACTER:
				sm.PushState(0, NewCharacterState);
				break;

			default:
				sm.PushState(0, MapState);
				break;
			}
		}

		// ボスプレゼン中ならば停止する動作（ローディング中用）
		PlayBossObjectAnimation();

		SetBlackOut(true,true);

		SceneBase.Loading1.SetActive(false);
		SceneBase.Loading2.SetActive(false);
		SceneChangeBg.transform.SetLocalPositionZ(50.0f);
		SceneChangeBg.animation.Play("Default_fadeout");

		// Lets the fade-out play before the cover is hidden and the back key is re-enabled.
		yield return new WaitForSeconds(0.3f);
		SceneChangeBg.SetActive(false);

		// ポップアップ表示中ではないならバックキーを有効にする
		AppLifecycleComponent.SetBackKeyEnable(true);
	}

	private void Update()
	{
		// While the debug panel is open, no state runs, which freezes the UI underneath it.
		if (isDebugOpen) return;
		sm.UpdateAll();
	}

	private void SetBlackOut(bool mode_show, bool is_front = true)
	{
		// mode_show chooses between showing exactly one overlay, picked by is_front, and hiding
		// both. This method therefore does not show both at once.
		if (mode_show)
		{
			BlackOutFront.SetActive(is_front);
			BlackOutBack.SetActive(!is_front);
		}
		else
		{
			BlackOutFront.SetActive(false);
			BlackOutBack.SetActive(false);
		}
	}

	private void MenuOpenListener()
	{
		// Opening the main menu locks scrolling and pushes DummyState onto slot 0, which pauses
		// the current slot-0 state until MenuCloseListener pops it again. The two listener calls
		// have to pair up.
		Scroller.Invalid_all = true;
		sm.PushState(0, DummyState);
	}
	private void MenuCloseListener()
	{
		Scroller.Invalid_all = false;
		sm.PopState(0);
	}


	///////////////////////////////////
	// ■ Dummy State 
	///////////////////////////////////
	private void DummyState(int idx, uint loop, System.Object dlv)
	{
		// Keeps tutorial steps advancing while the menu covers slot 0; no click is passed to the
		// hooks.
		TutorialHook();
	}


	/////////////////////////////////
	// ■ BackgroundSubState
	/////////////////////////////////
	private void BackgroundSubState(int idx, uint loop, System.Object dlv)
	{
		// Moves the camera 10 units per frame toward a zero counter, in the direction of the
		// counter's sign.
		if (MapScrollCounter != 0)
		{
			if (MapScrollCounter < 0)
			{
				QuestCamera.transform.SetPositionX(QuestCamera.transform.position.x - 10);
				MapScrollCounter += 10;
			}
			else
			{
				QuestCamera.transform.SetPositionX(QuestCamera.transform.position.x + 10);
				MapScrollCounter -= 10;
			}
		}
		// Refreshed every frame, so gold and stone changes made anywhere in the scene appear
		// without further calls.
		PlayerGold.GetComponent<TextMesh>().text = "" + Player.Gold;
		PlayerStone.GetComponent<TextMesh>().text = "" + Player.Stone;
	}

	///////////////////////////////////
	// ■ Map state
	///////////////////////////////////
	private void MapState(int idx, uint loop, System.Object dlv)
	{
		// Each tick starts a new coroutine. _MapState yields nothing but yield break, so it
		// finishes inside this call and handles at most one click per tick.
		StartCoroutine(_MapState(idx, loop, dlv));
	}
	private IEnumerator _MapState(int idx, uint loop, System.Object dlv)
	{
		// The top menu is switched on only on this state's first tick.
		if (loop == 0)
			TopMenuScript.Active(true);

		UiStatus = QuestUiStatus.MAP;
		Scroller.Invalid_all = false;

		SetBlackOut(false,false);

		// During the tutorial the hook may replace the click with null, which ends this tick.
		GameObject clk = TutorialHook(Clicker.Get());
		// TUTORIAL
		if (clk == null)
			yield break;

		// A click on any booth opens that quest's window with the slide-in animation.
		for (int i = 0; i < Player.QUEST_MAX; i++)
		{
			if (clk == QuestBooth[i])
			{
				sm.PushState(idx, QuestWindowState, null, new QuestWindowParam(i, true));
				yield break;
			}
		}

		// クエストショートカットボタン
		if (clk == QuestMapButtonAreaMap)
		{
			sm.PushState(idx, AreaMapDialogState);
			yield break;
		}
	}

	bool IsBossBattleTiming(int quest_id)
	{
		// True only when the quest has a boss, its stars equal the clear max, its gauge is back at
		// 0 and its boss is still unbeaten, which is the state right after the last star is
		// earned.
		if (QuestMaster.GetBossId(quest_id) >= 0 &&
		    Player.QuestProgressNum[quest_id] == QuestMaster.GetClearMax(quest_id) &&
		    Player.QuestProgress[quest_id]    == 0 &&
		    Player.QuestBoss[quest_id]        == 0)
		{
			return true;
		}
		return false;
	}

	///////////////////////////////////
	// ■ クエスト詳細ウィンドウ
	///////////////////////////////////
	/// <summary>
	/// クエストウィンドウstate
	/// </summary>
	private void QuestWindowState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_QuestWindowState(idx, loop, dlv));
	}
	private IEnumerator _QuestWindowState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			SetBlackOut(true,false);
			if (loop == 0)
			{
				UiStatus = QuestUiStatus.QUEST;

				// With no parameter, selectId stays at -1 and the previously selected quest is
				// kept, as when Start resumes this window after a reload.
				QuestWindowParam prm = (QuestWindowParam)dlv;
				if (prm == null){
					prm = new QuestWindowParam();
				}
				if (prm.selectId >= 0) {
					SelectQuestId = prm.selectId;
				}
				// Snapshot of the saved progress that the window draws and later animates.
				OutputProgress = Player.QuestProgress[SelectQuestId];
				OutputProgressNum = Player.QuestProgressNum[SelectQuestId];
				yield return StartCoroutine(_OpenQuestWindow(prm.useAnim));
				Scroller.Invalid_all = true;
				TopMenuScript.Active(true);
			}

			// On the second tick the window is already up. Quest 289 gets a cancel-only dialog, a
			// pending boss switches to the boss window, and any other quest has its buttons
			// chosen.
			if (loop == 1)
			{
				if (SelectQuestId == 289)
				{
					sm.PushState(idx, DialogState, null, new DialogParam("本バージョンでは、\nまだこの先に行くことが\nできません。アップデートを\nお待ちください。", DialogParam.BUTTON_TYPE_CANCEL));
					yield break;
				}

				// ボス戦初手判定/////////////////////////////////////
				if (IsBossBattleTiming(SelectQuestId)) {
					sm.PushState(idx, QuestBossWindowState);
					yield break;
				}
				SetupQuestWindowButton();
			}

			// Another state may have hidden the window, so it is shown again before clicks are
			// read.
			if (!QuestWindowTop.activeSelf)
			{
				QuestWindowTop.SetActive(true);
			}
			
			GameObject clk = TutorialHook(Clicker.Get());
				
			// TUTORIAL
			if (clk == null)
				yield break;
				
			// キャンセルされた
			if (clk == QuestWindowButtonCancel)
			{
				// The close animation finishes before MapState takes over this slot.
				yield return StartCoroutine(_CloseQuestWindow());
				sm.PushState(idx, MapState);
				yield break;
			}
			// アイテムが選択された
			if (clk == QuestWindowBonusItem)
			{
				// The bonus shown is the one for the next star, indexed by the current star count.
				int bonus_item = QuestMaster.GetClearBonus(SelectQuestId, Player.QuestProgressNum[SelectQuestId]);
				sm.PushState(idx, ParameterDetailDialogState, null, new ParameterDetailParam(bonus_item, false, false));
				yield break;
			}
			// クエスト実行ボタン
			if (clk == QuestWindowButtonDecide && QuestWindowButtonDecide.activeSelf)
			{
				// Enough AP goes on to the confirmation step, and too little opens the AP shortage
				// dialog. The button's active check matters because SetupQuestWindowButton and the
				// tutorial hooks switch it off.
				if (Player.NowAp >= QuestMaster.GetApResult(SelectQuestId))
				{// AP足りてる
					sm.PushState(idx, BeforeExecQuestState);
				}
				else
				{// 足りない
					sm.PushState(idx, EmptyApState);
				}
			}
		}
	}

	/// <summary>
	/// クエスト詳細ウィンドウ、オープン
	/// </summary>
	private IEnumerator _OpenQuestWindow(bool is_slide_in, bool is_boss = false, bool use_boss_eff = false)
	{
		// Boss figures stop while the window is open, and _CloseQuestWindow restarts them. The map
		// position is saved so that a reload returns to this view.
		StopBossObjectAnimation();
		Player.QuestMapPos = QuestMap.transform.position;

		QuestWindowTop.SetActive(true);
		QuestWindowDetail.SetActive(true);
		QuestWindowBg.SetActive(true);
		QuestWindowButtonCancel.SetActive(true);
		QuestWindowStoneMove.SetActive(false);
		
		QuestWindowQuestId1.SetActive(true);
		QuestWindowQuestId2.SetActive(true);
		QuestWindowTextHifun.SetActive(true);

		QuestDetailGauge_BossHpRoot.SetActive(false);
		QuestDetailButton_BossBattleOff.SetActive(false);

		QuestWindowName.transform.SetLocalPositionX(121.0f);

		// Map and area ids are zero-based and are shown plus one.
		QuestWindowQuestId1.GetComponent<TextMesh>().text = "" + (QuestMaster.GetQuestMapId(SelectQuestId) + 1);
		QuestWindowQuestId2.GetComponent<TextMesh>().text = "" + (QuestMaster.GetQuestAreaId(SelectQuestId) + 1);
		QuestWindowName.GetComponent<TextMesh>().text = QuestMaster.GetQuestName(SelectQuestId);
		QuestWindowAp.GetComponent<TextMesh>().text = "" + QuestMaster.GetApResult(SelectQuestId);
		// OutputProgress runs from 0 to 1000 while the label shows whole percent: 667 shows "66"
		// and scales the gauge to 0.667.
		QuestWindowProgress.GetComponent<TextMesh>().text = "" + OutputProgress / 10;
		QuestWindowGauge.transform.SetLocalScaleX(OutputProgress / 1000.0f);

		// Outline stars show the quest's full star count, and filled stars are capped at that
		// count.
		int clear_max = QuestMaster.GetClearMax(SelectQuestId);
		
		SetStarOff(clear_max);
		if (OutputProgressNum > clear_max)
		{
			OutputProgressNum = clear_max;
		}
		SetStar(OutputProgressNum);
		
		// A quest with a stone cost shows it; a cost of 0 or less hides the panel.
		int holy_stone = QuestMaster.GetHolyStone(SelectQuestId);
		if (holy_stone > 0)
		{
			QuestWindowHolyStoneTop.SetActive(true);
			QuestWindowHolyStoneNum.GetComponent<TextMesh>().text = holy_stone + "";
		}
		else {
			QuestWindowHolyStoneTop.SetActive(false);
		}

		// Both variants open with their decide buttons disabled. SetupQuestWindowButton enables
		// the right ones on a later tick.
		if (is_boss)
		{
			QuestWindowButtonDecide.SetActive(false);
			QuestWindowButtonDecideOff.SetActive(false);
			QuestWindowButtonAp.SetActive(false);
			QuestBossButtonDecide.SetActive(false);
			QuestBossButtonDecideOff.SetActive(true);
		}
		else
		{
			QuestWindowButtonDecide.SetActive(false);
			QuestWindowButtonDecideOff.SetActive(true);
			QuestWindowButtonAp.SetActive(false);
			QuestBossButtonDecide.SetActive(false);
			QuestBossButtonDecideOff.SetActive(false);
		}

		// The action label text and character size differ depending on whether the tutorial has
		// ended.
		if (Player.IsTutorialEnd())
		{
			QuestWindowButtonAction.GetComponent<TextMesh>().text = "進む";
			QuestWindowButtonActionOff.GetComponent<TextMesh>().text = "進む";
			QuestWindowButtonAction.GetComponent<TextMesh>().characterSize = 7;
			QuestWindowButtonActionOff.GetComponent<TextMesh>().characterSize = 7;
		}
		else
		{
			QuestWindowButtonAction.GetComponent<TextMesh>().text = "チュートリアル";
			QuestWindowButtonActionOff.GetComponent<TextMesh>().text = "チュートリアル";
			QuestWindowButtonAction.GetComponent<TextMesh>().characterSize = 6;
			QuestWindowButtonActionOff.GetComponent<TextMesh>().characterSize = 6;
		}

		// 【執念の穴人形】初クエの場合は、リリースフラグ立てずにウィンドウをオープンさせる。
		if ((SelectQuestId == 0 && (OutputProgressNum == 1 || Player.IsTutorialEnd())) || is_boss)
		{
			// The gauge shows full for boss windows, and for quest 0 once it has one star or the
			// tutorial is over.
			QuestWindowProgress.GetComponent<TextMesh>().text = "100";
			QuestWindowGauge.transform.SetLocalScaleX(1.0f);
		}
		// リリースフラグまたはデバッグ判定
		else if (Player.QuestRelease[SelectQuestId] == 1 || IsDebugRelease)
		{
			// エールの繭チケット足りてたら、簡易詳細起動処理入れる
			if (Player.Stone >= holy_stone)
			{
				// A released quest the player can afford becomes the current quest, and the player
				// figure moves to its booth.
				Player.QuestNowId = SelectQuestId;
				SetMyObjectPos(SelectQuestId);
			}
		}

		// クリアボーナス
		QuestWindowBonusItemTop.SetActive(false);
		// Both bonus panels start hidden; SetupClearBonusIcon shows at most one of them.
		QuestWindowBonusOrbTop.SetActive(false);
		// With slide-in, the bonus is set first, then the slide, a sound and a 0.5s pause run. For
		// a boss with its intro enabled, a 1s dark pause and a 2s boss effect follow. Without
		// slide-in, the boss effect plays first, and the bonus is set and its assets awaited
		// afterwards.
		if (is_slide_in == true)
		{
			SetupClearBonusIcon();
			yield return StartCoroutine(AssetBundleManager.WaitAndActive(QuestWindowTop, "Default_slide_In_R"));
			SePlay.Play(4);

			yield return new WaitForSeconds(0.5f);
			if (is_boss && use_boss_eff == true)
			{
				SetBlackOut(true,true);
				yield return new WaitForSeconds(1.0f);
				SePlay.Play(11);
				QuestEffectBoss.SetActive(true);
				yield return new WaitForSeconds(2.0f);
				QuestEffectBoss.SetActive(false);
			}
		}
		else
		{
			if (is_boss && use_boss_eff == true)
			{
				SetBlackOut(true,true);
				yield return new WaitForSeconds(1.0f);
				SePlay.Play(11);
				QuestEffectBoss.SetActive(true);
				yield return new WaitForSeconds(2.0f);
				QuestEffectBoss.SetActive(false);
			}
			SetupClearBonusIcon();
			yield return StartCoroutine(AssetBundleManager.WaitRoutine());
		}
	}

	/// <summary>
	/// Chooses which decide buttons to show. Boss mode shows only the active boss decide button.
	/// Otherwise every button is hidden first, and the first matching case picks: too few stones,
	/// the quest 0 case, a released quest (decide, plus action when AP suffices or the AP button
	/// when it does not), and the disabled button for everything else.
	/// </summary>
	private void SetupQuestWindowButton(bool is_boss = false)
	{
		if (is_boss)
		{
			QuestWindowButtonDecide.SetActive(false);
			QuestWindowButtonDecideOff.SetActive(false);
			QuestBossButtonDecide.SetActive(true);
			QuestBossButtonDecideOff.SetActive(false);
		}
		else
		{
			int holy_stone = QuestMaster.GetHolyStone(SelectQuestId);
			QuestWindowButtonDecide.SetActive(false);
			QuestWindowButtonDecideOff.SetActive(false);
			QuestWindowButtonAction.SetActive(false);
			QuestWindowButtonAp.SetActive(false);
			QuestBossButtonDecide.SetActive(false);
			QuestBossButtonDecideOff.SetActive(false);

			// For example, a cost of 3 stones with 2 held disables the button even when the quest
			// is released, because this check comes first.
			if (Player.Stone < holy_stone)
			{// 石が足りない
				QuestWindowButtonDecideOff.SetActive(true);
			}
			else if (SelectQuestId == 0 && (OutputProgressNum == 1 || Player.IsTutorialEnd()))
			{// 【執念の穴人形】の初クエの場合はボタン押せないようにして、見た目だけ移動ボタンにする。
				QuestWindowButtonDecideOff.SetActive(true);
			}
			// リリースフラグまたはデバッグ判定
			else if (Player.QuestRelease[SelectQuestId] == 1 || IsDebugRelease)
			{
				QuestWindowButtonDecide.SetActive(true);
				// AP足りてる判定
				if (Player.NowAp >= QuestMaster.GetApResult(SelectQuestId)){
					QuestWindowButtonAction.SetActive(true);
				}
				else{
					QuestWindowButtonAp.SetActive(true);
				}
			}
			// リリースしていない、遷移不可クエストの場合。画面上に「？」マークで表示してるのみ。
			else if (SelectQuestId == 289)
			{
				QuestWindowButtonDecideOff.SetActive(true);
			}
			// リリースしていない、遷移用クエストの場合。
			else
			{
				QuestWindowButtonDecideOff.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// クエスト詳細ウィンドウ、クローズ
	/// </summary>
	private IEnumerator _CloseQuestWindow()
	{
		// Returns at once when the window is already hidden, so callers can call it without
		// checking.
		if (!QuestWindowTop.activeSelf) yield break;
		SetBlackOut(true, false);

		// Boss figures resume as the window slides out.
		PlayBossObjectAnimation();

		SePlay.Play(5);
		IconController iconController = QuestWindowBonusItem.GetComponent<IconController>();
		iconController.Reset();

		CloseController closeController = QuestWindowTop.GetComponent<CloseController>();
		closeController.Close("Default_slide_Out_L");

		// Waits for the slide-out before the window is deactivated and the overlay lifted.
		yield return new WaitForSeconds(0.4f);

		QuestWindowTop.SetActive(false);
		SetBlackOut(false,false);
	}

	/// <summary>
	/// Shows the bonus for the next star, with OutputProgressNum as the index. Ids of 100000 and
	/// above use the orb panel with a count, 0 to 99999 use the item icon, and negative ids hide
	/// both panels.
	/// </summary>
	private void SetupClearBonusIcon()
	{
		int item_id = QuestMaster.GetClearBonus(SelectQuestId, OutputProgressNum);
		int item_num = QuestMaster.GetClearBonusNum(SelectQuestId, OutputProgressNum);

		if (item_id >= 100000)
		{
			SetupOrb(item_id, item_num);
		}
		else if (item_id >= 0)
		{
			if (!QuestWindowBonusItemTop.activeSelf)
			{
				QuestWindowBonusItemTop.SetActive(true);
			}
			QuestWindowBonusOrbTop.SetActive(false);
			IconController controller = QuestWindowBonusItem.GetComponent<IconController>();
			controller.Set(item_id);
		}
		else
		{
			QuestWindowBonusItemTop.SetActive(false);
			QuestWindowBonusOrbTop.SetActive(false);
		}
	}

	///////////////////////////////////
	// ■ ボス戦報酬前ウィンドウ
	///////////////////////////////////
	private void QuestBossWindowState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_QuestBossWindowState(idx, loop, dlv));
	}
	private IEnumerator _QuestBossWindowState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			if (loop == 0)
			{
				Scroller.Invalid_all = true;

				// dlv says whether to play the boss intro. AfterExecQuestState passes false after
				// a lost boss fight, so the intro is skipped on the retry window.
				bool use_effect = true;
				if (dlv != null)
				{
					use_effect = (bool)dlv;
				}
				yield return StartCoroutine(_OpenQuestWindow(false, true, use_effect));
				// The boss decide button is enabled only after the window and intro are done, so
				// it stays disabled while they play.
				SetupQuestWindowButton(true);
				UiStatus = QuestUiStatus.BOSS;
			}

			// On the second tick the overlay goes back behind the window after the intro used the
			// front one.
			if (loop == 1)
			{
				SetBlackOut(true,false);
			}

			GameObject clk = TutorialHook(Clicker.Get());
			
			// TUTORIAL
			if (clk == null)
				yield break;
			
			// キャンセルされた
			if (clk == QuestWindowButtonCancel)
			{
				yield return StartCoroutine(_CloseQuestWindow());
				sm.PushState(idx, MapState);
				yield break;
			}
			// クエスト実行ボタン
			if (clk == QuestBossButtonDecide)
			{
				// The boss decision goes straight to BeforeExecQuestState without the AP check
				// that normal quests have.
				sm.PushState(idx, BeforeExecQuestState);
				yield break;
			}
		}
	}

	private void AreaMapDialogState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_AreaMapDialogState(idx, loop, dlv));
	}
	private IEnumerator _AreaMapDialogState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			if (loop == 0)
			{
				// The front overlay dims the map, and scrolling is locked while the area map is
				// open.
				SetBlackOut(true, true);
				SePlay.Play(9);
				Scroller.Invalid_all = true;
				QuestAreaMapTop.transform.SetPositionY(0.0f);
				QuestAreaMapTop.SetActive(true);

				QuestAreaMapTop.animation.Play("Window_zoom_in");

				// Buttons 2 to 4 hide according to how many maps are released: with
				// QuestReleaseMap 1, only buttons 1 and 2 remain.
				if (Player.QuestReleaseMap < 1)
				{
					QuestAreaMapButton2.SetActive(false);
				}
				if (Player.QuestReleaseMap < 2)
				{
					QuestAreaMapButton3.SetActive(false);
				}
				if (Player.QuestReleaseMap < 3)
				{
					QuestAreaMapButton4.SetActive(false);
				}

				// エリアマップの画面を開いた時に、「NEW」マークを消す。
				if (Player.QuestReleaseNew > 0)
				{
					// Opening the area map clears the NEW marker and saves, so the marker stays
					// off after reloads.
					Player.QuestReleaseNew = 0;
					Player.SaveQuestMap();
					QuestMapButtonNew.SetActive(false);
				}
			}

			// Clicks here skip TutorialHook, because TutorialSubState hides the area map button
			// during the tutorial.
			GameObject clk = Clicker.Get();
			if (clk == null)
				yield break;

			if (clk == QuestAreaMapButtonCancel)
			{
				SePlay.Play(5);
				CloseController ctrl = QuestAreaMapTop.GetComponent<CloseController>();
				ctrl.Close("Window_zoom_out");
				// A capacity warning left open by another window is zoomed out together with the
				// area map.
				if (ItemFullWindow.activeSelf)
				{
					ItemFullWindow.animation.Play("Window_zoom_out");
				}

				yield return new WaitForSeconds(0.3f);

				ItemFullWindow.SetActive(false);
				SetBlackOut(true, false);
				// Pops slot 0, which returns to the map state that pushed this dialog.
				sm.PopState(0);
				yield break;
			}
			if (clk == QuestAreaMapButton1)
			{
				// ChangeArea saves the chosen map and reloads the scene, so each area button ends
				// the dialog with that reload.
				ChangeArea(0);
				UiStatus = QuestUiStatus.MAP;
				sm.PushState(idx);
				yield break;
			}
			if (clk == QuestAreaMapButton2)
			{
				ChangeArea(1);
				UiStatus = QuestUiStatus.MAP;
				sm.PushState(idx);
				yield break;
			}
			if (clk == QuestAreaMapButton3)
			{
				ChangeArea(2);
				UiStatus = QuestUiStatus.MAP;
				sm.PushState(idx);
				yield break;
			}
			if (clk == QuestAreaMapButton4)
			{
				ChangeArea(3);
				UiStatus = QuestUiStatus.MAP;
				sm.PushState(idx);
				yield break;
			}
		}
	}

	private void DialogState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_DialogState(idx, loop, dlv));
	}
	private IEnumerator _DialogState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			if (loop == 0)
			{
				// Without a parameter there is nothing to show, and the dialog pops on its first
				// tick.
				if (dlv == null)
				{
					sm.PopState(idx);
					yield break;
				}

				DialogParam prm = (DialogParam)dlv;

				SceneBase.Loading1.SetActive(false);
				SceneBase.Loading2.SetActive(false);
				
				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_in");
			

				QuestDialogBtnMsg.SetActive(false);
				QuestDialogResult.SetActive(false);
				QuestDialogClearBonus.SetActive(false);
				QuestDialogOrb.SetActive(false);
				SetBlackOut(true, true);

				QuestDialogText1.GetComponent<TextMesh>().text = prm.txt;

				// BUTTON_TYPE_BOTH shows the top and cancel buttons. TOP shows only the top button
				// and hides every other dialog button. CANCEL, or any other value, shows cancel
				// and hides top.
				if (prm.type == DialogParam.BUTTON_TYPE_BOTH)
				{
					QuestDialogButtonTop.SetActive(true);
					QuestDialogButtonCancel.SetActive(true);
				}
				else if (prm.type == DialogParam.BUTTON_TYPE_TOP)
				{
					QuestDialogButtonTop.SetActive(true);
					QuestDialogButtonRecv.SetActive(false);
					QuestDialogButtonGet.SetActive(false);
					QuestDialogButtonItem.SetActive(false);
					QuestDialogButtonShop.SetActive(false);
					QuestDialogButtonMake.SetActive(false);
					QuestDialogButtonCharge.SetActive(false);
					QuestDialogButtonDecide.SetActive(false);
					QuestDialogButtonCancel.SetActive(false);
				}
				else
				{
					QuestDialogButtonTop.SetActive(false);
					QuestDialogButtonCancel.SetActive(true);
				}

				QuestDialogButton_TextInsert.SetActive(false);
				
				// A custom label is written onto the button text object; a size of 0 or less keeps
				// the current character size.
				if (prm.btnTxt != null)
				{
					QuestDialogButton_TextInsert.SetActive(true);
					QuestDialogButton_TextInsert.GetComponent<TextMesh>().text = prm.btnTxt;
					if (prm.btnTxtSz > 0) {
						QuestDialogButton_TextInsert.GetComponent<TextMesh>().characterSize = prm.btnTxtSz;
					}
				}

				QuestDialogText2.SetActive(false);
			}

			// Both buttons close the dialog the same way and pop back to the state that pushed it.
			GameObject clk = Clicker.Get();
			if (clk == null)
				yield break;

			if (clk == QuestDialogButtonCancel)
			{
				QuestDialogTop.animation.Play("Window_zoom_out");

				SePlay.Play(5);
				yield return new WaitForSeconds(0.3f);
				QuestDialogTop.SetActive(false);
				sm.PopState(idx);
				yield break;
			}
			if (clk == QuestDialogButtonTop)
			{
				QuestDialogTop.animation.Play("Window_zoom_out");

				SePlay.Play(5);
				yield return new WaitForSeconds(0.3f);
				QuestDialogTop.SetActive(false);
				sm.PopState(idx);
				yield break;
			}
		}
	}

	/////////////////////////////////
	// ■ クエスト実行時の確認ステート
	/////////////////////////////////
	private void BeforeExecQuestState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_BeforeExecQuestState(idx, loop, dlv));
	}
	private IEnumerator _BeforeExecQuestState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			// The top menu and back key are off while the run is decided and the transition
			// starts.
			TopMenuScript.Active(false);
			AppLifecycleComponent.SetBackKeyEnable(false);
			UiStatus = QuestUiStatus.QUEST_EXEC;
			SePlay.Play(10);
			yield return new WaitForSeconds(0.3f);

			// Boss timing overrides the quest's own mode. After that, the debug override and then
			// the tutorial hook may each replace the event.
			int mode = QuestMaster.GetMode(SelectQuestId);
			if (IsBossBattleTiming(SelectQuestId)) {
				SelectedEventNo = QuestEvent.BOSS;
			}
			else {
				SelectedEventNo = QuestMaster.GetQuestMode(mode);
			}

			if (DebugNextQuestResult >= 0) {
				SelectedEventNo = DebugNextQuestResult;
			}
			TutorialHook();

			// Base experience is read from column 10 of the quest data and scaled by party skills.
			// With exp 100 and rate 1.2, a boss fight gives 360 and a plain battle 120 at
			// DebugExpMulti 1.
			float exp_rate = CheckQuestSkillExp();
			int exp = int.Parse("" + QuestMaster.QuestDataHash[SelectQuestId, 10]);
			int use_ap = QuestMaster.GetApResult(SelectQuestId);
			int use_stone = QuestMaster.GetHolyStone(SelectQuestId);

			// A boss run costs no AP or stones and earns no progress. The battle setup and scene
			// change run as a separate coroutine while this slot moves on.
			if (SelectedEventNo == QuestEvent.BOSS)
			{
				SetBlackOut(true,true);
				ResultExp = (int)(exp * 3.0f * exp_rate);
				ResultProgress = 0;
				ResultBoss = 1;
				
				StartCoroutine(_BattleStart());
				sm.PushNoneState(idx);
			}
			else if (SelectedEventNo == QuestEvent.BATTLE)
			{
				SetBlackOut(true,true);
				ResultExp = (int)(exp * exp_rate * DebugExpMulti);
				ResultProgress = QuestMaster.GetAchieveResult(SelectQuestId);
				ResultBoss = 0;
				// Costs are paid before leaving for the battle, so a lost fight still spends them.
				Player.NowAp -= use_ap;
				Player.Stone -= use_stone;
				QuestWindowButtonDecide.SetActive(false);
				QuestWindowButtonDecideOff.SetActive(true);
				StartCoroutine(_BattleStart());
				sm.PushNoneState(idx);
			}
			else
			{
				// Non-battle events are settled here without a scene change; no experience is
				// granted.
				ResultExp = 0;
				ResultBoss = 0;
				ResultProgress = QuestMaster.GetAchieveResult(SelectQuestId);
				Player.NowAp -= use_ap;
				Player.Stone -= use_stone;
				sm.PushState(idx, AfterExecQuestState);
			}

			AppLifecycleComponent.SetBackKeyEnable(true);
		}
	}

	///////////////////////////////////
	// ■ クエスト発生直後のステート
	///////////////////////////////////
	private void AfterExecQuestState(int idx, uint loop, System.Object dlv)
	{
		// Runs in a single tick. It resets the results, rolls rewards for the event, applies skill
		// rates, grants and saves everything, then pushes the next state. A tutorial hook runs
		// after the rolls and can overwrite them.
		TopMenuScript.Active(false);

		// ポップアップ表示前にバックボタンを無効にする
		AppLifecycleComponent.SetBackKeyEnable(false);

		// ResultProgress and ResultExp are left as BeforeExecQuestState set them.
		ResultGold = 0;
		ResultCard = -1;
		ResultItem = -1;
		ResultItemNum = 0;
		ResultBonus = -1;
		ResultStoneRate = CheckQuestSkillStone();
		ResultOrbRate = CheckQuestSkillOrb();

		switch (SelectedEventNo)
		{
		case QuestEvent.NORMAL:
			// Gold varies by ±10%: a base of 200 rolls a float between 180 and 220, which is then
			// truncated.
			ResultGold = (int)UnityEngine.Random.Range(QuestMaster.GetGoldResult(SelectQuestId) * 0.9f, QuestMaster.GetGoldResult(SelectQuestId) * 1.1f);
			break;

		case QuestEvent.LUCKY:
			ResultGold = (int)UnityEngine.Random.Range(QuestMaster.GetLuckyGoldResult(SelectQuestId) * 0.9f, QuestMaster.GetLuckyGoldResult(SelectQuestId) * 1.1f);
			break;

		case QuestEvent.ITEM:
			ResultCard = QuestMaster.GetCardResult(SelectQuestId);
			break;

		case QuestEvent.BATTLE:
			ResultItem = -1;
			// Enemies sit after team 1 in the roster left by _BattleStart. The first enemy whose
			// drop chance beats a 0–99 roll drops its item, so a chance of 30 wins 30 rolls in
			// 100.
			for (int i = Battle.BattleNum - Battle.TeamNum2; i < Battle.BattleNum; i++)
			{
				int item = EnemyMaster.GetDropItem(Battle.VsComId[i]);
				int item_num = EnemyMaster.GetDropItemNum(Battle.VsComId[i]);
				int percentage = EnemyMaster.GetDropProb(Battle.VsComId[i]);
				int random = UnityEngine.Random.Range(0, 100);

				if (percentage > random)
				{
					ResultItem = item;
					ResultItemNum = item_num;
					break;
				}
			}
			break;

		case QuestEvent.BOSS:
		default:
			break;
		}

		// Tutorial steps may rewrite the result fields here, after the reset above and before
		// anything is granted.
		TutorialHook();

		// ゴールド付与処理
		ResultCardLost = false;
		// スキル効果
		float rate = CheckQuestSkillGold();
		
		// ゴールド
		ResultGold = (int)(ResultGold * rate);
		// Gold is capped at 999999 before saving.
		Player.Gold += ResultGold;
		if (Player.Gold > 999999)
		{
			Player.Gold = 999999;
		}
		Player.SaveStatus();


		// アイテム付与処理
		if (ResultItem == 100150)
		{
			// Stone drops scale by the stone skill rate and are truncated: 3 stones at rate 1.5
			// give 4.
			ResultItemNum = (int)(ResultItemNum * ResultStoneRate);
			Player.Stone += ResultItemNum;
			Player.SaveStatus();
		}
		else if (ResultItem >= 100100 && ResultItem <= 100109)
		{
			// Orbs 100100 to 100109 map to Player.Orb entries 0 to 9, scaled by the orb skill
			// rate.
			ResultItemNum = (int)(ResultItemNum * ResultOrbRate);
			Player.Orb[ResultItem - 100100] += ResultItemNum;
			Player.SaveOrb();
		}
		else if (ResultItem >= 100000 && ResultItem <= 100004)
		{
			// Items 100000 to 100004 map to ItemNum entries 0 to 4, and each count is capped at
			// 99.
			Player.ItemNum[ResultItem - 100000] += ResultItemNum;
			if (Player.ItemNum[ResultItem - 100000] > 99)
			{
				Player.ItemNum[ResultItem - 100000] = 99;
			}
			Player.SaveItem();
		}
		else if (ResultCard >= 0 && ResultCard < 100000 && !Player.AddCard(ResultCard, 1))
		{
			// A card is tried only when no item range above matched. A refused card is marked lost
			// for the detail window.
			ResultCardLost = true;
		}

		// 達成度付与処理
		OutputProgress = Player.QuestProgress[SelectQuestId];
		// The old values are kept for the gauge animation before progress is added.
		OutputProgressNum = Player.QuestProgressNum[SelectQuestId];
		Player.QuestProgress[SelectQuestId] += ResultProgress;
		
		// デバッグ
		if (IsDebugRelease && ResultProgress > 0)
		{
			// The debug release switch fills the gauge on any progress.
			Player.QuestProgress[SelectQuestId] = 1000;
		}

		bool is_release_change = false;
		ResultClearFlag = false;
		// Boss runs skip this branch. Example: 800 plus 334 is 1134, so ResultProgress becomes 334
		// − 134 = 200 (the part that fills the gauge), the gauge resets to 0 and a star is added.
		if (ResultBoss != 1 && Player.QuestProgress[SelectQuestId] >= 1000)
		{
			// 満タン数を超えた場合。
			ResultProgress -= Player.QuestProgress[SelectQuestId] - 1000;
			Player.QuestProgress[SelectQuestId] = 0;
			Player.QuestProgressNum[SelectQuestId]++;
			AnimationStarNum = Player.QuestProgressNum[SelectQuestId];
			int clear_max = QuestMaster.GetClearMax(SelectQuestId);
			if (AnimationStarNum > clear_max)
			{
				AnimationStarNum = 0;
			}

			// Reaching the clear max grants the bonus for the star just earned, at index progress
			// − 1. A quest without a boss counts as beaten at once, so its follow-on quests
			// release.
			int progress = Player.QuestProgressNum[SelectQuestId];
			if (progress >= clear_max)
			{
				ResultBonus = QuestMaster.GetClearBonus(SelectQuestId, progress - 1);
				ResultBonusNum = QuestMaster.GetClearBonusNum(SelectQuestId, progress - 1);
				ResultClearFlag = true;
				// ボス戦の有無を判定
				if (QuestMaster.GetBossId(SelectQuestId) < 0)
				{
					Player.QuestBoss[SelectQuestId] = 1;
					is_release_change = true;
				}
			}
		}
		else if (ResultBoss == 1 && BattleResultWin == true)
		{
			// A won boss fight marks the boss beaten and releases the follow-on quests.
			Player.QuestBoss[SelectQuestId] = 1;
			is_release_change = true;
		}
		// Saved both before and after SetQuestRelease, which also saves each quest it releases.
		Player.SaveQuest(SelectQuestId);
		// 次のクエストのリリースフラグ立て処理
		if (is_release_change)
		{
			SetQuestRelease();
		}
		Player.SaveQuest(SelectQuestId);

		// クリアボーナス
		ResultBonusLost = false;
		if (ResultBonus >= 100100)
		{
			// オーブの所持数
			Player.Orb[ResultBonus - 100100] += ResultBonusNum;
			// Orb counts are capped at 9999.
			if (Player.Orb[ResultBonus - 100100] > 9999)
			{
				Player.Orb[ResultBonus - 100100] = 9999;
			}
			Player.SaveOrb();
		}
		else if (ResultBonus >= 0 && !Player.AddCard(ResultBonus, 1))
		{
			ResultBonusLost = true;
		}
		
		// After a won boss fight, the map figure hides before the kill effect plays. After a lost
		// one, the boss window returns without its intro.
		if (ResultBoss == 1)
		{
			if (BattleResultWin == true)
			{
				Player.QuestBoss[SelectQuestId] = ResultBoss;
				
				//キル演出前にボス消す
				GameObject temp_bossObj;
				if ( BossObjectDic.TryGetValue(SelectQuestId,out temp_bossObj)){
					temp_bossObj.SetActive(false);
				}
				
				sm.PushState(idx, QuestBossKillState);
				
			}else{
				// ボス戦クエストなら、ボス戦ウィンドウを表示する
				sm.PushState(idx, QuestBossWindowState, null, false);
			}
		}
		else
		{
			// クエスト結果状態
			sm.PushState(idx, QuestResultState);
		}

		// ポップアップ表示中ではないならバックキーを有効にする
		AppLifecycleComponent.SetBackKeyEnable(true);
	}

	/// <summary>
	/// エリア変更処理
	/// </summary>
	private void ChangeArea(int num)
	{
		// Each area sets a start position inset by ScrollLimitNum so that it lies inside the
		// scroll range: with ScrollLimitNum 44, area 0 starts at x 436. The chosen map id is
		// saved, and the scene reloads to rebuild the map.
		switch (num)
		{
		case 0:
			Player.QuestMapPos.x = 480 - ScrollLimitNum;
			Player.QuestMapPos.y = 320.0f;
			break;
		case 1:
			Player.QuestMapPos.x = -226 + ScrollLimitNum;
			Player.QuestMapPos.y = 320.0f;
			break;
		case 2:
			Player.QuestMapPos.x = 480 - ScrollLimitNum;
			Player.QuestMapPos.y = -320.0f;
			break;
		case 3:
			Player.QuestMapPos.x = 400 - ScrollLimitNum;
			Player.QuestMapPos.y = -320.0f;
			break;
		}

		SePlay.Play(4);

		Player.QuestMapId = num;
		Player.SaveQuestMap();

		SceneChange("04_Quest");
	}

	private IEnumerator _BattleStart()
	{
		// Battle receives the gauge and star count as they stood before the run.
		Battle.ResultTotalAchieve = Player.QuestProgress[SelectQuestId];
		Battle.ResultAchieveNum   = Player.QuestProgressNum[SelectQuestId];

		// The player's characters fill roster slots 0 to CharacterNum − 1 with their stats and
		// equipment. VsComId −1 marks a row that has no enemy id.
		for (int i=0; i<Player.CharacterNum; i++)
		{
			BattleData.MaxHpBridge[i] = Player.HitPoint[i];
			BattleData.GenderTypeBridge[i] = Player.Gender[i];
			BattleData.HairTypeBridge[i] = Player.HairType[i];
			BattleData.HairColorBridge[i] = Player.HairColor[i];
			BattleData.CharaScaleBridge[i] = 1;
			BattleData.IsHelperBridge[i] = 0;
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
			CardMaster.BattleEquip(i, 0, BattleData.EquipIdBridge[i,0]);
			CardMaster.BattleEquip(i, 1, BattleData.EquipIdBridge[i,1]);
			CardMaster.BattleEquip(i, 2, BattleData.EquipIdBridge[i,2]);
			CardMaster.BattleEquip(i, 4, BattleData.EquipIdBridge[i,4]);
			CardMaster.BattleEquip(i, 3, BattleData.EquipIdBridge[i,3]);
			CardMaster.BattleEquip(i, 5, BattleData.EquipIdBridge[i,5]);
			
			BattleData.CharaTypeBridge[i] = 0;

 			Battle.VsComId[i] = -1;
		}


		// The while loop runs at most once and serves as a block that break can leave. Helpers
		// join only in boss fights after the tutorial, and a missing or failed reply starts the
		// fight without them.
		while (ResultBoss == 1 && Player.IsTutorialEnd())
		{
			APIConnecter conn = APIConnecter.Create(Const.HOUND_API_QUEST_HELPER);
			conn.AddField("pid", "" + Player.Pid);
			conn.AddField("save_cnt", "" + DataMgr.GetSaveCnt());
			yield return StartCoroutine(conn.connect(null));

			Dictionary<string, object> res = conn.GetResponse();
			if (res == null) {
				break;
			}

			APIResponseReply reply_flag = (APIResponseReply)res.GetInt("reply_flag");
			if (reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS) {
				break;
			}

			List<Dictionary<string, object>> helper_chara_data = res.GetList("helper_chara_data");
			// At most two helpers are placed right after the player's characters, and TeamNum1
			// grows to cover each one.
			int list_num = helper_chara_data.Count;
			if (list_num > 2) {
				list_num = 2;
			}

			for (int i=0; i<list_num; i++) {
				int index = Player.CharacterNum + i;

				BattleData.CharaScaleBridge[index]   = 1;
				BattleData.MaxHpBridge[index]        = helper_chara_data[i].GetInt("hp");
				BattleData.GenderTypeBridge[index]   = helper_chara_data[i].GetInt("gender");
				BattleData.HairTypeBridge[index]     = helper_chara_data[i].GetInt("hair_type");
				BattleData.HairColorBridge[index]    = helper_chara_data[i].GetInt("hair_color");
				BattleData.IsHelperBridge[index]     = 1;
				BattleData.EquipIdBridge[index,0]    = helper_chara_data[i].GetInt("weapon_id");
				BattleData.EquipIdBridge[index,1]    = helper_chara_data[i].GetInt("helmet_id");
				BattleData.EquipIdBridge[index,2]    = helper_chara_data[i].GetInt("mask_id");
				BattleData.EquipIdBridge[index,4]    = helper_chara_data[i].GetInt("shield_id");
				BattleData.EquipIdBridge[index,3]    = helper_chara_data[i].GetInt("armor_id");
				BattleData.EquipIdBridge[index,5]    = helper_chara_data[i].GetInt("acce_id");
				BattleData.EquipLevelBridge[index, 0] = helper_chara_data[i].GetInt("weapon_level");
				BattleData.EquipLevelBridge[index, 1] = helper_chara_data[i].GetInt("helmet_level");
				BattleData.EquipLevelBridge[index, 2] = helper_chara_data[i].GetInt("mask_level");
				BattleData.EquipLevelBridge[index, 4] = helper_chara_data[i].GetInt("shield_level");
				BattleData.EquipLevelBridge[index, 3] = helper_chara_data[i].GetInt("armor_level");
				BattleData.EquipLevelBridge[index, 5] = helper_chara_data[i].GetInt("acce_level");

				CardMaster.BattleEquip(index, 0, BattleData.EquipIdBridge[index,0]);
				CardMaster.BattleEquip(index, 1, BattleData.EquipIdBridge[index,1]);
				CardMaster.BattleEquip(index, 2, BattleData.EquipIdBridge[index,2]);
				CardMaster.BattleEquip(index, 4, BattleData.EquipIdBridge[index,4]);
				CardMaster.BattleEquip(index, 3, BattleData.EquipIdBridge[index,3]);
				CardMaster.BattleEquip(index, 5, BattleData.EquipIdBridge[index,5]);
				
				BattleData.CharaTypeBridge[index] = 0;

 				Battle.VsComId[index] = -1;
				Battle.TeamNum1 = index + 1;
			}
			break;
		}//while-loopend


		int enemy_num = 0;
		// Either 0 or 1, since the int Range excludes its upper bound; it is passed to each
		// enemy's equipment setup.
		int rnd = UnityEngine.Random.Range(0, 2);
		int[] enemy_id = QuestMaster.GetEnemyId(SelectQuestId, ResultBoss);
		// Example: enemy_id {5, −1, 7} with TeamNum1 2 puts enemies in slots 2 and 3, giving
		// TeamNum2 2 and BattleNum 4.
		for (int i=0; i<3; i++)
		{
			if (enemy_id[i] >= 0) {
				// Equipment and VsComId are both placed by the enemy count, so negative enemy_id
				// entries leave no gaps in the roster.
				QuestMaster.SetEnemyEquipBridge(enemy_id[i], Battle.TeamNum1 + enemy_num, rnd);
				Battle.VsComId[Battle.TeamNum1 + enemy_num] = enemy_id[i];
				enemy_num++;
			}
		}
		Battle.TeamNum2 = enemy_num;
		Battle.BattleNum = Battle.TeamNum1 + Battle.TeamNum2;

		int stage = QuestMaster.GetQuestUse(SelectQuestId);
		int conte_id = QuestMaster.GetConte(SelectQuestId);
		// Boss fights in quests with a conte id and a use value of 2 take a background index 4
		// above the map's own.
		if (ResultBoss == 1 && conte_id >= 0 && stage == 2)
		{
			Battle.BgType = Player.QuestMapId + 4;
		}
		else
		{
			Battle.BgType = Player.QuestMapId;
		}

		SceneChange("13_Battle", true);
	}

	/// <summary>
	/// Shows the orb panel in place of the item panel, with the orb's id and count.
	/// </summary>
	private void SetupOrb(int item_id, int num)
	{
		QuestWindowBonusItemTop.SetActive(false);
		if (!QuestWindowBonusOrbTop.activeSelf)
		{
			QuestWindowBonusOrbTop.SetActive(true);
		}
		OrbController controller = QuestWindowBonusOrbTop.GetComponent<OrbController>();
		controller.Set(item_id);
		QuestWindowBonusOrbNum.GetComponent<TextMesh>().text = "" + num;
	}

	/// <summary>
	/// Moves each unbeaten boss figure on the current map to its booth's position: human-type
	/// figures are offset 0.1 in z and the others 6.0. Quest 0 and quests without a boss are
	/// skipped, and every other quest reaching the lookup needs an entry in BossObjectDic.
	/// </summary>
	private IEnumerator _SetupGameObject()
	{
		int loop_max = 0;
		loop_max = Player.QUEST_MAX;

		for (int i = 0; i < loop_max; i++)
		{
			if (QuestMaster.GetQuestUse(i) == 0) {
				continue;
			}
			if (QuestMaster.GetQuestMapId(i) != Player.QuestMapId) {
				continue;
			}

			Vector3 pos = QuestBooth[i].transform.position;

			if (Player.QuestBoss[i] == 0 && i > 0)
			{
				int boss = QuestMaster.GetBossId(i);
				
				if (boss < 0) {
					continue;
				}
				
				int boss_type = QuestMaster.GetEnemyType(i);
				if (boss_type == 0)
				{// 人型モンスターならば
					BossObjectDic[i].transform.position = pos + new Vector3(0, 0, 0.1f);
				}
				else
				{// 人型モンスター以外ならば
					BossObjectDic[i].transform.position = pos + new Vector3(0, 0, 6.0f);
				}
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Moves the player figure to a quest's booth, offset 19 in z. When that quest's boss is
	/// unbeaten and its figure exists, the player shifts 32 left of the booth and the boss 32
	/// right, unless is_only_my_obj is set.
	/// </summary>
	private void SetMyObjectPos(int quest_id, bool is_only_my_obj = false)
	{
		Vector3 pos = QuestBooth[quest_id].transform.position;
		MyObject.transform.position = pos;
		MyObject.transform.SetPositionZ(pos.z + 19.0f);

		//-- ボス健在判定 --//
		if (QuestMaster.GetBossId(quest_id) < 0 || Player.QuestBoss[quest_id] != 0) {
			return;
		}

		GameObject boss_obj;
		BossObjectDic.TryGetValue(quest_id, out boss_obj);

		if (!is_only_my_obj && boss_obj != null && Player.QuestBoss[quest_id] == 0)
		{
			MyObject.transform.SetPositionX(pos.x - 32.0f);

			boss_obj.transform.SetPositionX(pos.x + 32.0f);
		}
	}

	private void OpenSuccessEffectState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_OpenSuccessEffectState(idx, loop, dlv));
	}
	private IEnumerator _OpenSuccessEffectState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			// Redraws the window from OutputProgress and the star count after the gauge animation,
			// with the decide button disabled.
			SetBlackOut(true,true);

			QuestEffectItemBronze.SetActive(false);
			QuestEffectItemSilver.SetActive(false);
			QuestEffectItemGold.SetActive(false);
			QuestEffectItemPlatinum.SetActive(false);
			QuestEffectItemSuper.SetActive(false);
			QuestEffectItemSSuper.SetActive(false);

			
			
			QuestWindowButtonDecide.SetActive(false);
			QuestWindowButtonDecideOff.SetActive(true);

			QuestWindowQuestId1.GetComponent<TextMesh>().text = "" + (QuestMaster.GetQuestMapId(SelectQuestId) + 1);
			QuestWindowQuestId2.GetComponent<TextMesh>().text = "" + (QuestMaster.GetQuestAreaId(SelectQuestId) + 1);
			QuestWindowName.GetComponent<TextMesh>().text = "" + QuestMaster.GetQuestName(SelectQuestId);
			QuestWindowAp.GetComponent<TextMesh>().text = "" + QuestMaster.GetApResult(SelectQuestId);
			QuestWindowProgress.GetComponent<TextMesh>().text = "" + OutputProgress / 10;
			QuestWindowGauge.transform.SetLocalScaleX(OutputProgress / 1000.0f);

			int clear_max = QuestMaster.GetClearMax(SelectQuestId);
			if (OutputProgressNum > clear_max)
			{
				OutputProgressNum = clear_max;
			}
			SetStar(OutputProgressNum);

			// A true dlv plays the success effect for 3 seconds; otherwise the state pops right
			// after redrawing.
			bool effect_flg = false;
			if (dlv != null)
			{
				effect_flg = (bool)dlv;
			}
			if (effect_flg == true)
			{
				QuestEffectSuccess.SetActive(true);

				yield return new WaitForSeconds(3.0f);
				QuestEffectSuccess.SetActive(false);
			}
			sm.PopState(idx);
		}
	}
	
	///////////////////////////////////
	/// ■ カード詳細ウィンドウ
	///////////////////////////////////
	private void ParameterDetailDialogState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_ParameterDetailDialogState(idx, loop, dlv));
	}
	private IEnumerator _ParameterDetailDialogState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			if (loop == 0)
			{
				if (dlv == null)
				{
					sm.PopState(idx);
					yield break;
				}
			
				ParameterDetailParam prm = (ParameterDetailParam)dlv;
				// Only card ids from 0 to 99999 open the detail; anything else pops at once.
				if (prm.cardId < 0 || prm.cardId >= 100000)
				{
					sm.PopState(idx);
					yield break;
				}
				
				SetBlackOut(true,true);
				QuestEffectItemBronze.SetActive(false);
				QuestEffectItemSilver.SetActive(false);
				QuestEffectItemGold.SetActive(false);
				QuestEffectItemPlatinum.SetActive(false);
				QuestEffectItemSuper.SetActive(false);
				
				//ダイアログにカード詳細渡す。
				//①クリックした時に、いっぺんにprefabからInstantiateしてリサイズされてしまうので、非アクティブだけど先にInstantiateさせて、
				// たまに見たくない縮小を防ぐ。（reference.ItemInstanceで作ってると、縮小が起こる）
				ItemDetailController itemDetailController = ItemDetail.GetComponent<ItemDetailController>();
				itemDetailController.Set(prm.cardId, 1, 0, false, true);
				
				// The detail is prepared out of view at z 1000 and kept hidden while assets load,
				// then restored to its old z as it zooms in.
				float old_z = ItemDetail.transform.SetPositionZ(1000);
				ItemDetail.SetActive(false);
				yield return StartCoroutine(AssetBundleManager.WaitRoutine());
				ItemDetail.SetActive(true);
				ItemDetail.animation.PlayHead("Window_zoom_in");
				ItemDetail.transform.SetPositionZ(old_z);
				
				SePlay.Play(9);

				// With text on, a lost card shows the lost notice. Otherwise the number of free
				// card slots picks a warning: 3, 2 or 1 free slots open the matching window and
				// lift the detail by 40, and any other count leaves it at y 0.
				if (prm.isTxtOn == true)
				{
					if(prm.isLostOn == true)
					{
						ItemDetail.transform.SetPositionY(40);
						OpenItemLostWindow();
					}
					else
					{
						// カード倉庫が何枚いっぱいかの判定
						switch (Player.CardMaxNum - Player.CardNowNum)
						{
							case 3:
								ItemDetail.transform.SetPositionY(40);
								OpenItemFull3Window();
								break;
							case 2:
								ItemDetail.transform.SetPositionY(40);
								OpenItemFull2Window();
								break;
							case 1:
								ItemDetail.transform.SetPositionY(40);
								OpenItemFull1Window();
								break;
							default:
								ItemDetail.transform.SetPositionY(0);
								break;
						}
					}
				}
			}
			
			GameObject clk = TutorialHook(Clicker.Get());
			
			// TUTORIAL
			if (clk == null)
				yield break;
			
			// Closing also zooms out any warning window and hides it with the detail.
			if (clk == ItemDetailButtonCancel)
			{
				SePlay.Play(5);
				ItemDetail.animation.Play("Window_zoom_out");
				if (ItemFullWindow.activeSelf)
				{
					ItemFullWindow.animation.Play("Window_zoom_out");
				}

				yield return new WaitForSeconds(0.3f);
				ItemDetail.SetActive(false);
				ItemFullWindow.SetActive(false);
				sm.PopState(idx);
				yield break;
			}
		}
	}

	private void PopupResultCardState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_PopupResultCardState(idx, loop, dlv));
	}
	private IEnumerator _PopupResultCardState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			// dlv must hold an int card id. Its rarity, 0 to 5, picks which effect to show, and
			// any other rarity shows none.
			int card_id = (int)dlv;
			QuestEffectItemBronze.SetActive(false);
			QuestEffectItemSilver.SetActive(false);
			QuestEffectItemGold.SetActive(false);
			QuestEffectItemPlatinum.SetActive(false);
			QuestEffectItemSuper.SetActive(false);
			QuestEffectItemSSuper.SetActive(false);
			BonusItemController controller = null;

			switch (CardMaster.GetRare(card_id))
			{
				case 0:
					QuestEffectItemBronze.SetActive(true);
					controller = QuestEffectItemBronze.GetComponent<BonusItemController>();
					controller.CardId = ResultCard;
					break;

				case 1:
					QuestEffectItemSilver.SetActive(true);
					controller = QuestEffectItemSilver.GetComponent<BonusItemController>();
					controller.CardId = ResultCard;
					break;

				case 2:
					QuestEffectItemGold.SetActive(true);
					controller = QuestEffectItemGold.GetComponent<BonusItemController>();
					controller.CardId = ResultCard;
					break;

				case 3:
					QuestEffectItemPlatinum.SetActive(true);
					controller = QuestEffectItemPlatinum.GetComponent<BonusItemController>();
					controller.CardId = ResultCard;
					break;

				case 4:
					QuestEffectItemSuper.SetActive(true);
					controller = QuestEffectItemSuper.GetComponent<BonusItemController>();
					controller.CardId = ResultCard;
					break;

				case 5:
					QuestEffectItemSSuper.SetActive(true);
					controller = QuestEffectItemSSuper.GetComponent<BonusItemController>();
					controller.CardId = ResultCard;
					break;
			}

			yield return StartCoroutine(AssetBundleManager.WaitRoutine());
			SePlay.Play(8);
			sm.PopState(idx);
		}
	}

	private void ResultItemOrOrbDialogState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_ResultItemOrOrbDialogState(idx, loop, dlv));
	}
	private IEnumerator _ResultItemOrOrbDialogState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			if (loop == 0)
			{
				// 初期化
				SetBlackOut(true, true);
				SePlay.Play(8);
				ResultItemOrOrbParam prm = (ResultItemOrOrbParam)dlv;
				
				// The window is created hidden so its contents can be set and their assets loaded
				// before it zooms in.
				GameObject resources = Resources.Load("Prefabs/get_window_orb_useitem", typeof(GameObject)) as GameObject;
				WindowGetOrbUseItem = Instantiate(resources) as GameObject;
				WindowGetOrbUseItem.SetActive(false);
				
				GetWindowItemAndOrb script = WindowGetOrbUseItem.GetComponent<GetWindowItemAndOrb>();
				script.SetAll(prm.itemId, prm.itemNum);
				script.SetInActiveRibbonAll();
				script.SetActiveQuestBonus(prm.isClearBonus);

				yield return StartCoroutine(AssetBundleManager.WaitRoutine());
				
				WindowGetOrbUseItem.SetActive(true);
				WindowGetOrbUseItem.animation.Play("Window_zoom_in");
			}
			
			GameObject clk = TutorialHook(Clicker.Get());
			if (clk == null) {
				yield break;
			}

			// The window's own script supplies the button to compare against the click.
			GetWindowItemAndOrb wnd = WindowGetOrbUseItem.GetComponent<GetWindowItemAndOrb>();
			if (clk == wnd.GetButton())
			{
				SePlay.Play(4);
				if (WindowGetOrbUseItem != null)
				{
					WindowGetOrbUseItem.animation.Play("Window_zoom_out");
				}
				
				//消しとかないと、何回でも小さくしてく儀式が始まります。
				DeleteWindow();
				// DeleteWindow destroys the window one second later, which leaves time for the
				// zoom-out to play.
				sm.PopState(idx);
			}
		}
	}

	private void ResultGoldOrStoneDialogState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_ResultGoldOrStoneDialogState(idx, loop, dlv));
	}
	private IEnumerator _ResultGoldOrStoneDialogState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			if (loop == 0)
			{
				// 初期化
				SetBlackOut(true, true);
				SePlay.Play(8);
				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_in");
				

				QuestDialogBtnMsg.SetActive(false);
				QuestDialogClearBonus.SetActive(false);
				QuestDialogOrb.SetActive(false);

				QuestDialogText1.SetActive(false);
				QuestDialogText2.SetActive(false);

				QuestDialogButtonCancel.SetActive(false);
				QuestDialogButtonTop.SetActive(true);
				QuestDialogButtonGet.SetActive(true);
				QuestDialogButtonRecv.SetActive(false);
				QuestDialogButtonItem.SetActive(false);
				QuestDialogButtonShop.SetActive(false);
				QuestDialogButtonMake.SetActive(false);
				QuestDialogButtonCharge.SetActive(false);
				QuestDialogButtonDecide.SetActive(false);

				QuestDialogButton_TextInsert.SetActive(false);

				QuestDialogResult.SetActive(true);

				// ゴールド・エール繭
				QuestDialogResultItem.SetActive(false);
				QuestDialogResultItemName.SetActive(false);
				QuestDialogResultGold.SetActive(false);
				QuestDialogResultGoldNum.SetActive(false);
				QuestDialogResultOrb.SetActive(false);
				QuestDialogResultOrbNum.SetActive(false);
				QuestDialogResultStone.SetActive(false);
				QuestDialogResultStoneNum.SetActive(false);
				// Gold takes precedence, so a stone drop is shown only when no gold was earned.
				if (ResultGold > 0)
				{
					QuestDialogResultGold.SetActive(true);
					QuestDialogResultGoldNum.SetActive(true);
					QuestDialogResultGoldNum.GetComponent<TextMesh>().text = "" + ResultGold;
				}
				else if (ResultItem == 100150)
				{
					QuestDialogResultStone.SetActive(true);
					QuestDialogResultStoneNum.SetActive(true);
					QuestDialogResultStoneNum.GetComponent<TextMesh>().text = "" + ResultItemNum;
				}
			}
			
			GameObject clk = TutorialHook(Clicker.Get());
			if (clk == null) {
				yield break;
			}

			if (clk == QuestDialogButtonTop)
			{
				SePlay.Play(4);
				QuestDialogTop.animation.Play("Window_zoom_out");
				yield return new WaitForSeconds(0.3f);
				QuestDialogTop.SetActive(false);
				sm.PopState(idx);
			}
		}
	}
	
	///////////////////////////////////
	// ■ 達成度UPゲージ演出 State
	///////////////////////////////////
	private void QuestResultState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_QuestResultState(idx, loop, dlv));
	}
	private IEnumerator _QuestResultState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			if (loop == 0)
			{
				TopMenuScript.Active(false);
				UiStatus = QuestUiStatus.QUEST_RESULT;
				yield return StartCoroutine(_OpenQuestWindow(false));
			}
			if (loop == 1)
			{
				// These are pushed in order: the gauge, an optional reward dialog, then the
				// success effect. Each one pops itself, after which this state resumes.
				sm.PushState(idx, GaugeUpState);
				
				// Reward dialogs are chosen in order: item or orb, then card, then gold or stone.
				if (ResultItem >= 100000 && ResultItem <= 100109)
				{// アイテム・オーブ取得
					sm.PushState(idx, ResultItemOrOrbDialogState, null, new ResultItemOrOrbParam(ResultItem, ResultItemNum, false));
				}
				else if (ResultCard >= 0 && ResultCard < 100000)
				{// カード取得
					sm.PushState(idx, ParameterDetailDialogState, null, new ParameterDetailParam(ResultCard, true, ResultCardLost));
				}
				else if(ResultGold > 0 || ResultItem == 100150) 
				{
					sm.PushState(idx, ResultGoldOrStoneDialogState);
				}
				sm.PushState(idx, OpenSuccessEffectState, null, true);
			}
			if (loop == 2)
			{
				// A cleared quest continues to QuestClearState; otherwise the quest window reopens
				// with the top menu enabled.
				if (ResultClearFlag == true)
				{
					sm.PushState(idx, QuestClearState);
				}
				else
				{
					TopMenuScript.Active(true);
					sm.PushState(idx, QuestWindowState);
				}
			}
			// Runs the tutorial hook on every tick so that steps tied to the result screen can
			// advance.
			TutorialHook();
		}
	}

	private void GaugeUpState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_GaugeUpState(idx, loop, dlv));
	}
	private IEnumerator _GaugeUpState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			if (loop == 0)
			{
				// The overlay moves behind the window, and any result dialog still open is zoomed
				// out before the gauge moves.
				SetBlackOut(true, false);
				GaugeMove = ResultProgress;

				if (QuestDialogTop.activeSelf)
				{
					CloseController closeController = QuestDialogTop.GetComponent<CloseController>();
					closeController.Close("Window_zoom_out");
					yield return new WaitForSeconds(0.3f);
				}
			}

			// The first step takes the remainder below 10, and later steps take 10 each:
			// ResultProgress 334 moves 4, then 10 thirty-three times, to reach 0. Below zero the
			// state keeps ticking: at −20 the star animates, and once past −30 it pops, leaving
			// short pauses in between.
			int move_value = (int)GaugeMove % 10;
			if (move_value == 0) {
				move_value = 10;
			}

			GaugeMove -= move_value;
			if (GaugeMove >= 0)
			{
				OutputProgress += move_value;
				float value = OutputProgress / 1000.0f;
				// A value of 1000 or more shows 100 and a full gauge.
				if (value >= 1)
				{
					QuestWindowProgress.GetComponent<TextMesh>().text = "100";
					QuestWindowGauge.transform.SetLocalScaleX(1.0f);
				}
				else
				{
					QuestWindowProgress.GetComponent<TextMesh>().text = "" + OutputProgress / 10;
					QuestWindowGauge.transform.SetLocalScaleX(OutputProgress / 1000.0f);
				}
			}
			else if (GaugeMove == -20)
			{
				// At −20 the values resync from Player and the new star animates. A clear that
				// reaches the last star holds for one more second.
				OutputProgress = Player.QuestProgress[SelectQuestId];
				OutputProgressNum = Player.QuestProgressNum[SelectQuestId];
				SetStarAnimation(AnimationStarNum, true);

				AnimationStarNum = 0;

				bool wait_flg = false;

				if (OutputProgressNum == QuestMaster.GetClearMax(SelectQuestId))
				{
					wait_flg = true;
				}

				if (ResultClearFlag == true && wait_flg == true)
				{
					yield return new WaitForSeconds(1.0f);
				}
			}
			else if (GaugeMove < -30)
			{
				sm.PopState(idx);
			}
		}
	}

	private void ClearEffectState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_ClearEffectState(idx, loop, dlv));
	}
	private IEnumerator _ClearEffectState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			// Plays the clear sound and effect for 3 seconds over the front overlay, with the item
			// detail and result effects hidden.
			SetBlackOut(true,true);
			SePlay.Play(2);

			ItemDetail.SetActive(false);

			if (QuestWindowTop.activeSelf)
			{
				QuestWindowButtonDecide.SetActive(false);
				QuestWindowButtonDecideOff.SetActive(true);
			}

			QuestEffectItemBronze.SetActive(false);
			QuestEffectItemSilver.SetActive(false);
			QuestEffectItemGold.SetActive(false);
			QuestEffectItemPlatinum.SetActive(false);
			QuestEffectItemSuper.SetActive(false);
			QuestEffectClear.SetActive(true);

			yield return new WaitForSeconds(3.0f);
			QuestEffectClear.SetActive(false);
			sm.PopState(idx);
		}
	}
	
	/// <summary>
	/// クエストクリアState
	/// </summary>
	private void QuestClearState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_QuestClearState(idx, loop, dlv));
	}
	private IEnumerator _QuestClearState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			if (loop == 0)
			{
				// The bonus dialog goes in before the clear effect, and both pop before this state
				// resumes.
				TopMenuScript.Active(false);
				// クエストクリアボーナス取得
				if (ResultBonus >= 100000 && ResultBonus <= 100109)
				{
					sm.PushState(idx, ResultItemOrOrbDialogState, null, new ResultItemOrOrbParam(ResultBonus, ResultBonusNum, true));
				}
				else if (ResultBonus >= 0)
				{
					sm.PushState(idx, ParameterDetailDialogState, null, new ParameterDetailParam(ResultBonus, true, ResultBonusLost));
				}
				sm.PushState(idx, ClearEffectState);
			}
			if (loop == 1)
			{
				int clear_max = QuestMaster.GetClearMax(SelectQuestId);
				int[] boss_id = QuestMaster.GetEnemyId(SelectQuestId, 1);

				// Shows the boss window when the final star is reached, the quest has a boss and
				// that boss is unbeaten.
				if (Player.QuestProgressNum[SelectQuestId] == clear_max && boss_id[0] >= 0 && Player.QuestBoss[SelectQuestId] == 0)
				{
					sm.PushState(idx, QuestBossWindowState);
					yield break;
				}
				else
				{
					// Otherwise the window closes, newly released booths open and, if a new map
					// unlocked, its dialog follows.
					yield return new WaitForSeconds(0.5f);
					
					yield return StartCoroutine(_CloseQuestWindow());

					// リリースアニメーションは、アイテム画面、クエスト詳細が閉じてから開始
					yield return StartCoroutine(_OpenQuestReleaseAnimation());

					if (ReleaseNewMap)
					{
						sm.PushState(idx, NewMapDialogState);
						yield break;
					}
				}
			}
			if (loop == 2)
			{
				// MapState goes in first so that the new-character dialog sits on top of it.
				sm.PushState(idx, MapState);
			
				// 新キャラがいるか確認
				for (int i = 0; i < 2; i++)
				{
					// Example: with CharacterNum 1, the selected quest equal to
					// CharacterAddition[0] and its first star just earned, the new-character
					// dialog opens.
					if (Player.CharacterNum <= (i + 1) && SelectQuestId == QuestMaster.CharacterAddition[i] && Player.QuestProgressNum[SelectQuestId] == 1)
					{
						sm.PushState(idx, NewCharacterState);
						break;
					}
				}
			}
			TutorialHook();
		}
	}


	///////////////////////////////////
	// ■ ボス討伐演出
	///////////////////////////////////
	private void QuestBossKillState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_QuestBossKillState(idx, loop, dlv));
	}
	private IEnumerator _QuestBossKillState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			if (loop == 0)
			{
				// A win returns here from AfterExecQuestState; the drop dialog goes in before the
				// kill effect.
				TopMenuScript.Active(false);
				UiStatus = QuestUiStatus.BOSS_KILL;

				// ドロップ画面・ウィンドウ表示
				if (ResultItem >= 100000 && ResultItem <= 100109)
				{// アイテム・オーブ獲得
					sm.PushState(idx, ResultItemOrOrbDialogState, null, new ResultItemOrOrbParam(ResultItem, ResultItemNum, false));
				}
				else if (ResultCard >= 0 && ResultItem < 100000)
				{// カード獲得
					ResultItem = 0;
					ResultItemNum = 0;
					sm.PushState(idx, ParameterDetailDialogState, null, new ParameterDetailParam(ResultCard, true, ResultCardLost));
				}
				else if(ResultGold > 0 || ResultItem == 100150) 
				{
					sm.PushState(idx, ResultGoldOrStoneDialogState);
				}
				// The kill effect is pushed last and pops after 3 seconds, before any drop dialog
				// closes.
				sm.PushState(idx, OpenBossKillEffectState);
				yield break;
			}

			if (loop == 1)
			{
				// Once the dialogs are gone, the window closes and release animations run, the
				// same as after a clear.
				yield return new WaitForSeconds(0.5f);

				yield return StartCoroutine(_CloseQuestWindow());

				// リリースアニメーションは、アイテム画面、クエスト詳細が閉じてから開始
				yield return StartCoroutine(_OpenQuestReleaseAnimation());

				if (ReleaseNewMap)
				{
					sm.PushState(idx, NewMapDialogState);
					yield break;
				}
			}

			if (loop == 2)
			{
				// The map comes back, with a new-character dialog on top when the same check as in
				// QuestClearState matches.
				sm.PushState(idx, MapState);
			
				// 新キャラがいるか確認
				for (int i = 0; i < 2; i++)
				{
					if (Player.CharacterNum <= (i + 1) && SelectQuestId == QuestMaster.CharacterAddition[i] && Player.QuestProgressNum[SelectQuestId] == 1)
					{
						sm.PushState(idx, NewCharacterState);
						break;
					}
				}
			}
			TutorialHook();
		}
	}

	private void OpenBossKillEffectState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_OpenBossKillEffectState(idx, loop, dlv));
	}
	private IEnumerator _OpenBossKillEffectState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			// Plays the kill sound and effect for 3 seconds before returning to
			// QuestBossKillState.
			SetBlackOut(true,true);

			SePlay.Play(2);
			QuestEffectBossKill.SetActive(true);
			yield return new WaitForSeconds(3.0f);
			sm.PopState(idx);
		}
	}

	/// <summary>
	/// クエストクリアリリース
	/// </summary>
	private void SetQuestRelease()
	{
		// リリースフラグ立て処理
		int next_id = QuestMaster.GetNextId1(SelectQuestId);
		// Only ids above 0 that are not yet released count, so nothing is released twice. A target
		// on a higher map raises QuestReleaseMap and sets the NEW flag.
		if (next_id > 0 && Player.QuestRelease[next_id] == 0)
		{
			Player.QuestRelease[next_id] = 1;

			int new_map_id = QuestMaster.GetQuestMapId(next_id);
			if (Player.QuestReleaseMap < new_map_id)
			{
				Player.QuestReleaseMap = new_map_id;
				Player.QuestReleaseNew = 1;
				ReleaseNewMap = true;
			}
			Player.SaveQuest(next_id);
			// The open animation is queued only for quests on the shown map.
			if (Player.QuestMapId == QuestMaster.GetQuestMapId(next_id))
			{
				ReleaseAnimation1 = next_id;
			}
		}

		next_id = QuestMaster.GetNextId2(SelectQuestId);
		if (next_id > 0 && Player.QuestRelease[next_id] == 0)
		{
			Player.QuestRelease[next_id] = 1;

			int new_map_id = QuestMaster.GetQuestMapId(next_id);
			if (Player.QuestReleaseMap < new_map_id)
			{
				Player.QuestReleaseMap = new_map_id;
				Player.QuestReleaseNew = 1;
				ReleaseNewMap = true;
			}
			Player.SaveQuest(next_id);
			if (Player.QuestMapId == QuestMaster.GetQuestMapId(next_id))
			{
				ReleaseAnimation2 = next_id;
			}
		}

		// 新マップリリースがあっていたら点滅
		if (Player.QuestReleaseNew == 1)
		{
			// The NEW button follows the saved flag.
			QuestMapButtonNew.SetActive(true);
		}
		else
		{
			QuestMapButtonNew.SetActive(false);
		}
	}

	/// <summary>
	/// クエストリリース状態の演出
	/// </summary>
	private IEnumerator _OpenQuestReleaseAnimation()
	{
		// The map recentres only on the first released quest. Both ids reset to −1 whether or not
		// their animation played.
		if (ReleaseAnimation1 >= 0)
		{
			if (Player.QuestMapId == QuestMaster.GetQuestMapId(ReleaseAnimation1))
			{
				SetBlackOut(false,false);
				Vector3 pos = QuestMaster.GetQuestPos(ReleaseAnimation1);
				pos = QuestMapCtrl.AdjustPos(pos, Scroller, true);
				Player.QuestMapPos = pos;
				BoothController boothController = QuestBooth[ReleaseAnimation1].GetComponent<BoothController>();
				boothController.Open();
			}

			ReleaseAnimation1 = -1;
		}

		if (ReleaseAnimation2 >= 0)
		{
			if (Player.QuestMapId == QuestMaster.GetQuestMapId(ReleaseAnimation2))
			{
				SetBlackOut(false,false);
				BoothController boothController = QuestBooth[ReleaseAnimation2].GetComponent<BoothController>();
				boothController.Open();
			}
			ReleaseAnimation2 = -1;
		}

		// Leaves one second for the booth animations.
		yield return new WaitForSeconds(1.0f);
	}

	///各地のNEXT(リリースition1とリリースition2)の表示判定、今のクエスト位置の表示判定、ボスクエストのアイコン表示。
	private IEnumerator _SetupQuestMap()
	{
		// Builds the player figure from the first character's look and equipment at 0.35 scale.
		GameObject prefab = Resources.Load("Objects/Prefabs/Player0", typeof(GameObject)) as GameObject;
		MyObject = Instantiate(prefab) as GameObject;
		MyObject.name = "MyObject";
		MyObject.transform.parent = this.QuestMap.transform;

		MyObjCtl = MyObject.GetComponent<PartsController>();
		MyObjCtl.Set(Player.Gender[0], Player.HairType[0], Player.HairColor[0],
					 Player.EquipData[0,0], Player.EquipData[0,1], Player.EquipData[0,2], Player.EquipData[0,3], Player.EquipData[0,4], Player.EquipData[0,5], true);
		MyObjCtl.Scale(0.35f);
		MyObjCtl.GaugeType = -1;

		MyObject.SetActive(true);

		// キャッシュ作る前処理
		for (int i=0; i < Player.QUEST_MAX; i++)
		{
			// Clears booths and lines held over from the previous load.
			Destroy(QuestBooth[i]);
			for (int j=0; j<2; j++)
			{
				Destroy(QuestBoothLine[i,j]);
			}
		}
		
		// こっからがloadingでとめてた所から初期化
		for (int i = 0; i < Player.QUEST_MAX; i++)
		{
			// Skips unused quests and quests on other maps.
			if (QuestMaster.GetQuestUse(i) == 0) {
				continue;
			}
			if (QuestMaster.GetQuestMapId(i) != Player.QuestMapId) {
				continue;
			}
			

			// 座標取得
			if (i % 10 == 0) {
				// Yields on every id divisible by 10 that passes the filters, which spreads setup
				// over several frames.
				yield return 0;	// フレームスキップをなくす
			}

			Vector3 pos = QuestMaster.GetQuestPos(i);
			int boss = QuestMaster.GetBossId(i);

			// ブースターを追加
			if (boss < 0)
			{
				// Boss quests get the large booth.
				QuestBooth[i] = Instantiate(PrefabBoothS, pos, Quaternion.identity) as GameObject;
			}
			else
			{
				QuestBooth[i] = Instantiate(PrefabBoothL, pos, Quaternion.identity) as GameObject;
			}
			BoothController boothController = QuestBooth[i].GetComponent<BoothController>();
			QuestBooth[i].SetActive(true);

			// リリースフラグ判定
			if (Player.QuestRelease[i] == 1 || IsDebugRelease)
			{
				// A released booth shows open unless it is queued for an open animation. In that
				// case it starts closed so that _OpenQuestReleaseAnimation can open it.
				if ((i != ReleaseAnimation1 && i != ReleaseAnimation2) || IsDebugRelease)
				{
					boothController.Set(true);
				}
				else
				{
					boothController.Set(false);
				}
			}
			else
			{
				boothController.Set(false);
			}
			QuestBooth[i].transform.parent = this.QuestMap.transform;
					
			// ラインを追加し、ブースター同士に配置
			
			//-------------------
			QuestNextId[i,0] = QuestMaster.GetNextId1(i);
			QuestNextId[i,1] = QuestMaster.GetNextId2(i);

			// Example line: from (0,0) to (30,40), the midpoint is (15,20), the angle is
			// atan2(−40,−30) ≈ −126.9 degrees, and the x scale is the distance 50.
			for (int j = 0; j < 2; j++)
			{
				if (QuestNextId[i,j] >= 0)
				{// 次のクエストに設定されたポイント番号を見て、配置位置を調整
					// Links to quests on other maps get no line.
					if (QuestMaster.GetQuestMapId(i) != QuestMaster.GetQuestMapId(QuestNextId[i,j])) {
						continue;
					}

					Vector3 pos_back = QuestMaster.GetQuestPos(QuestNextId[i,j]);
					Vector3 line_pos = new Vector3((pos.x + pos_back.x) / 2, (pos.y + pos_back.y) / 2, -99.3f);

					QuestBoothLine[i,j] = Instantiate(PrefabPointLine, line_pos, Quaternion.identity) as GameObject;

					// 角度調整
					float angle = Mathf.Atan2(pos.y - pos_back.y, pos.x - pos_back.x) * 57.29578f;
					QuestBoothLine[i,j].transform.Rotate(0, 0, angle);
					QuestBoothLine[i,j].transform.SetLocalScaleX(Mathf.Sqrt((pos.x - pos_back.x) * (pos.x - pos_back.x) + (pos.y - pos_back.y) * (pos.y - pos_back.y)));
					QuestBoothLine[i,j].transform.parent = this.QuestMap.transform;
				}
			}
				
				// The remaining steps only create boss figures.
				if (boss < 0) {
					continue;
				}
				
				// Quests with a conte id get a grimoire figure while the boss is unbeaten.
				// "Grimoire" in its name is how PlayBossObjectAnimation picks that figure's clip.
				int conte_id = QuestMaster.GetConte(i);
				if (conte_id >= 0)
				{
					if (Player.QuestBoss[i] == 0)
					{// ボス初戦時は生成する
						BossObjectDic[i] = Instantiate(GrimoireObject, pos + new Vector3(0, 0, 0.1f), Quaternion.identity) as GameObject;
						BossObjectDic[i].transform.parent = QuestMap.transform;
						BossObjectDic[i].name = "GrimoireMapObject"+i;
						GrimoireVolumeController volume = BossObjectDic[i].GetComponent<GrimoireVolumeController>();
						volume.Set(0);
						Animation anim = BossObjectDic[i].transform.Find("Grimoire_Icon").animation;
						BossAnimDic[i] = anim;
					}
				}
				else
				{
					// デバッグボス全部湧かせる
					if(DebugBossRevivalFlag){
						// The debug revival switch marks every boss on this map unbeaten before
						// the figures are built.
						Player.QuestBoss[i]=0;
					}
					// ボス初戦時は生成する
					if (Player.QuestBoss[i] == 0 && i > 0)
					{
						// Type 0 is built at once from UiPc. Types 1 to 4 load their prefab
						// asynchronously and finish in a callback that stores the figure and its
						// idle animation.
						int boss_type = QuestMaster.GetEnemyType(i);
						if (boss_type == 0)
						{// 人型モンスターならば
							BossObjectDic[i] = Instantiate(UiPc, pos, Quaternion.identity) as GameObject;
							int variety = EnemyMaster.GetGender(boss);
							int hair_type = EnemyMaster.GetHairType(boss);
							int hair_color = EnemyMaster.GetHairColor(boss);
							int[] equip = EnemyMaster.GetEquip(boss);
							CharaEquipController objCtl = BossObjectDic[i].GetComponent<CharaEquipController>();
							objCtl.Set(variety,hair_type,hair_color,equip[0],equip[1],equip[2],equip[3],equip[4],equip[5],true);
							
							BossObjectDic[i].transform.parent = QuestMap.transform;
							BossObjectDic[i].transform.rotation = new Quaternion(0, 180, 0, 0);
							BossObjectDic[i].transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
							BossObjectDic[i].name = "BossMapObject"+i;
							
							// モンスターに待機モーションの再生をさせてDictionaryに
							Animation anim = BossObjectDic[i].transform.Find("TypeA 1").animation;
							anim.animation.Play("idle");
							BossAnimDic[i] = anim;
						}
						else if (boss_type == 1)
						{// 人型モンスター以外ならば、URL取得して動的生成
							AssetBundleManager.LoadLocalAsset("Resources/Objects/Boss/Prefabs/PrefabTypeB1", false, delegate(UnityEngine.Object asset, string url)
								{
									int hair_type = EnemyMaster.GetHairType(boss);
									int hair_color = EnemyMaster.GetHairColor(boss);
									int[] equip = EnemyMaster.GetEquip(boss);
									GameObject boss_inst = Instantiate(asset) as GameObject;
									boss_inst.transform.parent = QuestMap.transform;
									boss_inst.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
									BossObjectDic[i] = boss_inst;
									
									PartsController objCtl = boss_inst.GetComponent<PartsController>();
									int variety = EnemyMaster.GetGender(boss);
									objCtl.CharacterType = 1;
									objCtl.Set(variety,hair_type,hair_color,equip[0],equip[1],equip[2],equip[3],equip[4],equip[5], true);
									objCtl.DestroyAllEffect();
									objCtl.GaugeType = -1;
									
									BossObjectDic[i].name = "BossMapObject"+i;
									
									// モンスターに待機モーションの再生をさせてDictionaryに
									Animation anim = BossObjectDic[i].transform.Find("TypeB 1").animation;
									anim.animation.Play("idle");
									BossAnimDic[i] = anim;
								});
						}
						else if (boss_type == 2)
						{
							AssetBundleManager.LoadLocalAsset("Resources/Objects/Boss/Prefabs/PrefabTypeC1", false, delegate(UnityEngine.Object asset, string url)
								{
									int hair_type = EnemyMaster.GetHairType(boss);
									int hair_color = EnemyMaster.GetHairColor(boss);
									int[] equip = EnemyMaster.GetEquip(boss);
									GameObject boss_inst = Instantiate(asset) as GameObject;
									boss_inst.transform.parent = QuestMap.transform;
									boss_inst.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
									BossObjectDic[i] = boss_inst;
									
									PartsController objCtl = boss_inst.GetComponent<PartsController>();
									int variety = EnemyMaster.GetGender(boss);
									objCtl.CharacterType = 2;
									objCtl.Set(variety,hair_type,hair_color,equip[0],equip[1],equip[2],equip[3],equip[4],equip[5], true);
									objCtl.DestroyAllEffect();
									objCtl.GaugeType = -1;
									
									BossObjectDic[i].name = "BossMapObject"+i;
									
									// モンスターに待機モーションの再生をさせてDictionaryに
									Animation anim = BossObjectDic[i].transform.Find("TypeC 1").animation;
									anim.animation.Play("idle");
									BossAnimDic[i] = anim;
								});
						}
						else if (boss_type == 3)
						{
							AssetBundleManager.LoadLocalAsset("Resources/Objects/Boss/Prefabs/PrefabTypeD1", false, delegate(UnityEngine.Object asset, string url)
								{
									int hair_type = EnemyMaster.GetHairType(boss);
									int hair_color = EnemyMaster.GetHairColor(boss);
									int[] equip = EnemyMaster.GetEquip(boss);
									GameObject boss_inst = Instantiate(asset) as GameObject;
									boss_inst.transform.parent = QuestMap.transform;
									boss_inst.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
									BossObjectDic[i] = boss_inst;
									BossObjectDic[i].tag = null;
									
									PartsController objCtl = boss_inst.GetComponent<PartsController>();
									int variety = EnemyMaster.GetGender(boss);
									objCtl.CharacterType = 3;
									objCtl.Set(variety,hair_type,hair_color,equip[0],equip[1],equip[2],equip[3],equip[4],equip[5], true);
									objCtl.DestroyAllEffect();
									objCtl.GaugeType = -1;
									
									BossObjectDic[i].name = "BossMapObject"+i;
									
									// モンスターに待機モーションの再生をさせてDictionaryに
									Animation anim = BossObjectDic[i].transform.Find("TypeD 1").animation;
									anim.animation.Play("idle");
									BossAnimDic[i] = anim;
								});
						}
						else if (boss_type == 4)
						{
							AssetBundleManager.LoadLocalAsset("Resources/Objects/Boss/Prefabs/PrefabTypeE1", false, delegate(UnityEngine.Object asset, string url)
								{
									int hair_type = EnemyMaster.GetHairType(boss);
									int hair_color = EnemyMaster.GetHairColor(boss);
									int[] equip = EnemyMaster.GetEquip(boss);
									GameObject boss_inst = Instantiate(asset) as GameObject;
									boss_inst.transform.parent = QuestMap.transform;
									boss_inst.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
									BossObjectDic[i] = boss_inst;
									BossObjectDic[i].tag = null;
									
									PartsController objCtl = boss_inst.GetComponent<PartsController>();
									int variety = EnemyMaster.GetGender(boss);
									objCtl.CharacterType = 4;
									objCtl.Set(variety,hair_type,hair_color,equip[0],equip[1],equip[2],equip[3],equip[4],equip[5], true);
									objCtl.DestroyAllEffect();
									objCtl.GaugeType = -1;
									
									BossObjectDic[i].name = "BossMapObject"+i;
									
									// モンスターに待機モーションの再生をさせてDictionaryに
									Animation anim = BossObjectDic[i].transform.Find("TypeE 1").animation;
									anim.animation.Play("idle");
									BossAnimDic[i] = anim;
								});
						}
						// The position set below reads the entry the callbacks create, so it
						// relies on this wait having let them run.
						yield return StartCoroutine(AssetBundleManager.WaitRoutine());
						BossObjectDic[i].transform.position = new Vector3(pos.x, pos.y, pos.z + 9.0f);
					}
				}
			}

		// Animations stop once all figures exist, and the map is moved to the saved position.
		StopBossObjectAnimation();

		this.QuestMap.transform.position = Player.QuestMapPos;
	}

	private void EmptyApState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_EmptyApState(idx, loop, dlv));
	}
	private IEnumerator _EmptyApState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			if (loop == 0)
			{
				// The AP shortage dialog uses the front overlay and shows cancel plus one of two
				// top buttons.
				SetBlackOut(true, true);
				SePlay.Play(9);
				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_in");

				QuestDialogBtnMsg.SetActive(false);
				QuestDialogResult.SetActive(false);
				QuestDialogClearBonus.SetActive(false);
				QuestDialogOrb.SetActive(false);

				QuestDialogText1.SetActive(true);
				QuestDialogText1.GetComponent<TextMesh>().text = "APが不足しています";
				QuestDialogText2.SetActive(false);

				QuestDialogButton_TextInsert.SetActive(false);

				QuestDialogButtonCancel.SetActive(true);
				QuestDialogButtonTop.SetActive(true);
				// Holding either item 100000 or 100001 shows the item button; holding neither
				// shows the shop button.
				if (ItemMaster.GetItemNum(100000) > 0 || ItemMaster.GetItemNum(100001) > 0)
				{
					QuestDialogButtonItem.SetActive(true);
					QuestDialogButtonShop.SetActive(false);
				}
				else
				{
					QuestDialogButtonShop.SetActive(true);
					QuestDialogButtonItem.SetActive(false);
				}

				QuestDialogButtonRecv.SetActive(false);
				QuestDialogButtonGet.SetActive(false);
				QuestDialogButtonMake.SetActive(false);
				QuestDialogButtonCharge.SetActive(false);
				QuestDialogButtonDecide.SetActive(false);
			}
			
			GameObject clk = TutorialHook(Clicker.Get());
			
			// TUTORIAL
			if (clk == null)
				yield break;
			
			// Cancel returns to the quest window with the overlay behind it.
			if (clk == QuestDialogButtonCancel)
			{
				QuestDialogTop.animation.Play("Window_zoom_out");

				SePlay.Play(5);
				yield return new WaitForSeconds(0.3f);
				SetBlackOut(true,false);
				QuestDialogTop.SetActive(false);
				sm.PopState(idx);
				yield break;
			}
			if (clk == QuestDialogButtonTop)
			{
				// The same check sends the player to the item menu scene or to the shop scene.
				if (ItemMaster.GetItemNum(100000) > 0 || ItemMaster.GetItemNum(100001) > 0)
				{
					SceneChange("03_ItemMenu");
				}
				else
				{
					SceneChange("07_ShopItem");
				}
				yield break;
			}
		}
	}

	///////////////////////////////////
	// ■ 新キャラ追加状態
	///////////////////////////////////
	private void NewCharacterState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_NewCharacterState(idx, loop, dlv));
	}
	private IEnumerator _NewCharacterState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			if (loop == 0)
			{
				SetBlackOut(true, true);
				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_in");

				QuestDialogBtnMsg.SetActive(false);
				QuestDialogResult.SetActive(false);
				QuestDialogClearBonus.SetActive(false);
				QuestDialogOrb.SetActive(false);
				QuestDialogButtonTop.SetActive(false);
				QuestDialogButtonCancel.SetActive(true);

				QuestDialogText1.SetActive(true);
				QuestDialogText2.SetActive(false);
				// The text depends on CharacterNum: 1 or less gives the second-member message, and
				// anything above gives the third.
				if (Player.CharacterNum <= 1)
				{
					QuestDialogText1.GetComponent<TextMesh>().text = "２人目の仲間が合流しました";
				}
				else
				{
					QuestDialogText1.GetComponent<TextMesh>().text = "３人目の仲間が合流しました";
				}

				yield return new WaitForSeconds(0.5f);
				SePlay.Play(15);
			}
			
			GameObject clk = TutorialHook(Clicker.Get());
			
			// TUTORIAL
			if (clk == null)
				yield break;
			
			if (clk == QuestDialogButtonCancel)
			{
				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_out");

				yield return new WaitForSeconds(0.3f);
				// UiStatus is set to MAP so that a later return to this scene opens on the map.
				UiStatus = QuestUiStatus.MAP;
				SceneChange("01_12_MakingMovieCharacter2");
				yield break;
			}
		}
	}
	///////////////////////////////////
	// ■ 新マップ追加状態
	///////////////////////////////////
	private void NewMapDialogState(int idx, uint loop, System.Object dlv)
	{
		StartCoroutine(_NewMapDialogState(idx, loop, dlv));
	}
	private IEnumerator _NewMapDialogState(int idx, uint loop, System.Object dlv)
	{
		using (sm.Bind(idx))
		{
			if (loop == 0)
			{
				// Clears the flag on entry, so reloads after this do not show the dialog again.
				ReleaseNewMap = false;

				SetBlackOut(true, true);
				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_in");

				QuestDialogBtnMsg.SetActive(false);
				QuestDialogResult.SetActive(false);
				QuestDialogClearBonus.SetActive(false);
				QuestDialogOrb.SetActive(false);
				QuestDialogButtonTop.SetActive(false);
				QuestDialogButtonCancel.SetActive(true);

				QuestDialogText1.SetActive(false);
				QuestDialogText2.SetActive(true);
				QuestDialogText2.GetComponent<TextMesh>().text = "新マップが追加されました";
			}
			
			GameObject clk = TutorialHook(Clicker.Get());
			
			// TUTORIAL
			if (clk == null)
				yield break;
			
			// Closing pops back to the state underneath, which is MapState in the paths shown.
			if (clk == QuestDialogButtonCancel)
			{
				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_out");

				yield return new WaitForSeconds(0.3f);
				QuestDialogTop.SetActive(false);
				sm.PopState(idx);
				yield break;
			}
		}
	}


	/// <summary>
	/// Shows the first num outline stars, up to 8; num 3 shows stars 1 to 3 and hides 4 to 8.
	/// </summary>
	private void SetStarOff(int num)
	{
		if (num >= 1)
		{
			QuestWindowStar1Off.SetActive(true);
		}
		else
		{
			QuestWindowStar1Off.SetActive(false);
		}
		if (num >= 2)
		{
			QuestWindowStar2Off.SetActive(true);
		}
		else
		{
			QuestWindowStar2Off.SetActive(false);
		}
		if (num >= 3)
		{
			QuestWindowStar3Off.SetActive(true);
		}
		else
		{
			QuestWindowStar3Off.SetActive(false);
		}
		if (num >= 4)
		{
			QuestWindowStar4Off.SetActive(true);
		}
		else
		{
			QuestWindowStar4Off.SetActive(false);
		}
		if (num >= 5)
		{
			QuestWindowStar5Off.SetActive(true);
		}
		else
		{
			QuestWindowStar5Off.SetActive(false);
		}
		if (num >= 6)
		{
			QuestWindowStar6Off.SetActive(true);
		}
		else
		{
			QuestWindowStar6Off.SetActive(false);
		}
		if (num >= 7)
		{
			QuestWindowStar7Off.SetActive(true);
		}
		else
		{
			QuestWindowStar7Off.SetActive(false);
		}
		if (num >= 8)
		{
			QuestWindowStar8Off.SetActive(true);
		}
		else
		{
			QuestWindowStar8Off.SetActive(false);
		}
	}

	/// <summary>
	/// Shows filled stars up to num and hides every B overlay, so no star is left mid-animation.
	/// </summary>
	private void SetStar(int num)
	{
		// 星全キル
		if (num >= 1)
		{
			QuestWindowStar1A.SetActive(true);
			QuestWindowStar1B.SetActive(false);
		}
		else
		{
			QuestWindowStar1A.SetActive(false);
			QuestWindowStar1B.SetActive(false);
		}
		if (num >= 2)
		{
			QuestWindowStar2A.SetActive(true);
			QuestWindowStar2B.SetActive(false);
		}
		else
		{
			QuestWindowStar2A.SetActive(false);
			QuestWindowStar2B.SetActive(false);
		}
		if (num >= 3)
		{
			QuestWindowStar3A.SetActive(true);
			QuestWindowStar3B.SetActive(false);
		}
		else
		{
			QuestWindowStar3A.SetActive(false);
			QuestWindowStar3B.SetActive(false);
		}
		if (num >= 4)
		{
			QuestWindowStar4A.SetActive(true);
			QuestWindowStar4B.SetActive(false);
		}
		else
		{
			QuestWindowStar4A.SetActive(false);
			QuestWindowStar4B.SetActive(false);
		}
		if (num >= 5)
		{
			QuestWindowStar5A.SetActive(true);
			QuestWindowStar5B.SetActive(false);
		}
		else
		{
			QuestWindowStar5A.SetActive(false);
			QuestWindowStar5B.SetActive(false);
		}
		if (num >= 6)
		{
			QuestWindowStar6A.SetActive(true);
			QuestWindowStar6B.SetActive(false);
		}
		else
		{
			QuestWindowStar6A.SetActive(false);
			QuestWindowStar6B.SetActive(false);
		}
		if (num >= 7)
		{
			QuestWindowStar7A.SetActive(true);
			QuestWindowStar7B.SetActive(false);
		}
		else
		{
			QuestWindowStar7A.SetActive(false);
			QuestWindowStar7B.SetActive(false);
		}
		if (num >= 8)
		{
			QuestWindowStar8A.SetActive(true);
			QuestWindowStar8B.SetActive(false);
		}
		else
		{
			QuestWindowStar8A.SetActive(false);
			QuestWindowStar8B.SetActive(false);
		}
	}

	/// <summary>
	/// Plays the earn animation on star num (1 to 8) when its filled star is hidden. The sound
	/// plays only when an animation starts, so num 0, a value above 8 or an already-filled star
	/// stays silent.
	/// </summary>
	private void SetStarAnimation(int num, bool se_play)
	{
		switch (num)
		{
			case 1:
				if (!QuestWindowStar1A.activeSelf)
				{
					QuestWindowStar1A.SetActive(true);
					QuestWindowStar1B.SetActive(true);
					QuestWindowStar1A.animation.Play("04_01_02_star_set1");
					QuestWindowStar1B.animation.Play("04_01_02_star_set2");
				}
				else
				{
					se_play = false;
				}
				break;
			case 2:
				if (!QuestWindowStar2A.activeSelf)
				{
					QuestWindowStar2A.SetActive(true);
					QuestWindowStar2B.SetActive(true);
					QuestWindowStar2A.animation.Play("04_01_02_star_set1");
					QuestWindowStar2B.animation.Play("04_01_02_star_set2");
					
				}
				else
				{
					se_play = false;
				}
				break;
			case 3:
				if (!QuestWindowStar3A.activeSelf)
				{
					QuestWindowStar3A.SetActive(true);
					QuestWindowStar3B.SetActive(true);
					QuestWindowStar3A.animation.Play("04_01_02_star_set1");
					QuestWindowStar3B.animation.Play("04_01_02_star_set2");
					
				}
				else
				{
					se_play = false;
				}
				break;
			case 4:
				if (!QuestWindowStar4A.activeSelf)
				{
					QuestWindowStar4A.SetActive(true);
					QuestWindowStar4B.SetActive(true);
					QuestWindowStar4A.animation.Play("04_01_02_star_set1");
					QuestWindowStar4B.animation.Play("04_01_02_star_set2");
					
				}
				else
				{
					se_play = false;
				}
				break;
			case 5:
				if (!QuestWindowStar5A.activeSelf)
				{
					QuestWindowStar5A.SetActive(true);
					QuestWindowStar5B.SetActive(true);
					QuestWindowStar5A.animation.Play("04_01_02_star_set1");
					QuestWindowStar5B.animation.Play("04_01_02_star_set2");
					
				}
				else
				{
					se_play = false;
				}
				break;
			case 6:
				if (!QuestWindowStar6A.activeSelf)
				{
					QuestWindowStar6A.SetActive(true);
					QuestWindowStar6B.SetActive(true);
					QuestWindowStar6A.animation.Play("04_01_02_star_set1");
					QuestWindowStar6B.animation.Play("04_01_02_star_set2");
					
				}
				else
				{
					se_play = false;
				}
				break;
			case 7:
				if (!QuestWindowStar7A.activeSelf)
				{
					QuestWindowStar7A.SetActive(true);
					QuestWindowStar7B.SetActive(true);
					QuestWindowStar7A.animation.Play("04_01_02_star_set1");
					QuestWindowStar7B.animation.Play("04_01_02_star_set2");
					
				}
				else
				{
					se_play = false;
				}
				break;
			case 8:
				if (!QuestWindowStar8A.activeSelf)
				{
					QuestWindowStar8A.SetActive(true);
					QuestWindowStar8B.SetActive(true);
					QuestWindowStar8A.animation.Play("04_01_02_star_set1");
					QuestWindowStar8B.animation.Play("04_01_02_star_set2");
				}
				else
				{
					se_play = false;
				}

				break;
			default:
				se_play = false;
				break;
		}
		
		if (se_play)
		{
			SePlay.Play(25);
		}
	}

	/// <summary>
	/// Shows the warning window with the three-slots-left text; the 2 and 1 versions differ only in
	/// the count.
	/// </summary>
	private void OpenItemFull3Window()
	{
		ItemFullWindow.SetActive(true);
		ItemFullWindow.animation.Play("Window_zoom_in");
		ItemFullWindowText.GetComponent<TextMesh>().text = "あと３つで装備所持数がいっぱいになります。" 
														 + "いっぱいになると、\n新たに装備を獲得することができません";
	}
	
	private void OpenItemFull2Window()
	{
		ItemFullWindow.SetActive(true);
		ItemFullWindow.animation.Play("Window_zoom_in");
		ItemFullWindowText.GetComponent<TextMesh>().text = "あと２つで装備所持数がいっぱいになります。" 
														 + "いっぱいになると、\n新たに装備を獲得することができません";
	}
	
	private void OpenItemFull1Window()
	{
		ItemFullWindow.SetActive(true);
		ItemFullWindow.animation.Play("Window_zoom_in");
		ItemFullWindowText.GetComponent<TextMesh>().text = "あと１つで装備所持数がいっぱいになります。" 
														 + "いっぱいになると、\n新たに装備を獲得することができません";
	}
	
	private void OpenItemFullWindow()
	{
		ItemFullWindow.SetActive(true);
		ItemFullWindow.animation.Play("Window_zoom_in");
		ItemFullWindowText.GetComponent<TextMesh>().text = "装備所持数がいっぱいになりました。新たに獲得するためには、"
                                                         + "\nトランクで最大所持数を増やしていただくか、合成で所持数をへらして下さい";
	}

	/// <summary>
	/// Notice used when the card was refused because storage is full.
	/// </summary>
	private void OpenItemLostWindow()
	{
		ItemFullWindow.SetActive(true);
		ItemFullWindow.animation.Play("Window_zoom_in");
		ItemFullWindowText.GetComponent<TextMesh>().text = "装備所持数がいっぱいで獲得できませんでした。新たに獲得するためには、" 
														 + "\nトランクで最大所持数を増やしていただくか、合成で所持数をへらして下さい";
	}

	///////////////////////////
	/// シーン 変更前に呼ばれるメソッド
	///////////////////////////
	private void OnSceneChange()
	{
		// Releases the boss dictionaries before leaving the scene.
		CacheBossObject();
		BossObjectDic = null;
		BossAnimDic = null;
	}

	///////////////////////////
	/// シーン チェンジ
	///////////////////////////
	private void SceneChange(string scene_name, bool flag = false)
	{
		// Moves the transition background to z 50 before the base class performs the change.
		SceneChangeBg.transform.SetLocalPositionZ(50.0f);
		PerformSceneChange(scene_name, flag);
	}

	/// <summary>
	/// ボスのアニメーションを再生する所から始める
	/// </summary>
	private void PlayBossObjectAnimation()
	{
		// Acts only when the animations are currently stopped.
		if (!IsStopBossAnim) {
			return;
		}
		
		IsStopBossAnim = false;
		
		foreach (int boss_id in BossAnimDic.Keys)
		{
			// Grimoire figures have their own clip; every other boss plays idle.
			if (BossObjectDic[boss_id].name.IndexOf("Grimoire") >= 0){
				BossAnimDic[boss_id].Play("04_01_01_grimoire");
			}else{
				BossAnimDic[boss_id].Play("idle");
			}
			
		}
		
		// The player figure resumes idle with the common facial animation.
		MyObjCtl.Anime( "idle", "facial_common" );
	}

	/// <summary>
	/// ボスのアニメーションを止める所から始める
	/// </summary>
	private void StopBossObjectAnimation()
	{
		if (IsStopBossAnim) {
			return;
		}

		IsStopBossAnim = true;

		// Stops every boss animation and the player figure's animation.
		foreach (int boss_id in BossAnimDic.Keys)
		{
			BossAnimDic[boss_id].Stop();
		}

		MyObjCtl.AnimeStop();
	}

	/// <summary>
	/// Has an empty body; OnSceneChange and SceneClose call it.
	/// </summary>
	private void CacheBossObject()
	{
	}
	
	/// <summary>
	/// Any phase other than MAP collapses to QUEST, so a reload reopens the quest window.
	/// </summary>
	private void SceneClose()
	{
		ExtensionTransform.SetLocalPositionZ(SceneChangeBg.transform, 100.0f);
		if (UiStatus != QuestUiStatus.MAP)
		{
			UiStatus = QuestUiStatus.QUEST;
		}
		CacheBossObject();
	}

	/// <summary>
	/// Builds SkillList: for each character, each of the six equipment slots and each of three
	/// skills, it adds an entry unless the id is in 304–309, is -1, or needs a higher level than
	/// the slot's equipment level.
	/// </summary>
	private void QuestSkillCheck()
	{
		SkillList = new List<List<Dictionary<string,float>>>();

		for (int i=0; i<Player.CharacterNum; i++)
		{
			int equip_num = 0;
			
			int[,] card_id = CardMaster.GetEquipSkillId(i);
			
			int[,] card_level     = CardMaster.GetEquipSkillLevel(i);
			int[,] card_level_rate = GetEquipSkillRate(i);

			List<Dictionary<string, float>> equip_skill_list = new List<Dictionary<string, float>>();

			for (int j=0; j < 6; j++)
			{
				equip_num = Player.EquipLevel[i, j];
				
				for (int m = 0; m < 3; m++)
				{
					Dictionary<string, float> skill = new Dictionary<string, float>();
					skill["ID"] = card_id[j, m];
					// Ids 304 to 309 are dropped before any other field is read.
					if (card_id[j, m] >= 304 && card_id[j, m] <= 309) continue;
					skill["LEVEL"] = card_level[j, m];
					skill["RATE"] = card_level_rate[j, m];
					skill["NUM"] = SkillMaster.GetUseNum(card_id[j, m]);
					skill["VALUE"] = SkillMaster.GetValue((int)skill["ID"]);
					skill["TIMING"] = SkillMaster.GetTiming((int)skill["ID"]);
					skill["CATEGORY"] = SkillMaster.GetCategory((int)skill["ID"]);

					if (skill["ID"] == -1) continue;					// スキルが空データならリストに加えない
					// Example: a skill needing level 5 on equipment at level 3 is left out.
					if (equip_num < card_level[j, m]) continue;			// レベルが足りなければリストに加えない
					
					equip_skill_list.Add(skill);
				}
				
			}
			SkillList.Add(equip_skill_list);
		}
	}

	/// <summary>
	/// Adds (VALUE − 1) for every skill with id 141 to 144 across the party: values 1.2 and 1.1
	/// give a rate of 1.3, and no matching skill gives 1.0.
	/// </summary>
	private float CheckQuestSkillGold()
	{
		float rate = 1.0f;
		for (int i = 0; i< Player.CharacterNum; i++)
		{
			List<Dictionary<string, float>> skillList = SkillList[i];
			for (int j = 0; j < skillList.Count; j++)
			{
				Dictionary<string, float> dic = skillList[j];
				int id = (int)dic["ID"];
				if (id >= 141 && id <= 144)
				{
					float value = dic["VALUE"];
					rate += (value - 1);
				}
			}
		}
		return rate;
	}

	/// <summary>
	/// Same sum as the gold rate, over skills with id 137 to 140.
	/// </summary>
	private float CheckQuestSkillExp()
	{
		float rate = 1.0f;
		for (int i = 0; i< Player.CharacterNum; i++)
		{
			List<Dictionary<string, float>> skillList = SkillList[i];
			for (int j = 0; j < skillList.Count; j++)
			{
				Dictionary<string, float> dic = skillList[j];
				int id = (int)dic["ID"];
				if (id >= 137 && id <= 140)
				{
					float value = dic["VALUE"];
					rate += (value - 1);
				}
			}
		}
		return rate;
	}

	/// <summary>
	/// Takes the highest VALUE among skills with id 299 instead of a sum, and never drops below
	/// 1.0.
	/// </summary>
	private float CheckQuestSkillOrb()
	{
		float rate = 1.0f;
		for (int i = 0; i< Player.CharacterNum; i++)
		{
			List<Dictionary<string, float>> skillList = SkillList[i];
			for (int j = 0; j < skillList.Count; j++)
			{
				Dictionary<string, float> dic = skillList[j];
				int id = (int)dic["ID"];
				if (id == 299)
				{
					float value = dic["VALUE"];
					if (rate < value)
					{
						rate = value;
					}
				}
			}
		}
		return rate;
	}

	/// <summary>
	/// Highest VALUE among skills with id 300, with a floor of 1.0.
	/// </summary>
	private float CheckQuestSkillStone()
	{
		float rate = 1.0f;
		for (int i = 0; i< Player.CharacterNum; i++)
		{
			List<Dictionary<string, float>> skillList = SkillList[i];
			for (int j = 0; j < skillList.Count; j++)
			{
				Dictionary<string, float> dic = skillList[j];
				int id = (int)dic["ID"];
				if (id == 300)
				{
					float value = dic["VALUE"];
					if (rate < value)
					{
						rate = value;
					}
				}
			}
		}
		return rate;
	}

	/// <summary>
	/// Returns a six-by-three table of skill rates for one character's equipment. Empty slots and
	/// null rate strings give 0, and other strings are parsed as ints.
	/// </summary>
	public static int[,] GetEquipSkillRate(int character_id)
	{
		int[,] value = new int[6, 3];
		
		for (int i = 0; i < 6; i++)
		{
			int card_id = Player.EquipData[character_id, i];
			if (card_id < 0)
			{
				value[i, 0] = 0;
				value[i, 1] = 0;
				value[i, 2] = 0;
			}
			else
			{
				Dictionary<string, string> data = CardMaster.GetCardData(card_id);

				// スキル
				string str = data["skill1_rate"];
				if (str == null)
				{
					value[i, 0] = 0;
				}
				else
				{
					value[i, 0] = int.Parse(str);
				}

				str = data["skill2_rate"];
				if (str == null)
				{
					value[i, 1] = 0;
				}
				else
				{
					value[i, 1] = int.Parse(str);
				}

				str = data["skill3_rate"];
				if (str == null)
				{
					value[i, 2] = 0;
				}
				else
				{
					value[i, 2] = int.Parse(str);
				}
			}
		}

		return value;
	}
	
	/// <summary>
	/// Destroys the reward window one second after it starts to close, so its zoom-out can play
	/// first.
	/// </summary>
	private void DeleteWindow() {
		StartCoroutine(_DeleteWindow());
	}
	private IEnumerator _DeleteWindow() {
		yield return new WaitForSeconds(1.0f);
		if (WindowGetOrbUseItem != null)
		{
			Destroy(WindowGetOrbUseItem);
			WindowGetOrbUseItem = null;
		}
	}


	// TUTORIAL
	private void TutorialSubState(int idx, uint loop, System.Object dlv)
	{
		// During the tutorial, the area map, NEW and cancel buttons are hidden every tick.
		if (Player.IsTutorialEnd())
			return;
		
		QuestMapButtonAreaMap.SetActive(false);
		QuestMapButtonNew.SetActive(false);
		QuestWindowButtonCancel.SetActive(false);
	}
	
	/// <summary>
	/// After the tutorial, the click passes through unchanged. During it, a step with a hook
	/// decides, and a step without a hook swallows the click.
	/// </summary>
	private GameObject TutorialHook(GameObject clk = null)
	{
		if (Player.IsTutorialEnd())
			return clk;
		
		if (TutorialFunc.ContainsKey(Tutorial.Status))
			return TutorialFunc[Tutorial.Status](clk);
		
		return null;
	}

	// Use Lambda
	private void InitTutorialHook()
	{
		// Enter Quest
		TutorialFunc[TutorialStatus.NO_01_06] = ((GameObject clk) =>
		{
			// Locks the UI and points the arrow at quest 0's booth, then advances without passing
			// any click.
			Scroller.Invalid_all = true;
			TopMenuScript.Active(false);
			if (QuestWindowTop.activeSelf) 
			{ 
				QuestWindowButtonDecide.SetActive(false);
				QuestWindowButtonDecideOff.SetActive(true);
			}

			Vector3 pos = QuestBooth[0].transform.position;
			TutorialScript.Arrow(pos.x + 15.0f, pos.y - 10.0f, 0, 0.0f);
			
			Tutorial.Status ++;
			return null;
		});
		
		// Touch Booth
		TutorialFunc[TutorialStatus.NO_02_01] = ((GameObject clk) =>
		{
			// Only a click on quest 0's booth passes and moves to the next step.
			Scroller.Invalid_all = true;
			TopMenuScript.Active(false);
			if (clk == QuestBooth[0]) {
				TutorialScript.DelArrow();
				Tutorial.Status ++;
				return clk;
			}
			return null;
		});
		
		// Tutorial Quest Window
		TutorialFunc[TutorialStatus.NO_02_02] = ((GameObject clk) =>
		{
			// Forces the decide button on and points at it.
			TopMenuScript.Active(false);
			QuestWindowButtonDecide.SetActive(true);
			QuestWindowButtonDecideOff.SetActive(false);
			QuestWindowButtonAp.SetActive(false);
			
			TutorialScript.Arrow(50.0f, -80.0f, 0, 0.5f);
			
			Tutorial.Status ++;
			return null;
		});
		
		// Touch Quest Start Button
		TutorialFunc[TutorialStatus.NO_02_03] = ((GameObject clk) =>
		{
			// Only the decide button passes.
			TopMenuScript.Active(false);
			if (clk == QuestWindowButtonDecide) {
				Tutorial.Status ++;
				return clk;
			}
			return null;
		});
		
		// OFF OTHER GAMEOBJECT
		TutorialFunc[TutorialStatus.NO_02_04] = ((GameObject clk) =>
		{
			// Runs in BeforeExecQuestState and again in AfterExecQuestState after that state's
			// reset, so these fixed results survive. A DUMMY event takes the non-battle path, and
			// the step advances only once the card detail is up.
			TutorialScript.DelArrow();
			SelectedEventNo = QuestEvent.DUMMY;
			ResultGold = 0;
			ResultExp = 0;
			ResultCard = 8000;
			ResultItem = -1;
			ResultItemNum = 0;
			ResultProgress = 334;
			ResultBoss = -1;
			ResultBonus = -1;
			ResultClearFlag = false;
			if (ItemDetail.activeSelf) 
			{ 
				TutorialScript.Arrow(-150.0f, 95.0f, 0, 0.5f);
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Touch Window OK
		TutorialFunc[TutorialStatus.NO_02_05] = ((GameObject clk) =>
		{
			// Only the detail's cancel button passes.
			if (clk == ItemDetailButtonCancel)
			{
				TutorialScript.DelArrow();
				Tutorial.Status ++;
				return clk;
			}
			return null;
		});
		
		// Show Result Window
		TutorialFunc[TutorialStatus.NO_02_06] = ((GameObject clk) =>
		{
			// Shows the guide character with message 4.
			TutorialScript.DelArrow();
			Scroller.Invalid_all = true;
			TopMenuScript.Active(false);
			TutorialScript.Npc(true);
			TutorialScript.Message(4);

			Tutorial.Status ++;
			return null;
		});
		
		// Message 1
		TutorialFunc[TutorialStatus.NO_02_07] = ((GameObject clk) =>
		{
			// Each touch advances the message sequence.
			TutorialScript.DelArrow();
			if (Tutorial.isTouch)
			{
				Tutorial.isTouch = false;
				TutorialScript.Message(5);
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Message 2-1 Window Off
		TutorialFunc[TutorialStatus.NO_02_08] = ((GameObject clk) =>
		{
			// The next touch hides the guide and points at the menu button.
			if (Tutorial.isTouch)
			{
				Tutorial.isTouch = false;
				if (QuestWindowTop.activeSelf)
				{
					QuestWindowButtonDecide.SetActive(false);
					QuestWindowButtonDecideOff.SetActive(true);
				}
				TutorialScript.Npc(false);
				TutorialScript.Arrow(-200, 120, 0, 0.5f);
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Open Main Menu
		TutorialFunc[TutorialStatus.NO_02_09] = ((GameObject clk) =>
		{
			// Once the main menu opens, only the home button is left enabled and the arrow points
			// at it.
			TopMenuScript.Active(true);
			if (MainMenuObject.activeSelf)
			{
				MainMenuCtrl.ButtonCancel.SetActive(false);
				MainMenuCtrl.ButtonHomeOff.SetActive(false);
				MainMenuCtrl.ButtonQuestOff.SetActive(true);
				MainMenuCtrl.ButtonSynthesisOff.SetActive(true);
				MainMenuCtrl.ButtonEventOff.SetActive(true);
				MainMenuCtrl.ButtonShopOff.SetActive(true);
				MainMenuCtrl.ButtonArenaOff.SetActive(true);
				MainMenuCtrl.ButtonFriendOff.SetActive(true);
				MainMenuCtrl.ButtonOptionOff.SetActive(true);
				MainMenuCtrl.ButtonHome.SetActive(true);
				MainMenuCtrl.ButtonQuest.SetActive(false);
				MainMenuCtrl.ButtonSynthesis.SetActive(false);
				MainMenuCtrl.ButtonEvent.SetActive(false);
				MainMenuCtrl.ButtonShop.SetActive(false);
				MainMenuCtrl.ButtonArena.SetActive(false);
				MainMenuCtrl.ButtonFriend.SetActive(false);
				MainMenuCtrl.ButtonOption.SetActive(false);
				
				TutorialScript.Arrow(110, 40, 2, 0.5f);
				Tutorial.Status ++;
			}
			return null;
		});
		
		////////////////////////
		// 2回目クエスト
		
		// Enter Quest
		TutorialFunc[TutorialStatus.NO_04_01] = ((GameObject clk) =>
		{
			// Second tutorial run: locks the UI and disables decide until the next step.
			Scroller.Invalid_all = true;
			TopMenuScript.Active(false);
			if (QuestWindowTop.activeSelf) 
			{ 
				QuestWindowButtonDecide.SetActive(false);
				QuestWindowButtonDecideOff.SetActive(true);
			}
			
			Tutorial.Status ++;
			return null;
		});
		
		// Tutorial Quest Window
		TutorialFunc[TutorialStatus.NO_04_02] = ((GameObject clk) =>
		{
			// Enables decide, then jumps ahead to NO_04_05 and skips the steps in between.
			QuestWindowButtonDecide.SetActive(true);
			QuestWindowButtonDecideOff.SetActive(false);
			QuestWindowButtonAp.SetActive(false);
			
			TutorialScript.Npc(false);
			TutorialScript.Arrow(50.0f, -80.0f, 0, 0.3f);
			
			Tutorial.Status = TutorialStatus.NO_04_05;
			return null;
		});
		
		// Touch Quest Start Button
		TutorialFunc[TutorialStatus.NO_04_05] = ((GameObject clk) =>
		{
			// Only the decide button passes.
			if (clk == QuestWindowButtonDecide) {
				TutorialScript.DelArrow();
				Tutorial.Status ++;
				return clk;
			}
			return null;
		});
		
		// OFF OTHER GAMEOBJECT
		TutorialFunc[TutorialStatus.NO_04_06] = ((GameObject clk) =>
		{
			// Fixed results for this run: 550 gold and 334 progress. The step advances once the
			// gold dialog is showing.
			TutorialScript.DelArrow();
			SelectedEventNo = QuestEvent.DUMMY;
			ResultGold = 550;
			ResultExp = 0;
			ResultCard = -1;
			ResultItem = -1;
			ResultItemNum = 0;
			ResultProgress = 334;
			ResultBoss = -1;
			ResultBonus = -1;
			ResultClearFlag = false;
			if (QuestDialogTop.activeSelf)
			{ 
				TutorialScript.Arrow(40.0f, -70.0f, 0, 0.5f);
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Touch Window OK
		TutorialFunc[TutorialStatus.NO_04_07] = ((GameObject clk) =>
		{
			// Only the dialog's top button passes.
			Scroller.Invalid_all = true;
			TopMenuScript.Active(false);
			if (QuestWindowTop.activeSelf) 
			{ 
				QuestWindowButtonDecide.SetActive(false);
				QuestWindowButtonDecideOff.SetActive(true);
			}
			if (clk == QuestDialogButtonTop) {
				TutorialScript.DelArrow();
				Tutorial.Status ++;
				return clk;
			}
			return null;
		});
		
		// Show Result Window
		TutorialFunc[TutorialStatus.NO_04_08] = ((GameObject clk) =>
		{
			// Shows the guide character with message 8 over the window.
			TutorialScript.DelArrow();
			Scroller.Invalid_all = true;
			TopMenuScript.Active(false);
			if (QuestWindowTop.activeSelf) 
			{ 
				QuestWindowButtonDecide.SetActive(false);
				QuestWindowButtonDecideOff.SetActive(true);
			}
			TutorialScript.Npc(true);
			TutorialScript.Message(8);
			
			Tutorial.Status ++;
			return null;
		});
		
		// Message 2-1 Window Off
		TutorialFunc[TutorialStatus.NO_04_09] = ((GameObject clk) =>
		{
			// A touch hides the guide and points at the menu button.
			if (Tutorial.isTouch)
			{
				Tutorial.isTouch = true;
				if (QuestWindowTop.activeSelf)
				{
					QuestWindowButtonDecide.SetActive(false);
					QuestWindowButtonDecideOff.SetActive(true);
				}
				TutorialScript.Npc(false);
				TutorialScript.Arrow(-200, 120, 0, 0.5f);
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Open Main Menu
		TutorialFunc[TutorialStatus.NO_04_10] = ((GameObject clk) =>
		{
			// Same menu lock as the first run, with only home enabled.
			TopMenuScript.Active(true);
			if (MainMenuObject.activeSelf)
			{
				MainMenuCtrl.ButtonCancel.SetActive(false);
				MainMenuCtrl.ButtonSynthesisOff.SetActive(true);
				MainMenuCtrl.ButtonQuestOff.SetActive(true);
				MainMenuCtrl.ButtonShopOff.SetActive(true);
				MainMenuCtrl.ButtonArenaOff.SetActive(true);
				MainMenuCtrl.ButtonFriendOff.SetActive(true);
				MainMenuCtrl.ButtonEventOff.SetActive(true);
				MainMenuCtrl.ButtonOptionOff.SetActive(true);
				MainMenuCtrl.ButtonSynthesis.SetActive(false);
				MainMenuCtrl.ButtonQuest.SetActive(false);
				MainMenuCtrl.ButtonShop.SetActive(false);
				MainMenuCtrl.ButtonArena.SetActive(false);
				MainMenuCtrl.ButtonFriend.SetActive(false);
				MainMenuCtrl.ButtonEvent.SetActive(false);
				MainMenuCtrl.ButtonOption.SetActive(false);
				TutorialScript.Arrow(110, 40, 2, 0.5f);
				Tutorial.Status ++;
			}
			return null;
		});
		
		//////////////////////////
		// ボス戦
		
		// Open Quest Window
		TutorialFunc[TutorialStatus.NO_05_11] = ((GameObject clk) =>
		{
			// Boss run: locks the UI and points at the decide button.
			Scroller.Invalid_all = true;
			TopMenuScript.Active(false);
			TutorialScript.Arrow(50.0f, -80.0f, 0, 0.5f);
			Tutorial.Status ++;
			return null;
		});
		
		// Touch Quest Start Button
		TutorialFunc[TutorialStatus.NO_06_01] = ((GameObject clk) =>
		{
			// Only the decide button passes.
			if (clk == QuestWindowButtonDecide) 
			{
				TutorialScript.DelArrow();
				Tutorial.Status ++;
				return clk;
			}
			return null;
		});
		
		// OFF OTHER GAMEOBJECT
		TutorialFunc[TutorialStatus.NO_06_02] = ((GameObject clk) =>
		{
			// Forces a NORMAL event with 334 progress, which takes the non-battle path; only the
			// result dialog's top button passes.
			TutorialScript.DelArrow();
			SelectedEventNo = QuestEvent.NORMAL;
			ResultProgress = 334;
			if (clk == QuestDialogButtonTop) 
			{
				Tutorial.Status ++;
				return clk;
			}
			return null;
		});
		
		// Touch Window OK
		TutorialFunc[TutorialStatus.NO_06_03] = ((GameObject clk) =>
		{
			// Only the reward window's button passes, once that window exists.
			if (WindowGetOrbUseItem != null) 
			{
				GetWindowItemAndOrb script = WindowGetOrbUseItem.GetComponent<GetWindowItemAndOrb>();
				if(script!=null && clk == script.GetButton()){
					TutorialScript.DelArrow();
					Tutorial.Status ++;
					return clk;
				}
			}
			return null;
		});
		 
		// OFF OTHER GAMEOBJECT
		TutorialFunc[TutorialStatus.NO_06_04] = ((GameObject clk) =>
		{
			// Waits until the boss window has set UiStatus to BOSS.
			TutorialScript.DelArrow();
			Scroller.Invalid_all = true;
			TopMenuScript.Active(false);
			if(UiStatus != QuestUiStatus.BOSS)
				return null;
			
			Tutorial.Status ++;
			return clk;
		});
		
		// Wait PopUp Window
		TutorialFunc[TutorialStatus.NO_06_05] = ((GameObject clk) =>
		{
			// Keeps the boss decide button disabled until the boss effect ends, then shows message
			// 11.
			if (QuestWindowTop.activeSelf)
			{
				QuestBossButtonDecide.SetActive(false);
				QuestBossButtonDecideOff.SetActive(true);
			}
			if (QuestEffectBoss.activeSelf)
				return null;
			
			TutorialScript.Npc(true);
			TutorialScript.Message(11);
			Tutorial.Status ++;
			return clk;
		});
		
		// Message 0-2
		TutorialFunc[TutorialStatus.NO_06_06] = ((GameObject clk) =>
		{
			// A touch moves to message 12.
			if (Tutorial.isTouch)
			{
				Tutorial.isTouch = false;
				TutorialScript.Message(12);
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Message 0-3
		TutorialFunc[TutorialStatus.NO_06_07] = ((GameObject clk) =>
		{
			// A touch enables the boss decide button and points at it.
			if (Tutorial.isTouch)
			{
				Tutorial.isTouch = false;
				{
					QuestBossButtonDecide.SetActive(true);
					QuestBossButtonDecideOff.SetActive(false);
				}
				TutorialScript.Npc(false);
				TutorialScript.Arrow(50, -80, 0, 0.2f);
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Touch Boss Button
		TutorialFunc[TutorialStatus.NO_06_08] = ((GameObject clk) =>
		{
			// The boss decision sets up the tutorial allies before the click passes on.
			if (clk == QuestBossButtonDecide)
			{
				TutorialSetupHelperChara();
				Tutorial.Status ++;
				return clk;
			}
			return null;
		});
		
		// OFF OTHER GAMEOBJECT
		TutorialFunc[TutorialStatus.NO_06_09] = ((GameObject clk) =>
		{
			// Fixes the boss results and, once the map shows again, opens the guide with message
			// 13.
			TutorialScript.DelArrow();
			Scroller.Invalid_all = true;
			TopMenuScript.Active(false);
			SelectedEventNo = QuestEvent.BOSS;
			ResultGold = 0;
			ResultCard = -1;
			ResultItem = -1;
			ResultItemNum = -1;
			ResultBoss = 1;
			ResultBonus = -1;
			
			if (UiStatus == QuestUiStatus.MAP)
			{
				SetBlackOut(false,false);
				
				TutorialScript.Npc(true);
				TutorialScript.Message(13);
				
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Message 1-1 ... Window
		TutorialFunc[TutorialStatus.NO_06_10] = ((GameObject clk) =>
		{
			// Messages 14 to 19 advance one per touch while scrolling stays locked.
			Scroller.Invalid_all = true;
			if (Tutorial.isTouch)
			{
				Tutorial.isTouch = false;
				TutorialScript.Message(14);
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Message 1-2
		TutorialFunc[TutorialStatus.NO_06_11] = ((GameObject clk) =>
		{
			Scroller.Invalid_all = true;
			if (Tutorial.isTouch)
			{
				Tutorial.isTouch = false;
				TutorialScript.Message(15);
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Message 1-3
		TutorialFunc[TutorialStatus.NO_06_12] = ((GameObject clk) =>
		{
			Scroller.Invalid_all = true;
			if (Tutorial.isTouch)
			{
				Tutorial.isTouch = false;
				TutorialScript.Message(16);
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Message 1-4
		TutorialFunc[TutorialStatus.NO_06_13] = ((GameObject clk) =>
		{
			Scroller.Invalid_all = true;
			if (Tutorial.isTouch)
			{
				Tutorial.isTouch = false;
				TutorialScript.Message(17);
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Message 1-5
		TutorialFunc[TutorialStatus.NO_06_14] = ((GameObject clk) =>
		{
			Scroller.Invalid_all = true;
			if (Tutorial.isTouch)
			{
				Tutorial.isTouch = false;
				TutorialScript.Message(18);
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Message 1-6
		TutorialFunc[TutorialStatus.NO_06_15] = ((GameObject clk) =>
		{
			Scroller.Invalid_all = true;
			if (Tutorial.isTouch)
			{
				Tutorial.isTouch = false;
				TutorialScript.Message(19);
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Message 2-1
		TutorialFunc[TutorialStatus.NO_06_16] = ((GameObject clk) =>
		{
			// A touch opens the orb window showing the current count of the first orb kind.
			Scroller.Invalid_all = true;
			if (Tutorial.isTouch)
			{
				Tutorial.isTouch = false;
				SetBlackOut(true,true);
				sm.PushState(0, ResultItemOrOrbDialogState, null, new ResultItemOrOrbParam(100100, Player.Orb[0], false));
				TutorialScript.Npc(false);
				
				Tutorial.Status ++;
			}
			return null;
		});
		
		// Message 2-2 Window Off
		TutorialFunc[TutorialStatus.NO_06_17] = ((GameObject clk) =>
		{
			// Closing that window brings back the guide with message 20.
			Scroller.Invalid_all = true;
			if (WindowGetOrbUseItem != null)
			{
				GetWindowItemAndOrb script = WindowGetOrbUseItem.GetComponent<GetWindowItemAndOrb>();
				if(script !=null && clk == script.GetButton()){
					SetBlackOut(false,false);
					
					TutorialScript.Npc(true);
					TutorialScript.Message(20);
					
					Tutorial.Status ++;
					return clk;
				}
			}
			return null;
		});
		
		// Message Last
		TutorialFunc[TutorialStatus.NO_06_18] = ((GameObject clk) =>
		{
			// A final touch moves to END.
			Scroller.Invalid_all = true;
			if (Tutorial.isTouch)
			{
				Tutorial.isTouch = false;
				Tutorial.Status ++;
			}
			return null;
		});
		
		// CLOSE
		TutorialFunc[TutorialStatus.END] = (GameObject clk) =>
		{
			// Marks the tutorial finished, saves it and leaves for the post-tutorial loading
			// scene.
			Tutorial.Status ++;
			TopMenuScript.Active(true);
			Player.Tutorial = 6;
			Player.SaveTutorial();
			DataMgr.Save(0, null);
			QuestMapButtonAreaMap.SetActive(false);
			SceneChange("16_TutorialAfterLoading");
			return null;
		};
	}
	
	/// <summary>
	/// Sets up fixed allies for the tutorial boss fight: TeamNum1 becomes CharacterNum + 3, and ids
	/// 440, 399 and 441 fill roster slots 1 to 3. _BattleStart skips the helper fetch during the
	/// tutorial and places enemies from TeamNum1 onward, so with CharacterNum 1 these fill the
	/// slots between the player and the enemies.
	/// </summary>
	private void TutorialSetupHelperChara()
	{
		Battle.TeamNum1 = Player.CharacterNum + 3;
		QuestMaster.SetEnemyEquipBridge(440, 1, 0, true);
		QuestMaster.SetEnemyEquipBridge(399, 2, 0, true);
		QuestMaster.SetEnemyEquipBridge(441, 3, 0, true);
		Battle.VsComId[1] = 440;
		Battle.VsComId[2] = 399;
		Battle.VsComId[3] = 441;
	}

	
	private void OnGUI(){

		// Draws only in debug builds, and not after DEBUG-HIDE.
		if(!Const.IsDebugBuild() || isDebugHide) return;

		int btn_ct = 0;
		
		if(!isDebugOpen){
			// Simulates the back key for testing popups.
			if (GUI.Button(new Rect(0,0+(btn_ct++ *40),280,40), "ESC emurate")) {
				AppLifecycleComponent.ForceBackKey();
			}

			GUI.Button(new Rect(0,0+(btn_ct++ *40),400,40), "UiStatus="+UiStatus+", Tutorial="+Tutorial.Status);
			GUI.Button(new Rect(0,0+(btn_ct++ *40),280,40), "cur : "+sm.DebugCurState(0));
			GUI.Button(new Rect(0,0+(btn_ct++ *40),280,40), "prev: "+sm.DebugPrevState(0));

			if (GUI.Button(new Rect(0,0+(btn_ct++ *40),300,40), "Reboot:"+SceneBase.IsForceBoot)) {
				SceneBase.IsForceBoot=true;
			}
		}
		int btn_base_x = 0;
		int btn_base_y = 0;
		// Panel buttons sit on a grid of quarter-screen cells.
		int d_w=Screen.width/4;
		int d_h=Screen.height/4;
		btn_ct=0;

		string speed1 = DebugInstance.getDebugData("Speed-NoCache-SetupQuestMap");
		string speed2 = DebugInstance.getDebugData("Speed-Cache-SetupQuestMap");
		string speedAssetBundle = DebugInstance.getDebugData("AssetBundle-testAssetBundle");
		
		// Page 0 shows the data readout and the run switches.
		if(isDebugOpen && DebugPage ==0){
			
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height),string.Empty);
			
			guiStyle.fontSize = 20;
			guiStyle.normal.textColor = new Color(1,1,1,1.0f);//text-color-normal
			
			if(GUI.Button(new Rect(0,     0, Screen.width/2, d_h*3f) ,"DebugData\n"+
			                              "MemoryData:" + CheckMemory.GetMemoryDataString() + "\n"+
			                              "SpeedData 【NoCache-SetupQuestMap:"+speed1+"】\n"+
			                              "【Cache-SetupQuestMap:"+speed2+"】\n"+
			                              "SpeedData-testAssetBundle:"+speedAssetBundle+"\n"+
			                              "Screen Wide:"+Screen.width+" Height:"+Screen.height+"\n"+
			                              "DebugRelese:"+IsDebugRelease)){
				// Clicking the readout toggles the release switch and sets AP to 9999.
				IsDebugRelease = !IsDebugRelease;
				Player.NowAp = 9999;
				}
			
			
			btn_ct=0;btn_ct++;btn_ct++;btn_ct++;
			if(GUI.Button( new Rect(btn_base_x+d_w*0,btn_base_y+btn_ct*d_h,d_w,d_h) ,"DEBUG-NextPage")){
				DebugPage =1;
			}
			
			string button = "NoChange";
			// Shows the label for the current override, or NoChange when no override is set.
			if(DebugNextQuestResult >= 0){
				button=questModeName[(int)DebugNextQuestResult];
			}
			if(GUI.Button(new Rect(btn_base_x+d_w*1,btn_base_y+btn_ct*d_h,d_w/2,d_h) ,"NextQuest:\n"+button)){
				// Cycles the override DUMMY → NORMAL → LUCKY → ITEM → BATTLE → DUMMY.
				switch (DebugNextQuestResult) {
					case QuestEvent.DUMMY:
						DebugNextQuestResult = QuestEvent.NORMAL;
						break;
					case QuestEvent.NORMAL:
						DebugNextQuestResult = QuestEvent.LUCKY;
						break;
					case QuestEvent.LUCKY:
						DebugNextQuestResult = QuestEvent.ITEM;
						break;
					case QuestEvent.ITEM:
						DebugNextQuestResult = QuestEvent.BATTLE;
						break;
					case QuestEvent.BATTLE:
						DebugNextQuestResult = QuestEvent.DUMMY;
						break;
					default:
						break;
				}
			}
			
			// Toggles boss revival and reloads the scene, so _SetupQuestMap rebuilds with it
			// applied.
			if(GUI.Button(new Rect(btn_base_x+d_w*1.5f,btn_base_y+btn_ct*d_h,d_w/2,d_h) ,"BOSS-Revival")){
				DebugBossRevivalFlag=!DebugBossRevivalFlag;
				SceneChange("04_Quest");
			}
			
			// 全体EXP倍率
			GUI.Box(new Rect(btn_base_x+d_w*1+(d_w/2)*2, btn_base_y+btn_ct*d_h, d_w, d_h) ,string.Empty);
			GUI.Label(new Rect(btn_base_x+d_w*1+(d_w/2)*2, btn_base_y+btn_ct*d_h, d_w, d_h), "DebugExpMulti *"+DebugExpMulti);
			// Experience multiplier for battle runs, from 1 to 100.
			DebugExpMulti = GUI.HorizontalSlider(new Rect(btn_base_x+d_w*1+(d_w/2)*2, btn_ct*d_h+d_h/1.5f, d_w, d_h), DebugExpMulti, 1.0f, 100.0f);
			
			// Toggles the release switch, unlocks map 3, fills stones, AP and Wp, and reloads the
			// scene.
			if(GUI.Button(new Rect(btn_base_x+d_w*3,btn_base_y+btn_ct*d_h,d_w/2,d_h) ,"QUEST-Debug")){
				IsDebugRelease = !IsDebugRelease;
				Player.QuestReleaseMap = 3;
				Player.Stone = 999;
				Player.MaxAp = 9999;
				Player.NowAp = 9999;
				Player.Wp[0] = 9999;
				Player.Wp[1] = 9999;
				Player.Wp[2] = 9999;
				SceneChange("04_Quest");
			}
			
		}else if(isDebugOpen && DebugPage ==1){
			// Page 1 has three columns of equipment text fields, one column per enemy.
			for (int i=0; i<3; i++) {
				btn_ct=0;
				int cul = i*d_w;
				
				GUI.Button(new Rect(cul+0*d_w/2,btn_base_y,d_w/2,d_h/2) ,"e"+i+" W:"+D_enemyEquip_W[i]);
				D_enemyEquip_W[i] = GUI.TextField(new Rect(cul+1*d_w/2,btn_base_y,d_w/2,d_h/2) ,string.Empty+D_enemyEquip_W[i]);
				btn_ct++;
				GUI.Button(new Rect(cul+0*d_w/2,btn_base_y+btn_ct*d_h/2,d_w/2,d_h/2) ,"e"+i+" S:"+D_enemyEquip_S[i]);
				D_enemyEquip_S[i] = GUI.TextField(new Rect(cul+1*d_w/2,btn_base_y+btn_ct*d_h/2,d_w/2,d_h/2) ,string.Empty+D_enemyEquip_S[i]);
				btn_ct++;
				GUI.Button(new Rect(cul+0*d_w/2,btn_base_y+btn_ct*d_h/2,d_w/2,d_h/2) ,"e"+i+" A:"+D_enemyEquip_A[i]);
				D_enemyEquip_A[i] = GUI.TextField(new Rect(cul+1*d_w/2,btn_base_y+btn_ct*d_h/2,d_w/2,d_h/2) ,string.Empty+D_enemyEquip_A[i]);
				btn_ct++;
				GUI.Button(new Rect(cul+0*d_w/2,btn_base_y+btn_ct*d_h/2,d_w/2,d_h/2) ,"e"+i+" H:"+D_enemyEquip_H[i]);
				D_enemyEquip_H[i] = GUI.TextField(new Rect(cul+1*d_w/2,btn_base_y+btn_ct*d_h/2,d_w/2,d_h/2) ,string.Empty+D_enemyEquip_H[i]);
				btn_ct++;
				GUI.Button(new Rect(cul+0*d_w/2,btn_base_y+btn_ct*d_h/2,d_w/2,d_h/2) ,"e"+i+" F:"+D_enemyEquip_F[i]);
				D_enemyEquip_F[i] = GUI.TextField(new Rect(cul+1*d_w/2,btn_base_y+btn_ct*d_h/2,d_w/2,d_h/2) ,string.Empty+D_enemyEquip_F[i]);
				btn_ct++;
				GUI.Button(new Rect(cul+0*d_w/2,btn_base_y+btn_ct*d_h/2,d_w/2,d_h/2) ,"e"+i+" AC:"+D_enemyEquip_AC[i]);
				D_enemyEquip_AC[i] = GUI.TextField(new Rect(cul+1*d_w/2,btn_base_y+btn_ct*d_h/2,d_w/2,d_h/2) ,string.Empty+D_enemyEquip_AC[i]);
			}
			
			
			btn_ct=0;btn_ct++;btn_ct++;btn_ct++;
			// On this page the button closes the panel and restores menu input.
			if(GUI.Button( new Rect(btn_base_x+d_w*0,btn_base_y+btn_ct*d_h,d_w,d_h) ,"DEBUG-NextPage")){
				isDebugOpen      = false;
				DebugPage        = 0;
				MainMenuController.InputActive = true;
				SetBlackOut(false,false);
			}
			// Cycles the preset index, wrapping at D_EquipSet.Length.
			if(GUI.Button(new Rect(btn_base_x+d_w*1,btn_base_y+btn_ct*d_h,d_w,d_h) ,"ChangeSet:"+D_EquipSetNumber)){
				D_EquipSetNumber++;
				if(D_EquipSet.Length <=D_EquipSetNumber){
					D_EquipSetNumber=0;
				}
			}
			// Copies the chosen preset into the text fields for all three enemies.
			if(GUI.Button(new Rect(btn_base_x+d_w*2,btn_base_y+btn_ct*d_h,d_w,d_h) ,"EquipSet:"+D_EquipSetNumber)){
				for (int i=0; i<3; i++) {
					D_enemyEquip_W[i]  = string.Empty+D_EquipSet[D_EquipSetNumber][i][0];
					D_enemyEquip_S[i]  = string.Empty+D_EquipSet[D_EquipSetNumber][i][1];
					D_enemyEquip_A[i]  = string.Empty+D_EquipSet[D_EquipSetNumber][i][2];
					D_enemyEquip_H[i]  = string.Empty+D_EquipSet[D_EquipSetNumber][i][3];
					D_enemyEquip_F[i]  = string.Empty+D_EquipSet[D_EquipSetNumber][i][4];
					D_enemyEquip_AC[i] = string.Empty+D_EquipSet[D_EquipSetNumber][i][5];
				}
			}
		}else {
			
			// While closed, two buttons open the panel or hide it.
			btn_ct=0;btn_ct++;btn_ct++;
			if(GUI.Button( new Rect(btn_base_x+d_w*0,btn_base_y+btn_ct*d_h,d_w,d_h) ,"DEBUG-OPEN ")){
				isDebugOpen      = true;
				MainMenuController.InputActive = false;
				SetBlackOut(true,true);
			}

			btn_ct=0;btn_ct++;btn_ct++;btn_ct++;
			if(GUI.Button( new Rect(btn_base_x+d_w*0,btn_base_y+btn_ct*d_h,d_w,d_h) ,"DEBUG-HIDE ")){
				isDebugHide = true;
			}
		}
	}
	
	/// <summary>
	/// クエストウィンドウ引数
	/// </summary>
	internal class QuestWindowParam {
		/// <summary>
		/// -1 keeps the current SelectQuestId, which _QuestWindowState uses when resuming after a
		/// reload.
		/// </summary>
		public int selectId = -1;
		/// <summary>
		/// Whether the window slides in when it opens.
		/// </summary>
		public bool useAnim;
		
		public QuestWindowParam() {
			
		}
		
		public QuestWindowParam(int select_id, bool use_anim)
		{
			this.selectId = select_id;
			this.useAnim = use_anim;
		}
	}

	/// <summary>
	/// 確認ダイアログ引数
	/// </summary>
	internal class DialogParam {
		public string txt = "";
		public int type;
		public string txt2 = "";
		public string btnTxt;
		/// <summary>
		/// -1 keeps the button's character size, because _DialogState applies only positive sizes.
		/// </summary>
		public int btnTxtSz = -1;

		/// <summary>
		/// Button layouts read by _DialogState.
		/// </summary>
		public const int BUTTON_TYPE_BOTH = 0;
		public const int BUTTON_TYPE_TOP = 1;
		public const int BUTTON_TYPE_CANCEL = 2;
		
		public DialogParam(string txt, int type){
			this.txt = txt;
			this.type = type;
		}
		
		public DialogParam(string txt, int type, string btn_txt){
			this.txt = txt;
			this.type = type;
			this.btnTxt = btn_txt;
		}
		
		public DialogParam(string txt, int type, string btn_txt, int sz){
			this.txt = txt;
			this.type = type;
			this.btnTxt = btn_txt;
			this.btnTxtSz = sz;
		}
	}

	/// <summary>
	/// カード詳細引数データ
	/// </summary>
	internal class ParameterDetailParam {
		public int cardId = -1;
		/// <summary>
		/// Whether to show a capacity or lost notice with the card detail.
		/// </summary>
		public bool isTxtOn;
		/// <summary>
		/// Shows the lost notice in place of the free-slot warnings.
		/// </summary>
		public bool isLostOn;
		public ParameterDetailParam(int card_id, bool text_on, bool lost_on) {
			this.cardId = card_id;
			this.isTxtOn = text_on;
			this.isLostOn = lost_on;
		}
	}
	
	internal class ResultItemOrOrbParam
	{
		public int itemId;
		public int itemNum;
		/// <summary>
		/// Passed to the reward window to mark the reward as a clear bonus.
		/// </summary>
		public bool isClearBonus;
		
		public ResultItemOrOrbParam(int item_id, int item_num, bool is_clear_bonus) {
			this.itemId = item_id;
			this.itemNum = item_num;
			this.isClearBonus = is_clear_bonus;
		}
	}
}
