/*
 * Shows a scrolling card dock at one side of the screen, three icons per row, and reports card,
 * count and filter clicks through callbacks set by chained setters. DisplayCards rebuilds the
 * shown list from a CardList, applying the saved filter and sort only while the filter tab is
 * enabled, and UIWrapContent pulls rows through OnCycleItem. Filter choices come from the
 * CardFilterController panel via OnFilterDecide or from the side part buttons via SetupSideButton
 * and OnSideFilterButtonClick. Both paths write the static filter fields and fire FilterCallback,
 * and the list changes only when DisplayCards runs. Show and Hide slide the dock vertically.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/* 画面右または左側に表示されるアイテムデッキの処理
 */

public class CardDockController : MonoBehaviour {
	public GameObject BgObj;
	public GameObject ScrollView;
	public GameObject WrapContent;
	public GameObject FilterTab;
	public GameObject FilterButtonBase;
	public UISprite UiSprWaku;
	public UILabel UiLblFilter;
	public UILabel UiLblCount;
	public UILabel UiLblNoItem;
	public UILabel UiLblCardMax;
	public CheckBoxController[] SideBtnCtls;
	public CardFilterController CardFilterCtl;

	/// <summary>
	/// Indexed by (int)CardSortType; entry 0 is empty because SetDisplayInfo treats 0 as the
	/// unfiltered default.
	/// </summary>
	private static readonly string[] CARD_SORT_TYPE_STR_TBL = {	// カードのソート名(日本語)
		String.Empty,
		"Lower Rank",
		"Upper Rank",
		"Upper Rare",
		"Lower Rare",
	};

	/// <summary>
	/// Indexed by (int)CardFilterParts, so its order has to follow that enum.
	/// </summary>
	private static readonly string[] CARD_FILTER_PARTS_STR_TBL = {	// カードのフィルター名(日本語)
		String.Empty,
		"Weapon",
		"WeaponPh",
		"WeaponMa",
		"Helmet",
		"Armor",
		"Shield",
		"Mask",
		"Accesary",
	};

	private static readonly string[] CARD_FILTER_ELEMENTS_STR_TBL = {	// 同上2
		String.Empty,
		"Fire",
		"Water",
		"Wind",
		"Earth",
		"Light",
		"Dark",
		"Normal",
	};

	/// <summary>
	/// Order has to match SideBtnCtls, since SetupSideButton checks the button at the index found
	/// in this table.
	/// </summary>
	private static readonly CardFilterParts[] SIDE_BUTTON_CARD_FILTER_PARTS_TBL = {	// サイドボタン用のフィルターリスト
		CardFilterParts.Weapon,
		CardFilterParts.Helmet,
		CardFilterParts.Armor,
		CardFilterParts.Shield,
		CardFilterParts.Mask,
		CardFilterParts.Acce,
	};

	/// <summary>
	/// Static, so the filter and sort outlive this component and are shared by every dock; Awake
	/// pushes them into the filter panel and side buttons.
	/// </summary>
	private static CardSortType SortType = CardSortType.None;	// Static指定した処理。デッキ画面は独立している
	private static CardFilterParts FilterParts = CardFilterParts.All;
	private static CardFilterElements FilterElements = CardFilterElements.All;
	private System.Action<TCard> CardClickCallback;
	private System.Action FilterOpenCallback;
	private System.Action<int> FilterSoundCallback;
	private System.Action<bool> FilterCallback;
	private System.Action CloseClickCallback;
	/// <summary>
	/// In OnCycleItem, cards whose Equip equals this number are drawn as equipped.
	/// </summary>
	private int EqPlayerNo = -1;

	private CardList CardListMgr;
	private List<TCard> CardLst;	// 表示装備リスト

	private UIScrollView UiScrCtl;
	private UIWrapContent UiWrpCtl;


	// Use this for initialization
	void Awake () {
		UiScrCtl = ScrollView.GetComponent<UIScrollView>();
		UiWrpCtl = WrapContent.GetComponent<UIWrapContent>();
		UiWrpCtl.onInitializeItem = OnCycleItem;
		
		CardFilterCtl
			.SetClosingCallback(OnFilterDecide)
			.SetUiClickCallback(OnFilterUiClick)
			.SetChecked(FilterParts, FilterElements, SortType);
		
		// All side buttons are checked first, so SetupSideButton sees the all-checked state and
		// checks only the saved part's button instead of toggling back to all.
		for(int i = 0; i < SideBtnCtls.Length; i++){
			SideBtnCtls[i].check = true;
		}
		SetupSideButton(FilterParts);
	}
	
