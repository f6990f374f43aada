/*
 * Dresses a layered, textured character model from equipment card ids. Each body part GameObject
 * gets a texture loaded through AssetBundleManager, and CardMaster resolves card ids to file
 * names. Both Set overloads go through _Set, which first destroys effect objects from the previous
 * outfit, then starts one load per part, and finally asks Effect to attach equipment effects while
 * filling the five effect lists. Those lists are the shared state that SetEffectActive,
 * DestroyEffect and Release act on. Textures are applied in load callbacks, and the pc root is
 * activated when the weapon texture arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharaEquipController : MonoBehaviour {
	public GameObject pc;
	public GameObject face;
	public GameObject hair;
	public GameObject head;
	public GameObject helmet;
	public GameObject l_downarm;
	public GameObject l_downleg;
	public GameObject l_foot;
	public GameObject l_uparm;
	public GameObject l_upleg;
	public GameObject r_downarm;
	public GameObject r_downleg;
	public GameObject r_foot;
	public GameObject r_uparm;
	public GameObject r_upleg;
	public GameObject shadow;
	public GameObject shield;
	public GameObject skirt;
	public GameObject weapon;
	/// <summary>
	/// Passed to every Effect.SetEquipEffect call in Scale.
	/// </summary>
	public bool anime = false;
	
	/// <summary>
	/// Effect objects created for each equipment slot, filled through Effect.SetEquipEffect and
	/// emptied by DestroyEffect or SetEffectActive.
	/// </summary>
	private List<GameObject> WeaponEffect_Array = new List<GameObject>();
	private List<GameObject> ShieldEffect_Array = new List<GameObject>();
	private List<GameObject> HeadEffect_Array = new List<GameObject>();
	private List<GameObject> FaceEffect_Array = new List<GameObject>();
	private List<GameObject> ArmorEffect_Array = new List<GameObject>();
	
	/// <summary>
	/// Same as the ten-argument overload with SPngFlag false.
	/// </summary>
	public void Set(int PlayerGender, int PlayerHairType, int PlayerHairColor, int PlayerWeapon, int PlayerHelmet, int PlayerMask, int PlayerArmor, int PlayerShield, int PlayerAcce){
		_Set(PlayerGender, PlayerHairType, PlayerHairColor, PlayerWeapon, PlayerHelmet, PlayerMask, PlayerArmor, PlayerShield, PlayerAcce, false);	
	}
	
	public void Set(int PlayerGender, int PlayerHairType, int PlayerHairColor, int PlayerWeapon, int PlayerHelmet, int PlayerMask, int PlayerArmor, int PlayerShield, int PlayerAcce, bool SPngFlag){
		_Set(PlayerGender, PlayerHairType, PlayerHairColor, PlayerWeapon, PlayerHelmet, PlayerMask, PlayerArmor, PlayerShield, PlayerAcce, SPngFlag);	
	}
	
	/// <summary>
	/// Card id -1 in the mask, helmet, armor, shield or weapon slot means nothing is equipped, so
	/// the slot gets the dummy texture (or, for armor, the gender's default body). SPngFlag is
	/// forwarded only to the face, head, helmet and body loads. Hair, shield, weapon, shadow and
	/// dummy loads pass false.
	/// </summary>
	private void _Set(int PlayerGender, int PlayerHairType, int PlayerHairColor, int PlayerWeapon, int PlayerHelmet, int PlayerMask, int PlayerArmor, int PlayerShield, int PlayerAcce, bool SPngFlag) {
		
		// Clears effect objects of the previous outfit before Scale attaches the new ones.
		DestroyEffect();
		
		Dictionary<string, string> hash;
		if (PlayerMask == -1) {
			LoadTexture(face, "pc/common/dummy", false);
		} else {
			hash = CardMaster.GetCardData(PlayerMask);
			LoadTexture(face, hash ["filename1"], SPngFlag);
		}
		
		hash = CardMaster.GetHairData (PlayerGender, PlayerHairType, PlayerHairColor);
		LoadTexture(hair, hash ["filename1"], false);
		
		//head
		if (PlayerGender == 0){
			LoadTexture(head, "pc/head/hea_02_07", SPngFlag);
		} else {
			LoadTexture(head, "pc/head/hea_03_07", SPngFlag);
		}
		
		//helmet
		if (PlayerHelmet == -1) {
			LoadTexture(helmet, "pc/common/dummy", false);
		} else {
			hash = CardMaster.GetCardData(PlayerHelmet);
			LoadTexture(helmet, hash ["filename1"], SPngFlag);
		}
		
		//body
		string bodyName;
		if (PlayerArmor == -1) {
			if (PlayerGender == 0)
				bodyName = "pc/body/bod_02_XX_01_001";
			else
				bodyName = "pc/body/bod_03_XX_01_001";
		} else {
			hash = CardMaster.GetCardData(PlayerArmor);
			bodyName = hash["filename1"];
		}
		
		// One body texture is shared by the ten limb parts and the skirt. They are activated only
		// when it arrives, so they keep their prior state until then.
		AssetBundleManager.LoadLocalAsset(bodyName, SPngFlag, (asset, url)=>{
			l_downarm.SetActive(true);
			l_downleg.SetActive(true);
			l_foot.SetActive(true);
			l_uparm.SetActive(true);
			l_upleg.SetActive(true);
			r_downarm.SetActive(true);
			r_downleg.SetActive(true);
			r_foot.SetActive(true);
			r_uparm.SetActive(true);
			r_upleg.SetActive(true);
			skirt.SetActive(true);
						
			Texture2D texture = asset as Texture2D;
			l_downarm.renderer.material.mainTexture = texture;
			l_downleg.renderer.material.mainTexture = texture;
			l_foot.renderer.material.mainTexture = texture;
			l_uparm.renderer.material.mainTexture = texture;
			l_upleg.renderer.material.mainTexture = texture;
			r_downarm.renderer.material.mainTexture = texture;
			r_downleg.renderer.material.mainTexture = texture;
			r_foot.renderer.material.mainTexture = texture;
			r_uparm.renderer.material.mainTexture = texture;
			r_upleg.renderer.material.mainTexture = texture;
			skirt.renderer.material.mainTexture = texture;

		});
		
		//shadow
		LoadTexture(shadow, "pc/common/shadow", false);
		
		//shield
		if (PlayerShield == -1) {
			LoadTexture(shield, "pc/common/dummy", false);
		} else {
			hash = CardMaster.GetCardData(PlayerShield);
			LoadTexture(shield, hash ["filename1"], false);
		}
		
		//weapon
		if (PlayerWeapon == -1) {
			LoadTexture(weapon, "pc/common/dummy", false);
		} else {
			hash = CardMaster.GetCardData(PlayerWeapon);
			// An exception raised here while reading the weapon card's file name or starting its
			// load is logged with the card id and swallowed, so the effect setup below still runs.
			try{
				LoadTexture(weapon, hash ["filename1"], false);
			}catch (System.Exception) {
				Debug.Log("Not found card id : " + PlayerWeapon);
			}
			
		}
		
		Scale(0.7f, PlayerWeapon, PlayerHelmet, PlayerMask, PlayerArmor, PlayerShield, PlayerAcce);
	}
	
	/// <summary>
	/// A null file name leaves the part untouched. Otherwise the part is activated and textured in
	/// the load callback, not immediately, and the captured obj ties each callback to its own part.
	/// </summary>
	void LoadTexture(GameObject obj, string fileName, bool convertPathFlg){
		if (fileName == null) {
			return;
		}
		AssetBundleManager.LoadLocalAsset(fileName, convertPathFlg, (asset, url)=>{
			obj.SetActive(true);
			obj.renderer.material.mainTexture = asset as Texture2D;
			// The pc root becomes visible together with the weapon, including when the weapon is
			// the dummy texture.
			if(obj == weapon) pc.SetActive(true);
		});
	}
	
	/// <summary>
	/// Armor effects attach to l_uparm, and each other slot attaches to its own part.
	/// </summary>
	void Scale(float scale, int PlayerWeapon, int PlayerHelmet, int PlayerMask, int PlayerArmor, int PlayerShield, int PlayerAcce) {
		Effect.SetEquipEffect(false, helmet, HeadEffect_Array, PlayerHelmet, anime, scale);
		Effect.SetEquipEffect(false, shield, ShieldEffect_Array, PlayerShield, anime, scale);
		Effect.SetEquipEffect(false, weapon, WeaponEffect_Array, PlayerWeapon, anime, scale);
		Effect.SetEquipEffect(false, face, FaceEffect_Array, PlayerMask, anime, scale);
		Effect.SetEquipEffect(false, l_uparm, ArmorEffect_Array, PlayerArmor, anime, scale);
	}
	
	/// <summary>
	/// Drops the texture of each part except pc and destroys equipment effects. The GameObjects and
	/// their active state are kept.
	/// </summary>
	public void Release() {
		face.renderer.material.mainTexture = null;
		hair.renderer.material.mainTexture = null;
		head.renderer.material.mainTexture = null;
		helmet.renderer.material.mainTexture = null;
		l_downarm.renderer.material.mainTexture = null;
		l_downleg.renderer.material.mainTexture = null;
		l_foot.renderer.material.mainTexture = null;
		l_uparm.renderer.material.mainTexture = null;
		l_upleg.renderer.material.mainTexture = null;
		r_downarm.renderer.material.mainTexture = null;
		r_downleg.renderer.material.mainTexture = null;
		r_foot.renderer.material.mainTexture = null;
		r_uparm.renderer.material.mainTexture = null;
		r_upleg.renderer.material.mainTexture = null;
		shadow.renderer.material.mainTexture = null;
		shield.renderer.material.mainTexture = null;
		skirt.renderer.material.mainTexture = null;
		weapon.renderer.material.mainTexture = null;
		DestroyEffect();
	}
	
	/// <summary>
	/// Toggles every tracked effect, then replaces each list with an empty one. The toggled objects
	/// are then no longer tracked, so a later DestroyEffect or Release will not destroy them.
	/// </summary>
	public void SetEffectActive(bool flg){
		foreach(GameObject effect in WeaponEffect_Array){
			// The null check skips entries whose effect object was already destroyed.
			if(effect != null){
				effect.SetActive(flg);
			}
		}
		WeaponEffect_Array = new List<GameObject>();
		
		foreach(GameObject effect in ShieldEffect_Array){
			if(effect != null){
				effect.SetActive(flg);
			}
		}
		ShieldEffect_Array = new List<GameObject>();
		
		foreach(GameObject effect in HeadEffect_Array){
			if(effect != null){
				effect.SetActive(flg);
			}
		}
		HeadEffect_Array = new List<GameObject>();
		
		foreach(GameObject effect in FaceEffect_Array){
			if(effect != null){
				effect.SetActive(flg);
			}
		}
		FaceEffect_Array = new List<GameObject>();
		
		foreach(GameObject effect in ArmorEffect_Array){
			if(effect != null){
				effect.SetActive(flg);
			}
		}
		ArmorEffect_Array = new List<GameObject>();
	}
	
	/// <summary>
	/// Destroys every tracked effect object and gives each slot a fresh empty list.
	/// </summary>
	private void DestroyEffect(){
		foreach(GameObject effect in WeaponEffect_Array){
			if(effect != null){
				Destroy(effect);
			}
		}
		WeaponEffect_Array = new List<GameObject>();
		
		foreach(GameObject effect in ShieldEffect_Array){
			if(effect != null){
				Destroy(effect);
			}
		}
		ShieldEffect_Array = new List<GameObject>();
		
		foreach(GameObject effect in HeadEffect_Array){
			if(effect != null){
				Destroy(effect);
			}
		}
		HeadEffect_Array = new List<GameObject>();
		
		foreach(GameObject effect in FaceEffect_Array){
			if(effect != null){
				Destroy(effect);
			}
		}
		FaceEffect_Array = new List<GameObject>();
		
		foreach(GameObject effect in ArmorEffect_Array){
			if(effect != null){
				Destroy(effect);
			}
		}
		ArmorEffect_Array = new List<GameObject>();
	}
}
