/*
 * Fills a card detail panel from a TCard and its rank, reading names, skills and stats from
 * CardMaster and SkillMaster. Setting card fills the rank-independent fields, and setting cardRank
 * fills the rank-dependent ones (skill colours, unlock ranks, four stats), so a card must be set
 * before any nonzero rank. Open takes the rank from Player.CardLevel, sets up the execute button
 * and moves the panel in; Close moves it out. RankUp passes stat differences to HeadUpText before
 * switching to the new card data, and the sell and execute clicks hand the current card to
 * callbacks set by the caller.
 */
using UnityEngine;
using System;

public class CardDetailController : MonoBehaviour
{
    /// <summary>
    /// Sprite names swapped onto the sell button by SetActiveSellButton and onto the execute button
    /// by Open and the card setter; the four skill sprites colour each skill slot in the cardRank
    /// setter.
    /// </summary>
    public const string SPRITE_BTN_SYNTHESIS_ACTIVE="btn_synthesis1";
    public const string SPRITE_BTN_SYNTHESIS_INACTIVE="btn_synthesis0";
    public const string SPRITE_BTN70_ACTIVE="btn_70_1";
    public const string SPRITE_BTN70_INACTIVE="btn_70_0";
    public const string SPRITE_SKILL_BLUE="btn_skil1_blue";
    public const string SPRITE_SKILL_GRAY="btn_skil0";
    public const string SPRITE_SKILL_GREEN="btn_skil1_green";
    public const string SPRITE_SKILL_RED="btn_skil1_red";
    
    /// <summary>
    /// Indexed directly by CardMaster.GetEquipType; with six entries that result must be 0 to 5 or
    /// the lookup throws.
    /// </summary>
    public static readonly string[] SPRITE_EQUIP_TYPE = { "icon_weapon_s","icon_helmet_s","icon_face_s","icon_armor_s","icon_shield_s","icon_acce_s" };
    /// <summary>
    /// Indexed directly by CardMaster.GetCardElementType; with seven entries the valid results are
    /// 0 to 6.
    /// </summary>
    public static readonly string[] SPRITE_ELEMENTS   = { string.Empty, "btx_erement_Fire_word", "btx_erement_Wate", "btx_erement_Wind", "btx_erement_Earth", "btx_erement_Light", "btx_erement_Dark_word" };
    
    public CardIconController cardIconController;
    /// <summary>
    /// Compared with TCard.Equip: a match marks the card icon as equipped, and in equip mode it is
    /// one of the two conditions Open needs for its first execute label.
    /// </summary>
    public int EqPlayerNo { get; set; }
    public bool IsEquipMode { get; set; }

    //カードとカードのランク
    #region  property card
    private TCard _card;
    private int _cardRank;
    private int cardMaxRank  = 1;

    /// <summary>
    /// Setting null blanks every rank-independent field and disables the execute button; setting a
    /// card fills those fields but leaves the execute button as it was until Open sets it. Neither
    /// branch touches the rank fields, which belong to the cardRank setter.
    /// </summary>
    public TCard card {
        set {
            _card = value;
            if (_card == null) {
                //カード未選択
                this.spriteEquipType.spriteName = "icon_non_s";
                this.labelName.text = string.Empty;
                this.cardIconController.gameObject.SetActive (false);
                this.cardMaxRank = 1;
                this.labelMax.text = "-";
                //ボタン
                this.executeButtonCollider.enabled = false;
                this.executeButtonSprite.spriteName = SPRITE_BTN70_INACTIVE;
                //スキル
                for (int i = 0; i < this.labelSkills.Length; i++) {
                    this.labelSkills [i].text = string.Empty;
                }
                //強化合成時
                this.labelWP.text = "-";
                this.spriteElement.spriteName = string.Empty;
                this.spriteElement.gameObject.SetActive (false);
            } else {
                //カード選択
                int cardId = _card.Id;
                this.spriteEquipType.spriteName = SPRITE_EQUIP_TYPE [CardMaster.GetEquipType (cardId)];
                this.labelName.text = CardMaster.GetName (cardId);
                this.cardIconController.gameObject.SetActive (true);
                this.cardIconController.SetEquipVisible (true);
                // The second argument is true only when the card's Equip value equals EqPlayerNo.
                this.cardIconController.SetCard (_card, (this._card.Equip == this.EqPlayerNo));
                this.cardMaxRank = CardMaster.GetMaxLevel (cardId);
                this.labelMax.text = this.cardMaxRank.ToString ();
                //スキル
                for (int i = 0; i < this.labelSkills.Length; i++) {
                    this.labelSkills [i].text = CardMaster.GetSkillName (cardId, i);
                }
                //強化合成時
                this.labelWP.text = CardMaster.GetCardWp (cardId).ToString ();
                this.spriteElement.spriteName = SPRITE_ELEMENTS [CardMaster.GetCardElementType (cardId)];
                this.spriteElement.gameObject.SetActive (true);
            }
        }
        get {
            return this._card;
        }
    }

