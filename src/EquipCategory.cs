/// <summary>
/// Equipment categories; CategoryMAX is 11, the number of categories before it.
/// </summary>
public enum EquipCategory
{
	Sowrd,
	Axe,
	Hammer,
	Dagger,
	Staff,
	Wand,
	Helmet,
	Mask,
	Armor,
	Shield,
	Acce,
	CategoryMAX,
};
