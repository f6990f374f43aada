/*
 * Drives the gacha selection scene with a StateMachine that is advanced once per Update and
 * started on layer 0. InitState fetches the grimoire master over the API, hands it to
 * GachaMaster2, then builds two scrolling columns of grimoire windows whose GameObjects map to
 * grimoire ids in GrimoireWindowDic. IdleState sends clicks to the gem breakdown dialog, the shop,
 * or GrimoireDetailState, which in turn pushes SampleState or GachaState above itself. The static
 * sPoolGrimoireId and sOmakePool outlive a scene load, so a reload can reopen one grimoire's
 * detail and play a bonus effect over it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using jp.co.quaronex.common;

public partial class Gacha2 : SceneBase
{
	public GameObject BlackOutFront;
	public GameObject BlackOutBack;

	public GameObject MainMenu;
	public GameObject GrimoireList;
	public GameObject GrimoireDetail;
	public GameObject GrimoireDetailButtonDecide;
	public GameObject GrimoireDetailButtonCancel;
	public GameObject GrimoireDetailButtonSumple;

	public GameObject PlayerGem;
	public GameObject ChargeGemButton;
    public GameObject GemCountWindow;

	public GameObject ItemSample;
	public GameObject ItemSampleArrowLeft;
	public GameObject ItemSampleArrowRight;
	public GameObject ItemDetail;
	public GameObject ItemDetailButtonCancel;

	public WebViewComponent WebViewComp;

	public GameObject NormalPack;
	public GameObject MoviePack;
	public GameObject MovieBlackOut;
	public GameObject MovieWhiteOut;
	public GameObject MovieObject;
	public GameObject UI003;
	public GameObject UI004;
	public GameObject UI012;
	/// <summary>
	/// IsMovieEnd is set by _PlayMovie when its timeline finishes; IsMovieCancel is set on mouse
	/// release, and MovieState checks it so the move to the result scene happens only once.
	/// </summary>
	private bool IsMovieEnd;
	private bool IsMovieCancel;

	private ScrollController Scroller;
	/// <summary>
	/// Maps each window GameObject built by SetupGrimoireWindow to its grimoire id; IdleState looks
	/// clicked objects up here and OnSceneChange destroys every key.
	/// </summary>
	private Dictionary<GameObject, int> GrimoireWindowDic;
	/// <summary>
	/// Stays -1 until a grimoire is chosen; OnGUI, SetSample and _OpenGrimoireDetail all read the
	/// selected id from here.
	/// </summary>
	private int SelectGrimoireId = -1;
	private GrimoireDetailController GrimoireDetailCtl;
	private CommonDialog CommonDialogInst;
	
	/// <summary>
	/// Bonus entries kept across a scene load; InitState pushes OmakeState with them once and then
	/// sets this back to null.
	/// </summary>
	private static List<Dictionary<string, System.Object>> sOmakePool = null;
	/// <summary>
	/// When true, SetupGrimoireWindow builds only ColorType 4 grimoires; when false it skips every
	/// ColorType 4 grimoire.
	/// </summary>
	public static bool sIsYellowOnly = false;
	/// <summary>
	/// Vertical spacing of rows inside a column: row n sits at y = -n * 140.
	/// </summary>
	private const float GRIMOIRE_WINDOW_HEIGHT = 140;

	/// <summary>
	/// Position in the selected grimoire's item list shown by the sample window; reset to 0 each
	/// time GrimoireDetailState is entered with a parameter.
	/// </summary>
	private int SampleIdx = 0;

	/// <summary>
	/// Payload for GrimoireDetailState; IsOpenWindow false means the detail window is already on
	/// screen and must not be opened again.
	/// </summary>
	class GrimoireDetailParam {
		public int GrimoireId;
		public bool IsOpenWindow;

		public GrimoireDetailParam( int gid, bool open ) {
			GrimoireId = gid;
			IsOpenWindow = open;
		}
	}

	/// <summary>
	/// Payload for DialogState choosing the message, the gray frame and which of the two buttons is
	/// visible.
	/// </summary>
	class DialogParam {
		public string Msg;
		public bool IsGrayFrame;
		public bool IsDecideOn;
		public bool IsCancelOn;

		public DialogParam( string msg, bool gray, bool decide, bool cancel ) {
			Msg = msg;
			IsGrayFrame = gray;
			IsDecideOn = decide;
			IsCancelOn = cancel;
		}
	}

	// state machine
	private StateMachine mStm;

	/// <summary>
	/// Debug builds only: two 20-pixel rows show the current and previous state of layer 0,
	/// followed by test buttons.
	/// </summary>
	void OnGUI() {
		if ( ! Const.IsDebugBuild() )
			return;

		int n =0;
		GUI.Button( new Rect( 0, n++ * 20, 240, 20 ), "cur : " + mStm.DebugCurState(0) );
		GUI.Button( new Rect( 0, n++ * 20, 240, 20 ), "prev: " + mStm.DebugPrevState(0) );

		// click 直接ゲット
		if ( ItemSample.activeSelf ) {
			n++;
			n++;
			n++;
			// Three empty rows are left below the labels; while a sample is shown this grants one
			// copy of the item at the current SampleIdx directly.
			if ( GUI.Button( new Rect( 0, n++ * 20, 240, 60 ), "GET CARD" ) ) {
				int item_idx = GachaMaster2.CalcItemIndex( SelectGrimoireId, SampleIdx );
				int item_id = GachaMaster2.GetItemId( SelectGrimoireId, item_idx );
				Player.AddCard( item_id, 1 );
			}
		}

		//サンプルを出してる最中は表示させない
		if ( GrimoireDetailCtl.gameObject.activeSelf ) {
			n++;
			// Runs GachaMaster2._DebugLottery for the selected grimoire as a coroutine and logs
			// its result string between two marker lines.
			if ( GUI.Button( new Rect( 0, n++ * 20, 240, 40 ), "Lot Sampling" ) ) {
				Debug.Log( "================ Lot Sampling Start!! =====================" );
				
				// サンプリング結果を出力
				StartCoroutine(
					GachaMaster2._DebugLottery( SelectGrimoireId,
											   delegate( string ret ) {
						Debug.Log( ret );
						Debug.Log( "================ End Lot Sampling =====================" );
					}
					)
				);
			}
		}


	}

	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();

		// Registers OnSceneChange so the grimoire windows are destroyed when the scene changes.
		SceneChangeCallback = OnSceneChange;

		// add State
		mStm = new StateMachine();
		
		Scroller = GrimoireList.GetComponent<ScrollController>();

		GrimoireWindowDic = new Dictionary<GameObject, int>();

		// Created once here and reused by every DialogState push.
		CommonDialogInst = CommonDialog.Create( false );
		CommonDialogInst.SetAdjustZByGameObject( SceneChangeBg );
		GrimoireDetailCtl = GrimoireDetail.GetComponent<GrimoireDetailController>();
	}

	private void Start()
	{
		SceneChangeBg.SetActive( true );

		if ( SoundPlay.isPlayingIndex() != 0 ) {
			SoundPlay.Play( 0 );
		}

		Player.SetHistory( Application.loadedLevelName );

		// Seeds UnityEngine.Random from LocalTime.time before any state runs.
		UnityEngine.Random.seed = LocalTime.time;

		Player.HideGameObject();

		// The whole flow starts here with InitState on layer 0.
		mStm.PushState( 0, InitState );
	}

	// Update is called once per frame
	private void Update()
	{
		mStm.UpdateAll();
	}

	/// <summary>
	/// Grimoire id to reopen directly after a scene load; -1 means open the list normally. Static,
	/// so it survives the reload.
	/// </summary>
	private static int sPoolGrimoireId = -1;

	/// <summary>
	/// Each state that needs to wait hands its work to the matching underscore coroutine, which
	/// holds mStm.Bind(idx) for its duration.
	/// </summary>
	void InitState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _InitState( idx, loop, dlv ) );
	}

	IEnumerator _InitState( int idx, uint loop, System.Object dlv )
	{
		using( mStm.Bind( idx ) ) {
			// Loop 0 fetches and parses the grimoire master; the loop 1 branch builds the scene
			// from the parsed data.
			if ( loop == 0 ) {
				PlayerGem.SetText( "" + Player.Gem );

				// 通信
				APIConnecter conn = APIConnecter.Create( Const.HOUND_API_GRIMOIRE );
				conn.AddField( "pid", "" + Player.Pid );
				
				// The loading indicators stay on only while the request is in flight.
				SetLoading( true );
				yield return StartCoroutine( conn.connect( null ) );
				SetLoading( false );

				// A connection error ends the state here without showing a dialog.
				if ( conn.IsError() ) {
					yield break;
				}
				
				// 結果を取得
				Dictionary<string, System.Object> resp = conn.GetResponse();
				
				APIResponseReply reply_flag = (APIResponseReply)resp.GetInt( "reply_flag" );
				// Maintenance and any other non-success reply each push a gray, cancel-only
				// DialogState instead of building the scene.
				if ( reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE ) {
					// メンテナンス中なのでダイアログ出して戻る
					mStm.PushState( idx, DialogState, null
						, new DialogParam( "ただいまメンテナンス中です", true, false, true )
					);
					yield break;
				}
				else if ( reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS ) {
					mStm.PushState( idx, DialogState, null
						, new DialogParam( "通信に失敗しました\n電波の届く場所で\nリトライして下さい", true, false, true )
					);
					yield break;
				}

				// マスタを取得
				List<Dictionary<string, System.Object>> lst = resp.GetList( "gacha_master2" );

				// json を解析
				string path = Dynolib.GetDocumentPath();
				// When GachaMaster2.Parse returns false, the same failure dialog as for a bad
				// reply is shown.
				if ( ! GachaMaster2.Parse( lst, path ) ) {
					mStm.PushState( idx, DialogState, null
						, new DialogParam( "通信に失敗しました\n電波の届く場所で\nリトライして下さい", true, false, true )
					);
					yield break;
				}
			}
			else if( loop == 1 ) {
				int gid = -1;
				// A pooled id is used only if GachaMaster2 still has data for it, and it is
				// cleared either way, so it applies to one load.
				if ( sPoolGrimoireId >= 0 ) {
					GachaData dat = GachaMaster2.GetGachaData( sPoolGrimoireId );
					if ( dat != null ) {
						gid = sPoolGrimoireId;
					}
					sPoolGrimoireId = -1;
				}
				// No pooled id: fade out the loading background over 0.2 s, build the list, then
				// show the info web view if Player has a URL for this scene.
				if ( gid < 0 ) {
					if ( ! MainMenu.activeSelf ) {
						SetBlackOut( false );
					}
					SceneChangeBg.animation.Play( "Default_fadeout" );
					Loading1.SetActive( false );
					Loading2.SetActive( false );
					yield return new WaitForSeconds( 0.2f );
					SceneChangeBg.SetActive( false );
	
					SetupGrimoireWindow( sIsYellowOnly );
					
					string html_url = Player.GetInfo2HtmlUrl( Application.loadedLevelName );
					if ( html_url != null ) {
						// Scrolling is disabled while the web view is up; the loop polls IsUsing
						// every frame and scrolling is re-enabled once it is done.
						Scroller.Invalid_all = true;
						WebViewComp.Show( html_url );
					}
					
					yield return 1;
					while ( WebViewComp.IsUsing() ) {
						yield return 1;
					}
					// The web view component is destroyed after this first pass whether or not a
					// page was shown.
					Destroy( WebViewComp.gameObject );
					WebViewComp = null;
					
					Scroller.Invalid_all = false;
	
					mStm.PushState( idx, IdleState );
				}
				else {
					// Pooled id: the list is built behind the detail, and the detail is opened
					// without animation before the fade out.
					SetupGrimoireWindow( sIsYellowOnly );
					SelectGrimoireId = gid;
					yield return StartCoroutine( _OpenGrimoireDetail( false ) );

					// 奥側の暗幕を表示
					SetBlackOut( true, false );

					SceneChangeBg.animation.Play( "Default_fadeout" );
					Loading1.SetActive( false );
					Loading2.SetActive( false );
					yield return new WaitForSeconds( 0.2f );
					SceneChangeBg.SetActive( false );

					// Idle is pushed first and the detail above it, so cancelling the detail
					// returns to the list; the bonus state, if any, is pushed last and sits on
					// top.
					mStm.PushState( idx, IdleState );
					mStm.PushState( idx, GrimoireDetailState, null
						, new GrimoireDetailParam( gid, false )
					);
					if ( sOmakePool != null && sOmakePool.Count > 0 ) {
						mStm.PushState( idx, OmakeState, null, sOmakePool );
						sOmakePool = null;
					}
				}
			}
		}
	}

	void IdleState( int idx, uint loop, System.Object dlv )
	{
		// Clears a black-out left behind by a closed overlay while the main menu is hidden; then
		// one click per call is routed to the gem breakdown dialog (Gem1Info and Gem2Info), the
		// shop, or a grimoire window.
		if ( ! MainMenu.activeSelf ) {
			SetBlackOut( false );
		}

		// クリック判定
		GameObject clk = Clicker.Get();
		if (clk == null)
			return;

		// GEM部分をクリック
		if (clk == GemCountWindow) {
            // 表示している数値の内容を表示するダイアログを表示する
            mStm.PushState( idx, DialogState, null
                , new DialogParam( "(GEM内訳)\n\n課金チャージ分 : " + Player.Gem1Info + " GEM\n無料配布分        : " + Player.Gem2Info + " GEM"
                    , true, false, true
                )
            );
		}
		// ショップへ飛ばす
		else if( clk == ChargeGemButton ) {
			SePlay.Play( 4 );
			SceneChange( "07_ShopGem", true, true );
		}
		// グリモワールクリック
		else if ( GrimoireWindowDic.ContainsKey( clk ) ) {
			// A grimoire window click opens that grimoire's detail with animation, since
			// IsOpenWindow is true.
			SePlay.Play( 4 );
			int grimoire_id = GrimoireWindowDic[clk];
			mStm.PushState( idx, GrimoireDetailState, null
				, new GrimoireDetailParam( grimoire_id, true )
			);
		}
	}

	void GrimoireDetailState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _GrimoireDetailState( idx, loop, dlv ) );
	}

	IEnumerator _GrimoireDetailState( int idx, uint loop, System.Object dlv )
	{
		// The back black-out is kept on for as long as the detail is shown.
		using( mStm.Bind( idx ) ) {
			// 真っ暗闇
			SetBlackOut( true, false );

			if ( loop == 0 ) {
				// 値渡しで来てるか
				if ( dlv == null ) {
					// Without a GrimoireDetailParam the state pops itself at once.
					mStm.PopState( idx );
					yield break;
				}
	
				GrimoireDetailParam prm = (GrimoireDetailParam)dlv;
				SelectGrimoireId = prm.GrimoireId;
				SampleIdx = 0;
	
				// Opens with animation only when the caller has not already shown the window.
				if ( prm.IsOpenWindow ) {
					// ウィンドウを開いて中身を設定
					yield return StartCoroutine( _OpenGrimoireDetail( true ) );
				}
			}
	
			// クリック判定
			GameObject clk = Clicker.Get();
			if (clk == null)
				yield break;
	
			// サンプルを見る
			if (clk == GrimoireDetailButtonSumple) {
				// Sample and decide push the next state above this one, so this state resumes when
				// they pop.
				SePlay.Play( 4 );
				mStm.PushState( idx, SampleState );
			}
			// ガチャを引く
			else if (clk == GrimoireDetailButtonDecide) {
				mStm.PushState( idx, GachaState );
			}
			// 戻る
			else if (clk == GrimoireDetailButtonCancel) {
				// Cancel hides the detail and pops back to the state below, such as IdleState.
				SetBlackOut( false );
				SePlay.Play( 5 );
				yield return StartCoroutine( GrimoireDetailCtl.Hide( true ) );
				mStm.PopState( idx );
			}
		}
	}

	void GachaState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _GachaState( idx, loop, dlv ) );
	}

	void SampleState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _SampleState( idx, loop, dlv ) );
	}

	/// <summary>
	/// Hides the detail window, fills and zooms in the item sample, then steps through the selected
	/// grimoire's items until cancel.
	/// </summary>
	IEnumerator _SampleState( int idx, uint loop, System.Object dlv )
	{
		using( mStm.Bind( idx ) ) {
			// 真っ暗闇
			SetBlackOut( true, false );

			// ItemDetail is activated before SetSample fills it.
			if ( loop == 0 ) {
				// 詳細ウィンドウを閉じておく
				yield return StartCoroutine( GrimoireDetailCtl.Hide( true ) );

				// 設定する前に有効にしておく
				ItemDetail.SetActive( true );

				SetSample();

				yield return StartCoroutine( _OpenSampleWindow() );
			}

			// クリック判定
			GameObject clk = Clicker.Get();

			// 前のサンプルへ
			if (clk == ItemSampleArrowLeft) {
				SePlay.Play( 6 );
				// The stepped index is passed through GachaMaster2.CalcItemIndex before use, and
				// the coroutine then waits on AssetBundleManager.WaitRoutine for the new item.
				SampleIdx = GachaMaster2.CalcItemIndex( SelectGrimoireId, SampleIdx - 1 );
				SetSample();
				yield return StartCoroutine( AssetBundleManager.WaitRoutine() );
			}
			// 次のサンプルへ
			else if (clk == ItemSampleArrowRight) {
				SePlay.Play( 6 );
				SampleIdx = GachaMaster2.CalcItemIndex( SelectGrimoireId, SampleIdx + 1 );
				SetSample();
				yield return StartCoroutine( AssetBundleManager.WaitRoutine() );
			}
			// 詳細ウィンドウを閉じる
			else if (clk == ItemDetailButtonCancel) {
				SePlay.Play( 5 );
				// Cancel reverses the entry order: close the sample, reopen the detail with
				// animation, then pop back to GrimoireDetailState.
				yield return StartCoroutine( _CloseSampleWindow() );
				yield return StartCoroutine( _OpenGrimoireDetail( true ) );
				mStm.PopState( idx );
			}
		}
	}

	/// <summary>
	/// Looks up the item id at SampleIdx for the selected grimoire and loads it into
	/// ItemDetailController, activating ItemDetail first.
	/// </summary>
	void SetSample()
	{
		int item_id = GachaMaster2.GetItemId( SelectGrimoireId, SampleIdx );

		ItemDetail.SetActive( true );
		ItemDetailController idc = ItemDetail.GetComponent<ItemDetailController>();
		idc.Set( item_id, 1, 0, false, true );
	}

	/// <summary>
	/// Turns the pooled entries into parallel arrays for BonusController; each entry needs int
	/// item_id, item_num and item_is_over, and a nonzero item_is_over gives GachaOmakeOver.
	/// </summary>
	void OmakeState( int idx, uint loop, System.Object dlv )
	{
		if ( loop == 0 ) {
			if ( dlv == null ) {
				mStm.PopState( idx );
			}

			List<Dictionary<string, System.Object>> omake = (List<Dictionary<string, System.Object>>)dlv;

			BonusController omk = new BonusController();

			int[] ids = new int[omake.Count];
			int[] nums = new int[omake.Count];
			BonusType[] types = new BonusType[omake.Count];
			int i = 0;
			foreach( Dictionary<string, System.Object> dic in omake ) {
				ids[i] = (int)dic["item_id"];
				nums[i] = (int)dic["item_num"];
				int over = (int)dic["item_is_over"];
				if ( over == 0 ) {
					types[i] = BonusType.GachaOmake;
				} else {
					types[i] = BonusType.GachaOmakeOver;
				}
				++i;
			}

			// An empty list pops the state at once.
			if ( i <= 0 ) {
				mStm.PopState( idx );
				return;
			}

			// When data comes back, a new bonus_eff object plays the effect over BlackOutFront and
			// passes idx to CallbackCloseOmake, which pops this state when it finishes.
			bool ok = omk.SetBonusList( i, ids, nums, types );
			if ( ok ) {
				List<BonusData> bd = omk.GetData( true );
				if ( bd.Count > 0 ) {
					BlackOutFront.SetActive( true );
					var obj = new GameObject( "bonus_eff" );
					BonusEffectController bec = obj.AddComponent<BonusEffectController>();
					bec.Init( bd, "", BlackOutFront );
					bec.Run( this.gameObject, CallbackCloseOmake, idx );
				}
			}
		}
	}

	/// <summary>
	/// Unboxes the layer index that OmakeState passed to Run and pops that layer.
	/// </summary>
	void CallbackCloseOmake( System.Object dlv )
	{
		int idx = (int)dlv;
		mStm.PopState( idx );
	}

	/// <summary>
	/// Sample and arrows are hidden first; the arrows come back 0.3 s after the zoom-in finishes.
	/// </summary>
	IEnumerator _OpenSampleWindow()
	{
		ItemSample.SetActive( false );
		ItemSampleArrowLeft.SetActive( false );
		ItemSampleArrowRight.SetActive( false );

		yield return StartCoroutine( AssetBundleManager.WaitAndActive( ItemSample, "Window_zoom_in" ) );
		yield return new WaitForSeconds( 0.3f );
		ItemSampleArrowLeft.SetActive( true );
		ItemSampleArrowRight.SetActive( true );
	}

	/// <summary>
	/// Arrows hide at once; the sample is deactivated after the 0.5 s zoom-out.
	/// </summary>
	IEnumerator _CloseSampleWindow()
	{
		ItemSampleArrowLeft.SetActive( false );
		ItemSampleArrowRight.SetActive( false );
		ItemSample.animation.Play( "Window_zoom_out" );

		// 演出
		yield return new WaitForSeconds( 0.5f );

		ItemSample.SetActive( false );
	}

	/// <summary>
	/// Showing turns on exactly one black-out: is_front true gives Front only, false gives Back
	/// only. Hiding turns both off. SetActive is skipped when an object is already in the wanted
	/// state.
	/// </summary>
	void SetBlackOut( bool mode_show, bool is_front=true )
	{
		if ( mode_show ) {
			if ( BlackOutFront.activeSelf != is_front ) {
				BlackOutFront.SetActive( is_front );
			}
			if ( BlackOutBack.activeSelf != ! is_front ) {
				BlackOutBack.SetActive( ! is_front );
			}
		} else {
			if ( BlackOutFront.activeSelf ) {
				BlackOutFront.SetActive( false );
			}
			if ( BlackOutBack.activeSelf ) {
				BlackOutBack.SetActive( false );
			}
		}
	}

	void SetLoading( bool is_active )
	{
		Loading1.SetActive( is_active );
		Loading2.SetActive( is_active );
	}

	/// <summary>
	/// Column 0 comes from GetLeftIdList and slides in from the left, column 1 from GetRightIdList
	/// from the right; if either list is null nothing is built.
	/// </summary>
	void SetupGrimoireWindow( bool is_yellow = false )
	{
		List<int>[] id_list = new List<int>[2];
		id_list[0] = GachaMaster2.GetLeftIdList();
		id_list[1] = GachaMaster2.GetRightIdList();
		if ( id_list[0] == null || id_list[1] == null ) {
			return;
		}

		int maxh = 0;

		// 左右２回転
		for ( int i=0; i<2; ++i ) {
			bool anim_left = true;
			if ( i == 1 ) {
				anim_left = false;
			}
			int n=0;
			// n counts only windows actually built, so filtered grimoires leave no gap in the
			// column.
			foreach ( int gid in id_list[i] ) {
				GachaData dat = GachaMaster2.GetGachaData( gid );

				// 黄グリモワールのみ表示？
				if ( is_yellow ) {
					if ( dat.ColorType != 4 ) {
						continue;
					}
				}
				else {
					if ( dat.ColorType == 4 ) {
						continue;
					}
				}

				// Each window gets a parent named after the grimoire at y = -n * 140 inside
				// GrimoireList.
				GameObject parent = new GameObject( dat.Name );
				parent.transform.parent = GrimoireList.transform;
				ExtensionTransform.SetLocalPosition( parent.transform,
					0,
					- n * GRIMOIRE_WINDOW_HEIGHT,
					1
				);
				GameObject wnd = GrimoireWindowController.MakeWindow( parent );
				// The window object is the click key; IdleState maps it back to this GrimoireId.
				GrimoireWindowDic[wnd] = dat.GrimoireId;
				wnd.SetActive( true );
				GrimoireWindowController gwc = wnd.GetComponent<GrimoireWindowController>();

				// Player.Gem and the orb count for this ColorType are passed along with the costs.
				gwc.Setup( dat.GrimoireId, dat.Name, dat.ColorType,
					dat.BookVol,
					dat.GemCost,
					dat.OrbCost,
					Player.Gem,
					Player.Orb[dat.ColorType]
				);
				gwc.SlideIn( anim_left );

				++n;
			}
			// The scroll limit comes from the taller column: 5 left and 3 right windows give
			// max(4*140, 2*140) = 560. A column with one or zero windows leaves maxh unchanged.
			if ( maxh < (n-1)*140 ) {
				maxh = (n-1)*140;
			}
		}

		GrimoireList.SetActive( true );

		// 右側上に沿う感じでスクロールさせるため
		Scroller.Limit_y_max = maxh;
	}

	/// <summary>
	/// Fills the detail window from the selected grimoire's GachaData and the player's currency,
	/// then waits for Show; InitState passes false when reopening after a scene load.
	/// </summary>
	IEnumerator _OpenGrimoireDetail( bool use_anim )
	{
		GachaData dat = GachaMaster2.GetGachaData( SelectGrimoireId );
		GrimoireDetailCtl.Setup( dat.Name, dat.Description,
			dat.ColorType,
			dat.BookVol,
			dat.GemCost,
			dat.OrbCost,
			Player.Gem,
			Player.Orb[dat.ColorType],
			dat.LimitCnt
		);
		yield return StartCoroutine( GrimoireDetailCtl.Show( use_anim ) );
	}

	/// <summary>
	/// Clears the pooled id so the reloaded scene opens on the list, then leaves the layer in a
	/// none state while the scene changes.
	/// </summary>
	void ReloadSceneState( int idx, uint loop, System.Object dlv )
	{
		sPoolGrimoireId = -1;
		
		SceneChange( "07_Gacha2", true, true );
		mStm.PushNoneState( idx );
	}

	/// <summary>
	/// dlv is a bool choosing front (true) or back (false); the black-out is applied and the state
	/// pops in the same call.
	/// </summary>
	void BlackOutState( int idx, uint loop, System.Object dlv )
	{
		// 引数が来ていなければ 終了
		if ( dlv == null ) {
			mStm.PopState( idx );
		}

		SetBlackOut( true, (bool)dlv );
		mStm.PopState( idx );
	}

	void DialogState( int idx, uint loop, System.Object dlv )
	{
		StartCoroutine( _DialogState( idx, loop, dlv ) );
	}

	/// <summary>
	/// Opens CommonDialogInst over the front black-out on loop 0; later calls check for a decide or
	/// cancel click, and either one plays the close animation, waits 0.5 s and pops.
	/// </summary>
	IEnumerator _DialogState( int idx, uint loop, System.Object dlv )
	{
		using( mStm.Bind( idx ) ) {

			// 引数が来ていなければ 終了
			if ( dlv == null ) {
				mStm.PopState( idx );
			}
			DialogParam prm = (DialogParam)dlv;

			if ( loop == 0 ) {
				SetBlackOut( true, true );

				SePlay.Play( 9 );

				CommonDialogInst.SetFrame( prm.IsGrayFrame );
				CommonDialogInst.SetDetailText( prm.Msg );
				CommonDialogInst.SetButtonActive( "Decide_Button_ON", prm.IsDecideOn );
				CommonDialogInst.SetButtonActive( "cancelButton", prm.IsCancelOn );
				CommonDialogInst.SetDetailFontSize( 5.0f );
				CommonDialogInst.OpenAnimation();
			}

			// クリック判定
			GameObject clk = Clicker.Get();
			if (clk == null)
				yield break;

			// 消す
			if ( CommonDialogInst.IsDecideClick( clk ) ) {
				SePlay.Play( 4 );
				CommonDialogInst.CloseAnimation();
				yield return new WaitForSeconds( 0.5f );
				mStm.PopState( idx );
			}
			if ( CommonDialogInst.IsCancelClick( clk ) ) {
				SePlay.Play( 5 );
				CommonDialogInst.CloseAnimation();
				yield return new WaitForSeconds( 0.5f );
				mStm.PopState( idx );
			}
		}
	}

	/// <summary>
	/// On loop 0 disables Clicker, swaps NormalPack for MoviePack and starts _PlayMovie; later
	/// calls leave for 07_GachaResult on mouse release or when the movie ends.
	/// </summary>
	void MovieState( int idx, uint loop, System.Object dlv )
	{
		if ( loop == 0 ){
			Clicker.SetEnabled( false );

			SePlay.Play( 80 ); // アタタタタ

			NormalPack.SetActive( false );
			MoviePack.SetActive( true );

			StartCoroutine( _PlayMovie( idx ) );
		}

		// マウスのボタンが離された時の処理
		if (Input.GetMouseButtonUp(0) && !IsMovieCancel)
		{
			IsMovieCancel = true;
			SePlay.Stop();

			PerformSceneChange( "07_GachaResult", false, false );
		}
		else if ( IsMovieEnd && !IsMovieCancel )
		{
			IsMovieEnd = false;
			SePlay.Stop();

			PerformSceneChange( "07_GachaResult", false, false );
			mStm.PushNoneState( idx );
		}
	}

	/// <summary>
	/// A fixed timeline of 0.5 + 0.5 + 2.0 + 0.3 + 1.2 = 4.5 s runs before IsMovieEnd is set.
	/// </summary>
	IEnumerator _PlayMovie( int idx )
	{
		yield return new WaitForSeconds( 0.5f );
		
		MovieBlackOut.animation.Play( "Default_fadeout 10" );
		
		yield return new WaitForSeconds( 0.5f );
		MovieBlackOut.SetActive( false );

		yield return new WaitForSeconds( 2.0f );

		// カードが光る部分
		UI004.SetActive( true );
		UI012.SetActive( true );
		yield return new WaitForSeconds( 0.3f );
		MovieWhiteOut.SetActive( true );
		MovieWhiteOut.animation.Play( "07_02_07_white_in" );
		yield return new WaitForSeconds( 1.2f );
		IsMovieEnd = true;
	}

	/// <summary>
	/// Destroys every grimoire window registered in GrimoireWindowDic.
	/// </summary>
	private void OnSceneChange() {
		foreach ( GameObject key in GrimoireWindowDic.Keys ) {
			Destroy( key );
		}
	}

	/// <summary>
	/// Moves SceneChangeBg to z 500 before changing scene; MovieState calls PerformSceneChange
	/// directly and does not go through here.
	/// </summary>
	private void SceneChange( string sceneName, bool is_blackout, bool use_loading ) {
		ExtensionTransform.SetLocalPositionZ( SceneChangeBg.transform, 500 );
		PerformSceneChange( sceneName, is_blackout, use_loading );
	}
}
