// Card, equipment and skill numbers as the master files and Player's arrays hold them.

// Android card ids that CardMaster migrates to other ids.
public static class SpecialCardID
{
	public const int Android_464	= 464;
	public const int Android_1124	= 1124;
	public const int Android_1125	= 1125;
	public const int Android_2131	= 2131;
	public const int Android_4198	= 4198;
	public const int Android_4199	= 4199;
	public const int Android_4200	= 4200;
	public const int Android_6615	= 6615;
	public const int Android_6616	= 6616;
	public const int Android_6617	= 6617;
	public const int Android_9350	= 9350;
	public const int Android_9351	= 9351;
	public const int Android_10310	= 10310;
}

// Equipment slot: the second index of Player.EquipData (as CardMaster.BattleEquip numbers them).
public enum EQUIP_INDEX
{
	WEAPON	= 0,	// weapon
	TORSO	= 1,	// torso
	GREAVES	= 2,	// waist
	BODY	= 3,	// means of moving
	FOOT	= 4,	// feet
	HEAD	= 5,	// head
	MAX		= 6,
}

// "element" of the card masters (the numbers of SkillElement and Const.ELEMENT_*).
public enum CardElement
{
	None	= 0,
	Fire	= 1,
	Water	= 2,
	Wind	= 3,
	Earth	= 4,
	Shine	= 5,
	Dark	= 6,
}

// "rare" of the card masters (Const.RARE_*).
public enum Rarelity
{
	R	= Const.RARE_BRONZE,
	SR	= Const.RARE_SILVER,
	SSR	= Const.RARE_GOLD,
	XR	= Const.RARE_PLATINUM,
	UR	= Const.RARE_SUPER,
	SEC	= Const.RARE_SSPLATINUM,
}

// CardMaster.GetEquipType as IconController draws it: images/12_03_01 to 06 in this order.
public enum EquipType
{
	Sword	= 0,
	Rod		= 1,
	Bow		= 2,
	Lance	= 3,
	Axe		= 4,
	Staff	= 5,
}

// Skill master "category" of charm skills (after the battle categories 0-46 of SkillCategory and
// BattleSkill).
public enum CardCategory
{
	CharmEvolve_Attack	= 47,
	CharmEvolve_Magic	= 48,
}

// Where item and currency ids begin; lower ids are cards.
public enum CardIDPrefix
{
	ITEM_ID_START	= Const.ITEM_INDEX_TOP,
	GEM_ID_START	= Const.ITEM_GEM2,
}

public enum CardId
{
	CARD_01	= Const.CARD_INDEX_SWORD,	// the first sword, the starter card
}

// Card master "move_type" (a missing one reads "0").
public enum MoveTypeKind
{
	MOVE_TYPE_WALK	= 0,
}
