/*
 * Runs the evolution result screen after a card synthesis, taking the outcome from Synthesis2's
 * static fields. Enabling the object starts a chain of coroutines. A white flash fades out, then
 * the result card appears in the frame for its rarity together with a success or failure effect.
 * After four seconds, a success opens a stat comparison and a failure leaves for the
 * "05_Synthesis2" scene. UiStatus is the state shared by all of this: the coroutines set it and
 * the tap handler in Update reads it, so a tap can skip ahead and the delayed coroutine then sees
 * the changed status and stops.
 */
using UnityEngine;
using System.Collections;

public class SynthesisResult2 : SceneBase
{

	/// <summary>
	/// 画面状態 - 経験値
	/// </summary>
	private const int SYNTHESIS_UI_EXP = 0;

	/// <summary>
	/// 画面状態 - ランクアップエフェクト中
	/// </summary>
	private const int SYNTHESIS_UI_RANK_UP_EFFECT = 1;

	/// <summary>
	/// 画面状態 - ランクアップ
	/// </summary>
	private const int SYNTHESIS_UI_RANK_UP = 2;

	/// <summary>
	/// 画面状態 - 進化エフェクト中
	/// </summary>
	private const int SYNTHESIS_UI_EVOLUTION_EFFECT = 3;

	/// <summary>
	/// 画面状態 - 進化パラメータ詳細
	/// </summary>
	private const int SYNTHESIS_UI_EVOLUTION_DETAIL = 4;

	/// <summary>
	/// 画面状態 - 進化最終
	/// </summary>
	private const int SYNTHESIS_UI_EVOLUTION_FINAL = 5;

	/// <summary>
	/// 真っ白な画面
	/// </summary>
	public GameObject WhiteOut;

	/// <summary>
	/// アイテム詳細
	/// </summary>
	public GameObject ItemDetail;

	/// <summary>
	/// アイテム詳細のランク
	/// </summary>
	public GameObject ItemDetailRank;

	/// <summary>
	/// アイテム詳細の経験値
	/// </summary>
	public GameObject ItemDetailExp;

	/// <summary>
	/// アイテム詳細の経験値ゲージ
	/// </summary>
	public GameObject ItemDetailExpGauge;

	/// <summary>
	/// 上部ウィンドウ
	/// </summary>
	public GameObject WindowTop;

	/// <summary>
	/// ウィンドウフレーム
	/// </summary>
	public GameObject WindowFrame;

	/// <summary>
	/// リザルト
	/// </summary>
	public GameObject WindowResult;

	/// <summary>
	/// 経験値
	/// </summary>
	public GameObject WindowResultExp;

	/// <summary>
	/// ランクアップ
	/// </summary>
	public GameObject WindowRankUp;

	/// <summary>
	/// ランクアップ - ランク
	/// </summary>
	public GameObject WindowRankUpRank;

	/// <summary>
	/// ランクアップ - スキル
	/// </summary>
	public GameObject WindowRankUpSkill;

	/// <summary>
	/// ランクアップ - 物攻
	/// </summary>
	public GameObject WindowRankUpPhyAtk;

	/// <summary>
	/// ランクアップ - 魔攻
	/// </summary>
	public GameObject WindowRankUpMagAtk;

	/// <summary>
	/// ランクアップ - 物防
	/// </summary>
	public GameObject WindowRankUpPhyDef;

	/// <summary>
	/// ランクアップ - 魔防
	/// </summary>
	public GameObject WindowRankUpMagDef;

	/// <summary>
	/// ランクアップ - エフェクト1
	/// </summary>
	public GameObject WindowRankUpEffect;

	/// <summary>
	/// ランクアップ - エフェクト2
	/// </summary>
	public GameObject WindowRankUpEffect2;

	/// <summary>
	/// ボタンメッセージ
	/// </summary>
	public GameObject WindowButtonMsg;

