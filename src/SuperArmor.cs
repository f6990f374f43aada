/// <summary>
/// Three armor levels: NonArmor at 0, then Armor_1 and Armor_2.
/// </summary>
public enum SuperArmor
	{
	NonArmor = 0,
	Armor_1,
	Armor_2
	};
