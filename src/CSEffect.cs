/*
 * Maps an integer effect ID to an effect prefab and to a row of placement numbers, and remaps
 * vectors for equipment parts. EffectSourceLoad walks EffectList once and loads each named prefab
 * from Resources into EffectSource, so a row's position in EffectList becomes its effect ID.
 * getEffectPrefab then reads that list by index and must only be called after loading.
 * getEffectDataList reads a separate numeric table, EffectDataArray, by its own row index and
 * returns the row with two columns swapped. The three vector helpers are pure functions that
 * reorder or replace axes according to the equipment part and, for Euler angles, the character's
 * direction.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Derives from MonoBehaviour, yet every member shown is static, so callers use the class name and
/// need no instance. The two tables and the loaded list are shared by every caller.
/// </summary>
public class CSEffect : MonoBehaviour{
	/*
	 * EffectList
	 * column-1 : Effect prefab name
	 * FYI, don't delete the prefab name of effect in column-1,even if you did'nt use it. Because effectID is fixed by line number.
	 */
    private static string[,] EffectList = {
		 {"pc_com_001","0","0","0","0"},
		 {"pc_com_002","0","0","0","0"},
		 {"pc_com_003","0","0","0","0"},
		 {"pc_com_004","0","0","0","0"},
		 {"pc_com_005","0","0","0","0"},
		 {"pc_com_006","0","0","0","0"},
		 {"pc_com_007","0","0","0","0"},
		 {"pc_com_008","0","0","0","0"},
		 {"pc_com_009","0","0","0","0"},
		 {"pc_com_010","0","0","0","0"},
		 {"pc_com_011","0","0","0","0"},
		 {"pc_com_012","0","0","0","0"},
		 {"pc_com_013","0","0","0","0"},
		 {"pc_com_014","0","0","0","0"},
		 {"pc_com_015","0","0","0","0"},
		 {"pc_com_016","0","0","0","0"},
		 {"pc_com_017","0","0","0","0"},
		 {"pc_com_018","0","0","0","0"},
		 {"pc_com_019","0","0","0","0"},
		 {"pc_com_020","0","0","0","0"},
		 {"pc_com_021","0","0","0","0"},
		 {"pc_com_022","0","0","0","0"},
		 {"pc_com_023","0","0","0","0"},
		 {"pc_com_024","0","0","0","0"},
		 {"pc_com_025","0","0","0","0"},
		 {"pc_com_026","0","0","0","0"},
		 {"pc_com_027","0","0","0","0"},
		 {"pc_com_028","0","0","0","0"},
		 {"pc_com_029","0","0","0","0"},
		 {"pc_com_030","0","0","0","0"},
		 {"pc_com_031","0","0","0","0"},
		 {"pc_com_032","0","0","0","0"},
		 {"pc_com_033","0","0","0","0"},
		 {"pc_com_034","0","0","0","0"},
		 {"pc_com_035","0","0","0","0"},
		 {"pc_com_036","0","0","0","0"},
		 {"pc_com_037","0","0","0","0"},
		 {"pc_com_038","0","0","0","0"},
		 {"pc_com_039","0","0","0","0"},
		 {"pc_com_040","0","0","0","0"},
		 {"pc_com_041","0","0","0","0"},
		 {"pc_com_042","0","0","0","0"},
		 {"pc_com_043","0","0","0","0"},
		 {"pc_com_044","0","0","0","0"},
		 {"pc_com_045","0","0","0","0"},
		 {"pc_com_046","0","0","0","0"},
		 {"pc_com_047","0","0","0","0"},
		 {"pc_com_048","0","0","0","0"},
		 {"pc_com_049","0","0","0","0"},
		 {"pc_atk_001","0","0","0","0"},
		 {"pc_atk_002","0","0","0","0"},
		 {"pc_atk_003","0","0","0","0"},
		 {"pc_atk_004","0","0","0","0"},
		 {"pc_atk_005","0","0","0","0"},
		 {"pc_atk_006","0","0","0","0"},
		 {"pc_atk_007","0","0","0","0"},
		 {"pc_atk_008","0","0","0","0"},
		 {"pc_atk_009","0","0","0","0"},
		 {"pc_atk_010","0","0","0","0"},
		 {"pc_atk_011","0","0","0","0"},
		 {"pc_atk_012","0","0","0","0"},
		 {"pc_atk_013","0","0","0","0"},
		 {"pc_atk_014","0","0","0","0"},
		 {"pc_atk_015","0","0","0","0"},
		 {"pc_atk_016","0","0","0","0"},
		 {"pc_atk_017","0","0","0","0"},
		 {"pc_atk_018","0","0","0","0"},
		 {"pc_atk_019","0","0","0","0"},
		 {"pc_atk_020","0","0","0","0"},
		 {"pc_atk_021","0","0","0","0"},
		 {"pc_atk_022","0","0","0","0"},
		 {"pc_atk_023","0","0","0","0"},
		 {"pc_atk_024","0","0","0","0"},
		 {"pc_atk_025","0","0","0","0"},
		 {"pc_atk_026","0","0","0","0"},
		 {"pc_atk_027","0","0","0","0"},
		 {"pc_atk_028","0","0","0","0"},
		 {"pc_atk_029","0","0","0","0"},
		 {"pc_atk_030","0","0","0","0"},
		 {"pc_atk_031","0","0","0","0"},
		 {"pc_atk_032","0","0","0","0"},
		 {"pc_atk_033","0","0","0","0"},
		 {"pc_atk_034","0","0","0","0"},
		 {"pc_atk_035","0","0","0","0"},
		 {"pc_atk_036","0","0","0","0"},
		 {"pc_atk_037","0","0","0","0"},
		 {"pc_atk_038","0","0","0","0"},
		 {"pc_atk_039","0","0","0","0"},
		 {"pc_atk_040","0","0","0","0"},
		 {"pc_atk_041","0","0","0","0"},
		 {"pc_atk_042","0","0","0","0"},
		 {"pc_atk_043","0","0","0","0"},
		 {"pc_atk_044","0","0","0","0"},
		 {"pc_atk_045","0","0","0","0"},
		 {"pc_atk_046","0","0","0","0"},
		 {"pc_atk_047","0","0","0","0"},
		 {"pc_atk_048","0","0","0","0"},
		 {"pc_atk_049","0","0","0","0"},
		 {"pc_atk_050","0","0","0","0"},
		 {"pc_atk_051","0","0","0","0"},
		 {"pc_atk_052","0","0","0","0"},
		 {"pc_atk_053","0","0","0","0"},
		 {"pc_atk_054","0","0","0","0"},
		 {"pc_atk_055","0","0","0","0"},
		 {"pc_atk_056","0","0","0","0"},
		 {"pc_sup_001","0","0","0","0"},
		 {"pc_sup_002","0","0","0","0"},
		 {"pc_sup_003","0","0","0","0"},
		 {"pc_sup_004","0","0","0","0"},
		 {"pc_sup_005","0","0","0","0"},
		 {"pc_sup_006","0","0","0","0"},
		 {"pc_sup_007","0","0","0","0"},
		 {"pc_sup_008","0","0","0","0"},
		 {"pc_sup_009","0","0","0","0"},
		 {"pc_sup_010","0","0","0","0"},
		 {"pc_sup_011","0","0","0","0"},
		 {"pc_sup_012","0","0","0","0"},
		 {"pc_sup_013","0","0","0","0"},
		 {"pc_sup_014","0","0","0","0"},
		 {"pc_sup_015","0","0","0","0"},
		 {"pc_sup_016","0","0","0","0"},
		 {"pc_sup_017","0","0","0","0"},
		 {"pc_sta_001","0","0","0","0"},
		 {"pc_sta_002","0","0","0","0"},
		 {"pc_sta_003","0","0","0","0"},
		 {"pc_sta_004","0","0","0","0"},
		 {"pc_sta_005","0","0","0","0"},
		 {"pc_sta_006","0","0","0","0"},
		 {"pc_sta_007","0","0","0","0"},
		 {"pc_sta_008","0","0","0","0"},
		 {"pc_sta_009","0","0","0","0"},
		 {"pc_sta_010","0","0","0","0"},
		 {"pc_sta_011","0","0","0","0"},
		 {"pc_sta_012","0","0","0","0"},
		 {"pc_sta_013","0","0","0","0"},
		 {"pc_sta_014","0","0","0","0"},
		 {"pc_sta_015","0","0","0","0"},
		 {"pc_sta_016","0","0","0","0"},
		 {"pc_sta_017","0","0","0","0"},
		 {"pc_sta_018","0","0","0","0"},
		 {"pc_sta_019","0","0","0","0"},
		 {"pc_sta_020","0","0","0","0"},
		 {"pc_sta_021","0","0","0","0"},
		 {"pc_sta_022","0","0","0","0"},
		 {"pc_sta_023","0","0","0","0"},
		 {"pc_sta_024","0","0","0","0"},
		 {"pc_sta_025","0","0","0","0"},
		 {"pc_sta_026","0","0","0","0"},
		 {"pc_sta_027","0","0","0","0"},
		 {"pc_sta_028","0","0","0","0"},
		 {"pc_sta_029","0","0","0","0"},
		 {"pc_sta_030","0","0","0","0"},
		 {"pc_sta_031","0","0","0","0"},
		 {"pc_sta_032","0","0","0","0"},
		 {"pc_sta_033","0","0","0","0"},
		 {"pc_sta_034","0","0","0","0"},
		 {"pc_sta_035","0","0","0","0"},
		 {"pc_sta_036","0","0","0","0"},
		 {"pc_sta_037","0","0","0","0"},
		 {"pc_sta_038","0","0","0","0"},
		 {"boss_com_001","0","0","0","0"},//enemy specialreaction golden star effect
		 {"boss_com_002","0","0","0","0"},//enemy specialreaction gold rose pedal effect 
		 {"boss_com_003","0","0","0","0"},//enemy specialreaction silver star effect  
		 {"boss_com_004","0","0","0","0"},//enemy specialreaction popcorn rose effect 
		 {"boss_com_005","0","0","0","0"},//enemy specialreaction silver rose pedal effect 
		 {"boss_com_006","0","0","0","0"},//enemy specialreaction popcorn star effect
		 {"boss_com_007","0","0","0","0"},//enemy normalreaction super nova effect
		 {"boss_com_008","0","0","0","0"},//enemy normalreaction flash effect
		 {"boss_com_009","0","0","0","0"},//enemy normalreaction magic circle effect
		 {"boss_com_010","0","0","0","0"},//enemy normalreaction electricity effect
		 {"boss_atk_001","0","0","0","0"},//"enemy normalattack orb  
		 {"boss_atk_003","0","0","0","0"},//"enemy normalattack hold up ribbon
		 {"boss_atk_004","0","0","0","0"},//"enemy normalattack no feeling effect
		 {"boss_atk_005","0","0","0","0"},//enemy normalattack huge missile effect
		 {"boss_atk_007","0","0","0","0"},//electricity effect 
		 {"boss_atk_008","0","0","0","0"},//electricity plus bomb effect
		 {"boss_atk_009","0","0","0","0"},//Red flash bomb
		 {"boss_atk_010","0","0","0","0"},//Burning red square
		 {"boss_atk_011","0","0","0","0"},//Flash bomb(black) effect
		 {"boss_atk_012","0","0","0","0"},//Flash bomb(white) effect
		 {"boss_atk_013","0","0","0","0"},//fire bomb effect
		 {"boss_atk_014","0","0","0","0"},//gold flash bomb
		 {"boss_atk_015","0","0","0","0"},//purple flash bomb
		 {"boss_atk_016","0","0","0","0"},//smoke bomb
		 {"boss_atk_017","0","0","0","0"},//transparent fire bomb effect
		 {"boss_atk_018","0","0","0","0"},//super nova bomb effect
		 {"boss_atk_019","0","0","0","0"},//big storm bomb effect
		 {"boss_atk_020","0","0","0","0"},//sonic boom(fast movement)
		 {"boss_atk_021","0","0","0","0"},//sonic boom(not moving)
		 {"boss_atk_022","0","0","0","0"},//bird that stamps effect
		 {"boss_atk_023","0","0","0","0"},//big explosion effect2
		 {"boss_atk_024","0","0","0","0"},//blue flash bomb effect
		 {"boss_sup_001","0","0","0","0"},//nothing to do with (small red hear)
		 {"boss_sup_002","0","0","0","0"},//heal effect(green cross)
		 {"boss_sta_001","0","0","0","0"},//contrast cirlce
		 {"boss_sta_002","0","0","0","0"},//contrast star
		 {"boss_sta_003","0","0","0","0"},//enemy selected effect circle 
		 {"pc_sta_007_55","0","0","0","0"},//defence 90%
		 {"pc_sta_007_70","0","0","0","0"},//defence 80%
		 {"pc_sta_008_55","0","0","0","0"},//defence increase 20%
		 {"pc_sta_008_70","0","0","0","0"},//defence increase 30%
		 {"pc_sta_009_55","0","0","0","0"},//R · block 100%
		 {"pc_sta_009_70","0","0","0","0"},//R · block 125%
		 {"pc_sta_010_55","0","0","0","0"},//fever
		 {"pc_sta_010_70","0","0","0","0"},//fever
		 {"pc_sta_011_55","0","0","0","0"},//state.01
		 {"pc_sta_011_70","0","0","0","0"},//state.01
		 {"pc_sta_012_55","0","0","0","0"},//strength 20%
		 {"pc_sta_012_70","0","0","0","0"},//strength 10%
		 {"pc_sta_013_55","0","0","0","0"},//PASSIVE
		 {"pc_sta_013_70","0","0","0","0"},//PASSIVE
		 {"pc_sta_014_55","0","0","0","0"},//mirror
		 {"pc_sta_014_70","0","0","0","0"},//mirror
		 {"pc_sta_015_55","0","0","0","0"},//spring garden
		 {"pc_sta_015_70","0","0","0","0"},//spring garden
		 {"pc_sta_016_55","0","0","0","0"},//vest ofstrong light
		 {"pc_sta_016_70","0","0","0","0"},//vest ofstrong light
		 {"pc_sta_017_55","0","0","0","0"},//mind
		 {"pc_sta_017_70","0","0","0","0"},//mind
		 {"pc_sta_018_55","0","0","0","0"},//dream candy
		 {"pc_sta_018_70","0","0","0","0"},//dream candy
		 {"pc_sta_019_55","0","0","0","0"},//passive skill speculation
		 {"pc_sta_019_70","0","0","0","0"},//passive skill speculation
		 {"pc_sta_020_55","0","0","0","0"},//immotal soul
		 {"pc_sta_020_70","0","0","0","0"},//immotal soul
		 {"pc_sta_021_55","0","0","0","0"},//ultramarine
		 {"pc_sta_021_70","0","0","0","0"},//ultramarine
		 {"pc_sta_022_55","0","0","0","0"},//darkroom
		 {"pc_sta_022_70","0","0","0","0"},//darkroom
		 {"pc_sta_023_55","0","0","0","0"},//PASSIVE_01
		 {"pc_sta_023_70","0","0","0","0"},//PASSIVE_01
		 {"pc_sta_024_55","0","0","0","0"},//PASSIVE_02
		 {"pc_sta_024_70","0","0","0","0"},//PASSIVE_02
		 {"pc_sta_025_55","0","0","0","0"},//PASSIVE_03
		 {"pc_sta_025_70","0","0","0","0"},//PASSIVE_03
		 {"pc_sta_026_55","0","0","0","0"},//PASSIVE_04
		 {"pc_sta_026_70","0","0","0","0"},//PASSIVE_04
		 {"pc_sta_027_55","0","0","0","0"},//PASSIVE_05
		 {"pc_sta_027_70","0","0","0","0"},//PASSIVE_05
		 {"pc_sta_028_55","0","0","0","0"},//PASSIVE_06
		 {"pc_sta_028_70","0","0","0","0"},//PASSIVE_06
		 {"pc_sta_029_55","0","0","0","0"},//PASSIVE_07
		 {"pc_sta_029_70","0","0","0","0"},//PASSIVE_07
		 {"pc_sta_030_55","0","0","0","0"},//PASSIVE_08
		 {"pc_sta_030_70","0","0","0","0"},//PASSIVE_08
		 {"pc_sta_031_55","0","0","0","0"},//PASSIVE_09
		 {"pc_sta_031_70","0","0","0","0"},//PASSIVE_09
		 {"pc_sta_032_55","0","0","0","0"},//PASSIVE_10
		 {"pc_sta_032_70","0","0","0","0"},//PASSIVE_10
		 {"pc_sta_033_55","0","0","0","0"},//PASSIVE_11
		 {"pc_sta_033_70","0","0","0","0"},//PASSIVE_11
		 {"pc_sta_034_55","0","0","0","0"},//PASSIVE_12
		 {"pc_sta_034_70","0","0","0","0"},//PASSIVE_12
		 {"pc_sta_038_55","0","0","0","0"},//Flower Queen 2nd act
		 {"pc_sta_038_70","0","0","0","0"},//Flower Queen 2nd act
		 {"pc_atk_058","0","0","0","0"},//Flower Queen Active Skill
    };
   
    /// <summary>
    /// Loaded prefabs, one entry per EffectList row in the same order, so entry N is the prefab for
    /// effect ID N. It stays null until EffectSourceLoad runs, and getEffectPrefab reads it without
    /// a null check.
    /// </summary>
    private static System.Collections.ArrayList EffectSource = null;
	
	/// <summary>
	///  Perform loading of EffectPrefab
	/// </summary>
    public static void EffectSourceLoad(){
        // The null check makes loading happen once; any later call does nothing.
        if(EffectSource == null){
            EffectSource = new System.Collections.ArrayList();
            // EffectList is a rectangular [rows,5] array whose Length counts every cell, so
            // dividing by the 5 columns gives the row count. Only column 0 is read here; the other
            // four columns are never used by this code.
            for(int nCnt = 0;nCnt < (EffectList.Length / 5);nCnt++){
                // Resources.Load returns null when no asset exists at the path, and that null is
                // still added, which keeps later indices aligned with EffectList rows. For row 0
                // the path is "Effect/pc_com_001".
                EffectSource.Add(Resources.Load("Effect/" + EffectList[nCnt,0]));
            }
        }
    }
	
	/// <summary>
	/// Get the effectPrefab in effectID
	/// </summary>
	/// <returns>The effect prefab.</returns>
	/// <param name="_effectID">Effect ID.</param>
    public static GameObject getEffectPrefab(int _effectID){
        // The as cast yields null when the entry is not a GameObject, including a null entry from
        // a failed load. A negative ID, or one at or past the row count, throws
        // ArgumentOutOfRangeException. Calling before EffectSourceLoad throws
        // NullReferenceException because EffectSource is still null.
        return EffectSource[_effectID] as GameObject;
    }
	/// <summary>
	/// Get the effectID,it convert effect data to Arraylist.
	/// </summary>
	/// <returns>The effect data list.</returns>
	/// <param name="_effectID">Effect ID.</param>
	public static ArrayList getEffectDataList(int _effectID){
		// _effectID here indexes EffectDataArray, not EffectList, so the same number can name
		// unrelated rows in the two tables. Each double is boxed into the ArrayList, so callers
		// must unbox to double; unboxing straight to int or float throws InvalidCastException.
		ArrayList effectDataList = new ArrayList();
		effectDataList.Add(EffectDataArray[_effectID,0]);
		effectDataList.Add(EffectDataArray[_effectID,1]);
		effectDataList.Add(EffectDataArray[_effectID,2]);
		effectDataList.Add(EffectDataArray[_effectID,3]);
		// Columns 8 and 4 trade places in the output: position 4 receives column 8 and position 8
		// receives column 4, while columns 5 to 7 keep their positions. For row 0,
		// {128,197,198,1.356,-3.01,120.613,0,15,3.01,0,0,180}, the list becomes
		// 128,197,198,1.356,3.01,120.613,0,15,-3.01,0,0,180.
		effectDataList.Add(EffectDataArray[_effectID,8]);
		effectDataList.Add(EffectDataArray[_effectID,5]);
		effectDataList.Add(EffectDataArray[_effectID,6]);
		effectDataList.Add(EffectDataArray[_effectID,7]);
		effectDataList.Add(EffectDataArray[_effectID,4]);
        // Columns 9 to 11 pass through unchanged, so the list always has 12 entries. A row index
        // outside the table throws IndexOutOfRangeException before anything is returned.
        effectDataList.Add(EffectDataArray[_effectID, 9]);
        effectDataList.Add(EffectDataArray[_effectID, 10]);
        effectDataList.Add(EffectDataArray[_effectID, 11]);
		return effectDataList;
	}

	/// <summary>
	/// Convert a position to the axes of an equipment part.
	/// </summary>
	public static Vector3 ConvertPositiontoEquipParts(CharacterObjectParts _parts, Vector3 _defaultPosition){
		// Builds a new vector and leaves the argument untouched. Parts other than the four named
		// below fall through to a plain copy.
		Vector3 position = new Vector3(0f, 0f, 0f);
		switch(_parts){
		// Weapon and Shield swap the y and z axes, so (1,2,3) becomes (1,3,2).
		case CharacterObjectParts.Weapon:
		case CharacterObjectParts.Shield:
			position.x = _defaultPosition.x;
			position.y = _defaultPosition.z;
			position.z = _defaultPosition.y;
			break;
		// Helmet and Face swap x and y instead, so (1,2,3) becomes (2,1,3).
		// ConvertRotatetoEquipParts maps these two parts differently, so position and rotation are
		// not remapped the same way.
		case CharacterObjectParts.Helmet:
		case CharacterObjectParts.Face:
			position.x = _defaultPosition.y;
			position.y = _defaultPosition.x;
			position.z = _defaultPosition.z;
			break;
		default:
			position.x = _defaultPosition.x;
			position.y = _defaultPosition.y;
			position.z = _defaultPosition.z;
			break;
		}
		return position;
	}

	/// <summary>
	/// Convert a rotation to the axes of an equipment part.
	/// </summary>
	public static Vector3 ConvertRotatetoEquipParts(CharacterObjectParts _parts, Vector3 _defaultRotate){
		Vector3 rotate = new Vector3(0f, 0f, 0f);
		switch(_parts){
		// Weapon and Shield use the same y and z swap as ConvertPositiontoEquipParts, so
		// (10,20,30) becomes (10,30,20).
		case CharacterObjectParts.Weapon:
		case CharacterObjectParts.Shield:
			rotate.x = _defaultRotate.x;
			rotate.y = _defaultRotate.z;
			rotate.z = _defaultRotate.y;
			break;
		// Helmet and Face take a cyclic shift, not a swap: x gets z, y gets x and z gets y, so
		// (10,20,30) becomes (30,10,20). Applying it three times restores the original order.
		case CharacterObjectParts.Helmet:
		case CharacterObjectParts.Face:
			rotate.x = _defaultRotate.z;
			rotate.y = _defaultRotate.x;
			rotate.z = _defaultRotate.y;
			break;
		// Any other part, including Face's and Helmet's siblings not named above, keeps the
		// rotation as given.
		default:
			rotate.x = _defaultRotate.x;
			rotate.y = _defaultRotate.y;
			rotate.z = _defaultRotate.z;
			break;
		}
		return rotate;
	}

	/// <summary>
	/// Get the euler angles of an equipment part for the character's direction.
	/// </summary>
	public static Vector3 GetEulerAngles(CharacterDirection _direction, CharacterObjectParts _parts, Vector3 _defaultAngle){
		// When the direction equals the enum's default value, its zero value, the input angle is
		// returned unchanged. Any other direction discards the input entirely and returns a fixed
		// angle chosen by the part.
		if(_direction == default(CharacterDirection)){
			return _defaultAngle;
		}
		// _defaultAngle is a Vector3 struct passed by value, so overwriting its fields here
		// changes only the local copy, never the caller's variable.
		switch(_parts){
		// Helmet gets (270,0,0) and Face (90,0,0), tilts of opposite sign about the x axis. Every
		// other part, including Weapon and Shield, is reset to (0,0,0).
		case CharacterObjectParts.Helmet:
			_defaultAngle.x = 270f;
			_defaultAngle.y = 0f;
			_defaultAngle.z = 0f;
			break;
		case CharacterObjectParts.Face:
			_defaultAngle.x = 90f;
			_defaultAngle.y = 0f;
			_defaultAngle.z = 0f;
			break;
		default:
			_defaultAngle.x = 0f;
			_defaultAngle.y = 0f;
			_defaultAngle.z = 0f;
			break;
		}
		return _defaultAngle;
	}

    /// <summary>
    /// Rows of twelve numbers, read only through getEffectDataList and keyed by row position. The
    /// first column is not that key: row 0 begins with 128, and some first-column values such as
    /// 153 and 155 appear on two adjacent rows, so inserting or removing a row shifts every later
    /// ID. Rows starting 137 to 152 appear twice with different numbers, and the last row repeats
    /// 151 with 90 in its final column.
    /// </summary>
    private static double[,] EffectDataArray = {
		{128	,197	,198	,1.356	,-3.01	,120.613	,0	,15	,3.01	,0	,0	,180},
		{129	,199	,200	,0.346	,-2.843	,145.405	,0	,30	,2.843	,0	,0	,180},
		{130	,201	,202	,0.74	,-10	,169.97		,0	,45	,10.0	,0	,0	,180},
		{131	,203	,204	,1.356	,-3.01	,120.613	,0	,15	,3.01	,0	,0	,180},
		{132	,205	,206	,0.346	,-2.843	,145.405	,0	,30	,2.843	,0	,0	,180},
		{133	,207	,208	,0.74	,-3.81	,169.97		,0	,45	,3.81	,0	,0	,180},
		{134	,209	,210	,1.356	,-3.01	,120.613	,0	,15	,3.01	,0	,0	,180},
		{135	,211	,212	,0.346	,-2.843	,145.405	,0	,30	,2.843	,0	,0	,180},
		{136	,213	,214	,0.74	,-3.81	,169.97		,0	,45	,3.81	,0	,0	,180},
		{137	,215	,216	,0.807	,-3.089	,126.84		,0	,15	,3.089	,0	,0	,180},
		{138	,217	,218	,0.382	,-5.128	,174.29		,0	,30	,5.128	,0	,0	,180},
		{139	,219	,220	,0.092	,-7.518	,271.067	,0	,45	,7.518	,0	,0	,180},
		{140	,221	,222	,0.653	,-3.919	,126.775	,0	,15	,3.919	,0	,0	,180},
		{141	,223	,224	,0.966	,-4.228	,217.224	,0	,30	,4.228	,0	,0	,180},
		{142	,225	,226	,0.709	,-6.028	,272.023	,0	,45	,6.028	,0	,0	,180},
		{143	,227	,228	,-1.766	,-2.709	,68.693		,0	,15	,2.709	,0	,0	,180},
		{144	,229	,230	,1.043	,-5.975	,218.18		,0	,30	,5.975	,0	,0	,180},
		{145	,231	,232	,1.117	,-7.25	,270.42		,0	,45	,7.25	,0	,0	,180},
		{146	,233	,234	,-0.205	,-7.626	,144.65		,0	,15	,7.626	,0	,0	,180},
		{147	,235	,236	,-13.04	,-7.416	,312.86		,0	,15	,7.416	,0	,0	,180},
		{148	,237	,238	,0.617	,-0.69	,270.32		,0	,15	,-0.69	,0	,0	,180},
		{149	,239	,240	,0.287	,-5.22	,212.65		,0	,15	,5.22	,0	,0	,180},
		{150	,241	,242	,0		,0		,0			,0	,15	,0		,0	,0	,180},
		{151	,243	,244	,-18.7	,2.1	,230.35		,0	,15	,-5.75	,0	,270,180},
		{152	,245	,246	,1.87	,-5.791	,175.94		,0	,15	,5.791	,0	,0	,180},
		{153	,247	,248	,9.45	,2.36	,27.46		,0	,15	,-2.36	,0	,0	,180},
		{153	,247	,248	,22.61	,2.33	,-12.39		,0	,15	,-2.33	,0	,0	,180},
		{154	,249	,250	,-6.49	,-19.21	,-1.99		,0	,15	,-19.21	,0	,0	,180},
		{155	,251	,252	,-6.49	,-19.21	,-1.99		,0	,15	,-19.21	,0	,0	,180},
		{155	,251	,252	,-6.49	,-19.21	,-1.99		,0	,15	,-19.21	,0	,0	,180},
		{156	,253	,254	,0		,0		,0			,0	,15	,0		,0	,0	,180},
		{157	,255	,256	,0		,0		,0			,0	,15	,0		,0	,0	,180},
		{158	,257	,258	,0		,0		,0			,0	,15	,0		,0	,0	,180},
		{194	,194	,194	,0		,20		,270		,0	,0	,-20	,0	,0	,180},//共通攻撃１部分１
		{194	,194	,194	,0		,-10	,270		,0	,0	,-1		,0	,0	,180},//共通攻撃１部分２
		{194	,194	,194	,0		,10		,270		,0	,0	,-1		,90	,0	,0},//共通攻撃１部分３
		{194	,194	,194	,0		,8		,90			,0	,0	,-8		,-90,0	,0},//共通攻撃１部分４
		{194	,194	,194	,0		,10		,270		,0	,0	,-10	,-90,0	,0},//共通攻撃１部分５
		//0,5調整
		{137	,215	,216	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{138	,217	,218	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{139	,219	,220	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{140	,221	,222	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{141	,223	,224	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{142	,225	,226	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{143	,227	,228	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{144	,229	,230	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{145	,231	,232	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{146	,233	,234	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{147	,235	,236	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{148	,237	,238	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{149	,239	,240	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{150	,241	,242	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{151	,243	,244	,0		,5		,0			,0	,0	,-5		,0	,270,180},
		{152	,245	,246	,0		,5		,0			,0	,0	,-5		,0	,0	,180},
		{151	,243	,244	,0		,5		,0			,0	,0	,-5		,0	,270,90}//ダブル時特殊処理
    };
}
