/*
 * Drives a tabbed card dialog with three tabs: ranking up one card, selling that card, and
 * bulk-selling the cards CardMaster lists for a chosen rarity. Open picks a usable tab, activates
 * the window and fills the active tab through ReloadContent, and tab or rarity clicks refill it.
 * Rank-up buttons close the dialog and report the card and step, while OK on the sell tabs first
 * raises a confirmation popup whose decide button closes the dialog and fires the single or bulk
 * sell callback. Closing goes through CloseDialog, which plays the zoom-out, runs the callback and
 * then deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class CardDetailTabbedDialogController : MonoBehaviour {
	/// <summary>
	/// Active tab: 0 rank-up, 1 single sell, 2 bulk sell; it is not reset on close, so Open starts
	/// from the last tab used and falls back only when that tab can't be used.
	/// </summary>
	private int selectedTabIndex = 0;

	public GameObject animationObject;
	/// <summary>
	/// Tabs and containerTabs are parallel: ReloadContent checks Tabs[i] and shows containerTabs[i]
	/// only for the selected index, so containerTabs needs at least as many entries as Tabs.
	/// </summary>
	public CheckBoxController[] Tabs;
	public GameObject[] containerTabs;
	public ButtonTriggerController okButton;

	public UIWidget blackoutContainer;
	/// <summary>
	/// blackoutContainer depth is raised to the popup value while the confirmation shows and set
	/// back to this value when HidePopup's animation ends.
	/// </summary>
	private const int BLACKOUT_DEPTH_DEFAULT = 0;
	private const int BLACKOUT_DEPTH_POPUP = 30;

	public UILabel labelUpNowMoney;
	/// <summary>
	/// Entries 0, 1 and 2 of rankupCostLabels and rankupButtons belong to the +1, +10 and max steps
	/// set up in ReloadContent.
	/// </summary>
	public UILabel[] rankupCostLabels;
	public ButtonTriggerController[] rankupButtons;

	public UILabel labelSellNowMoney;
	public UILabel labelSellCardRare;
	public UILabel labelSellCardRank;
	public UILabel labelSellCardName;
	public UILabel labelSellNewMoney;

	public UILabel labelAllSellDescription;
	public UILabel labelAllSellNowMoney;
	public UILabel labelAllSellNewMoney;
	private int selectedAllSellButtonRare = Const.RARE_SILVER;	// 現在アクティブなボタン。
	private List<int> workAllSellCardIndexList; // 計算用ワーク。処理時の売却対象になるやつ。
	/// <summary>
	/// Unclamped sum of sell prices for workAllSellCardIndexList; it is passed to
	/// ClickAllSellCallback, while only the displayed total is capped.
	/// </summary>
	private int workAllSellCardGold;
	/// <summary>
	/// Indexed by rarity constant minus one; ChangeAllSell only toggles the silver and gold
	/// entries.
	/// </summary>
	public ButtonTriggerController[] rareButtons;

	public GameObject animationPopupObject;
	public UILabel labelPopupMessage;

	public SoundSe SePlay {
		get;
		set;
	}

	public TCard Card {	// 表示対象カードデータを指定。通常はセットしてから開く。(すべて売却の場合はnullの場合がある)
		get;
		set;
	}
	
	public Action<TCard, int> ClickUpCallback {	// カードの右上をクリックした時のイベントハンドラ
		get;
		set;
	}

	public Action<TCard> ClickSellCallback {	// カードの右下をクリックした時のイベントハンドラ
		get;
		set;
	}

	public Action<List<int>, int, int> ClickAllSellCallback {	// すべて売却をクリックした時のイベントハンドラ
		get;
		set;
	}

	public Action<TCard, int> ClickCancelCallback {	// キャンセルボタンを押した時のイベントハンドラ
		get;
		set;
	}
	
	public Action<int> ClickTabCallback {
		get;
		set;
	}

	
	public void OnClickTab1()
	{
		// Rank-up and single sell need a card, so with Card null the click is ignored; tab 3 has
		// no such check and stays reachable.
		if(Card == null){ return; }
		
		selectedTabIndex = 0;
		this.SePlay.Play(6);
		ReloadContent();
	}

	public void OnClickTab2()
	{
		if(Card == null){ return; }
		
		selectedTabIndex = 1;
		this.SePlay.Play(6);
		ReloadContent();
	}
	
	public void OnClickTab3()
	{
		selectedTabIndex = 2;
		this.SePlay.Play(6);
		ReloadContent();
	}

	public void OnClickUp1()
	{
		// CloseDialog runs this after the zoom-out ends; Card is read then and still holds the
		// card, because CloseDialog clears it only after the callback has run.
		CloseDialog(() => {
			if(ClickUpCallback != null){
				ClickUpCallback(Card, 1);
			}
		});
	}
	
	public void OnClickUp10()
	{
		CloseDialog(() => {
			if(ClickUpCallback != null){
				ClickUpCallback(Card, 10);
			}
		});
	}
	
	public void OnClickUpMax()
	{
		CloseDialog(() => {
			if(ClickUpCallback != null){
				// -1 is passed instead of a step count for the max button, so the callback has to
				// treat it as its own case.
				ClickUpCallback(Card, -1);
			}
		});
	}

	public void OnClickAllSellSilver()
	{
		SePlay.Play(6);
		ChangeAllSell(Const.RARE_SILVER);
	}

	public void OnClickAllSellGold()
	{
		SePlay.Play(6);
		ChangeAllSell(Const.RARE_GOLD);
	}

	public void OnClickOK()
	{
		// Tab 0 just closes with no callback; the sell tabs only open a confirmation, and the sale
		// happens from OnPopupDecideClick.
		switch(selectedTabIndex){
			case 0:	// ランクアップダイアログ
				CloseDialog();
				break;
			case 1: // 装備売却ダイアログ(単体売却)
				SePlay.Play(9);
				// Reads the name back from labelSellCardName, so ReloadContent must have filled
				// tab 1 first.
				string message = Const.RARE_NAME_TBL[Card.Rare] + " / " + "Rank " + Card.Rank + "\n"
					+ this.labelSellCardName.text + "\n" + "を売却します。" + "\n\n" + "売却した装備は消失します。" + "\n" + "本当によろしいですか？";
				ShowPopup(message);
				break;
			case 2: // 装備一括売却ダイアログ(複数売却)
				SePlay.Play(9);
				// Removes the description's line breaks and puts one back before "Rank", so
				// "A、\nB装備\nRank1 計 5個" becomes "A、B装備\nRank1 計 5個".
				string message3 = labelAllSellDescription.text.Replace("\n", string.Empty).Replace("Rank", "\nRank") + "を売却します。" + "\n\n" + "Rank2以上の装備、チャーム、" + "\n" + "\"ハイランダーソードとその進化先\"" + "\n" + "は、含まれません。";
				ShowPopup(message3);
				break;
		}
	}
	
	public void OnClickCancel()
	{
		SePlay.Play(5);
		CloseDialog(() => {
			if(ClickCancelCallback != null){
				// The tab index tells the caller which tab was open when the dialog was cancelled.
				ClickCancelCallback(Card, selectedTabIndex);
			}
		});
	}

	public void OnPopupDecideClick()
	{
		StartCoroutine(_OnPopupDecideClick());
	}
	/// <summary>
	/// Waits until HidePopup's animation callback has deactivated the popup, then closes the dialog
	/// and fires the sell callback for the active tab; the bulk callback gets the index list,
	/// unclamped gold and rarity from the last SetupDisplayTab3.
	/// </summary>
	public IEnumerator _OnPopupDecideClick()
	{
		SePlay.Play(4);
		HidePopup();
		while (animationPopupObject.activeSelf){
			yield return 1;
		}
		
		if (selectedTabIndex == 1) {
			CloseDialog(() => {
				if (ClickSellCallback != null) {
					ClickSellCallback(Card);
				}
			});
		}
		else if (selectedTabIndex == 2) {
			CloseDialog(() => {
				if (ClickAllSellCallback != null) {
					ClickAllSellCallback(workAllSellCardIndexList, workAllSellCardGold, selectedAllSellButtonRare);
				}
			});
		}
	}
	
	public void OnPopupCancelClick()
	{
		SePlay.Play(5);
		HidePopup();
	}
	
	public void Open()
	{
		// Settles the tab before showing: without a card it goes to bulk sell; a card that can't
		// rank up moves to the sell tab, one that can't be sold moves to rank-up, and the new tab
		// isn't checked again.
		switch(selectedTabIndex){
		case 0: // ランクアップ
			if(Card == null){
				// カード選択でない場合は最初にすべて売却を開く
				selectedTabIndex = 2;	// すべて売却
				// Rebuilds the bulk-sell list and labels for the remembered rarity.
				ChangeAllSell(selectedAllSellButtonRare);
				break;
			}
			
			if(!CardDetailController.CheckRankup(Card)){
				selectedTabIndex = 1;
					// 以降は条件付きになるので、可能であれば変更する
			}
			break;
		case 1: // 売却
			if(Card == null){
				// カード選択でない場合は最初にすべて売却を開く
				selectedTabIndex = 2;	// すべて売却
				ChangeAllSell(selectedAllSellButtonRare);
				break;
			}
			if(!CardDetailController.CheckSell(Card)){
				selectedTabIndex = 0;
					// 以降は条件付きになるので、可能であれば変更する
			}
			break;
		case 2: //すべて売却
			ChangeAllSell(selectedAllSellButtonRare);
			break;
		}
	
		this.gameObject.SetActive(true);
		// For tab 2 this calls ChangeAllSell again, so the bulk list is recomputed after the tab
		// is settled.
		ReloadContent();
		ActiveAnimation.Play(animationObject.animation, "Window_zoom_in", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
	}
	
	/// <summary>
	/// Returns the list built by the most recent SetupDisplayTab3, or null if the bulk tab has
	/// never been set up.
	/// </summary>
	public List<int> GetAllSellCardIndexList()
	{
		return workAllSellCardIndexList;
	}
	
	/// <summary>
	/// Set while the zoom-out plays so repeated clicks can't start a second close or queue a second
	/// callback.
	/// </summary>
	private bool IsClosingDialog = false;
	public void CloseDialog(Action cb = null)
	{
		if(IsClosingDialog){ return; }
		
		IsClosingDialog = true;
		ActiveAnimation aa = ActiveAnimation.Play(animationObject.animation, "Window_zoom_out", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
		// On animation end this clears the guard and starts _CloseDialogSub, which runs cb at once
		// because StartCoroutine executes up to the first yield; only after that is Card set to
		// null.
		aa.onFinished.Add(new EventDelegate(() => {
			IsClosingDialog = false;
			StartCoroutine(_CloseDialogSub(this.gameObject, cb));
			Card = null;
		}));
	}
	
	private IEnumerator _CloseDialogSub(GameObject gobj, Action cb = null)
	{
		// cb runs while the object is still active, before the deferred deactivation.
		if(cb != null){ cb(); }
		
		yield return 1;	// 1フレーム遅らせてから非表示にする
		
		gobj.SetActive(false);
	}
	
	private void ShowPopup(string msg)
	{
		blackoutContainer.depth = BLACKOUT_DEPTH_POPUP;
		animationPopupObject.SetActive(true);
		ActiveAnimation aa = ActiveAnimation.Play(animationPopupObject.animation, "Window_zoom_in", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
		labelPopupMessage.text = msg;
	}
	
	private void HidePopup()
	{
		ActiveAnimation aa = ActiveAnimation.Play(animationPopupObject.animation, "Window_zoom_out", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
		// Deactivating the popup here is what ends the wait loop in _OnPopupDecideClick.
		aa.onFinished.Add(new EventDelegate(() => {
			animationPopupObject.SetActive(false);
			blackoutContainer.depth = BLACKOUT_DEPTH_DEFAULT;
		}));
	}
	
	private void ReloadContent()
	{
		for(int i = 0; i < Tabs.Length; i++){
			CheckBoxController cb = Tabs[i];
			cb.check = i == selectedTabIndex;
			containerTabs[i].SetActive(i == selectedTabIndex);
		}
		
		switch(selectedTabIndex){
			case 0: // ランクアップ
			{
				// Assumes Card is set; Open and the tab clicks keep tab 0 from being chosen
				// without a card.
				int nowRank = Card.Rank;
				int maxRank = CardMaster.GetMaxLevel(Card.Id);
				labelUpNowMoney.text = Player.Gold.ToString();
				
				List<int> levelList = new List<int>();	// 現在Ver.では通常、1/10/Max
				// Computes the target rank and cost from CardMaster; the button is usable only
				// when the target is within maxRank and gold covers the cost. Example with rank 15
				// and max 20: +1 targets 16, +10 targets 25 and shows "-" when a positive cost
				// came back, and the max step of 5 targets 20. A non-positive cost disables the
				// button and shows "-".
				Action<int, ButtonTriggerController, UILabel> setupLevelUpButton = (stepLevel, button, rankupCostLabel) => {
					int nextRank = nowRank + stepLevel;
					int rankupCost = CardMaster.GetCardDataRankCost(nowRank, nextRank);
					
					if(rankupCost > 0){
						rankupCostLabel.text = rankupCost.ToString();
						if(nextRank <= maxRank && Player.Gold >= rankupCost){
							button.active = true;
						}else{
							button.active = false;
							if(nextRank > maxRank){
								rankupCostLabel.text = "-";
							}
						}
					}else{
						button.active = false;
						rankupCostLabel.text = "-";
					}
				};
				
				setupLevelUpButton(1, rankupButtons[0], rankupCostLabels[0]);
				setupLevelUpButton(10, rankupButtons[1], rankupCostLabels[1]);
				// The max step is the distance to maxRank, so this button targets maxRank exactly.
				setupLevelUpButton(maxRank - nowRank, rankupButtons[2], rankupCostLabels[2]);
				// Rank-up acts through its own buttons, so OK is hidden on this tab.
				okButton.gameObject.SetActive(false);
			}
			break;

			case 1: // 売却
				// 所持銀貨
				labelSellNowMoney.text = Player.Gold.ToString();
				
				// このカード1枚の売却情報
				string rareName = string.Empty;
	            // A rarity outside the six cases leaves the label empty.
	            switch (CardMaster.GetRare(Card.Id)) {
                 case Const.RARE_BRONZE:
                    rareName = "Bronze";
                    break;
                case Const.RARE_SILVER:
                    rareName = "Silver";
                    break;
                case Const.RARE_GOLD:
                    rareName = "Gold";
                    break;
                case Const.RARE_PLATINUM:
                    rareName = "Platinum";
                    break;
                case Const.RARE_SUPER:
                    rareName = "Super";
                    break;
                case Const.RARE_SSPLATINUM:
                    rareName = "SSPlatinum";
                    break;
					}
				labelSellCardRare.text = rareName;
				labelSellCardRank.text = Card.Rank.ToString();
				labelSellCardName.text = CardMaster.GetName(Card.Id);
				// 売却予定所持銀貨
				int price = 0;
				price = Player.Gold + CardMaster.CalcSellCardPrice(Card);
				// Display cap: 999000 gold plus a 5000 sale shows 999999.
				if (price > 999999) price = 999999;
				labelSellNewMoney.text = price.ToString();
				
				okButton.gameObject.SetActive(true);	// OKボタンは使用頻度が低いため、必要ないときは非表示にしておく
				okButton.active = CardDetailController.CheckSell(Card);		// 使用頻度が低いので上と同じ処理だが直接初期値を変更する
				break;
				
			case 2: // 装備複数売却
				ChangeAllSell(selectedAllSellButtonRare);

				break;
		}
	}

	/// <summary>
	/// Only silver and gold are selectable, and any other value falls back to silver. The choice is
	/// stored before SetupDisplayTab3 reads it.
	/// </summary>
	void ChangeAllSell(int rare){
		// ボタンを有効/無効に
		if (rare == Const.RARE_SILVER) {
			rareButtons [Const.RARE_SILVER - 1].active = true;
			rareButtons [Const.RARE_GOLD - 1].active = false;
		}
		else if (rare == Const.RARE_GOLD) {
			rareButtons [Const.RARE_SILVER - 1].active = false;
			rareButtons [Const.RARE_GOLD - 1].active = true;
		}
		else {
			rare = Const.RARE_SILVER;
			rareButtons [Const.RARE_SILVER - 1].active = true;
			rareButtons [Const.RARE_GOLD - 1].active = false;
		}
		
		selectedAllSellButtonRare = rare;
		SetupDisplayTab3();
	}
	
	void SetupDisplayTab3(){
		labelAllSellNowMoney.text = Player.Gold.ToString();
		
		// 売却処理用にリストを保持しておく
		workAllSellCardIndexList = CardMaster.GetAllSellCardIndexList(selectedAllSellButtonRare);
		
		// 売却一覧
		string message = string.Empty;
		// Lists rarity names from index 0 through the selected rarity value; a value of 2 would
		// give RARE_NAME_TBL[0], [1] and [2], joined by "、" and line breaks. The rarity constants
		// are used directly as table indexes here.
		for(int i = 0; i <= selectedAllSellButtonRare; i++){
			message += Const.RARE_NAME_TBL[i];
			if (i < selectedAllSellButtonRare) {
				message += "、\n";
			}
		}
		message += "装備\n";
		labelAllSellDescription.text = message + "Rank1 " + "計 " + workAllSellCardIndexList.Count + "個";
		
		// 装備売却計算
		int sellGold = 0;
		foreach(int cardIndex in workAllSellCardIndexList){
			sellGold += CardMaster.CalcSellCardPrice(cardIndex);
		}
		workAllSellCardGold = sellGold;
		int addPrice = Player.Gold + sellGold;
		// Same display cap as the single sale; workAllSellCardGold keeps the full sum.
		if (addPrice > 999999) addPrice = 999999;
		labelAllSellNewMoney.text = addPrice.ToString();
		
		okButton.gameObject.SetActive(true);	// OKボタンは使用頻度が低いため、必要ないときは非表示にしておく
		okButton.active = workAllSellCardIndexList.Count > 0;		// 使用頻度が低いので上と同じ処理だが直接初期値を変更する
	}
}
