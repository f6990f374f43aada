/*
 * Shows a card or item icon on a set of child objects: one image, six rarity frames and an
 * equipment-type marker. Set sends ids of 100000 and up to the item path, other non-negative ids
 * to the card path, and negative ids only hide the image. The card path skips reloading when the
 * id matches the cached CardId_Bak, but reapplies the rarity frame on every call. Reset clears
 * that cache to force a reload. Textures are assigned in callbacks passed to
 * AssetBundleManager.LoadLocalAsset.
 */
using System;
using UnityEngine;

public class IconController : MonoBehaviour
{
	public GameObject IconImage;
	public GameObject IconFrameBronze;
	public GameObject IconFrameSilver;
	public GameObject IconFrameGold;
	public GameObject IconFramePlatinum;
	public GameObject IconFrameSuper;
	public GameObject IconFrameSSuper;
	public GameObject IconParts;

	/// <summary>
	/// Id of the last card whose load was started; -1 means none, so the next card id always
	/// reloads.
	/// </summary>
	private int CardId_Bak = -1;
	private int CardId = -1;

	/// <summary>
	/// Leaves CardId_Bak alone. Call Reset as well if the same card must reappear after Clear,
	/// because Set only re-shows the image and marker when the id differs from the cache.
	/// </summary>
	public void Clear()
	{
		this.IconImage.SetActive(false);
		this.IconFrameBronze.SetActive(false);
		this.IconFrameSilver.SetActive(false);
		this.IconFrameGold.SetActive(false);
		this.IconFramePlatinum.SetActive(false);
		this.IconFrameSuper.SetActive(false);
		this.IconFrameSSuper.SetActive(false);
		this.IconParts.SetActive(false);
	}

	public void Reset()
	{
		this.CardId_Bak = -1;
	}

	public void Set(int card_id)
	{	
		this.CardId = card_id;
		// Item and negative ids clear the cache, so Set(5), Set(100001), Set(5) loads card 5
		// twice, while Set(5), Set(5) loads it once.
		if (card_id >= 100000 || card_id < 0) this.CardId_Bak = -1;
		if(card_id >= 100000) this.SetItemTexture();
		else if (card_id >= 0) this.SetTexture();
		else this.IconImage.SetActive(false);
	}

	void Update ()
	{
	}

	/// <summary>
	/// Items reload on every call, after Set has forgotten CardId_Bak, and keep every frame and the parts
	/// marker hidden.
	/// </summary>
	private void SetItemTexture()
	{
		this.IconImage.SetActive(false);
		this.IconFrameBronze.SetActive(false);
		this.IconFrameSilver.SetActive(false);
		this.IconFrameGold.SetActive(false);
		this.IconFramePlatinum.SetActive(false);
		this.IconFrameSuper.SetActive(false);
		this.IconFrameSSuper.SetActive(false);
		this.IconParts.SetActive(false);

		// Item ids are resolved through ItemMaster, not CardMaster, and no rarity frame or marker
		// is applied.
		string FileName = ItemMaster.GetFileName(CardId);
		global::AssetBundleManager.LoadLocalAsset(FileName, false
													 ,delegate(UnityEngine.Object asset, string url){
														this.IconImage.renderer.material.mainTexture = (asset as Texture2D) as Texture;
														this.IconImage.SetActive(true);
													});
	}

	private void SetTexture()
	{
		// A matching id skips the hide, the marker and the load, keeping the current texture.
		if (this.CardId_Bak != this.CardId) 
		{
			// The cache is updated before the load callback runs, so a repeated Set during loading
			// does not start a second load.
			this.CardId_Bak = this.CardId;
			this.IconImage.SetActive(false);
			this.IconFrameBronze.SetActive(false);
			this.IconFrameSilver.SetActive(false);
			this.IconFrameGold.SetActive(false);
			this.IconFramePlatinum.SetActive(false);
			this.IconFrameSuper.SetActive(false);
			this.IconFrameSSuper.SetActive(false);
			this.IconParts.SetActive(false);

			string FileName = CardMaster.GetIcon(CardId);

			// Runs before the load so the marker is visible while the image is still hidden.
			SetItemParts(CardId);

			global::AssetBundleManager.LoadLocalAsset(FileName, false
														 ,delegate(UnityEngine.Object asset, string url){
															try{
																this.IconImage.SetActive(true);
																this.IconImage.renderer.material.mainTexture = (asset as Texture2D) as Texture;
															}catch{}
														});
		}

		// Runs on every card Set, even when the load was skipped, so the frame follows the current
		// rarity data.
		int rare = CardMaster.GetRare (CardId);
		SetItemFrame (rare);
	}