	/// <summary>
	/// メッセージ
	/// </summary>
	public GameObject WindowMessage;

	/// <summary>
	/// メッセージ
	/// </summary>
	public GameObject WindowMessage2;

	/// <summary>
	/// 現在のステータス
	/// </summary>
	public GameObject WindowItemStatus;

	/// <summary>
	/// ステータス変化ウィンドウ
	/// </summary>
	public GameObject WindowItemStatusChange;

	/// <summary>
	/// 進化成功エフェクト
	/// </summary>
	public GameObject WindowEvoSuccesEffect;

	/// <summary>
	/// 進化成功エフェクト2
	/// </summary>
	public GameObject WindowEvoSuccesEffect2;

	/// <summary>
	/// 進化失敗エフェクト
	/// </summary>
	public GameObject WindowEvoFailureEffect;

	/// <summary>
	/// 青銅カード
	/// </summary>
	public GameObject EvoCardBronze;

	/// <summary>
	/// 白銀カード
	/// </summary>
	public GameObject EvoCardSilver;

	/// <summary>
	/// 黄金カード
	/// </summary>
	public GameObject EvoCardGold;

	/// <summary>
	/// 白金カード
	/// </summary>
	public GameObject EvoCardPlatinum;

	/// <summary>
	/// 超白金カード
	/// </summary>
	public GameObject EvoCardSuper;

	/// <summary>
	/// 極超白金カード
	/// </summary>
	public GameObject EvoCardSSuper;

	/// <summary>
	/// 白銀カードエフェクト
	/// </summary>
	public GameObject EvoCardSilverEffect;

	/// <summary>
	/// 黄金カードエフェクト
	/// </summary>
	public GameObject EvoCardGoldEffect;

	/// <summary>
	/// 白金カードエフェクト
	/// </summary>
	public GameObject EvoCardPlatinumEffect;

	/// <summary>
	/// 超白金カードエフェクト
	/// </summary>
	public GameObject EvoCardSuperEffect;

	/// <summary>
	/// 極超白金カードエフェクト
	/// </summary>
	public GameObject EvoCardSSuperEffect;

	/// <summary>
	/// アイテム比較画面
	/// </summary>
	public GameObject EvoItemWindowFrame;

	/// <summary>
	/// アイテム比較画面
	/// </summary>
	public GameObject EvoItemWindowMesage;

	/// <summary>
	/// 進化後のステータス
	/// </summary>
	public GameObject EvoItemWindowStatusTop;

	/// <summary>
	/// アイテム詳細 - 物理攻撃力
	/// </summary>
	public GameObject EvoItemWindowPhyAtk;

	/// <summary>
	/// アイテム詳細 - 魔法攻撃力
	/// </summary>
	public GameObject EvoItemWindowMagAtk;

	/// <summary>
	/// アイテム詳細 - 物理防御力
	/// </summary>
	public GameObject EvoItemWindowPhyDef;

	/// <summary>
	/// アイテム詳細 - 魔法防御力
	/// </summary>
	public GameObject EvoItemWindowMagDef;

	/// <summary>
	/// カード詳細 - WP
	/// </summary>
	public GameObject EvoItemWindowWp;

	/// <summary>
	/// カード詳細 - WP
	/// </summary>
	public GameObject EvoItemWindowWpRed;

	/// <summary>
	/// カード詳細 - WP
	/// </summary>
	public GameObject EvoItemWindowWpMax;

	/// <summary>
	/// カード詳細 - WP
	/// </summary>
	public GameObject EvoItemWindowSlash;

	/// <summary>
	/// カード詳細 - 変化
	/// </summary>
	public GameObject EvoItemWindowChangeTop;

	/// <summary>
	/// カード詳細 - 物攻
	/// </summary>
	public GameObject EvoItemWindowPhyAtkChangeDown;

