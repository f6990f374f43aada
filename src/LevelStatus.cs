public enum LevelStatus
{
	/// <summary>
	/// Values are explicit, 0 to 4, so reordering members keeps their numbers.
	/// </summary>
	Level	= 0,	//レベル.
	Exp		= 1,	//経験値.
	Ap		= 2,	//AP.
	Hp		= 3,	//HP.
	Wp		= 4,	//WP.
}
