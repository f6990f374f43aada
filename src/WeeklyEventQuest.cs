/*
 * Runs the weekly team event quest map. On start it makes a sync request that sets the combo timer
 * and bonus rate, team booth progress, boss HP, rank and points. It then makes a second request
 * for player comments, which are queued for a scrolling ticker. After start, a follow-up state may
 * show a "team is ahead" dialog and reload the scene, while sub-states on indices 3 and 4 drive
 * the combo timer window and the ticker. Starting a battle spends AP and loads up to two helper
 * characters, and after a boss battle the HP gauge is animated down to the new value. Static
 * fields outlive scene reloads, so EntryInit must reset them before a fresh entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jp.co.quaronex.common;

public class WeeklyEventQuest : EventQuest
{
	/// <summary>
	/// Boss HP for the current booth, with -1 meaning not yet known. It is sent on every sync and
	/// overwritten only by positive server values. _OpenQuestWindow fills it from master data when
	/// it is zero or below.
	/// </summary>
	public static int BossHp = -1;
	/// <summary>
	/// Sent together with DamagePoint only on a sync made in the BATTLE_RESULT status, and reset to
	/// -1 as soon as each sync request is built.
	/// </summary>
	public static int HpMargin = -1;
	public static int DamagePoint = -1;
	/// <summary>
	/// Point bonus rate. When it rises from 1 or less to above 1, IsUseComboEffect is raised; it
	/// returns to 1 when the combo timer expires while its window is showing.
	/// </summary>
	public static float ComboMulti = 1f;
	/// <summary>
	/// Team booth number saved by one sync and applied on the next sync, typically the one after
	/// ReloadSceneState reloads the scene. Only values above 0 are applied, so booth 0 is never
	/// taken from here.
	/// </summary>
	private static int NextBoothNoPool = -1;
	/// <summary>
	/// The "time" value from the last comment response, sent back on the next comment request.
	/// </summary>
	private static int CommentGotTime = 0;
	/// <summary>
	/// Ticker queue of "word by name" strings. Each fetch inserts at the front, the list is trimmed
	/// to 40 entries, and the ticker takes entries from index 0.
	/// </summary>
	private static List<string> CommentLst = new List<string>();

	public GameObject TeamRankText;
	public GameObject ComboTimeWindow;
	public GameObject ComboTimeEffect;
	public GameObject ComboTimeText;
	public GameObject ComboTimeMM;
	public GameObject ComboTimeSS;
	public GameObject CommentText;
	/// <summary>
	/// Float copies used by the HP gauge animation: BossHpCalc holds the pre-battle HP and is
	/// stepped down toward BossHp, and BossHpMaxCalc is the master maximum.
	/// </summary>
	public static float BossHpMaxCalc;
	public static float BossHpCalc;
	/// <summary>
	/// A comment that came without a name. The ticker shows it once, ahead of the queue, and then
	/// clears it.
	/// </summary>
	private string CommentSystemMsg;

	private SimpleTimer ComboTimer;

	/// <summary>
	/// Text from "1st_msg", shown in the team-ahead dialog instead of the fixed message when the
	/// player joins for the first time.
	/// </summary>
	private string Msg1st = string.Empty;

	/// <summary>
	/// Static flag that makes the next boss window play the combo effect once. It is cleared when
	/// the team is ahead, because the scene is about to reload.
	/// </summary>
	private static bool IsUseComboEffect = false;

	/// <summary>
	/// Flags set by the sync callback and read later by SyncAfterState and the team-ahead dialog.
	/// </summary>
	private int TeamRank;
	private bool IsTeamBoothAhead;
	private bool IsOnlyClearBonus;
	private bool Is1stJoin;

	/// <summary>
	/// Set by OnBossBattleAfter so that the next _OpenQuestWindow starts the gauge at BossHpCalc;
	/// that call clears it again.
	/// </summary>
	private bool IsBossBattleAfter;

	/// <summary>
	/// Debug overlay drawn only in debug builds. Each button takes one row of screen height / 16,
	/// stacked by cnt. It shows state machine states, booth flags for the current and next booth,
	/// and boss HP, plus reboot and escape buttons.
	/// </summary>
	void OnGUI()
	{
		if( !Const.IsDebugBuild() )	return;
		int cnt = 0;
		int hight = Screen.height / 16;
		if( GUI.Button( new Rect( 0, cnt++ * hight, 300, hight ), "ESC emurate" ) ) AppLifecycleComponent.ForceBackKey();
		GUI.Button( new Rect( 0, cnt++ * hight, 300, hight ), "cur : " + sm.DebugCurState(0) );
		GUI.Button( new Rect( 0, cnt++ * hight, 300, hight ), "prev: " + sm.DebugPrevState(0) );

		int EvtBooth =  Player.EventBoothNo;

		if( EvtBooth >= 0 )
		{
			GUI.Button(new Rect(0,cnt++ * hight,300,hight), "Booth No = " + EvtBooth + ", Select = " + SelectBoothNo );
			GUI.Button(new Rect(0,cnt++ * hight,300,hight), EvtBooth + " Booth Release : " + Player.EventBoothRelease[EvtBooth] );
			GUI.Button(new Rect(0,cnt++ * hight,300,hight), EvtBooth + " Booth Boss : " + Player.EventBoothBoss[EvtBooth] );
			GUI.Button(new Rect(0,cnt++ * hight,300,hight), (EvtBooth+1) + " Next Booth Release : " + Player.EventBoothRelease[EvtBooth+1] );
			GUI.Button(new Rect(0,cnt++ * hight,300,hight), (EvtBooth+1) + " Next Booth Boss : " + Player.EventBoothBoss[EvtBooth+1] );
			GUI.Button(new Rect(0,cnt++ * hight,300,hight), "Boss Hp:" + BossHp );
		}

		if( GUI.Button(new Rect(0,cnt++ * hight,300,hight), "Reboot:" + SceneBase.IsForceBoot ) )
			SceneBase.IsForceBoot = true;

		// Leaves the event entirely and returns to the entry scene.
		if(GUI.Button(new Rect(0,cnt++ * hight,300,hight*2), "EVENT ESCAPE") )
		{
			Player.ExitEventQuest();
			SceneChange( "20_EventQuestEntry", false );
		}
	}

	/// <summary>
	/// Restores every static field to its initial value, because statics keep their values across
	/// the scene reloads this class triggers. It also forces the UI back to the map view.
	/// </summary>
	public static void EntryInit()
	{
		BossHp = -1;
		HpMargin = -1;
		DamagePoint = -1;
		ComboMulti = 1f;
		NextBoothNoPool = -1;
		CommentGotTime = 0;
		CommentLst = new List<string>();
		IsUseComboEffect = false;

		UiStatus = QuestUiStatus.MAP;
	}

	/// <summary>
	/// Awaits the sync request and then the comment request. The comment request still runs when
	/// the sync callback returns early on an error.
	/// </summary>
	protected override IEnumerator _OnStartBefore( int idx )
	{
		Player.Menu = 4;

		// Points both master tables at this quest type's data before the callbacks below read
		// enemy HP or gold from them.
		EventQuestEnemyMaster.ChangeData( this.GetType() );
		EventQuestMaster.ChangeData( this.GetType() );
		EventQuestMaster.SetEventId( Player.EventId );

		// A new timer is created before the callback sets it, so ComboTimeSubState never sees a
		// timer left over from an earlier scene.
		ComboTimer = new SimpleTimer();

		yield return StartCoroutine ( _ApiSync( idx, ( APIConnecter conn ) =>
		{
			// A null response means the error was already handed to SceneChangeOnErrorState, so
			// none of the state below is touched.
			Dictionary<string, object> resp = ParseAndProcessError( idx, conn, SceneChangeOnErrorState );
			if( resp == null )	return;

			// Remaining combo time in seconds; SetComboTimeWindow splits it into minutes and
			// seconds.
			int ComboTime = resp.GetInt("combo_bonus_time");

			int TeamBoothNo = resp.GetInt("now_team_booth_no");
			float cm = resp.GetFloat("bonus_rate",1f);

			// Defaults mark missing data: boss HP -1 means not sent, rank 99999 and points 0.
			int serv_hp = resp.GetInt("boss_hp",-1);
			bool serv_can_cbonus = resp.GetBool("can_get_clear_bonus",false);
			int rank = resp.GetInt("room_rank",99999);
			int pt = resp.GetInt("member_point",0);
			Msg1st = resp.GetStr("1st_msg", string.Empty );

			// コンボ時間設定
			ComboTimer.Set( ComboTime );

			// The effect fires only on a rise across 1. For example, 1.0 → 1.5 sets it, but 1.5 →
			// 2.0 does not.
			if( ComboMulti <= 1f && 1f < cm )
				IsUseComboEffect = true;

			ComboMulti = cm;

			// 団員挑戦BOSSIDを参考に、そっち側だったらチームのBOSSがリリースされてなければいけないのでその処理を記載

			IsTeamBoothAhead = false;
			IsOnlyClearBonus = false;
			Is1stJoin = false;

			// スキップボスが来てたらその処理
			if( 0 < NextBoothNoPool )
			{
				// Applies the booth pooled by the previous sync, marks it released and saves it,
				// then clears the pool so it is applied only once.
				Player.EventBoothNo = NextBoothNoPool;
				Player.EventBoothRelease[NextBoothNoPool] = 1;

				NextBoothNoPool = -1;

				Player.SaveEventQuest( Player.EventBoothNo );
			}

			// だれも参加してなかったらここ
			if( Player.EventBoothNo < 0 )
			{
				// A player with no booth yet starts at booth 0. Every booth below the team's booth
				// is marked released and beaten, so no defeat effect plays for them.
				Player.EventBoothNo = 0;
				// ボスも開放済みにする。(ボスを倒した演出出さないようにしたい)
				for( int i=0; i < TeamBoothNo; ++i )
				{
					Player.EventBoothRelease[i] = 1;
					Player.EventBoothBoss[i] = 1;
				}

				// チームBOSS撃破演出への遷移
				IsTeamBoothAhead = true;

				// First join skips the combo and ticker sub-states, swaps the dialog text for
				// Msg1st, and sends the player to the ranking after the dialog.
				Is1stJoin = true;
			}

			// でもっておくのは自分に追随してもっておく
			Player.EventBoothRelease[ Player.EventBoothNo ] = 1;

			// Example: own booth 2 and team booth 4. Booths 2 and 3 are marked released and
			// beaten, the team-ahead dialog is flagged, and 4 is pooled for the next sync. If the
			// player just won booth 2 and the team is at 3, no dialog is flagged, because the win
			// already showed it.
			if( TeamBoothNo > Player.EventBoothNo )
			{
				// The combo effect is dropped, since the scene reloads before the boss window
				// would play it.
				IsUseComboEffect = false;

				// 一つ前であり、かつ自分が倒したボス場合倒したタイミングで出すのでここでは不要（共通処理になっているのでちょっとわかりづらいですが）
				if( BattleResultWin
					&& TeamBoothNo == (Player.EventBoothNo+1) ) {
				}
				else
				{
					// 先に進んでいる演出の時だけ

					// 強制的に全画面
					UiStatus = QuestUiStatus.MAP;

					// チームBOSS撃破演出への遷移
					IsTeamBoothAhead = true;

					// -1, 0, 1 など途中のボスを飛ばした場合は途中もリリース＆表示しないようにする
					for( int i=Player.EventBoothNo; i<TeamBoothNo; ++i ) {
						Player.EventBoothRelease[i] = 1;
						Player.EventBoothBoss[i] = 1;
					}

					// 情報には tagetbooth が入ってるけど、後続の倒していないBOSS(tagetboothNo)より、後ろのBOSSなら
					// チームBOSSがすでにクリアーされているので、報酬受け取れます！というダイアログを出して渡してあげる。
					if( serv_can_cbonus ) {
						// Passed to SyncAfterState, which then shows the clear bonus dialog along
						// with the team-ahead dialog.
						IsOnlyClearBonus = true;
					}
				}

				NextBoothNoPool = TeamBoothNo;
			}

			// The result of SaveResultBonus is kept as IsResultBonusLost and passed to the bonus
			// detail dialog later.
			if( serv_can_cbonus ) {
				EventQuest.IsResultBonusLost
					= SaveResultBonus( Player.EventBoothNo, 1 );
			}

			// After a lost battle, gold is drawn between 90% and 110% of the master value and
			// truncated. For example, 100 gives a result from 90 to 110.
			if( UiStatus == QuestUiStatus.BATTLE_RESULT )
			{
				if( BattleResultWin == false )
				{
					int tmp = EventQuestMaster.GetGoldResult( Player.EventBoothNo );
					ResultGold = (int)( Random.Range( tmp*0.9f, tmp*1.1f ) );
				}
			}
			else
			{
				// ボスHPが倒された等で取れない場合はさっくりクライアントで計算する
				if( serv_hp <= 0 ) {
					// Falls back to the master HP of the booth's first type-1 enemy when the
					// server sent no positive HP.
					int[] id = EventQuestMaster.GetEnemyId( Player.EventBoothNo, 1 );
					serv_hp = int.Parse( EventQuestEnemyMaster.GetEnemyData( id[0] )[ "hp" ] );
				}

				// BossHpCalc is set only outside a battle result. After a battle it keeps the
				// pre-battle value from _OnBattleStart, which the gauge animation needs.
				BossHpCalc = (float)serv_hp;
			}

			// In a battle result with no positive server HP, BossHp keeps its previous value.
			if( 0 < serv_hp ){
				BossHp = serv_hp;
			}

			TeamRank = rank;
			Player.EventPoint = pt;
			Player.SaveEventQuestAll();

			TeamRankText.GetComponent<TextMesh>().text = "" + TeamRank + " 位";
			TeamRankText.SetActive(true);


		} ) );

		yield return StartCoroutine ( _ApiGetWords( idx, ( APIConnecter conn ) =>
		{
			if( conn.IsError() ) return; // ＡＰＩエラー無視で動く

			Dictionary<string,object> resp = conn.GetResponse();

			// 1なら開く
			int replt = resp.GetInt( "reply_flag", 0 );
			// Any other value of reply_flag leaves the queue and CommentGotTime unchanged.
			if( replt != 1 ) return;

			List<Dictionary<string,object>> words = resp.GetList("word_list");

			// Walks the list from the end and inserts each named entry at index 0, so the response
			// order is kept at the head of the queue: [A, B] gives [A, B, older…]. When several
			// entries have no name, the first one in response order is the one that stays in
			// CommentSystemMsg.
			for( int i=words.Count-1; 0<=i; i-- )
			{
				string c = "" + words[i].GetValue("word");
				string name = "" + words[i].GetValue("name");

				if( name != null && 0 < name.Trim().Length ) {
					c += " by " + name;
					CommentLst.Insert(0,c);
				} else {
					CommentSystemMsg = c;
				}
			}

			// 40件以上は打ち落としておく
			while( 40 < CommentLst.Count ) CommentLst.RemoveAt( 40 );

			// Stored only on a flagged reply, then sent as "time" on the next comment request.
			CommentGotTime = resp.GetInt( "time", 0 );
		} ) );
	}

	/// <summary>
	/// Queues the post-sync handling on the main index. Unless this is a first join, it also starts
	/// the combo window and ticker sub-states on indices 3 and 4, which then run each tick beside
	/// it.
	/// </summary>
	protected override IEnumerator _OnStartAfter( int idx )
	{
		sm.PushState( idx, SyncAfterState );

		if( !Is1stJoin ) {
			sm.PushState( 3, ComboTimeSubState );
			sm.PushState( 4, CommentScrollSubState );
		}

		yield break;
	}

	/// <summary>
	/// Opens the ranking scene for the current event and opening.
	/// </summary>
	protected override void OnClickEventOptionalButton()
	{
		SceneBase.SePlay.Play(4);
		EventQuestRanking.SelectEventId = Player.EventId;
		EventQuestRanking.SelectEventOpenId = Player.EventOpenId;
		SceneChange( "20_EventQuestRanking", false );
	}

	/// <summary>
	/// Builds the sync request from the player's current booth, AP, level and BossHp. Battle fields
	/// are added only in the BATTLE_RESULT status, and they are reset before connecting so a later
	/// sync does not send them again. The callback gets the connection whether or not it failed.
	/// </summary>
	private IEnumerator _ApiSync( int idx, System.Action<APIConnecter> cb = null )
	{
		APIConnecter conn = APIConnecter.Create( Const.HOUND_API_EVENT_QUEST_WEEKLY_SYNC );
		conn.AddField( "pid", "" + Player.Pid );
		conn.AddField( "save_cnt", "" + DataMgr.GetSaveCnt() );
		conn.AddField( "event_id", "" + Player.EventId );
		conn.AddField( "open_id", "" + Player.EventOpenId );
		conn.AddField( "my_booth_no", "" + Player.EventBoothNo );
		conn.AddField( "ap_now", "" + Player.NowAp );
		conn.AddField( "ap_max", "" + Player.MaxAp );
		conn.AddField( "level", "" + Player.Level[0] );
		conn.AddField( "boss_hp", "" + BossHp );
		if( UiStatus == QuestUiStatus.BATTLE_RESULT )
		{
			conn.AddField( "is_battle_after", 1 );
			conn.AddField( "hp_margin", "" + HpMargin );
			conn.AddField( "damage_point", "" + DamagePoint );
		}
		HpMargin = -1;
		DamagePoint = -1;

		yield return StartCoroutine(conn.connect());
		if( cb != null ) cb( conn );
	}

	/// <summary>
	/// Requests comments newer than the stored time and hands the connection to the callback.
	/// </summary>
	private IEnumerator _ApiGetWords( int idx, System.Action<APIConnecter> cb = null )
	{
		APIConnecter conn = APIConnecter.Create( Const.HOUND_API_EVENT_QUEST_WEEKLY_GET_WORD );
		conn.AddField( "pid", "" + Player.Pid );
		conn.AddField( "save_cnt", "" + DataMgr.GetSaveCnt() );
		conn.AddField( "event_id", "" + Player.EventId );
		conn.AddField( "open_id", "" + Player.EventOpenId );
		conn.AddField( "time", "" + CommentGotTime );

		yield return StartCoroutine(conn.connect());
		if( cb != null ) cb( conn );
	}

	/// <summary>
	/// State callbacks are plain methods, so this starts the coroutine that does the work.
	/// </summary>
	private void ComboTimeSubState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _ComboTimeSubState( idx, loop, dlv ) );
	}

	/// <summary>
	/// Each tick it refreshes the countdown text. It opens the window when the quest window is
	/// visible and the timer is running. It closes the window when the quest window is hidden, or
	/// on expiry, where it also resets the rate to 1 and zeroes the digits.
	/// </summary>
	private IEnumerator _ComboTimeSubState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			int ComboTime = ComboTimer.GetLeftTime();
			SetComboTimeWindow( ComboTime, ComboMulti );

			// 表示条件を満たしていて、ComboTimeWindow未表示なら
			if( QuestWindowTop.activeSelf && !ComboTimer.IsEnd() && !ComboTimeWindow.activeSelf )
				yield return StartCoroutine( _OpenComboTimeWindow( ComboTime ) );

			// 表示すべきではないのに表示している場合
			if( !QuestWindowTop.activeSelf && ComboTimeWindow.activeSelf )
				yield return StartCoroutine( _CloseComboTimeWindow( 0 ) );

			// 終了している場合も消しておく
			else if( ComboTimer.IsEnd() && ComboTimeWindow.activeSelf )
			{
				ComboMulti = 1;
				ComboTimeMM.GetComponent<TextMesh>().text = "00";
				ComboTimeSS.GetComponent<TextMesh>().text = "00";
				yield return StartCoroutine( _CloseComboTimeWindow( 0 ) );
			}

		}
	}

	/// <summary>
	/// Ticker: on its first tick, or once x passes 600, the text jumps back to (-300, -100) and
	/// loads the next message: the unnamed message first, then the head of the queue, else empty.
	/// At +4 per tick, one pass from -300 takes 226 ticks.
	/// </summary>
	private void CommentScrollSubState( int idx, uint loop, System.Object dlv )
	{
		Vector3 pos = CommentText.transform.localPosition;

		// 最初の起動時or左端到達時にテキストを差し替えて右端に移動
		if( 0 == loop || 600 < pos.x )
		{
			CommentText.transform.SetLocalPositionY( -100 );
			CommentText.transform.SetLocalPositionX( -300 );
			pos = CommentText.transform.localPosition;

			if( CommentSystemMsg != null && 0 < CommentSystemMsg.Trim().Length ){
				CommentText.GetComponent<TextMesh>().text = CommentSystemMsg;
				CommentSystemMsg = null;
			} else if( CommentLst.Count > 0 ) {
				CommentText.GetComponent<TextMesh>().text = CommentLst[0];
				CommentLst.RemoveAt(0);
			} else {
				CommentText.GetComponent<TextMesh>().text = string.Empty;
			}
		}

		// 非表示範囲ならテキスト表示無しにする
		if( !QuestWindowTop.activeSelf ) {
			if( CommentText.activeSelf ) CommentText.SetActive( false );
			return;
		}

		if( ComboTimeEffect.activeSelf ) return;
		if( !CommentText.activeSelf ) CommentText.SetActive( true );

		// 左端にいる場合は動かしていく
		CommentText.transform.SetLocalPositionX( pos.x + 4 );
	}


	/// <summary>
	/// A rate of exactly 1 shows the invitation text; any other rate shows the multiplier. The time
	/// is split as minutes and seconds, so 125 gives "02" and "05".
	/// </summary>
	private void SetComboTimeWindow( int time, float multi )
	{
		if( multi == 1 ) {
			ComboTimeText.GetComponent<TextMesh>().text = "団員が参戦すればコンボ発生！";
		} else {
			ComboTimeText.GetComponent<TextMesh>().text = "現在、獲得するPTが" + multi + "倍になります！";
		}

		ComboTimeMM.GetComponent<TextMesh>().text = string.Format( "{0:D2}", time/60 );
		ComboTimeSS.GetComponent<TextMesh>().text = string.Format( "{0:D2}", time%60 );
	}

	/// <summary>
	/// Waits 0.5 s, plays sound 15, and shows the combo effect for 2 s before hiding it.
	/// </summary>
	private IEnumerator _ComboTimeEffect()
	{
		yield return new WaitForSeconds(0.5f);

		SceneBase.SePlay.Play(15);
		ComboTimeEffect.SetActive( true );
		yield return new WaitForSeconds(2.0f);

		ComboTimeEffect.SetActive( false );

		yield break;
	}

	private IEnumerator _OpenComboTimeWindow( int time )
	{
		SetComboTimeWindow( time, ComboMulti );

		ComboTimeWindow.SetActive( true );
		ComboTimeWindow.animation.Play( "06_03_04_Bonus_win_IN" );
		yield break;
	}

	/// <summary>
	/// Waits 0.5 s for the out animation before deactivating the window. The time argument is not
	/// read.
	/// </summary>
	private IEnumerator _CloseComboTimeWindow( int time )
	{
		ComboTimeWindow.animation.Play( "06_03_04_Bonus_win_Out" );
		yield return new WaitForSeconds(0.5f);

		ComboTimeWindow.SetActive( false );
		yield break;
	}

	/// <summary>
	/// On its first tick, when the team is ahead, it pushes ReloadSceneState, then an optional
	/// clear bonus dialog, then the team-ahead dialog. Bonus ids from 100000 to 100109 use the
	/// item-or-orb dialog, other non-negative ids the detail dialog, and negative ids none. It pops
	/// itself on tick 2.
	/// </summary>
	protected void SyncAfterState( int idx, uint loop, System.Object dlv )
	{
		// 団員が倒したダイアログ表示

		if( 0 == loop )
		{
			if( IsTeamBoothAhead )
			{
				IsTeamBoothAhead = false;
				sm.PushState( idx, ReloadSceneState );

				if( IsOnlyClearBonus )
				{
					IsOnlyClearBonus = false;
					if( EventQuest.ResultBonus >= 100000 && EventQuest.ResultBonus <= 100109 )
					{
						sm.PushState( idx, ResultItemOrOrbDialogState, null,
									  new EventQuest.ResultItemOrOrbParam(
									  EventQuest.ResultBonus, EventQuest.ResultBonusNum, true));
					}
					else if( EventQuest.ResultBonus >= 0 )
					{
						sm.PushState( idx, ParameterDetailDialogState, null,
									  new EventQuest.ParameterDetailParam(
									  EventQuest.ResultBonus, true, EventQuest.IsResultBonusLost ) );
					}
				}

				sm.PushState( idx, TeamBoothAheadDialogState );
			}
		}

		if( loop == 1 ) {
		}
		
		// sync正常終了したらここで終了
		if( loop == 2 )
		{
			sm.PopState( idx );
		}
	}

	// Map状態複製
	protected override IEnumerator _MapState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			TopMenuScript.Active( true );		// Clickerオブジェクトを作るために必ず生成しなくてはならない
			UiStatus = QuestUiStatus.MAP;
			Scroller.Invalid_all = false;
			SetBlackOut( false, true );

			// クリックボタンを取る
			GameObject clk = Clicker.Get();
			if( null == clk ) yield break;

			// エリアフロア
			for( int i=0; i < Player.QUEST_MAX; ++i )
			{
				if( clk == QuestBooth[i] )
				{
					sm.PushState( idx, QuestWindowState, null, new EventQuest.QuestWindowParam( i, true ) );
					yield break;
				}
			}

			// オプションボタン
			if( clk == EventOptionalButton )
			{
				sm.PushNoneState( idx );
				OnClickEventOptionalButton();

				yield break;
			}
		}
	}

	// ----------------------------------------

	protected void TeamBoothAheadDialogState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _TeamBoothAheadDialogState( idx, loop, dlv ) );
	}

	/// <summary>
	/// On the first tick it builds a dialog with only the cancel button and the first-join or
	/// team-defeat text. Cancel zooms out for 0.3 s. A first join then goes to ranking tab 3;
	/// otherwise the state pops.
	/// </summary>
	protected IEnumerator _TeamBoothAheadDialogState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			if( loop == 0 )
			{
				IsEventClear = false;

				SetBlackOut( true, true );
				SceneBase.SePlay.Play(15);

				QuestFloorClear.SetActive( false );

				QuestDialogTop.SetActive( true );
				QuestDialogTop.animation.Play( "Window_zoom_in" );
				QuestDialogBtnMsg.SetActive( false );
				QuestDialogResult.SetActive( false );
				QuestDialogButtonTop.SetActive( false );
				QuestDialogButtonCancel.SetActive( true );
				QuestDialogText1.SetActive( true );

				string msg = string.Empty;

				// 初回挑戦者は別のメッセージ
				if( Is1stJoin )
				{
					msg = Msg1st;
				}
				else
				{
					msg = "チームメンバーが\n撃破しました。";
				}

				QuestDialogText1.GetComponent<TextMesh>().text = msg;
			}

			// クリックボタンを取る
			GameObject clk = Clicker.Get();
			if( null == clk ) yield break;

			if( clk == QuestDialogButtonCancel )
			{
				QuestDialogTop.SetActive( true );
				QuestDialogTop.animation.Play( "Window_zoom_out" );
				yield return new WaitForSeconds(0.3f);
				QuestDialogTop.SetActive( false );

				// もしはじめての挑戦だったらランキングへ遷移
				if( Is1stJoin )
				{
					EventQuestRanking.LastTabNo = 3;
					EventQuestRanking.SelectEventId = Player.EventId;
					EventQuestRanking.SelectEventOpenId = Player.EventOpenId;
					SceneChange( "20_EventQuestRanking", false );
					yield break;
				}

				sm.PopState( idx );
				yield break;
			}
		}
	}


	/// <summary>
	/// Reloads this scene once. This reruns _OnStartBefore, which applies NextBoothNoPool.
	/// </summary>
	protected void ReloadSceneState( int idx, uint loop, System.Object dlv )
	{
		if( loop == 0 )
			SceneChange( "20_WeeklyEventQuest", false );
	}

	// ----------------------------------------

	// マップ上でクエストのボタンを押した時の処理
	protected override IEnumerator _OnBattleStart( int idx )
	{
		// Keeps the pre-battle HP for the gauge animation, and spends the booth's AP locally
		// before the battle request.
		BossHpCalc = BossHp;

		int use_ap = EventQuestMaster.GetApResult( Player.EventBoothNo );
		Player.NowAp = Player.NowAp - use_ap;

		yield return StartCoroutine( _ApiBattle( idx ) );
	}

	/// <summary>
	/// If the server asks for a sync, the scene is reloaded instead of starting the battle.
	/// Otherwise it updates the bonus rate with the same rise rule and loads at most two helpers
	/// into the battle slots from CharacterNum onward. With CharacterNum 3 and two helpers, ids 3
	/// and 4 are filled and TeamNum1 becomes 5; with no helpers TeamNum1 is left unchanged.
	/// </summary>
	private IEnumerator _ApiBattle( int idx )
	{
		APIConnecter conn = APIConnecter.Create( Const.HOUND_API_EVENT_QUEST_WEEKLY_BATTLE );
		conn.AddField( "pid", "" + Player.Pid );
		conn.AddField( "save_cnt", "" + DataMgr.GetSaveCnt() );
		conn.AddField( "event_id", "" + Player.EventId );
		conn.AddField( "open_id", "" + Player.EventOpenId );
		conn.AddField( "my_booth_no", "" + Player.EventBoothNo );

		yield return StartCoroutine(conn.connect());

		Dictionary<string, object> resp = ParseAndProcessError( idx, conn, SceneChangeOnErrorState );
		if( resp == null )	yield break;

		bool is_need_sync = resp.GetBool( "is_need_sync", false );
		if( is_need_sync )
		{
			UiStatus = QuestUiStatus.MAP;
			SceneChange("20_WeeklyEventQuest", false);
			sm.PushState(idx, null);
			yield break;
		}

		float cm = resp.GetFloat("bonus_rate",1f);
		if( ComboMulti <= 1f && 1f < cm )
			IsUseComboEffect = true;
		ComboMulti = cm;

		List<Dictionary<string, object>> helper = resp.GetList("helper_chara_data");
		int max = helper.Count;
		if( max > 2 ) max = 2;

		for( int i=0; i<max; ++i )
		{
			int chara_id = Player.CharacterNum+i;

			BattleData.CharaScaleBridge[chara_id] = 1.0f; 		// 倍率は1.0で返す
			BattleData.IsHelperBridge[chara_id] = 1;			// 団員ストーリーでは全キャラOK
			BattleData.MaxHpBridge[chara_id] = helper[i].GetInt("hp");
			BattleData.GenderTypeBridge[chara_id] = helper[i].GetInt("gender");
			BattleData.HairTypeBridge[chara_id] = helper[i].GetInt("hair_type");
			BattleData.HairColorBridge[chara_id] = helper[i].GetInt("hair_color");

			// Equipment slots are written by index (0 weapon, 1 helmet, 2 mask, 3 armor, 4 shield,
			// 5 accessory) and then applied with the same indices.
			BattleData.EquipIdBridge[chara_id,0] = helper[i].GetInt("weapon_id");
			BattleData.EquipIdBridge[chara_id,1] = helper[i].GetInt("helmet_id");
			BattleData.EquipIdBridge[chara_id,2] = helper[i].GetInt("mask_id");
			BattleData.EquipIdBridge[chara_id,4] = helper[i].GetInt("shield_id");
			BattleData.EquipIdBridge[chara_id,3] = helper[i].GetInt("armor_id");
			BattleData.EquipIdBridge[chara_id,5] = helper[i].GetInt("acce_id");
			BattleData.EquipLevelBridge[chara_id,0] = helper[i].GetInt("weapon_level");
			BattleData.EquipLevelBridge[chara_id,1] = helper[i].GetInt("helmet_level");
			BattleData.EquipLevelBridge[chara_id,2] = helper[i].GetInt("mask_level");
			BattleData.EquipLevelBridge[chara_id,4] = helper[i].GetInt("shield_level");
			BattleData.EquipLevelBridge[chara_id,3] = helper[i].GetInt("armor_level");
			BattleData.EquipLevelBridge[chara_id,5] = helper[i].GetInt("acce_level");

			CardMaster.BattleEquip( chara_id, 0, BattleData.EquipIdBridge[chara_id,0] );
			CardMaster.BattleEquip( chara_id, 1, BattleData.EquipIdBridge[chara_id,1] );
			CardMaster.BattleEquip( chara_id, 2, BattleData.EquipIdBridge[chara_id,2] );
			CardMaster.BattleEquip( chara_id, 4, BattleData.EquipIdBridge[chara_id,4] );
			CardMaster.BattleEquip( chara_id, 3, BattleData.EquipIdBridge[chara_id,3] );
			CardMaster.BattleEquip( chara_id, 5, BattleData.EquipIdBridge[chara_id,5] );

			BattleData.CharaTypeBridge[chara_id] = 0;

			Battle.VsComId[chara_id] = -1;
			Battle.TeamNum1	= chara_id + 1;
		}
		yield break;
	}

	/// <summary>
	/// Fills the window for a booth in one of three cases. For a beaten booth the decide button is
	/// off and HP is 0. For a released booth it becomes the player's booth, and the action or AP
	/// button is chosen by the AP cost. For a locked booth it shows full master HP.
	/// </summary>
	protected override IEnumerator _OpenQuestWindow( int booth_no, bool use_anim, bool check_boss = false, bool is_enabled = true )
	{
		StopBossObjectAnimation();
		QuestWindowTop.SetActive( true );
		QuestWindowDetail.SetActive( true );
		QuestWindowBg.SetActive( true );
		QuestWindowButtonCancel.SetActive( true );
		QuestWindowBossDetail.SetActive( false );
		QuestWindowQuestId1.SetActive( true );
		QuestWindowQuestId2.SetActive( true );
		QuestWindowTextHifun.SetActive( true );

		QuestWindowName.transform.SetLocalPositionX( 121 );
		QuestWindowName.GetComponent<TextMesh>().text = EventQuestMaster.GetName( booth_no );
		QuestWindowAp.GetComponent<TextMesh>().text = "" + EventQuestMaster.GetApResult( booth_no );
		QuestWindowQuestId1.GetComponent<TextMesh>().text = "" + (booth_no+1);
		QuestWindowQuestId2.GetComponent<TextMesh>().text = "" + (booth_no+1);

		int[] enemy_id = EventQuestMaster.GetEnemyId( booth_no, 1 );
		int boss_hp_max = int.Parse( EventQuestEnemyMaster.GetEnemyData( enemy_id[0] )[ "hp" ] );
		int boss_hp;

		// 撃破済み
		if( Player.EventBoothBoss[booth_no] == 1 )
		{
			QuestWindowButtonDecide.SetActive( false );
			QuestWindowButtonDecideOff.SetActive( true );
			boss_hp = 0;
		}
		// 挑戦中
		else if( Player.EventBoothRelease[booth_no] == 1 )
		{
			Player.EventBoothNo = booth_no;
			SetMyObjectPos( booth_no, false );
			MyObject.SetActive( true );

			QuestWindowButtonDecide.SetActive( true );
			if( Player.NowAp >= EventQuestMaster.GetApResult( booth_no ) )
			{
				QuestWindowButtonAction.SetActive( true );
				QuestWindowButtonAp.SetActive( false );
			}
			else
			{
				QuestWindowButtonAction.SetActive( false );
				QuestWindowButtonAp.SetActive( true );
			}
			QuestWindowButtonDecideOff.SetActive( false );

			// A BossHp of zero or below is replaced by the master maximum.
			if( BossHp <= 0 ) BossHp = boss_hp_max;
			boss_hp = BossHp;
		}
		// 未解放
		else
		{
			QuestWindowButtonDecide.SetActive( false );
			QuestWindowButtonDecideOff.SetActive( true );
			boss_hp = int.Parse( EventQuestEnemyMaster.GetEnemyData( enemy_id[0] )[ "hp" ] );
		}

		float calc = 0f;
		// Normally HP is clamped to the maximum, so 300 of 1000 gives scale 0.3. Right after a
		// battle the gauge instead starts at BossHpCalc so HpGaugeDownState can animate it.
		if( !IsBossBattleAfter )
		{
			if( boss_hp > boss_hp_max ) boss_hp = boss_hp_max;
			QuestDetailGauge_NumHP.GetComponent<TextMesh>().text = "" + boss_hp + " / " + boss_hp_max;
			calc = (float)boss_hp / (float)boss_hp_max;
		}
		else
		{
			QuestDetailGauge_NumHP.GetComponent<TextMesh>().text = "" + (int)BossHpCalc + " / " + boss_hp_max;
			calc = BossHpCalc / boss_hp_max;
		}

		QuestDetailGauge_BossHpBar.transform.SetLocalScaleX( calc );
		IsBossBattleAfter = false;

		SetupClearBonusIcon( booth_no );

		if( use_anim )
		{
			yield return StartCoroutine( AssetBundleManager.WaitAndActive( QuestWindowTop, "Default_slide_In_R" ) );
			SceneBase.SePlay.Play(4);
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// On the first tick it opens the current booth's window, plays a pending combo effect once,
	/// and switches to BOSS status, with the back key enabled on the next tick. Clicks close the
	/// window to the map, show the clear bonus detail, or start the quest if AP covers its cost.
	/// </summary>
	protected override IEnumerator _QuestBossWindowState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			if( loop == 0 )
			{
				Scroller.Invalid_all = true;
				if( SelectBoothNo < 0 ) SelectBoothNo = Player.EventBoothNo;

				yield return StartCoroutine( _OpenQuestWindow( SelectBoothNo, false, false, true ) );

				if( IsUseComboEffect )
				{
					IsUseComboEffect = false;
					yield return StartCoroutine( _ComboTimeEffect() );
				}

				SetBlackOut( true, false );
				TopMenuScript.Active( true );
				UiStatus = QuestUiStatus.BOSS;
			}

			if( loop == 1 )
				AppLifecycleComponent.SetBackKeyEnable( true );

			// クリックボタンを取る
			GameObject clk = Clicker.Get();
			if( null == clk ) yield break;

			// 閉じるボタン
			if( clk == QuestWindowButtonCancel )
			{
				yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine( _CloseQuestWindow() );
				sm.PushState( idx, MapState );
				yield break;
			}

			// クリアボーナスアイコン
			if( clk == QuestWindowBonusItem )
			{
				sm.PushState( idx, SetBlackOutBackState );
				int bonus_item = EventQuestMaster.GetClearBonus( SelectBoothNo, 1 );
				sm.PushState( idx, ParameterDetailDialogState, null,
							  new EventQuest.ParameterDetailParam( bonus_item, false, false ) );
				yield break;
			}

			// 挑戦ボタン
			if( clk == QuestWindowButtonDecide )
			{
				if( Player.NowAp >= EventQuestMaster.GetApResult( SelectBoothNo ) )
					sm.PushState( idx, BeforeExecQuestState );
				else
					sm.PushState( idx, EmptyApState );
				yield break;
			}
		}
	}

	protected void ShowWindowState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _ShowWindowState( idx, loop, dlv ) );
	}

	/// <summary>
	/// Reopens the current booth's window without animation, then pops itself.
	/// </summary>
	protected IEnumerator _ShowWindowState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			yield return StartCoroutine( _OpenQuestWindow( Player.EventBoothNo, false, false, true ) );
			sm.PopState( idx );
		}
	}


	/// <summary>
	/// Treats every quest as a boss battle.
	/// </summary>
	protected override bool IsBossBattleTiming( int quest_id )
	{
		return true;
	}

	/// <summary>
	/// Pushes the gauge animation, then a result dialog chosen by the ResultItem range, then
	/// ShowWindowState. IsBossBattleAfter is set first so that window starts its gauge at
	/// BossHpCalc.
	/// </summary>
	protected override void OnBossBattleAfter( int idx )
	{
		sm.PushState( idx, HpGaugeDownState );

		if( EventQuest.ResultItem >= 100000 && EventQuest.ResultItem <= 100109 )
		{
			sm.PushState( idx, ResultItemOrOrbDialogState, null,
						  new EventQuest.ResultItemOrOrbParam(
						  EventQuest.ResultItem, EventQuest.ResultItemNum, false));
		}
		else if( EventQuest.ResultItem >= 0 && EventQuest.ResultItem < 100000 )
		{
			sm.PushState( idx, ParameterDetailDialogState, null,
						  new EventQuest.ParameterDetailParam(
						  EventQuest.ResultItem, true, EventQuest.IsResultItemLost ) );
		}
		else if( EventQuest.ResultGold > 0 || EventQuest.ResultItem == 100150 )
		{
			sm.PushState( idx, ResultGoldOrStoneDialogState );
		}

		IsBossBattleAfter = true;
		sm.PushState( idx, ShowWindowState );
	}

	private void HpGaugeDownState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _HpGaugeDownState( idx, loop, dlv ) );
	}

	/// <summary>
	/// Example: 1000 → 400 gives a step of 20 per tick, starting after tick 5, so the gauge reaches
	/// 400 at tick 35. Steps are at least 1, the value snaps to BossHp once it undershoots or
	/// reaches tick 70, and the shown value is clamped at 0. When no damage was dealt it pops after
	/// 0.5 s on the first tick.
	/// </summary>
	private IEnumerator _HpGaugeDownState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			SetBlackOut( true, false );

			if( loop == 0 )
			{
				QuestWindowButtonDecide.SetActive( false );
				QuestWindowButtonDecideOff.SetActive( true );

				int[] id = EventQuestMaster.GetEnemyId( Player.EventBoothNo, 1 );
				BossHpMaxCalc = (float)int.Parse( EventQuestEnemyMaster.GetEnemyData( id[0] )[ "hp" ] );

				GaugeMove = ( BossHpCalc - (float)BossHp ) / 30.0f;
				if( GaugeMove < 1 ) GaugeMove = 1;
			}

			if( 5 < loop )
			{
				BossHpCalc -= GaugeMove;
				if( BossHpCalc < BossHp || 70 <= loop ) BossHpCalc = BossHp;	// うまく行って5*13で65になる想定
			}

			float calc = BossHpCalc;
			if( calc < 0 ) 				calc = 0;
			QuestDetailGauge_NumHP.GetComponent<TextMesh>().text = "" + (int)calc + " / " + (int)BossHpMaxCalc;
			calc /= BossHpMaxCalc;

			QuestDetailGauge_BossHpBar.transform.SetLocalScaleX( calc );

			if( BossHpCalc <= BossHp ) {
				yield return new WaitForSeconds(0.5f);
				sm.PopState( idx );
				yield break;
			}
		}
	}

	// ---------------------------------------------------------------------

	protected override IEnumerator _QuestBossKillState( int idx, uint loop, System.Object dlv )
	{
		using( sm.Bind( idx ) )
		{
			if( loop == 0 )
			{
				TopMenuScript.Active( false );
				UiStatus = QuestUiStatus.BOSS_KILL;
				sm.PushState( idx, OpenBossKillEffectState );
				yield break;
			}

			if( loop == 1)
			{
				if( EventQuest.ResultBonus >= 100000 && EventQuest.ResultBonus <= 100109 )
				{
					sm.PushState( idx, ResultItemOrOrbDialogState, null,
								  new EventQuest.ResultItemOrOrbParam(
								  EventQuest.ResultBonus, EventQuest.ResultBonusNum, true));
				}
				else if( EventQuest.ResultBonus >= 0 )
				{
					sm.PushState( idx, ParameterDetailDialogState, null,
								  new EventQuest.ParameterDetailParam(
								  EventQuest.ResultBonus, true, EventQuest.IsResultBonusLost ) );
				}
				yield break;
			}

			if( loop == 2 )
			{
				if( IsEventClear )
				{
					sm.PushState( idx, ClearDialogState );
				}
				else if( IsReleaseNewFloor )
				{
					sm.PushState( idx, NewFloorDialogState );
				}
				yield break;
			}

			if( loop == 3 )
			{
					yield return new WaitForSeconds(0.5f);
					yield return StartCoroutine( _CloseQuestWindow() );
					yield return StartCoroutine( _OpenQuestReleaseAnimation() );
					sm.PushState( idx, MapState );
			}
		}
	}

	/// <summary>
	/// Marks the next booth released and unbeaten and resets its clear count from master data. If a
	/// booth object exists for it, that booth gets the release animation; otherwise a new floor is
	/// flagged. It saves that booth.
	/// </summary>
	protected override void SetBoothRelease()
	{
		EventQuest.IsEventClear = false;
		EventQuest.IsReleaseNewFloor = false;

		// 終了判定　次のブースNoを包含した数を渡すとor演算で終了判定
		int next_booth_no = Player.EventBoothNo + 1;
		Player.EventBoothRelease[next_booth_no] = 1;				// 解放フラグを次に渡す
		Player.EventBoothClearCnt[next_booth_no] =  EventQuestMaster.GetClearMax(next_booth_no);
		Player.EventBoothBoss[next_booth_no] = 0;	// 次のエリアのリリースパスをもってくる

		if( null != EventQuest.QuestBooth[next_booth_no] )
			EventQuest.ReleaseAnimation1 = next_booth_no;
		else
			EventQuest.IsReleaseNewFloor = true;

		Player.SaveEventQuest( next_booth_no );
	}

}
