/*
 * Runs the item shop scene: it builds a two-column scrolling list from ShopMaster, opens a
 * purchase window for a tapped entry, and completes the purchase. Update polls Clicker each frame.
 * A tapped entry fills the window through OpenItemDetail, and the plus and minus buttons change
 * BuyItemNum while re-checking gems and capacity. Deciding sets isBuyItem, which freezes Update,
 * and starts _BuyItemLog. That coroutine reports the purchase to the server, takes the new gem and
 * orb counts from the reply, then calls _BuyItem to grant, save and upload. Closing any window
 * clears isBuyItem again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopItem : SceneBase
{
// Gem所持数オブジェクト
	public GameObject PlayerGem;
// アイテム一覧オブジェクト
	public GameObject ItemList;
// アイテムウィンドウ
	public GameObject ItemWindow;


	// 購入確認オブジェクト
	public GameObject ItemPurchaseTop;
			// イメージ
			public GameObject ItemPurchaseIcon;
			public ItemIcon ItemPurchaseIconInstans;
			// 品名
			public GameObject ItemPurchaseName;
			// 料金
			public GameObject ItemPurchasePrice;
			// 説明
			public GameObject ItemPurchaseDetail;
			// 購入数
			public GameObject ItemPurchaseItemNum;
			// Total料金
			public GameObject ItemPurchaseTotalPrice;
			// Minusボタン
			public GameObject ItemPurchaseButtonLeft;
			// Plusボタン
			public GameObject ItemPurchaseButtonRight;
			// 購入ボタン
			public GameObject ItemPurchaseButtonDecide;
			// 購入ボタン(Off)
			public GameObject ItemPurchaseButtonDecideOff;
			// キャンセルボタン
			public GameObject ItemPurchaseButtonCancel;

	// 購入オブジェクト
	public GameObject ItemWindowTop;
			public GameObject ItemWindowBtnMsg;
			// 購入メッセージ
			public GameObject ItemWindowText1;

			// 戻るボタンオブジェクト
			public GameObject ItemWindowButton;
			public GameObject ItemWindowButtonFrame;
			public GameObject ItemWindowButtonCancel;

	// ショップアイテムオブジェクト
	GameObject[] ItemObject = new GameObject[10];
	GameObject[] ItemObjectCollider = new GameObject[10];

	/// <summary>
	/// Index into ShopMaster of the entry shown in the purchase window, or -1 when none;
	/// CloseBlackOut sets it back to -1.
	/// </summary>
	int SelectItemIndex = -1;

	/// <summary>
	/// Quantity in the purchase window. The minus and plus handlers keep it between 1 and 99, and
	/// OpenItemDetail resets it to 1.
	/// </summary>
	int BuyItemNum = 1;


	// スクロール用
	ScrollController Scroller;

	/// <summary>
	/// Set from the decide tap until a close coroutine clears it. While it is set, Update ignores
	/// every tap, so a purchase cannot be started twice.
	/// </summary>
	bool isBuyItem;

	public GameObject ChargeGemButton;

	// アイテムGem数表示ウィンドウ
	public GameObject GemCountWindow;

//------------------------------------------------------------------
// public変数
//------------------------------------------------------------------
	// Web
	public WebViewComponent WebViewComp;

	//------------------------------------------------------------------
	// Awake()
	//------------------------------------------------------------------
	protected override void Awake()
	{
		// 基底
		base.Awake();
	}

	//------------------------------------------------------------------
	// Start()
	//------------------------------------------------------------------
	IEnumerator Start()
	{
		// プレイヤ削除
		Player.HideGameObject();
		
		// Entries go two per row, 138 units apart: for i = 0 and 1, y = 4; for i = 2 and 3, y = 4
		// - 138 = -134. Slot i of ItemObject and ItemObjectCollider matches ShopMaster index i.
		for (int i = 0; i < ShopMaster.GetItemNum(); i++) {
			Debug.Log("SHOP_ID:" + i);
			Vector3 pos = new Vector3(0, (4-(i/2)*138), -90);

			ItemObject[i] = (GameObject)Instantiate(ItemWindow, pos, Quaternion.identity);
			ItemObject[i].SetActive(true);

			// アイテム
			ShopItemController controller = ItemObject[i].GetComponent<ShopItemController>();
			controller.Clear();
			controller.Set(ShopMaster.GetItemId(i), ShopMaster.GetItemPrice(i));

			ItemObject[i].transform.parent = ItemList.transform;

			// ウィンドウ判定
			ItemObjectCollider[i] = ItemObject[i].transform.FindChild("Item_window").gameObject;
			Debug.Log("OBJECT:" + ItemObjectCollider[i]);

			
			// 初期位置の指定
			if ((i%2)==0){
				controller.Play("Small_window_IN_L");
			} else {
				controller.Play("Small_window_IN_R");
			}
		}
		
		// スクロール設定
		Scroller = ItemList.GetComponent<ScrollController>();
		// The scroll range grows by one row per two entries. With 7 entries, integer division
		// gives 138 * 3 = 414.
		Scroller.Limit_y_max = 138 * (ShopMaster.GetItemNum()/2);

		// 現在地を保存
		Player.SetHistory( Application.loadedLevelName, false );

		// 購入
		isBuyItem = false;
		
		// Gem数反映
		PlayerGem.GetComponent<TextMesh>().text = "" + Player.Gem;

		// 画像
		ItemPurchaseIconInstans = null;

		// 暗転解除
		SceneChangeBg.SetActive(true);
		// Fade-in: wait 0.5 s, hide the loading objects, play the fade-out, then remove the cover
		// 0.2 s later.
		yield return new WaitForSeconds(0.5f);
		Loading1.SetActive(false);
		Loading2.SetActive(false);
		SceneChangeBg.animation.Play("Default_fadeout");
		yield return new WaitForSeconds(0.2f);
		SceneChangeBg.SetActive(false);
		
		// If this scene has an info page, it is shown with list scrolling disabled underneath it.
		string html_url = Player.GetInfo2HtmlUrl( Application.loadedLevelName );
		if( html_url != null ){
			Scroller.Invalid_all = true;
			WebViewComp.Show( html_url );
		}

		// Wait one frame, then keep waiting while the web view is in use. The component is
		// destroyed afterwards whether or not a page was shown, and scrolling is enabled again.
		yield return 1;
		
		while( WebViewComp.IsUsing() ){
			yield return 1;
		}
		Destroy( WebViewComp.gameObject );
		WebViewComp = null;
		Scroller.Invalid_all = false;
	}

	//------------------------------------------------------------------
	// Update()
	//------------------------------------------------------------------
	void Update()
	{
		// A purchase in progress blocks all input until a close coroutine clears the flag.
		if(isBuyItem == true){
			return;
		}
		
		GameObject o = Clicker.Get();

		// This shared cancel button closes any of the network error, maintenance or gem breakdown
		// dialogs.
		if (o == DialogButtonCancel){
			SePlay.Play(SoundConst.SE_CANCEL);
			CloseNetworkErrorDialog();
			return;
		}

		if (o == ItemPurchaseButtonCancel){
			SePlay.Play(SoundConst.SE_CANCEL);
			CloseItemDetail();
		}

		if (o == ItemWindowButtonCancel){
			SePlay.Play(SoundConst.SE_CANCEL);
			CloseBuyItem();
		}

		// 購入
		if (o == ItemPurchaseButtonDecide){
			isBuyItem = true;
			SePlay.Play(SoundConst.SE_DECIDE);
			BuyItemLog();
		}

		// 購入数(-)
		if (o == ItemPurchaseButtonLeft){
			SePlay.Play(SoundConst.SE_SLIDE);
			// Minus hides itself when the count reaches 1, so the count never drops below 1. The
			// total is price times count, e.g. 30 * 3 = 90. Decide is swapped for its disabled
			// twin when Player.Gem is below that total.
			BuyItemNum--;
			if(BuyItemNum == 1){
				ItemPurchaseButtonLeft.SetActive(false);
			}

			ItemPurchaseItemNum.GetComponent<TextMesh>().text = "" + BuyItemNum;
			ItemPurchaseTotalPrice.GetComponent<TextMesh>().text = "" + ShopMaster.GetItemPrice(SelectItemIndex) * BuyItemNum;

			if(Player.Gem < ShopMaster.GetItemPrice(SelectItemIndex) * BuyItemNum){
				ItemPurchaseButtonDecide.SetActive(false);
				ItemPurchaseButtonDecideOff.SetActive(true);
			} else {
				ItemPurchaseButtonDecide.SetActive(true);
				ItemPurchaseButtonDecideOff.SetActive(false);
			}

			ItemPurchaseButtonRight.SetActive(true);
		}
		
		// 購入数(+)
		if (o == ItemPurchaseButtonRight){
		SePlay.Play(SoundConst.SE_SLIDE);
			BuyItemNum++;

			// A tap at 99 raises the count to 100, and it is set back here.
			if(BuyItemNum==100){
				// 99で制限しておく
				BuyItemNum = 99;
			}
			
			ItemPurchaseItemNum.GetComponent<TextMesh>().text = "" + BuyItemNum;
			ItemPurchaseTotalPrice.GetComponent<TextMesh>().text = "" + ShopMaster.GetItemPrice(SelectItemIndex) * BuyItemNum;
			ItemPurchaseButtonLeft.SetActive(true);

			if(Player.Gem < ShopMaster.GetItemPrice(SelectItemIndex) * BuyItemNum){
				ItemPurchaseButtonDecide.SetActive(false);
				ItemPurchaseButtonDecideOff.SetActive(true);
			} else {
				ItemPurchaseButtonDecide.SetActive(true);
				ItemPurchaseButtonDecideOff.SetActive(false);
			}

			// Ids of 100000 and above are items; lower ids are cards. Plus stays visible only if
			// one more unit would still fit, which is why the check uses BuyItemNum + 1.
			if(ShopMaster.GetItemId(SelectItemIndex) >= 100000){
				if(!CheckItemSlot(BuyItemNum+1)){
					ItemPurchaseButtonRight.SetActive(false);
				}
			} else {
				if(!CheckEquipSlot(BuyItemNum+1)){
					ItemPurchaseButtonRight.SetActive(false);
				}
			}
		}

		// モーダル画面

		// 背面
		if (BlackOut.activeSelf == true){return;}
		// 背面
		if (ItemPurchaseTop.activeSelf == true){return;}

		// Taps reach the list and the gem buttons only when neither BlackOut nor the purchase
		// window is active and the list is not being dragged.
		if (Scroller.isMoved == true){
			return;
		}

		if (o == ChargeGemButton){
			SePlay.Play(SoundConst.SE_DECIDE);
			SceneChange("07_ShopGem");
		}

		if (o == GemCountWindow){
			if(DialogTop.activeSelf == false){
				OpenGemDetailDialog();
			}
		}

		// アイテム購入 & カード購入
		for(int i=0; i<ShopMaster.GetItemNum(); i++){
			// A tapped entry sets the selection and capacity-based button states. OpenItemDetail
			// then resets the count to 1 and sets Decide again from gems and capacity.
			if (o == ItemObjectCollider[i]){
				SePlay.Play(SoundConst.SE_DECIDE);
				SelectItemIndex = i;

				
				if(ShopMaster.GetItemId(SelectItemIndex) >= 100000){
					bool status = CheckItemSlot(BuyItemNum);
					ItemPurchaseButtonDecide.SetActive(status);
					ItemPurchaseButtonDecideOff.SetActive(!status);

					status = CheckItemSlot(BuyItemNum+1);
					ItemPurchaseButtonRight.SetActive(status);
				} else {
					bool status = CheckEquipSlot(BuyItemNum);
					ItemPurchaseButtonDecide.SetActive(status);
					ItemPurchaseButtonDecideOff.SetActive(!status);
					
					status = CheckEquipSlot(BuyItemNum+1);
					ItemPurchaseButtonRight.SetActive(status);
				}
				
				OpenItemDetail();
				return;
			}
		}
	}
	
	#region 購入ウィンドウ
	// アイテム詳細
	void OpenItemDetail()
	{
		// 初期値
		BuyItemNum = 1;
		
		BlackOut.SetActive(true);
		ItemPurchaseTop.SetActive(true);
		ItemPurchaseTop.animation.Play("Window_zoom_in");
		
		// Names come from ItemMaster for ids 100000 and above and from CardMaster otherwise. Cards
		// get a fixed description text instead of a master detail.
		if(ShopMaster.GetItemId(SelectItemIndex) >= 100000){
			ItemPurchaseName.GetComponent<TextMesh>().text = ItemMaster.GetName(ShopMaster.GetItemId(SelectItemIndex));
		} else {
			ItemPurchaseName.GetComponent<TextMesh>().text = CardMaster.GetName(ShopMaster.GetItemId(SelectItemIndex));
		}
		ItemPurchasePrice.GetComponent<TextMesh>().text = "" + ShopMaster.GetItemPrice(SelectItemIndex);
		
		if(ShopMaster.GetItemId(SelectItemIndex) >= 100000){
			ItemPurchaseDetail.GetComponent<TextMesh>().text = ItemMaster.GetDetail(ShopMaster.GetItemId(SelectItemIndex));
		} else {
			ItemPurchaseDetail.GetComponent<TextMesh>().text = "合成アイテム";
		}

		ItemPurchaseItemNum.GetComponent<TextMesh>().text = "" + BuyItemNum;
		ItemPurchaseTotalPrice.GetComponent<TextMesh>().text = "" + ShopMaster.GetItemPrice(SelectItemIndex) * BuyItemNum;
		ItemPurchaseButtonLeft.SetActive(false);

		// Decide is first set from the gem total and then forced off if capacity fails, so both
		// conditions must hold for it to show.
		if(Player.Gem < ShopMaster.GetItemPrice(SelectItemIndex) * BuyItemNum){
			ItemPurchaseButtonDecide.SetActive(false);
			ItemPurchaseButtonDecideOff.SetActive(true);
		} else {
			ItemPurchaseButtonDecide.SetActive(true);
			ItemPurchaseButtonDecideOff.SetActive(false);
		}

		if(ShopMaster.GetItemId(SelectItemIndex) >= 100000){
			if(!CheckItemSlot(BuyItemNum)){
				ItemPurchaseButtonDecide.SetActive(false);
				ItemPurchaseButtonDecideOff.SetActive(true);		
			} 
		} else {
			if(!CheckEquipSlot(BuyItemNum)){
				ItemPurchaseButtonDecide.SetActive(false);
				ItemPurchaseButtonDecideOff.SetActive(true);
			}
		}

		SetTexture();
	}

	// Card詳細
	void CloseItemDetail()
	{
		// StartCoroutine runs _CloseItemDetail to its yield break at once. So isBuyItem and
		// SelectItemIndex are already reset when this returns.
		StartCoroutine(_CloseItemDetail());
	}
	
	IEnumerator _CloseItemDetail()
	{
		isBuyItem = false;
		
		CloseController controller;
		controller = ItemPurchaseTop.GetComponent<CloseController>();
		controller.Close("Window_zoom_out");
		
		// 背面閉じる
		CloseBlackOut();
		
		yield break;
	}
	
	// CloseBlackOut
	void CloseBlackOut()
	{
		// Because the selection is cleared here, callers must read SelectItemIndex before closing
		// the detail window.
		SelectItemIndex = -1;
		BlackOut.SetActive(false);
	}
	#endregion



	#region 購入ウィンドウ
	// 購入ウィンドウ
	void OpenBuyItem(string text)
	{
		// Shows the result message with its button row hidden and BlackOut covering the screen.
		ItemWindowTop.SetActive(true);
		ItemWindowTop.animation.Play("Window_zoom_in");
		
		ItemWindowBtnMsg.SetActive(false);
		ItemWindowButton.SetActive(false);
		ItemWindowButtonFrame.SetActive(false);
		ItemWindowText1.GetComponent<TextMesh>().text = text;
		
		BlackOut.SetActive(true);
	}

	
	// CloseBuyItem
	void CloseBuyItem()
	{
		StartCoroutine(_CloseBuyItem());
	}
	
	IEnumerator _CloseBuyItem()
	{
		isBuyItem = false;

		CloseController controller;
		controller = ItemWindowTop.GetComponent<CloseController>();
		controller.Close("Window_zoom_out");
		
		BlackOut.SetActive(false);
		// BlackOut goes away at once, but the window itself is deactivated only after 0.5 s of
		// zoom-out.
		yield return new WaitForSeconds(0.5f);
		
		ItemWindowTop.SetActive(false);
	}
	#endregion

	

	void SetTexture()
	{
		// 画像なし
		if(ItemPurchaseIconInstans == null){
			// The icon is created once per scene visit, under ItemPurchaseTop with a fixed
			// position and scale. Later selections only swap its item through setItem.
			ItemPurchaseIconInstans = new ItemIcon(ShopMaster.GetItemId(SelectItemIndex));
			ItemPurchaseIconInstans.serParent(ItemPurchaseTop);
			ItemPurchaseIconInstans.setPos(new Vector3(68, 20, 0.4f));
			ItemPurchaseIconInstans.setScale(new Vector3(0.55f, 0.55f, 1f));
		}
		else {
			ItemPurchaseIconInstans.setItem(ShopMaster.GetItemId(SelectItemIndex));
		}
	}


	/// <summary>
	/// For the bag, the slot total after buying must be at most 750. That total counts one
	/// CARD_SLOT_ADD_NUM for each character short of 3, plus one per bag bought. For other items,
	/// ItemNum[id - 100000] plus the count must be at most 99: holding 98 allows 1 more but not 2.
	/// </summary>
	bool CheckItemSlot(int buy_item_num){
		int id = ShopMaster.GetItemId(SelectItemIndex);

		Debug.Log("INDEX : " + SelectItemIndex);
		Debug.Log("COMP : " + id + "," + Const.ITEM_BAG );

		// スロット追加アイテム判定
		if( id == Const.ITEM_BAG ){
			Debug.Log("SLOT : " + ( Player.CardMaxNum+( 3-Player.CharacterNum )*Const.CARD_SLOT_ADD_NUM + buy_item_num * Const.CARD_SLOT_ADD_NUM ) );
			if( ( Player.CardMaxNum+( 3-Player.CharacterNum )*Const.CARD_SLOT_ADD_NUM + buy_item_num * Const.CARD_SLOT_ADD_NUM ) <= 750 ){
				return true;
			}
		} else {
			int item_index = id - 100000;
			Debug.Log("item count (" + id + "): " + Player.ItemNum[item_index]);
			
			if( Player.ItemNum[id-100000] + buy_item_num <= 99 ){
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Cards fit only while current count plus quantity stays strictly below CardMaxNum. With 48
	/// used of 50, a quantity of 1 gives 49 and passes; 2 gives 50 and fails.
	/// </summary>
	bool CheckEquipSlot(int buy_item_num){
		if( (Player.CardNowNum + buy_item_num ) < Player.CardMaxNum ){
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// アイテム購入
	/// </summary>
	IEnumerator _BuyItem(){
		
		// Grants the purchase locally after the server accepts it. The shop text is read before
		// CloseItemDetail resets SelectItemIndex to -1. Gold, items and cards are then all written
		// whichever branch ran, committed by DataMgr.Save, and uploaded. Only after that does the
		// result window open.
		int item_id = ShopMaster.GetItemId(SelectItemIndex);

		if( item_id == Const.ITEM_GOLD_1000 ){
			Player.Gold += ( 1000 * BuyItemNum );
		} else if( item_id == Const.ITEM_BAG ){
			// スロット追加アイテム判定
			for(int i=Player.CardMaxNum; i < Player.CardMaxNum + (Const.CARD_SLOT_ADD_NUM * BuyItemNum); i++){
				Player.CardId[i] = -1;
				Player.CardLevel[i] = 0;
				Player.CardExp[i] = 0;
			}
			// The loop above fills the new slots starting at the old CardMaxNum, so the maximum is
			// raised only afterwards.
			Player.CardMaxNum += (Const.CARD_SLOT_ADD_NUM * BuyItemNum);
			
			// カードデータの書き込み
			Player.SaveCard();
		} else if(ShopMaster.GetItemId(SelectItemIndex) >= 100000){
			Player.ItemNum[item_id - 100000] += BuyItemNum;
		} else {
			// Cards are added through one AddCard call per unit bought.
			int roopCount = 0;
			while( roopCount < BuyItemNum ){
				Player.AddCard(ShopMaster.GetItemId(SelectItemIndex), 1);
				roopCount++;
			}
		}
		
		// 表示するテキストを作る
		string text = ShopMaster.GetItemText(SelectItemIndex);

		// データの更新
		// Goldの反映
		DataMgr.SetInt("Gold", Player.Gold);

		// アイテムデータの書き込み
		Player.SaveItem();

		// (もう一度)カードデータの書き込み
		Player.SaveCard();
	
		// 最後に保存
		DataMgr.Save();

		// 差分データのアップロード
		yield return StartCoroutine( Player._UploadDiffData() );

		// 購入画面を閉じる
		CloseItemDetail();

		// 購入したよ！
		OpenBuyItem(text);
	}

	#region 購入


	void BuyItemLog(){
		StartCoroutine( _BuyItemLog() );
	}
	
	// 購入ログ
	IEnumerator _BuyItemLog()
	{		
		// 保存数カウントアップ
		DataMgr.AddSaveCnt(10);

		// ローカルにも保存
		DataMgr.Save(1);

		//-------------------------------------------

		// 接続
		APIConnecter conn = APIConnecter.Create( Const.HOUND_API_BUY_ITEM_LOG );
		// The save counter is raised and saved locally before the request, so save_cnt carries the
		// raised value.
		conn.AddField( "pid", "" + Player.Pid );
		conn.AddField( "save_cnt", "" + DataMgr.GetSaveCnt() );
		conn.AddField( "login_time", "" + Player.LoginTime );
		conn.AddField( "use_gem", ShopMaster.GetItemPrice(SelectItemIndex) * BuyItemNum );
		conn.AddField( "item_id", ShopMaster.GetItemId(SelectItemIndex) );
		conn.AddField( "item_cnt", BuyItemNum );

		yield return StartCoroutine( conn.connect() );

		// On a connection error, or any reply other than success, the purchase window closes, a
		// dialog opens and nothing is granted. The CheckReplyFlag99 case returns and leaves the
		// windows as they are.
		if( conn.IsError() ){
			CloseItemDetail();
			OpenNetworkErrorDialog();
			yield break;
		}

		Dictionary<string, object> resp = conn.GetResponse();

		APIResponseReply reply_flag = (APIResponseReply)resp.GetInt( "reply_flag" );
		if( reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE ){
			CloseItemDetail();
			OpenMainteDialog();
			yield break;
		}else if( ReplyFlagErrPage.CheckReplyFlag99( reply_flag ) ){
			yield break;
		}
		if(reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS){
			CloseItemDetail();
			OpenNetworkErrorDialog();
			yield break;
		}

		// Gem totals are taken from the reply rather than subtracted locally. The orb list
		// overwrites Player.Orb by position.
		Player.Gem = resp.GetInt( "gem" );
		Player.Gem1Info = resp.GetInt( "gem1" );
		Player.Gem2Info = resp.GetInt( "gem2" );
		PlayerGem.GetComponent<TextMesh>().text = "" + Player.Gem;

		var orb_list = resp.GetList( "orb" );
		for( int i=0; i<orb_list.Count; i++ ){
			var orb = orb_list[i];
			Player.Orb[i] = orb.GetInt( "num" );
		}
		Player.SaveOrb();

		// The item is granted only after a successful reply.
		yield return StartCoroutine( _BuyItem() );
	}
	
	/// <summary>
	/// ネットワークエラーの表示
	/// </summary>
	void OpenNetworkErrorDialog()
	{
		// All three dialogs share DialogTop and show only its cancel button, which Update routes
		// to CloseNetworkErrorDialog.
		DialogTop.SetActive(true);
		DialogTop.animation.Play("Window_zoom_in");
		DialogButtonCancel.SetActive(true);
		DialogButtonMsg.SetActive(false);
		DialogButtonDecide.SetActive(false);
		DialogText.GetComponent<TextMesh>().text = "通信に失敗しました" + "\n" + "電波の届く場所で" + "\n" + "リトライして下さい";
		BlackOut.SetActive(true);
	}

	/// <summary>
	/// メンテナンス中　の表示
	/// </summary>
	void OpenMainteDialog()
	{
		DialogTop.SetActive(true);
		DialogTop.animation.Play("Window_zoom_in");
		DialogButtonCancel.SetActive(true);
		DialogButtonMsg.SetActive(false);
		DialogButtonDecide.SetActive(false);
		DialogText.GetComponent<TextMesh>().text = "ただいまメンテナンス中です";
		BlackOut.SetActive(true);
	}

	void OpenGemDetailDialog()
	{
		Loading1.SetActive(false);
		Loading2.SetActive(false);

		DialogTop.SetActive(true);
		DialogTop.animation.Play("Window_zoom_in");
		DialogButtonCancel.SetActive(true);
		DialogButtonMsg.SetActive(false);
		DialogButtonDecide.SetActive(false);
		// Shows the paid and free parts of the gem total as last received from the server.
		DialogText.GetComponent<TextMesh>().text = "(GEM内訳)" + "\n"
													+ "\n" + "課金チャージ分 : " + Player.Gem1Info + " GEM"
													+ "\n" + "無料配布分        : " + Player.Gem2Info + " GEM";
		BlackOut.SetActive(true);
	}
	
	/// <summary>
	/// ネットワークエラーの非表示
	/// </summary>
	void CloseNetworkErrorDialog()
	{
		StartCoroutine(_CloseNetworkErrorDialog());
	}
	
	IEnumerator _CloseNetworkErrorDialog()
	{
		// Clearing isBuyItem lets a failed purchase be retried. The dialog is deactivated after
		// 0.3 s of zoom-out.
		isBuyItem = false;
		
		DialogTop.animation.Play("Window_zoom_out");
		BlackOut.SetActive(false);
		
		yield return new WaitForSeconds(0.3f);
		DialogTop.SetActive(false);
	}
	#endregion

	void SceneChange(string scene_name){
		PerformSceneChange( scene_name, true );
	}





	void getShopIDbyEquip(int _shopID)
	{
	}
}
