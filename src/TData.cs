/*
 * Plain data records for battle state, with fields and no methods. TChara holds one fighter's
 * model, stats, skills, action timers and support modifiers; BattleHeader creates twenty of them
 * once and reuses them. TCharaEffect stores up to DATA_MAX sub-effects as parallel arrays, so one
 * index i describes one sub-effect across GObj, Frame, Type, Position and the others; BattleHeader
 * pools 2000 of these. TSummon describes one summoned character's level, equipment, stat
 * corrections and look.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Array fields get fixed sizes when the object is built, while the GameObject, PartsController and
/// Dictionary references start out null.
/// </summary>
public class TChara
{
    // モデル
    public GameObject GObj;

    //制御パーツクラス
    public PartsController CurPartsCtrl;
    /// <summary>
    /// There are two slots. BattleHeader.DeleteInstance destroys each non-null object here and sets
    /// the slot back to null, but it leaves GObj alone.
    /// </summary>
    public GameObject[] GObjCtrl = new GameObject[2];
    /// <summary>
    /// Two entries, the same count as GObjCtrl.
    /// </summary>
    public PartsController[] PartsCtrl = new PartsController[2];

    public float PoolAnimSpeed; // 常駐アニメ再生時間（２倍の表現に使う）
    public int CharaType;       // 0:player 1:support 2:boss 3:saint 4:attendant
    public int IsBoss;          // ０ボスじゃない場合　1ボスだけど倒したら死ぬ　2負けないボス
    public int Team;            // 0:味方チーム 2:ボス特殊スキルで味方になる時とかに変更  
    public bool IsHelper;       // 勝利演出での待機モーション スペシャボーナスのカウント対象外になる
    public float MaxHp0;        // 最大HP初期値
    public float MaxHp;         // 最大HP
    public float Hp;            // 現在HP
    public float PhyAtk;
    public float MagAtk;
    public float PhyDef;
    public float MagDef;
    public int Weight;
    public int WeaponRange;     // 攻撃対象数
    public int WeaponType;      // キャラ側の武器情報
    public int WeaponLevel;     // キャラ側の武器属性レベル
    /// <summary>
    /// Six entries, all zero until filled.
    /// </summary>
    public int[] Element = new int[6];       // 属性
    public int ElementCharaEffectct; // 属性付き基本攻撃で使うエフェクトのタイマー
    public int WeaponSound;
    public float PosX;            // キャラ座標
    public float PosY;            // キャラ座標
    public float PosZ;            // キャラ座標
    /// <summary>
    /// SkillId, SkillLevel, SkillRate and SkillNum share the 6 by 3 shape, so the same [i, j] pair
    /// addresses one skill across all four tables.
    /// </summary>
    public int[,] SkillId = new int[6, 3];            // 全スキル
    public int[,] SkillLevel = new int[6, 3];         // 全スキル使用上限
    public int[,] SkillRate = new int[6, 3];          // 全スキル発動効果(%)
    public int[,] SkillNum = new int[6, 3];               // 全スキル使用CT(sec)
    public int ActionStatus;        // 状態表示ステータス
    public int ActionStatusOld;     // Swin時に使用する前の状態を保持しておく

    public int AttackType;          // 0通常 1スキル 
    public int Target;              // 攻撃対象party index
    public int MotionFrame;         // アニメ中の局地タイマー
    public int AttackIntervalMax;   // 次の攻撃までの待機フレーム数（固定
    public int AttackInterval;      // 次の攻撃タイミング用待機タイマー
    public bool CanEvasion;     // 攻撃モーション中に回避可能かどうか
    public int Direction;           // 向き 1:右 -1:左
    public int DamageOriginChara;   // 反射接触ダメージの発生元
    public int SkillWait;        // 次の攻撃までの待機タイマー
    //スキル
    public int DoingSkillId;            // 発動中スキルid
    public float DoingSkillValue;       // 発動中スキルの威力
    public int DoingSkillIdForLog;      // log用にスキルidを保持しておく
    public int DoingSkillTarget;        // 発動中スキル対象
    public int SummonIndex;      // 召喚された人か確認用
    public bool IsSummon;        // 召喚されているかどうか
    public int SummonLifeStep;   // 召喚要素の死亡解除回数
    public int SummonHideSkillId; // 召喚魔法発動中の非表示スキルID
    public int SummonHideEffectId; // 召喚魔法に付随するエフェクト
    public int SummonRemainTimer;   // 継続タイマー
    public int RapidFireSkillCount; // スキルを二回以上繰り出すかどうかのカウンター
    public bool IsOpeningSkill;

    // skill util
    public float SkillDamage;
    public bool IsWpLimitOver;
    //サポート
    public float[] SupportElementAtk = new float[11];   // 常時サポートスキルの各属性攻撃力掛け算
    public float[] SupportElementDef = new float[11];   // 常時サポートスキルの各属性防御力掛け算
    public float[] SupportElementDefActive = new float[11];   // 常時サポートスキルの各属性防御力掛け算
    public int[] SupportElementDefActiveTime = new int[11];   // 常時サポートスキルの各属性防御力掛け算対象期間タイマー
    public float[] OptElmAtkUp = new float[11];   // 設定常時サポート属性攻撃力掛け算
    public float[] OptElmDefUp = new float[11];   // 設定常時サポート属性防御力掛け算
    /// <summary>
    /// SupportTypeKiller and SupportResistParaDown have five entries each and SupportWeaponDef has
    /// six; all start at zero.
    /// </summary>
    public float[] SupportTypeKiller = new float[5]; // 常時サポートスキルの対象キラーダメージ調整値
    public float[] SupportResistParaDown = new float[5];
    public float[] SupportWeaponDef = new float[6];     // 常時サポートスキルの対象武器ダメージ調整値
    public float SupportHpMaxUp;         // 最大HPアップ
    public float SupportHeal;            // サポート回復
    public int SupportHealTimer;         // サポート回復表示用タイマー
    public float SupportPhyAtk;          // 物理攻撃力サポートアップ
    public int SupportPhyAtkTimer;
    public float SupportMagAtk;          // 魔法攻撃力サポートアップ
    public int SupportMagAtkTimer;
    public float SupportPhyDef;          // 物理防御力サポートアップ
    public int SupportPhyDefTimer;
    public float SupportMagDef;          // 魔法防御力サポートアップ
    public int SupportMagDefTimer;
    public float SupportSpeed ;          // 移動速度サポートアップ
    public int SupportSpeedTimer;
    public int SupportAilment;          // 状態異常
    public int SupportAilmentTimer;      
    public float SupportCritical;        // クリティカル
    public int SupportCriticalTimer;
    public float OptPhyAtkUp;        // 設定常時サポート物理攻撃力
    public float OptPhyDefUp;        // 設定常時サポート物理防御力
    public float OptMagAtkUp;        // 設定常時サポート魔法攻撃力
    public float OptMagDefUp;        // 設定常時サポート魔法防御力
    public float SupportResistPoison;       // 毒補正
    public float SupportResistParalysis;    // 麻痺補正
    public float SupportResistConfusion;    // 混乱補正
    public float SupportResistParalysisPoison;
    public float SupportResistSkill;
    public float SupportResistCritical;     // クリティカル補正
    public float SupportResistAttack;     // 攻撃補正
    public float SupportResistMove;     // 移動補正
    public int SupportSkillRun;      // スキル移動
    public int SupportSuperArmor;        // 怯まない
    public int SupportAddEvasion;        // 回避追加
    public int SupportAddDefense;        // 防御追加
    public int SupportCriticalDamage;    // クリティカルダメージ
    /// <summary>
    /// Neither dictionary has an initializer, so both stay null until a Dictionary is assigned.
    /// </summary>
    public Dictionary<string, float> SupportAddPercent; // 加算割合               
    public Dictionary<string, float> SupportEtcSkillData;    // スキルその他
    public float SupportResizeValue;     // サポートスキルコール中のサイズ変更値
    public float SupportResizeTime;      // サポートスキルコールタイマー
    public int SuperArmorInvincibleTerm;     // 無敵時間残り
    public int SuperArmorInvincibleCnt;      // 無敵時間発動回数 1回以上だと点滅オフ
    public float SupportAlwaysSpeed;      // 常時サポートスキルの移動速度掛け算
    public float SupportAlwaysPhyAtk;      // 常時サポートスキルの物理攻撃力掛け算
    public float SupportAlwaysMagAtk;      // 常時サポートスキルの魔法攻撃力掛け算
    public float SupportAlwaysPhyDef;      // 常時サポートスキルの物理防御力掛け算
    public float SupportAlwaysMagDef;      // 常時サポートスキルの魔法防御力掛け算
    //メガンテ
    public int MeganteStep;              // メガンテ中HP減少タイマー
}

/// <summary>
/// Instances are pooled and reused, and this class has no reset, so values left in the arrays by an
/// earlier use remain until they are overwritten.
/// </summary>
public class TCharaEffect
{
    // データの最大数
    public const int DATA_MAX = 100;

    public int EffectId;
    public int SkillId;
    /// <summary>
    /// Entries 0 to DataNum - 1 of the per-sub-effect arrays are the ones in use; DataNum must stay
    /// at most DATA_MAX (100), since every such array holds exactly that many entries.
    /// </summary>
    public int DataNum;       //実際のデータの数
    public int Player;
    public int Target;
    /// <summary>
    /// DeleteInstance walks all DATA_MAX slots here rather than only the first DataNum, destroying
    /// every non-null object and clearing its slot.
    /// </summary>
    public GameObject[] GObj = new GameObject[DATA_MAX]; // ゲームオブジェクト
    public int[] Id = new int[DATA_MAX];        // 魔法種類
    public bool[] IsStarted = new bool[DATA_MAX];
    public bool[] IsFinished = new bool[DATA_MAX];
    public int[] Frame = new int[DATA_MAX];      // カウンター
    public int[] FrameStart = new int[DATA_MAX];  // 開始フレーム
    public int[] FrameEnd = new int[DATA_MAX];    // 終了フレーム
    public bool IsAssinged;     // 未使用かどうかのフラグ
    public bool[] IsRapid = new bool[DATA_MAX]; // 連続技はfinishする前に消える
    public int[] Type = new int[DATA_MAX];       // 0:単発 1:継続 2:射つ 3:撃たれる
    public int[] Position = new int[DATA_MAX];   // エフェクトの呼び出し先
    public float[] PositionX = new float[DATA_MAX];         // 位置
    public float[] PositionY = new float[DATA_MAX];         // 位置
    public float[] PositionZ = new float[DATA_MAX];         // 位置
    public float[] RotationX = new float[DATA_MAX];         // 回転
    public float[] RotationY = new float[DATA_MAX];         // 回転
    public float[] RotationZ = new float[DATA_MAX];         // 回転
    public int[] Vector = new int[DATA_MAX];     // 0:無回転 1:追尾
    public float[] VectorX = new float[DATA_MAX];           // 向き
    public float[] VectorY = new float[DATA_MAX];           // 向き
    public int[] Hit = new int[DATA_MAX];
    public int[] Down = new int[DATA_MAX];
    public int[] Ailment = new int[DATA_MAX];
    public int[] Direction = new int[DATA_MAX];    // 向き-1のとき反対方向に回転
    public int[] FadeOutFrame = new int[DATA_MAX];
    public int[] Sound = new int[DATA_MAX];
    public bool[] WaitAfterFlag = new bool[DATA_MAX];    // 全体エフェクト終了待ちフラグ
    //debug用
    public int DbgTermCnt;
    public bool IsDummy;
    /// <summary>
    /// Callback taking two ints; it is null until assigned, so it has to be set or checked before
    /// it is invoked.
    /// </summary>
    public Action<int, int> HitFunc;
}

/// <summary>
/// Twenty of these make up BattleHeader.SummonData.
/// </summary>
public class TSummon
{
    public bool IsActive;        // 召喚要素のデータが確定しているかどうか
    public int SkillID;
    public int CharacterID;
    public int MasterIndex;
    public int ID;// 召喚データID
    /// <summary>
    /// A string field, so it is null until a name is assigned.
    /// </summary>
    public string Name;    // 召喚キャラ名前用 30文字
    public int Level;// 召喚キャラレベル
    public int Hp;    // 召喚攻撃キャラHP
    public int Weapon;    // 召喚攻撃キャラ装備武器
    public int Helmet;    // 召喚攻撃キャラ装備ヘルメット
    public int Mask;    // 召喚攻撃キャラ装備マスク
    public int Armor;// 召喚攻撃キャラ装備アーマー
    public int Shield;    // 召喚攻撃キャラ装備盾
    public int Accr;    // 召喚攻撃キャラ装備アクセサリ
    public float Atk_Phy; // 召喚攻撃キャラ物理攻撃力補正
    public float Atk_Mag; // 召喚攻撃キャラ魔法攻撃力補正
    public float Def_Phy; // 召喚攻撃キャラ物理防御力補正
    public float Def_Mag; // 召喚攻撃キャラ魔法防御力補正
    public int Type; //  召喚キャラ外見ID
    public int Wait;// 召喚までの時間
    public int Gender; // 召喚キャラ表示パターン 
    public int HairType; // 召喚キャラ表示パターン
    public int HairColor; // 召喚キャラ表示パターン
}
