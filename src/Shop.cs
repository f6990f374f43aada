/*
 * Shop top scene. Start hides the player model, records history, keeps the GENERAL BGM playing,
 * shows the gem count and plays the entry fade. It then shows an optional info page and destroys
 * the web view once that page is closed. Update routes taps either to three scene changes through
 * PerformSceneChange or to a gem breakdown dialog, and ignores the scene buttons while BlackOut is
 * active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using jp.co.quaronex.common;

public class Shop : SceneBase
{
	// 親オブジェクト
	public GameObject ShopTop;	
	
	public GameObject ShopIconItem;
	public GameObject ShopWeaponItem;

	// テキスト
	public GameObject PlayerGem;
	
	// 画像
	public GameObject ChargeGemButton;
	public GameObject GemCountWindow;	
	
	private CommonDialog	CommonDialogInst = null;
	
	// ショップページWebview
	public WebViewComponent WebViewComp;

	
	protected override void Awake()
	{
		base.Awake();
	}
	
	IEnumerator Start ()
	{
		Player.HideGameObject ();
		Player.SetHistory (Application.loadedLevelName, false);
		
		// The BGM is started only if another track is playing, so GENERAL carries on uninterrupted
		// when it is already playing.
		if (SoundPlay.isPlayingIndex() != (int)BGM.GENERAL) {
			SoundPlay.Play((int)BGM.GENERAL);
		}
		
		// API
		PlayerGem.GetComponent<TextMesh>().text = "" + Player.Gem;
		
		// 初期演出
		SceneChangeBg.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		ShopTop.SetActive(true);
		// The loading icons that a previous transition may have left on are hidden once the shop
		// is visible.
		Loading1.SetActive(false);
		Loading2.SetActive(false);
		SceneChangeBg.animation.Play("Default_fadeout");
		yield return new WaitForSeconds(0.2f);
		SceneChangeBg.SetActive(false);
		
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
	
	void Update ()
	{
		var target = Clicker.Get();
		
		// GEM内訳ダイアログのキャンセル
		if( CommonDialogInst != null && CommonDialogInst.IsCancelClick(target) )
		{
			SePlay.Play((int)SE.Cancel);
			CommonDialogInst.CloseAnimation();
			
		}

		// Blackoutがされてるあいだはボタンを動かさないように
		if( BlackOut.activeSelf == true )
			return;
		
		
		if (target == ChargeGemButton) {
			SePlay.Play((int)SE.Touch);
			
			SceneChange("07_ShopGem");	// シーン遷移
		}
		// 課金コイン交換ボタン
		else if (target==ShopIconItem) {
			SePlay.Play((int)SE.Touch);
			
			SceneChange("07_ShopItem");	// シーン遷移
		}		
		// 武器交換ボタンを押した時
		else if (target == ShopWeaponItem) {
			// Reset before loading 07_Gacha2; PerformSceneChange may still route this request to
			// 07_GachaResult.
			Gacha2.sIsYellowOnly = false; 
			SePlay.Play((int)SE.Touch);
			
			SceneChange("07_Gacha2");	// シーン遷移
		}
		else if( target == GemCountWindow )
		{
			// Opens only when no dialog exists yet or the existing one is hidden, so repeated taps
			// do not reopen it.
			if (CommonDialogInst == null || !CommonDialogInst.GetBase().activeSelf) {
				SePlay.Play((int)SE.Touch);
				
				OpenGemDetailDialog();
			}
		}
	}
	
	//---------------------------------
	
	private void OpenGemDetailDialog()
	{
		// Created once and tied to BlackOut; later opens reuse it and refresh the text from
		// Player.
		if (CommonDialogInst == null) {
			CommonDialogInst = CommonDialog.Create(false);
			CommonDialogInst.SetBlack(BlackOut);
		}
		
		string msg = "(GEM内訳)\n\n" +
				"課金チャージ分 : " + Player.Gem1Info + " GEM\n" +
				"無料配布分        : " + Player.Gem2Info + " GEM"; 
		CommonDialogInst.SetFrame(true);
		CommonDialogInst.SetDetailText(msg);
		CommonDialogInst.SetButtonActive("cancelButton", true);
		CommonDialogInst.SetButtonActive("Decide_Button_ON", false);
		CommonDialogInst.SetDetailFontSize(5.0f);
		CommonDialogInst.OpenAnimation();
	}
	
	// シーン遷移.
	private void SceneChange(string scene_name)
	{
		PerformSceneChange(scene_name);
	}
}