	void LateUpdate () {
		// Runs after Update each frame, so the background keeps following the dock as it moves, at
		// a local offset of (-2, -35).
		if(BgObj != null){
			// 高さと左右表示側だけを指定したい
			var tr = BgObj.transform;
			var tmpPosition = this.gameObject.transform.position;
			tr.SetPosition(tmpPosition);
			tr.AddLocalPositionX(-2.0f);
			tr.AddLocalPositionY(-35.0f);
		}
	}
	
	/// <summary>
	/// カードが押された時の操作を設定
	/// </summary>
	public CardDockController SetCardClickCallback(System.Action<TCard> cb){
		CardClickCallback = cb;
		return this;
	}
	
	/// <summary>
	/// フィルター操作ができるが開かれた時の操作を設定
	/// </summary>
	public CardDockController SetFilterOpenCallback(System.Action cb){
		FilterOpenCallback = cb;
		return this;
	}

	/// <summary>
	/// フィルター操作時の音再生を設定
	/// </summary>
	public CardDockController SetFilterSoundCallback(System.Action<int> cb){
		FilterSoundCallback = cb;
		return this;
	}
	
	/// <summary>
	/// フィルター操作時の処理を設定
	/// </summary>
	public CardDockController SetFilterCallback(System.Action<bool> cb){
		FilterCallback = cb;
		return this;
	}
	
	/// <summary>
	/// 閉じるときの操作を設定
	/// </summary>
	public CardDockController SetCloseCallback(System.Action cb){
		CloseClickCallback = cb;
		return this;
	}
	
	/// <summary>
	/// 表示対象装備リスト参照を設定
	/// </summary>
	public CardDockController SetCardList(CardList lst){
		CardListMgr = lst;
		return this;
	}
	
	/// <summary>
	/// 操作をするプレーヤーNoを設定
	/// </summary>
	public CardDockController SetEquipPlayerNo(int no){
		EqPlayerNo = no;
		return this;
	}
	
	/// <summary>
	/// フィルターが操作できるか
	/// </summary>
	public CardDockController SetFilterEnabled(bool flg){
		// This collider is also tested by DisplayCards and SetDisplayInfo, so disabling it skips
		// filtering and sorting and blanks the filter label.
		FilterTab.collider.enabled = flg;
		for(int i = 0; i < SideBtnCtls.Length; i++){
			SideBtnCtls[i].SetEnabled(flg);
		}
		return this;
	}

	/// <summary>
	/// 装備一覧を表示する
	/// </summary>
	public CardDockController DisplayCards(bool reset_pos = true, Func<List<TCard>, List<TCard>> arrange_func = null){
		// Revert runs on every call, before the optional filter and the arrange function.
		CardListMgr.Revert();
		UiLblCardMax.text = string.Empty + Player.CardMaxNum;
		
		if(FilterTab.collider.enabled){
			CardListMgr.FilterAndSort(FilterParts, FilterElements, SortType);
		}

		if(arrange_func == null){
			CardLst = CardListMgr.ToList();
		}else{
			CardLst = arrange_func(CardListMgr.ToList());
		}
		SetDisplayInfo();
		
		var boxs = CardLst.Count;
		UiLblNoItem.gameObject.SetActive(boxs <= 0);
		
		// Rows use zero and negative indexes, and there is always one extra row: 7 cards give
		// minIndex -(7/3)-1 = -3, so rows 1..-3 exist. OnCycleItem leaves row 1 and any row past
		// the cards empty.
		UiWrpCtl.minIndex = -(boxs / 3) - 1;
		UiWrpCtl.maxIndex = 1;
		UiWrpCtl.WrapContent(true, reset_pos);

		// Six or fewer cards fill at most two rows, so the view is reset even when reset_pos is
		// false.
		if(reset_pos || boxs <= 6){
			UiScrCtl.MoveReset();
		}

		return this;
	}
	
