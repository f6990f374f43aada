/*
 * Runs one battle scene as a chain of states on the scene's StateMachine. Start creates the
 * machine and pushes InitState, and Update ticks it every frame. Most states start a coroutine
 * inside sm.Bind(idx); each does its setup on loop 0 and moves on with PushState, ReplaceState or
 * PopState. The flow is: loading screen with a random tip, appearance (with an optional boss
 * movie), start banner and arena modifiers, a fixed-step main loop driving BattleLogic, finish
 * effects, then a result chain chosen by Player.Menu. Static fields carry setup and results
 * between scenes, and SceneChange clears the helper data on the way out.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jp.co.quaronex;
using jp.co.quaronex.common;

//=============================================================================
//
// Battle.cs
// バトルシーン
//
//=============================================================================
public class Battle : SceneBase {

	///	<summary>デバッグ表示FPS頻度</summary>
	private	const float		DEBUG_FPS_INTERVAL		= 0.5f;

	///	<summary>スキップループ回数</summary>
	public	const int		SKIP_LOOP_CNT			= 7;

	/// <summary>Enemy member type</summary>
	public	const int		ENEMY_MEMBER			= 0;
	/// <summary>Enemy com type</summary>
	public	const int		ENEMY_COM				= 1;
	/// <summary>Enemy boss type</summary>
	public	const int		ENEMY_BOSS				= 2;

	/// <summary>
	/// Scene objects assigned in the Unity inspector. The states below switch them on and off with
	/// SetActive to build each screen.
	/// </summary>
	public GameObject WLoading1;
	public GameObject WLoading2;
	public GameObject LoadingText;
	public GameObject BattleStart;
	public GameObject BattleMenu;
	public GameObject BattleUiButtonSkip;
	public GameObject BattleUiButtonSkipOff;
	public GameObject BattleUiButtonItem;
	public GameObject BattleUiButtonItemOff;
	public GameObject BattleUiPotion;
	public GameObject BattleUiResultWin;
	public GameObject BattleUiResultLose;
	public GameObject BattleExp1;
	public GameObject BattleExp2;
	public GameObject BattleExp3;
	public GameObject BattlePoint;
	public GameObject BattleGrimoire;
	public GameObject BattleGrimoireIcon;
	public GameObject BattleGrimoireVolume;
	public GameObject BattleGrimoireBlackOut;
	public GameObject BattleGrimoireWindow;
	public GameObject BattleGrimoireWindowSynthesis;
	public GameObject BattleGrimoireWindowRankUp;
	public GameObject BattleGrimoireWindowMessage;
	public GameObject BattleGrimoireWindowMessage2;
	public GameObject BattleGrimoireWindowItem;
	public GameObject BattleGrimoireWindowItemChange;
	public GameObject WindowTop;
	public GameObject WindowFrame;
	public GameObject WhiteOut;
	public GameObject HelperCntTop;
	public GameObject HelperBuddyCntText;
	public GameObject HelperFriendCntText;
	public GameObject ScriptRoot;

	/// <summary>小バトルテクスチャ使用？</summary>
	public static bool IsSmallTex = false;
	/// <summary>勝利か？</summary>
	public static bool BattleResultWin;
	/// <summary>バトル数</summary>
	public static int BattleNum = 2;
	/// <summary>自チームのチーム数</summary>
	public static int TeamNum1 = 1;
	/// <summary>敵チームのチーム数</summary>
	public static int TeamNum2 = 1;
	/// <summary>敵チームのURLリストID</summary>
	public static int[] VsComId = new int[20];
	/// <summary>背景タイプ</summary>
	public static int BgType;
	///	<summary>前フレーム時刻[秒]</summary>
	private	float			LastFrameSec;
	/// <summary>獲得battlePts</summary>
	public static int GetBattlePts = 0;
	/// <summary>負け時の獲得battlePts</summary>
	public static int GetBattleLosePts = 0;
	
	/// <summary>
	/// Reset to 0 in InitState on every battle.
	/// </summary>
	public static int CounterEnd = 0;
	/// <summary>
	/// Set by the skip button. While true, BattleMainState runs up to SKIP_LOOP_CNT logic steps per
	/// tick and ignores further button clicks. It is static, so InitState and the end of the battle
	/// both clear it.
	/// </summary>
	public static bool IsSkip = false;
	private bool isUpdating = false;
	private BattleLogic logic = null;
	private BattleMovie movie = null;

	/// <summary>アリーナ：Win獲得ポイント</summary>
	public static int AllArenaWinPoint = 0;
	/// <summary>アリーナ：Lose素獲得ポイント</summary>
	public static int AllArenaLosePoint = 0;
	/// <summary>アリーナ：Lose獲得ポイント係数</summary>
	public static float LosePointAlpha = 0.0f;
	/// <summary>
	/// Fetched in InitState loop 1 and shared by the arena result and the weekly event point count.
	/// </summary>
	private BattlePointCounter battlePointCounter;

	public bool IsOutBattleExpCalled = false;
	/// <summary>カウントアップ対象の獲得経験値</summary>
	public static int ResultTotalAchieve;
	/// <summary>カウントアップ対象物（アリーナは獲得ポイント）</summary>
	public static int ResultAchieveNum;
	/// <summary>
	/// Set only when character 0 gains a level in ExpCountUpState. It decides whether LevelUpState
	/// follows, and LevelUpState clears it.
	/// </summary>
	private bool ResultLevelUp;
	/// <summary>
	/// Grows on each arena win and returns to 0 on a loss. The point counter receives it only under
	/// the Grandprix rule.
	/// </summary>
	public static int StreakWins = 0;

	/// <summary>今回の敵タイプは通常？</summary>
	public static int EnemyType = ENEMY_MEMBER;
	/// <summary>アリーナ：対戦相手ID(member)</summary>
	public static int ArenaMemberId = -1;
	/// <summary>アリーナ：対戦相手ID(com)</summary>
	public static int ArenaMemberComId = -1;

	/// <summary>今回のbattlePts</summary>
	public static int StartBP;

	/// <summary>バトル中に使ったポーションの数。この数を使ってサーバデータを整理する</summary>
	int UsedPotionNum;

	/// <summary>
	/// Time the loading screen appeared. InitState keeps the screen up until more than 3 seconds
	/// have passed since then.
	/// </summary>
	private float PoolTime = 0.0f;
	/// <summary>
	/// Shown in the result panels. ArenaBattleEnd and SceneChange zero both helper counts so they
	/// don't carry into the next battle.
	/// </summary>
	public static int HelperBuddyCnt = 0;
	public static int HelperFriendCnt = 0;

	/// <summary>共闘リストID</summary>
	public static List<int> HelperPidList = null;

	// ------------------------------------ Tipsリスト

	static List<string>		TipsLst		= new List<string>();

	/// <summary>
	/// Tipsリストデータのセット
	/// </summary>
	public static void SetTipsData(string src) {

		// 綺麗にする
		TipsLst.Clear();

		// Entries are comma separated, trimmed, and blank ones are dropped; for example "a, ,b"
		// gives ["a","b"]. InitState picks a tip with a modulo on TipsLst.Count, so it expects at
		// least one entry.
		string[] tbs = src.Split(',');
		for( int i = 0 ; i < tbs.Length ; i++ ){

			string s = tbs[i].Trim();
			if( s.Length <= 0 ){
				continue;
			}

			TipsLst.Add(s);
		}
	}

	// ------------------------------------ バトル速度調整用

	///	<summary>バトル1フレームの時間[秒]</summary>
	private	float			UNIT_FRAME_SEC			= 0.0625f;

	// ------------------------------------ デバッグ用

	///	<summary>フレームレートカウント開始時刻[秒]</summary>
	private	float			FpsPoolTime;

	/// <summary>フレームレートカウント</summary>
	private	int				FpsCnt;

	/// <summary>デバッグフレームレート（ゾーンフレームレートの参考として）[fps]</summary>
	private float DebugFps = 0.0f;

	///	<summary>デバッグ表示番号（GUI表示を切り替えたい時）</summary>
	private	int				mDbgDispNo		= 0;
		
	/// <summary>
	/// デバッグ用ＧＵＩ描画
	/// </summary>
	void OnGUI() {

		// The overlay is drawn only in debug builds.
		if ( Const.IsDebugBuild() == false ) {
			return;
		}
	
		// Each row is one twentieth of the screen height, and number_y++ stacks the rows; at 800
		// px tall the rows sit at y 0, 40 and 80.
		int button_y	= Screen.height / 20;
		int number_y	= 0;

		GUI.Button( new Rect(0, number_y++ * button_y, 120, button_y), "FPS [ " + (int)DebugFps + " ]" );
		GUI.Button( new Rect(0, number_y++ * button_y, 120, button_y), "cur : " + sm.DebugCurState(0) );
		GUI.Button( new Rect(0, number_y++ * button_y, 120, button_y), "prev: " + sm.DebugPrevState(0) );
		
		if(logic != null)	logic.DebugGui();
	}

	// ------------------------------------ Unityイベントハンドラ

	/// <summary>
	/// [Unityイベントハンドラ] オブジェクトのAwake時
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// The battle render rate is set here and again in BattleMainState. _FinishBattleState sets
		// it back to Const.DEFAULT_RENDER_FPS.
		Application.targetFrameRate = Const.BATTLE_RENDER_FPS;
	}

	/// <summary>
	/// [Unityイベントハンドラ] Startの直前に1度だけ起こる
	/// </summary>
	void Start() {

		// デバッグ用フレームレートカウント開始時刻
		FpsPoolTime = Time.realtimeSinceStartup;

		Player.SetHistory(Application.loadedLevelName, false);

		// チュートリアル未完了ならログを送る
		if (!Player.IsTutorialEnd(false)) {
			// The tutorial log is sent with a null callback and is not awaited.
			APIConnecter conn = APIConnecter.Create(Const.HOUND_API_TUTORIAL_LOG);
			conn.AddField("pid", Player.Pid);
			conn.AddField("tutorial_no", (int)Tutorial.Status);
			StartCoroutine(conn.connect(null));
		}
		
		// Every state is pushed on slot 0, and InitState is the first one.
		sm = new StateMachine(2, 10);
		sm.PushState(0, InitState);
	}

	/// <summary>
	/// [Unityイベントハンドラ] 毎フレーム処理
	/// </summary>
	void Update()
	{
		
		if ( Const.IsDebugBuild() ) {
			
			// Frames are counted and divided by the elapsed real time every DEBUG_FPS_INTERVAL
			// seconds; 30 frames in 0.5 s shows 60.
			FpsCnt++;

			// デバッグ表示FPS頻度以上の時間が経過しているなら
			float	deltaTime		= Time.realtimeSinceStartup - FpsPoolTime;
			if ( deltaTime >= DEBUG_FPS_INTERVAL ) {
				DebugFps		= ((float)FpsCnt / (deltaTime));

				// 情報リセット
				FpsPoolTime		= Time.realtimeSinceStartup;
				FpsCnt			= 0;
			}
		}
		
		// Runs whichever states are current, so Start must have created sm first.
		sm.UpdateAll();
	}

	/// <summary>
	/// [Unityイベントハンドラ] OnDisable
	/// </summary>
	void OnDisable() {

		// データをクリアしとこ（余計なメモリを喰わないように）
		BattleData.ClearBridgeData();
	}
	
	// ------------------------------------ 状態処理
	
	private	void InitState(int idx, uint loop, object dlv)
	{
		// Each state that needs to wait follows this pattern: the plain method the machine calls
		// only starts the coroutine that does the work.
		StartCoroutine(_InitState(idx, loop, dlv));
	}

	private	IEnumerator _InitState(int idx, uint loop, object dlv)
	{
		using( sm.Bind(idx) ) {
			
			// First call: covers the scene with the loading screen and a random tip, and records
			// the time for the 3-second minimum.
			if ( loop == 0 ) {
				
				SceneChangeBg.SetActive(true);

				WLoading1.SetActive(true);
				WLoading2.SetActive(true);
				LoadingText.SetActive(true);
				// Range(0,1000) is folded onto the list; with 3 tips a roll of 742 gives index 1.
				int tips_no	= UnityEngine.Random.Range(0,1000) % TipsLst.Count;
				LoadingText.GetComponent<TextMesh>().text = TipsLst[tips_no];
				PoolTime = Time.realtimeSinceStartup;
			}
			else if ( loop == 1 ) {
				
				// These statics survive from earlier battles, so they are reset before BattleLogic
				// is set up.
				IsSkip = false;

				isUpdating = false;
				CounterEnd = 0;
			
				logic	= ScriptRoot.GetSafeComponent<BattleLogic>();
				movie	= ScriptRoot.GetSafeComponent<BattleMovie>();

				// The skip and item buttons stay hidden until StartBattleState shows them.
				BattleUiButtonSkip.SetActive(false);
				BattleUiButtonSkipOff.SetActive(false);
				
				int potion_num = ItemMaster.GetItemNum( Const.ITEM_HP );
				var	potionController = BattleUiPotion.GetComponent<BattlePotionController>();
				potionController.Set( potion_num );
				BattleUiButtonItem.SetActive(false);
				BattleUiButtonItemOff.SetActive(false);

				// The WP limit applies only in the arena, and only when WpLimit is 0 or more.
				var is_wp_limit = false;
				if ( Player.Menu == Player.MENU_ARENA ) {
					if ( Arena.SelectInfo.WpLimit >= 0 ) {
						is_wp_limit = true;
					}
				}

				// Event quests pass their own background asset paths and never use the WP limit.
				if ( Player.Menu == Player.MENU_DAILY_EVENT_QUEST || Player.Menu == Player.MENU_WEEKLY_EVENT_QUEST )
				{
					var bg_pathes = EventQuestMaster.GetBgAssetPathes();

					yield return StartCoroutine(logic.Init(BattleNum, TeamNum1, TeamNum2, VsComId, false, Battle.BgType, bg_pathes));
				}
				else
				{
					yield return StartCoroutine(logic.Init(BattleNum, TeamNum1, TeamNum2, VsComId, is_wp_limit, Battle.BgType));
				}

				// The counters are cached here for the result states that follow.
				expCounters[0] = BattleExp1.GetComponent<ExpCounter>();
				expCounters[1] = BattleExp2.GetComponent<ExpCounter>();
				expCounters[2] = BattleExp3.GetComponent<ExpCounter>();
				battlePointCounter = BattlePoint.GetComponent<BattlePointCounter>();
			}
			else if ( loop == 2 ) {
				// バトルハンドが挟まる時間を確保する
				yield return StartCoroutine( AssetBundleManager.WaitRoutine() );
			}
			else if(loop >= 3) {
				// Each later call checks the time again. The loading screen only gives way to
				// AppearState after more than 3 s in total.
				if (Time.realtimeSinceStartup - PoolTime > 3)
				{
					WLoading1.SetActive(false);
					WLoading2.SetActive(false);
					LoadingText.SetActive(false);
					sm.PushState(idx, AppearState);
				}
			}
		}
	}
	
	// バトル出現
	private	void AppearState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_AppearState(idx, loop, dlv));
	}

	private	IEnumerator _AppearState(int idx, uint loop, object dlv)
	{
		using( sm.Bind(idx) ) {
			if (loop == 0) {
				
				// By default this state fades in itself and plays BGM 3. Boss quests change both
				// below.
				bool is_fadein = true;
				int bgm_index = 3;

				// ボス出現演出
				if( Player.Menu == Player.MENU_QUEST && Quest.ResultBoss == 1 ) {
					bgm_index = 4;

					int contId = QuestMaster.GetConte( Quest.SelectQuestId );
					// The boss entrance plays only when the quest has a conte id above 0 and no
					// CHARA_1_WAIT movie for it (GetMovie returns 0).
					if(contId > 0 && movie.GetMovie( contId, (int)EventTiming.CHARA_1_WAIT ) == 0) {
						logic.BossAppear();
					}
				}
				
				// ボス出現演出
				if( Player.Menu == Player.MENU_QUEST && Quest.ResultBoss == 1 ) {

					// With a conte id of 0 or more, Event1State goes on top and does its own
					// fade-in, so this state skips its fade. BGM 5 replaces 4 here because it is
					// assigned later; for example, conte id 0 gives no boss entrance but still
					// pushes Event1State.
					int contId = QuestMaster.GetConte( Quest.SelectQuestId );
					if( contId >= 0 ) {
							
						bgm_index = 5;
						is_fadein = false;

						sm.PushState(idx, Event1State);
					}
				}
				
				// The track is restarted only when a different one is playing.
				if( bgm_index != SoundPlay.isPlayingIndex() )
					SoundPlay.Play(bgm_index);
				
				if(is_fadein) yield return StartCoroutine( _FadeIn() );
			}
			else if( loop == 1 ) {

				sm.PushState(idx, StartBattleState);
			}
		}
	}

	private	IEnumerator _FadeIn()
	{
		// Plays the fade-out animation on the scene cover and turns the cover off after 0.3 s.
		SceneChangeBg.animation.Play("Default_fadeout");
		yield return new WaitForSeconds(0.3f);
		SceneChangeBg.SetActive(false);
	}
	
	// バトル開始
	private	void StartBattleState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_StartBattleState(idx, loop, dlv));
	}

	private	IEnumerator _StartBattleState(int idx, uint loop, object dlv)
	{
		using( sm.Bind(idx) ) {
			
			if (loop == 0) {

				// First call: a short wait and BossBattleStart, then the start banner, which stays
				// up for about 1.5 s with a sound effect.
				yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine(logic.BossBattleStart());

				BattleStart.SetActive(true);

				// アリーナ：時間制ならチーム編成制限
				if ( Player.Menu == Player.MENU_ARENA ) {

					if ( Arena.SelectInfo.WpLimit >= 0 ) {
						// Each arena modifier applies only when its field is set away from
						// neutral: WpLimit or ElmType 0 or more, or any attack/defence multiplier
						// other than 1.
						logic.SetupWpLimitOver( Arena.SelectInfo.WpLimit, Arena.SelectInfo.WpLimitParamAtk, Arena.SelectInfo.WpLimitParamDef, Arena.SelectInfo.WpLimitParamSkl );
					}

					if( Arena.SelectInfo.ElmType >= 0 ) {
						logic.SetupElmArena(Arena.SelectInfo.ElmType, Arena.SelectInfo.ElmAtkUp, Arena.SelectInfo.ElmDefUp);
					}
					if( Arena.SelectInfo.PhyAtkUp!=1f || Arena.SelectInfo.PhyDefUp!=1f || Arena.SelectInfo.MagAtkUp!=1f || Arena.SelectInfo.MagDefUp!=1f ) {
						logic.SetupAtkDefUp(Arena.SelectInfo.PhyAtkUp, Arena.SelectInfo.PhyDefUp, Arena.SelectInfo.MagAtkUp, Arena.SelectInfo.MagDefUp);
					}

					// A blank or null message shows no scrolling message.
					if(Arena.SelectInfo.BattleMsg!=null && Arena.SelectInfo.BattleMsg.Trim().Length>0) {
						logic.SetTeropMessage(Arena.SelectInfo.BattleMsg);
					}
				}
				
				// 一旦見せる
				yield return new WaitForSeconds(0.5f);
				SePlay.Play(11);
				yield return new WaitForSeconds(1.0f);
			}
			else if( loop == 1 ) {

				// Second call: swaps the banner for the controls. The item button is enabled only
				// if at least one potion is held.
				BattleStart.SetActive(false);
				BattleUiButtonSkip.SetActive(true);

				int potion_num = ItemMaster.GetItemNum( Const.ITEM_HP );
				var	potionController = BattleUiPotion.GetComponent<BattlePotionController>();
				potionController.Set( potion_num );

				if ( potion_num > 0 ) {
					BattleUiButtonItem.SetActive(true);
					BattleUiButtonItemOff.SetActive(false);
				}
				else {
					BattleUiButtonItem.SetActive(false);
					BattleUiButtonItemOff.SetActive(true);
				}

				// アリーナ演出クリア
				if ( Player.Menu == Player.MENU_ARENA ) {
					logic.ClearArenaEffect();
				}
				
				sm.PushState(idx, BattleMainState);
			}
		}
	}
	
	// アリーナ演出ログ呼び出しタスク
	private	IEnumerator _CallSkillLog()
	{
		// Calls PerformSkillLog(-1,-1) once per frame for as long as slot 0's current state is
		// StartBattleState.
		while ( sm.CurState(0) == StartBattleState ) {
			yield return 1;
			logic.PerformSkillLog(-1,-1);
		}
	}
		
	// バトル開始
	private	void BattleMainState(int idx, uint loop, object dlv)
	{
		// This state runs inline each call, without a coroutine. The first call starts the
		// fixed-step clock.
		if( loop == 0 ) {
			
			LastFrameSec			= Time.realtimeSinceStartup;

			Application.targetFrameRate = Const.BATTLE_RENDER_FPS;
		}

		// 現在時刻[秒]
		float	time		= Time.realtimeSinceStartup;

		// Logic advances on a fixed 0.0625 s step, 16 steps a second, independent of the render
		// rate.
		if ( time - LastFrameSec >= UNIT_FRAME_SEC ) {
			
			// 次フレーム時刻の設定
			LastFrameSec += UNIT_FRAME_SEC;
			// If the clock is still a full step behind after advancing once, it jumps to now and
			// drops the backlog. With LastFrameSec at 10.0: at 10.07 it becomes 10.0625 and keeps
			// going; at 10.2 it would be 10.0625, still 0.1375 behind, so it snaps to 10.2.
			if ( time - LastFrameSec >= UNIT_FRAME_SEC ) {
				LastFrameSec			= time;
			}

			// 一度のフレームで最大SKIP_LOOP_CNT回までループする
			int loop_cnt = 0;
			// Normally one logic step runs per tick. While skipping, up to SKIP_LOOP_CNT steps
			// run, which speeds the battle up.
			do {
				int ret = logic.BattleLoop();
				// A negative result means the battle continues. 0 means a win and any other
				// non-negative value a loss.
				if ( ret >= 0 ) {

					// Skip mode, time scale and the menu are reset before leaving for
					// FinishBattleState.
					IsSkip = false;

					Time.timeScale = 1.0f;
					BattleMenu.SetActive(false);

					BattleResultWin = false;
					if ( ret == 0 ) {
						BattleResultWin = true;
					}

					sm.PushState(idx, FinishBattleState);
					return;
				}
				
				if ( !IsSkip ) {
					break;
				}

			} while ( ++loop_cnt < SKIP_LOOP_CNT );
		}

		// While skipping, clicks on the buttons are ignored.
		if( IsSkip ) return;

		var	clk = Clicker.Get();
		// Skip: shows the off versions of both buttons, turns off sound-effect overlaying and runs
		// the game at 1.5 times speed.
		if ( clk == BattleUiButtonSkip ) {
			IsSkip = true;
			SePlay.SetOverLaying( false );
			BattleUiButtonSkip.SetActive(false);
			BattleUiButtonSkipOff.SetActive(true);
			BattleUiButtonItem.SetActive(false);
			BattleUiButtonItemOff.SetActive(true);


			Time.timeScale = 1.5f;

		} else if ( clk == BattleUiButtonItem ) {

			// If the potion can't be used, nothing changes on screen.
			if ( ItemMaster.UsePotion() == false ) {
				return;
			}

			logic.UsePotion();
			// Counted so SceneChange can report how many potions were used.
			UsedPotionNum++;

			int potion_num = ItemMaster.GetItemNum( Const.ITEM_HP );
			var	potionController = BattleUiPotion.GetComponent<BattlePotionController>();
			potionController.Set( potion_num );
			if ( potion_num > 0 ) {
				BattleUiButtonItem.SetActive(true);
				BattleUiButtonItemOff.SetActive(false);
			}
			else {
				BattleUiButtonItem.SetActive(false);
				BattleUiButtonItemOff.SetActive(true);
			}
		}
	}
	
	// バトル終了時の状態演出
	private	void FinishBattleState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_FinishBattleState(idx, loop, dlv));
	}

	private	IEnumerator _FinishBattleState(int idx, uint loop, object dlv)
	{
		using( sm.Bind(idx) ) {
			
			if (loop == 0) {
				
				// Returns to the normal render rate now that the fixed-step loop has stopped.
				Application.targetFrameRate = Const.DEFAULT_RENDER_FPS;

				SePlay.SetOverLaying( true );
				// One more logic step runs before the first finish effect.
				logic.BattleLoop();
				yield return StartCoroutine(logic.BattleFinish1());

				// A won boss fight, by quest flag or enemy type, waits 3 s instead of 2.
				if ( BattleResultWin && ( Quest.ResultBoss == 1 || EnemyType == ENEMY_BOSS) ) {
					// ボス戦なら少し長めに待つ
					yield return new WaitForSeconds(3.0f);
				} else {
					yield return new WaitForSeconds(2);
				}

				// The white-out fades in only if it is not already showing.
				if ( WhiteOut.activeSelf == false ) {
					WhiteOut.SetActive(true);
					WhiteOut.animation.Play("Default_Fadein");
					yield return new WaitForSeconds(1.0f);
				}
			}
			else if( loop == 1 ) {
				
				// Second call: stops the music and runs the second finish step behind the
				// white-out.
				SoundPlay.Stop();

				yield return StartCoroutine(logic.BattleFinish2());
				WLoading1.SetActive(false);
				WLoading2.SetActive(false);
				BattleMenu.SetActive(false);
			}
			else if( loop == 2 ) {

				// Third call: fades out, shows the win or lose result, then queues the result
				// states for the current menu.
				WhiteOut.animation.Play("Default_fadeout");
				yield return new WaitForSeconds(0.5f);
				WhiteOut.SetActive(false);

				if ( BattleResultWin ) {
					BattleUiResultWin.SetActive(true);
					SePlay.Play(0);
					logic.FacialWin();
					yield return new WaitForSeconds(1.0f);
				} else {
					BattleUiResultLose.SetActive(true);
					SePlay.Play(1);
					logic.FacialLose();
					yield return new WaitForSeconds(3.0f);
				}

				// A state pushed later ends with PopState, and the state beneath it then runs, so
				// the states are listed in reverse of their play order. For weekly events that
				// means event points, then exp, then the weekly end that changes scene.
				if ( Player.Menu == Player.MENU_QUEST ) {
					
					if ( BattleResultWin ) {
						sm.PushState(idx, EndBattleQuestWinState);
						sm.PushState(idx, ExpCountUpState);
					} else {
						sm.PushState(idx, EndBattleQuestLoseState);
					}

				}else if( Player.Menu == Player.MENU_DAILY_EVENT_QUEST ){
					sm.PushState(idx, EndBattleDailyEventQuestState);
					if ( BattleResultWin ) {
						sm.PushState(idx, ExpCountUpState);
					}

				}else if( Player.Menu == Player.MENU_WEEKLY_EVENT_QUEST ){
					sm.PushState(idx, EndBattleWeeklyEventQuestState);
					sm.PushState(idx, ExpCountUpState);
					sm.PushState(idx, EventPointUpState);
				} else if ( Player.Menu == Player.MENU_ARENA ) {

					sm.PushState(idx, ArenaBattleEnd);

				} else if ( Player.Menu == Player.MENU_FRIEND ) {

					sm.PushState(idx, FriendTestBattleEnd);
					
				} else if ( Player.Menu == Player.MENU_RANKING ) {

					sm.PushState(idx, RankingTestBattleEnd);
				}
			}
		}
	}
	
	/// <summary>
	/// Indexed by character, so the exp states expect Player.CharacterNum to be at most 3.
	/// </summary>
	private	ExpCounter[] expCounters = new ExpCounter[3];
	
	// Ｅｘｐカウント
	private	void ExpCountUpState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_ExpCountUpState(idx, loop, dlv));
	}

	private	IEnumerator _ExpCountUpState(int idx, uint loop, object dlv)
	{
		using( sm.Bind(idx) ) {
			// 獲得経験値
			int exp_master = 0;
			// Exp comes from the quest or event result; any other menu gets 0.
			if ( Player.Menu == Player.MENU_QUEST ) {
				exp_master = Quest.ResultExp;
			} else if ( Player.Menu == Player.MENU_DAILY_EVENT_QUEST ) {
				exp_master = EventQuest.ResultExp;
			} else if ( Player.Menu == Player.MENU_WEEKLY_EVENT_QUEST ) {
				exp_master = EventQuest.ResultExp;
			}
			
			if( loop == 0 ) {
				
				// The helper panel appears only if a buddy or friend helped.
				if (Battle.HelperBuddyCnt > 0 || Battle.HelperFriendCnt > 0)
				{
					HelperBuddyCntText.GetComponent<TextMesh>().text = "本日の Buddy 援軍：" + Battle.HelperBuddyCnt + " 回";
					HelperFriendCntText.GetComponent<TextMesh>().text = "Friend 援軍：" + Battle.HelperFriendCnt + " 回";
					HelperCntTop.SetActive(true);
				}

				for (int i = 0; i < Player.CharacterNum; ++i)
				{
					// Lv 99 以上なら、Exp は上げない
					int exp = exp_master;
					// A character at LEVEL_MAX gains nothing.
					if (Player.Level[i] >= Player.LEVEL_MAX) {
						exp = 0;
					}
					// Lv 98 なら次のレベルまでの分に抑える
					if (Player.Level[i] == Player.LEVEL_MAX - 1
					    && Player.Exp[i] + exp > LevelMaster.GetNextExp(Player.Level[i])) {
						// One level below the max, the gain is capped to reach the next threshold
						// exactly. With a threshold of 1000 and 950 exp, a gain of 200 becomes 50.
						exp = LevelMaster.GetNextExp(Player.Level[i]) - Player.Exp[i];
					}

					// The old values are kept so the counter can animate from them.
					int pool_exp = Player.Exp[i];
					int pool_lvl = Player.Level[i];
					Player.Exp[i] += exp;

					// Exp is cumulative and compared with the threshold of the current level, so
					// one gain can raise several levels. Each level refreshes HP and WP; character
					// 0 also refills AP and flags the level-up window.
					while (Player.Exp[i] >= LevelMaster.GetNextExp(Player.Level[i])) {
						Player.Level[i] += 1;
						Player.HitPoint[i] = LevelMaster.GetHp(Player.Level[i]);
						Player.Wp[i] = LevelMaster.GetWp(Player.Level[i]);
						if (i == 0) {
							Player.MaxAp = LevelMaster.GetAp(Player.Level[i]);
							Player.NowAp = Player.MaxAp;
							ResultLevelUp = true;
						}
					}
					
					// Index 0 and 1 map to the first two counters; any other index uses the third.
					if ( i == 0 ) {
						BattleExp1.SetActive(true);
					}
					else if ( i == 1 ) {
						BattleExp2.SetActive(true);
					}
					else {
						BattleExp3.SetActive(true);
					}
					// The counter gets the old level, the old exp and the gain to count up.
					expCounters[i].Set(pool_lvl, pool_exp, exp);
				}
			}
			
			// The state ends when every counter has finished or on a tap, which finishes them all
			// at once.
			bool is_count_end = true;
			for (int i = 0; i < Player.CharacterNum; ++i) {
				if ( !expCounters[i].IsCountEnd() ) {
					is_count_end = false;
					break;
				}
			}
			
			if (Input.GetMouseButtonUp(0) || is_count_end) {
				
				for (int i = 0; i < Player.CharacterNum; ++i) {
					expCounters[i].Skip();
				}
				yield return new WaitForSeconds(0.5f);
				
				// A level-up replaces this state with LevelUpState; otherwise this state pops.
				if(ResultLevelUp) {
					sm.ReplaceState(idx, LevelUpState);
				}else{
					sm.PopState(idx);
				}
			}
		}
	}

	// アリーナ終了処理
	private	void ArenaBattleEnd( int idx, uint loop, object dlv )
	{
		StartCoroutine( _ArenaBattleEnd( idx, loop, dlv) );
	}
	
	private	IEnumerator _ArenaBattleEnd(int idx, uint loop, object dlv)
	{
		using( sm.Bind(idx) ) {
			
			if ( loop == 0 ) {

				// The helper panel uses the same pattern as the exp screen, but both counts are
				// cleared here afterwards.
				if(Battle.HelperBuddyCnt > 0 || Battle.HelperFriendCnt > 0)
				{
					HelperBuddyCntText.GetComponent<TextMesh>().text = "本日の Buddy 共闘：" + Battle.HelperBuddyCnt + " 回";
					HelperFriendCntText.GetComponent<TextMesh>().text = "Friend 共闘：" + Battle.HelperFriendCnt + " 回";
					HelperCntTop.SetActive(true);
				}
				Battle.HelperBuddyCnt = 0;
				Battle.HelperFriendCnt = 0;

				bool point_up_flg = false;
				// Win: updates the record. Under the Grandprix rule the points come from
				// AllArenaWinPoint.
				if ( BattleResultWin ) {
					Player.Win++;
					StreakWins++;
					point_up_flg = true;

					if ( Arena.SelectInfo.Rule == ArenaRule.Grandprix ) {
						GetBattlePts = AllArenaWinPoint;
					}

					// アリーナボーナス
					if (Player.ArenaBonusTimer.IsEnd()) {
						int rand = UnityEngine.Random.Range(0, 100);

						// 後半の強さのほうがボーナスになりやすい
						float CheckRate = Arena.BunusTimeRate;

						// 下位を勝たせてあげる可能性up
						if (Arena.MemberNum / 2 < Arena.MemberMe.Rank)
						{
							CheckRate = Arena.BonusWeakRate;
						}
						if (rand < CheckRate && Player.ArenaBonusTimer.IsEnd()) {
							Arena.BonusStart = true;
							Arena.BonusPointMulti = 0;
						}
					}
					else {
						// While the bonus timer is running, the points are multiplied by
						// BonusPointMulti cast to an int; 2.5 would count as 2.
						GetBattlePts *= (int)Arena.BonusPointMulti;

					}

				} else {
					// Loss: points and streak are reset. Only the Grandprix and Normal2 rules give
					// points for a loss.
					Player.Lose++;
					GetBattlePts = 0;
					StreakWins = 0;

					if ( Arena.SelectInfo.Rule == ArenaRule.Grandprix || Arena.SelectInfo.Rule == ArenaRule.Normal2 ) {
						
						// calc is the share of side 1's total HP that was removed, clamped to
						// 0..1.
						float calc = 1.0f - ( logic.GetAllHpLeft(1) / logic.GetAllHpMax(1) );
						if ( calc < 0 ) {
							calc = 0;
						}
						if ( calc > 1.0f ) {
							calc = 1.0f;
						}

						// Base loss points plus a scaled share. With AllArenaLosePoint 10, calc
						// 0.4, a random roll of 3 (0–5) and LosePointAlpha 0.5, the result is 10 +
						// (int)((4+3)×0.5) = 13.
						GetBattlePts = AllArenaLosePoint + (int)(( calc * AllArenaLosePoint + UnityEngine.Random.Range(0, 6) ) * LosePointAlpha );

						// アリーナボーナス
						if (Player.ArenaBonusTimer.IsEnd())
						{
							int rand = UnityEngine.Random.Range(0, 100);
							// 後半の強さのほうがボーナスになりやすい
							float CheckRate = Arena.BunusTimeRate;

							// 下位を勝たせてあげる可能性up
							if (Arena.MemberNum / 2 < Arena.MemberMe.Rank)
							{
								CheckRate = Arena.BonusWeakRate;
							}
							if (rand < CheckRate && Player.ArenaBonusTimer.IsEnd())
							{
								Arena.BonusStart = true;
								Arena.BonusPointMulti = 0;
							}
						}else {
							GetBattlePts *= (int)Arena.BonusPointMulti;

						}

					}
					
					// Normal2 shows the point count-up even on a loss.
					if ( Arena.SelectInfo.Rule == ArenaRule.Normal2 ) {
						point_up_flg = true;
					}
				}
				
				// Saves locally, spends one BP and counts the save before reporting the result to
				// the server.
				Player.SaveBattle();
				Player.NowBp--;
				
				Player.SavePoint();
				DataMgr.AddSaveCnt(1);
				
				APIConnecter conn = APIConnecter.Create(Const.HOUND_API_ARENA_BATTLE_RESULT);
				conn.AddField("pid"			, "" + Player.Pid);
				conn.AddField("save_cnt"	, "" + DataMgr.GetSaveCnt());
				conn.AddField("login_time"	, "" + Player.LoginTime);
				conn.AddField("point"		, "" + GetBattlePts);
				conn.AddField("enemy_id"	, "" + ArenaMemberId);
				conn.AddField("enemy_com_id", "" + ArenaMemberComId);
				conn.AddField("enemy_type"	, "" + EnemyType);
				conn.AddField("bp_now"		, Player.NowBp);
				conn.AddField("win"			, "" + Player.Win);
				conn.AddField("lose"		, "" + Player.Lose);

				// The helper list is sent only when it has entries.
				if (HelperPidList != null && HelperPidList.Count > 0)
				{
					conn.AddField("helper_pid_list", HelperPidList);
				}

				yield return StartCoroutine(conn.connect());
				
				// Errors are checked in order: a connection error or any reply other than success
				// shows the network dialog, maintenance shows its own dialog, and the reply-99
				// check stops the state here.
				if ( conn.IsError() ) {
					sm.PushState(idx, NetworkErrorDialogState);
					yield break;
				}
				
				System.Collections.Generic.Dictionary<string, object> resp = conn.GetResponse();

				// 状況確認
				APIResponseReply reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
				if ( reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE ) {
					sm.PushState(idx, MainteDialogState);
					yield break;
				}
				if ( ReplyFlagErrPage.CheckReplyFlag99(reply_flag) ) { yield break; }

				if ( reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS ) {
					sm.PushState(idx, NetworkErrorDialogState);
					yield break;
				}

				System.Collections.Generic.Dictionary<string, object> data = resp;
				// Both surprise-bonus values fall back to -1 when they are missing from the
				// response.
				Arena.SurpriseBonusId = data.GetInt("surprise_bonus_id", -1);
				Arena.SurpriseBonusNum = data.GetInt("surprise_bonus_num", -1);

				// The bonus timer resumes and the counter counts from the player's current points.
				// The win streak is shown only under the Grandprix rule.
				if ( point_up_flg ) {
					// アリーナボーナス再開
					Player.ArenaBonusTimer.Resume();
					Player.SaveArenaBonusTimer();
					BattlePoint.SetActive(true);
					int wins = 0;
					if ( Arena.SelectInfo.Rule == ArenaRule.Grandprix ) {
						wins = StreakWins;
					}
					battlePointCounter.Set(
						GetBattlePts,
						Arena.MemberMe.Pts,
						wins
					);

				} else {
					// No points to count: leave for the arena on the next update.
					battlePointCounter.Skip();
				}
			} else {
				
				// Later calls wait for a tap or the end of the count, then go to the arena scene
				// with the after-battle flag set.
				if(Input.GetMouseButtonUp(0) || battlePointCounter.IsCountEnd()) {
					battlePointCounter.Skip();
					yield return new WaitForSeconds(0.5f);
					sm.PushNoneState(idx);
					InArena.IsBattleAfter = true;
					SceneChange("06_Arena");
				}
			}
		}
	}
	
	// フレンド試しバトル終了時の処理
	private	void FriendTestBattleEnd(int idx, uint loop, object dlv)
	{
		StartCoroutine(_FriendTestBattleEnd(idx, loop, dlv));
	}

	private	IEnumerator _FriendTestBattleEnd(int idx, uint loop, object dlv)
	{
		
		using( sm.Bind(idx) ) {
			// Only the first call does anything; a short pause, then back to the friend scene.
			if ( loop > 0 ) {
				yield break;
			}
			yield return new WaitForSeconds(0.5f);
			
			SceneChange("08_Friend");
		}
	}
	
	// ランキング試しバトル終了時の処理
	private	void RankingTestBattleEnd(int idx, uint loop, object dlv)
	{
		StartCoroutine(_RankingTestBattleEnd(idx, loop, dlv));
	}

	private	IEnumerator _RankingTestBattleEnd(int idx, uint loop, object dlv)
	{
		
		using( sm.Bind(idx) ) {
			// As with the friend test, the first call alone returns to the ranking scene.
			if ( loop > 0 ) {
				yield break;
			}
			yield return new WaitForSeconds(0.5f);
			
			SceneChange("03_Ranking");
		}
	}
	
	// イベントポイントカウント
	private	void EventPointUpState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_EventPointUpState(idx, loop, dlv));
	}

	private	IEnumerator _EventPointUpState(int idx, uint loop, object dlv)
	{
		using( sm.Bind(idx) ) {
			if( loop == 0 ) {
				// The combo multiplier never goes below 1, so 0.8 counts as 1.0.
				float multi = WeeklyEventQuest.ComboMulti;
				if(multi<1.0f) multi = 1.0f;

				// Takes the HP of the header character at index TeamNum1. The drop from BossHpCalc
				// becomes the margin, and event points are computed from it times the multiplier,
				// truncated to an int.
				WeeklyEventQuest.BossHp = (int)BattleHeader.GetInstance().Chara[TeamNum1].Hp;
				float margin = (float)(WeeklyEventQuest.BossHpCalc - WeeklyEventQuest.BossHp);
				float calc = EventQuestMaster.CalcEventPoint(margin) * multi;
				WeeklyEventQuest.HpMargin = (int)margin;
				WeeklyEventQuest.DamagePoint = (int) calc;
				BattlePoint.SetActive(true);
				
				battlePointCounter.Set(
					WeeklyEventQuest.DamagePoint,
					Player.EventPoint,
					0
				);
			}
			
			
			// A tap or the end of the count pops back to the state beneath.
			if (Input.GetMouseButtonUp(0) || battlePointCounter.IsCountEnd()) {
				battlePointCounter.Skip();
				yield return new WaitForSeconds(0.5f);
				BattlePoint.SetActive(false);
				sm.PopState(idx);
			}
		}
	}
	
	private	void LevelUpState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_LevelUpState(idx, loop, dlv));
	}
	
	private	IEnumerator _LevelUpState(int idx, uint loop, object dlv)
	{
		using( sm.Bind(idx) ) {

			if( loop == 0 ) {
				// The flag is cleared so the window opens once. It closes only when WindowFrame is
				// clicked.
				ResultLevelUp = false;
				WindowTop.SetActive(true);
				WindowTop.animation.Play("Window_zoom_in");
			}
			
			var clk = Clicker.Get();
			if(clk == WindowFrame) {
				WindowTop.animation.Play("Window_zoom_out");
				yield return new WaitForSeconds(0.5f);
				WindowTop.SetActive(false);
				sm.PopState(idx);
			}
		}
	}
	
	private	void GrimoireState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_GrimoireState(idx, loop, dlv));
	}
	
	private	IEnumerator _GrimoireState(int idx, uint loop, object dlv)
	{
		
		using( sm.Bind(idx) ) {
			
			if( loop == 0 ) {
				
				// Hides the exp counters, plays the grimoire effect for 3 s, then opens the
				// message window with the other sub-windows hidden.
				BattleExp1.SetActive(false);
				BattleExp2.SetActive(false);
				BattleExp3.SetActive(false);
				SePlay.Play(2);
				BattleGrimoire.SetActive(true);
				BattleGrimoireVolume.SetActive(false);
				BattleGrimoireWindow.SetActive(false);
				yield return new WaitForSeconds(3.0f);
				
				BattleGrimoireWindow.SetActive(true);
				BattleGrimoireWindow.animation.Play("Window_zoom_in");

				BattleGrimoireWindowSynthesis.SetActive(false);
				BattleGrimoireWindowRankUp.SetActive(false);
				BattleGrimoireWindowItem.SetActive(false);
				BattleGrimoireWindowItemChange.SetActive(false);
				BattleGrimoireWindowMessage2.SetActive(false);

				BattleGrimoireWindowMessage.GetComponent<TextMesh>().text = "パープルグリモアを獲得しました。\nショップで新しい武器生成ができるようになりました。";
			}
			
			// Any tap closes the window and pops back.
			if(Input.GetMouseButtonUp(0)) {
				BattleGrimoireIcon.SetActive(false);
				BattleGrimoireWindow.animation.Play("Window_zoom_out");
				BattleGrimoireBlackOut.SetActive(false);
				yield return new WaitForSeconds(1.0f);
				BattleGrimoire.SetActive(false);
				sm.PopState(idx);
			}
		}
	}
	
	// バトル終了時の状態演出
	private	void EndBattleQuestWinState(int idx, uint loop, object dlv)
	{
		if ( loop == 0 ) {
			
			// Restores TeamNum1 to the player's character count for the next battle.
			TeamNum1 = Player.CharacterNum;
			
			int conte_id = QuestMaster.GetConte( Quest.SelectQuestId );
			// For a non-boss quest or one without a conte, the first call just returns. The scene
			// change happens on the next call, in the loop == 1 branch.
			if ( conte_id < 0 || Quest.ResultBoss != 1 ) {
				return;
			}
			
			// グリモア
			for (int i = 0; i < 4; ++i) {
				// Searches the four grimoire table rows. A matching quest id sets grimoire slot 3,
				// marks the shop as new, saves, and puts GrimoireState on top.
				if ( Quest.SelectQuestId == BattleData.GrimoireAddition[i][0] ) {
					Player.GrimoireLevel[3] = BattleData.GrimoireAddition[i][1];
					MainMenuController.UpdateNewMark(MainMenuNewMark.SHOP, true);
					Player.SaveGrimoire();
					sm.PushState(idx, GrimoireState);
					break;
				}
			}
			
			// If the conte has a CHARA_1_WAIT movie, Event2State plays before the scene change.
			if(movie.GetMovie( conte_id, (int)EventTiming.CHARA_1_WAIT ) == 1) {
				sm.PushState(idx, Event2State);
				return;
			}
		}
		
		if ( loop == 1 ) {
			Quest.UiStatus = QuestUiStatus.BATTLE_RESULT;
			SceneChange("04_Quest");
		}
	}
	
	private	void EndBattleQuestLoseState(int idx, uint loop, object dlv)
	{
		if ( loop == 0 ) {
			// A loss leaves for the quest scene on the first call.
			TeamNum1 = Player.CharacterNum;
			
			Quest.UiStatus = QuestUiStatus.BATTLE_RESULT;
			SceneChange("04_Quest");
		}
	}
	
	private	void EndBattleDailyEventQuestState(int idx, uint loop, object dlv)
	{
		if ( loop == 0 ) {
			TeamNum1 = Player.CharacterNum;
			
			EventQuest.UiStatus = QuestUiStatus.BATTLE_RESULT;
			SceneChange("20_DailyEventQuest");
		}
	}

	private	void EndBattleWeeklyEventQuestState(int idx, uint loop, object dlv)
	{
		if ( loop == 0 ) {
			TeamNum1 = Player.CharacterNum;
			
			EventQuest.UiStatus = QuestUiStatus.BATTLE_RESULT;
			SceneChange("20_WeeklyEventQuest");
		}
	}
	
	private	void Event1State(int idx, uint loop, object dlv)
	{
		StartCoroutine(_Event1State(idx, loop, dlv));
	}
	
	private	IEnumerator _Event1State(int idx, uint loop, object dlv)
	{
		using( sm.Bind(idx) ) {

			// The fade-in is started but not awaited, so it runs alongside the wait and the
			// opening movie.
			StartCoroutine(_FadeIn());

			yield return new WaitForSeconds(1.0f);
			logic.FacialCommon();
			yield return StartCoroutine(movie.MovieStart( QuestMaster.GetConte(Quest.SelectQuestId) ) );
			
			// Popping returns to AppearState.
			sm.PopState(idx);
		}
	}
	
	private	void Event2State(int idx, uint loop, object dlv)
	{
		StartCoroutine(_Event2State(idx, loop, dlv));
	}
	
	private	IEnumerator _Event2State(int idx, uint loop, object dlv)
	{
		using( sm.Bind(idx) ) {
			
			if( loop == 0 ) {
				// First call: behind a white-out, runs the logic's Event2 and hides the exp
				// counters.
				WhiteOut.SetActive(true);
				WhiteOut.animation.Play("Default_Fadein");

				yield return StartCoroutine(logic.Event2());
				BattleExp1.SetActive(false);
				BattleExp2.SetActive(false);
				BattleExp3.SetActive(false);
				WhiteOut.animation.Play("Default_fadeout");
				yield return new WaitForSeconds(0.5f);
				WhiteOut.SetActive(false);
			}
			
			// Second call: plays BGM 7 and the closing movie, then pops back.
			if(loop == 1) {
				yield return new WaitForSeconds(1.0f); 
				SoundPlay.Play(7);
				yield return StartCoroutine( movie.MovieEnd( QuestMaster.GetConte(Quest.SelectQuestId) ) );
				sm.PopState(idx);
			}
		}
	}

	protected override void NetworkErrorDialogState(int idx, uint loop, object dlv)
	{	
		// Only the cancel button is shown, and it leads to the arena scene whatever the menu.
		if ( loop == 0 ) {
			BlackOut.SetActive(true);
			BattlePoint.SetActive(false);			
			DialogTop.SetActive(true);
			DialogTop.animation.Play("Window_zoom_in");
			DialogButtonCancel.SetActive(true);
			DialogButtonMsg.SetActive(false);
			DialogButtonDecide.SetActive(false);
			DialogText.GetComponent<TextMesh>().text = "通信に失敗しました\n通信環境の良い場所で\nプレイして下さい";
		}
		
		var clk = Clicker.Get();
		if ( clk == DialogButtonCancel ) {
			SceneChange("06_Arena");
		}
	}
	
	protected override void MainteDialogState(int idx, uint loop, object dlv)
	{	
		// No button is enabled, so this dialog stays on screen.
		if ( loop == 0 ) {
			BlackOut.SetActive(true);
			BattlePoint.SetActive(false);			
			DialogTop.SetActive(true);
			DialogTop.animation.Play("Window_zoom_in");
			DialogButtonCancel.SetActive(false);
			DialogButtonMsg.SetActive(false);
			DialogButtonDecide.SetActive(false);
			DialogText.GetComponent<TextMesh>().text = "ただいまメンテナンス中です";
		}
	}

	// アイテム使用ログを送信
	private void SendUseItemLog() {

		// Reports the player's AP, BP, level and the number of HP potions used in this battle.
		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_ITEM_USE_LOG);
		conn.AddField("pid",		"" + Player.Pid);
		conn.AddField("ap_max",		Player.MaxAp);
		conn.AddField("ap_now",		Player.NowAp);
		conn.AddField("bp_max",		Player.MaxBp);
		conn.AddField("bp_now",		Player.NowBp);
		conn.AddField("level",		Player.Level[0]);
		conn.AddField("use_item_id",  Const.ITEM_HP);
		conn.AddField("use_item_num",  UsedPotionNum);
		
		StartCoroutine(conn.connect());
	}

	private void SceneChange(string scene_name) {
		// Helper data is cleared before any scene change so it can't leak into the next battle.
		Battle.HelperPidList = null;
		Battle.HelperBuddyCnt = 0;
		Battle.HelperFriendCnt = 0;

		if( PerformSceneChange( scene_name, true, true ) == true ) {	// シーン変更だったら

			// The potion log is sent only when PerformSceneChange reports a real change and at
			// least one potion was used.
			if ( UsedPotionNum > 0 ) {
				SendUseItemLog();
			}
			
		}

		// The battle header instance is deleted whether or not the scene changed.
		BattleHeader.DeleteInstance();
	}
}
