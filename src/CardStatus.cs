/*
 * Gives each card field a fixed, consecutive number from ID at 0 to Icon at 41, grouping motion
 * entries together and giving three skill slots an ID, level and rate each.
 */
using System;
public enum CardStatus
{
	ID			= 0,
	Name		= 1,
	Type		= 2,
	Rare		= 3,
	Wp			= 4,
	MaxLevel	= 5,
	P_Attack	= 6,
	M_Attack	= 7,
	P_Defence	= 8,
	M_Defence	= 9,
	P_AttackUP	= 10,
	M_AttackUP	= 11,
	P_DefenceUP	= 12,
	M_DefenceUP	= 13,
	Range		= 14,
	Element		= 15,
	Effect		= 16,

	MOTION_Magic		= 17,
	MOTION_Attack1	= 18,
	MOTION_Attack2	= 19,
	MOTION_Attack3	= 20,
	MOTION_Attack4	= 21,
	MOTION_Attack5	= 22,
	MOTION_Attack6	= 23,
	MOTION_Attack7	= 24,
	MOTION_2Combo	= 25,
	MOTION_3Combo	= 26,
	MOTION_Jump		= 27,
	MOTION_ROLLING	= 28,
	MOTION_DASH		= 29,

	MoveType	= 30,
		
	/// <summary>
	/// Each skill slot takes three consecutive numbers, so slot n starts at 31 + 3 × (n − 1); slot
	/// 3 starts at 37.
	/// </summary>
	Skill_1_ID		= 31,
	Skill_1_Level	= 32,
	Skill_1_Rate	= 33,

	Skill_2_ID		= 34,
	Skill_2_Level	= 35,
	Skill_2_Rate	= 36,

	Skill_3_ID		= 37,
	Skill_3_Level	= 38,
	Skill_3_Rate	= 39,

	FileName		= 40,
	Icon			= 41,
};
