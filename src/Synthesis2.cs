/*
 * Runs an evolution-synthesis screen. The player fills a base slot and a material slot from a card
 * dock, previews the resulting card and its odds, and commits the synthesis through a server log
 * call before changing to the synthesis movie scene. A StateMachine created in Awake and ticked in
 * Update drives layer-0 states: Start pushes IdleState and then WebViewState, and the dialog,
 * tabbed and synthesis states are pushed or replaced over them. Static fields carry the executed
 * card index and result id across the scene change, so the next Awake can restore the evolved card
 * into the base slot. The tabbed detail dialog also ranks up or sells cards; each of these
 * rewrites the Player card arrays, saves them and rebuilds the CardList that the dock shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using jp.co.quaronex.common;

//-----------------------------------------------------------------------------
/// <summary>
/// 合成画面Version2をコントロールするクラス.
/// </summary>
public class Synthesis2 : SceneBase
{
    public GameObject BaseNoCardIcon;
    public GameObject MaterialNoCardIcon;
    public GameObject BaseCardIcon;
    public GameObject MaterialCardIcon;
    public GameObject CardDock;
    public GameObject CardDockBg;
    public GameObject CardDetail;
    public GameObject CardDetailTabbed;
    public GameObject CenterButton;
    public GameObject EvolutionCardDetail;
    public GameObject EvolutionCardDetailButtonCancel;
    public GameObject EvolutionCardDetailButtonDecide;
    public GameObject EvolutionCardDetailButtonDecideOff;
    public GameObject EvoItemWindow;
    public GameObject EvoItemWindowMesage;
    public GameObject RankUpObject;

    public UICamera NGuiFrontCameraCtl;
    public UICamera NGuiTopCameraCtl;
    public UICamera NGuiBackCameraCtl;

    public TopMenu   TopMenuCtl;
    public WebViewComponent  WebViewComp;



    public const float EVO_SUCCESS_RATE = 0.25f;
    /// <summary>
    /// Ratio that CalcEvoRatio uses before any charm multiplier when the material's evolve skill
    /// has category 41, giving 100 percent.
    /// </summary>
    public const float EVO_SUCCESS_RATE_FINAL = 1.0f;

    /// <summary>
    /// Id of the card the current base and material pair yields, or -1 when there is none. It is
    /// static so it outlives the scene change; Awake reads it and then resets it to -1.
    /// </summary>
    public static int EvoResultCardId = -1;
    /// <summary>
    /// Position the base card will have in the rebuilt card list once the material's slot is
    /// removed, or -1 when no synthesis has just run. Only Awake consumes it.
    /// </summary>
    static int ExecSynthesisIndex = -1;
    /// <summary>
    /// Outcome of the last local roll, set after the server accepts the log and before the scene
    /// change.
    /// </summary>
    public static bool IsEvoSuccess = false;

    /// <summary>
    /// Current base and material slot contents. Both are static, and Awake sets them again every
    /// time the scene loads.
    /// </summary>
    public static TCard EvoBeforeCard = null;
    public static TCard MaterialCard = null;

    static CardSortType SortType;
    static CardFilterParts FilterParts;
    static CardFilterElements FilterElements;
    CommonDialog CommonDialogInst = null;

    CardList CardLst;
    CardDockController CardDockCtl;
    CardDetailController CardDetailCtl;
    CardDetailTabbedDialogController CardDetailTabbedCtl;
    CardFilterController CardFilterCtl = null;
    /// <summary>
    /// True while the dock is choosing the base card and false while it is choosing the material.
    /// It decides which slot a decision fills and which filter ShowCardDockSub applies.
    /// </summary>
    bool IsDockModeBase = false;
    bool IsCardDockOpened = false;



    // Debug.
    void OnGUI()
    {
        // The overlay is drawn only in debug builds. Its third button shows the same day-based
        // table index that CalcEvoResultCardId uses for same-id synthesis.
        if (Const.IsDebugBuild() == false)
            return;
        int i = 0;
        int h = Screen.height / 10;
        GUI.Button(new Rect(0, i++ * h, 280, h), "cur : " + sm.DebugCurState(0));
        GUI.Button(new Rect(0, i++ * h, 280, h), "prev: " + sm.DebugPrevState(0));
        GUI.Button(new Rect(0, i++ * h, 280, h), "IDX : " + (LocalTime.time / 86400) % Const.CARD_INDEX_CHARM_TBL.Length);

    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// ギャラリー初期化.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // OnSceneChange removes the tutorial arrow when the scene changes.
        SceneChangeCallback = OnSceneChange;

        CardDockCtl = CardDock.GetComponent<CardDockController>();
        CardDetailCtl = CardDetail.GetComponent<CardDetailController>();
        CardDetailTabbedCtl = CardDetailTabbed.GetComponent<CardDetailTabbedDialogController>();

        // The center button starts invisible and unclickable; SetCenterButton brings it back only
        // when both slots are filled.
        CenterButton.GetComponent<UIWidget>().alpha = 0.0f;
        CenterButton.collider.enabled = false;

        CardLst = new CardList();
        // Builds the list from the parallel Player card arrays. The same call runs again after
        // every rank-up or sale so the dock shows current data.
        CardLst.SetCardData(Player.CardNowNum, Player.CardId, Player.CardIsNew, Player.CardLevel, Player.CardExp).SetEquipNo(Player.EquipCardIndex);
        CardDockCtl
            .SetCardList(CardLst)
            .SetCardClickCallback(OnCardClick)
            .SetFilterOpenCallback(OnFilterTabClick)
            .SetFilterCallback(OnFilter)
            .SetFilterSoundCallback(OnFilterSound)
            .SetCloseCallback(OnDockCloseClick);

        // Deciding in the card detail fills the active slot, and its sell button opens the tabbed
        // dialog.
        CardDetailCtl.ClickExecuteCallback = OnCardDetailDecideClick;
        CardDetailCtl.ClickSellCallback = OnCardDetailTabOpenClick;
        CardDetailCtl.Clear();

        // The tabbed dialog's rank-up, sell, sell-all and cancel actions all come back to this
        // class.
        CardDetailTabbedCtl.SePlay = SePlay;
        CardDetailTabbedCtl.ClickUpCallback = OnTabbedRankUp;
        CardDetailTabbedCtl.ClickSellCallback = OnTabbedSell;
        CardDetailTabbedCtl.ClickAllSellCallback = OnTabbedAllSell;
        CardDetailTabbedCtl.ClickCancelCallback = OnTabbedCancel;

        // When a synthesis has just run, the base slot is refilled only if the result card can
        // evolve again or is a charm card; otherwise it is left empty. ExecSynthesisIndex already
        // accounts for the removed material slot.
        if (ExecSynthesisIndex >= 0 && (CardMaster.GetCanEvo(EvoResultCardId) || CardMaster.GetCharmCardSkillId(EvoResultCardId) >= 0))
        {
            EvoBeforeCard = CardLst.ToList()[ExecSynthesisIndex];
            // On a failed roll EvoResultCardId equals the base id, so the restored card keeps its
            // original id.
            EvoBeforeCard.Id = EvoResultCardId;

            BaseNoCardIcon.SetActive(false);
            BaseCardIcon.SetActive(true);
            var icon = BaseCardIcon.GetComponent<CardIconController>();
            icon.SetCard(EvoBeforeCard, false);
        }
        else
        {
            EvoBeforeCard = null;
        }
        // Clearing the statics stops a later load of this scene from restoring the same card
        // again.
        EvoResultCardId = -1;
        MaterialCard = null;
        ExecSynthesisIndex = -1;

        SetCenterButton(false);
        //--プログレス初期化。
        sm = new StateMachine(2, 8);
    }



    //-------------------------------------------------------------------------
    /// <summary>
    /// Start this instance.
    /// </summary>
    IEnumerator Start()
    {
        // The back key is disabled for the entrance; nothing shown here enables it again.
        AppLifecycleComponent.SetBackKeyEnable(false);
        //シーンチェンジバー退場
        SceneChangeBg.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        SceneChangeBg.animation.Play("Default_fadeout");

        Loading1.SetActive(false);
        Loading2.SetActive(false);

        yield return new WaitForSeconds(0.2f);
        SceneChangeBg.SetActive(false);

        Player.SetHistory(Application.loadedLevelName, false);

        //サウンド
        if (SoundPlay.isPlayingIndex() != 0)
            SoundPlay.Play(0);

        // The states are pushed only after the fade and this delay, so until then Update ticks a
        // machine that has no state and no input is processed.
        yield return new WaitForSeconds(1.0f);

        // IdleState goes in first and WebViewState on top of it, so the info page runs before
        // anything else and IdleState resumes when it pops.
        sm.PushState(0, IdleState, null, null);
        sm.PushState(0, WebViewState, null, null);
    }



    //-------------------------------------------------------------------------
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Guards against Update running when there is no state machine.
        if (sm == null)
            return;

        sm.UpdateAll();
    }




    //-------------------------------------------------------------------------
    /// <summary>
    /// OnSceneChange.
    /// </summary>
    void OnSceneChange()
    {
        //--チュートリアルが終了してなければ矢印削除
        if (!Player.IsTutorialEnd())
        {
            // Relies on TutorialObject existing whenever the tutorial is unfinished.
            GameObject obj = GameObject.Find("TutorialObject");
            Tutorial tutorial = obj.GetComponent<Tutorial>();
            tutorial.DelArrow();
        }
    }

    void WebViewState(int idx, uint loop, System.Object dlv) {
        // The first tick shows the info page for this scene if Player supplies a URL.
        if ( loop == 0 ) {
            string url = Player.GetInfo2HtmlUrl( Application.loadedLevelName );
            if ( url != null ) WebViewComp.Show( url );
            return;
        }
        // Later ticks wait while the web view is in use, then destroy its object and pop back to
        // the state underneath.
        if ( loop > 0 && WebViewComp.IsUsing() ) return;

        GameObject.Destroy( WebViewComp.gameObject );   // 全情報表示終了.

        sm.PopState(0);
    }


    // Idle.
    void IdleState(int idx, uint loop, System.Object dlv)
    {
        // Every tick the NGUI cameras are set to the inverse of BlackOut. While the evolution
        // preview has BlackOut on, its buttons are handled through Clicker here instead of through
        // NGUI.
        SetNGuiActive( !BlackOut.activeSelf );

        GameObject clk = Clicker.Get();
        if (clk == null)
            return;

        if (clk == EvolutionCardDetailButtonCancel)
        {
            SePlay.Play(5);
            CloseEvolutionParameterDetail();
            return;
        }
        // Decide closes the preview and pushes the synthesis state over Idle, which stays
        // underneath.
        if (clk == EvolutionCardDetailButtonDecide)
        {
            CloseEvolutionParameterDetail();

            SePlay.Play(4);
            sm.PushState(0, EvoSynthesisState, null, null);
            return;
        }
    }


    // DockIdle.
    void TabbedState(int idx, uint loop, System.Object dlv)
    {
        // Replaces Idle while a rank-up or sale is processing, so the NGUI cameras stay off and
        // repeated touches are ignored.
        SetNGuiActive(false);
    }


    // Dialog.
    void DialogState(int idx, uint loop, System.Object dlv)
    {
        // Runs every tick and starts a fresh _DialogState coroutine with that tick's loop count.
        StartCoroutine(_DialogState(idx, loop, dlv));
    }

    IEnumerator _DialogState(int idx, uint loop, System.Object dlv)
    {
        using (sm.Bind(idx))
        {
            SetNGuiActive(false);

            // The first tick builds the dialog, reusing one CommonDialog instance for the life of
            // the scene, and returns.
            if (loop == 0)
            {
                BlackOut.SetActive(true);
                SceneBase.Loading1.SetActive(false);
                SceneBase.Loading2.SetActive(false);
                DialogParams prm = (DialogParams)dlv;

                if (CommonDialogInst == null) CommonDialogInst = CommonDialog.Create();

                CommonDialogInst.SetFrame(prm.is_gray);
                CommonDialogInst.SetDetailText(prm.msg);
                CommonDialogInst.SetButtonActive("cancelButton", true);
                CommonDialogInst.SetButtonActive("Decide_Button_ON", false);
                CommonDialogInst.SetDetailFontSize(4.5f);
                CommonDialogInst.SetDetailAnchor(TextAnchor.MiddleCenter);
                CommonDialogInst.SetDetailAlignment(TextAlignment.Center);
                CommonDialogInst.OpenAnimation();
                CommonDialogInst.SetStatus(0);
                SePlay.Play(4);

                yield break;
            }

            // Later ticks poll for the cancel click. On cancel the dialog closes, the animation
            // gets a one-second wait, cameras, the top menu and BlackOut are restored, and the
            // state pops back to Idle.
            GameObject clk = Clicker.Get();
            if (clk == null)
                yield break;

            if (CommonDialogInst.IsCancelClick(clk))
            {
                CommonDialogInst.CloseAnimation();
                yield return new WaitForSeconds(1.0f);

                SetNGuiActive(true);
 
                TopMenuCtl.Active(true);

                BlackOut.SetActive(false);

                sm.PopState(idx);
                yield break;
            }
        }
    }


    // Evolution process.
    void EvoSynthesisState(int idx, uint loop, System.Object dlv)
    {
        StartCoroutine(_EvoSynthesisState(idx, loop, dlv));
    }
    IEnumerator _EvoSynthesisState(int idx, uint loop, System.Object dlv)
    {
        using (sm.Bind(idx))
        {
            // Only the first tick proceeds, so the roll and the server call happen once per push.
            if (loop > 0)
                yield break;

            int skill_id = CardMaster.GetEvoSkillId(MaterialCard.Id);
            int skill_category = SkillMaster.GetCategory(skill_id);

            // Seeds from LocalTime.time and then rolls a value from 0 to 100.
            UnityEngine.Random.seed = LocalTime.time;
            float evo_odds = UnityEngine.Random.Range(0.0f, 100.0f);

            // Succeeds when the roll is below the ratio as a percentage. With a ratio of 0.25 the
            // roll must be under 25. A charm-boosted ratio of 1.2 gives 120, which every roll is
            // below.
            bool is_success = evo_odds < 100 * CalcEvoRatio(EvoBeforeCard.Id, MaterialCard.Id);

            // The outcome is decided locally and then logged. The log always lists the material
            // and adds the result card, carrying the base's exp, only on success.
            APIConnecter connecter = APIConnecter.Create(Const.HOUND_API_SYNTHESIS_LOG);

            connecter.AddField("pid", "" + Player.Pid);

            connecter.AddField("base_card_id", EvoBeforeCard.Id);
            connecter.AddField("base_card_exp", EvoBeforeCard.Exp);


            List<Dictionary<string, System.Object>> card_lst = new List<Dictionary<string, System.Object>>();
            Dictionary<string, System.Object> card = new Dictionary<string, System.Object>();


            card["id"] = MaterialCard.Id;
            card["exp"] = MaterialCard.Exp;
            card_lst.Add(card);

            if (is_success)
            {
                card = new Dictionary<string, System.Object>();
                card["id"] = EvoResultCardId;
                card["exp"] = EvoBeforeCard.Exp;
                card_lst.Add(card);
            }
            connecter.AddField("card", card_lst);

            yield return StartCoroutine(connecter.connect());

            // A connection error or a reply that is not success replaces this state with an error
            // dialog, and no player data changes.
            if (connecter.IsError())
            {
                DialogParams prm = new DialogParams();
                prm.msg = "ネットワークの接続に\n失敗しました。\n通信環境の良いところで\n実行して下さい。";
                prm.is_gray = true;
                sm.ReplaceState(0, DialogState, null, prm);
                yield break;
            }

            var resp = connecter.GetResponse();

            var reply_flag = (APIResponseReply)(resp.GetInt("reply_flag"));
            if (reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS)
            {
                DialogParams prm = new DialogParams();
                prm.msg = "ネットワークの接続に\n失敗しました。\n通信環境の良いところで\n実行して下さい。";
                prm.is_gray = true;
                sm.ReplaceState(0, DialogState, null, prm);
                yield break;
            }

            // Card data changes only after the server confirms the log.
            IsEvoSuccess = is_success;
            if (is_success)
            {
                IsEvoSuccess = true;

                // On success the base's slot takes the result id, and any equipment that used the
                // base is updated to match.
                Player.CardId[EvoBeforeCard.Index] = EvoResultCardId;
                SetEvolutionEquip(EvoBeforeCard.Index);
            }
            else
            {
                IsEvoSuccess = false;
                // On failure the result id becomes the base id, so Awake restores the unchanged
                // base.
                EvoResultCardId = EvoBeforeCard.Id;
            }
            // The material is consumed whatever the outcome. RivisionCard then closes the gap
            // before the save.
            Player.CardId[MaterialCard.Index] = -1;

            Player.RivisionCard();
            Player.SaveCard();

            // Example: base at index 5 and material at index 2. Removing the material shifts the
            // base to 4, so 4 is stored for Awake to read from the rebuilt list.
            ExecSynthesisIndex = EvoBeforeCard.Index;
            if (EvoBeforeCard.Index > MaterialCard.Index)
            {
                ExecSynthesisIndex--;
            }

            SoundPlay.Stop();
            SceneChange("05_SynthesisMovie", true, false);
        }
    }


    // Calculation evolution ratio.
    float CalcEvoRatio(int base_card_id, int material_card_id)
    {
        float ratio = EVO_SUCCESS_RATE;
        int skill_id = CardMaster.GetEvoSkillId(material_card_id);
        int skill_category = SkillMaster.GetCategory(skill_id);

        // A category-41 evolve skill on the material fixes the base ratio at 1.0. Otherwise the
        // ratio comes from the EvoRate table indexed by the base card's rarity.
        if (skill_category == 41)
        {
            ratio = EVO_SUCCESS_RATE_FINAL;
        }
        else
        {
            ratio = CardMaster.EvoRate[CardMaster.GetRare(base_card_id)];
        }

        // A charm skill on the material multiplies the ratio. For example, a 0.3 rate with a skill
        // value of 2 becomes 0.6, and a result above 1.0 always succeeds.
        skill_id = CardMaster.GetCharmCardSkillId(material_card_id);
        if (skill_id >= 0)
        {
            ratio *= SkillMaster.GetValue(skill_id);
        }

        return ratio;
    }


    // Set center button.
    void SetCenterButton(bool is_on)
    {
        // The button only appears when both slots are filled. The collider switches immediately in
        // both directions, so the button cannot be clicked while it fades out.
        if (is_on && EvoBeforeCard != null && MaterialCard != null)
        {
            CenterButton.collider.enabled = true;
            TweenAlpha.Begin(CenterButton, 0.4f, 1.0f);
        }
        else
        {
            TweenAlpha.Begin(CenterButton, 0.4f, 0.0f);
            CenterButton.collider.enabled = false;
        }
    }

    // On Click : Select base card.
    public void OnBaseClick(GameObject gobj)
    {
        bool is_pre_base = IsDockModeBase;
        
        SePlay.Play(9);
        SetCenterButton(false);
        IsDockModeBase = true;
        // The scroll position resets only when the dock was last in material mode, so reopening
        // the same mode keeps the place.
        ShowCardDock(true, !is_pre_base);
    }


    // On Click : Select material card.
    public void OnMaterialClick(GameObject gobj)
    {
        var is_pre_base = IsDockModeBase;

        SePlay.Play(9);
        SetCenterButton(false);
        IsDockModeBase = false;
        // Resets the scroll only when the dock was last in base mode. The flag starts false, so
        // the first material click keeps the initial position.
        ShowCardDock(true, is_pre_base);
    }


    // On Click : Center button.
    public void OnCenterButtonClick()
    {
        SePlay.Play(8);
        // A negative result id means the current pair has no evolution, and no preview opens.
        if (EvoResultCardId < 0)
            return;

        OpenEvoParameterDetail(EvoBeforeCard, EvoResultCardId, CalcEvoRatio(EvoBeforeCard.Id, MaterialCard.Id), true);
    }


    // On Click : Card dock's items.
    public void OnCardClick(TCard card)
    {
        SePlay.Play(6);

        // The card already shown in the detail panel is used to detect a second click on the same
        // card.
        var cur_card = CardDetailCtl.card;

        TCard card1 = null, card2 = null;
        // Pairs the clicked card with whatever is in the other slot, according to which slot the
        // dock is filling.
        if (IsDockModeBase)
        {
            card1 = card;
            card2 = MaterialCard;
        }
        else
        {
            card1 = EvoBeforeCard;
            card2 = card;
        }

        // Click twice.
        if ( card1 != null && card2 != null && cur_card != null && cur_card.Index == card.Index && cur_card.Id == card.Id) {
            int result_card_id = CalcEvoResultCardId(card1.Id, card2.Id);
            if ( result_card_id < 0 )
                return;

            OpenEvoParameterDetail(card1, result_card_id, CalcEvoRatio(card1.Id, card2.Id), false);
            return;
        }


        CardDetailCtl.card = card;
        CardDetailCtl.Open();
    }


    // On Click : Card detail enable button.
    public void OnCardDetailDecideClick(TCard card)
    {
        if (IsDockModeBase)
        {
            EvoBeforeCard = card;

            // A new base drops the material when that material has no evolve skill and a different
            // id. Such a material is valid only for same-id synthesis, as the ShowCardDockSub
            // filter shows.
            if (MaterialCard != null && CardMaster.GetEvoSkillId(MaterialCard.Id) < 0 && card.Id != MaterialCard.Id)
            {
                MaterialCard = null;
                MaterialNoCardIcon.SetActive(true);
                MaterialCardIcon.SetActive(false);
            }
        }
        else
        {
            MaterialCard = card;
        }
        CardIconController icon;
        if (IsDockModeBase)
        {
            BaseNoCardIcon.SetActive(false);
            BaseCardIcon.SetActive(true);
            icon = BaseCardIcon.GetComponent<CardIconController>();
        }
        else
        {
            MaterialNoCardIcon.SetActive(false);
            MaterialCardIcon.SetActive(true);
            icon = MaterialCardIcon.GetComponent<CardIconController>();
        }
        icon.SetCard(CardDetailCtl.card);
        SetCenterButton(true);
        HideCardDock();
        CardDetailCtl.Clear();

        // The result id is recomputed only once both slots are filled.
        if (EvoBeforeCard != null && MaterialCard != null)
        {
            EvoResultCardId = CalcEvoResultCardId(EvoBeforeCard.Id, MaterialCard.Id);
        }
    }


    // On Click : Card detail tab button.
    void OnCardDetailTabOpenClick(TCard card)
    {
        SePlay.Play(9);
        // Turns the rank-up effect off and disables the top menu while the tabbed dialog is open.
        RankUp(false);
        TopMenuCtl.Active(false);
        CardDetailTabbedCtl.Card = card;
        CardDetailTabbedCtl.Open();
    }

    /// <summary>
    /// Toggles the rank-up effect object. When a card is given, it also refreshes the detail panel
    /// to that card's new rank.
    /// </summary>
    void RankUp(bool active, TCard toCard = null) {
        //演出オブジェクトON/OFF
        RankUpObject.SetActive(active);
        if (toCard != null) {
            //カード詳細UI更新
            CardDetailCtl.RankUp(toCard);
        }
    }

    void OnTabbedRankUp(TCard card, int num)
    {
        StartCoroutine(_OnTabbedRankUp(card, num));
    }

    IEnumerator _OnTabbedRankUp(TCard card, int num)
    {
        //ステートの変更（多重タッチされると困る
        sm.ReplaceState(0, TabbedState, null, null);
        //SE再生
        SePlay.Play(16);

        // 最大レベル.
        int cardMaxRank = CardMaster.GetMaxLevel(card.Id);
        //現在のレベル
        int cardRank = Player.CardLevel[card.Index];
        //加算するレベルを算出
        int addRank = 0;
        // -1 means rank up to the maximum.
        if( num == -1 ) {
            addRank = cardMaxRank - cardRank;
        }
        else {
            //指定レベルを加算
            addRank = num;
            // Exp beyond the current rank's threshold counts as one more rank, and the total is
            // capped at the maximum. Example: rank 3, num 2, max 10, with extra exp, gives 6; at
            // rank 9 the same input is capped to 10.
            int cardExp = Player.CardExp[card.Index];
            int backExp = CardMaster.GetNextExp(cardRank - 1 );
            if ( cardExp - backExp > 0 && cardRank < cardMaxRank )  {
                addRank++;
            }
            //目標レベルが最大レベルを超えている場合、最大レベルを目標レベルとする
            if ( cardRank + addRank > cardMaxRank ) {
                addRank = cardMaxRank - cardRank;
            }
        }
        int nextRank = cardRank + addRank;

        //ランクアップ処理
        if ( !Player.SaveCardRankUp(card, nextRank ) ) {
            //終了
            sm.ReplaceState(0, IdleState, null, null);
            // If the save fails, control returns to Idle with the top menu enabled and nothing
            // else changes.
            TopMenuCtl.Active(true);
            yield break;
        }

        //更新したランクを装備カード一覧にも反映
        Player.SyncEquipCard();
        // Sets the local card's exp to the threshold for the new rank, the same formula used for
        // backExp above.
        card.Rank = nextRank;
        card.Exp = CardMaster.GetNextExp( nextRank - 1 );
        // Slot references that point at the same index are replaced with the updated card, so
        // previews use the new rank.
        if ( EvoBeforeCard != null && EvoBeforeCard.Index == card.Index ) {
            EvoBeforeCard = card;
        }

        if ( MaterialCard != null && MaterialCard.Index == card.Index ) {
            MaterialCard = card;
        }

        //演出オブジェクトON
        RankUp(true, card); 

        //リストを再構築
        CardLst.SetCardData(Player.CardNowNum, Player.CardId, Player.CardIsNew, Player.CardLevel, Player.CardExp).SetEquipNo(Player.EquipCardIndex);

        //ドック再描画
        ShowCardDock(false, false);
        //スキル習得演出が終了するまで待つ
        yield return new WaitForSeconds(2.6f);

        //演出終了、メッセージボックス表示

        int[] now_skill_lvs = new int[] { -1, -1, -1 };
        // Marks with -1 each skill to skip, either because its level from CardMaster is negative
        // or because its positive level was already reached at the old rank. Example: old rank 3
        // and levels {1, 5, 8} give {-1, 5, 8}.
        for ( int i = 0; i < 3; i++) {
            now_skill_lvs[i] = CardMaster.GetSkillLevel(card.Id, i);
            if ( now_skill_lvs[i] > 0 && cardRank >= now_skill_lvs[i] ) {
                now_skill_lvs[i] = -1;
            } 
        }

        //新規取得したスキル
        List<string> new_skill_names = new List<string>();

        // Continuing the example with a new rank of 6: only the skill at level 5 counts as newly
        // learned.
        for ( int i = 0; i < 3; i++) {

            //スキルレベルが無い場合、既にスキルを持っている場合
            if ( now_skill_lvs[i] < 0 ) {
                continue;
            }

            ////スキル習得レベルに達しているか
            if ( cardRank + addRank >= now_skill_lvs[i] ) {
                new_skill_names.Add( CardMaster.GetSkillName(card.Id, i) );
            }
        }

        string card_name = CardMaster.GetName(card.Id);
        DialogParams prm = new DialogParams();
        // The rank in the message is read back from Player.CardLevel after the save.
        prm.msg = "ランクアップ！\n「" + card_name + "」\n" + "がランク " + Player.CardLevel[card.Index] +" に、なりました。";

        if ( new_skill_names.Count > 0 ) {
            prm.msg += "\n\n";
        }

        for ( int i = 0; i < new_skill_names.Count; i++) {
            prm.msg += "「" + new_skill_names[i] + "」\n";
        }

        if ( new_skill_names.Count > 0 ) {
            prm.msg += "のスキルを習得しました。";
        }

        prm.is_gray = false;
        //メッセージボックス表示用ステート移動
        sm.ReplaceState(0, IdleState, null, null);
        sm.PushState(0, DialogState, null, prm);
    }

    void OnTabbedSell(TCard card)
    {
        // Blocks input while the sale runs.
        sm.ReplaceState(0, TabbedState, null, null);
        SePlay.Play(19);

        CardDetailCtl.Clear();
        BlackOut.SetActive(true);

        bool is_download_card = false;

        // 基本進化対象から除く.
        if (EvoBeforeCard != null && EvoBeforeCard.Index == card.Index)
        {
            EvoBeforeCard = null;
            BaseNoCardIcon.SetActive(true);
            BaseCardIcon.SetActive(false);
            is_download_card = true;
        }

        // 素材から除く.
        if (MaterialCard != null && MaterialCard.Index == card.Index)
        {
            MaterialCard = null;

            MaterialNoCardIcon.SetActive(true);
            MaterialCardIcon.SetActive(false);
            is_download_card = true;
        }

        // アイテムを売却した時、基本進化対象カードか素材アイテムのいずれかにセットされていたらセンターボタンを消す
        if (is_download_card)
        {
            SetCenterButton(false);
        }

        // 振込ログのデータ作成.
        string name = CardMaster.GetName(Player.CardId[card.Index]);
        int gold = CardMaster.CalcSellCardPrice(card);
        Player.Gold += gold;
        // Gold is capped at 999999.
        if (Player.Gold > 999999) Player.Gold = 999999;
        Player.SaveStatus();

        //売却対象を-1で代入
        Player.CardId[card.Index] = -1;
        Player.RivisionCard();  //CardIndex順に並ぶようにずらす

        //SaveCardの前で呼ぶこと
        Player.SaveCard();

        Player.SyncEquipCard();
        CardLst.SetCardData(Player.CardNowNum, Player.CardId, Player.CardIsNew, Player.CardLevel, Player.CardExp).SetEquipNo(Player.EquipCardIndex);
        // Redraws the dock without resetting the scroll.
        ShowCardDockSub(false);

        // 振込ログ送信.
        APIConnecter connecter = APIConnecter.Create(Const.HOUND_API_SYNTHESIS_LOG);
        connecter.AddField("pid", "" + Player.Pid);
        List<Dictionary<string, System.Object>> card_lst = new List<Dictionary<string, System.Object>>();
        var obj = new Dictionary<string, System.Object>();
        obj["buy_id"] = card.Id;
        obj["buy_level"] = card.Rank;
        obj["buy_gold"] = gold;
        card_lst.Add(obj);
        connecter.AddField("card", card_lst);
        // The log request starts without waiting. Its result is not checked, and the sale is
        // already saved locally.
        StartCoroutine(connecter.connect());


        DialogParams prm = new DialogParams();
        prm.msg = "「" + name + "」を\n\n" + gold + " Goldで、\n売却しました。";
        prm.is_gray = false;
        // Returns to Idle with the sale dialog pushed on top.
        sm.ReplaceState(0, IdleState, null, null);
        sm.PushState(0, DialogState, null, prm);
    }

    void OnTabbedAllSell(List<int> card_idx_lst, int plus_gold, int rare)
    {
        // Blocks input while the bulk sale runs.
        sm.ReplaceState(0, TabbedState, null, null);
        SePlay.Play(19);

        // 振込ログのデータ作成.
        var card_data_lst = new List<Dictionary<string, System.Object>>();
        int base_gold = plus_gold;

        // The total is added once. With an empty index list the gold is still added and the log
        // has no entries.
        Player.Gold += plus_gold;
        if (Player.Gold > 999999) Player.Gold = 999999;
        Player.SaveStatus();

        // 売却処理.
        foreach (int idx in card_idx_lst)
        {
            Dictionary<string, System.Object> card_data = new Dictionary<string, System.Object>();
            card_data["buy_id"] = Player.CardId[idx];
            card_data["buy_level"] = Player.CardLevel[idx];
            // The whole total is logged on the first entry and 0 on the rest. Example: three cards
            // for 1500 are logged as 1500, 0 and 0.
            card_data["buy_gold"] = base_gold;
            base_gold = 0;
            card_data_lst.Add(card_data);

            // Each sold slot's id, level and exp are set to -1 before RivisionCard compacts the
            // arrays.
            Player.CardId[idx] = -1;
            Player.CardLevel[idx] = -1;
            Player.CardExp[idx] = -1;
        }

        Player.RivisionCard();  //CardIndex順に並ぶようにずらす

        //SaveCardの前で呼ぶこと
        Player.SaveCard();

        // 表示更新.
        CardDetailCtl.Clear();
        CardLst.SetCardData(Player.CardNowNum, Player.CardId, Player.CardIsNew, Player.CardLevel, Player.CardExp).SetEquipNo(Player.EquipCardIndex);
        ShowCardDockSub(false);

        // 基本進化対象、素材アイテムスロットをクリアしてセンターボタンを消す.
        if ( EvoBeforeCard != null ) {
            EvoBeforeCard = null;
            BaseNoCardIcon.SetActive(true);
            BaseCardIcon.SetActive(false);
        }
        if ( MaterialCard != null ) {
            MaterialCard = null;
            MaterialNoCardIcon.SetActive(true);
            MaterialCardIcon.SetActive(false);
        }
        SetCenterButton(false);

        // 振込ログ送信.
        APIConnecter connecter = APIConnecter.Create(Const.HOUND_API_SYNTHESIS_LOG);
        connecter.AddField("pid", "" + Player.Pid);
        connecter.AddField("card", card_data_lst);
        StartCoroutine(connecter.connect());


        DialogParams prm = new DialogParams();
        prm.msg = "" + plus_gold + " Goldで、\n一括売却しました。";
        prm.is_gray = false;

        sm.ReplaceState(0, IdleState, null, null);
        sm.PushState(0, DialogState, null, prm);
    }

    void OnTabbedCancel(TCard card, int selectedTabIndex)
    {
        SePlay.Play(5);
        // Re-enables the top menu that OnCardDetailTabOpenClick disabled; the state is left
        // unchanged.
        TopMenuCtl.Active(true);
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Execute : Show card dock process.
    /// </summary>
    void ShowCardDock(bool use_anim = true, bool reset_pos = true)
    {
        // The slot icons stop taking clicks while the dock is open, and HideCardDock enables them
        // again.
        BaseNoCardIcon.collider.enabled = false;
        MaterialNoCardIcon.collider.enabled = false;
        BaseCardIcon.collider.enabled = false;
        MaterialCardIcon.collider.enabled = false;

        // Records that the dock is open, then applies the filter for the current mode.
        IsCardDockOpened = true;
        ShowCardDockSub(reset_pos);

        // Reopening a mode shows the detail of the card already in that slot.
        if (IsDockModeBase)
        {
            CardDockCtl.Show(use_anim);
            if (EvoBeforeCard != null)
            {
                CardDetailCtl.card = EvoBeforeCard;
                CardDetailCtl.Open();
            }
        }
        else
        {
            CardDockCtl.Show(use_anim, true);
            if (MaterialCard != null)
            {
                CardDetailCtl.card = MaterialCard;
                CardDetailCtl.Open();
            }
        }
    }

    void ShowCardDockSub(bool reset_pos = true)
    {
        if (IsDockModeBase)
        {
            // Base mode with an empty material slot lists cards that can evolve and have no evolve
            // skill, plus every charm card.
            CardDockCtl.SetFilterEnabled(true);
            if (MaterialCard == null)
            {
                CardDockCtl.DisplayCards(reset_pos, delegate (List<TCard> lst) {
                    return lst.Where(delegate (TCard card) {
                        return (CardMaster.GetEvoSkillId(card.Id) < 0 && CardMaster.GetCanEvo(card.Id)) || CardMaster.GetCharmCardSkillId(card.Id) >= 0;
                    }).ToList();
                });
            }
            else
            {
                //「チャームスキル」を持つ場合
                if (CardMaster.GetCharmCardSkillId(MaterialCard.Id) >= 0)
                {
                    // A charm material allows the same set as the empty case, except the
                    // material's own slot.
                    CardDockCtl.DisplayCards(reset_pos, delegate (List<TCard> lst) {
                        return lst.Where(delegate (TCard card) {
                            return ((CardMaster.GetEvoSkillId(card.Id) < 0 && CardMaster.GetCanEvo(card.Id)) || 
                                    (CardMaster.GetCharmCardSkillId(card.Id) >= 0)) &&
                                    (card.Index != MaterialCard.Index);
                        }).ToList();
                    });
                }
                //「進化スキル」を持っている場合
                else if (CardMaster.GetEvoSkillId(MaterialCard.Id) >= 0)
                {
                    // A material with an evolve skill allows evolvable cards that have no evolve
                    // skill.
                    CardDockCtl.DisplayCards(reset_pos, delegate (List<TCard> lst) {
                        return lst.Where(delegate (TCard card) {
                            return (CardMaster.GetEvoSkillId(card.Id) < 0 && CardMaster.GetCanEvo(card.Id));
                        }).ToList();
                    });
                }
                else
                {
                    // Any other material allows only other copies with the same id, which matches
                    // the same-id path in CalcEvoResultCardId.
                    CardDockCtl.DisplayCards(reset_pos, delegate (List<TCard> lst) {
                        return lst.Where(delegate (TCard card) {
                            return (card.Id == MaterialCard.Id) && (card.Index != MaterialCard.Index);
                        }).ToList();
                    });
                }
            }
        }
        else
        {
            // The filter tab is disabled in material mode. With no base, the dock lists cards that
            // have an evolve skill, have an id other than 343 and have Equip equal to 100000.
            CardDockCtl.SetFilterEnabled(false);
            if (EvoBeforeCard == null)
            {
                CardDockCtl.DisplayCards(reset_pos, delegate (List<TCard> lst) {
                    return lst.Where(delegate (TCard card) {
                        return CardMaster.GetEvoSkillId(card.Id) >= 0 && card.Id != 343 && card.Equip == 100000;
                    }).ToList();
                });
            }
            else
            {
                //「チャームスキル」を持つ場合
                if (CardMaster.GetCharmCardSkillId(EvoBeforeCard.Id) >= 0)
                {
                    // A charm base accepts only charm cards with Equip equal to 100000 in other
                    // slots.
                    CardDockCtl.DisplayCards(reset_pos, delegate (List<TCard> lst) {
                        return lst.Where(delegate (TCard card) {
                            return CardMaster.GetCharmCardSkillId(card.Id) >= 0 && card.Equip == 100000 && (card.Index != EvoBeforeCard.Index);
                        }).ToList();
                    });
                }
                else
                {
                    // Also requires Equip equal to 100000 and a slot other than the base's.
                    CardDockCtl.DisplayCards(reset_pos, delegate (List<TCard> lst) {
                        return lst.Where(delegate (TCard card) {
                            // This reads as: (has an evolve skill OR has the same id as the base)
                            // AND is not 343.
                            return (CardMaster.GetEvoSkillId(card.Id) >= 0 || card.Id == EvoBeforeCard.Id) && card.Id != 343 && 
                                card.Equip == 100000 && 
                                (card.Index != EvoBeforeCard.Index);
                        }).ToList();
                    });
                }
            }
        }
    }


    //-------------------------------------------------------------------------
    /// <summary>
    /// Execute : Hide card dock process.
    /// </summary>
    void HideCardDock()
    {
        BaseNoCardIcon.collider.enabled = true;
        MaterialNoCardIcon.collider.enabled = true;
        BaseCardIcon.collider.enabled = true;
        MaterialCardIcon.collider.enabled = true;

        // Hides the dock with animation once the slot icons are clickable again.
        CardDockCtl.Hide(true);
    }


    // On Click : Card dock's closing button.
    public void OnDockCloseClick()
    {
        SePlay.Play(5);
        // Asks for the center button, which reappears only if both slots are filled.
        SetCenterButton(true);
        CardDetailCtl.Clear();
        HideCardDock();
    }


    // On Click : Card dock's filter tab button.
    void OnFilterTabClick()
    {
        // Disables the top menu while the filter panel is open; OnFilter enables it again.
        TopMenuCtl.Active(false);
        SePlay.Play(9);
    }


    // On Filter.
    void OnFilter( bool is_change )
    {
        TopMenuCtl.Active(true);

        // A changed filter redraws the dock and resets the scroll, while an unchanged one only
        // plays a sound.
        if ( is_change ) {
            SePlay.Play(6);
            ShowCardDock( false, true );
        }
        else {
            SePlay.Play(5);
        }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// フィルター操作(SE)
    /// </summary>
    void OnFilterSound(int no)
    {
        SePlay.Play(6);
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// 進化合成結果を見せる.
    /// </summary>
    void OpenEvoParameterDetail(TCard base_card, int result_card_id, float ratio, bool is_decidable = true)
    {
        EvolutionCardDetail.SetActive(true);
        EvolutionCardDetail.animation.Play("Window_zoom_in");

        EvoItemWindow.SetActive(true);
        EvoItemWindow.animation.Play("Window_zoom_in");

        // Ratios above 1.0 are shown as at least 100 percent. Otherwise the small offset keeps
        // float error from truncating, so 0.3 shows as 30 percent instead of 29.
        string rate = "100%以上";
        if (ratio <= 1.0f)
        {
            rate = "" + (int)((ratio + 0.0001f) * 100.0f) + "%";
        }
        EvoItemWindowMesage.GetComponent<TextMesh>().text = "成功すると、このアイテムに進化します。(進化合成成功確率:"
                                                          + rate +")\n※ チャーム効果により成功確率が１００％をこえた場合は、\n必ず成功します。";
        if (is_decidable)
        {
            EvoItemWindowMesage.GetComponent<TextMesh>().text += "よろしいでしょうか？";
        }

        BlackOut.SetActive(true);
        // The decide button appears only for a preview opened from the center button.
        EvolutionCardDetailButtonDecide.SetActive(is_decidable);
        EvolutionCardDetailButtonDecideOff.SetActive(false);

        ItemDetailController ctl = EvolutionCardDetail.GetComponent<ItemDetailController>();
        // Shows the result card with the base's rank and exp.
        ctl.Set(result_card_id, base_card.Rank, base_card.Exp, true, true);
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// 進化合成結果を見せる終了.
    /// </summary>
    void CloseEvolutionParameterDetail()
    {
        // Closes the preview window and the message window with the zoom-out animation and turns
        // BlackOut off.
        CloseController ctl = EvolutionCardDetail.GetComponent<CloseController>();
        ctl.Close("Window_zoom_out");

        BlackOut.SetActive(false);
        EvoItemWindow.animation.Play("Window_zoom_out");
        EvoItemWindow.SetActive(false);
    }


    //-------------------------------------------------------------------------
    /// <summary>
    /// 進化合成で生成されるカードIDを取得.
    /// </summary>
    int CalcEvoResultCardId(int base_card_id, int material_card_id)
    {
        int skill_id = -1;
        int skill_element;

        // チャームを進化させようとした場合.
        if (CardMaster.GetCharmCardSkillId(base_card_id) >= 0)
        {
            // A charm base takes its result from the charm evolution table for the pair, whatever
            // the material is.
            return CardMaster.GetCharmEvoCardId(base_card_id, material_card_id);
        }

        if (base_card_id != material_card_id)
        {
            // Different ids take the element of the material's evolve skill.
            skill_id = CardMaster.GetEvoSkillId(material_card_id);
            skill_element = SkillMaster.GetElement(skill_id);
        }
        else
        {
            //同カード合成では経過日数を配列数で割った余りの位置のカードIDを使う
            int idx = (LocalTime.time / 86400) % Const.CARD_INDEX_CHARM_TBL.Length;
            // Same-id synthesis uses the evolve-skill element of the card at the table index for
            // the current day. Example: a time of 864000 is day 10, and with a table length of 4
            // the index is 2.
            int use_card_id = Const.CARD_INDEX_CHARM_TBL[idx];
            skill_id = CardMaster.GetEvoSkillId(use_card_id);
            skill_element = SkillMaster.GetElement(skill_id);
        }

        // The result is the base's evolution for that element.
        return CardMaster.GetEvolutionCardID(base_card_id, skill_element);
    }


    //-------------------------------------------------------------------------
    /// <summary>
    /// 進化合成によって装備中のカードが変化することに対応.
    /// </summary>
    void SetEvolutionEquip(int base_card_index)
    {
        // Returns at once when no character equips the base card.
        int cn = Player.GetEquipCharaNo(EvoBeforeCard.Index);
        if (cn < 0) return;

        int base_equip_type = CardMaster.GetEquipType(EvoBeforeCard.Id);
        int result_equip_type = CardMaster.GetEquipType(EvoResultCardId);
        // A change of equip type removes the old card from that character's old slot.
        if ( base_equip_type != result_equip_type ) {
            Debug.Log("Change");

            CardMaster.Equip(cn, base_equip_type, -1, 1);
            Player.EquipCardIndex[cn, base_equip_type] = -1;
        }
        else {
            // The same equip type puts the result card in the slot, keeping the base's level.
            CardMaster.Equip(cn, result_equip_type, EvoResultCardId, Player.CardLevel[EvoBeforeCard.Index]);
            //レベルも一緒に
            Player.EquipData[cn, result_equip_type] = EvoResultCardId;
        }
    }



    void SetNGuiActive(bool is_active)
    {
        // Enables or disables the three NGUI cameras together.
        NGuiFrontCameraCtl.enabled = is_active;
        NGuiTopCameraCtl.enabled = is_active;
        NGuiBackCameraCtl.enabled = is_active;
    }



    // シーン遷移.
    void SceneChange(string scene_name, bool is_blackout, bool use_loading)
    {
        // Passes straight to SceneBase's scene change.
        PerformSceneChange(scene_name, is_blackout, use_loading);
    }



    #region Dialog param class.

    /// <summary>
    /// Message text and frame choice for DialogState; is_gray is passed to SetFrame.
    /// </summary>
    class DialogParams
    {
        public string msg = string.Empty;
        public bool is_gray = true;
    }

    #endregion
}
