/*
 * Builds an icon GameObject for one item or card from the IconItem prefab and lets callers place,
 * parent and restyle it. The constructor instantiates the prefab, finds its icon, Parts and seven
 * frame children, then calls setItem. That shows the frame for the rarity and the part image for
 * the equipment type, and loads the icon image. If the prefab cannot be loaded, the fields stay
 * null and the other methods throw.
 */
using UnityEngine;
using System.Collections;

public class ItemIcon{
	private int				ItemID;
	private GameObject		mainObject;
	private GameObject		selfIcon;
	private GameObject		selfParts;
	private Hashtable		FrameObject;

	public ItemIcon(int _itemID) {
		Debug.Log(">>>CreateItemIcon!!");
		GameObject ObjCardPrefab = Resources.Load("Prefabs/IconItem",typeof(GameObject)) as GameObject;
		if(ObjCardPrefab == null){
			return;
		}
		
		Debug.Log(">>>CreateItemIcon!!");
		mainObject = (GameObject)GameObject.Instantiate(ObjCardPrefab);
		if(mainObject != null) {
			Debug.Log(">>>CreateItemIcon!!");

			mainObject.AddComponent<ImageLoadComponent>();

			selfIcon	    = mainObject.transform.Find("icon").gameObject;
			selfParts	    = mainObject.transform.Find("Parts").gameObject;
			FrameObject		= new Hashtable();
			for(int cnt = 0 ; cnt <= 6 ; cnt ++ ){
				FrameObject["frame_" + cnt]= mainObject.transform.Find("frame_" + cnt).gameObject;
			}

			setItem(_itemID);
		}
	}
	
	public void serParent(GameObject parent){
		mainObject.transform.parent	= parent.transform;
		mainObject.SetActive(true);
	}
	/// <summary>
	/// Uses local position when parented, as after serParent, and world position otherwise;
	/// setRotation follows the same rule.
	/// </summary>
	public void setPos(Vector3 pos){
		if( mainObject.transform.parent )	{
			mainObject.transform.localPosition	= pos;
		}else{
			mainObject.transform.position		= pos;
		}
	}

	public void setScale(Vector3 scale){
		mainObject.transform.localScale		= scale;
	}

	public void setRotation(Quaternion rol){
		if( mainObject.transform.parent )	{
			mainObject.transform.localRotation	= rol;
		}else{
			mainObject.transform.rotation		= rol;
		}
	}

	public void setItem(int _itemID) {
		ItemID = _itemID;
		int rare = CardMaster.GetRare(ItemID);
		setItemRare(rare);
		SetItemParts(ItemID);
		string fileName = string.Empty;
		// A rarity of -1 is treated as a plain item whose file name comes from ItemMaster; any
		// other value takes the card icon.
		if( rare == -1){
			fileName = ItemMaster.GetFileName(ItemID);
		}else{
			fileName = CardMaster.GetIcon(ItemID);
		}
		mainObject.GetComponent<ImageLoadComponent>().Set(selfIcon, fileName);
	}

	private void setItemRare(int _rare) {
		Debug.Log(">>>setItemRare");
		for(int cnt = 0 ; cnt <= 6 ; cnt ++ ){
			GameObject obj = FrameObject["frame_" + cnt] as GameObject;
			// Frame index is rarity + 1: rarity -1 shows frame_0, rarity 5 shows frame_6, and a
			// rarity outside -1–5 hides all frames.
			if( _rare + 1 == cnt) {
				obj.SetActive(true);
			} else {
				obj.SetActive(false);
			}
		}
	}

	private void SetItemParts(int _card_id) {
		selfParts.SetActive(true);
		int type		= CardMaster.GetEquipType(_card_id);
		// Equipment types 0–5 each get their own part texture; any other type hides the Parts
		// object.
		switch(type){
		case 0:
			(selfParts.renderer.material.mainTexture) = Resources.Load("images/12_03_01") as Texture;
			break;
		case 1:
			(selfParts.renderer.material.mainTexture) = Resources.Load("images/12_03_04") as Texture;
			break;
		case 2:
			(selfParts.renderer.material.mainTexture) = Resources.Load("images/12_03_05") as Texture;
			break;
		case 3:
			(selfParts.renderer.material.mainTexture) = Resources.Load("images/12_03_03") as Texture;
			break;
		case 4:
			(selfParts.renderer.material.mainTexture) = Resources.Load("images/12_03_02") as Texture;
			break;
		case 5:
			(selfParts.renderer.material.mainTexture) = Resources.Load("images/12_03_06") as Texture;
			break;
		default:
			selfParts.SetActive(false);
			break;
		}
	}

	public void InactiveSelfActiceFlame() {
		for(int cnt = 0 ; cnt <= 6 ; cnt ++ ){
			GameObject obj = FrameObject["frame_" + cnt] as GameObject;
			obj.SetActive(false);
		}
	}
}
