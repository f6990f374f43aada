/*
 * Instantiates the "Prefabs/getItemWindow" prefab and shows an item-get popup for one item code.
 * The popup has a rarity frame and effect, an equip-part badge, and either an orb or an icon
 * image, with open and close animations. The constructor finds child objects by path and stores
 * them in dictionaries keyed by the static name tables, then calls setItem. Every later method
 * reads those dictionaries, so it depends on a successful construction. Codes of 110000 or more
 * skip the window contents and its animation, leaving only the congratulation effect. openFlag is
 * set by openAnimation and cleared by closeAnimation or setMainActive(false).
 */
using System.Collections.Generic;
using UnityEngine;

public class GetItemWindow
{


	private GameObject mainObject;
	private Dictionary<string, GameObject> Common;
	private GameObject windowObject;
	private Dictionary<string, GameObject> windowCommon;
	private Dictionary<string, GameObject> Effect;

	private Dictionary<string, GameObject> Frame;

	private Dictionary<string, GameObject> Orbs;
	private GameObject selfFrame;
	private GameObject selfEffect;
	private int itemCode;
	private bool openFlag;
	private Vector3 iconScale;
	/// <summary>
	/// Children of the prefab root. "Window" is handled apart from the others, and its own children
	/// are taken from GetItemWindowItems.
	/// </summary>
	private static readonly string[] GetItemWindwParts = { "BlackOut", "Effect_Cong", "Window" };
	private static readonly string[] GetItemWindowItems = { "Effect", "Frame", "Icon", "Parts", "Orbs" };
	/// <summary>
	/// Rarity effects, indexed by rarity minus one in setItemRare.
	/// </summary>
	private static readonly string[] GetItemWindwEffect = { "Silver", "Gold", "Platinum", "Super", "SSuper" };
	/// <summary>
	/// Rarity frames, indexed by rarity plus one in setItemRare.
	/// </summary>
	private static readonly string[] GetItemWindwFrame = { "00", "01", "02", "03", "04", "05", "06" };
	/// <summary>
	/// setItem picks an entry by itemCode - 100100, so this order maps codes 100100..100109 to orb
	/// objects.
	/// </summary>
	private static readonly string[] GetItemWindwOrbs = { "07_02_01_icon_ob_05", "07_02_01_icon_ob_01", "07_02_01_icon_ob_02", "07_02_01_icon_ob_03", "07_02_01_icon_ob_04", "07_02_01_icon_ob_10", "07_02_01_icon_ob_06", "07_02_01_icon_ob_07", "07_02_01_icon_ob_08", "07_02_01_icon_ob_09" };

	public GetItemWindow(int _itemCode)
	{
		Debug.Log(">>>Create 【 GetItemWindow 】ItemCode:" + _itemCode);

		GameObject reslourceObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/getItemWindow"));
		// On this path every field stays unset and setItem is not called.
		if (reslourceObject == null)
		{
			Debug.Log(">>>Error!! -CreateInstans");
			Debug.Log(">>>Failure 【 GetItemWindow 】ItemCode:" + _itemCode);
			return;
		}

		mainObject = reslourceObject;

		itemCode = _itemCode;
		Common = new Dictionary<string, GameObject>();
		Effect = new Dictionary<string, GameObject>();
		Frame = new Dictionary<string, GameObject>();
		Orbs = new Dictionary<string, GameObject>();

		windowCommon = new Dictionary<string, GameObject>();
		openFlag = false;

		string labelStr;
		string gameObjectKey;
		for (int i = 0; i < GetItemWindwParts.Length; ++i)
		{

			labelStr = GetItemWindwParts[i];

			if (labelStr != "Window")
			{
				Common[labelStr] = reslourceObject.transform.Find(labelStr).gameObject;
				GameObject buf = Common[labelStr];
				if (buf)
				{
					buf.SetActive(true);
				}
			}
			else
			{
				labelStr = GetItemWindwParts[i];
				windowObject = reslourceObject.transform.Find(labelStr).gameObject;
				if (windowObject == null)
				{
					continue;
				}
				windowObject.SetActive(true);
				// Effect, Frame and Orbs are groups: each named child goes into its own
				// dictionary. Icon and Parts go into windowCommon and are activated.
				for (int j = 0; j < GetItemWindowItems.Length; ++j)
				{
					labelStr = GetItemWindowItems[j];
					if (labelStr == "Effect")
					{
						for (int k = 0; k < GetItemWindwEffect.Length; ++k)
						{
							gameObjectKey = GetItemWindwEffect[k];
							Effect[gameObjectKey] = windowObject.transform.Find(labelStr + "/" + gameObjectKey).gameObject;
						}
					}
					else if (labelStr == "Frame")
					{
						for (int k = 0; k < GetItemWindwFrame.Length; ++k)
						{
							gameObjectKey = GetItemWindwFrame[k];
							Frame[gameObjectKey] = windowObject.transform.Find(labelStr + "/" + gameObjectKey).gameObject;
						}
					}
					else if (labelStr == "Orbs")
					{
						for (int k = 0; k < GetItemWindwOrbs.Length; ++k)
						{
							gameObjectKey = GetItemWindwOrbs[k];
							Orbs[gameObjectKey] = windowObject.transform.Find(labelStr + "/" + gameObjectKey).gameObject;
						}
					}
					else
					{
						gameObjectKey = labelStr;
						windowCommon[gameObjectKey] = windowObject.transform.Find(gameObjectKey).gameObject;
						GameObject buf = windowCommon[gameObjectKey];
						buf.SetActive(true);
					}
				}
			}

		}
		// The prefab's icon scale is kept so that setItem can restore it after shrinking the icon
		// for some codes.
		iconScale = windowCommon["Icon"].transform.localScale;
		setItem(_itemCode);
	}

