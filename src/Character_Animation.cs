using UnityEngine;

/// <summary>
/// アニメーションの元になる定義列挙です.
/// </summary>
public enum CharacterAnimation
{
	Combo_2 = 0,		//コンボ攻撃2
	Combo_3,			//コンボ攻撃3
	Attack_01,			//攻撃1(強)
	Attack_02,			//攻撃2
	Attack_03,			//攻撃3
	Attack_04,			//攻撃4(上突き)
	Attack_05,			//攻撃5(★)
	Attack_06,			//攻撃6(★)
	Attack_07,			//攻撃7(★)
	Avoid,				//回避
	Change,				//武器持ち変え
	Clash,				//上から攻撃貰い
	Damage_B,			//攻撃貰い後方向
	Damage_F,			//攻撃貰い前方向
	Down,				//倒れこみ
	Fall,				//倒れ状態ループ
	Guard,				//ガード
	Idle,				//待機ルーフ
	Jump,				//ジャンプ
	Lose,				//敗北
	Rize,				//起き上がり
	Rolling,			//前転
	Run_in,				//ランイン
	Run_loop,			//ランループ
	Run_out,			//ランアウト
	Rush,				//突進
	Spell,				//詠唱
	Step_B,				//ステップ後退
	Step_F,				//ステップ前進
	Walk,				//歩きループ
	Win,				//勝利
	/// <summary>
	/// AnimationMax is 31, the count of animations before it, so it must stay last or the count
	/// goes wrong.
	/// </summary>
	AnimationMax,
};

/// <summary>
/// キャラクターのモデル関連の場所情報.
/// </summary>
public enum CharacterObjectParts
{
	ModelRoot,
	Face,
	Hair,
	Head,
	L_Arm_up,
	L_Arm_down,
	R_Arm_up,
	R_Arm_down,
	L_Leg_up,
	L_Leg_down,
	R_Leg_up,
	R_Leg_down,
	L_Foot,
	R_Foot,
	Shadow,
	Weapon,
	Shield,
	Helmet,
	Skirt,
	Body,
};

/// <summary>
/// キャラクターの状態.
/// </summary>
public enum CharacterState
{
	IDLE	= 0,
	MOVE,
	ATTACK,
	MAGICK,
	SKILL,
	DAMAGE_FRONT,
	DAMAGE_BACK,
	DOWN,
	RISE,
	DEATH
};

/// <summary>
/// キャラクターの方向.
/// </summary>
public enum CharacterDirection
{
	/// <summary>
	/// Left is zero, so an unset direction reads as Left.
	/// </summary>
	Left,
	Right
};
