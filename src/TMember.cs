/*
 * Plain record of one member: ids, name, points and rank, level, appearance, an id and level for
 * each equipment slot, and two int fields.
 */
using UnityEngine;

public class TMember {
	public int Id;
	public int ComId;
	public string Name;
	public int Pts;
	public int Rank;
	public int Level;
	public int Gender;
	public int HairType;
	public int HairColor;
	public int WeaponId;
	public int WeaponLevel;
	public int HelmetId;
	public int HelmetLevel;
	public int MaskId;
	public int MaskLevel;
	public int ArmorId;
	public int ArmorLevel;
	public int ShieldId;
	public int ShieldLevel;
	public int AcceId;
	public int AcceLevel;
	public int CantFight;
	public int IsFollowed;
};