	/// <summary>
	/// 指定した位置から上にアイテムデッキを出して見せる
	/// </summary>
	public CardDockController Show(bool use_anim = true, bool is_flip = false){
		StartCoroutine(_Show(use_anim, is_flip));
		return this;
	}
	/// <summary>
	/// After one frame this picks the side: unflipped sits at x 235 with nothing mirrored, while
	/// flipped sits at -235 with the frame, filter buttons, empty label and scroll view mirrored.
	/// After another frame it either drops the dock from y 600 to 95 over 0.5 s or places it at 95.
	/// </summary>
	private IEnumerator _Show(bool use_anim, bool is_flip){
		yield return 1;
		float pos_x;
		if(!is_flip){
			pos_x = 235.0f;
			UiSprWaku.flip = UIBasicSprite.Flip.Nothing;
			FilterButtonBase.transform.SetLocalPositionX(192.0f);
			UiLblNoItem.gameObject.transform.SetLocalPositionX(-20.0f);
			ScrollView.transform.parent.transform.SetLocalPositionX(-20.0f);
		}else{
			pos_x = -235.0f;
			UiSprWaku.flip = UIBasicSprite.Flip.Horizontally;
			FilterButtonBase.transform.SetLocalPositionX(-192.0f);
			UiLblNoItem.gameObject.transform.SetLocalPositionX(20.0f);
			ScrollView.transform.parent.transform.SetLocalPositionX(20.0f);
		}
		
		yield return 1;
		if(use_anim){
			base.gameObject.transform.SetLocalPositionX(pos_x);
			base.gameObject.transform.SetLocalPositionY(600.0f);
			iTween.MoveTo(base.gameObject, iTween.Hash(
				"y", 95.0f,
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutBack,
				"time", 0.5f
			));
		}else{
			base.gameObject.transform.SetLocalPositionX(pos_x);
			base.gameObject.transform.SetLocalPositionY(95.0f);
		}
		yield break;
	}

	
	/// <summary>
	/// 指定した位置まで下げて見せなくする
	/// </summary>
	public CardDockController Hide(bool use_anim = true, bool is_flip = false){
		if(use_anim){
			// Moves from y 95 up to 600, the same off-screen height Show starts from.
			base.gameObject.transform.SetLocalPositionY(95.0f);
			iTween.MoveTo(base.gameObject, iTween.Hash(
				"y", 600.0f,
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutBack,
				"time", 0.5f
			));
		}else{
			base.gameObject.transform.SetLocalPositionY(600.0f);
		}
		return this;
	}

	/// <summary>
	/// ボタンの確定状態、先頭ボタンの選択ができるか
	/// </summary>
	private CardFilterParts SetupSideButton(CardFilterParts p, bool is_no_all = false){
		var is_check_all = true;
		for(int i = 0; i < SideBtnCtls.Length; i++){
			if(!SideBtnCtls[i].check){
				is_check_all = false;
				break;
			}
		}
		
		// シンボル確認
		if(p == CardFilterParts.All){
			for(int i = 0; i < SideBtnCtls.Length; i++){
				SideBtnCtls[i].check = true;
			}
			return CardFilterParts.All;
		}
		
		// 武器メインは含む
		if(p == CardFilterParts.WeaponPh || p == CardFilterParts.WeaponMa){
			p = CardFilterParts.Weapon;
		}
		
		// ボタン種指定
		int idx = 0;
		for(int i = 0; i < SIDE_BUTTON_CARD_FILTER_PARTS_TBL.Length; i++){
			if(SIDE_BUTTON_CARD_FILTER_PARTS_TBL[i] != p){
				continue;
			}
			idx = i;
			break;
		}
		
		// 2回押された
		if(!is_check_all && !is_no_all && SideBtnCtls[idx].check){
			for(int i = 0; i < SideBtnCtls.Length; i++){
				SideBtnCtls[i].check = true;
			}
			return CardFilterParts.All;
		}
		
		for(int i = 0; i < SideBtnCtls.Length; i++){
			SideBtnCtls[i].check = false;
		}
		SideBtnCtls[idx].check = true;
		
		return (SIDE_BUTTON_CARD_FILTER_PARTS_TBL[idx]);
	}
	
	/// <summary>
	/// フィルター情報の表示
	/// </summary>
	private void SetDisplayInfo(){
		
		// 個数を更新
		if(CardListMgr != null){
			UiLblCount.text = string.Empty + CardLst.Count + "/" + Player.CardNowNum;
		}else{
			UiLblCount.text = String.Empty;
		}

		// フィルターの文字列を選択
		if(!FilterTab.collider.enabled){
			UiLblFilter.text = String.Empty;
			return;
		}
		
		int[] check_tbl = new int[]{
			(int)SortType,
			(int)FilterParts,
			(int)FilterElements
		};
		
		// 初期値なら
		if(check_tbl[0] == 0 && check_tbl[1] == 0 && check_tbl[2] == 0){
			UiLblFilter.text = "FILTER";
			return;
		}
		
		// 変更されていたら文字列を合成して表示
		var str = String.Empty;
		var check_num = 0;
		if(check_tbl[1] != 0){
			check_num++;
			str += CARD_FILTER_PARTS_STR_TBL[check_tbl[1]];
		}
		if(check_tbl[2] != 0){
			if(check_num > 0){
				str += "/";
			}
			check_num++;
			str += CARD_FILTER_ELEMENTS_STR_TBL[check_tbl[2]];
		}

		// ソートは改行
		if(check_tbl[0] != 0){
			if(check_num > 0){
				str = CARD_SORT_TYPE_STR_TBL[check_tbl[0]] + "\n" + str;
			}else{
				str = CARD_SORT_TYPE_STR_TBL[check_tbl[0]];
			}
		}
		
		UiLblFilter.text = str;

	}
	
