/// <summary>
/// None is zero, so an unset sort type reads as unspecified.
/// </summary>
public enum CardSortType {
		/// <summary>
		/// 指定しない
		/// </summary>
		None,
		/// <summary>
		/// ランク（正順）
		/// </summary>
		Rank,
		/// <summary>
		/// ランク（逆順）
		/// </summary>
		RankDesc,
		/// <summary>
		/// レア度（正順）
		/// </summary>
		Rare,
		/// <summary>
		/// レア度（逆順）
		/// </summary>
		RareDesc
}	

/// <summary>
/// None sits last at 7, so default(CardFilterElements) is All, not None.
/// </summary>
public enum CardFilterElements
{
	/// <summary>
	/// 全て
	/// </summary>
	All,
	/// <summary>
	/// 火
	/// </summary>
	Fire,
	/// <summary>
	/// 水
	/// </summary>
	Water,
	/// <summary>
	/// 風
	/// </summary>
	Wind,
	/// <summary>
	/// 土
	/// </summary>
	Earth,
	/// <summary>
	/// 光
	/// </summary>
	Light,
	/// <summary>
	/// 闇
	/// </summary>
	Dark,
	/// <summary>
	/// 無し
	/// </summary>
	None

}

public enum CardFilterParts
{
	/// <summary>
	/// 全て
	/// </summary>
	All,
	/// <summary>
	/// すべての武器
	/// </summary>
	Weapon,
	/// <summary>
	/// 物理武器
	/// </summary>
	WeaponPh,
	/// <summary>
	/// 魔術武器
	/// </summary>
	WeaponMa,
	/// <summary>
	/// 兜
	/// </summary>
	Helmet,
	/// <summary>
	/// 鎧
	/// </summary>
	Armor,
	/// <summary>
	/// 盾
	/// </summary>
	Shield,
	/// <summary>
	/// 仮面
	/// </summary>
	Mask,
	/// <summary>
	/// アクセサリ
	/// </summary>
	Acce
}
