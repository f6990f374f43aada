using UnityEngine;

// エフェクト情報列挙.
public enum EffectSourceData
{
	EffectName,			// エフェクトの名前.
	Num1,				// エフェクトの値1.
	Num2,				// エフェクトの値2.
	Num3,				// エフェクトの値3.
	Num4,				// エフェクトの値4.
	/// <summary>
	/// DataMax is 5, the number of data fields, and must stay after the last one.
	/// </summary>
	DataMax,
}

// エフェクト生成データ列挙.
public enum EffectData
{
	EffectScale35,
	EffectScale55,
	EffectScale70,
	PositionX,			// 位置情報X.
	ReversPositionY,	// 位置情報Y反転.
	PositionZ,			// 位置情報Z.
	StartTime,			// 生成開始時間.
	EndTime,			// 終了時間.
	PositionY,
	RotationX,
	RotationY,
	RotationZ
}
