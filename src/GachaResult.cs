/*
 * Shows the gacha result scene: on entry it reveals obtained items one at a time, either from a
 * queue of item ids or from a single campaign card, with both chosen through static state set
 * before the scene loads. Each reveal plays a rarity-specific card object and sound for 2.5
 * seconds, then opens a detail window and, when card capacity is low or a campaign message exists,
 * a warning window on top. Update watches the detail window's cancel button: it pops the next
 * queued item or, once the queue is null or empty, returns to the gacha scene. SceneChange clears
 * the campaign state so it does not leak into the next visit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Script for the gacha result scene.
/// </summary>
public class GachaResult : SceneBase
{
	// Instances of GameObject
	public GameObject WhiteOut;
	public GameObject GetCardBronze;
    public GameObject GetCardSilver;
	public GameObject GetCardGold;
    public GameObject GetCardPlatinum;
    public GameObject GetCardSuper;
    public GameObject GetCardSSuper;
	public GameObject GetCardDetail;
    public GameObject GetCardDetailButtonCancel;
    public GachaNewArrivalController NewArrivalCtrl;

    public GameObject ItemFullWindow;
    public GameObject ItemFullWindowText;
    public float ItemFullWindowDefaultPos;
    public bool ItemFullWindowActive;

    /// <summary>
    /// A value of -1 means no campaign card; IsCampaignCardAlive also needs a non-null message
    /// before the campaign path counts as live.
    /// </summary>
    public static int CampaignCardId = -1;
    public static string CampaignCardMsg;
    /// <summary>
    /// Static so it survives the scene load; OpenGetItem consumes it from the front, and null
    /// selects the campaign path instead.
    /// </summary>
    private static List<int> GachaItemIdLst = null;

	public static void SetItemIds(List<int> item_ids)
	{
		// Stores the caller's list itself, so removals made while revealing items also shrink the
		// caller's list.
		GachaItemIdLst = item_ids;
	}
	public static void SetCampaignCard(int id, string msg)
	{
		CampaignCardId = id;
        CampaignCardMsg = msg;
        // Clearing the queue forces OpenGetItem into the campaign branch, since it only checks the
        // queue for null.
        GachaItemIdLst = null;
	}
	public static bool IsCampaignCardAlive()
	{
        if (CampaignCardId >= 0 && CampaignCardMsg != null)
        {
            return !Gacha2.sIsYellowOnly;    // 青ドラスタンプガチャの場合は生成しない。
        }
        return false;
	}

    /// <summary>
    /// Id of the item on screen, set by OpenGetItem and read by both the card reveal and the detail
    /// window.
    /// </summary>
    private int NowItemId = 0;
	
	// Unity method
	void OnGUI()
    {
        if (!Const.IsDebugBuild()) return;
	}
	
	protected override void Awake()
    {
        base.Awake();
	}

	/// <summary>
    /// This function is called immediately after "Awake()".
    /// </summary>
	void Start()
	{
        // Base Y of the detail window; every warning case moves the window to this value plus 40,
        // so it must be captured before any reveal runs.
        ItemFullWindowDefaultPos = GetCardDetail.transform.position.y;

        ItemFullWindowActive = false;

		StartCoroutine(EffectEnterScene());
	}
	
	/// <summary>
	/// This function is called every frame.
	/// </summary>
	void Update()
	{
		GameObject battonObject = Clicker.Get();

		// Exceptional processing
		if (battonObject == GetCardDetailButtonCancel)
		{
			// A null or emptied queue means nothing is left to show, including after the single
			// campaign card, so cancel leaves the scene.
			if (GachaItemIdLst == null || GachaItemIdLst.Count <= 0)
            {
                GachaItemIdLst = null;

				SePlay.Play((int)SE.Cancel);
                SceneChange("07_Gacha2");
			}
            else
            {
                // Closes the warning window first, so it does not stay over the next card's
                // reveal.
                if ( ItemFullWindowActive ) CloseItemFullWindow();

		        OpenGetItem();
            }
		}
	}
	
	private void OpenGetItem()
	{
        if (GachaItemIdLst != null)
        {
		    // Takes the front item, so items appear in list order and the list shrinks by one per
		    // cancel press.
		    NowItemId = GachaItemIdLst[0];
		    GachaItemIdLst.RemoveAt(0);

		    StartCoroutine(_OpenGetItem());
		}
        else
        {
            NowItemId = CampaignCardId;

		    StartCoroutine(_NewArrivalShow());
        }
	}

	private IEnumerator _OpenGetItem(bool is_campaign=false)
	{
		GetCardDetail.SetActive(false);

		// Rarity 0 to 5 selects exactly one card object to show; any other value leaves all card
		// objects in their current state but still waits and opens the detail.
		int icon_rare = CardMaster.GetRare ( NowItemId );
		switch(icon_rare)
		{
		case 0:
			SePlay.Play((int)SE.GachaBronze);
			GetCardBronze.SetActive(true);
			GetCardSilver.SetActive(false);
			GetCardGold.SetActive(false);
			GetCardPlatinum.SetActive(false);
			GetCardSuper.SetActive(false);
			GetCardSSuper.SetActive(false);
			// Fills the shown card with the current item before its animation is seen.
			BonusItemController bic = GetCardBronze.GetComponent<BonusItemController>();
			bic.Set(NowItemId);
			break;
        case 1:
            SePlay.Play((int)SE.GachaSilver);
            GetCardBronze.SetActive(false);
            GetCardSilver.SetActive(true);
            GetCardGold.SetActive(false);
            GetCardPlatinum.SetActive(false);
            GetCardSuper.SetActive(false);
            GetCardSSuper.SetActive(false);
            BonusItemController bics = GetCardSilver.GetComponent<BonusItemController>();
            bics.Set(NowItemId);
            break;
		case 2:
			SePlay.Play((int)SE.GachaGold);
			GetCardBronze.SetActive(false);
            GetCardSilver.SetActive(false);
            GetCardGold.SetActive(true);
            GetCardPlatinum.SetActive(false);
            GetCardSuper.SetActive(false);
            GetCardSSuper.SetActive(false);
			BonusItemController bicg = GetCardGold.GetComponent<BonusItemController>();
			bicg.Set(NowItemId);
			break;
        case 3:
            // Rarities 3 to 5 have their own card objects but reuse the gold sound.
            SePlay.Play((int)SE.GachaGold);
            GetCardBronze.SetActive(false);
            GetCardSilver.SetActive(false);
            GetCardGold.SetActive(false);
            GetCardPlatinum.SetActive(true);
            GetCardSuper.SetActive(false);
            GetCardSSuper.SetActive(false);
            BonusItemController pics = GetCardPlatinum.GetComponent<BonusItemController>();
            pics.Set(NowItemId);
            break;
        case 4:
            SePlay.Play((int)SE.GachaGold);
            GetCardBronze.SetActive(false);
            GetCardSilver.SetActive(false);
            GetCardGold.SetActive(false);
            GetCardPlatinum.SetActive(false);
            GetCardSuper.SetActive(true);
            GetCardSSuper.SetActive(false);
            BonusItemController sics = GetCardSuper.GetComponent<BonusItemController>();
            sics.Set(NowItemId);
			break;
        case 5:
            SePlay.Play((int)SE.GachaGold);
            GetCardBronze.SetActive(false);
            GetCardSilver.SetActive(false);
            GetCardGold.SetActive(false);
            GetCardPlatinum.SetActive(false);
            GetCardSuper.SetActive(false);
            GetCardSSuper.SetActive(true);
            BonusItemController sscs = GetCardSSuper.GetComponent<BonusItemController>();
            sscs.Set(NowItemId);
            break;
		}

		// The card stays up for 2.5 seconds before it is swapped for the detail window.
		yield return new WaitForSeconds(2.5f);
		
		OpenGetItemDetail(is_campaign);
	}

    /// <summary>
    /// Timeline: the banner shows at 0 s, the card reveal starts at 1.0 s in its own coroutine, the
    /// banner hides at 2.5 s, and the detail opens about 3.5 s in.
    /// </summary>
    IEnumerator _NewArrivalShow()
    {
        SePlay.Play((int)SE.Kettei);

        NewArrivalCtrl.gameObject.SetActive(true);
        NewArrivalCtrl.Show();

        yield return new WaitForSeconds(1.0f);

        StartCoroutine(_OpenGetItem(true));

        yield return new WaitForSeconds(1.5f);

        NewArrivalCtrl.Hide();

    }
	
	private void OpenGetItemDetail(bool is_campaign)
	{
		SePlay.Play((int)SE.Kettei);
		
		// Hides every rarity card so only the detail window remains visible.
		GetCardBronze.SetActive(false);
        GetCardSilver.SetActive(false);
        GetCardGold.SetActive(false);
        GetCardPlatinum.SetActive(false);
        GetCardSuper.SetActive(false);
        GetCardSSuper.SetActive(false);

		GetCardDetail.SetActive(true);
		GetCardDetail.animation.Play("Window_zoom_in");
		
		ItemDetailController idc = GetCardDetail.GetComponent<ItemDetailController>();
		idc.Set(NowItemId, 1, 0, false, true);

        // A campaign card always shows its message window and skips the capacity check.
        if (is_campaign)
        {
            GetCardDetail.transform.SetPositionY(ItemFullWindowDefaultPos + 40);	// 何故か親オブジェクトのScaleを0.8fにすると４０ピクセル下にずれるので。
            OpenItemFullWindowCampaign();
        }
        else if (GachaItemIdLst.Count <= 0)
        {
            // For the last item, a warning appears when three or fewer slots are free; with
            // CardMaxNum 100 and CardNowNum 98 the difference is 2, so the two-left text shows,
            // and 0 or a negative difference falls to the full message.
            if (Player.CardNowNum >= Player.CardMaxNum - 3)
            {
                GetCardDetail.transform.SetPositionY(ItemFullWindowDefaultPos + 40);	// 何故か親オブジェクトのScaleを0.8fにすると４０ピクセル下にずれるので。
                switch (Player.CardMaxNum - Player.CardNowNum)
                {
                    case 3: OpenItemFull3Window(); break;
                    case 2: OpenItemFull2Window(); break;
                    case 1: OpenItemFull1Window(); break;
                    default: OpenItemFullWindow(); break;
                }
            }
        }
        else
        {
            // Subtracting the still-queued count gives the count as of the item shown; with max
            // 100, now 99 and 2 queued, 97 ≥ 97 and 100 − 97 = 3 picks the three-left text.
            if (Player.CardNowNum - GachaItemIdLst.Count >= Player.CardMaxNum - 3)
            {
                GetCardDetail.transform.SetPositionY(ItemFullWindowDefaultPos + 40);	// 何故か親オブジェクトのScaleを0.8fにすると４０ピクセル下にずれるので。
                switch (Player.CardMaxNum - (Player.CardNowNum - GachaItemIdLst.Count))
                {
                    case 3: OpenItemFull3Window(); break;
                    case 2: OpenItemFull2Window(); break;
                    case 1: OpenItemFull1Window(); break;
                    default: OpenItemFullWindow(); break;
                }
            }
        }
	}

    /// <summary>
    /// The warning openers differ only in the text they set; each also flags the window as active
    /// so the next cancel press closes it.
    /// </summary>
    void OpenItemFull3Window()
	{
        ItemFullWindow.SetActive(true);
        ItemFullWindowActive = true;
		ItemFullWindow.animation.Play("Window_zoom_in");
        ItemFullWindowText.GetComponent<TextMesh>().text = "あと３つで装備所持数がいっぱいになります。いっぱいになると、\n新たに装備を獲得することができません";
	}
    void OpenItemFull2Window()
    {
        ItemFullWindow.SetActive(true);
        ItemFullWindowActive = true;
        ItemFullWindow.animation.Play("Window_zoom_in");
        ItemFullWindowText.GetComponent<TextMesh>().text = "あと２つで装備所持数がいっぱいになります。いっぱいになると、\n新たに装備を獲得することができません";
    }
    void OpenItemFull1Window()
    {
        ItemFullWindow.SetActive(true);
        ItemFullWindowActive = true;
        ItemFullWindow.animation.Play("Window_zoom_in");
        ItemFullWindowText.GetComponent<TextMesh>().text = "あと１つで装備所持数がいっぱいになります。いっぱいになると、\n新たに装備を獲得することができません";
    }
    void OpenItemFullWindow()
    {
        ItemFullWindow.SetActive(true);
        ItemFullWindowActive = true;
        ItemFullWindow.animation.Play("Window_zoom_in");
        ItemFullWindowText.GetComponent<TextMesh>().text = "装備所持数がいっぱいになりました。新たに獲得するためには、\nトランクで最大所持数を増やしていただくか、合成で所持数をへらして下さい";
    }
    void OpenItemFullWindowCampaign()
    {
        ItemFullWindow.SetActive(true);
        ItemFullWindowActive = true;
        ItemFullWindow.animation.Play("Window_zoom_in");
        ItemFullWindowText.GetComponent<TextMesh>().text = CampaignCardMsg;
    }

    /// <summary>
    /// Deactivates in the same call that starts the zoom-out, so the closing animation is not seen
    /// to play out.
    /// </summary>
    void CloseItemFullWindow()
    {
        ItemFullWindow.animation.Play("Window_zoom_out");
        ItemFullWindow.SetActive(false);
        ItemFullWindowActive = false;
    }

	/// <summary>
	/// Resets the campaign id and message so a later visit does not replay this campaign card.
	/// </summary>
	private void SceneChange(string sceneName)
	{
		CampaignCardId = -1;
		CampaignCardMsg = null;
		PerformSceneChange(sceneName, true, true);
	}
	
	private IEnumerator EffectEnterScene()
	{
        // A live campaign card skips the white fade and goes straight to its reveal.
        if ( ! IsCampaignCardAlive() )
        {
		    WhiteOut.SetActive(true);

		    yield return new WaitForSeconds(0.5f);

		    WhiteOut.animation.Play ("Default_fadeout");
		    yield return new WaitForSeconds(0.2f);
		    WhiteOut.SetActive(false);
        }

		OpenGetItem();
	}
}
