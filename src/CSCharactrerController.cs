/*
 * Builds and drives one character assembled from a prefab with two halves, "L" and "R", each run
 * by its own parts controller, and keeps only the half matching the current direction active. The
 * constructor stores the character, equipment and status dictionaries, instantiates the prefab,
 * finds the condition, gauge and number children, and then applies textures from the dictionaries.
 * Texture, part-lookup and animation calls pick the controller for the active direction, and the
 * reset coroutines wait until both halves report their textures loaded. Static helpers build the
 * string-keyed dictionaries the instance reads and derive combat stats from the level table and
 * equipment cards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSCharactrerController
{
	/// <summary>
	/// Fixed slot order walked by setTexture and saveEquip; each entry plus "-ID" must exist as a
	/// key in Equip, or Equip lookups throw KeyNotFoundException.
	/// </summary>
	public static string[] EquipString = new string[6]{"Weapon","Helmet","Mask","Armor","Shield","Acce"};
	
	private CharacterDirection direction;
	
	public GameObject ObjectRoot;
	public GameObject LeftObject;
	public GameObject RightObject;
	
	private CSCharacterPartsController Parts_L_Controller;
	private CSCharacterPartsController Parts_R_Controller;
	private CCharacterCondtionEffect ConditionEffect;
	/// <summary>
	/// Remembered so the Direction setter can replay the same animation on the half that becomes
	/// active.
	/// </summary>
	private CharacterAnimation nowPlayingAnimation;
	private CSCharacterLifeGauge LifeGauge;
	private CCharacterParts_Number Number;
	
	private Hashtable CharacterData;
	private Dictionary<string,string> Character;
	private Dictionary<string,string> Equip;
	private Dictionary<string,string> Status;
	private float CharacterScale;
	private Hashtable BattleData;
	private Hashtable Skills;
	private Hashtable Ailments;
	
	/// <summary>
	/// _type picks the prefab at "Prefabs/Character_" + _type. The prefab needs children named L,
	/// R, Condition, Gauge and Number. _charHash needs numeric Gender, HairType and HairColor, and
	/// _equip needs numeric "-ID" entries for all six slots, because setTexture runs at the end and
	/// reads them.
	/// </summary>
	public CSCharactrerController(string _type,Dictionary<string,string> _charHash,Dictionary<string,string> _equip,Dictionary<string,string> _status,float _scale)
	{
		Debug.Log(">>>CSCharacterController CSCharactrerController()");
		
		this.Character = _charHash;
		this.Equip = _equip;
		this.Status = _status;
		this.CharacterScale = _scale;
		
		
		//create GameObject From Resource;
		
		GameObject _gameObject = Resources.Load("Prefabs/Character_"+_type) as GameObject;
		this.ObjectRoot = Object.Instantiate(_gameObject) as GameObject;
		this.ObjectRoot.transform.localScale = new Vector3(_scale,_scale,_scale);
		
		
		this.LeftObject = this.ObjectRoot.transform.FindChild("L").gameObject;
		this.RightObject = this.ObjectRoot.transform.FindChild("R").gameObject;
		
		//create Controller for Parts;
		
		this.Parts_L_Controller = LeftObject.GetSafeComponent<CSCharacterPartsController>();
		// The left half keeps zero rotation while the right half is turned 180 degrees about Y, so
		// the two halves face opposite ways.
		this.Parts_L_Controller.eulerAngles = new Vector3(0,0,0);
		this.Parts_R_Controller = RightObject.GetSafeComponent<CSCharacterPartsController>();
		this.Parts_R_Controller.eulerAngles = new Vector3(0,180,0);
		
		
		GameObject _eftRoot = this.ObjectRoot.transform.Find("Condition").gameObject;
		this.ConditionEffect = _eftRoot.GetSafeComponent<CCharacterCondtionEffect>();
		// Effects, gauge and number start cleared or hidden, and nothing here turns them back on.
		this.ConditionEffect.ClearAllEffect();

		this.nowPlayingAnimation = CharacterAnimation.Idle;
		
		GameObject _lifeGaugeRoot = this.ObjectRoot.transform.Find("Gauge").gameObject;
		this.LifeGauge = _lifeGaugeRoot.GetSafeComponent<CSCharacterLifeGauge>();
		this.LifeGauge.setGaugeColorType(HPGaugeType.NotShow);
		
		GameObject _numberRoot = this.ObjectRoot.transform.Find("Number").gameObject;
		this.Number = _numberRoot.GetSafeComponent<CCharacterParts_Number>();
		this.Number.setNumberActive(false);
		
		// Must come last, since it uses both parts controllers assigned above.
		this.setTexture();
		
		Debug.Log(">>>CSCharacterController CSCharactrerController() End...");
	}
	
	/// <summary>
	/// The animation enum's integer value is used directly as an index into this array, so the enum
	/// members must line up with this order.
	/// </summary>
	public static string[] animationName = new string[]{
		"2combo",
		"3combo",
		"attack01",
		"attack02",
		"attack03",
		"attack04",
		"attack05",
		"attack06",
		"attack07",
		"avoid",
		"change",
		"clash",
		"damage_b",
		"damage_f",
		"down",
		"fall",
		"guard",
		"idle",
		"jump",
		"lose",
		"rise",
		"rolling",
		"run_in",
		"run_loop",
		"run_out",
		"rush",
		"spell",
		"step_b",
		"step_f",
		"walk",
		"win",
	};
	
	
	
	/// <summary>
	/// The setter activates only the matching half; a value other than Left or Right changes
	/// neither object. It then replays the remembered animation, which setAnimation skips if that
	/// half is already playing something.
	/// </summary>
	public CharacterDirection Direction {
        get {
			return direction;
        }
        set {
            this.direction = value;
			if(direction == CharacterDirection.Left)
			{
				LeftObject.SetActive(true);
				RightObject.SetActive(false);
			}
			if(direction == CharacterDirection.Right)
			{
				LeftObject.SetActive(false);
				RightObject.SetActive(true);	
			} 
			this.setAnimation(this.nowPlayingAnimation);
        }
	}
	
	/// <summary>
	/// Replaces the equipment dictionary without reloading textures; ResetEquip does both.
	/// </summary>
	public	Dictionary<string,string> EquipHash{
		get{
			return Equip;
		}
		set{
			this.Equip = value;
		}
	}
	
	/// <summary>
	/// A coroutine, so a MonoBehaviour must start it. The current half is switched on before
	/// retexturing, and it then yields one frame at a time until both halves finish loading. After
	/// that the opposite half is switched off.
	/// </summary>
	public IEnumerator ResetCharacterScale(float _newScale)
	{
		this.CharacterScale = _newScale;
		this.ObjectRoot.transform.localScale = new Vector3(_newScale,_newScale,_newScale);
		if(this.direction == CharacterDirection.Left)
		{
			this.LeftObject.SetActive(true);			
		}
		if(this.direction == CharacterDirection.Right)
		{
			this.RightObject.SetActive(true);
		}
		this.setTexture();
		Debug.Log("CompTextureLoad: L:" + Parts_L_Controller.getLoadFinish() + " R:" + Parts_R_Controller.getLoadFinish());
		while(!this.CompleteTextureLoad()){
			yield return 0;
		}
		if(this.direction == CharacterDirection.Left)
		{
			this.RightObject.SetActive(false);
		}
		if(this.direction == CharacterDirection.Right)
		{
			this.LeftObject.SetActive(false);	
		}
			
	}
	
	/// <summary>
	/// Same sequence as ResetCharacterScale, but it swaps in a new equipment dictionary and keeps
	/// the scale. yield null and yield 0 both wait one frame.
	/// </summary>
	public IEnumerator ResetEquip(Dictionary<string,string> _newEquip)
	{
		this.Equip = _newEquip;
		if(this.direction == CharacterDirection.Left)
		{
			this.LeftObject.SetActive(true);			
		}
		if(this.direction == CharacterDirection.Right)
		{
			this.RightObject.SetActive(true);
		}
		this.setTexture();
		Debug.Log("CompTextureLoad: L:" + Parts_L_Controller.getLoadFinish() + " R:" + Parts_R_Controller.getLoadFinish());
		while(!this.CompleteTextureLoad()){
			yield return null;
		}
		if(this.direction == CharacterDirection.Left)
		{
			this.RightObject.SetActive(false);
		}
		if(this.direction == CharacterDirection.Right)
		{
			this.LeftObject.SetActive(false);
		}		
		Debug.Log("ResetEquipOK");
	}
	
	public List<GameObject> getAllObjectArray()
	{
		return this.getAllObjectArray(this.Direction);
	}
	
	/// <summary>
	/// For a direction other than Left or Right no controller is chosen, and reading AllPartsObject
	/// throws NullReferenceException.
	/// </summary>
	public List<GameObject> getAllObjectArray(CharacterDirection _direction)
	{
		CSCharacterPartsController _targetObj = null;
		
		if(_direction == CharacterDirection.Left)
		{
			_targetObj = Parts_L_Controller;
		}
		if(_direction == CharacterDirection.Right)
		{
			_targetObj = Parts_R_Controller;
		}
		
		return _targetObj.AllPartsObject;
	}
	
	public List<GameObject> getBodyPartsArray()
	{
		return this.getBodyPartsArray(this.Direction);
	}
	
	public List<GameObject> getBodyPartsArray(CharacterDirection _direction)
	{
		CSCharacterPartsController _targetObj = null;
		
		if(_direction == CharacterDirection.Left)
		{
			_targetObj = Parts_L_Controller;
		}
		if(_direction == CharacterDirection.Right)
		{
			_targetObj = Parts_R_Controller;
		}
		
		return _targetObj.BodyObject;
	}
	
	/// <summary>
	/// Maps a slot name to a part of the active half. Mask maps to the Face part and Armor to the
	/// left upper-arm part. Acce returns null, and an unknown name falls through to the Weapon
	/// default.
	/// </summary>
	public GameObject getEquipObject(string _equip)
	{
		CSCharacterPartsController _targetObj = null;
		
		if(this.Direction == CharacterDirection.Left)
		{
			_targetObj = Parts_L_Controller;
		}
		if(this.Direction == CharacterDirection.Right)
		{
			_targetObj = Parts_R_Controller;
		}	
		
		
		CharacterObjectParts _type = CharacterObjectParts.Weapon;
		switch(_equip)
		{
			case "Weapon":
				_type = CharacterObjectParts.Weapon;
				break;
			case "Helmet":
				_type = CharacterObjectParts.Helmet;
				break;
			case "Mask":
				_type = CharacterObjectParts.Face;
				break;
			case "Shield":
				_type = CharacterObjectParts.Shield;
				break;
			case "Armor":
				_type = CharacterObjectParts.L_Arm_up;
				break;
			case "Acce":
				return null;	
		}
		
		return _targetObj.getParts(_type);
	}
	
	/// <summary>
	/// Same mapping as the overload above, but for the given direction instead of the current one.
	/// </summary>
	public GameObject getEquipObject(string _equip,CharacterDirection _direction)
	{
		CSCharacterPartsController _targetObj = null;
		
		if(_direction == CharacterDirection.Left)
		{
			_targetObj = Parts_L_Controller;
		}
		if(_direction == CharacterDirection.Right)
		{
			_targetObj = Parts_R_Controller;
		}	
		
		
		CharacterObjectParts _type = CharacterObjectParts.Weapon;
		switch(_equip)
		{
		case "Weapon":
			_type = CharacterObjectParts.Weapon;
			break;
		case "Helmet":
			_type = CharacterObjectParts.Helmet;
			break;
		case "Mask":
			_type = CharacterObjectParts.Face;
			break;
		case "Shield":
			_type = CharacterObjectParts.Shield;
			break;
		case "Armor":
			_type = CharacterObjectParts.L_Arm_up;
			break;
		case "Acce":
			return null;	
		}
			
		return _targetObj.getParts(_type);
	}
	
	/// <summary>
	/// Unlike getBodyPartsArray, any direction other than Left resolves to the right half, so this
	/// never hits a null controller.
	/// </summary>
	public List<GameObject> getBodyPartsList(CharacterDirection _direction)
	{
		if(_direction == CharacterDirection.Left)
		{
			return Parts_L_Controller.BodyObject;
		}
		else{
			return Parts_R_Controller.BodyObject;
		}
		
	}
	
	/// <summary>
	/// Both halves are always retextured, so the inactive half stays in step for a later direction
	/// change. Shadow, head, hair and body come first, then each equipment slot. For example,
	/// Equip["Helmet-ID"] = "12" sends setEquipTexture(Helmet, 12, ...) to both controllers. Armor
	/// textures go to the Body part here.
	/// </summary>
	public void setTexture()
	{
		int _targetGender	= System.Convert.ToInt32(Character["Gender"]);
		int _targetHairType = System.Convert.ToInt32(Character["HairType"]);
		int _targetHairColor= System.Convert.ToInt32(Character["HairColor"]);
		
		
		Parts_L_Controller.setShadow();
		Parts_R_Controller.setShadow();
		
		Parts_L_Controller.setGenderTexture_Head(_targetGender);
		Parts_R_Controller.setGenderTexture_Head(_targetGender);
		Parts_L_Controller.setHairTexture(_targetGender,_targetHairType,_targetHairColor);
		Parts_R_Controller.setHairTexture(_targetGender,_targetHairType,_targetHairColor);
		Parts_L_Controller.setGenderTexture_Body(_targetGender);
		Parts_R_Controller.setGenderTexture_Body(_targetGender);
	
		foreach(string _item in EquipString)
		{
			// A non-numeric value throws FormatException, and a missing key throws
			// KeyNotFoundException.
			int _targetEquipID = System.Convert.ToInt32(Equip[_item + "-ID"]);
			CharacterObjectParts _targetObject = CharacterObjectParts.Weapon;
			int _targetIndex = 0;
			switch(_item)
			{
				case "Weapon":
					_targetIndex = 0;
					_targetObject= CharacterObjectParts.Weapon;
					break;
				case "Helmet":
					_targetIndex = 1;
					_targetObject= CharacterObjectParts.Helmet; 
					break;
				case "Mask":
					_targetIndex = 2;
					_targetObject= CharacterObjectParts.Face;
					break;
				case "Shield":
					_targetIndex = 4;
					_targetObject=CharacterObjectParts.Shield;
					break;
				case "Armor":
					_targetIndex = 3;
					_targetObject=CharacterObjectParts.Body;
					break;
				case "Acce":
					_targetIndex = 5;
					// Accessories skip texturing entirely.
					continue;
			}
			Parts_L_Controller.setEquipTexture(_targetObject,_targetEquipID,CharacterDirection.Left,CharacterScale);
			Parts_R_Controller.setEquipTexture(_targetObject,_targetEquipID,CharacterDirection.Right,CharacterScale);
		}
		
	}
	
	/// <summary>
	/// Writes the five visible slots into the player's equipment and then saves once. Slot indices
	/// are Weapon 0, Helmet 1, Mask 2, Armor 3 and Shield 4.
	/// </summary>
	public void saveEquip(int charaIndex)
	{
		foreach(string _item in EquipString)
		{
			int _targetEquipID = System.Convert.ToInt32(Equip[_item + "-ID"]);
			int _targetIndex = 0;
			switch(_item)
			{
				case "Weapon":
					_targetIndex = 0;
					break;
				case "Helmet":
					_targetIndex = 1;
					break;
				case "Mask":
					_targetIndex = 2;
					break;
				case "Shield":
					_targetIndex = 4;
					break;
				case "Armor":
					_targetIndex = 3;
					break;
				case "Acce":
					_targetIndex = 5;
					continue;
			}
			
			
			
			// IDs of zero or below add no card but are still searched for in Player.CardId below.
			if(_targetEquipID > 0)
			{
				// When AddCard reports failure, the card at index 0 is deleted and the add is
				// attempted once more.
				if (!Player.AddCard(_targetEquipID, 1)) {
					Player.DelCard(0);
					Player.AddCard(_targetEquipID, 1);
				}
			}
			// IndexOf gives the first matching card position, or -1 when the ID is absent, in
			// which case the slot is left unchanged.
			int targetEquipIndex = System.Array.IndexOf(Player.CardId, _targetEquipID);
			if (targetEquipIndex >= 0) {
				CardMaster.Equip(charaIndex, _targetIndex, _targetEquipID, 1);
				Player.EquipCardIndex[charaIndex,_targetIndex] = targetEquipIndex;
			}
		}
		// Runs once after every slot has been processed, not once per slot.
		DataMgr.SaveImmediate(1);
		
	}
	
	
	public void testLog()
	{
		Debug.Log("CompTextureLoad: L:" + Parts_L_Controller.getLoadFinish() + " R:" + Parts_R_Controller.getLoadFinish());
	}
	
	public void setTexture_Boss()
	{
	}
	
	
	
	/// <summary>
	/// Works on the legacy Animation component of the active half's model and stops only when
	/// something is playing.
	/// </summary>
	public void stopAnimation()
	{
		GameObject _targetObj = null;
				
		if(this.Direction == CharacterDirection.Left)
		{
			_targetObj = Parts_L_Controller.ModelRoot;
		}
		if(this.Direction == CharacterDirection.Right)
		{
			_targetObj = Parts_R_Controller.ModelRoot;
		}
		if(!_targetObj.animation.isPlaying)
		{
			return;
		}
		_targetObj.animation.Stop();
	}
		
	/// <summary>
	/// The requested animation is recorded even when it is not played. If the half is busy, the
	/// method returns false and leaves the current clip running.
	/// </summary>
	public bool setAnimation(CharacterAnimation _anime)
	{
		GameObject _targetObj = null;
		this.nowPlayingAnimation = _anime;	
	
		if(this.Direction == CharacterDirection.Left)
		{
			_targetObj = Parts_L_Controller.ModelRoot;
		}
		if(this.Direction == CharacterDirection.Right)
		{
			_targetObj = Parts_R_Controller.ModelRoot;
		}
		if(_targetObj.animation.isPlaying){
			return false;
		}
		else
			_targetObj.animation.Play(animationName[(int)_anime]);
		
		return true;
	}
	
	/// <summary>
	/// Plays without checking isPlaying, so it cuts off whatever is running. An integer outside the
	/// array's range throws IndexOutOfRangeException.
	/// </summary>
	public bool setAnimation(int _anime)
	{
		GameObject _targetObj = null;
		this.nowPlayingAnimation = (CharacterAnimation)_anime;	
	
		if(this.Direction == CharacterDirection.Left)
		{
			_targetObj = Parts_L_Controller.ModelRoot;
		}
		if(this.Direction == CharacterDirection.Right)
		{
			_targetObj = Parts_R_Controller.ModelRoot;
		}

		_targetObj.animation.Play(animationName[_anime]);
		
		return true;
	}
	
	
	public void SetName(string name){
		this.ObjectRoot.name = name;
	}
	
	public void SetPosition(Vector3 position){
		this.ObjectRoot.transform.position = position;
	}
	
	/// <summary>
	/// True only when both halves report finished, even though only one is visible.
	/// </summary>
	public bool CompleteTextureLoad()
	{
		if(Parts_L_Controller.getLoadFinish() && Parts_R_Controller.getLoadFinish() )
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Produces the dictionary shape the constructor's _charHash expects; Level is included, and it
	/// is the key Create_StatusData reads from its status argument.
	/// </summary>
	public static Dictionary<string,string> Create_CharacterData(int _level,int _gender,int _hairType,int _hairColor)
	{
		Dictionary<string,string> _characterData = new Dictionary<string, string>(){
			{"Level",_level.ToString()},
			{"Gender",_gender.ToString()},
			{"HairType",_hairType.ToString()},
			{"HairColor",_hairColor.ToString()}
		};	
		return _characterData;	
	}
	
	/// <summary>
	/// Keys follow "&lt;Slot&gt;-ID" and "&lt;Slot&gt;-Level", except the shield level is stored
	/// under "Shiled-Level". That is the exact key Create_StatusData reads, so both spellings must
	/// change together.
	/// </summary>
	public static Dictionary<string,string> Create_EquipData(int WeaponID,int WeaponLevel,
																int HelmetID,int HelmetLevel,
																int MaskID,int MaskLevel,
																int ArmorID,int ArmorLevel,
																int ShieldID,int ShieldLevel,
																int AcceID,int AcceLevel)
	{
		Dictionary<string,string> _equip = new Dictionary<string,string>()
		{
			{"Weapon-ID",WeaponID.ToString()},
			{"Weapon-Level",WeaponLevel.ToString()},
			
			{"Helmet-ID",HelmetID.ToString()},
			{"Helmet-Level",HelmetLevel.ToString()},
			
			{"Mask-ID",MaskID.ToString()},
			{"Mask-Level",MaskLevel.ToString()},
			
			{"Armor-ID",ArmorID.ToString()},
			{"Armor-Level",ArmorLevel.ToString()},
			
			{"Shield-ID",ShieldID.ToString()},
			{"Shiled-Level",ShieldLevel.ToString()},
			
			{"Acce-ID",AcceID.ToString()},
			{"Acce-Level",AcceLevel.ToString()}
			
		};
		return _equip;
	}
	
	/// <summary>
	/// HP and weight come from columns 3 and 4 of the level row. Each slot's card adds its base
	/// value plus its growth value times (level - 1) to each stat. For example, base 10 with growth
	/// 3 at level 4 gives 10 + 3 × 3 = 19, while level 1 adds only the base. Any exception, such as
	/// a missing key, a non-numeric string or a short row, is caught and logged, and the method
	/// returns null.
	/// </summary>
	public static Dictionary<string,string> Create_StatusData(Dictionary<string,string>status,Dictionary<string,string> equip)
	{
		Debug.Log(">>>CSCharacterController Create_StatusData");
		
		try{
			CSLevelData _levelData = CSLevelData.getInstance();
			CSCard _cardData = CSCard.getInstance();
			string[] _leveling = _levelData.getLevelData(System.Convert.ToInt32(status["Level"]));
			int _life = System.Convert.ToInt32(_leveling[3]);
			int _weight = System.Convert.ToInt32(_leveling[4]);
			
			Hashtable hash;
			ArrayList _equipIDList = new ArrayList();
			
			hash = new Hashtable();
			hash.Add("ID",equip["Weapon-ID"]);
			hash.Add("Level",equip["Weapon-Level"]);
			_equipIDList.Add(hash);	
			
			hash = new Hashtable();
			hash.Add("ID",equip["Helmet-ID"]);
			hash.Add("Level",equip["Helmet-Level"]);
			
			_equipIDList.Add(hash);	
			hash = new Hashtable();
			hash.Add("ID",equip["Mask-ID"]);
			hash.Add("Level",equip["Mask-Level"]);
			
			_equipIDList.Add(hash);	
			hash = new Hashtable();
			hash.Add("ID",equip["Armor-ID"]);
			hash.Add("Level",equip["Armor-Level"]);
			_equipIDList.Add(hash);	
			
			hash = new Hashtable();
			hash.Add("ID",equip["Shield-ID"]);
			hash.Add("Level",equip["Shiled-Level"]);
			_equipIDList.Add(hash);	
			
			hash = new Hashtable();
			hash.Add("ID",equip["Acce-ID"]);
			hash.Add("Level",equip["Acce-Level"]);
			_equipIDList.Add(hash);	
			
			int _defaultP = 0;
			int _defaultM = 0;
			int _defaultD = 0;
			int _defaultMD = 0;
			
			foreach(Hashtable _item in _equipIDList)
			{
				int eqID = -1;
				int eqLevel = -1;
				eqID = System.Convert.ToInt32(_item["ID"]);
				eqLevel = System.Convert.ToInt32(_item["Level"]);
				
				
				string[] _cardQuery = _cardData.getEquipData(eqID);
				// Slots whose ID has no card data add nothing. Unlike setTexture, the accessory
				// counts here.
				if(_cardQuery == null){continue;}
				_defaultP  += System.Convert.ToInt32(_cardQuery[6]) + System.Convert.ToInt32(_cardQuery[10]) * ( eqLevel - 1);
				_defaultM  += System.Convert.ToInt32(_cardQuery[7]) + System.Convert.ToInt32(_cardQuery[11]) * ( eqLevel - 1);
				_defaultD  += System.Convert.ToInt32(_cardQuery[8]) + System.Convert.ToInt32(_cardQuery[12]) * ( eqLevel - 1);
				_defaultMD += System.Convert.ToInt32(_cardQuery[9]) + System.Convert.ToInt32(_cardQuery[13]) * ( eqLevel - 1);
			}
			
			// Every value is stored as a decimal string, matching the other dictionaries this
			// class passes around.
			Dictionary<string,string> calcStatus = new Dictionary<string, string>();
			
			calcStatus.Add("DefaultHP",_life.ToString());
			calcStatus.Add("WeightPoint",_weight.ToString());
			calcStatus.Add("P_Attack",_defaultP.ToString());
			calcStatus.Add("M_Attack",_defaultM.ToString());
			calcStatus.Add("P_Deffence",_defaultD.ToString());
			calcStatus.Add("M_Deffence",_defaultMD.ToString());

			
			return calcStatus;
		}catch{
			Debug.Log(">>>CSCharacterController Create_StatusData Error!!");
		}
		
		return null;
	}
}