	#region イベントハンドラ

	/// <summary>
	/// フィルター開くコールバック
	/// </summary>
	public void OnFilterTabClick(){
		// フィルタパネル開く
		CardFilterCtl.Show();
		if(FilterOpenCallback != null){
			FilterOpenCallback();
		}
	}
	
	/// <summary>
	/// フィルター操作でした
	/// </summary>
	private void OnFilterUiClick(int no){
		if(FilterSoundCallback != null){
			FilterSoundCallback(no);
		}
	}
	
	/// <summary>
	/// フィルター終わった
	/// </summary>
	private void OnFilterDecide(bool is_change, CardFilterParts p, CardFilterElements e, CardSortType t){
		// 変更されていたら書き換えて呼ぶ
		if(is_change){
			FilterParts = p;
			FilterElements = e;
			SortType = t;
			CardFilterCtl.Hide();
			if(FilterCallback != null){
				FilterCallback(true);
			}
		}else{
			if(FilterCallback != null){
				FilterCallback(false);
			}
		}
	}

	/// <summary>
	/// サイドボタンの1つがクリックされた
	/// </summary>
	private void OnSideFilterButtonClick(CardFilterParts p){
		FilterParts = p;
		// Keeps the filter panel's checks in step with the side button choice.
		CardFilterCtl.SetChecked(FilterParts, FilterElements, SortType);
		if(FilterCallback != null){
			FilterCallback(true);
		}
	}

	/// <summary>
	/// UICycElem
	/// </summary>
	public void OnCycleItem(GameObject gobj, int wrap_idx, int real_idx){
		var ss = gobj.GetComponent<CardDockSubController>();
		
		// With no cards, every row hides its three icons.
		if(CardLst == null || CardLst.Count <= 0){
			for(int i = 0; i < 3; i++){
				var icon = ss.CardIcons[i];
				icon.SetActive(false);
			}
			return;
		}
		
		for(int i = 0; i < 3; i++){
			var icon = ss.CardIcons[i];
			// Row real_idx covers cards -3·real_idx to -3·real_idx+2: row 0 shows 0..2 and row -1
			// shows 3..5. Positive rows and indexes past the list are hidden.
			int num = i - real_idx * 3;
			if(real_idx > 0 || num < 0 || num >= CardLst.Count){
				icon.SetActive(false);
				continue;
			}
			
			icon.SetActive(true);
			var ctl = icon.GetComponent<CardIconController>();
			ctl.SetEquipAndRankVisible(true);
			ctl.SetCard(CardLst[num], CardLst[num].Equip == EqPlayerNo);
		}
	}
	
	/// <summary>
	/// カードが押された
	/// </summary>
	public void OnCardClick(GameObject icon){
		var ctl = icon.GetComponent<CardIconController>();
		var card = ctl.GetCard().Clone();
		if(CardClickCallback != null){
			CardClickCallback(card);
		}
	}
	
	/// <summary>
	/// 個数が押された
	/// </summary>
	public void OnCountClick(){
		if(CloseClickCallback != null){
			CloseClickCallback();
		}
	}

	/// <summary>
	/// 左側の武器ボタンが押された
	/// </summary>
	public void OnClickFilterWeaponClick(){
		// Each side handler resolves its part through SetupSideButton, which may return All, then
		// applies the result.
		var fp = SetupSideButton(CardFilterParts.Weapon);
		OnSideFilterButtonClick(fp);
	}

	/// <summary>
	/// 左側のヘルメットボタンが押された
	/// </summary>
	public void OnClickFilterHelmetClick(){
		var fp = SetupSideButton(CardFilterParts.Helmet);
		OnSideFilterButtonClick(fp);
	}
	
	/// <summary>
	/// 左側のアーマーボタンが押された
	/// </summary>
	public void OnClickFilterArmorClick(){
		var fp = SetupSideButton(CardFilterParts.Armor);
		OnSideFilterButtonClick(fp);
	}
	
	/// <summary>
	/// 左側の盾ボタンが押された
	/// </summary>
	public void OnClickFilterShieldClick(){
		var fp = SetupSideButton(CardFilterParts.Shield);
		OnSideFilterButtonClick(fp);
	}
	
	/// <summary>
	/// 左側の仮面ボタンが押された
	/// </summary>
	public void OnClickFilterMaskClick(){
		var fp = SetupSideButton(CardFilterParts.Mask);
		OnSideFilterButtonClick(fp);
	}
	
	/// <summary>
	/// 左側のチャームボタンが押された
	/// </summary>
	public void OnClickFilterAcceClick(){
		var fp = SetupSideButton(CardFilterParts.Acce);
		OnSideFilterButtonClick(fp);
	}

	#endregion
}