    /// <summary>
    /// A rank of 0 means no card: every skill slot goes grey, unlock ranks are hidden and the stats
    /// show dashes. Any other value reads this._card.Id, so a card must already be assigned. The
    /// loop runs labelSkills.Length times but also indexes spriteSkills and labelSkillRanks, so
    /// those arrays need at least as many entries.
    /// </summary>
    public int cardRank {
        set {
            this._cardRank = value;
            if (this._cardRank == 0) {
                //カード未選択
                this.labelRank.text = "-";
                //スキル
                for (int i = 0; i < this.labelSkills.Length; i++) {
                    this.spriteSkills [i].spriteName = SPRITE_SKILL_GRAY;
                    this.labelSkillRanks [i].gameObject.SetActive (false);
                }
                //ステータス
                this.labelPhysicalAttack.text = "-";
                this.labelMagicalAttack.text = "-";
                this.labelPhysicalDefence.text = "-";
                this.labelMagicalDefence.text = "-";
            } else {
                //カード選択
                int cardId = this._card.Id;
                this.labelRank.text = this._cardRank.ToString ();
                //スキル
                for (int i = 0; i < this.labelSkills.Length; i++) {
                    int skillUseType = SkillMaster.GetUseType (CardMaster.GetSkillId (cardId, i));
                    int skillLevel = CardMaster.GetSkillLevel (cardId, i);
                    this.labelSkillRanks [i].gameObject.SetActive (false);
                    // A skill unlocks once the card rank reaches its level: with skill level 5,
                    // ranks 1 to 4 show it grey with 5 beside it, and rank 5 gives it the colour
                    // of its use type.
                    if (skillLevel > this._cardRank) {
                        //開放ランク未達成
                        this.spriteSkills [i].spriteName = SPRITE_SKILL_GRAY;
                        //開放ランク適用
                        this.labelSkillRanks [i].text = skillLevel.ToString ();
                        this.labelSkillRanks [i].gameObject.SetActive (true);
                    } else if (skillUseType == 0) {
                        //能動スキル（レッド）
                        this.spriteSkills [i].spriteName = SPRITE_SKILL_RED;

                    } else if (skillUseType == 1) {
                        //戦闘中自動（ブルー）
                        this.spriteSkills [i].spriteName = SPRITE_SKILL_BLUE;
                    } else if (skillUseType == 2) {
                        //戦闘中自動（グリーン）
                        this.spriteSkills [i].spriteName = SPRITE_SKILL_GREEN;
                    } else {
                        //未実装
                        this.spriteSkills [i].spriteName = SPRITE_SKILL_GRAY;
                    }
                }
                //ステータス
                this.labelPhysicalAttack.text = ((int)CardMaster.GetCardPhysicalAttack (cardId, cardRank)).ToString ();
                // Each stat is computed for the rank just stored and cast to int before display,
                // so any fractional part is cut toward zero (12.9 shows as 12).
                this.labelMagicalAttack.text = ((int)CardMaster.GetCardMagicalAttack (cardId, cardRank)).ToString ();
                this.labelPhysicalDefence.text = ((int)CardMaster.GetCardPhysicalDeffence (cardId, cardRank)).ToString ();
                this.labelMagicalDefence.text = ((int)CardMaster.GetCardMagicalDeffence (cardId, cardRank)).ToString ();
            }
        }
        get {
            return this._cardRank;
        }
    }

    #endregion

    #region buttons
    //売却ボタン
    public BoxCollider sellButtonCollider;
    public UISprite sellButtonSprite;
    //強化合成ボタン
    public BoxCollider executeButtonCollider;
    public UISprite executeButtonSprite;
    public UILabel executeButtonLabel;
    #endregion

    //カードランク
    public UILabel labelRank;
    public UILabel labelMax;

    //スキル
    public UISprite[] spriteSkills;
    public UILabel[] labelSkills;
    public UILabel[] labelSkillRanks;

