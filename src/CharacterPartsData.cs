using UnityEngine;

/// <summary>
/// キャラのパーツ情報列挙値.
/// </summary>
public enum CharacterPartsData
{
	/// <summary>
	/// Data_Hair is zero, so an unset field reads as Data_Hair.
	/// </summary>
	Data_Hair = 0,
	Data_Head,
	Data_Shadow
};