	/// <summary>
	/// Activates only the frame at index rare+1 and the effect at index rare-1, and turns the rest
	/// off. Example: rare 2 shows frame "03" and effect "Gold". Rare -1 shows frame "00" and rare 0
	/// shows frame "01", with no effect in either case. When no effect matches, selfEffect keeps
	/// whatever it held before.
	/// </summary>
	private void setItemRare(int _rare)
	{
		Debug.Log(">>>setItemRare");


		for (int i = 0; i < GetItemWindwFrame.Length; ++i)
		{
			GameObject buf = Frame[GetItemWindwFrame[i]];
			if (_rare + 1 == i)
			{
				buf.SetActive(true);
				selfFrame = buf;
			}
			else
			{
				buf.SetActive(false);
			}
		}
		for (int i = 0; i < GetItemWindwEffect.Length; ++i)
		{
			GameObject buf = Effect[GetItemWindwEffect[i]];
			if (_rare - 1 == i)
			{
				buf.SetActive(true);
				selfEffect = buf;
			}
			else
			{
				buf.SetActive(false);
			}
		}

	}

	/// <summary>
	/// Equip types 0..5 each get a texture on the Parts object. Any other type hides Parts.
	/// </summary>
	private void SetItemParts(int _card_id)
	{
		GameObject target = windowCommon["Parts"];
		target.SetActive(true);
		int partsType = CardMaster.GetEquipType(_card_id);

		if (partsType == 0)
		{
			target.renderer.material.mainTexture = Resources.Load("images/12_03_01") as Texture;

		}
		else if (partsType == 1)
		{
			target.renderer.material.mainTexture = Resources.Load("images/12_03_04") as Texture;

		}
		else if (partsType == 2)
		{
			target.renderer.material.mainTexture = Resources.Load("images/12_03_05") as Texture;

		}
		else if (partsType == 3)
		{
			target.renderer.material.mainTexture = Resources.Load("images/12_03_03") as Texture;
		}
		else if (partsType == 4)
		{
			target.renderer.material.mainTexture = Resources.Load("images/12_03_02") as Texture;
		}
		else if (partsType == 5)
		{
			target.renderer.material.mainTexture = Resources.Load("images/12_03_06") as Texture;

		}
		else
		{
			target.SetActive(false);
		}
	}

