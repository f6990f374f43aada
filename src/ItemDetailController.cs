/*
 * Drives a detail panel for a card. Set stores the card, level, experience and button flags, then
 * OpenItemDetail fills the name, three skill slots with colored markers, the rank and the stats.
 * Update raycasts each mouse release. A hit on a skill slot's marker switches to the skill panel
 * through OpenSkillDetail, and any other release returns to the stat panel through
 * OpenParameterDetail. SetDummyParameterDetail turns the stats into question marks for every later
 * refresh, and sound effects come from a SoundSe found in Start.
 */
using UnityEngine;

public class ItemDetailController : MonoBehaviour
{
    public GameObject ItemDetailButtonCancel;
    public GameObject ItemDetailButtonDecide;

    public GameObject ItemDetailName;
    public GameObject ItemDetailSkill1;
    public GameObject ItemDetailSkill2;
    public GameObject ItemDetailSkill3;
    public GameObject ItemDetailSkill1D;
    public GameObject ItemDetailSkill2D;
    public GameObject ItemDetailSkill3D;
    public GameObject ItemDetailSkillBlue1;
    public GameObject ItemDetailSkillBlue2;
    public GameObject ItemDetailSkillBlue3;
    public GameObject ItemDetailSkillGreen1;
    public GameObject ItemDetailSkillGreen2;
    public GameObject ItemDetailSkillGreen3;
    public GameObject ItemDetailSkillRed1;
    public GameObject ItemDetailSkillRed2;
    public GameObject ItemDetailSkillRed3;
    public GameObject ItemDetailSkillGray1;
    public GameObject ItemDetailSkillGray2;
    public GameObject ItemDetailSkillGray3;
    public GameObject ItemDetailRank;
    public GameObject ItemDetailExp;
    public GameObject ItemDetailExpNext;
    public GameObject ItemDetailExpGauge;
    public GameObject ItemDetailIcon;
    public GameObject ItemParameterTop;
    public GameObject ItemParameterPhyAtk;
    public GameObject ItemParameterMagAtk;
    public GameObject ItemParameterPhyDef;
    public GameObject ItemParameterMagDef;
    public GameObject ItemParameterWp;
    public GameObject ItemParameterElement;
    public GameObject ItemSkillTop;
    public GameObject ItemSkillName;
    public GameObject ItemSkillRank;
    public GameObject ItemSkillRate;
    public GameObject ItemSkillDetail;

    private int CardId = -1;
    private int CardLevel = 1;
    private int CardExp;
    private bool ButtonDecide;
    private bool ButtonCancel;
    /// <summary>
    /// Set only by SetDummyParameterDetail and never cleared in this class. While it is true, every
    /// stat refresh writes "?" instead of real values.
    /// </summary>
    private bool IsUseDummy;

    private GameObject SeObject;
    private SoundSe SePlay;

    public void Set(int card_id, int card_level, int card_exp, bool button_decide, bool button_cancel)
    {
        // IDs of 100000 and above, which the icon controllers treat as items, are replaced with
        // card 0, so 100005 shows card 0's data.
        if (card_id >= 100000) card_id = 0;
        CardId = card_id;
        CardLevel = card_level;
        CardExp = card_exp;
        ButtonDecide = button_decide;
        ButtonCancel = button_cancel;
        OpenItemDetail();
    }

    void Start()
    {
        // OpenSkillDetail plays its sound through SePlay, which is looked up here from the object
        // named GameSe.
        SeObject = GameObject.Find("GameSe");
        SePlay = SeObject.GetComponent<SoundSe>();
    }