	/// <summary>
	/// Each compared stat has a Down, an Up and a Same text object; OpenEvoCompareWindow hides all
	/// three and then activates exactly one, writing the evolved value into it.
	/// </summary>
	public GameObject EvoItemWindowPhyAtkChangeUp;
	public GameObject EvoItemWindowPhyAtkChangeSame;

	public GameObject EvoItemWindowMagAtkChangeDown;
	public GameObject EvoItemWindowMagAtkChangeUp;
	public GameObject EvoItemWindowMagAtkChangeSame;
	public GameObject EvoItemWindowPhyDefChangeDown;
	public GameObject EvoItemWindowPhyDefChangeUp;
	public GameObject EvoItemWindowPhyDefChangeSame;
	public GameObject EvoItemWindowMagDefChangeDown;
	public GameObject EvoItemWindowMagDefChangeUp;
	public GameObject EvoItemWindowMagDefChangeSame;
	public GameObject EvoItemWindowWpChangeDown;
	public GameObject EvoItemWindowWpChangeUp;
	public GameObject EvoItemWindowWpChangeSame;
	/// <summary>
	/// Current screen state, holding one of the SYNTHESIS_UI_* constants. It starts at
	/// SYNTHESIS_UI_EXP, which Update ignores, so taps during the white flash do nothing; the code
	/// here only ever assigns EVOLUTION_EFFECT, EVOLUTION_DETAIL and EVOLUTION_FINAL.
	/// </summary>
	private int UiStatus = 0;

	/// <summary>
	/// 自動カウンター
	/// </summary>
	private int AutoCounter = 0;

	/// <summary>
	/// 経過値ゲージの移動間隔
	/// </summary>
	private float GaugeMove = 0;

	/// <summary>
	/// 経過値ゲージの移動変数
	/// </summary>
	private float GaugeMoveExp = 0;

	/// <summary>
	/// 次の経験値
	/// </summary>
	private int NextExp = 0;

	/// <summary>
	/// 経過前の経験値
	/// </summary>
	private int BackExp = 0;

	/// <summary>
	/// ランクアップ時の1ゲージの経験値
	/// </summary>
	private int OneGaugeMove = 0;

	/// <summary>
	/// ランクアップ時の + 表示するランク
	/// </summary>
	private int GaugeMoveRank = 1;

	/// <summary>
	/// カウンター
	/// </summary>
	private int frameCounter = 0;

	/// <summary>
	/// ランク変更フラグ
	/// </summary>
	public bool RankUpFlag = false;

	public bool inputActive;

	/// <summary>
	/// Stat pairs filled by OpenEvoCompareWindow: each Now value comes from the card before
	/// evolution and each Evo value from the result card. Both are looked up at the pre-evolution
	/// rank, so the comparison shows only the effect of changing the card.
	/// </summary>
	private float PhyAtkNow;
	private float PhyAtkEvo;

	private float MagAtkNow;
	private float MagAtkEvo;

	private float PhyDefNow;
	private float PhyDefEvo;

	private float MagDefNow;
	private float MagDefEvo;

	private int WpNow;
	private int WpEvo;

	// ============
	// Unity methods
	// ============

	protected override void Awake ()
	{
		base.Awake();
		// Registers OnSceneChange as the SceneBase scene change callback; Awake runs before
		// OnEnable starts the coroutine chain that can request a scene change.
		this.SceneChangeCallback = this.OnSceneChange;
	}

	/// <summary>
	/// OnEnable has already launched the entry coroutine by the time Start runs, but that coroutine
	/// waits 0.7 seconds first, so this sound and the ItemDetail Y position of 41 are set before
	/// any card or detail window appears.
	/// </summary>
	void Start ()
	{
		SePlay.Play(14); // 進化リザルト( 回復系で使う、今回はダミー)　

		// 初期値セット
		this.ItemDetail.transform.SetPositionY(41f);
	}

