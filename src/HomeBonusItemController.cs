/*
 * Fills one bonus row. Ids of 100000 and above use the item icon, and lower ids use a card icon
 * built from card master data; both cases then show the count and the description.
 */
using UnityEngine;

public class HomeBonusItemController : MonoBehaviour
{
	[SerializeField] CardIconController	iCardIconCtrl;
	[SerializeField] EtcIconController	iEtcIconCtrl;
	[SerializeField] UILabel			iTxtNum;
	[SerializeField] UILabel			iTxtDesc;

	public void Setup( THomeBonus bonus )
	{
		if( bonus.Id >= 100000 )
		{
			iEtcIconCtrl.gameObject.SetActive(true);
			iCardIconCtrl.gameObject.SetActive(false);
			iEtcIconCtrl.SetItemId( bonus.Id );
		}
		else
		{
			iEtcIconCtrl.gameObject.SetActive(false);
			iCardIconCtrl.gameObject.SetActive(true);

			// TCard構造体を自作
			TCard card = new TCard();
			card.Index = 0;
			card.Id = bonus.Id;
			card.Rare = CardMaster.GetRare(bonus.Id); // 表記上はカードのレアリティ
			card.Rank = bonus.Rank;
			card.Exp = 0;
			card.Equip = 100000;
			card.IsNew = 0;
			card.Element = CardMaster.GetCardElementType(bonus.Id);
			card.TexPath = CardMaster.GetIcon(bonus.Id);

			iCardIconCtrl.SetCard( card, false );
			// The rank is visible only for a positive rank, so a rank of 0 hides it.
			iCardIconCtrl.SetRankVisible( bonus.Rank>0 );
		}

		iTxtNum.text = "x"+bonus.Num;
		iTxtDesc.text = bonus.Desc;
		return;
	}
}