    void Update()
    {
        // Acts when the primary mouse button is released. Every marker color of a slot maps to the
        // same index, so whichever marker is active opens that slot. A release that hits nothing,
        // or hits any other collider, refreshes the stat panel instead.
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                GameObject gameObject = hit.collider.gameObject;
                if (gameObject == ItemDetailSkillBlue1 || gameObject == ItemDetailSkillGreen1 || gameObject == ItemDetailSkillRed1 || gameObject == ItemDetailSkillGray1)
                {
                    OpenSkillDetail(0);
                    return;
                }
                else if (gameObject == ItemDetailSkillBlue2 || gameObject == ItemDetailSkillGreen2 || gameObject == ItemDetailSkillRed2 || gameObject == ItemDetailSkillGray2)
                {
                    OpenSkillDetail(1);
                    return;
                }
                else if (gameObject == ItemDetailSkillBlue3 || gameObject == ItemDetailSkillGreen3 || gameObject == ItemDetailSkillRed3 || gameObject == ItemDetailSkillGray3)
                {
                    OpenSkillDetail(2);
                    return;
                }
            }
            OpenParameterDetail();
        }
    }

    private void OpenItemDetail()
    {
        ItemParameterTop.SetActive(true);
        ItemSkillTop.SetActive(false);
        // Buttons are only hidden here and never activated. A button hidden by an earlier Set
        // stays hidden when a later Set asks for it.
        if (!ButtonDecide)
        {
            ItemDetailButtonDecide.SetActive(false);
        }
        if (!ButtonCancel)
        {
            ItemDetailButtonCancel.SetActive(false);
        }
        ItemDetailName.GetComponent<TextMesh>().text = CardMaster.GetName(CardId);
        ItemDetailSkill1.GetComponent<TextMesh>().text = CardMaster.GetSkillName(CardId, 0);
        ItemDetailSkill1D.SetActive(false);
        ItemDetailSkill2.GetComponent<TextMesh>().text = CardMaster.GetSkillName(CardId, 1);
        ItemDetailSkill2D.SetActive(false);
        ItemDetailSkill3.GetComponent<TextMesh>().text = CardMaster.GetSkillName(CardId, 2);
        ItemDetailSkill3D.SetActive(false);

        // Each slot's marker color follows the skill's use type: 0 is red, 1 is blue, 2 is green,
        // and anything else is gray. Exactly one of the four markers is left active, so the
        // raycast in Update meets a single marker per slot.
        int useType = SkillMaster.GetUseType(CardMaster.GetSkillId(CardId, 0));
        if (useType == 0)
        {
            ItemDetailSkillRed1.SetActive(true);
            ItemDetailSkillBlue1.SetActive(false);
            ItemDetailSkillGreen1.SetActive(false);
            ItemDetailSkillGray1.SetActive(false);
        }
        else if (useType == 1)
        {
            ItemDetailSkillRed1.SetActive(false);
            ItemDetailSkillBlue1.SetActive(true);
            ItemDetailSkillGreen1.SetActive(false);
            ItemDetailSkillGray1.SetActive(false);
        }
        else if (useType == 2)
        {
            ItemDetailSkillRed1.SetActive(false);
            ItemDetailSkillBlue1.SetActive(false);
            ItemDetailSkillGreen1.SetActive(true);
            ItemDetailSkillGray1.SetActive(false);
        }
        else
        {
            ItemDetailSkillBlue1.SetActive(false);
            ItemDetailSkillGreen1.SetActive(false);
            ItemDetailSkillRed1.SetActive(false);
            ItemDetailSkillGray1.SetActive(true);
        }

        // A skill whose required level exceeds CardLevel is forced to gray, whatever its use type.
        // For example, use type 1 with skill level 5 at CardLevel 3 shows gray rather than blue.
        // Gray markers still open the skill panel when tapped.
        if (CardMaster.GetSkillLevel(CardId, 0) > CardLevel)
        {
            ItemDetailSkillBlue1.SetActive(false);
            ItemDetailSkillGreen1.SetActive(false);
            ItemDetailSkillRed1.SetActive(false);
            ItemDetailSkillGray1.SetActive(true);
        }

        // The second slot repeats the same color and level rules with the index 1 skill.
        useType = SkillMaster.GetUseType(CardMaster.GetSkillId(CardId, 1));
        if (useType == 0)
        {
            ItemDetailSkillRed2.SetActive(true);
            ItemDetailSkillBlue2.SetActive(false);
            ItemDetailSkillGreen2.SetActive(false);
            ItemDetailSkillGray2.SetActive(false);
        }
        else if (useType == 1)
        {
            ItemDetailSkillRed2.SetActive(false);
            ItemDetailSkillBlue2.SetActive(true);
            ItemDetailSkillGreen2.SetActive(false);
            ItemDetailSkillGray2.SetActive(false);
        }
        else if (useType == 2)
        {
            ItemDetailSkillRed2.SetActive(false);
            ItemDetailSkillBlue2.SetActive(false);
            ItemDetailSkillGreen2.SetActive(true);
            ItemDetailSkillGray2.SetActive(false);
        }
        else
        {
            ItemDetailSkillBlue2.SetActive(false);
            ItemDetailSkillGreen2.SetActive(false);
            ItemDetailSkillRed2.SetActive(false);
            ItemDetailSkillGray2.SetActive(true);
        }

        if (CardMaster.GetSkillLevel(CardId, 1) > CardLevel)
        {
            ItemDetailSkillBlue2.SetActive(false);
            ItemDetailSkillGreen2.SetActive(false);
            ItemDetailSkillRed2.SetActive(false);
            ItemDetailSkillGray2.SetActive(true);
        }

        // The third slot follows the same rules with the index 2 skill.
        useType = SkillMaster.GetUseType(CardMaster.GetSkillId(CardId, 2));
        if (useType == 0)
        {
            ItemDetailSkillRed3.SetActive(true);
            ItemDetailSkillBlue3.SetActive(false);
            ItemDetailSkillGreen3.SetActive(false);
            ItemDetailSkillGray3.SetActive(false);
        }
        else if (useType == 1)
        {
            ItemDetailSkillRed3.SetActive(false);
            ItemDetailSkillBlue3.SetActive(true);
            ItemDetailSkillGreen3.SetActive(false);
            ItemDetailSkillGray3.SetActive(false);
        }
        else if (useType == 2)
        {
            ItemDetailSkillRed3.SetActive(false);
            ItemDetailSkillBlue3.SetActive(false);
            ItemDetailSkillGreen3.SetActive(true);
            ItemDetailSkillGray3.SetActive(false);
        }
        else
        {
            ItemDetailSkillBlue3.SetActive(false);
            ItemDetailSkillGreen3.SetActive(false);
            ItemDetailSkillRed3.SetActive(false);
            ItemDetailSkillGray3.SetActive(true);
        }

        if (CardMaster.GetSkillLevel(CardId, 2) > CardLevel)
        {
            ItemDetailSkillBlue3.SetActive(false);
            ItemDetailSkillGreen3.SetActive(false);
            ItemDetailSkillRed3.SetActive(false);
            ItemDetailSkillGray3.SetActive(true);
        }

        // The rank label shows CardLevel, the label named for experience shows the card's maximum
        // level, and the next-experience label stays hidden.
        ItemDetailRank.GetComponent<TextMesh>().text = "" + CardLevel;
        ItemDetailExp.GetComponent<TextMesh>().text = "" + CardMaster.GetMaxLevel(CardId);
        ItemDetailExpNext.SetActive(false);

            int nextLvExp = CardMaster.GetNextExp(CardLevel);
            int thisLvExp = CardMaster.GetNextExp(CardLevel - 1);

            ItemDetailExpNext.SetActive(false);

        // Ends by filling the stat panel, which also sets the icon.
        OpenParameterDetail();
    }

    private void OpenParameterDetail()
    {
        ItemParameterTop.SetActive(true);
        ItemSkillTop.SetActive(false);
        // Stats from CardMaster are truncated by the int cast, so a value such as 123.9 shows as
        // 123. WP is written without a cast.
        if (!IsUseDummy)
        {
            ItemParameterPhyAtk.GetComponent<TextMesh>().text = "" + (int)CardMaster.GetCardPhysicalAttack(CardId, CardLevel);
            ItemParameterMagAtk.GetComponent<TextMesh>().text = "" + (int)CardMaster.GetCardMagicalAttack(CardId, CardLevel);
            ItemParameterPhyDef.GetComponent<TextMesh>().text = "" + (int)CardMaster.GetCardPhysicalDeffence(CardId, CardLevel);
            ItemParameterMagDef.GetComponent<TextMesh>().text = "" + (int)CardMaster.GetCardMagicalDeffence(CardId, CardLevel);
            ItemParameterWp.GetComponent<TextMesh>().text = "" + CardMaster.GetCardWp(CardId);
        }
        else
        {
            // In dummy mode, rank and the maximum-level label are masked again here, because
            // OpenItemDetail has just rewritten them with real values.
            ItemDetailRank.GetComponent<TextMesh>().text = "?";
            ItemDetailExp.GetComponent<TextMesh>().text = "?";
            ItemParameterPhyAtk.GetComponent<TextMesh>().text = "?";
            ItemParameterMagAtk.GetComponent<TextMesh>().text = "?";
            ItemParameterPhyDef.GetComponent<TextMesh>().text = "?";
            ItemParameterMagDef.GetComponent<TextMesh>().text = "?";
            ItemParameterWp.GetComponent<TextMesh>().text = "?";
        }

        // The element label is filled in both modes, indexing Const.ElementName by the card's
        // element type. The icon is reloaded on every call, and that includes every mouse release
        // outside a skill marker.
        ItemParameterElement.GetComponent<TextMesh>().text = "" + Const.ElementName[CardMaster.GetCardElementType(CardId)];
        IconController icon = ItemDetailIcon.GetComponent<IconController>();
        icon.Set(CardId);
    }

    private void OpenSkillDetail(int index)
    {
        // A negative skill ID marks an empty slot, and tapping it falls back to the stat panel.
        if (CardMaster.GetSkillId(CardId, index) < 0)
        {
            OpenParameterDetail();
            return;
        }
        ItemParameterTop.SetActive(false);
        ItemSkillTop.SetActive(true);
        ItemSkillRank.GetComponent<TextMesh>().text = "" + CardMaster.GetSkillLevel(CardId, index);
        ItemSkillRate.GetComponent<TextMesh>().text = "" + CardMaster.GetSkillRate(CardId, index);
        // Sound 9 plays only when the detail text changes. Tapping the slot already shown is
        // silent, while switching to another slot's skill plays it. The comparison has to happen
        // before the text is overwritten.
        if (ItemSkillDetail.GetComponent<TextMesh>().text != "" + CardMaster.GetSkillDetail(CardId, index))
        {
            SePlay.Play(9);
        }
        ItemSkillDetail.GetComponent<TextMesh>().text = "" + CardMaster.GetSkillDetail(CardId, index);
    }

    private void Clear()
    {
        IconController icon = ItemDetailIcon.GetComponent<IconController>();
        icon.unsetTexture();
    }

    /// <summary>
    /// Masks rank, level and stats with "?" and grays all three skill markers, but keeps the skill
    /// names and the element. The flag makes later OpenParameterDetail calls keep the mask. A later
    /// Set recolors the markers by use type while the stats stay masked.
    /// </summary>
    public void SetDummyParameterDetail()
    {
        IsUseDummy = true;
        ItemDetailRank.GetComponent<TextMesh>().text = "?";
        ItemDetailExp.GetComponent<TextMesh>().text = "?";
        ItemParameterPhyAtk.GetComponent<TextMesh>().text = "?";
        ItemParameterMagAtk.GetComponent<TextMesh>().text = "?";
        ItemParameterPhyDef.GetComponent<TextMesh>().text = "?";
        ItemParameterMagDef.GetComponent<TextMesh>().text = "?";
        ItemParameterWp.GetComponent<TextMesh>().text = "?";
        ItemParameterElement.GetComponent<TextMesh>().text = "" + Const.ElementName[CardMaster.GetCardElementType(CardId)];

        ItemDetailSkillRed1.SetActive(false);
        ItemDetailSkillBlue1.SetActive(false);
        ItemDetailSkillGreen1.SetActive(false);
        ItemDetailSkillGray1.SetActive(true);
        ItemDetailSkillRed2.SetActive(false);
        ItemDetailSkillBlue2.SetActive(false);
        ItemDetailSkillGreen2.SetActive(false);
        ItemDetailSkillGray2.SetActive(true);
        ItemDetailSkillRed3.SetActive(false);
        ItemDetailSkillBlue3.SetActive(false);
        ItemDetailSkillGreen3.SetActive(false);
        ItemDetailSkillGray3.SetActive(true);
    }
}
