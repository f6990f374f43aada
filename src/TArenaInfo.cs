/*
 * Holds one arena's settings as public fields with no behaviour: rule, weapon-limit and element
 * modifiers, time strings, item slots, four prize tables, and rank and point values.
 */
using UnityEngine;

public class TArenaInfo {
	/// <summary>
	/// Sets the length of all four prize arrays below and of the icon array in TArenaObject.
	/// </summary>
	public const int PRIZE_MAX = 50;

	public int OpenId;
	public int OpenStatus;
	public int IsClosed;
	public int JoinNum;
	public int MemberMax;
	public int Group;
	public int Grade;
	public int RoomId;
	public ArenaRule Rule;
	public int Type;
	public int WpLimit;
	public float WpLimitParamAtk;
	public float WpLimitParamDef;
	public float WpLimitParamSkl;
	public int ElmType;
	public float ElmAtkUp;
	public float ElmDefUp;
	public float PhyAtkUp;
	public float PhyDefUp;
	public float MagAtkUp;
	public float MagDefUp;
	public string BattleMsg;
	public string StartTime;
	public string EndTime;
	public string Name;
	public int Item1;
	public int Item2;
	public int Item3;
	public int Item4;
	public int Item1Rank;
	public int Item2Rank;
	public int Item3Rank;
	public int Challenge;
	public int PrizeMax;
	/// <summary>
	/// Each prize array gets PRIZE_MAX entries when the object is built, whatever PrizeMax later
	/// holds; an index of fifty or more throws.
	/// </summary>
	public int[] PrizeItem = new int[TArenaInfo.PRIZE_MAX];
	public int[] PrizePoint = new int[TArenaInfo.PRIZE_MAX];
	public int[] PrizeType = new int[TArenaInfo.PRIZE_MAX];
	public int[] PrizeNum = new int[TArenaInfo.PRIZE_MAX];
	public string OpenTime;
	public string CloseTime;
	public int LastHour;
	public int LastMinute;
	public int GetItemNum;
	public int GetBonusNum;
	public int MyRank;
	public int MyPoint;
};
