/*
 * Shows a list of bonus rewards one at a time, each as an item-get animation, a detail panel and a
 * message window. Init must run before Run: it stores the list, finds the SoundSe on GameSe and
 * instantiates Prefabs/Item_get, caching its children. Run starts _MainLoop, which starts
 * _OpenRankBonus for the head entry; that coroutine plays the item window, chains the detail and
 * message coroutines, steps sequence to WaitKey and removes the entry. A tap on the message frame
 * then opens the next entry, or sets AllEnd when none remain. Finally the loop cleans up, destroys
 * this GameObject and calls callback with delivery.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// _MainLoop destroys the GameObject this component is on when it finishes, so one instance serves
/// a single Run.
/// </summary>
public class BonusEffectController : MonoBehaviour 
{
//*********************************************************************
//	@brief プライベート変数
//
//*********************************************************************
	// ボーナス表示オブジェクト
	private GameObject BonusTop				= null;
	private GameObject BonusCongra			= null;
	private GameObject BonusBronze			= null;
	private GameObject BonusSilver			= null;
	private GameObject BonusGold			= null;
	private GameObject BonusPlatinum		= null;
	private GameObject BonusSuper			= null;
	private GameObject BonusSSuper			= null;
	private GameObject BonusDetail			= null;
	private GameObject BonusMessage			= null;
	private GameObject BonusMessageSynthesis = null;
	private GameObject BonusMessageRankUp	= null;
	private GameObject BonusMessageItem		= null;
	private GameObject BonusMessageItemChange = null;
	private GameObject BonusMessageFrame	= null;
	private GameObject BonusMessageBtn		= null;
	private GameObject BonusMessageText		= null;
	private GameObject BonusMessageText2	= null;
	private GameObject RelationBlackOut		= null;
	/// <summary>
	/// World z of the caller's blackout before Init passed 20 to SetPositionZ; _MainLoop restores
	/// it at the end of the run.
	/// </summary>
	private float RelationBlackOutPosZ		= 0.0f;
	// SE制御
	private GameObject SeObject 			= null;
	private SoundSe SePlay 					= null;
	// アイテム取得
	private GetItemWindow ItemGetWindow		= null;
	/// <summary>
	/// Separate window instantiated for each bonus with id 100000 or more; Next destroys it before
	/// the following entry opens or the run ends.
	/// </summary>
	private GameObject OrbUseItemGetWindow	= null;
	// ボーナスシーケンス
	private GetBonusSequence sequence 		= GetBonusSequence.AllEnd;
	// イベント名
	private string event_name				= null;
	// ボーナスデータ
	private List<BonusData>	mBonusListData 	= null;

	// 入力されたフレンドコード
	private string input_friendcode 		= string.Empty;

//-------------------------------------------------------
	// 列挙型
	public enum GetBonusSequence {
		/// <summary>
		/// Next accepts a tap only in StartWait or WaitKey, so taps during GetEffect and
		/// DispDetail, while the animations play, are ignored.
		/// </summary>
		StartWait	= 0,			// 開始待ち
		GetEffect	= 1,			// ボーナス獲得エフェクト
		DispDetail	= 2,			// 詳細欄表示中
		WaitKey		= 3,			// キー入力待ち
		AllEnd		= 4,			// 完全終了
	}
//-------------------------------------------------------
// User-defined
//-------------------------------------------------------

	/// <summary> イベント情報のセット </summary>
	public void Init(List<BonusData> _data, string _name, GameObject black_out = null){
		// Keeps a reference to the caller's list, not a copy; _OpenRankBonus removes each entry
		// from it once shown, so the caller's list is empty after the run.
		sequence = GetBonusSequence.StartWait;
		mBonusListData = _data;
		event_name = _name;
		RelationBlackOut = black_out;

		// SE制御
		SeObject = GameObject.Find("GameSe");
		// Requires an object named GameSe carrying SoundSe in the scene; the result is used
		// without a null check.
		SePlay = SeObject.GetComponent<SoundSe>();
		
		GameObject itemGetResource = Resources.Load("Prefabs/Item_get") as GameObject;
		// The display fields are filled only here, and the coroutines use them without null
		// checks, so the prefab and every named child must exist.
		if (itemGetResource != null) {
			// アイテム表示
			GameObject itemGetObj = Instantiate(itemGetResource) as GameObject;
			// With no parent, localPosition is the world position; z 20 is the same value later
			// passed to SetPositionZ for the caller's blackout.
			itemGetObj.transform.localPosition = new Vector3(0.0f, 0.0f, 20.0f);
			BonusTop = itemGetObj;
			BonusCongra					= itemGetObj.transform.Find("03_01_03_eff_prize").gameObject;
			BonusBronze					= itemGetObj.transform.Find("Icon_01_bronze").gameObject;
			BonusSilver					= itemGetObj.transform.Find("Icon_02_silver").gameObject;
			BonusGold					= itemGetObj.transform.Find("Icon_03_gold").gameObject;
			BonusPlatinum				= itemGetObj.transform.Find("Icon_04_platinum").gameObject;
			BonusSuper					= itemGetObj.transform.Find("Icon_05_super").gameObject;
			BonusSSuper					= itemGetObj.transform.Find("Icon_06_ssuper").gameObject;
			BonusDetail					= itemGetObj.transform.Find("Item_detail").gameObject;
			BonusMessage				= itemGetObj.transform.Find("Message_window").gameObject;
			BonusMessageSynthesis		= BonusMessage.transform.Find("05_04_01_Synthesis_result").gameObject;
			BonusMessageRankUp			= BonusMessage.transform.Find("05_04_02_Rank_up").gameObject;
			BonusMessageItem			= BonusMessage.transform.Find("Item_status").gameObject;
			BonusMessageItemChange		= BonusMessage.transform.Find("Item_status_change").gameObject;
			BonusMessageFrame			= BonusMessage.transform.Find("11_01_01_window_msg").gameObject;
			BonusMessageBtn				= BonusMessage.transform.Find("11_01_01_btn_msg").gameObject;
			BonusMessageText			= BonusMessage.transform.Find("11_01_01_etx_result").gameObject;
			BonusMessageText2			= BonusMessage.transform.Find("11_01_01_etx_mesage").gameObject;

			// A caller-supplied blackout replaces the prefab's own 11_01_01_blackout child, which
			// is destroyed; its old z is saved first for the restore in _MainLoop.
			if (RelationBlackOut != null) {
				RelationBlackOutPosZ = RelationBlackOut.transform.position.z;
				RelationBlackOut.transform.SetPositionZ(20.0f);

				GameObject blackOut2 = itemGetObj.transform.Find("11_01_01_blackout").gameObject;

				if (blackOut2 != null) {
					Destroy(blackOut2);
				}
			}

			// Stays hidden through the item-window animation; _OpenRankBonusDetail shows it.
			BonusTop.SetActive(false);
		}

	}
//-------------------------------------------------------
	// 実行
	public void Run(GameObject gameObject, System.Action<object> callback, object delivery = null) {
		// Returns at once; the end of the run is reported only through callback.
		StartCoroutine(_MainLoop(gameObject, callback, delivery));
	}
//-------------------------------------------------------
	// メインループ
	private IEnumerator _MainLoop(GameObject gameObject, System.Action<object> callback, object delivery) {

	// Object hit at press time; a release counts as a tap only if its ray hits the same object, so
	// pressing and then dragging onto something else cancels the tap.
	GameObject selectObject = null;

	// トップメニュー非表示
	GameObject top_menu_object = GameObject.Find("Topmenu");
	TopMenu top_menu_script = null;

	if (top_menu_object != null) {
		top_menu_script = top_menu_object.GetComponent<TopMenu>();
		top_menu_script.Active(false);
	}

	// StartCoroutine runs to the first yield at once, so with a null or empty list sequence is
	// already AllEnd here and the loop body never runs.
	StartCoroutine(_OpenRankBonus(event_name));
	
	while(!this.CheckEnd()){
		Ray ray;	RaycastHit   hit;
		if (Input.GetMouseButtonUp(0)) {	
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);	
			if (Physics.Raycast(ray, out hit)){
				// A release over a different object, or one with no recorded press, only clears
				// the selection.
				if (selectObject != hit.collider.gameObject) {
					selectObject = null;
				} else {
					if(Next(selectObject)) {
						// Next returns true only while entries remain, so each accepted tap opens
						// exactly one more bonus.
						StartCoroutine(_OpenRankBonus(event_name));
					}
					selectObject = null;
				}
			}
		}else if(Input.GetMouseButtonDown(0)) {
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit)){
				selectObject = hit.collider.gameObject;	
			}
		}
		// Yielding a non-null value that is not a special yield instruction waits one frame.
		yield return 1;
	}
		
	// トップメニュー表示
	if (top_menu_object != null) {
		top_menu_script.Active(true);
	}

	// Congra, Detail and Message are children of BonusTop, so destroying BonusTop below removes
	// them as well.
	BonusTop.SetActive(false);
	BonusCongra.SetActive(false);
	BonusDetail.SetActive(false);
	BonusMessage.SetActive(false);

	if (BonusTop != null) {
		Destroy(BonusTop);
		BonusTop = null;
	}

	// The item-get window's main object is destroyed separately from BonusTop.
	if (ItemGetWindow != null && ItemGetWindow.GetMainObject() != null) {
		Destroy(ItemGetWindow.GetMainObject());
	}

	if (RelationBlackOut != null) {
		RelationBlackOut.transform.SetPositionZ(RelationBlackOutPosZ);
		RelationBlackOut = null;
	}

	// Destroy is deferred to the end of the frame, so the callback below still runs in this frame.
	UnityEngine.Object.Destroy(this.gameObject);
		
	
	// 呼び出し元へ返す。
	if(callback != null) {
		callback(delivery);
	}
		yield break;
	}
//-------------------------------------------------------
	// 終了したかどうか
	// @return		true 終了したかどうか
	public bool CheckEnd() {
		
		if (sequence == GetBonusSequence.AllEnd) {
			return true;
		}
		return false;
	}
	// @return		true 有効なクリックかどうか
	public bool CheckClick(GameObject selected) {
		
		bool state = false;
		
		// Only the message window frame collider advances; taps on the blinking button or the text
		// objects are rejected.
		if (selected == BonusMessageFrame) {
			state = true;
		}

		return state;
	}
	// 次へ進める
	// @return		true ボーナス表示を終了して、次に進む。
	public bool Next(GameObject selectObject) {
		// Returns true when another bonus should open; with the list empty it sets AllEnd and
		// returns false, which lets _MainLoop exit on its next check.
		bool result = false;
		
		if(CheckClick(selectObject)) {
			if (sequence == GetBonusSequence.StartWait || sequence == GetBonusSequence.WaitKey) {
				
				// The previous non-card window is removed on every accepted tap, whether or not
				// another bonus follows.
				if (OrbUseItemGetWindow != null) {
					Destroy(OrbUseItemGetWindow);
					OrbUseItemGetWindow = null;
				}

				// Example: with three entries, the first is removed at the end of its
				// _OpenRankBonus, so the next tap sees Count 2 and returns true; after the third
				// is removed, Count is 0 and the tap sets AllEnd.
				if (0 < mBonusListData.Count) {
					result = true;
					// 表示中にキー入力されたときは、
					// 表示を次に切り替える
				}
				else {
					sequence = BonusEffectController.GetBonusSequence.AllEnd;
				}
			}
		}
		return result;
	}
//-------------------------------------------------------
	// ボーナス表示
	private IEnumerator _OpenRankBonus(string name) {
		// An empty or null list sets AllEnd, so the main loop ends without waiting for a tap.
		if(mBonusListData == null || mBonusListData.Count <= 0) {
			sequence = GetBonusSequence.AllEnd;
			yield break;
		}
		// Always shows the head entry; it is removed only after sequence reaches WaitKey, in the
		// same frame, so a tap never sees the entry that is still showing.
		BonusData bonusData		= mBonusListData[0];
		sequence				= GetBonusSequence.GetEffect;

		BonusTop.SetActive(false);
		BonusDetail.SetActive(false);
		BonusMessage.SetActive(false);

		// SE鳴らす
		SePlay.Play(2);
		{
			// 一周目はnewして、二周目以降は設定をしなおしてやる
			if (ItemGetWindow == null) {
				// One GetItemWindow is reused for the whole run; later entries only swap its item
				// id.
				ItemGetWindow	= new GetItemWindow(bonusData.Id);
			}
			else {
				ItemGetWindow.setItem(bonusData.Id);
			}

			if (RelationBlackOut != null) {
				ItemGetWindow.setBlackOut(false);
			}

			ItemGetWindow.setMainActive(false);
			yield return StartCoroutine(AssetBundleManager.WaitAndActive(ItemGetWindow.GetMainObject()));	// 各種表示&表示待ち
			// HotenBonus entries open without the rarity effect and wait 1.5 seconds; every other
			// type waits 5 seconds before the detail appears.
			if(bonusData.Type == BonusType.HotenBonus) {
				// 特典アイテムの場合、レアリティ以下演出を無くす
				ItemGetWindow.openAnimation(false);
				// 演出の関係でちょっと待機
				yield return new WaitForSeconds(1.5f);
			}else{
				ItemGetWindow.openAnimation();
				yield return new WaitForSeconds(5.0f);
			}
			
		}

		// The detail coroutine is started, not awaited; taps are accepted 1 second later when
		// sequence reaches WaitKey, so a normal entry blocks taps for the load wait plus about 6
		// seconds.
		OpenRankBonusDetail(name, bonusData);
		sequence = GetBonusSequence.DispDetail;
		
		yield return new WaitForSeconds(1.0f);
		sequence	= GetBonusSequence.WaitKey;
		
		mBonusListData.Remove(bonusData);
		
		yield break;
	}
	private void OpenRankBonusDetail(string name, BonusData bonus) {
		StartCoroutine(_OpenRankBonusDetail(name, bonus));
	}
	//-------------------------------------------------------
	// ボーナスアイテムの詳細表示
	private IEnumerator _OpenRankBonusDetail(string name, BonusData bonus) {
		// Hides the item-get window's main object if it was opened, so the detail view takes its
		// place.
		if (ItemGetWindow != null && ItemGetWindow.getOpenFlag()) {
			ItemGetWindow.setMainActive(false);
		}
		BonusTop.SetActive(true);
		// Ids below 100000 go to the prefab's detail panel; all others get a fresh
		// get_window_orb_useitem instance.
		if (bonus.Id < 100000) {
			// カード id < 100000
			// SE鳴らす(未配置)
			SePlay.Play(8);
			// 先に演出全部消しちゃう
			BonusCongra.SetActive(false);
			BonusBronze.SetActive(false);
			BonusSilver.SetActive(false);
			BonusGold.SetActive(false);
			BonusPlatinum.SetActive(false);
			BonusSuper.SetActive(false);
			BonusSSuper.SetActive(false);
			BonusDetail.SetActive(false);

			// ちょっと下に/プレハブが上に寄ってるっぽいので。
			BonusDetail.transform.SetPositionY(40.0f);

			ItemDetailController item_controller = BonusDetail.GetComponent<ItemDetailController>();

			// Num of 1 or less passes 1 and 0; otherwise Num and CardMaster.GetNextExp(Num - 1)
			// are passed, so Num 5 gives GetNextExp(4).
			if (bonus.Num <= 1) {
				item_controller.Set(bonus.Id, 1, 0, false, false);
			}
			else {
				int exp = CardMaster.GetNextExp(bonus.Num - 1);
				item_controller.Set(bonus.Id, bonus.Num, exp, false, false);
			}

			// The panel is shown and zoomed in only after the asset-bundle wait returns.
			yield return StartCoroutine(AssetBundleManager.WaitRoutine());	// 各種表示&表示待ち
			BonusDetail.SetActive(true);
			BonusDetail.animation.PlayHead("Window_zoom_in");
		}
		else {
			// カード id >= 100000 オーブ、その他ボーナス アイテム
			{
				// 先に演出全部消しちゃう
				BonusCongra.SetActive(false);
				BonusBronze.SetActive(false);
				BonusSilver.SetActive(false);
				BonusGold.SetActive(false);
				BonusPlatinum.SetActive(false);
				BonusSuper.SetActive(false);
				BonusSSuper.SetActive(false);
				BonusDetail.SetActive(false);

				GameObject resources = (GameObject)Resources.Load("Prefabs/get_window_orb_useitem");
				// A new instance for each such bonus; it has no parent, so the BonusTop cleanup
				// does not remove it and only Next destroys it.
				OrbUseItemGetWindow = (GameObject)Instantiate(resources);

				GetWindowItemAndOrb script = OrbUseItemGetWindow.GetComponent<GetWindowItemAndOrb>();
				script.SetAll(bonus.Id, bonus.Num);

				// The four ranking types share the invite ribbon with the two invite types; any
				// type not listed has all ribbons turned off.
				if (bonus.Type == BonusType.DailyBonus) {
					script.SetActiveRibbon(true);
				}
				else if (	bonus.Type == BonusType.RankingBonusWinRatio || 
							bonus.Type == BonusType.RankingBonusHelpWinRatio || 
							bonus.Type == BonusType.RankingBonusMaxDamage || 
							bonus.Type == BonusType.RankingBonusTotal ) {
					script.SetActiveRibbonInvite(true);	// ちょっと強引ですが。
				}
				else if (bonus.Type == BonusType.InviteGuest || bonus.Type == BonusType.InviteHost ) {
					script.SetActiveRibbonInvite(true);
				}
				else if (bonus.Type == BonusType.BuddyIncentive || bonus.Type == BonusType.BuddyExIncentive ) {
					script.SetActiveRibbonBuddy(true);
				}
				else if (bonus.Type == BonusType.FriendIncentive ) {
						script.SetActiveRibbonFriend(true);
				}
				else {
					script.SetInActiveRibbonAll();
				}

				script.SetActiveButton(false);
				script.SetActiveQuestBonus(false);
				
				// Inactive during the asset-bundle wait, then activated and zoomed in.
				OrbUseItemGetWindow.SetActive(false);
				yield return StartCoroutine(AssetBundleManager.WaitRoutine());	// 各種表示&表示待ち
				OrbUseItemGetWindow.SetActive(true);
				// センター取得時の専用演出を使ってる。
				OrbUseItemGetWindow.animation.Play("Window_zoom_in");
			}
		}

		// The message starts only after the detail panel or window is shown, so it follows the
		// load wait.
		ShowBonusMessage(name, bonus);
		yield break;
	}
//-------------------------------------------------------
// 取得メッセージ表示
	private void ShowBonusMessage(string name, BonusData bonus) {
		StartCoroutine(_ShowBonusMessage(name, bonus));
	}
//-------------------------------------------------------
	// 取得メッセージ表示
	private IEnumerator _ShowBonusMessage(string name, BonusData bonus) {
		// Every sub-object is set explicitly each time because one message window is reused for
		// all entries.
		BonusMessage.SetActive(true);	// メッセージ兼ブラックアウト表示
		// 必要な演出いれす(プライベートメンバなのでVisible弄る)
		BonusMessageSynthesis.SetActive(false);
		BonusMessageRankUp.SetActive(false);
		BonusMessageItem.SetActive(false);
		BonusMessageItemChange.SetActive(false);
		BonusMessageFrame.SetActive(true);
		BonusMessageBtn.SetActive(true);
		BonusMessageText2.SetActive(false);
		BonusMessageText.SetActive(true);
		
		// Types with no case leave the text of the previous entry, since BonusMessageText is
		// reused and not cleared here.
		switch (bonus.Type) {
			case BonusType.ArenaRankBonus:
				{
					// Point is the placing here and the earned points in ArenaPointBonus; for
					// example, Point 3 reads as third place.
					BonusMessageText.GetComponent<TextMesh>().text = "あなたは" + name + "で、第" + bonus.Point +
						"位に入賞したため\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました。";
				}break;
			case BonusType.ArenaPointBonus:
				{
					BonusMessageText.GetComponent<TextMesh>().text = "あなたは" + name + "で、" + bonus.Point +
						"PTを獲得したため\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました。";
				}break;
			case BonusType.InviteHost:
				{
					// フレンド招待ボーナス（招待者側）
					BonusMessageText.GetComponent<TextMesh>().text = "フレンドボーナス獲得！\n" +
						"お友達から、あなたにプレゼントが届きました。";
				}break;
			case BonusType.InviteGuest:
				{
					// Raises the text to local y 25 for this three-line message; nothing in this
					// class moves it back for later entries.
					Vector3 pos = BonusMessageText.transform.localPosition;
					pos.y = 25.0f;
					BonusMessageText.transform.localPosition = pos;
					// Uses the code stored by SetInputFriendCode, which stays empty if that was
					// never called, and Player.InviteLv.
					BonusMessageText.GetComponent<TextMesh>().text = "フレンドボーナスを獲得しました！\n" +
						"あなたのキャラクターレベルがLv" + Player.InviteLv + "になると、\n" +
						"フレンドコード「" + input_friendcode + "」にフレンドボーナスが送られます。";
				}break;
			case BonusType.DailyBonus:
				{
					BonusMessageText.GetComponent<TextMesh>().text = "デイリーボーナス\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました！";
				}
				break;
			case BonusType.HotenBonus:
				{
					BonusMessageText.GetComponent<TextMesh>().text = MakeGotItemStr(bonus.Id, bonus.Num) + " が配布されました。";
				}
				break;
			case BonusType.TokutenBonus:
				{
					BonusMessageText.GetComponent<TextMesh>().text = "特典の対象商品\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " が配布されました。";
				}
				break;
			case BonusType.NoahIncentive:
				{
					BonusMessageText.GetComponent<TextMesh>().text = "アプリインストールでもらえる\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました。";
				}
				break;
			case BonusType.BuddyIncentive:
				{
					if (bonus.IsOverflow == false){
						BonusMessageText.GetComponent<TextMesh>().text = bonus.Count + " 回 バディと共闘したため、\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました。";
					} else {
						BonusMessageText.GetComponent<TextMesh>().text = bonus.Count + " 回 バディと共闘したため、\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました。";
					}
				}
				break;
			case BonusType.FriendIncentive:
				{
					if (bonus.IsOverflow == false){
						BonusMessageText.GetComponent<TextMesh>().text = bonus.Count + "回 フレンドと共闘したため、\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました。";
					} else {
						BonusMessageText.GetComponent<TextMesh>().text = bonus.Count+ "回 フレンドと共闘したため、\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました。";
					}
				}
				break;
			case BonusType.BuddyExIncentive:
				{
					// Shows bonus.Limit as the maximum count and bonus.Count as the current one.
					BonusMessageText.GetComponent<TextMesh>().text = "バディ登録したので " + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました。\n最大 " + bonus.Limit + "回 可能です。(現在 " + bonus.Count +"回)";
				}
				break;
			case BonusType.ArenaSurpriseBonus:
				{
					BonusMessageText.GetComponent<TextMesh>().text = "Lucky Bonus !!\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " が配布されました。";
				}
				break;
			case BonusType.RankingBonusWinRatio:
				{
					BonusMessageText.GetComponent<TextMesh>().text = "勝率ランキング " + bonus.Point + "位の報酬として\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました。";
				}
				break;
			case BonusType.RankingBonusHelpWinRatio:
				{
					BonusMessageText.GetComponent<TextMesh>().text = "共闘勝率ランキング " + bonus.Point + "位の報酬として\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました。";
				}
				break;
			case BonusType.RankingBonusMaxDamage:
				{
					BonusMessageText.GetComponent<TextMesh>().text = "ダメージランキング " + bonus.Point + "位の報酬として\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました。";
				}
				break;
			case BonusType.RankingBonusTotal:
				{
					BonusMessageText.GetComponent<TextMesh>().text = "総合ランキング " + bonus.Point + "位の報酬として\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました。";
				}
				break;
			case BonusType.GachaOmake:
				{
					BonusMessageText.GetComponent<TextMesh>().text = "おまけとして、\n" + MakeGotItemStr(bonus.Id, bonus.Num) + " が配布されました。";
				}
				break;
			case BonusType.GachaOmakeOver:
				{
					BonusMessageText.GetComponent<TextMesh>().text = "おまけとして、" + MakeGotItemStr(bonus.Id, bonus.Num) + " を獲得しました。\n上限を越えた分は入手可能になった際にログイン時に配布されます。";
				}
				break;
		}
		// The button starts blinking half a second after the text is set.
		yield return new WaitForSeconds(0.5f);
		BonusMessageBtn.animation.Play("Message_button_blink");

		yield break;
	}
 	//------------------------------------------------------------------

	public static string MakeGotItemStr(int id, int num)
	{
		// Ids found in ItemNameMaster below 110000 read as the name, then × and num (id 100500,
		// num 3 gives the name followed by × 3); from 110000 up the count is prefixed with no
		// space (3 then the name). Unknown ids fall back to CardMaster.GetName and, if that
		// throws, to アイテム, with no count in either fallback.
		string s = ItemNameMaster.GetName(id);
		if (s != null) {
			if (id < 110000) {
				s += " × " + num;
			} else {
				s = num + s;
			}
		} else {
			try {
				s = CardMaster.GetName(id);
			} catch (System.Exception) {
				s = "アイテム";
			}
		}
		return s;
	}
	//------------------------------------------------------------------

	public void SetInputFriendCode(string code){
		// Stored for the InviteGuest message, so it must be set before that entry's message is
		// built.
		input_friendcode = code;
	}
}
//*********************************************************************
