/*
 * Manages the parts of a layered character model: it gathers part objects into indexed lists, puts
 * textures on them through CSLoadTexture components added on demand, and spawns equipment effects.
 * Equipment data comes from CSCard rows (texture in field 40, effect spec in field 16), and hair
 * texture names come from the static parts data that setPartsFileData parses once. Awake must run
 * before the other methods, since every lookup indexes the lists it builds. FixedUpdate reapplies
 * the eulerAngles property each physics step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

public class CSCharacterPartsController : MonoBehaviour {

	#region　ファイル読み込みデータ系
	/// <summary>
	/// Static, so it is shared by all instances; setPartsFileData fills it once, keyed by
	/// PartsHashName entries.
	/// </summary>
	private static Dictionary<string,List<string>> PartsFileData;
	private static string[] PartsHashName = {"hair_data","head_data","shadow_data"};
	/// <summary>
	/// Indexed directly by gender, so only 0 and 1 are valid.
	/// </summary>
	private static string[] genderTextureName = {"hea_02_07","hea_03_07"};
	private static string[] genderTextureName_Body = {"bod_02_XX_01_001","bod_03_XX_01_001"};
	#endregion
	
	//キャラクターの向き
	public Vector3 eulerAngles { get; set; }
	
	#region　パーツオブジェクトの参照系 
	/// <summary>
	/// キャラクター全体の親オブジェクトの参照.
	/// </summary>
	public GameObject ModelRoot;
	
	/// <summary>
	/// 顔パーツ.
	/// </summary>
	public GameObject Face;
	
	/// <summary>
	/// 髪の毛パーツ.
	/// </summary>
	public GameObject Hair;
	
	/// <summary>
	/// 頭の上の地面パーツ.
	/// </summary>
	public GameObject Head;
	
	/// <summary>
	/// 左腕上パーツ.
	/// </summary>
	public GameObject L_Arm_up;
	
	/// <summary>
	/// 左腕下パーツ.
	/// </summary>
	public GameObject L_Arm_down;
	
	/// <summary>
	/// 右腕上パーツ.
	/// </summary>
	public GameObject R_Arm_up;
	
	/// <summary>
	/// 右腕下パーツ.
	/// </summary>
	public GameObject R_Arm_down;
	
	/// <summary>
	/// 左足上パーツ.
	/// </summary>
	public GameObject L_Leg_up;
	
	/// <summary>
	/// 左足下パーツ.
	/// </summary>
	public GameObject L_Leg_down;
	
	/// <summary>
	/// 右足上パーツ.
	/// </summary>
	public GameObject R_Leg_up;
	
	/// <summary>
	/// 右足下パーツ.
	/// </summary>
	public GameObject R_Leg_down;
	
	/// <summary>
	/// 左足の下のパーツ.
	/// </summary>
	public GameObject L_Foot;
	
	/// <summary>
	/// 右足の下のパーツ.
	/// </summary>
	public GameObject R_Foot;
	
	/// <summary>
	/// 影パーツ.
	/// </summary>
	public GameObject Shadow;
	
	/// <summary>
	/// 武器パーツ.
	/// </summary>
	public GameObject Weapon;
	
	/// <summary>
	/// 盾パーツ.
	/// </summary>
	public GameObject Shield;
	
	/// <summary>
	/// 兜パーツ.
	/// </summary>
	public GameObject Helmet;
	
	/// <summary>
	/// スカートパーツ.
	/// </summary>
	public GameObject Skirt;
	
	/// <summary>
	/// 全パーツオブジェクトの配列.
	/// </summary>
	public List<GameObject> AllPartsObject;
	
	/// <summary>
	/// ボディのオブジェクトの配列.
	/// </summary>
	public List<GameObject> BodyObject;
	#endregion

	#region エフェクト系
	/// <summary>
	/// Effect instances spawned per slot; setEquipEffect destroys and clears a slot's list before
	/// adding new ones.
	/// </summary>
	List<GameObject> WeaponEffect;
	List<GameObject> ShieldEffect;
	List<GameObject> HelmetEffect;
	List<GameObject> FaceEffect;
	List<GameObject> BodyEffect;
	#endregion
	//すべてのテクスチャが差し替わり終わったか
	private bool LoadFinish = false;
	
	/// <summary>
	/// The order of AllPartsObject must match the CharacterObjectParts values, because getParts and
	/// setEquipTexture index it with an int cast. Skirt is in BodyObject, so it receives body
	/// textures. L_Arm_up is appended a second time at index 19, and setEquipTexture uses that
	/// entry as the parent for body effects.
	/// </summary>
	void Awake(){
		BodyObject = new List<GameObject>();
		BodyObject.Add (L_Arm_up);
		BodyObject.Add (L_Arm_down);
		BodyObject.Add (R_Arm_up);
		BodyObject.Add (R_Arm_down);
		BodyObject.Add (L_Leg_up);
		BodyObject.Add (L_Leg_down);
		BodyObject.Add (R_Leg_up);
		BodyObject.Add (R_Leg_down);
		BodyObject.Add (L_Foot);
		BodyObject.Add (R_Foot);
		BodyObject.Add (Skirt);
		
		AllPartsObject = new List<GameObject>();
		AllPartsObject.Add (ModelRoot);
		AllPartsObject.Add (Face);
		AllPartsObject.Add (Hair);
		AllPartsObject.Add (Head);
		AllPartsObject.Add (L_Arm_up);
		AllPartsObject.Add (L_Arm_down);
		AllPartsObject.Add (R_Arm_up);
		AllPartsObject.Add (R_Arm_down);
		AllPartsObject.Add (L_Leg_up);
		AllPartsObject.Add (L_Leg_down);
		AllPartsObject.Add (R_Leg_up);
		AllPartsObject.Add (R_Leg_down);
		AllPartsObject.Add (L_Foot);
		AllPartsObject.Add (R_Foot);
		AllPartsObject.Add (Shadow);
		AllPartsObject.Add (Weapon);
		AllPartsObject.Add (Shield);
		AllPartsObject.Add (Helmet);
		AllPartsObject.Add (Skirt);
		AllPartsObject.Add (L_Arm_up);
		eulerAngles = new Vector3(0f,0f,0f);
	}
	
	/// <summary>
	/// Rotation set directly on the transform is overwritten each physics step; set the eulerAngles
	/// property instead.
	/// </summary>
	void FixedUpdate () {
		transform.eulerAngles = eulerAngles;
	}
	
	/// <summary>
	/// 全てのパーツのテクスチャを差し替えたか
	/// 差し替えられていなければFalse
	/// </summary>
	/// <returns>Loadfinish.</returns>
	public bool getLoadFinish(){
		// Parts without a CSLoadTexture count as finished, so this returns true before any texture
		// has been assigned.
		foreach(GameObject _obj in AllPartsObject){
			CSLoadTexture _load = _obj.GetComponent("CSLoadTexture") as CSLoadTexture;
			if(_load != null && !_load.LoadFinish){
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	///  指定したパーツのゲームオブジェクトの参照を取得
	/// </summary>
	/// <returns>The parts.</returns>
	/// <param name="_parts">Parts.</param>
	public GameObject getParts(CharacterObjectParts _parts){
		// Enum values past the list end throw ArgumentOutOfRangeException.
		return AllPartsObject[(int)_parts];
	}
	
	/// <summary>
	/// 影テクスチャの設定
	/// </summary>
	public void setShadow(){
		CSLoadTexture csload = CheckComponentLoadTexture(Shadow);
		csload.Set("pc/common/shadow");
	}
	
	/// <summary>
	/// 頭テクスチャの設定
	/// </summary>
	/// <param name="_gender">Gender.</param>
	public void setGenderTexture_Head(int _gender){
		CSLoadTexture csload = CheckComponentLoadTexture(Head);
		csload.Set("pc/head/"+genderTextureName[_gender]);
	}
	
	/// <summary>
	/// ボディのテクスチャの設定
	/// </summary>
	/// <param name="_gender">Gender.</param>
	public void setGenderTexture_Body(int _gender){
		foreach(GameObject obj in BodyObject){
			CSLoadTexture csload = CheckComponentLoadTexture(obj);
			csload.Set("pc/body/"+genderTextureName_Body[_gender]);
		}
	}
	
	/// <summary>
	/// 髪のテクスチャの設定
	/// </summary>
	/// <param name="_gender">Gender.</param>
	/// <param name="_type">Type.</param>
	/// <param name="_color">Color.</param>
	public void setHairTexture(int _gender, int _type, int _color){
		// A null name (colour past the row's columns) leaves the current hair texture unchanged.
		string fileName = getPartsData_HairData (_gender, _type, _color);
		if(fileName == null){
			return;
		}
		CSLoadTexture csload = CheckComponentLoadTexture(Hair);
		csload.Set(fileName);
	}
	
	/// <summary>
	/// 装備(武器を除く)テクスチャの設定
	/// </summary>
	/// <param name="_targetParts">Parts.</param>
	/// <param name="_equipNumber">装備の番号</param>
	public void setEquipTexture(CharacterObjectParts _targetParts,int _equipNumber,CharacterDirection _direction,float _scale) {
		// Non-body slots map to a single object, which is shown first.
		if(_targetParts != CharacterObjectParts.Body){
			GameObject targetObject = AllPartsObject[(int)_targetParts];
			targetObject.SetActive(true);
			// A negative number unequips: the object is hidden unless it is one of the body
			// pieces.
			if(_equipNumber >= 0){
				CSLoadTexture csload = CheckComponentLoadTexture(targetObject);
				CSCard csCard = CSCard.getInstance();
				string[] data = csCard.getEquipData(_equipNumber);
				// If getEquipData returns null, indexing it throws NullReferenceException.
				csload.Set(data[40]);
				setEquipEffect(_targetParts,_direction,targetObject,data[16],_scale);
			}else{//装備キャンセルの場合
				if(!checkBodyObject(targetObject)){
					targetObject.SetActive(false);
				}//ボディはfalseにできないので無視
			}
		}else{
			// The body slot puts the same equipment texture on every BodyObject piece, including
			// Skirt.
			CSCard csCard = CSCard.getInstance();
			foreach(GameObject body in BodyObject){
				if(_equipNumber >= 0){
					CSLoadTexture csload = CheckComponentLoadTexture(body);
					string[] data = csCard.getEquipData(_equipNumber);
					csload.Set(data[40]);
				}//Bodyはどっちみち消せない
			}
			if(_equipNumber >= 0){
				string[] data = csCard.getEquipData(_equipNumber);
				// Index 19 is the second L_Arm_up entry added in Awake.
				GameObject targetObject = AllPartsObject[19];
				setEquipEffect(CharacterObjectParts.Body,_direction,targetObject,data[16],_scale);
			}
		}
	}
	
	/// <summary>
	/// 装備エフェクトの設定
	/// </summary>
	/// <param name="_parts">Parts.</param>
	/// <param name="_addTargetObject">Add target object.</param>
	/// <param name="_effectString">Effect string.</param>
	public void setEquipEffect(CharacterObjectParts _parts,CharacterDirection _direction,GameObject _addTargetObject,string _effectString,float _Scale){
		CreateEffectArray ();
		
		List<GameObject> targetEffect = null;
		// Parts other than these five leave targetEffect null and return without touching any
		// effects.
		switch (_parts) {
		case CharacterObjectParts.Weapon:
			targetEffect = WeaponEffect;
			break;
		case CharacterObjectParts.Shield:
			targetEffect = ShieldEffect;
			break;
		case CharacterObjectParts.Helmet:
			targetEffect = HelmetEffect;
			break;
		case CharacterObjectParts.Body:
			targetEffect = BodyEffect;
			break;
		case CharacterObjectParts.Face:
			targetEffect = FaceEffect;
			break;
		default:
			break;
		}
		//もし該当のパーツにエフェクトがない場合は何もしない
		if(targetEffect == null) return;
		// Previous effects are removed first, so an empty effect string only clears the slot.
		foreach (GameObject  _effect in targetEffect) {
			Destroy(_effect); 
		}
		targetEffect.Clear ();


		if (_effectString != string.Empty) {
			// Parsing implies the form "N/(x|y|size|z|rot)(x|y)..." with N counting from 1. For
			// example, "3/(0.1|0.2)(0.5|0.6|2)" gives effectNumber 2 and two positions, the second
			// with particle size 2.
			string[] effectStrings = (string[])_effectString.Split ("/" [0]);
			
			// Non-numeric text throws FormatException here, uncaught; "0" yields -1, so no effect
			// is spawned.
			int effectNumber = Convert.ToInt32(effectStrings[0])-1;//０が出てくるのか!?
			// Taken only when a ')' follows the '/'; otherwise the single-effect branch below uses
			// positions from the effect table.
			if(effectNumber >= 0 && effectStrings.Length > 1 && effectStrings[1].Split (")" [0]).Length > 1){ //"エフェクトの設定位置"
				string[] checkCount = (string[])effectStrings[1].Split (")" [0]);
				for(int i=0; i<checkCount.Length; i++){
					if(checkCount[i] == string.Empty) continue;
					// Any text before '(' is ignored; the trailing empty piece after the last ')'
					// was skipped above.
					string[] pos = checkCount[i].Split ("("[0]);
					pos = (string[])pos[1].Split ("|" [0]);
					
					//X,Y
					float posX = (float)Convert.ToDouble(pos[0], CultureInfo.InvariantCulture);
					float posY = (float)Convert.ToDouble(pos[1], CultureInfo.InvariantCulture);
					
					//あら省略時
					float speedZ = -1; //空パーティクルが最初のデータの位置。
					
					float partsZ = -1; //小パーティクルの場合ここを使う
					
					float rotateZ = 0f;
					
					// A negative size keeps the -1 sentinel, leaving emitter sizes untouched.
					if(pos.Length>2 && (float)Convert.ToDouble( pos[2], CultureInfo.InvariantCulture )>=0 ){
						partsZ = (float)Convert.ToDouble( pos[2], CultureInfo.InvariantCulture );
					}
					// The fourth value's number is only compared with -1; when present, z is taken
					// from the other direction's column (see below).
					if(pos.Length>3){
						speedZ = (float)Convert.ToDouble( pos[3], CultureInfo.InvariantCulture );
					}
					if(pos.Length>4){
						rotateZ = (float)Convert.ToDouble( pos[4], CultureInfo.InvariantCulture );
					}
					Debug.Log ("PosX:"+posX+" PosY:"+posY+" P-Size:"+partsZ+" PosZ:"+speedZ);

					ArrayList effectData = CSEffect.getEffectDataList(effectNumber);
					int effectID = -1;
					GameObject effectObject = null;
					//空のエフェクトを作成する
					Vector3 pos000 = new Vector3(0f,0f,0f);
					// These are exact float comparisons, so only the literal scales 0.35, 0.55 and
					// 0.7 pick a column. Any other scale returns immediately, dropping this and
					// all remaining positions after the old effects were already destroyed.
					if(_Scale == 0.35f){
						effectID = Convert.ToInt32(effectData[0]);
					}
					if(_Scale == 0.55f){
						effectID = Convert.ToInt32(effectData[1]);
					}
					if(_Scale == 0.7f){
						effectID = Convert.ToInt32(effectData[2]);
					}
					if(effectID == -1) return;
					// Spawned at the origin, then parented and positioned in local space below.
					effectObject = Instantiate(CSEffect.getEffectPrefab(effectID),pos000,Quaternion.identity) as GameObject;
					effectObject.transform.parent = _addTargetObject.transform;
					
					
					
					Vector3 pos_offset	 = new Vector3(0f,0f,0f);
					Vector3 rotate_offset = new Vector3(0f,0f,0f);
					// x and y come from the string, z from column 8 (Left) or 4 (Right); rotation
					// columns 9 to 11 are shared. Other directions keep zero offsets.
					if(_direction == CharacterDirection.Left){
						pos_offset = new Vector3(posX,posY,(float)Convert.ToDouble(effectData[8]));
						rotate_offset = new Vector3((float)Convert.ToDouble(effectData[9]),(float)Convert.ToDouble(effectData[10]),(float)Convert.ToDouble(effectData[11]));
					}
					if(_direction == CharacterDirection.Right){
						pos_offset = new Vector3(posX,posY,(float)Convert.ToDouble(effectData[4]));
						rotate_offset = new Vector3((float)Convert.ToDouble(effectData[9]),(float)Convert.ToDouble(effectData[10]),(float)Convert.ToDouble(effectData[11]));
					}
					if(speedZ != -1 && _direction == CharacterDirection.Left){
						pos_offset.z = (float)Convert.ToDouble(effectData[4]);
					}
					if(speedZ != -1 && _direction == CharacterDirection.Right){
						pos_offset.z = (float)Convert.ToDouble(effectData[8]);
					}
					
					// CSEffect adjusts the offset and rotation per part and direction.
					effectObject.transform.localPosition = CSEffect.ConvertPositiontoEquipParts(_parts,pos_offset);
					effectObject.transform.localEulerAngles = CSEffect.GetEulerAngles(_direction,_parts,rotate_offset);
					effectObject.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
					
					//Part用の追加スケール
					foreach(Transform child in effectObject.transform){
						// Only direct children of the effect are resized.
						ParticleEmitter em = child.gameObject.GetComponent<ParticleEmitter>();
						if(em != null && partsZ != -1){
							em.minSize = partsZ;
							em.maxSize = partsZ;
						}
					}
					// The extra z rotation is added on top of the converted base rotation.
					if(rotateZ != 0f)
					effectObject.transform.localEulerAngles += CSEffect.ConvertRotatetoEquipParts(_parts,new Vector3(0f,0f,rotateZ));
					
					
					targetEffect.Add (effectObject);
					
				}
			}
			//単体の場合(t型制御
			else if(effectNumber >= 0){
				// Single-effect path: position comes wholly from effect columns 3, 4, 5 (Left) or
				// 3, 8, 5 (Right) and is applied without CSEffect conversion.
				ArrayList effectData = CSEffect.getEffectDataList(effectNumber);
				int effectID = -1;
				GameObject effectObject = null;
				//空のエフェクトを作成する
				Vector3 pos000 = new Vector3(0f,0f,0f);
				if(_Scale == 0.35f){
					effectID = Convert.ToInt32(effectData[0]);
				}
				if(_Scale == 0.55f){
					effectID = Convert.ToInt32(effectData[1]);
				}
				if(_Scale == 0.7f){
					effectID = Convert.ToInt32(effectData[2]);
				}
				if(effectID == -1) return;
				Debug.Log ("EffectID:"+effectID);
				effectObject = Instantiate(CSEffect.getEffectPrefab(effectID),pos000,Quaternion.identity) as GameObject;
				effectObject.transform.parent = _addTargetObject.transform;
				
				Vector3 pos_offset	 = new Vector3(0f,0f,0f);
				Vector3 rotate_offset = new Vector3(0f,0f,0f);
				if(_direction == CharacterDirection.Left){
					pos_offset = new Vector3((float)Convert.ToDouble(effectData[3]),(float)Convert.ToDouble(effectData[4]),(float)Convert.ToDouble(effectData[5]));
					rotate_offset = new Vector3((float)Convert.ToDouble(effectData[9]),(float)Convert.ToDouble(effectData[10]),(float)Convert.ToDouble(effectData[11]));
				}
				if(_direction == CharacterDirection.Right){
					pos_offset = new Vector3((float)Convert.ToDouble(effectData[3]),(float)Convert.ToDouble(effectData[8]),(float)Convert.ToDouble(effectData[5]));
					rotate_offset = new Vector3((float)Convert.ToDouble(effectData[9]),(float)Convert.ToDouble(effectData[10]),(float)Convert.ToDouble(effectData[11]));
				}
				effectObject.transform.localPosition = pos_offset;
				effectObject.transform.localEulerAngles = rotate_offset;
				effectObject.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
				
				targetEffect.Add (effectObject);
			}
			
		}
	}
	
	/// <summary>
	/// パーツのデータを設定
	/// </summary>
	/// <param name="_data">Data.</param>
	public static void setPartsFileData(Dictionary<string,string> _data){
		// Runs once per process; later calls are ignored. Null or empty values leave their key
		// absent, so a missing hair_data makes getPartsData_HairData throw KeyNotFoundException.
		if(PartsFileData != null) return;
		if(PartsFileData == null){
			PartsFileData = new Dictionary<string, List<string>>();
		}
		foreach(string key in PartsHashName){
			var val = ExtensionDictionary.GetValue (_data, key);
			if(val == null){
				continue;
			}
			if(val.Equals(string.Empty)) continue;
			var split = val.Split ("\n"[0]);
			var tlist = new List<string>();
			foreach(string str in split){
				if(str.Equals(string.Empty)) continue;
				tlist.Add(str);
			}
			PartsFileData.Add (key,tlist);
		}
	}
	
	/// <summary>
	/// 髪の持つテクスチャ名を取得
	/// </summary>
	/// <returns>The parts data_ hair data.</returns>
	/// <param name="_gender">Gender.</param>
	/// <param name="_type">髪の種類 Type.</param>
	/// <param name="_color">髪の色 Color.</param>
	public static string getPartsData_HairData(int _gender,int _type,int _color){
		// Row is gender*6+type and column is color+1; e.g. gender 1, type 2, colour 3 reads row 8,
		// column 4. A row out of range throws, and too few columns return null.
		List<string> data = PartsFileData[PartsHashName[0]];
		int n = _color + 1;
		int p = _gender * 6 + _type;
		string[] array_ = data[p].Split (","[0]);
		if(array_.Length<=n)return null;
		return array_[n];//５～か。
	}
	
	/// <summary>
	/// 指定したゲームオブジェクトにCSLoadTextureが存在するかチェック
	/// 無い場合は追加してからインスタンスを返す
	/// </summary>
	/// <returns>The component load texture.</returns>
	/// <param name="_obj">Object.</param>
	private CSLoadTexture CheckComponentLoadTexture(GameObject _obj){
		// Looked up and added by string name, then fetched again to get the new instance.
		CSLoadTexture _csload = _obj.GetComponent("CSLoadTexture") as CSLoadTexture;
		if(_csload == null){
			_obj.AddComponent("CSLoadTexture");
			_csload = _obj.GetComponent("CSLoadTexture") as CSLoadTexture;
		}
		return _csload;
	}
	
	/// <summary>
	/// 指定したゲームオブジェクトがボディ用のゲームオブジェクトかチェック
	/// </summary>
	/// <returns><c>true</c>, if Body object was checked, <c>false</c> otherwise.</returns>
	/// <param name="_checkObject">Check object.</param>
	private bool checkBodyObject(GameObject _checkObject){
		// Compares by reference, so only the exact objects gathered in Awake count as body.
		foreach (var b in BodyObject) {
			if(_checkObject == b) return true;
		}
		return false;
	}
	
	/// <summary>
	/// エフェクト用の配列を作成
	/// </summary>
	private void CreateEffectArray(){
		// Each list is created only when null, so existing effects survive repeated calls.
		if(WeaponEffect == null){
			WeaponEffect = new List<GameObject>();
		}
		if(ShieldEffect == null){
			ShieldEffect = new List<GameObject>();
		}
		if(HelmetEffect == null){
			HelmetEffect = new List<GameObject>();
		}
		if(BodyEffect == null){
			BodyEffect = new List<GameObject>();
		}
		if(FaceEffect == null){
			FaceEffect = new List<GameObject>();
		}
	}
}
