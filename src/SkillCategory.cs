using UnityEngine;

public enum SkillCategory
{
	AttackMagic = 0,			//カテゴリ　攻撃魔法
	TeamHpHeal,				//カテゴリ　味方回復
	TeamHpTimerHeal,			//カテゴリ　味方タイマー回復
	TeamRevival,				//カテゴリ　味方復活
	TeamAilmentRecovery,		//カテゴリ　味方状態異常回復
	TeamParameterUp,			//カテゴリ　味方各種ステータスアップ
	TeamSpeedUp,				//カテゴリ　味方移動スピードアップ
	SummonBoss,					//カテゴリ　味方召喚(ボス)
	AttackAvoid,				//カテゴリ　攻撃回避
	Warp,						//カテゴリ　ワープ
	ParameterDown,				//カテゴリ　各種ステータスサウン(敵)
	StatusAilment,				//カテゴリ　状態異常付与
	HpDrain,					//カテゴリ　体力吸収
	StatusUpClear,				//カテゴリ　魔法効果消滅
	SupportAilment,				//カテゴリ　援助妨害魔法(S1501)
	HpUp,						//カテゴリ　ライフ向上
	CriticalRateUp,				//カテゴリ　クリティカル率上昇
	GetExpUp,					//カテゴリ　ゲットEXP上昇
	GetMonyUp,					//カテゴリ　ゲットマニー上昇
	ElementRateUp,				//カテゴリ　属性力向上
	ElementRateDown,			//カテゴリ　属性力低下
	MyHeHeal,					//カテゴリ　自身回復
	MyRevival,					//カテゴリ　自身復活
	BossSkill,					//カテゴリ　ボス専用
	SynthesisUp,				//カテゴリ　精錬確率UP
	/// <summary>
	/// MagicAilment is 25; with implicit numbering, every member below shifts if one is inserted
	/// above.
	/// </summary>
	MagicAilment,
	Motion,						//カテゴリ　モーション変更
	ChangeAction,				//カテゴリ　ともだち:モーション変更
	Etc,						//カテゴリ　その他
	UnderShirt,					//カテゴリ　下シャ─ツ
	NonDamage,                 //カテゴリ　ダメージ無効
	MagicHpDrain,				//カテゴリ　HP吸収魔法
	ChangeAttack,               //カテゴリ　攻撃範囲変更魔法
	addAction,                  //カテゴリ　アクション追加
	ChangeCreticalDamage,       //カテゴリクリティカルダメージ変更
	AlwaysAilment,	//カテゴリ　状態異常常時施し
	ChangeTarget,		//カテゴリ　ターゲット強制変更
	HpOperating,		//カテゴリ　体力の破壊
};

public enum SkillElement
{
	Element_Normal = 0,								//属性無し
	Element_Fire,									//火属性
	Element_Water,									//水属性
	Element_Wind,									//風属性
	Element_Earth,									//土属性
	Element_Light,									//光属性
	Element_Dark,									//闇属性
	/// <summary>
	/// Element_Fire to Element_Dark are 1 to 6, the same numbers as Fire to Dark in
	/// CardFilterElements.
	/// </summary>
	Element_Poison,					//stのどく
	Element_Paralys,				//stしびれ
	Element_Confusion,				//stこんらん
};

