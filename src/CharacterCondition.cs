using UnityEngine;

/// <summary>
/// キャラクターの状態.
/// </summary>
public enum CharacterCondition
{
	/// <summary>
	/// Normal is zero, so an unset condition reads as Normal.
	/// </summary>
	Normal	= 0,
	Poison,
	Paraly,
	Confus,		//混乱
	Dispel,		//鎮静
	Down,		//ダウン
	Drain,		//吸収
	Enclos,		//封印
	Up,			//上昇
	Recovr		//回復
};