    //ステータス
    public GameObject ContainerStatus;
    public UILabel labelPhysicalAttack;
    public UILabel labelMagicalAttack;
    public UILabel labelPhysicalDefence;
    public UILabel labelMagicalDefence;
    public UILabel labelWP;
    public UISprite spriteElement;

    //スキル詳細
    public GameObject ContainerSkillInfo;
    public UILabel labelSkillRank;
    public UILabel labelSkillRate;
    public UILabel labelSkillDetail;

    //装備種別、名前
    public UISprite spriteEquipType;
    public UILabel labelName;

    public Action<TCard> ClickSellCallback {
        get;
        set;
    }

    public Action<TCard> ClickExecuteCallback {
        get;
        set;
    }

    /// <summary>
    /// The sell button starts enabled.
    /// </summary>
    void Awake ()
    {
        this.SetActiveSellButton (true);
    }

    /// <summary>
    /// The rank comes from Player.CardLevel at the card's Index, not from card.Rank; with no card,
    /// rank 0 dashes the stats. activeExcute both enables the execute collider and picks its
    /// sprite. The panel always returns to the status view and ends at local y -210, sliding up
    /// from -500 over 0.5 seconds when animated.
    /// </summary>
    public void Open (bool activeExcute = true, bool useAnimation = false)
    {
        if (card != null) {
            cardRank = Player.CardLevel[this.card.Index];
            //ボタン
            this.executeButtonCollider.enabled = activeExcute;
            if (activeExcute) {
                this.executeButtonSprite.spriteName = SPRITE_BTN70_ACTIVE;
            } else {
                this.executeButtonSprite.spriteName = SPRITE_BTN70_INACTIVE;
            }
            if (this.IsEquipMode) {
                // The first label needs both a match with EqPlayerNo and a non-zero equip type;
                // anything else, including equip type 0, gets the second.
                if (this.card.Equip == this.EqPlayerNo && CardMaster.GetEquipType (this.card.Id) != 0) {
                    this.executeButtonLabel.text = "解除";
                } else {
                    this.executeButtonLabel.text = "装備";
                }
            } else {
                this.executeButtonLabel.text = "決定";
            }
        } else {
            cardRank = 0;
        }
        //詳細表示はステータスに変更
        ShowStatus ();
        //表示
        if (useAnimation) {
            this.gameObject.transform.SetLocalPositionX (0f);
            this.gameObject.transform.SetLocalPositionY (-500f);
            iTween.MoveTo (this.gameObject, iTween.Hash ("y", -210f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 0.5f));
        } else {
            this.gameObject.transform.SetLocalPositionX (0f);
            this.gameObject.transform.SetLocalPositionY (-210f);
        }
    }

    /// <summary>
    /// Mirrors Open: closed rests at local y -500; with animation the panel snaps to -210 first,
    /// then slides down over 0.5 seconds.
    /// </summary>
    public void Close (bool useAnimation = false)
    {
        if (useAnimation) {
            this.gameObject.transform.SetLocalPositionX (0f);
            this.gameObject.transform.SetLocalPositionY (-210f);
            iTween.MoveTo (this.gameObject, iTween.Hash ("y", -500f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 0.5f));
        } else {
            this.gameObject.transform.SetLocalPositionX (0f);
            this.gameObject.transform.SetLocalPositionY (-500f);
        }
    }

    /// <summary>
    /// Going through both setters blanks the rank-independent and rank-dependent fields alike, then
    /// the status view is restored.
    /// </summary>
    public void Clear ()
    {
        this.card = null;
        this.cardRank = 0;
        this.ShowStatus ();
    }

