using UnityEngine;

/// <summary>
/// The icon of an item reward (ids from 100000): the item picture through IconController, or the
/// mark of a currency (gem, gold, coin), which has no row in the item master.
/// </summary>
public class EtcIconController : MonoBehaviour
{
	public IconController Icon;
	public GameObject GemMark;
	public GameObject GoldMark;
	public GameObject CoinMark;

	public void SetItemId(int itemId)
	{
		bool isCurrency = itemId >= Const.ITEM_GEM2;
		Icon.gameObject.SetActive(!isCurrency);
		if (!isCurrency) {
			Icon.Set(itemId);
		}
		GemMark.SetActive(itemId == Const.ITEM_GEM2);
		GoldMark.SetActive(itemId == Const.ITEM_GOLD);
		CoinMark.SetActive(itemId == Const.ITEM_COIN);
	}
}