	void Update ()
	{
		// Taps act when the primary button is released. Only two states react: the parameter
		// detail screen, and the effect screen after a failed evolution. A successful result
		// cannot be skipped and waits for the four-second timer in _OpenEvoItem.
		if (Input.GetMouseButtonUp(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			// Setting FINAL before SceneChange makes later taps fall through this check, and it
			// makes the pending _OpenEvoItem coroutine stop at its status check rather than change
			// scene a second time. Example: failure, tap two seconds in, status becomes FINAL and
			// the scene changes; at the four-second mark the coroutine sees FINAL and exits.
			if (UiStatus == SYNTHESIS_UI_EVOLUTION_DETAIL ||
				(UiStatus == SYNTHESIS_UI_EVOLUTION_EFFECT && Synthesis2.IsEvoSuccess == false)) {
				// 次の画面へ
				UiStatus = SYNTHESIS_UI_EVOLUTION_FINAL;
				SceneChange("05_Synthesis2");
			}
		}
	}

	/// <summary>
	/// パラメータ詳細を開く
	/// </summary>
	private void OpenParameterDetail ()
	{
		// The detail panel replaces the card shown by _OpenEvoItem, so all six rarity card objects
		// are hidden here.
		this.ItemDetail.SetActive(true);
		this.EvoCardBronze.SetActive(false);
		this.EvoCardSilver.SetActive(false);
		this.EvoCardGold.SetActive(false);
		this.EvoCardPlatinum.SetActive(false);
		this.EvoCardSuper.SetActive(false);
		this.EvoCardSSuper.SetActive(false);

		this.OpenEvoCompareWindow();
		this.ItemDetail.animation.Play("Window_zoom_in");

		// The detail is built from the evolved card id combined with the rank and experience of
		// the card as it was before evolution.
		int cardId = Synthesis2.EvoResultCardId;
		int rank = Synthesis2.EvoBeforeCard.Rank;
		int exp = Synthesis2.EvoBeforeCard.Exp;
		var detailController = this.ItemDetail.GetComponent<ItemDetailController>();
		detailController.Set(cardId, rank, exp, false, false);
	}

	private void OnSceneChange ()
	{
		// Zooms out the three windows that can be shown on this screen, ItemDetail, the top window
		// and the comparison frame.
		this.ItemDetail.animation.Play("Window_zoom_out");
		this.WindowTop.animation.Play("Window_zoom_out");
		this.EvoItemWindowFrame.animation.Play("Window_zoom_out");
	}

	private void SceneChange (string sceneName)
	{
		// Both exits from this screen pass through here, each time with both PerformSceneChange
		// flags set to true.
		this.PerformSceneChange(sceneName, true, true);
	}

	private void EffectEnterScene ()
	{
		StartCoroutine(this._EffectEnterScene());
	}

	IEnumerator _EffectEnterScene ()
	{
		// The white overlay covers the screen for 0.5 seconds and then plays its fade-out
		// animation. The overlay is switched off 0.2 seconds later, which gives the fade time to
		// run before SetActive(false) removes it.
		this.WhiteOut.SetActive(true);
		yield return new WaitForSeconds(.5f);

		this.WhiteOut.animation.Play("Default_fadeout");
		yield return new WaitForSeconds(.2f);

		// 真っ白な背景を消す
		this.WhiteOut.SetActive(false);

		// 進化リザルト
		this.UiStatus = SYNTHESIS_UI_EVOLUTION_EFFECT;
		// UiStatus must already be EVOLUTION_EFFECT at this point: _OpenEvoItem compares against
		// it after its wait, and Update uses it to let a failed result be skipped. The card
		// coroutine and the success/failure effect coroutine then run side by side.
		this.OpenEvoItem();

		// 進化成功失敗のエフェクトを出す
		this.OpenEvoSuccFailEffect();
	}

	/// <summary>
	/// OnEnable runs every time the object is enabled, including the first time before Start, so
	/// each activation replays the whole sequence from the white flash onward.
	/// </summary>
	void OnEnable () {
		this.EffectEnterScene();
	}


	/// <summary>
	/// 進化成功失敗のエフェクトを出す
	/// </summary>
	private void OpenEvoSuccFailEffect ()
	{
		StartCoroutine(this._OpenEvoSuccFailEffect());
	}

	IEnumerator _OpenEvoSuccFailEffect ()
	{
		// On success, sound 16 plays at once but the two success effects appear only after one
		// second; on failure, sound 1 and the failure effect start immediately.
		if (Synthesis2.IsEvoSuccess)
		{
			SePlay.Play(16);

			// 成功
			yield return new WaitForSeconds(1f);
			this.WindowEvoSuccesEffect.SetActive(true);
			this.WindowEvoSuccesEffect2.SetActive(true);
		} else {
			SePlay.Play(1);

			// 失敗
			this.WindowEvoFailureEffect.SetActive(true);
		}
		// Reached only after the effect is shown, so on success AutoCounter becomes 1 one second
		// later than on failure.
		this.AutoCounter = 1;
	}

	/// <summary>
	/// 進化カードを出す
	/// </summary>
	private void OpenEvoItem ()
	{
		StartCoroutine(this._OpenEvoItem());
	}

	IEnumerator _OpenEvoItem ()
	{
		// カードを隠す
		this.ItemDetail.SetActive(false);

		// 進化カードを出す
		int icon_rare = CardMaster.GetRare(Synthesis2.EvoResultCardId);

		// The result card's rarity picks which of the six card frames to show. Each case activates
		// its own frame, deactivates the other five and hands the result card id to that frame's
		// BonusItemController. A rarity matching no case shows no card, but the four-second wait
		// and the transition after it still run.
		switch (icon_rare)
		{
		case Const.RARE_BRONZE:
			this.EvoCardBronze.SetActive(true);
			this.EvoCardSilver.SetActive(false);
			this.EvoCardGold.SetActive(false);
			this.EvoCardPlatinum.SetActive(false);
			this.EvoCardSuper.SetActive(false);
			this.EvoCardSSuper.SetActive(false);
			BonusItemController bitemcontrollerBronze = this.EvoCardBronze.GetComponent<BonusItemController>();
			bitemcontrollerBronze.Set(Synthesis2.EvoResultCardId);
			// On success the frame plays Item_Get. On failure the silver and higher frames switch
			// their own effect object off, but bronze has no effect object, so nothing else
			// changes for it.
			if (Synthesis2.IsEvoSuccess)
				this.EvoCardBronze.animation.Play("Item_Get");
			break;

		case Const.RARE_SILVER:
			this.EvoCardBronze.SetActive(false);
			this.EvoCardSilver.SetActive(true);
			this.EvoCardGold.SetActive(false);
			this.EvoCardPlatinum.SetActive(false);
			this.EvoCardSuper.SetActive(false);
			this.EvoCardSSuper.SetActive(false);
			BonusItemController bitemcontrollerSilver = this.EvoCardSilver.GetComponent<BonusItemController>();
			bitemcontrollerSilver.Set(Synthesis2.EvoResultCardId);
			if (Synthesis2.IsEvoSuccess)
				this.EvoCardSilver.animation.Play("Item_Get");
			else
				this.EvoCardSilverEffect.SetActive(false);
			break;

		case Const.RARE_GOLD:
			this.EvoCardBronze.SetActive(false);
			this.EvoCardSilver.SetActive(false);
			this.EvoCardGold.SetActive(true);
			this.EvoCardPlatinum.SetActive(false);
			this.EvoCardSuper.SetActive(false);
			this.EvoCardSSuper.SetActive(false);
			BonusItemController bitemcontrollerGold = this.EvoCardGold.GetComponent<BonusItemController>();
			bitemcontrollerGold.Set(Synthesis2.EvoResultCardId);
			if (Synthesis2.IsEvoSuccess)
				this.EvoCardGold.animation.Play("Item_Get");
			else
				this.EvoCardGoldEffect.SetActive(false);
			break;

		case Const.RARE_PLATINUM:
			this.EvoCardBronze.SetActive(false);
			this.EvoCardSilver.SetActive(false);
			this.EvoCardGold.SetActive(false);
			this.EvoCardPlatinum.SetActive(true);
			this.EvoCardSuper.SetActive(false);
			this.EvoCardSSuper.SetActive(false);
			BonusItemController bitemcontrollerPlatinum = this.EvoCardPlatinum.GetComponent<BonusItemController>();
			bitemcontrollerPlatinum.Set(Synthesis2.EvoResultCardId);
			if (Synthesis2.IsEvoSuccess)
				this.EvoCardPlatinum.animation.Play("Item_Get");
			else
				this.EvoCardPlatinumEffect.SetActive(false);
			break;

		case Const.RARE_SUPER:
			this.EvoCardBronze.SetActive(false);
			this.EvoCardSilver.SetActive(false);
			this.EvoCardGold.SetActive(false);
			this.EvoCardPlatinum.SetActive(false);
			this.EvoCardSuper.SetActive(true);
			this.EvoCardSSuper.SetActive(false);
			BonusItemController bitemcontrollerSuper = this.EvoCardSuper.GetComponent<BonusItemController>();
			bitemcontrollerSuper.Set(Synthesis2.EvoResultCardId);
			if (Synthesis2.IsEvoSuccess)
				this.EvoCardSuper.animation.Play("Item_Get");
			else
				this.EvoCardSuperEffect.SetActive(false);
			break;

		case Const.RARE_SSPLATINUM:
			this.EvoCardBronze.SetActive(false);
			this.EvoCardSilver.SetActive(false);
			this.EvoCardGold.SetActive(false);
			this.EvoCardPlatinum.SetActive(false);
			this.EvoCardSuper.SetActive(false);
			this.EvoCardSSuper.SetActive(true);
			BonusItemController bitemcontrollerSSuper = this.EvoCardSSuper.GetComponent<BonusItemController>();
			bitemcontrollerSSuper.Set(Synthesis2.EvoResultCardId);
			if (Synthesis2.IsEvoSuccess)
				this.EvoCardSSuper.animation.Play("Item_Get");
			else
				this.EvoCardSSuperEffect.SetActive(false);
			break;
		}

		// The result stays on screen for four seconds from the start of this coroutine, which is
		// 0.7 seconds after the object is enabled.
		yield return new WaitForSeconds(4f);

		// タイミングをずらして別のボタンが押された場合は何もしない
		if (this.UiStatus != SYNTHESIS_UI_EVOLUTION_EFFECT)
			yield break;

		// 進化成功
		if (Synthesis2.IsEvoSuccess) {
			// 進化パラメータ詳細
			this.UiStatus = SYNTHESIS_UI_EVOLUTION_DETAIL;
			// From here on, the detail view and comparison window are open and a tap in Update
			// leaves the scene.
			this.OpenParameterDetail();
		// 進化失敗
		} else {
			// 次の画面へ
			this.UiStatus = SYNTHESIS_UI_EVOLUTION_FINAL;
			// A failure leaves on its own only if the player has not tapped first, since a tap
			// would already have changed UiStatus.
			this.SceneChange("05_Synthesis2");
		}
	}

	/// <summary>
	/// 比較ウインドウの表示
	/// </summary>
	private void OpenEvoCompareWindow () {
		// 比較項目を消す
		this.EvoItemWindowFrame.SetActive(true);
		// Only the frame and the status bubble are shown. The message and the red WP, max WP and
		// slash objects are hidden, so a single WP value remains beside its change indicator.
		this.EvoItemWindowMesage.SetActive(false);
		this.EvoItemWindowStatusTop.SetActive(true); // 吹き出し
		this.EvoItemWindowWpRed.SetActive(false);
		this.EvoItemWindowWpMax.SetActive(false);
		this.EvoItemWindowSlash.SetActive(false);

		// Current stats come from the pre-evolution card at its rank; WP is looked up by card id
		// alone, without a rank.
		int cardId = Synthesis2.EvoBeforeCard.Id;
		int rank = Synthesis2.EvoBeforeCard.Rank;

		// 現在のパラメータ
		this.PhyAtkNow = CardMaster.GetCardPhysicalAttack(cardId, rank);
		// Each value becomes text by concatenation with an empty string, so the float stats use
		// C#'s default float formatting, for example 120f prints as "120" and 12.5f as "12.5".
		this.EvoItemWindowPhyAtk.GetComponent<TextMesh>().text = "" + this.PhyAtkNow;

		this.MagAtkNow = CardMaster.GetCardMagicalAttack(cardId, rank);
		this.EvoItemWindowMagAtk.GetComponent<TextMesh>().text = "" + this.MagAtkNow;

		this.PhyDefNow = CardMaster.GetCardPhysicalDeffence(cardId, rank);
		this.EvoItemWindowPhyDef.GetComponent<TextMesh>().text = "" + this.PhyDefNow;

		this.MagDefNow = CardMaster.GetCardMagicalDeffence(cardId, rank);
		this.EvoItemWindowMagDef.GetComponent<TextMesh>().text = "" + this.MagDefNow;

		this.WpNow = CardMaster.GetCardWp(cardId);
		this.EvoItemWindowWp.GetComponent<TextMesh>().text = "" + this.WpNow;

		// 変化
		this.EvoItemWindowChangeTop.SetActive(true);

		// 物攻
		this.PhyAtkEvo =  CardMaster.GetCardPhysicalAttack(Synthesis2.EvoResultCardId, rank);
		// For each stat the three indicators are hidden first so that exactly one stays visible
		// after the comparison. Example: PhyAtkNow 100 and PhyAtkEvo 120 show only ChangeUp with
		// "120"; equal values show ChangeSame.
		this.EvoItemWindowPhyAtkChangeDown.SetActive(false);
		this.EvoItemWindowPhyAtkChangeUp.SetActive(false);
		this.EvoItemWindowPhyAtkChangeSame.SetActive(false);
		if (this.PhyAtkEvo < this.PhyAtkNow) {
			this.EvoItemWindowPhyAtkChangeDown.SetActive(true);
			this.EvoItemWindowPhyAtkChangeDown.GetComponent<TextMesh>().text = "" + this.PhyAtkEvo;
		} else if (this.PhyAtkEvo > this.PhyAtkNow) {
			this.EvoItemWindowPhyAtkChangeUp.SetActive(true);
			this.EvoItemWindowPhyAtkChangeUp.GetComponent<TextMesh>().text = "" + this.PhyAtkEvo;
		} else {
			this.EvoItemWindowPhyAtkChangeSame.SetActive(true);
			this.EvoItemWindowPhyAtkChangeSame.GetComponent<TextMesh>().text = "" + this.PhyAtkEvo;
		}

		// 魔攻
		this.MagAtkEvo =  CardMaster.GetCardMagicalAttack(Synthesis2.EvoResultCardId, rank);
		this.EvoItemWindowMagAtkChangeDown.SetActive(false);
		this.EvoItemWindowMagAtkChangeUp.SetActive(false);
		this.EvoItemWindowMagAtkChangeSame.SetActive(false);
		if (this.MagAtkEvo < this.MagAtkNow) {
			this.EvoItemWindowMagAtkChangeDown.SetActive(true);
			this.EvoItemWindowMagAtkChangeDown.GetComponent<TextMesh>().text = "" + this.MagAtkEvo;
		} else if (this.MagAtkEvo > this.MagAtkNow) {
			this.EvoItemWindowMagAtkChangeUp.SetActive(true);
			this.EvoItemWindowMagAtkChangeUp.GetComponent<TextMesh>().text = "" + this.MagAtkEvo;
		} else {
			this.EvoItemWindowMagAtkChangeSame.SetActive(true);
			this.EvoItemWindowMagAtkChangeSame.GetComponent<TextMesh>().text = "" + this.MagAtkEvo;
		}

		// 物防
		this.PhyDefEvo =  CardMaster.GetCardPhysicalDeffence(Synthesis2.EvoResultCardId, rank);
		this.EvoItemWindowPhyDefChangeDown.SetActive(false);
		this.EvoItemWindowPhyDefChangeUp.SetActive(false);
		this.EvoItemWindowPhyDefChangeSame.SetActive(false);
		if (this.PhyDefEvo < this.PhyDefNow) {
			this.EvoItemWindowPhyDefChangeDown.SetActive(true);
			this.EvoItemWindowPhyDefChangeDown.GetComponent<TextMesh>().text = "" + this.PhyDefEvo;
		} else if (this.PhyDefEvo > this.PhyDefNow) {
			this.EvoItemWindowPhyDefChangeUp.SetActive(true);
			this.EvoItemWindowPhyDefChangeUp.GetComponent<TextMesh>().text = "" + this.PhyDefEvo;
		} else {
			this.EvoItemWindowPhyDefChangeSame.SetActive(true);
			this.EvoItemWindowPhyDefChangeSame.GetComponent<TextMesh>().text = "" + this.PhyDefEvo;
		}

		// 魔防
		this.MagDefEvo =  CardMaster.GetCardMagicalDeffence(Synthesis2.EvoResultCardId, rank);
		this.EvoItemWindowMagDefChangeDown.SetActive(false);
		this.EvoItemWindowMagDefChangeUp.SetActive(false);
		this.EvoItemWindowMagDefChangeSame.SetActive(false);
		if (this.MagDefEvo < this.MagDefNow) {
			this.EvoItemWindowMagDefChangeDown.SetActive(true);
			this.EvoItemWindowMagDefChangeDown.GetComponent<TextMesh>().text = "" + this.MagDefEvo;
		} else if (this.MagDefEvo > this.MagDefNow) {
			this.EvoItemWindowMagDefChangeUp.SetActive(true);
			this.EvoItemWindowMagDefChangeUp.GetComponent<TextMesh>().text = "" + this.MagDefEvo;
		} else {
			this.EvoItemWindowMagDefChangeSame.SetActive(true);
			this.EvoItemWindowMagDefChangeSame.GetComponent<TextMesh>().text = "" + this.MagDefEvo;
		}

		// WP
		this.WpEvo =  CardMaster.GetCardWp(Synthesis2.EvoResultCardId);
		this.EvoItemWindowWpChangeDown.SetActive(false);
		this.EvoItemWindowWpChangeUp.SetActive(false);
		this.EvoItemWindowWpChangeSame.SetActive(false);
		// WP maps the other way round from the four stats: a lower evolved WP activates the Up
		// object and a higher one activates the Down object. Example: WpNow 10 and WpEvo 8 show
		// ChangeUp with "8"; WpEvo 12 shows ChangeDown with "12".
		if (this.WpEvo < this.WpNow) {
			this.EvoItemWindowWpChangeUp.SetActive(true);
			this.EvoItemWindowWpChangeUp.GetComponent<TextMesh>().text = "" + this.WpEvo;
		} else if (this.WpEvo > this.WpNow) {
			this.EvoItemWindowWpChangeDown.SetActive(true);
			this.EvoItemWindowWpChangeDown.GetComponent<TextMesh>().text = "" + this.WpEvo;
		} else {
			this.EvoItemWindowWpChangeSame.SetActive(true);
			this.EvoItemWindowWpChangeSame.GetComponent<TextMesh>().text = "" + this.WpEvo;
		}

		// 見やすくするため、ZOOMする
		this.EvoItemWindowFrame.animation.Play("Window_zoom_in");
	}
}