    /// <summary>
    /// The differences are computed while this.card and this.cardRank still hold the old values,
    /// and only then replaced; assigning first would make every difference zero. From rank 3 to 5,
    /// the rank label gets 2, and each stat label gets its rank 5 value minus its rank 3 value,
    /// cast to int. Both ranks use the current card's Id, so a card must already be shown.
    /// </summary>
    public void RankUp (TCard card)
    {
        // Both colours go to every HeadUpText.Add call with 0.5; which one applies to a given
        // difference is decided there.
        var plusColor = new Color32 (50, 230, 250, 255);
        var minusColor = new Color32 (240, 0, 0, 255);
        this.labelRank.GetComponent<HeadUpText>().Add (card.Rank - this.cardRank, plusColor, minusColor, 0.5f);
        var atk = CardMaster.GetCardPhysicalAttack (this.card.Id, this.cardRank);
        var atk2 = CardMaster.GetCardPhysicalAttack (this.card.Id, card.Rank);
        this.labelPhysicalAttack.GetComponent<HeadUpText>().Add ((int)(atk2 - atk), plusColor, minusColor, 0.5f);

        var matk = CardMaster.GetCardMagicalAttack (this.card.Id, this.cardRank);
        var matk2 = CardMaster.GetCardMagicalAttack (this.card.Id, card.Rank);
        this.labelMagicalAttack.GetComponent<HeadUpText>().Add ((int)(matk2 - matk), plusColor, minusColor, 0.5f);

        var def = CardMaster.GetCardPhysicalDeffence (this.card.Id, this.cardRank);
        var def2 = CardMaster.GetCardPhysicalDeffence (this.card.Id, card.Rank);
        this.labelPhysicalDefence.GetComponent<HeadUpText>().Add ((int)(def2 - def), plusColor, minusColor, 0.5f);

        var mdef = CardMaster.GetCardMagicalDeffence (this.card.Id, this.cardRank);
        var mdef2 = CardMaster.GetCardMagicalDeffence (this.card.Id, card.Rank);
        this.labelMagicalDefence.GetComponent<HeadUpText>().Add ((int)(mdef2 - mdef), plusColor, minusColor, 0.5f);

        this.card = card;
        this.cardRank = card.Rank;
    }

    /// <summary>
    /// The name and the skill info panel return to the status view; the three skill buttons open
    /// skill slots 0, 1 and 2.
    /// </summary>
    public void OnClickName ()
    {
        this.ShowStatus ();
    }

    public void OnClickSkill1 ()
    {
        this.ShowSkill (0);
    }

    public void OnClickSkill2 ()
    {
        this.ShowSkill (1);
    }

    public void OnClickSkill3()
    {
        this.ShowSkill (2);
    }

    public void OnClickSkillInfo ()
    {
        this.ShowStatus ();
    }

    /// <summary>
    /// Both click handlers pass the current card, which may be null, and do nothing when no
    /// callback is set.
    /// </summary>
    public void OnClickSell()
    {
        if (this.ClickSellCallback != null) {
            this.ClickSellCallback (this.card);
        }
    }

    public void OnClickExecute()
    {
        if (this.ClickExecuteCallback != null) {
            this.ClickExecuteCallback (this.card);
        }
    }


    /// <summary>
    /// スキルの詳細を表示する
    /// </summary>
    /// <param name="index">Index.</param>
    private void ShowSkill(int index)
    {
        // Without a card nothing changes, and a negative skill id leaves the current panel in
        // place, so an empty slot never opens the skill view.
        if (this.card != null) {
            int skillId = CardMaster.GetSkillId (card.Id, index);
            if (skillId >= 0) {
                this.labelSkillRank.text = CardMaster.GetSkillLevel (card.Id, index).ToString ();
                this.labelSkillRate.text = CardMaster.GetSkillRate (card.Id, index).ToString ();
                this.labelSkillDetail.text = CardMaster.GetSkillDetail (card.Id, index);
                NGUITools.SetActive(this.ContainerStatus, false);
                NGUITools.SetActive(this.ContainerSkillInfo, true);
            }
        }
    }

    private void ShowStatus()
    {
        NGUITools.SetActive(this.ContainerSkillInfo, false);
        NGUITools.SetActive(this.ContainerStatus, true);
    }

    #region  Disable
    /// <summary>
    /// 売却ボタンの有効・無効を切り替える
    /// </summary>
    /// <param name="active">If set to <c>true</c> active.</param>
    private void SetActiveSellButton(bool active)
    {
        // Only Awake calls this, with true; false would grey the sprite and block clicks by
        // disabling the collider.
        if (active) {
            this.sellButtonSprite.spriteName = SPRITE_BTN_SYNTHESIS_ACTIVE;
            this.sellButtonCollider.enabled = true;
        } else {
            this.sellButtonSprite.spriteName = SPRITE_BTN_SYNTHESIS_INACTIVE;
            this.sellButtonCollider.enabled = false;
        }
    }
    #endregion

    /// <summary>
    /// カードのランクアップが可能か判定する
    /// </summary>
    /// <param name="card">Card.</param>
    public static bool CheckRankup(TCard card)
    {
        // True while the rank is below the card's max level: with max 5, rank 4 gives true and
        // rank 5 gives false.
        return card.Rank < CardMaster.GetMaxLevel (card.Id);
    }

    /// <summary>
    /// カードの売却が可能か判定する
    /// 装備中カードなは売却できない
    /// </summary>
    /// <param name="card">Card.</param>
    public static bool CheckSell(TCard card)
    {
        return card.Equip == 100000;
    }
}
