/*
 * Gem purchase scene. Start fades in with BlackOut left on and requests the product list.
 * _GetPaymentItem fills the per-product arrays and ProductId and then asks KpController to
 * validate them. Update polls result flags on KpHandlerImpl: a successful validation builds the
 * gem list, and a successful purchase refetches the totals and shows the bought amount; each flag
 * is reset to 0 once handled. Taps are processed only after those checks, and a tapped product
 * either opens the special offer, is refused over the cap or starts a purchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class ShopGem : SceneBase
{
	// 変数
	private int						ProductNum;
	/// <summary>
	/// Holds up to 32 accepted products, with indices lining up with ProductId.
	/// </summary>
	private int[]					ProductGem = new int[32];
	private int[]					ProductGem1 = new int[32];
	private int[]					ProductGem2 = new int[32];
	private List<string>			ProductId = new List<string>();
	/// <summary>
	/// Ten slots each; OpenGemList fills one window and one collider per product.
	/// </summary>
	private GameObject[]			GemObject = new GameObject[10];
	private GameObject[]			GemObjectCollider = new GameObject[10];
	private KpController			kpController;
	/// <summary>
	/// Stays -1 until a purchase starts; OpenProductPurchaseSuccess reads it for the amount text.
	/// </summary>
	private int						SelectGemIndex = -1;

	// テキスト
	public GameObject				PlayerGem;

	// オブジェクト
	public GameObject				GemWindow;
	public GameObject				GemCountWindow;
	public GameObject				ShopGemList;

	// スクロール管理
	private ScrollController		Scroller;
	
	// ショップページWebview
	public WebViewComponent WebViewComp;


	protected override void Awake()
	{
		base.Awake();
	}
	
	// Use this for initialization
	IEnumerator Start ()
	{
		// API
		PlayerGem.GetComponent<TextMesh>().text = "" + Player.Gem;
		
		// 初期演出
		SceneChangeBg.SetActive(true);
		// BlackOut stays on after the fade and blocks product taps until OpenGemList calls
		// CloseLoading.
		BlackOut.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		SceneChangeBg.animation.Play("Default_fadeout");
		yield return new WaitForSeconds(0.2f);
		SceneChangeBg.SetActive(false);

		Player.SetHistory(Application.loadedLevelName, false);
		
		Player.HideGameObject();
		
		// Started without waiting, so the list request runs while the info page is showing.
		GetPaymentItem();
		
		// HTML表示
		string html_url = Player.GetInfo2HtmlUrl(Application.loadedLevelName);
		if (html_url != null) {
			WebViewComp.Show(html_url);
		}
		yield return 1; // 1frame wait
		// HTML表示を閉じるまで待つ
		while(WebViewComp.IsUsing())
		{
			yield return 1; // 1frame wait
		}
		// 消す
		Destroy(WebViewComp.gameObject);
		WebViewComp = null;
	}
	
	
	void Update()
	{
		// Nothing is polled until _GetPaymentItem has added at least one product.
		if( ProductId.Count<=0 )
		{
			return;
		}
		
		// 商品情報が返ってきた時の処理
		if(KpHandlerImpl.isProductValidation != 0.0f)
		{
			// 1 opens the list and any other non-zero value shows the network error; resetting to
			// 0 afterwards makes each result handled once.
			if(KpHandlerImpl.isProductValidation == 1.0f)
			{
				OpenGemList();
			}
			else
			{
				OpenNetworkErrorDialog();
			}
			KpHandlerImpl.isProductValidation = 0;
		}

		// 課金結果が返ってきた時の処理
		if(KpHandlerImpl.isProductPurchase != 0.0f)
		{
			// On success the totals are refetched from the server and the bought amount is shown;
			// the return skips tap handling for this frame.
			if(KpHandlerImpl.isProductPurchase == 1.0f)
			{
				// 所持Gemを取得
				GetGem();
				CloseLoading();
				OpenProductPurchaseSuccess();
				
				KpHandlerImpl.isProductPurchase = 0;
				return;
			}
			else if(KpHandlerImpl.ErrorCode == KPPlugin.KPError.kKPErrorDevicePolicy)
			{
				// 端末IDがKP様に登録されていない端末なので課金できない
				CloseLoading();
				
				// For the device-policy error only the loading overlay is removed, and no dialog
				// is shown.
				KpHandlerImpl.isProductPurchase = 0;
				return;
			}
			else
			{
				CloseLoading();
				OpenGetGemErrorDialog();

				KpHandlerImpl.isProductPurchase = 0;
				return;
			}
		}
		
		// タッチ処理
		var target = Clicker.Get();
		
		// ネットワーク系のダイアログキャンセル.
		if( target == DialogButtonCancel ) { 
			// Checked before the BlackOut guard because every dialog in this scene turns BlackOut
			// on.
			SePlay.Play((int)SE.Cancel);
			CloseNetworkErrorDialog();
			return;
		}
				
		// Blackoutがされてるあいだはボタンを動かさないように
		if( BlackOut.activeSelf == true) {
			return;
		}
		
		// スクロール動いてる間はボタンを触らせないように
		if( Scroller != null && Scroller.isMoved ) {
			return;
		}
		
		
		//----------------------------------
		// 該当要素を探し出す
		for (int i = 0; i < ProductId.Count; i++)
		{
			// 課金スタートの処理
			if (target == GemObjectCollider[i])
			{
				SePlay.Play((int)SE.Touch);

				// ノア
				if (ProductId[i] == Const.GEM_PRODUCT_ID_NOAH) {
					string hsp_member_id = "" + Player.HspMemberId;
					NoahUnity.Noah.Instance.Offer(hsp_member_id, NoahUnity.Noah.Orientation.PORTRAIT);
					break;
				}
				
				// Refuses when paid gems would pass 30000; for example, holding 29500 and buying a
				// pack with gem1 1000 gives 30500, so the over-limit dialog shows.
				if (Player.Gem1Info + ProductGem1[i] > 30000) {	// 課金コインが上限面面.
					OpenOverGem();
					break;
				}
				
				// The index is saved so the success dialog can read ProductGem for this product.
				SelectGemIndex = i;
				OpenLoading();
				string str = "" + Player.HspMemberId;
				kpController.ProductPurchase(ProductId[SelectGemIndex], str);
				
				break;
			}
		}

		//GEM詳細ボタンの処理
		if(target == GemCountWindow)
		{
			// Opens only when the shared dialog is not already up.
			if (DialogTop.activeSelf == false) { 
				OpenGemDetailDialog();
			}
		}
	}

	private void GetGem()
	{
		StartCoroutine(_GetGem());
	}
	
	private IEnumerator _GetGem()
	{
		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_SHOP_GEM);
		conn.AddField("pid" , "" + Player.Pid);
		yield return StartCoroutine(conn.connect());
		if (conn.IsError()) {
			OpenNetworkErrorDialog();
			yield break;
		}
		
		Dictionary<string,object> resp = conn.GetResponse();
		APIResponseReply reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
		// A maintenance reply shows the maintenance text; any other non-success reply shows the
		// purchase error text rather than the network one.
		if (reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE) {
			OpenMainteDialog();
			yield break;
		}
		if (reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS ) {
			
			OpenGetGemErrorDialog();
			yield break;
		}
		
		// gem is the displayed total, and gem1 and gem2 are the paid and free parts shown in the
		// breakdown.
		Player.Gem = 		resp.GetInt("gem");
		Player.Gem1Info  =  resp.GetInt("gem1");
		Player.Gem2Info  =  resp.GetInt("gem2");
		PlayerGem.GetComponent<TextMesh>().text = "" + Player.Gem;
	}

	
	// GetPaymentItem
	private void GetPaymentItem()
	{
		StartCoroutine(_GetPaymentItem());
	}


	private IEnumerator _GetPaymentItem()
	{
		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_SHOP_GEM_LIST);
		conn.AddField("pid" , "" + Player.Pid);
		yield return StartCoroutine(conn.connect());
		if (conn.IsError()) {
			OpenNetworkErrorDialog();
			yield break;
		}
		
		Dictionary<string,object> resp = conn.GetResponse();
		APIResponseReply reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
		if (reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE) {
			OpenMainteDialog();
			yield break;
		}
		if (reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS ) {
			OpenNetworkErrorDialog();
			yield break;
		}
		
		Player.Gem = resp.GetInt("gem");
		PlayerGem.GetComponent<TextMesh>().text = "" + Player.Gem;

		var arr = resp.GetList("item");
		if (arr == null) {
			OpenNetworkErrorDialog();
			yield break;
		}
		ProductNum = arr.Count;
		// i walks every server item and j counts the accepted ones, so the arrays and ProductId
		// stay aligned. The GEM_PRODUCT_ID_NOAH product is kept only when NoahHandler.IsOn and the
		// offer flag are both set; other products are always kept. For example, items A, NOAH, B
		// with the offer off give ProductId A, B, with j ending at 2.
		for (int i = 0, j=0; i < ProductNum; i++) {
			var itm = arr[i];
			string product_id = itm.GetStr("product_id");
			if(((NoahHandler.IsOn && NoahUnity.Noah.Instance.GetOfferFlag()==true) && product_id==Const.GEM_PRODUCT_ID_NOAH) || product_id!=Const.GEM_PRODUCT_ID_NOAH) {
				ProductGem[j]	= itm.GetInt("gem");
				ProductGem1[j]	= itm.GetInt("gem1");
				ProductGem2[j]	= itm.GetInt("gem2");
				ProductId.Add(product_id);
				j++;
			}
		}

		// KpController must be on the same GameObject; the result of validation comes back through
		// KpHandlerImpl.isProductValidation, which Update polls.
		kpController = gameObject.GetComponent<KpController>();
		kpController.Init();
		kpController.ProductValidation(ProductId);
	}

	private void OpenLoading()
	{
		BlackOut.SetActive(true);
		Loading1.SetActive(true);
		Loading2.SetActive(true);
	}
	
	private void CloseLoading()
	{
		BlackOut.SetActive(false);
		Loading1.SetActive(false);
		Loading2.SetActive(false);
	}

	private void OpenGemList()
	{
		CloseLoading();
		// 自分の大きさを足していく
		for(int i = 0; i < ProductId.Count; i++)
		{
			// Two windows per row, spaced 138 apart: i 0 and 1 sit at y 4, and i 2 and 3 at y
			// -134.
			Vector3 pos = new Vector3(0, -(138 * (i / 2)) + 4, -90) ;
			GemObject[i] = (GameObject)Instantiate(GemWindow, pos, Quaternion.identity);

			// 格納されたGEMを表示させる
			ShopGemController ShopGemCtl = GemObject[i].GetComponent<ShopGemController>();
			if (ProductId[i] != Const.GEM_PRODUCT_ID_NOAH) {
				ShopGemCtl.Set(ProductGem1[i], ProductGem2[i], ProductGem1[i]);
			} else {
				ShopGemCtl.Set(0, 0, 0);	// IGPの場合はこのケースにはしりません
			}

			//親子付け
			GemObject[i].transform.parent = ShopGemList.transform;
			//当たり判定オブジェクト格納
			GemObjectCollider[i] = GemObject[i].transform.FindChild("Gem_window").gameObject;
			
			//演出
			if(i % 2 == 0)
			{
				// Even and odd indices play different entry animations for the two windows in each
				// row.
				ShopGemCtl.Play("Small_window_IN_L");
			}
			else 
			{
				ShopGemCtl.Play("Small_window_IN_R");
			}
		}

		// スクロールセットアップ
		Scroller = ShopGemList.GetComponent<ScrollController>();		
		float len = ProductId.Count;
		// With 5 products, 5/2 - 0.5 = 2, times 140 gives 280; with 4, 1.5 truncates to 1, giving
		// 140, which is one step per row after the first.
		Scroller.Limit_y_max = (int)(len/2.0f - 0.5f) * 140;
	}
	
	private void OpenOverGem()
	{
		// 読み込みの画面を閉じる
		Loading1.SetActive (false);
		Loading2.SetActive (false);
		// ダイアログのオブジェクトを開く
		DialogTop.SetActive (true);
		// アニメーション
		DialogTop.animation.Play ("Window_zoom_in");
		// ボタンの表示非表示
		DialogButtonCancel.SetActive (true);
		DialogButtonMsg.SetActive (false);
		DialogButtonDecide.SetActive (false);
		// テキスト
		DialogText.GetComponent<TextMesh> ().text = "課金チャージ分のGEMは、\n最大30,000GEMまでです。";
		
		// 黒幕生成
		BlackOut.SetActive (true);
	}	
	
	
	private void OpenProductPurchaseSuccess()
	{
		// ダイアログのオブジェクトを開く
		DialogTop.SetActive(true);
		// アニメーション
		DialogTop.animation.Play("Window_zoom_in");
		// ボタンの表示非表示
		DialogButtonCancel.SetActive(true);
		DialogButtonMsg.SetActive(false);
		DialogButtonDecide.SetActive(false);
		// テキスト
		DialogText.GetComponent<TextMesh>().text = ProductGem[SelectGemIndex] + " GEM" + "\nを買いました";
		
		// 黒幕生成
		BlackOut.SetActive(true);
	}

	private void OpenDisablePurchaseForDevice()
	{
		// 読み込みの画面を閉じる
		Loading1.SetActive(false);
		Loading2.SetActive(false);
		// ダイアログのオブジェクトを開く
		DialogTop.SetActive(true);
		// アニメーション 
		DialogTop.animation.Play("Window_zoom_in");
		// ボタンの表示非表示
		DialogButtonCancel.SetActive(true);
		DialogButtonMsg.SetActive(false);
		DialogButtonDecide.SetActive(false);
		// テキスト
		DialogText.GetComponent<TextMesh>().text = "買うことが出来ません";
		
		// 黒幕生成
		BlackOut.SetActive(true);
	}

	private void OpenGetGemErrorDialog()
	{
		// 読み込みの画面を閉じる
		Loading1.SetActive(false);
		Loading2.SetActive(false);
		// ダイアログのオブジェクトを開く
		DialogTop.SetActive(true);
		// アニメーション
		DialogTop.animation.Play("Window_zoom_in");
		// ボタンの表示非表示
		DialogButtonCancel.SetActive(true);
		DialogButtonMsg.SetActive(false);
		DialogButtonDecide.SetActive(false);
		// テキスト
		DialogText.GetComponent<TextMesh>().text = "課金手続きに失敗した可能性が\nあります。お手数ですが\nGooglePlayのレシートメールを\nご確認の上、適切にチャージ\nされていない場合は\nお手数ですが以下サポート\n窓口までお問い合わせ下さい。\n" +
			"support@help.example";
		
		// 黒幕生成
		BlackOut.SetActive(true);
	}

	private void OpenNetworkErrorDialog()
	{
		// 読み込みの画面を閉じる
		Loading1.SetActive(false);
		Loading2.SetActive(false);
		// ダイアログのオブジェクトを開く
		DialogTop.SetActive(true);
		// アニメーション
		DialogTop.animation.Play("Window_zoom_in");
		// ボタンの表示非表示
		DialogButtonCancel.SetActive(true);
		DialogButtonMsg.SetActive(false);
		DialogButtonDecide.SetActive(false);
		// テキスト
		DialogText.GetComponent<TextMesh>().text = "通信に失敗しました\n電波の届く場所で\nリトライして下さい";
		
		// 黒幕生成
		BlackOut.SetActive(true);
	}

	private void OpenMainteDialog()
	{
		// 読み込みの画面を閉じる
		Loading1.SetActive(false);
		Loading2.SetActive(false);
		// ダイアログのオブジェクトを開く
		DialogTop.SetActive(true);
		// アニメーション
		DialogTop.animation.Play("Window_zoom_in");
		// ボタンの表示非表示
		DialogButtonCancel.SetActive(true);
		DialogButtonMsg.SetActive(false);
		DialogButtonDecide.SetActive(false);
		// テキスト
		DialogText.GetComponent<TextMesh>().text = "ただいまメンテナンス中です";
		
		// 黒幕生成
		BlackOut.SetActive(true);
	}
	
	private void OpenGemDetailDialog()
	{
		// 読み込みの画面を閉じる
		Loading1.SetActive (false);
		Loading2.SetActive (false);
		// ダイアログのオブジェクトを開く
		DialogTop.SetActive (true);
		// アニメーション
		DialogTop.animation.Play ("Window_zoom_in");
		// ボタンの表示非表示
		DialogButtonCancel.SetActive (true);
		DialogButtonMsg.SetActive (false);
		DialogButtonDecide.SetActive (false);
		// テキスト
		DialogText.GetComponent<TextMesh> ().text = "(GEM内訳)\n\n" +
			"課金チャージ分 : " + Player.Gem1Info + " GEM\n" +
			"無料配布分        : " + Player.Gem2Info + " GEM";
		
		// 黒幕生成
		BlackOut.SetActive (true);
	}

	private void CloseNetworkErrorDialog()
	{
		StartCoroutine(_CloseNetworkErrorDialog());
	}
	
	private IEnumerator _CloseNetworkErrorDialog()
	{
		// BlackOut and the loading icons are cleared at once, so taps work again before the 0.3 s
		// zoom-out ends.
		CloseLoading();
		DialogTop.animation.Play("Window_zoom_out");
		yield return new WaitForSeconds(0.3f);
		DialogTop.SetActive(false);
	}

	// シーン遷移.
	private void SceneChange(string scene_name)
	{
		PerformSceneChange(scene_name);
	}
}
