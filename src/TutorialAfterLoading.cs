/*
 * Runs the tutorial step shown after loading: while a resource loader works in the background, a
 * state machine shows load progress and lets the player draw cards from the GRIMOIRE_ID lottery,
 * with more draws allowed as more has loaded. Start pushes either the intro dialogue together with
 * the progress display, or the ending step straight away, and Update ticks every state each frame.
 * Most states start a coroutine that does one-time setup on its first tick, then polls Clicker or
 * Tutorial.isTouch to move on. Fields such as MessageIdx, SampleIdx, BonusEff and IsMovieEnd carry
 * data between states. The ending step saves tutorial progress, checks the loader for errors, and
 * then leaves for the quest scene or a reboot dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using jp.co.quaronex.common;

public class TutorialAfterLoading : SceneBase
{
	/// <summary>
	/// Lottery id passed to GachaMaster2 for the draw, the sample list and item lookups.
	/// </summary>
	private const int GRIMOIRE_ID = 1000;

	public GameObject NormalPack;

	GameObject TutorialObject;
	Tutorial TutorialScript;
	/// <summary>
	/// Next tutorial message to show; set to 21 in Start, and PreLoopState walks it to 23 before
	/// handing over to LoopState.
	/// </summary>
	int MessageIdx;
	public GameObject MoviePack;
	public GameObject MovieBlackOut;
	public GameObject MovieWhiteOut;
	public GameObject MovieObject;
	public GameObject UI003;
	public GameObject UI004;
	public GameObject UI012;
	/// <summary>
	/// Set by _PlayMovie when its timed sequence finishes, and polled by MovieState each tick.
	/// </summary>
	bool IsMovieEnd;
	
	public GameObject LoadingBar;
	public GameObject LoadingGauge;
	public GameObject LoadingNum;
	public GameObject GrimoireWindow;
	public GameObject GrimoireButtonOn;
	public GameObject GrimoireButtonOff;
	public GameObject SampleButton;
	public GameObject SubPercentNumText;
	public GameObject CanGetCardNumText;
	/// <summary>
	/// Draws the current load fraction allows: one per tenth loaded plus one, so 1 at 0% and 11 at
	/// 100%.
	/// </summary>
	int CanGetCardNum;
	public GameObject ItemSample;
	public GameObject ItemSampleArrowLeft;
	public GameObject ItemSampleArrowRight;
		
	public GameObject ItemDetail;
	public GameObject ItemDetailButtonCancel;
	/// <summary>
	/// Index into the GRIMOIRE_ID sample list; reset to 0 when the sample view opens and moved by
	/// the arrow buttons.
	/// </summary>
	int SampleIdx;
	
	public GameObject Dialog;
	
	/// <summary>
	/// Taken from the KeepAlive object in Start; every use is null-checked, because it is null
	/// until then and GetComponent can return null.
	/// </summary>
	ResLoaderComponent Ldr;
	/// <summary>
	/// Holds the BonusEffectController created on the draw's first tick and run on its second.
	/// </summary>
	GameObject BonusEff;
	
	int ErrorCnt = 0;

	string DebugMsg = string.Empty;

	/// <summary>
	/// Debug builds only: draws state and loader counters as label buttons, one 30-pixel row each,
	/// starting at row 4 (y = 120).
	/// </summary>
	void OnGUI()
	{
		if( !Const.IsDebugBuild() ) return;
	
		int i = 4;
		GUI.Button(new Rect(0, i++ * 30, 280, 30), "cur : " + sm.DebugCurState(0));
		GUI.Button(new Rect(0, i++ * 30, 280, 30), "prev: " + sm.DebugPrevState(0));
		
		if( Ldr != null )
		{
			GUI.Button(new Rect(0, i++ * 30, 280, 30), "Load Total : " + Ldr.GetTotalCnt() );
			GUI.Button(new Rect(0, i++ * 30, 280, 30), "Loaded Cnt : " + Ldr.GetLoadedCnt() );
			GUI.Button(new Rect(0, i++ * 30, 280, 30), "IO     Cnt : " + Ldr.GetIoCnt() );
			
			if( Ldr.GetErrorFiles() != null )
			{
				GUI.Button(new Rect(0, i++ * 30, 280, 30), "Error  Cnt : " + Ldr.GetErrorFiles().Count );
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();

		SceneChangeCallback = OnSceneChange;
	}

	IEnumerator Start()
	{
		sm = new StateMachine( 3 , 8 );
		
		SceneChangeBg.SetActive( true );
		
		TutorialObject = GameObject.Find("TutorialObject");
		TutorialScript = TutorialObject.GetComponent<Tutorial>();
		
		// The gauge starts empty, and LoadingProgressState eases it toward the real fraction.
		LoadingGauge.transform.SetLocalScaleX( 0 );
		LoadingBar.SetActive( true );
		
		SoundPlay.Stop();
		
		yield return new WaitForSeconds(1f);

		GameObject kp = GameObject.Find("KeepAlive");
		Ldr = kp.GetComponent<ResLoaderComponent>();
		
		SceneChangeBg.animation.Play("Default_fadeout");

		Loading1.SetActive(false);
		Loading2.SetActive(false);
		
		yield return new WaitForSeconds(0.2f);
		
		SceneChangeBg.SetActive( false );

		IsMovieEnd = false;
		
		// Players with 12 cards or fewer go through the draw step. At 13, even a full load gives
		// 11 - 13 + 2 = 0 open draws, so the scene goes straight to the ending.
		if((Player.CardNowNum - 2) < 11)
		{
			MessageIdx = 21;
			
			sm.PushState( 0 , PreLoopState );
			// Slot 1 runs the progress display alongside the dialogue in slot 0.
			sm.PushState( 1 , LoadingProgressState );
		}
		else
		{
			sm.PushState( 0 , EndLoopState );
		}

		if( Ldr != null )
		{
			// MovieState suspends the loader and resumes it again around the movie.
			Ldr.Resume();
		}
	}

	void Update()
	{
		sm.UpdateAll();
	}
	
	/// <summary>
	/// Runs each frame in slot 1. It turns loader counts into a fraction, which is 1 with no loader
	/// or a zero total and is capped at 1, then updates the gauge, the texts and the draw button.
	/// </summary>
	void LoadingProgressState( int idx , uint loop , object dlv )
	{
		float loadedCnt = 1;
		float totalCnt = 1;
		
		if( Ldr != null )
		{
			loadedCnt = Ldr.GetLoadedCnt();
			totalCnt = Ldr.GetTotalCnt();
		}
		
		float percent = 1;
		
		if( totalCnt > 0 )
		{
			percent = loadedCnt / totalCnt;
			if( percent > 1 ) percent = 1;
		}
		else
		{
			// A total of zero means nothing to load, so it reads as full, and it also avoids dividing by zero.
			percent = 1;
		}
		
		// Moves the gauge a tenth of the way to the target each frame: from 0 toward 0.5 it reads
		// 0.05, then 0.095.
		LoadingGauge.transform.SetLocalScaleX( (LoadingGauge.transform.localScale.x * 9+ percent )/10 );
		
		// Percent 0.347 gives 347 % 100 = 47, then 0.47, shown as 47; at full load val is forced
		// to 1 and shows 100.
		float val = (int)(percent*1000) % 100;
		val /= 100;
		if( percent >= 1 ) val = 1;
		SubPercentNumText.GetComponent<TextMesh>().text = string.Empty + (val*100).ToString("N0");
		
		// For example, 0.347 gives (int)3.47 + 1 = 4.
		CanGetCardNum = (int)(percent * 10) + 1;
		
		
		// Open draws are the allowance minus cards held plus 2, floored at 0; with 4 allowed and 3
		// held, that is 4 - 3 + 2 = 3.
		int zz = CanGetCardNum - Player.CardNowNum +2;
		if( zz < 0 ) zz = 0;
		
		CanGetCardNumText.GetComponent<TextMesh>().text = string.Empty + zz;
		
		// LoopState reacts only to the live button, so a draw can start only while zz is positive.
		if( zz >0 )
		{
			GrimoireButtonOn.SetActive( true );
			GrimoireButtonOff.SetActive( false );
		}
		else
		{
			GrimoireButtonOn.SetActive( false );
			GrimoireButtonOff.SetActive( true );
		}
		
		// Below full load the value is scaled by 99.9 so it stays under 100, e.g. 0.347 shows
		// 34.7.
		if( percent >= 1 && val >=1 ) LoadingNum.GetComponent<TextMesh>().text = "100";
		else LoadingNum.GetComponent<TextMesh>().text = string.Empty + (percent * 99.9f).ToString("N1");
		
	}
	
	/// <summary>
	/// Called back by BonusEffectController.Run with the slot index in dlv. With 12 cards or fewer
	/// it reopens the window for LoopState; otherwise it moves slot 0 to the ending and clears
	/// slots 1 and 2, which stops the progress display.
	/// </summary>
	void PlayGachaCallback( object dlv )
	{
		int idx = (int)dlv;
		
		if( (Player.CardNowNum - 2) < 11 )
		{
			GrimoireWindow.SetActive( true );
			GrimoireWindow.animation.Play( "Window_zoom_in" );
			sm.PushState( idx , LoopState );
		}
		else
		{
			sm.PushState( 0 , EndLoopState );
			sm.PushState( 1 , null );
			sm.PushState( 2 , null );
		}
	}
	
	void PreLoopState( int idx , uint loop , object dlv )
	{
		StartCoroutine( _PreLoopState( idx , loop , dlv ) );
	}
	/// <summary>
	/// The first tick opens the window, waits 0.5 s and shows message 21. The next touch shows
	/// message 22, and the one after (MessageIdx 23 &gt; 22) hides the NPC and hands the slot to
	/// LoopState.
	/// </summary>
	IEnumerator _PreLoopState( int idx , uint loop , object dlv )
	{
		using( sm.Bind( idx ) )
		{
			if( loop == 0 )
			{
				GrimoireWindow.SetActive( true );
				GrimoireWindow.animation.Play( "Window_zoom_in" );
				yield return new WaitForSeconds( 0.5f );
				TutorialScript.DelArrow();
				TutorialScript.Npc( true );
				TutorialScript.Message( MessageIdx );
				MessageIdx++;
			}
			
			if( Tutorial.isTouch == true )
			{
				Tutorial.isTouch = false;
				
				if( MessageIdx > 22 )
				{
					TutorialScript.Npc( false );
					sm.PushState( idx , LoopState );
				}
				else
				{
					TutorialScript.Message( MessageIdx );
				}
				MessageIdx++;
			}
		}
	}

	void LoopState( int idx , uint loop , object dlv )
	{
		StartCoroutine( _LoopState( idx , loop , dlv ) );
	}
	/// <summary>
	/// A click on the live draw button starts a draw, and a click on the sample button opens the
	/// sample view; any other click, or none, does nothing.
	/// </summary>
	IEnumerator _LoopState( int idx , uint loop , object dlv )
	{
		GameObject clk = Clicker.Get();
		
		if( clk == null ) yield break;

		if( clk == GrimoireButtonOn )
		{
			SePlay.Play( 21 );
			sm.PushState( idx , PlayGachaState );
		}

		if( clk == SampleButton )
		{
			SePlay.Play( 4 );
			sm.PushState( idx , SampleState );
		}
	}
	
	void EndLoopState( int idx , uint loop , object dlv )
	{
		StartCoroutine( _EndLoopState( idx , loop , dlv ) );
	}
	IEnumerator _EndLoopState( int idx , uint loop , object dlv )
	{
		using( sm.Bind( idx ) )
		{
			if( loop == 0 )
			{
				// Sends the current status to the log without waiting for the reply, then sets
				// Player.Tutorial to 7 and saves.
				APIConnecter apiConn = APIConnecter.Create( Const.HOUND_API_TUTORIAL_LOG );
				apiConn.AddField( "pid" , Player.Pid );
				apiConn.AddField( "tutorial_no" , (int)Tutorial.Status );
				StartCoroutine( apiConn.connect() );
				
				Player.Tutorial = 7;
				Player.SaveTutorial();
				DataMgr.SaveImmediate( DataMgr.DataKind.A_MOTOCHO );
				StartCoroutine( Player._UploadDiffData() );

				yield return new WaitForSeconds( 0.3f );

				if( Ldr != null )
				{
					// On loader errors, the first failed file name is logged and the error dialog
					// takes over; lst[0] needs at least one entry whenever IsError is true.
					if( Ldr.IsError() )
					{
						List<string> lst = Ldr.GetErrorFiles();

						APIConnecter conn = APIConnecter.Create( Const.HOUND_API_VARIOUS_LOG );
						conn.AddField( "login_id" , string.Empty + HspController.GetMemberNo() );
						conn.AddField( "message" , string.Empty + lst[0] );
						StartCoroutine( conn.connect() );

						Ldr.Clear();

						sm.PushState( idx , NetworkErrorDialogState );
						yield break;
					}
					else
					{
						// Without errors the loader is cleared and destroyed before the closing
						// message 23.
						Ldr.Clear();
						Ldr.DestroySelf();
					}
				}

				GrimoireWindow.animation.Play("Window_zoom_out");
				yield return new WaitForSeconds( 0.3f );
				GrimoireWindow.SetActive(false);
				
				TutorialScript.DelArrow();
				TutorialScript.Npc( true );
				TutorialScript.Message( 23 );
			}
			
			// A touch on message 23 hides the tutorial overlay, marks the main menu and changes to
			// the quest scene.
			if( Tutorial.isTouch == true )
			{
				Tutorial.isTouch = false;
				
				GameObject tobj = GameObject.Find( "TutorialObject" );
				if( tobj != null ) tobj.SetActive( false );
				MainMenuController.SetMarkTutorialAfter();
				SceneChange( "04_Quest" );
			}
		}
	}
	
	void PlayGachaState( int idx , uint loop , object dlv )
	{
		StartCoroutine( _PlayGachaState( idx, loop , dlv ) );
	}
	IEnumerator _PlayGachaState( int idx , uint loop , object dlv )
	{
		using( sm.Bind( idx ) )
		{
			if( loop == 0 )
			{
				BonusController bonus_ctl = new BonusController();
				int[] card_ids = new int[1];
				int[] card_nums = new int[1];
				BonusType[] bonus_types = new BonusType[1];
				
				// The drawn card is added to the player at once, before its effect is shown.
				card_ids[0] = GachaMaster2.LotteryItemId( GRIMOIRE_ID , false );
				card_nums[0] = 1;
				bonus_types[0] = BonusType.HotenBonus;
				Player.AddCard( card_ids[0] , 1 );
				
				bool ret = bonus_ctl.SetBonusList( 1, card_ids, card_nums, bonus_types, null, null, null );
				if (ret) 
				{
					BonusEff = new GameObject("BonusEffectController");
					BonusEffectController eff_ctl = BonusEff.AddComponent<BonusEffectController>();
					List<BonusData> dt = bonus_ctl.GetData( true );
					eff_ctl.Init( dt , string.Empty , null );
				}
				
				GrimoireWindow.animation.Play( "Window_zoom_out" );
				yield return new WaitForSeconds( 0.3f );
				GrimoireWindow.SetActive( false );
				
				// If 3 cards or fewer are now held, the movie is pushed onto this slot; MovieState
				// pops itself when the movie ends.
				if( Player.CardNowNum <= 3 )
				{
					sm.PushState( idx , MovieState );
				}
				
				yield break;
			}
			
			if( loop == 1 )
			{
				BonusEffectController eff_ctl = BonusEff.GetComponent<BonusEffectController>();
				eff_ctl.Run( gameObject , PlayGachaCallback , idx );
			}
		}
	}
	
	/// <summary>
	/// Timed sequence: 0.5 s, black fade-out, 0.5 s, black cover off, 2 s, UI004 and UI012 on, 0.3
	/// s, white-in, 1.2 s, then IsMovieEnd is set about 4.5 s after the start.
	/// </summary>
	IEnumerator _PlayMovie( int idx )
	{
		yield return new WaitForSeconds(0.5f);
		MovieBlackOut.animation.Play( "Default_fadeout 10" );
		
		yield return new WaitForSeconds(0.5f);
		MovieBlackOut.SetActive( false );
		
		yield return new WaitForSeconds(2f);
		UI004.SetActive(true);
		UI012.SetActive(true);

		yield return new WaitForSeconds(0.3f);
		MovieWhiteOut.SetActive(true);
		MovieWhiteOut.animation.Play("07_02_07_white_in");

		yield return new WaitForSeconds(1.2f);
		IsMovieEnd = true;
	}
	
	void SampleState( int idx , uint loop , object dlv )
	{
		StartCoroutine( _SampleState( idx , loop , dlv ) );
	}
	/// <summary>
	/// The first tick swaps the window for the sample view at index 0 and waits for its zoom-in;
	/// later ticks read clicks.
	/// </summary>
	IEnumerator _SampleState( int idx , uint loop , object dlv )
	{
		using( sm.Bind( idx ) )
		{
			if( loop == 0 )
			{
				GrimoireWindow.animation.Play( "Window_zoom_out" );
				yield return new WaitForSeconds( 0.3f );
				GrimoireWindow.SetActive( false );
				
				ItemSample.SetActive( false );
				ItemDetail.SetActive( true );
				
				SampleIdx = 0;
				SetSample();
				
				yield return StartCoroutine( AssetBundleManager.WaitAndActive( ItemSample , "Window_zoom_in" ) );
				ItemSample.SetActive( true );
			}
			
			GameObject clk = Clicker.Get();
			
			if( clk == ItemSampleArrowLeft )
			{
				SePlay.Play( 6 );
				// CalcItemIndex maps the stepped index, one lower here and one higher on the right
				// arrow, to the index SetSample shows next.
				SampleIdx = GachaMaster2.CalcItemIndex( GRIMOIRE_ID , SampleIdx-1 );
				SetSample();
				yield break;
			}
			else
			if( clk == ItemSampleArrowRight )
			{
				SePlay.Play( 6 );
				SampleIdx = GachaMaster2.CalcItemIndex( GRIMOIRE_ID , SampleIdx+1 );
				SetSample();
				yield break;
			}
			else
			if( clk == ItemDetailButtonCancel )
			{
				// Cancel closes the sample, runs Misc.GC, reopens the window and returns the slot
				// to LoopState.
				SePlay.Play( 5 );
				ItemSample.animation.Play( "Window_zoom_out" );
				yield return new WaitForSeconds(0.5f);
				ItemSample.SetActive(false);
				Misc.GC();
				GrimoireWindow.SetActive(true);
				GrimoireWindow.animation.Play( "Window_zoom_in" );
				sm.PushState( idx , LoopState );
				yield break;
			}
		}
	}
	
	void SetSample()
	{
		int card_id = GachaMaster2.GetItemId( GRIMOIRE_ID , SampleIdx );
	
		ItemDetail.SetActive( true );
		
		ItemDetailController dtl_ctl;
		dtl_ctl = ItemDetail.GetComponent<ItemDetailController>();
		dtl_ctl.Set( card_id , 1 , 0 , false , true );
	}
	
	/// <summary>
	/// Runs directly each tick. The first tick blocks clicks, suspends the loader and swaps
	/// NormalPack for MoviePack. Once IsMovieEnd is set, it undoes all of this and pops itself.
	/// </summary>
	void MovieState( int idx , uint loop , object dlv )
	{
		if( loop == 0 )
		{
			Clicker.SetEnabled(false);
			
			if( Ldr != null )
			{
				Ldr.Suspend();
			}
			
			
			SePlay.Play( 80 );
			NormalPack.SetActive( false );
			MoviePack.SetActive( true );
			StartCoroutine( _PlayMovie( idx ) );
		}
		
		if( IsMovieEnd )
		{
			SePlay.Stop();
			NormalPack.SetActive( true );
			MoviePack.SetActive( false );
			Clicker.SetEnabled(true);
			
			if( Ldr != null )
			{
				Ldr.Resume();
			}

			sm.PopState( idx );
		}
	}
	
	/// <summary>
	/// Registered in Awake as SceneChangeCallback; hands screen dimming back to the system setting.
	/// </summary>
	void OnSceneChange()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
	
	void SceneChange( string scene_name )
	{
		PerformSceneChange( scene_name , true , true );
	}

	/// <summary>
	/// Fades the background in, moves it to z 20 and shows a fixed failure message with only the
	/// cancel button; cancel sets IsForceBoot and goes to 00_Boot2nd.
	/// </summary>
	protected override void NetworkErrorDialogState( int idx , uint loop , object dlv )
	{
		StartCoroutine( _NetworkErrorDialogState( idx , loop , dlv ) );
	}
	
	IEnumerator _NetworkErrorDialogState( int idx , uint loop , object dlv )
	{
		using( sm.Bind( idx ) )
		{
			if( loop == 0 )
			{
				SceneChangeBg.SetActive( true );
				SceneChangeBg.animation.Play( "Default_Fadein" );
				yield return new WaitForSeconds( 0.5f );

				SceneChangeBg.transform.SetLocalPositionZ( 20 );

				Dialog.SetActive( true );
				Dialog.animation.Play( "Window_zoom_in" );
				DialogButtonCancel.SetActive( true );
				DialogButtonMsg.SetActive( false );
				DialogText.GetComponent<TextMesh>().text = "いくつかデータの\n取得に失敗しました。\nアプリを再起動します。";
			}
			
			GameObject clk_gobj = Clicker.Get();
			
			if( clk_gobj == DialogButtonCancel )
			{
				Dialog.animation.Play( "Window_zoom_out" );
				yield return new WaitForSeconds( 0.5f );

				IsForceBoot = true;
				SceneChange( "00_Boot2nd" );
			}
		}
	}
}