	/// <summary>
	/// Activates the root first. For codes of 110000 or more it only hides the rarity effects and
	/// returns, so frame, orbs and icon stay as an earlier call left them.
	/// </summary>
	public void setItem(int _itemCode)
	{
		setMainActive(true);
		Debug.Log(">>>SetItem:" + _itemCode);

		itemCode = _itemCode;
		if (_itemCode >= 110000)
		{

			for (int i = 0; i < GetItemWindwEffect.Length; ++i)
			{
				GameObject buf = Effect[GetItemWindwEffect[i]];
				buf.SetActive(false);
			}

			return;
		}

		// The rarity drives the frame and effect, and it also picks the icon source below: -1
		// reads the file name from ItemMaster, anything else reads the icon from CardMaster.
		int rare = CardMaster.GetRare(_itemCode);
		setItemRare(rare);

		SetItemParts(_itemCode);
		//オーブセット
		GameObject subBuf;
		// All orbs are hidden first, so at most one is visible afterwards.
		for (int i = 0; i < GetItemWindwOrbs.Length; ++i)
		{
			subBuf = Orbs[GetItemWindwOrbs[i]];
			subBuf.SetActive(false);
		}
		// Example: 100103 gives index 3, which is "07_02_01_icon_ob_03". The icon is then hidden
		// and no image is loaded.
		if (_itemCode >= 100100 && _itemCode <= 100109)
		{

			subBuf = Orbs[GetItemWindwOrbs[_itemCode - 100100]];
			subBuf.SetActive(true);

			subBuf = windowCommon["Icon"];
			subBuf.SetActive(false);
			return;
		}

		// Codes 100000–100004 draw the icon at half scale. Other codes restore the original scale.
		if (_itemCode >= 100000 && _itemCode <= 100004)
		{


			subBuf = windowCommon["Icon"];
			subBuf.SetActive(true);
			subBuf.transform.SetLocalScale(0.5f, 0.5f, 0.5f);
		}
		else
		{
			subBuf = windowCommon["Icon"];
			subBuf.SetActive(true);
			subBuf.transform.localScale = iconScale;
		}


		string fileName = string.Empty;
		if (rare == -1)
		{
			fileName = ItemMaster.GetFileName(_itemCode);
		}
		else
		{
			fileName = CardMaster.GetIcon(_itemCode);
		}

		// The loader component is added to windowObject once and reused by later setItem calls.
		if (windowObject.GetComponent<ImageLoadComponent>() == null)
		{
			windowObject.AddComponent<ImageLoadComponent>();
		}
		windowObject.GetComponent<ImageLoadComponent>().Set(windowCommon["Icon"], fileName);



	}

	public void openAnimation()
	{
		openAnimation(true);
	}
	/// <summary>
	/// For codes below 110000, rewinds Item_Get to time 0 at speed 1 and plays it. For other codes
	/// it hides the window. The flash and cong animations under Effect_Cong restart from time 0.
	/// </summary>
	public void openAnimation(bool use_cong)
	{
		Animation anime = null;
		if (itemCode < 110000)
		{
			windowObject.SetActive(true);
			anime = windowObject.GetComponent<Animation>();

			anime["Item_Get"].speed = 1.0f;
			anime["Item_Get"].time = 0.0f;

		}
		else
		{
			windowObject.SetActive(false);
		}

		GameObject buf = Common["Effect_Cong"];

		GameObject flash = buf.transform.Find("flash").gameObject;
		GameObject cong = buf.transform.Find("cong").gameObject;
		Animation flasha = flash.GetComponent<Animation>();

		// With use_cong false, Effect_Cong is deactivated; a later call with true activates it again.
		if (use_cong)
		{
			buf.SetActive(true);
			flasha["Effect_congra_flash"].time = 0.0f;
			flasha.Play("Effect_congra_flash");

			flasha = cong.GetComponent<Animation>();
			flasha["Effect_congratulations"].time = 0.0f;
			flasha.Play("Effect_congratulations");
		}
		else
		{
			buf.SetActive(false);
		}



		if (anime != null)
		{
			anime.Play("Item_Get");
		}

		openFlag = true;
	}

	/// <summary>
	/// Plays Item_Get backwards from its end (speed -1, time set to its length), so the open
	/// animation runs in reverse. For codes of 110000 or more nothing plays and only the flag is
	/// cleared.
	/// </summary>
	public void closeAnimation()
	{
		if (itemCode < 110000)
		{
			Animation anime = windowObject.GetComponent<Animation>();

			anime["Item_Get"].speed = -1.0f;
			anime["Item_Get"].time = anime["Item_Get"].length;
			anime.Play("Item_Get");
		}


		openFlag = false;
	}

	/// <summary>
	/// The rarity effect is hidden whatever the flag is; setRareEffect can show it again.
	/// </summary>
	public void setBlackOut(bool _flag)
	{
		GameObject buf = Common["BlackOut"];
		buf.SetActive(_flag);
		if (selfEffect)
		{
			selfEffect.SetActive(false);
		}
	}
	public void setRareEffect(bool _flag)
	{
		if (selfEffect)
		{
			selfEffect.SetActive(_flag);
		}

	}

	public void setMainActive(bool _flag)
	{
		// mainObject is unset when construction failed, so this check lets the call do nothing in
		// that case.
		if (mainObject)
		{
			mainObject.SetActive(_flag);

		}

		if (!_flag)
		{
			openFlag = false;
		}
	}

	public GameObject GetMainObject()
	{
		return mainObject;
	}
	public bool getOpenFlag()
	{
		return openFlag;
	}
}
