using UnityEngine;

/// <summary>
/// A card's icon on the NGUI screens: picture and rarity frame through IconController, plus the
/// equip mark, the rank and the new mark. Both marks are shown until a Set...Visible hides them.
/// </summary>
public class CardIconController : MonoBehaviour
{
	public IconController Icon;
	public GameObject EquipMark;
	public UILabel LabelRank;
	public GameObject NewMark;

	private TCard Card;
	private bool IsEquip = false;
	private bool IsEquipVisible = true;
	private bool IsRankVisible = true;

	public void SetCard(TCard card, bool isEquip = false)
	{
		Card = card;
		IsEquip = isEquip;
		Icon.Set(card.Id);
		LabelRank.text = card.Rank.ToString();
		NewMark.SetActive(card.IsNew != 0);
		ApplyMarks();
	}

	public TCard GetCard()
	{
		return Card;
	}

	public void SetEquipAndRankVisible(bool visible)
	{
		IsEquipVisible = visible;
		IsRankVisible = visible;
		ApplyMarks();
	}

	public void SetEquipVisible(bool visible)
	{
		IsEquipVisible = visible;
		ApplyMarks();
	}

	public void SetRankVisible(bool visible)
	{
		IsRankVisible = visible;
		ApplyMarks();
	}

	private void ApplyMarks()
	{
		EquipMark.SetActive(IsEquip && IsEquipVisible);
		LabelRank.gameObject.SetActive(IsRankVisible);
	}
}
