/*
 * Drives an item screen where the player views owned items, opens a detail window and uses one to
 * restore AP or BP. Start plays the scene fade-in, builds the item grid with SetItemList, shows an
 * optional web view and then sets IsInited so that Update starts handling taps. Update routes each
 * clicked object to the detail, use and cancel handlers. Using an item first logs it to the server
 * in _PreUseItem, and only a successful reply lets UseItem change Player's points and counts, save
 * them and show the result window. All handlers share SelectItemIndex and the slot arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemMenu : SceneBase {

	/// <summary>
	/// Slots are filled in order from index 0, so only the first ItemKindNum entries hold live list
	/// objects.
	/// </summary>
	GameObject[] ItemObject = new GameObject[10];	//オブジェクトを格納する配列
	/// <summary>
	/// Maps each list slot to the Player.ItemNum index it shows; the item ID used for lookups is
	/// 100000 plus this value.
	/// </summary>
	int[] ItemKindIndex = new int[10];	//アイテムの種類を格納する配列
	int ItemKindNum;	//アイテムの種類の数
	/// <summary>
	/// This is a list slot position, not an item index; each detail or use button resets it to -1.
	/// </summary>
	int SelectItemIndex = -1;	//選択されているアイテムのインデックス

	public GameObject ItemList;
	public GameObject ItemNumber;
	public GameObject ItemDetailTop;
	public GameObject ItemDetailButtonCancel;
	public GameObject ItemDetailButtonDecide;
	public GameObject ItemDetailButtonDecideOff;
	public GameObject ItemDetailName;
	public GameObject ItemDetailNum;
	public GameObject ItemDetailIcon;
	public GameObject ItemDetailText;
	public GameObject ItemWindowTop;
	public GameObject ItemWindowBtnMsg;
	public GameObject ItemWindowText1;
	public GameObject ItemWindowButton;
	public GameObject ItemWindowButtonFrame;
	public GameObject ItemWindowButtonCancel;
	public WebViewComponent WebViewComp;

	private CommonDialog CommonDialogInst;//ダイアログの表示用変数
	/// <summary>
	/// Update ignores all input until this is set at the end of Start, after the fade and any web
	/// view have finished.
	/// </summary>
	private bool IsInited;

	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	IEnumerator Start()
	{
		SceneChangeBg.SetActive (true);
		Player.SetHistory (Application.loadedLevelName, false);
		Player.HideGameObject();
		yield return new WaitForSeconds(0.5f); 
		SceneChangeBg.animation.Play("Default_fadeout");
		Loading1.SetActive(false);
		Loading2.SetActive(false);
		yield return new WaitForSeconds(0.2f); 
		SceneChangeBg.SetActive (false);

		SetItemList ();
		
		// Yielding a plain number suspends the coroutine until the next frame.
		yield return 0.2f;
		
		string html_url = Player.GetInfo2HtmlUrl( Application.loadedLevelName );
		if( html_url != null )
		{
			WebViewComp.Show( html_url );
		}
		
		yield return 1;
		// The web view is polled once per frame and destroyed only after it is no longer in use.
		while( WebViewComp.IsUsing() ){ yield return 1; }
		DestroyObject( WebViewComp.gameObject );
		WebViewComp = null;
		
		IsInited = true;
	}

	// Update is called once per frame
	void Update () {
		if(!IsInited) return;

		//選択しているアイテムの使用可能確認処理
		if(SelectItemIndex >= 0 && SelectItemIndex < ItemKindIndex.Length)
		{
			//使用可能確認
			bool flag = CanUseItem(ItemKindIndex[SelectItemIndex]);
			// Refreshed every frame, so exactly one of the two decide objects is shown and it
			// follows the current AP and BP.
			ItemDetailButtonDecide.SetActive(flag);
			ItemDetailButtonDecideOff.SetActive(!flag);
		}

		GameObject clickedObject = Clicker.Get();

		// A dialog exists only after a network error; its cancel button closes it and lifts the
		// blackout.
		if( CommonDialogInst != null && CommonDialogInst.IsCancelClick( clickedObject ) ){
			CommonDialogInst.CloseAnimation();
			BlackOut.SetActive(false);
		}

		//アイテム詳細用キャンセルボタンのタッチ判定
		if(clickedObject == ItemDetailButtonCancel)
		{
			//アイテムの詳細を閉じる
			CloseItemDetail();
			SelectItemIndex = -1;
		}
		//アイテム詳細用使用ボタンのタッチ判定
		else if(clickedObject == ItemDetailButtonDecide)
		{
			//アイテムを使用する前処理
			PreUseItem(ItemKindIndex[SelectItemIndex]);
			SelectItemIndex = -1;
		}
		//アイテム使用用キャンセルボタンのタッチ判定
		else if(clickedObject == ItemWindowButtonCancel)
		{
			//アイテム使用後処理
			CloseUseItem();
			SelectItemIndex = -1;
		}

		//BlackOutが非アクティブかつ詳細が非アクティブかつ使用が非アクティブ
		if(BlackOut.activeSelf == false
		   && ItemDetailTop.activeSelf == false
		   && ItemWindowTop.activeSelf == false)
		{
			//アイテムの数分
			for(int i=0; i<ItemKindNum; i++)
			{
				//アイテム欄のタッチ判定
				if(clickedObject == ItemObject[i])
				{
					//アイテムの詳細を開く
					SelectItemIndex = i;
					// Opening the detail activates BlackOut, which blocks this list check on later
					// frames until a window closes it.
					OpenItemDetail();
					break;
				}
			}
		}
	}

	//アイテム欄の設定
	void SetItemList()
	{
		// Slots run five per row, leftward from x=192 in steps of 96, and rows step down by 96:
		// slot 0 sits at (192,34), slot 1 at (96,34) and slot 5 at (192,-62).
		ItemKindNum = 0;	//種類の初期化

		//アイテムの数分
		for(int i=0; i<4; i++)
		{
			//現在配置されているアイテムがあったら
			Destroy(ItemObject[i]);

			//所持数が0以上の場合表示する
			if(Player.ItemNum[i] > 0)
			{
				//アイテム配置場所
				Vector3 ItemPos = new Vector3(192 - (96*(ItemKindNum%5)), 34 - (96*(ItemKindNum/5)) , 0f);
				//アイテムの生成と配置
				ItemObject[ItemKindNum] = Instantiate(ItemNumber, ItemPos, Quaternion.identity) as GameObject;
				ItemController Item = ItemObject[ItemKindNum].GetComponent<ItemController>();
				//初期化
				Item.Clear();
				//アイテムタイプのセット
				Item.Set(100000+i,Player.ItemNum[i]);
				// Assigning transform.parent keeps the world position computed above.
				ItemObject[ItemKindNum].transform.parent = ItemList.transform;
				
				//表示
				ItemObject[ItemKindNum].SetActive(true);
				//アイテムの種類の数を格納しておく
				ItemKindIndex[ItemKindNum] = i;
				
				ItemKindNum ++;
			}
		}
	}

	//アイテム欄のリセット
	void ResetItemList()
	{
		// Destroys the first five slot objects but leaves ItemKindNum and ItemKindIndex unchanged.
		for(int i=0; i<5; i++)
		{
			Destroy(ItemObject[i]);
		}
	}

	//アイテム詳細を開く
	void OpenItemDetail()
	{
		//SE再生
		SePlay.Play((int)SeId.SE_DECISION);
		//暗幕表示
		BlackOut.SetActive(true);
		//アイテムの詳細ウィンドウ表示
		ItemDetailTop.SetActive(true);
		//拡大アニメーション
		ItemDetailTop.animation.Play("Window_zoom_in");
		//アイテムの名前の設定
		ItemDetailName.GetComponent<TextMesh>().text = ItemMaster.GetName( 100000 + ItemKindIndex[SelectItemIndex] );
		//アイテムの詳細の設定
		ItemDetailText.GetComponent<TextMesh>().text = ItemMaster.GetDetail( 100000 + ItemKindIndex[SelectItemIndex] );
		//アイテムのアイコンの設定
		string filename = ItemMaster.GetFileName( 100000 + ItemKindIndex[SelectItemIndex] );
		// Both the icon and the owned count are set in the load callback, so they appear only once
		// the asset arrives.
		AssetBundleManager.LoadLocalAsset( filename, false, (Object asset, string url)=>{
			ItemDetailIcon.renderer.material.mainTexture = asset as Texture2D;
			//アイテムの所持数の設定
			ItemDetailNum.GetComponent<TextMesh>().text = Player.ItemNum[ItemKindIndex[SelectItemIndex]] + "";
		});
	}

	//アイテム詳細を閉じる
	void CloseItemDetail()
	{
		StartCoroutine(_CloseItemDetail());
	}

	IEnumerator _CloseItemDetail()
	{
		//SE再生
		SePlay.Play((int)SeId.SE_CANCEL);
		//暗幕非表示
		BlackOut.SetActive(false);
		//アイテムの詳細ウィンドウを縮小アニメーション
		CloseController Close = ItemDetailTop.GetComponent<CloseController>();
		Close.Close("Window_zoom_out");
		yield break;
	}
	
	//アイテム使用を開く
	void OpenUseItem(string text)
	{
		//黒幕表示
		BlackOut.SetActive(true);
		//使用メニューウィンドウ表示
		ItemWindowTop.SetActive(true);
		//拡大アニメーション
		ItemWindowTop.animation.Play("Window_zoom_in");
		//メッセージボタンを非アクティブ
		ItemWindowBtnMsg.SetActive(false);
		//ボタンを非アクティブ
		ItemWindowButton.SetActive(false);
		//ボタン枠を非アクティブ
		ItemWindowButtonFrame.SetActive(false);
		//アイテム使用メッセージの設定
		ItemWindowText1.GetComponent<TextMesh>().text = text;
	}
	
	//アイテム使用後処理
	void CloseUseItem()
	{
		// Runs as a coroutine so that the window can stay visible until its zoom-out has played.
		StartCoroutine(_CloseUseItem());
	}
	
	IEnumerator _CloseUseItem()
	{
		//SE再生
		SePlay.Play((int)SeId.SE_CANCEL);
		//暗幕非表示
		BlackOut.SetActive(false);
		//アイテムの使用ウィンドウを縮小アニメーション
		CloseController Close = ItemWindowTop.GetComponent<CloseController>();
		Close.Close("Window_zoom_out");
		//暗幕非表示
		BlackOut.SetActive(false);
		//アイテム欄の設定
		SetItemList();
		// The list is rebuilt before this wait, so the grid already shows the reduced count; the
		// window is hidden after 0.5 s.
		yield return new WaitForSeconds (0.5f); 
		//アイテム使用ウィンドウ非表示
		ItemWindowTop.SetActive(false);
	}

	//アイテムを使用できるかの確認
	bool CanUseItem(int index)
	{
		// Items 0 and 1 are blocked while AP is full and items 2 and 3 while BP is full; any other
		// index counts as usable.
		switch(index)
		{
			//既に最大値の場合は回復不可
		case 0:	//AP30%回復
			if(Player.NowAp >= Player.MaxAp)	 
			{
				return false;
			}
			break;
		case 1:	//APMAX回復
			if(Player.NowAp >= Player.MaxAp)	 
			{
				return false;
			}
			break;
		case 2:	//BP30%回復
			if(Player.NowBp >= Player.MaxBp)	 
			{
				return false;
			}
			break;
		case 3:	//BPMAX回復
			if(Player.NowBp >= Player.MaxBp)	 
			{
				return false;
			}
			break;
		default:
			return true;
		}

		return true;
	}

	//アイテムを使用する前処理
	void PreUseItem( int index )
	{
		StartCoroutine(_PreUseItem( index ));
	}
	
	/// <summary>
	/// The item is consumed only when the server call succeeds; on any failure the error dialog is
	/// shown and counts stay unchanged.
	/// </summary>
	IEnumerator _PreUseItem( int index )
	{
		//SE再生
		SePlay.Play((int)SeId.SE_CANCEL);
		//アイテムの詳細ウィンドウを縮小アニメーション
		CloseController Close = ItemDetailTop.GetComponent<CloseController>();
		Close.Close("Window_zoom_out");
		
		// Waits for the zoom-out to finish before the loading indicators appear.
		yield return new WaitForSeconds (0.5f); 

		Loading1.SetActive(true);
		Loading2.SetActive(true);

		// The stats are sent as they were before the item takes effect.
		APIConnecter conn = APIConnecter.Create( Const.HOUND_API_ITEM_USE_LOG );
		conn.AddField( "pid",      Player.Pid + "" );
		conn.AddField( "ap_max",   Player.MaxAp );
		conn.AddField( "ap_now",   Player.NowAp );
		conn.AddField( "bp_max",   Player.MaxBp );
		conn.AddField( "bp_now",   Player.NowBp );
		conn.AddField( "level",    Player.Level[0] );
		conn.AddField( "use_item_id",     100000+index );
		conn.AddField( "use_item_num",    1 );
		
		yield return StartCoroutine( conn.connect( null ) );
		
		if( conn.IsError() )
		{
			NetworkErrorDialog();
			yield break;
		}
		
		Dictionary<string,System.Object> resp = conn.GetResponse();
		APIResponseReply reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
		// A reply that arrives but is not a success is handled the same way as a connection error.
		if( reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS)
		{
			NetworkErrorDialog();
			yield break;
		}

		// The loading indicators are hidden here only on success; NetworkErrorDialog hides them on
		// the failure paths.
		Loading1.SetActive(false);
		Loading2.SetActive(false);
		
		//アイテム使用
		UseItem( index );

		yield break;
	}

	//アイテムの使用
	void UseItem(int index)
	{
		//SE再生
		SePlay.Play((int)SeId.SE_BONUS);

		int n;
		string text = null;

		switch(index)
		{
		case 0:	//AP30%回復
			// The 30% heal is truncated and then capped at the maximum, and n is reduced to the
			// amount actually gained: with MaxAp 100 and NowAp 90, n starts at 30, NowAp reaches
			// 120, n becomes 10 and NowAp is set to 100.
			n = (int)(Player.MaxAp * 0.3f);
			Player.NowAp += n;
			if(Player.NowAp > Player.MaxAp)
			{
				n -= Player.NowAp - Player.MaxAp;
				Player.NowAp = Player.MaxAp;
			}
			//アイテムを消費する
			if(--Player.ItemNum[0] < 0)
			{
				// Keeps the count from going below zero.
				Player.ItemNum[0] = 0;
			}
			text = "APが"+n+"回復した";	//メッセージ
			break;
		case 1:	//APMAX回復
			// The full heal reports the missing amount as the recovered value, for example 100 −
			// 40 = 60.
			n = Player.MaxAp - Player.NowAp;
			Player.NowAp = Player.MaxAp;
			//アイテムを消費する
			if(--Player.ItemNum[1] < 0)
			{
				Player.ItemNum[1] = 0;
			}
			text = "APが"+n+"回復した";	//メッセージ
			break;
		case 2:	//BP30%回復
			n = (int)(Player.MaxBp * 0.3f);
			Player.NowBp += (int)(Player.MaxBp * 0.3f);
			if(Player.NowBp > Player.MaxBp)
			{
				n -= Player.NowBp - Player.MaxBp;
				Player.NowBp = Player.MaxBp;
			}
			//アイテムを消費する
			if(--Player.ItemNum[2] < 0)
			{
				Player.ItemNum[2] = 0;
			}
			text = "BPが"+n+"回復した";	//メッセージ
			break;
		case 3:	//BPMAX回復
			n = Player.MaxBp - Player.NowBp;
			Player.NowBp = Player.MaxBp;
			//アイテムを消費する
			if(--Player.ItemNum[3] < 0)
			{
				Player.ItemNum[3] = 0;
			}
			text = "BPが"+n+"回復した";	//メッセージ
			break;
		default :
			break;
		}
		//ポイント保存
		Player.SavePoint();
		//アイテム所持数保存
		Player.SaveItem();
		//アイテム使用表示
		OpenUseItem( text );
	}

	void NetworkErrorDialog()
	{
		Loading1.SetActive(false);
		Loading2.SetActive(false);
		
		string text = "ネットワークの接続に\n失敗しました。\n通信環境の良いところで\n実行して下さい";
		// The dialog is created once and reused, and its text and buttons are reset on every call.
		if( CommonDialogInst == null )
		{
			CommonDialogInst = CommonDialog.Create( text, true );
		}
		CommonDialogInst.SetDetailText( text );
		CommonDialogInst.SetButtonActive("cancelButton", true, null);
		CommonDialogInst.SetButtonActive("Decide_Button_ON", false, null);
		CommonDialogInst.SetDetailFontSize( 5 );
		CommonDialogInst.SetDetailAnchor(TextAnchor.MiddleCenter);
		CommonDialogInst.SetDetailAlignment(TextAlignment.Center);
		
		//表示
		CommonDialogInst.OpenAnimation();
		//ダイアログタイプ
		CommonDialogInst.SetStatus( (int)DialogStatus.TYPE_NONE );
		// Only the cancel button is left active, so cancelling is the only way to close the
		// dialog.
		SePlay.Play( (int)SeId.SE_DECISION );
	}

	private void SceneChange( string scene_name )
	{
		// Passes both flags as true to the base scene transition.
		PerformSceneChange(scene_name, true, true);
	}
}