	/// <summary>
	/// Only the texture is cleared. CardId_Bak is kept, so a Set with the same card id will not
	/// reload it.
	/// </summary>
	public void unsetTexture(){
		this.IconImage.renderer.material.mainTexture = null;
	}

	/// <summary>
	/// Each listed rarity turns exactly one frame on and the other five off. Any other value leaves
	/// the frames as they were, which after a fresh load means all hidden.
	/// </summary>
	private void SetItemFrame(int rare)
	{

		switch(rare)
		{
		case (int)Rarelity.R:
			this.IconFrameBronze.SetActive(true);
			this.IconFrameSilver.SetActive(false);
			this.IconFrameGold.SetActive(false);
			this.IconFramePlatinum.SetActive(false);
			this.IconFrameSuper.SetActive(false);
			this.IconFrameSSuper.SetActive(false);
			break;
		case (int)Rarelity.SR:
			this.IconFrameBronze.SetActive(false);
			this.IconFrameSilver.SetActive(true);
			this.IconFrameGold.SetActive(false);
			this.IconFramePlatinum.SetActive(false);
			this.IconFrameSuper.SetActive(false);
			this.IconFrameSSuper.SetActive(false);
			break;
		case (int)Rarelity.SSR:
			this.IconFrameBronze.SetActive(false);
			this.IconFrameSilver.SetActive(false);
			this.IconFrameGold.SetActive(true);
			this.IconFramePlatinum.SetActive(false);
			this.IconFrameSuper.SetActive(false);
			this.IconFrameSSuper.SetActive(false);
			break;
		case (int)Rarelity.XR:
			this.IconFrameBronze.SetActive(false);
			this.IconFrameSilver.SetActive(false);
			this.IconFrameGold.SetActive(false);
			this.IconFramePlatinum.SetActive(true);
			this.IconFrameSuper.SetActive(false);
			this.IconFrameSSuper.SetActive(false);
			break;
		case (int)Rarelity.UR:
			this.IconFrameBronze.SetActive(false);
			this.IconFrameSilver.SetActive(false);
			this.IconFrameGold.SetActive(false);
			this.IconFramePlatinum.SetActive(false);
			this.IconFrameSuper.SetActive(true);
			this.IconFrameSSuper.SetActive(false);
			break;
		case (int)Rarelity.SEC:
			this.IconFrameBronze.SetActive(false);
			this.IconFrameSilver.SetActive(false);
			this.IconFrameGold.SetActive(false);
			this.IconFramePlatinum.SetActive(false);
			this.IconFrameSuper.SetActive(false);
			this.IconFrameSSuper.SetActive(true);
			break;
		}
	}	

	/// <summary>
	/// The marker is made visible first. An equip type not listed keeps whatever texture the marker
	/// already had.
	/// </summary>
	private void SetItemParts(int card_id)
	{
		this.IconParts.SetActive(true);

		int equip_type = CardMaster.GetEquipType(card_id);
		Debug.Log(card_id + "," + equip_type);
		switch(equip_type)
		{
		case (int)EquipType.Sword:
			this.IconParts.renderer.material.mainTexture = Resources.Load("images/12_03_01") as Texture;
			break;
		case (int)EquipType.Lance:
			this.IconParts.renderer.material.mainTexture = Resources.Load("images/12_03_04") as Texture;
			break;
		case (int)EquipType.Axe:
			this.IconParts.renderer.material.mainTexture = Resources.Load("images/12_03_05") as Texture;
			break;
		case (int)EquipType.Bow:
			this.IconParts.renderer.material.mainTexture = Resources.Load("images/12_03_03") as Texture;
			break;
		case (int)EquipType.Rod:
			this.IconParts.renderer.material.mainTexture = Resources.Load("images/12_03_02") as Texture;
			break;
		case (int)EquipType.Staff:
			this.IconParts.renderer.material.mainTexture = Resources.Load("images/12_03_06") as Texture;
			break;
		}
	}
}
