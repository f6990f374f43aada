/*
 * Turns a dictionary into a quest member record in one of two shapes. memberWithDictionary reads
 * the member view with its leader flag, member points, message and follow flag. roomWithDictionary
 * reads the room view with rank and total points, sets IsFollowed to 1 and leaves IsLeader false
 * and Message null.
 */
using System.Collections.Generic;

public class TEventQuestMember
{
	private TEventQuestMember()
	{
	}

	public static TEventQuestMember memberWithDictionary(Dictionary<string, object> dict)
	{
		if (dict == null)
		{
			return null;
		}
		return new TEventQuestMember
		{
			IsLeader = dict.GetBool("is_leader", false),
			Id = dict.GetInt("pid", 0),
			RoomId = dict.GetInt("room_id", -1),
			Pts = (long)dict.GetInt("member_point", 0),
			Name = dict.GetStr("name"),
			Level = dict.GetInt("level", 0),
			Gender = dict.GetInt("gender", 0),
			HairType = dict.GetInt("hair_type"),
			HairColor = dict.GetInt("hair_color"),
			WeaponId = dict.GetInt("weapon_id", 0),
			WeaponLevel = 1,
			HelmetId = dict.GetInt("helmet_id", 0),
			HelmetLevel = 1,
			MaskId = dict.GetInt("mask_id", 0),
			MaskLevel = 1,
			ArmorId = dict.GetInt("armor_id", 0),
			ArmorLevel = 1,
			ShieldId = dict.GetInt("shield_id", 0),
			ShieldLevel = 1,
			AcceId = dict.GetInt("acce_id", 0),
			AcceLevel = 1,
			Message = dict.GetStr("word"),
			IsFollowed = dict.GetInt("is_followed", 1)
		};
	}

	public static TEventQuestMember roomWithDictionary(Dictionary<string, object> dict)
	{
		if (dict == null)
		{
			return null;
		}
		return new TEventQuestMember
		{
			Id = dict.GetInt("pid", 0),
			RoomId = dict.GetInt("room_id", -1),
			Rank = dict.GetInt("rank", -1),
			Pts = dict.GetLong("total_point"),
			Name = dict.GetStr("name"),
			Level = dict.GetInt("level", 0),
			Gender = dict.GetInt("gender", 0),
			HairType = dict.GetInt("hair_type"),
			HairColor = dict.GetInt("hair_color"),
			WeaponId = dict.GetInt("weapon_id", 0),
			WeaponLevel = 1,
			HelmetId = dict.GetInt("helmet_id", 0),
			HelmetLevel = 1,
			MaskId = dict.GetInt("mask_id", 0),
			MaskLevel = 1,
			ArmorId = dict.GetInt("armor_id", 0),
			ArmorLevel = 1,
			ShieldId = dict.GetInt("shield_id", 0),
			ShieldLevel = 1,
			AcceId = dict.GetInt("acce_id", 0),
			AcceLevel = 1,
			IsFollowed = 1
		};
	}

	public bool IsLeader;

	public int Id;

	public int RoomId;

	public string Name;

	public long Pts;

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

	public string Message;

	public int IsFollowed;
}