public enum SkillParameter
{
	/// <summary>
	/// NoParametar is zero, so an unset parameter reads as none.
	/// </summary>
	NoParametar = 0,				//無し
	PhysicsAttack,					//物理攻撃力
	MagicAttack,					//魔法攻撃力
	PhisicsDefense,					//物理防御
	MagicDefense,					//魔法防御
	MoveSpeed,						//移動速度
	MaxHp,							//ＨＰ
	MaxWp,							//ＷＰ
	CliticalRate,					//クリティカル率
	GetExp,							//獲得経験値?
	GetMony,						//獲得マネー
	DamageGiven,					//与ダメージ
	Damage,							//被ダメージ
	EnemyPhysicsAttack,				//Enemy物理攻撃力
	EnemyMagicAttack,				//Enemy魔法攻撃力
	EnemyPhisicsDefense,			//Enemy物理防御
	EnemyMagicDefense,				//Enemy魔法防御
	EnemyMoveSpeed,					//Enemy移動速度
	AilmentTimePoison,				//どく持続時間
	AilmentTimeSuperPoison,			//重度のどく(ST解除のみ）
	AilmentTimeParalys,				//しびれ持続時間
	AilmentTimeConfusion,			//こんらん持続時間
	AilmentTimeSealSkill, 			//技封印持続時間
	AilmentTimeSealCritical, 		//クリティカル封印持続時間
	NoDamagePhysics,				//物理防御無効
	AilmentTimeParameterDown,		//パラメータ打ち消し持続時間
	DefenseRateUp,					//ガード発動率アップ(ガード中ダメージカット60%)
	AvoidRateUp,					//攻撃回避発動率アップ(攻撃回避中ダメージカット100%)
	Combo2RateUp,					//コンボ２発動率アップ
	Combo3RateUp,					//コンボ３発動率アップ
	MagicBallRateUp,				//マジックボール発動率アップ
	AddCounter,						//クリティカルカウンター追加
	MagicBallSpeed,					//なんかEffで、魔法飛ばすのと攻撃の当たる時間を調整してるんだと
	SkillRateUp,					//スキル使用率アップ
	GetObe,							//おぶぇ領域ゲット
	GetStone,						//ストーンゲット
	NoDamageMagic,					//魔法攻撃無効
	NoDamageElement,				//属性攻撃無効
	/// <summary>
	/// Motion parameters run from 38 to MotionCrash at 54 in an order unlike CharacterAnimation, so
	/// no fixed offset converts one enum to the other.
	/// </summary>
	MotionDown,						//モーションダウン
	MotionSpell,					//モーション詠唱
	MotionAttack01,					//モーション強攻撃？
	MotionAttack02,					//モーション攻撃２
	MotionAttack03,					//モーション攻撃３
	MotionAttack04,					//モーション攻撃４(上突き?)
	MotionAttack05,					//モーション攻撃５
	MotionAttack06,					//モーション攻撃６
	MotionAttack07,					//モーション攻撃７
	MotionCombo2,					//モーションコンボ２
	MotionCombo3,					//モーションコンボ３
	MotionJump,						//モーションジャンプ
	MotionRolling,					//モーションローリング
	MotionRash,						//モーション突進
	MotionGurd,						//モーションガーゥ
	MotionAvoid,					//モーション回避
	MotionCrash,					//モーションクラッシュ

};

public enum SkillRange
{
	Self = 0,			//自分
	SelfTeamMember,		//チームメンバー(自分含まず)
	SelfTeam,			//自分含めたチームメンバー全員
	Enemy,				//敵1体
	Enemys,				//敵(指定した体数範囲)
	AllEnemy,			//敵全員
};

public enum SkillTiming
{
	BattleStart = 0,				//初期化時
	SelfHpLow,						//自分HP低下時
	TeamHpLow,						//チームHP低下時
	SelfAilment,					//自分状態異常時
	TeamAilment,					//チーム状態異常時
	SelfHp0,						//自分HP0時
	TeamHp0,						//チーム死亡時
	AttackHit,						//攻撃が当たった時
	Damage,							//攻撃貰った時？
	SelfHp50,						//自分HP50以下
	Passive,						//常時発動
	EnemyPhisicAttackHit,			//敵物理攻撃が当たった時
	EnemyMagicAttackHit,			//敵魔法攻撃が当たった時
	AnyTime,						//常時
	EnemyHp50,						//敵HP50以下
	/// <summary>
	/// Etc is 15 here, but 28 in SkillCategory and 5 in SkillType, so the same name carries
	/// different numbers.
	/// </summary>
	Etc,							//その他
	Crash,							//クラッシュ
};

public enum SkillType
{
	/// <summary>
	/// Attack is zero, so an unset skill type reads as Attack.
	/// </summary>
	Attack = 0,
	Heal,
	Support,
	Weak,
	Summon,
	Etc,
};
