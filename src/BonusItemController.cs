/*
 * Shows one icon for an id. Ids from 100000 up load an item texture by ItemMaster file name, ids 0
 * to 99999 load a card icon plus an equip-type overlay, and negative ids do nothing. Update loads
 * whenever CardId is non-negative and then resets it to -1, so a Set call is followed by one more
 * load on the next frame.
 */
using UnityEngine;

public class BonusItemController : MonoBehaviour 
{
	public GameObject IconFrame;
	public GameObject IconImage;
	public GameObject IconParts;

	/// <summary>
	/// -1 means no load is pending for Update.
	/// </summary>
	public int CardId = -1;

	public void Clear()
	{
		IconImage.SetActive(false);
		IconParts.SetActive(false);
	}

	// @param カードID
	public void Set(int card_id)
	{
		CardId = card_id;
		if (card_id >= 100000) {
			SetItemTexture();
		}
		else if (card_id >= 0) {
			SetTexture();
		}
	}

	void Update() 
	{
		if (CardId >= 100000) {
			SetItemTexture();
			CardId = -1;
		}
		else if (CardId >= 0) {
			SetTexture();
			CardId = -1;
		}
	}

	private void SetItemTexture()
	{
		IconImage.SetActive(false);
		IconParts.SetActive(false);

		string file_name = ItemMaster.GetFileName(CardId);

		// 初回ロード時に対応
		AssetBundleManager.LoadLocalAsset(file_name, false, (asset,url) =>
		{
			// The texture arrives in the callback, possibly later; IconImage stays hidden until
			// then.
			IconImage.renderer.material.mainTexture = asset as Texture2D;	
			IconImage.SetActive(true);
		});
	}
	
	private void SetTexture() 
	{
		IconImage.SetActive(false);
		IconParts.SetActive(false);

		// 装備アイコンを先につける
		SetItemParts(CardId);

		string icon_name = CardMaster.GetIcon(CardId);

		// 初回ロード時に対応
		AssetBundleManager.LoadLocalAsset(icon_name, false, (asset,url) =>
		{
			IconImage.renderer.material.mainTexture = asset as Texture2D;
			IconImage.SetActive(true);
		});
	}

	private void SetItemParts(int card_id)
	{
		// An equip type outside 0 to 5 leaves IconParts visible with its previous texture.
		IconParts.SetActive(true);

		int equip_type = CardMaster.GetEquipType(card_id);
		Debug.Log(card_id + "," + equip_type);

		/* 装備タイプ */ 
		/* 0:剣 */
		/* 1:鎧 */
		/* 2:盾 */
		/* 3:杖 */
		/* 4:書 */
		/* 5:兜 */

		switch (equip_type)	{
		case 0:
			IconParts.renderer.material.mainTexture = Resources.Load("images/12_03_01") as Texture;
			break;
		case 1:
			IconParts.renderer.material.mainTexture = Resources.Load("images/12_03_04") as Texture;
			break;
		case 2:
			IconParts.renderer.material.mainTexture = Resources.Load("images/12_03_05") as Texture;
			break;
		case 3:
			IconParts.renderer.material.mainTexture = Resources.Load("images/12_03_03") as Texture;
			break;
		case 4:
			IconParts.renderer.material.mainTexture = Resources.Load("images/12_03_02") as Texture;
			break;
		case 5:
			IconParts.renderer.material.mainTexture = Resources.Load("images/12_03_06") as Texture;
			break;
		}
	}

}
