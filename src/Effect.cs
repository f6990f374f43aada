/*
 * Maps integer effect ids to prefab resource names, loads those prefabs into a shared cache, and
 * attaches weapon effect instances to a character part. Each id constant is also a row index into
 * the private name table. EffectLoadAt uses that index to choose the resource path and to fill the
 * matching slot of EffectSource. SetEquipEffect later instantiates only from that cache: it
 * destroys the caller's previous instances and reads the card's "effect" string through
 * CardMaster. It picks an EffectWeaponEffect row by the number before '/', then picks a cache slot
 * from that row by scale, so the slots that row names must be loaded first. ClearEquipEffect
 * performs only the destroy step.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

/// <summary>
/// Holds only const and static members, so all callers share one name table, one placement table
/// and one prefab cache, and no instance is ever needed.
/// </summary>
public class Effect
{
   
    /*定数の宣言*/
    ////////////////////////共通エフェクト/////////////////////
    public const int PC_COM_001 = 0x00;				// ダメージエフェクト
    /// <summary>
    /// From here to the last weapon id, each value equals its row index in EffectList. The values
    /// must stay contiguous from 0x00 and in the same order as the table rows. Adding an id without
    /// a row at the same position would shift every later name by one.
    /// </summary>
    public const int PC_COM_002 = 0x01;				// 打撃エフェクト
    public const int PC_COM_003 = 0x02;				// 切断エフェクト
    public const int PC_COM_004 = 0x03;				// 突撃エフェクト
    public const int PC_COM_005 = 0x04;				// ヒールエフェクト
    public const int PC_COM_006 = 0x05;				// 剣振りエフェクト
    public const int PC_COM_007 = 0x06;				// 鉈振りエフェクト
    public const int PC_COM_008 = 0x07;				// 剣闇エフェクト
    public const int PC_COM_009 = 0x08;				// 剣氷エフェクト
    public const int PC_COM_010 = 0x09;				// 剣火エフェクト
    /// <summary>
    /// Besides naming an effect, this value 10 is the column index that SetEquipEffect uses to read
    /// the Vector3 rotation from an EffectWeaponEffect row. Renumbering it would change which
    /// column the rotation is read from.
    /// </summary>
    public const int PC_COM_011 = 0x0A;				// 剣雷エフェクト
    public const int PC_COM_012 = 0x0B;				// 剣風エフェクト
    public const int PC_COM_013 = 0x0C;				// 剣土エフェクト
    public const int PC_COM_014 = 0x0D;				// 鉈闇エフェクト
    public const int PC_COM_015 = 0x0E;				// 鉈氷エフェクト
    public const int PC_COM_016 = 0x0F;				// 鉈火エフェクト
    public const int PC_COM_017 = 0x10;				// 鉈雷エフェクト
    public const int PC_COM_018 = 0x11;				// 鉈風エフェクト
    public const int PC_COM_019 = 0x12;				// 鉈土エフェクト
    public const int PC_COM_020 = 0x13;				// 槍闇エフェクト
    public const int PC_COM_021 = 0x14;				// 槍氷エフェクト
    public const int PC_COM_022 = 0x15;				// 槍火エフェクト
    public const int PC_COM_023 = 0x16;				// 槍雷エフェクト
    public const int PC_COM_024 = 0x17;				// 槍風エフェクト
    public const int PC_COM_025 = 0x18;				// 槍土エフェクト
    public const int PC_COM_026 = 0x19;				// 彗星闇エフェクト
    public const int PC_COM_027 = 0x1A;				// 彗星氷エフェクト
    public const int PC_COM_028 = 0x1B;				// 彗星火エフェクト
    public const int PC_COM_029 = 0x1C;				// 彗星雷エフェクト
    public const int PC_COM_030 = 0x1D;				// 彗星風エフェクト
    public const int PC_COM_031 = 0x1E;				// 彗星土エフェクト
    public const int PC_COM_032 = 0x1F;				// ハンマー闇エフェクト
    public const int PC_COM_033 = 0x20;				// ハンマー氷エフェクト
    public const int PC_COM_034 = 0x21;				// ハンマー火エフェクト
    /// <summary>
    /// SetEquipEffect compares a card's effect number against this value 34. Numbers 1 to 33 always
    /// take the single-instance placement, even when the card string has a part after '/'. Numbers
    /// from 34 up use that part when it is present.
    /// </summary>
    public const int PC_COM_035 = 0x22;				// ハンマー雷エフェクト
    public const int PC_COM_036 = 0x23;				// ハンマー風エフェクト
    public const int PC_COM_037 = 0x24;				// ハンマー土エフェクト
    public const int PC_COM_038 = 0x25;				// グランハマー闇エフェクト
    public const int PC_COM_039 = 0x26;				// グランハマー氷エフェクト
    public const int PC_COM_040 = 0x27;				// グランハマー火エフェクト
    public const int PC_COM_041 = 0x28;				// グランハマー雷エフェクト
    public const int PC_COM_042 = 0x29;				// グランハマー風エフェクト
    public const int PC_COM_043 = 0x2A;				// グランハマー土エフェクト
    public const int PC_COM_044 = 0x2B;				// 大鎌闇エフェクト
    public const int PC_COM_045 = 0x2C;				// 大鎌氷エフェクト
    public const int PC_COM_046 = 0x2D;				// 大鎌火エフェクト
    public const int PC_COM_047 = 0x2E;				// 大鎌雷エフェクト
    public const int PC_COM_048 = 0x2F;				// 大鎌風エフェクト
    /// <summary>
    /// 0x30 = 48 closes the common block, which fills rows 0 to 48 (49 rows).
    /// </summary>
    public const int PC_COM_049 = 0x30;				// 大鎌土エフェクト
    //共通エフェクトここまで/////////////////////

    ///////////////////////通常攻撃/////////////////////
    public const int PC_ATK_001 = 0x31;				// 剣振り
    /// <summary>
    /// The attack block starts one line above at 0x31, right after the common block, and runs to
    /// 0x68, covering rows 49 to 104.
    /// </summary>
    public const int PC_ATK_002 = 0x32;				// 鉈振り
    public const int PC_ATK_003 = 0x33;				// 槍振り
    public const int PC_ATK_004 = 0x34;				// 大剣振り
    public const int PC_ATK_005 = 0x35;				// ハンマー振り
    public const int PC_ATK_006 = 0x36;				// グランハマー振り
    public const int PC_ATK_007 = 0x37;				// 大鎌振り
    public const int PC_ATK_008 = 0x38;				// きりさく
    public const int PC_ATK_009 = 0x39;				// ともえいれん
    public const int PC_ATK_010 = 0x3A;				// 八回斬り
    public const int PC_ATK_011 = 0x3B;				// 斬撃の戦槌
    public const int PC_ATK_012 = 0x3C;				// 翠風の陣
    public const int PC_ATK_013 = 0x3D;				// 万全装備突撃
    public const int PC_ATK_014 = 0x3E;				// 体光突撃
    public const int PC_ATK_015 = 0x3F;				// 失神し槌
    public const int PC_ATK_016 = 0x40;				// チャージスラッシュ
    public const int PC_ATK_017 = 0x41;				// ハンマーアタック
    public const int PC_ATK_018 = 0x42;				// スイング
    public const int PC_ATK_019 = 0x43;				// 断撃
    public const int PC_ATK_020 = 0x44;				// 重撃
    public const int PC_ATK_021 = 0x45;				// 地表斬
    public const int PC_ATK_022 = 0x46;				// 地連斬
    public const int PC_ATK_023 = 0x47;				// 追突
    public const int PC_ATK_024 = 0x48;				// 飛突
    public const int PC_ATK_025 = 0x49;				// 猛撃
    public const int PC_ATK_026 = 0x4A;				// 一閃
    public const int PC_ATK_027 = 0x4B;				// 空降破
    public const int PC_ATK_028 = 0x4C;				// 流星破
    public const int PC_ATK_029 = 0x4D;				// 座標斬り
    public const int PC_ATK_030 = 0x4E;				// 三段突き
    public const int PC_ATK_031 = 0x4F;				// 円舞
    public const int PC_ATK_032 = 0x50;				// 物質同化
    public const int PC_ATK_033 = 0x51;				// 二連星
    public const int PC_ATK_034 = 0x52;				// 衝撃
    public const int PC_ATK_035 = 0x53;				// 聖光
    public const int PC_ATK_036 = 0x54;				// 四散
    public const int PC_ATK_037 = 0x55;				// 滅界
    public const int PC_ATK_038 = 0x56;				// ジャックラビット
    public const int PC_ATK_039 = 0x57;				// ダブルジャックラビット
    public const int PC_ATK_040 = 0x58;				// ジャックラビットX2
    public const int PC_ATK_041 = 0x59;				// ベリアルラビット
    public const int PC_ATK_042 = 0x5A;				// 水面陸掌
    public const int PC_ATK_043 = 0x5B;				// 大團円
    public const int PC_ATK_044 = 0x5C;				// 双せき
    public const int PC_ATK_045 = 0x5D;				// 大地割り
    public const int PC_ATK_046 = 0x5E;				// クイック・スティンガー
    public const int PC_ATK_047 = 0x5F;				// 朔月
    public const int PC_ATK_048 = 0x60;				// 裂空
    public const int PC_ATK_049 = 0x61;				// 魔女殺し
    public const int PC_ATK_050 = 0x62;				// アークスラスト
    public const int PC_ATK_051 = 0x63;				// カタストロフィ
    public const int PC_ATK_052 = 0x64;				// サテライトスマッシュ
    public const int PC_ATK_053 = 0x65;				// ディザスター
    public const int PC_ATK_054 = 0x66;				// リーバーエッジ
    public const int PC_ATK_055 = 0x67;				// ライフドレイン
    public const int PC_ATK_056 = 0x68;				// ソウルイーター
    //通常攻撃ここまで/////////////////////

    ////////////////////////サポート/////////////////////
    public const int PC_SUP_001 = 0x69;				// バインドエフェクト
    /// <summary>
    /// Support ids continue at 0x69 without a gap and end at 0x79, covering rows 105 to 121.
    /// </summary>
    public const int PC_SUP_002 = 0x6A;				// 戦神降臨
    public const int PC_SUP_003 = 0x6B;				// 魔導封印
    public const int PC_SUP_004 = 0x6C;				// 結魂兆符
    public const int PC_SUP_005 = 0x6D;				// 魔具抽出
    public const int PC_SUP_006 = 0x6E;				// 増幅アゾット
    public const int PC_SUP_007 = 0x6F;				// 魔導血盟書
    public const int PC_SUP_008 = 0x70;				// デモンズヒール
    public const int PC_SUP_009 = 0x71;				// 災厄集魂義
    public const int PC_SUP_010 = 0x72;				// 乾坤一擲
    public const int PC_SUP_011 = 0x73;				// デステニー
    public const int PC_SUP_012 = 0x74;				// セレスティアルブレス
    public const int PC_SUP_013 = 0x75;				// 星縄
    public const int PC_SUP_014 = 0x76;				// 百眼巨星
    public const int PC_SUP_015 = 0x77;				// 刻
    public const int PC_SUP_016 = 0x78;				// ディザスタードクトリン
    public const int PC_SUP_017 = 0x79;				// カースオブベルゼバット
    //サポート効果ここまで/////////////////////

    ////////////////////////ステータス上昇/////////////////////
    public const int PC_STA_001 = 0x7A;				// ATK上昇
    /// <summary>
    /// Status ids run from 0x7A to 0x9F (rows 122 to 159). The slots from PC_STA_007 (0x80 = 128)
    /// up to 0x9E are also the values in the first column of most EffectWeaponEffect rows. At scale
    /// 0.35, SetEquipEffect therefore instantiates the resource named in these rows.
    /// </summary>
    public const int PC_STA_002 = 0x7B;				// DEF上昇
    public const int PC_STA_003 = 0x7C;				// ATK減少
    public const int PC_STA_004 = 0x7D;				// DEF減少
    public const int PC_STA_005 = 0x7E;				// 攻撃速度上昇
    public const int PC_STA_006 = 0x7F;				// 攻撃速度減少
    public const int PC_STA_007 = 0x80;				// CRT(55)増幅
    public const int PC_STA_008 = 0x81;				// CRT(55)増減
    public const int PC_STA_009 = 0x82;				// CRT(70)増幅
    public const int PC_STA_010 = 0x83;				// CRT(70)増減
    public const int PC_STA_011 = 0x84;				// HP(55)増幅
    public const int PC_STA_012 = 0x85;				// HP(55)増減
    public const int PC_STA_013 = 0x86;				// HP(70)増幅
    public const int PC_STA_014 = 0x87;				// HP(70)増減
    public const int PC_STA_015 = 0x88;				// MAT(55)増幅
    public const int PC_STA_016 = 0x89;				// MAT(55)増減
    public const int PC_STA_017 = 0x8A;				// MAT(70)増幅
    public const int PC_STA_018 = 0x8B;				// MAT(70)増減
    public const int PC_STA_019 = 0x8C;				// MND(55)増幅
    public const int PC_STA_020 = 0x8D;				// MND(55)増減
    public const int PC_STA_021 = 0x8E;				// MND(70)増幅
    public const int PC_STA_022 = 0x8F;				// MND(70)増減
    public const int PC_STA_023 = 0x90;				// STR(55)増幅
    public const int PC_STA_024 = 0x91;				// STR(55)増減
    public const int PC_STA_025 = 0x92;				// STR(70)増幅
    public const int PC_STA_026 = 0x93;				// STR(70)増減
    public const int PC_STA_027 = 0x94;				// VIT(55)増幅
    public const int PC_STA_028 = 0x95;				// VIT(55)増減
    public const int PC_STA_029 = 0x96;				// VIT(70)増幅
    public const int PC_STA_030 = 0x97;				// VIT(70)増減
    public const int PC_STA_031 = 0x98;				// INT(55)増幅
    public const int PC_STA_032 = 0x99;				// INT(55)増減
    public const int PC_STA_033 = 0x9A;				// INT(70)増幅
    public const int PC_STA_034 = 0x9B;				// INT(70)増減
    public const int PC_STA_035 = 0x9C;				// チャージ上昇
    public const int PC_STA_036 = 0x9D;				// チャージ上昇減
    public const int PC_STA_037 = 0x9E;				// タイムリミット減
    public const int PC_STA_038 = 0x9F;				// 被ダメUP
    //ステータス上昇ここまで/////////////////////

    ////////////////////////BOSS専用/////////////////////
    public const int BOSS_COM_001 = 0xA0;			// ダメージエフェクト
    /// <summary>
    /// Boss ids span 0xA0 to 0xC4 (rows 160 to 196). The BOSS_ATK suffixes jump from 001 to 003 and
    /// from 005 to 007, but the values stay contiguous, so a suffix number is not an offset.
    /// </summary>
    public const int BOSS_COM_002 = 0xA1;			// 打撃エフェクト
    public const int BOSS_COM_003 = 0xA2;			// 切断エフェクト
    public const int BOSS_COM_004 = 0xA3;			// 突撃エフェクト
    public const int BOSS_COM_005 = 0xA4;			// ヒールエフェクト
    public const int BOSS_COM_006 = 0xA5;			// 剣振りエフェクト
    public const int BOSS_COM_007 = 0xA6;			// 鉈振りエフェクト
    public const int BOSS_COM_008 = 0xA7;			// 剣闇エフェクト
    public const int BOSS_COM_009 = 0xA8;			// 剣氷エフェクト
    public const int BOSS_COM_010 = 0xA9;			// 剣火エフェクト
    public const int BOSS_ATK_001 = 0xAA;			// 剣振り
    public const int BOSS_ATK_003 = 0xAB;			// 槍振り
    public const int BOSS_ATK_004 = 0xAC;			// 大剣振り
    public const int BOSS_ATK_005 = 0xAD;			// ハンマー振り
    public const int BOSS_ATK_007 = 0xAE;			// 大鎌振り
    public const int BOSS_ATK_008 = 0xAF;			// きりさく
    public const int BOSS_ATK_009 = 0xB0;			// ともえいれん
    public const int BOSS_ATK_010 = 0xB1;			// 八回斬り
    public const int BOSS_ATK_011 = 0xB2;			// 斬撃の戦槌
    public const int BOSS_ATK_012 = 0xB3;			// 翠風の陣
    public const int BOSS_ATK_013 = 0xB4;			// 万全装備突撃
    public const int BOSS_ATK_014 = 0xB5;			// 体光突撃
    public const int BOSS_ATK_015 = 0xB6;			// 失神し槌
    public const int BOSS_ATK_016 = 0xB7;			// チャージスラッシュ
    public const int BOSS_ATK_017 = 0xB8;			// ハンマーアタック
    public const int BOSS_ATK_018 = 0xB9;			// スイング
    public const int BOSS_ATK_019 = 0xBA;			// 断撃
    public const int BOSS_ATK_020 = 0xBB;			// 重撃
    public const int BOSS_ATK_021 = 0xBC;			// 地表斬
    public const int BOSS_ATK_022 = 0xBD;			// 地連斬
    public const int BOSS_ATK_023 = 0xBE;			// 追突
    public const int BOSS_ATK_024 = 0xBF;			// 飛突
    public const int BOSS_SUP_001 = 0xC0;			// バインドエフェクト
    public const int BOSS_SUP_002 = 0xC1;			// 戦神降臨
    /// <summary>
    /// 0xC2 = 194 is also the prefab index in all three scale columns of five EffectWeaponEffect
    /// rows. Those rows show whatever EffectSource[194] holds, which is "boss_sta_001" once it is
    /// loaded, at every scale.
    /// </summary>
    public const int BOSS_STA_001 = 0xC2;			// ATK上昇
    public const int BOSS_STA_002 = 0xC3;			// DEF上昇
    public const int BOSS_STA_003 = 0xC4;			// ATK減少
    //BOSS専用ここまで/////////////////////

    ////////////////////////追加効果/////////////////////
    public const int PC_STA_007_55 = 0xC5;			// CRT(55)増幅
    /// <summary>
    /// The paired ids start one line above at 0xC5 (row 197) and run to 0xFE (row 254), with each
    /// _55/_70 pair in adjacent rows. Columns 7 and 8 of EffectWeaponEffect hold values from 197 to
    /// 252. At scales 0.55 and 0.7, SetEquipEffect instantiates resources from this range.
    /// </summary>
    public const int PC_STA_007_70 = 0xC6;			// CRT(70)増幅
    public const int PC_STA_008_55 = 0xC7;			// CRT(55)増減
    public const int PC_STA_008_70 = 0xC8;			// CRT(70)増減
    public const int PC_STA_009_55 = 0xC9;			// CRT(55)増幅
    public const int PC_STA_009_70 = 0xCA;			// CRT(70)増幅
    public const int PC_STA_010_55 = 0xCB;			// CRT(55)増減
    public const int PC_STA_010_70 = 0xCC;			// CRT(70)増減
    public const int PC_STA_011_55 = 0xCD;			// HP(55)増幅
    public const int PC_STA_011_70 = 0xCE;			// HP(70)増幅
    public const int PC_STA_012_55 = 0xCF;			// HP(55)増減
    public const int PC_STA_012_70 = 0xD0;			// HP(70)増減
    public const int PC_STA_013_55 = 0xD1;			// HP(55)増幅
    public const int PC_STA_013_70 = 0xD2;			// HP(70)増幅
    public const int PC_STA_014_55 = 0xD3;			// HP(55)増減
    public const int PC_STA_014_70 = 0xD4;			// HP(70)増減
    public const int PC_STA_015_55 = 0xD5;			// MAT(55)増幅
    public const int PC_STA_015_70 = 0xD6;			// MAT(70)増幅
    public const int PC_STA_016_55 = 0xD7;			// MAT(55)増減
    public const int PC_STA_016_70 = 0xD8;			// MAT(70)増減
    public const int PC_STA_017_55 = 0xD9;			// MAT(55)増幅
    public const int PC_STA_017_70 = 0xDA;			// MAT(70)増幅
    public const int PC_STA_018_55 = 0xDB;			// MAT(55)増減
    public const int PC_STA_018_70 = 0xDC;			// MAT(70)増減
    public const int PC_STA_019_55 = 0xDD;			// MND(55)増幅
    public const int PC_STA_019_70 = 0xDE;			// MND(70)増幅
    public const int PC_STA_020_55 = 0xDF;			// MND(55)増減
    public const int PC_STA_020_70 = 0xE0;			// MND(70)増減
    public const int PC_STA_021_55 = 0xE1;			// MND(55)増幅
    public const int PC_STA_021_70 = 0xE2;			// MND(70)増幅
    public const int PC_STA_022_55 = 0xE3;			// MND(55)増減
    public const int PC_STA_022_70 = 0xE4;			// MND(70)増減
    public const int PC_STA_023_55 = 0xE5;			// STR(55)増幅
    public const int PC_STA_023_70 = 0xE6;			// STR(70)増幅
    public const int PC_STA_024_55 = 0xE7;			// STR(55)増減
    public const int PC_STA_024_70 = 0xE8;			// STR(70)増減
    public const int PC_STA_025_55 = 0xE9;			// STR(55)増幅
    public const int PC_STA_025_70 = 0xEA;			// STR(70)増幅
    public const int PC_STA_026_55 = 0xEB;			// STR(55)増減
    public const int PC_STA_026_70 = 0xEC;			// STR(70)増減
    public const int PC_STA_027_55 = 0xED;			// VIT(55)増幅
    public const int PC_STA_027_70 = 0xEE;			// VIT(70)増幅
    public const int PC_STA_028_55 = 0xEF;			// VIT(55)増減
    public const int PC_STA_028_70 = 0xF0;			// VIT(70)増減
    public const int PC_STA_029_55 = 0xF1;			// VIT(55)増幅
    public const int PC_STA_029_70 = 0xF2;			// VIT(70)増幅
    public const int PC_STA_030_55 = 0xF3;			// VIT(55)増減
    public const int PC_STA_030_70 = 0xF4;			// VIT(70)増減
    public const int PC_STA_031_55 = 0xF5;			// INT(55)増幅
    public const int PC_STA_031_70 = 0xF6;			// INT(70)増幅
    public const int PC_STA_032_55 = 0xF7;			// INT(55)増減
    public const int PC_STA_032_70 = 0xF8;			// INT(70)増減
    public const int PC_STA_033_55 = 0xF9;			// INT(55)増幅
    public const int PC_STA_033_70 = 0xFA;			// INT(70)増幅
    public const int PC_STA_034_55 = 0xFB;			// INT(55)増減
    public const int PC_STA_034_70 = 0xFC;			// INT(70)増減
    public const int PC_STA_038_55 = 0xFD;			// 被ダメ上昇
    public const int PC_STA_038_70 = 0xFE;			// 被ダメ上昇
    //追加効果ここまで/////////////////////

    public const int PC_ATK_058 = 0xFF;				// 凶器乱舞
    /// <summary>
    /// 0x100 = 256 is the folder boundary in EffectLoadAt: ids up to and including it load from
    /// "Effect/", and larger ids load from "EffectNew/". Its row reuses the name "pc_sta_038", so
    /// slots 0x9F and 0x100 load the same resource name.
    /// </summary>
    public const int PC_DUMMY_EFFECT_ID = 0x100;		// ダミーエフェクトここから

    ////////////////////////武器エフェクト/////////////////////
    public const int PC_ATK_100_01 = 0x101;				// 剣_通常
    /// <summary>
    /// Weapon ids begin one line above at 0x101, just past the boundary, so EffectLoadAt reads
    /// every weapon row from the "EffectNew/" folder.
    /// </summary>
    public const int PC_ATK_101_01 = 0x102;				// 剣_闇
    public const int PC_ATK_101_01_S = 0x103;			// 剣_闇_小
    public const int PC_ATK_101_01_L = 0x104;			// 剣_闇_大
    public const int PC_ATK_101_01_REV = 0x105;			// 剣_闇_反
    public const int PC_ATK_101_01_S_REV = 0x106;		// 剣_闇_小_反
    public const int PC_ATK_101_01_L_REV = 0x107;		// 剣_闇_大_反
    public const int PC_ATK_101_02 = 0x108;				// 剣_氷
    public const int PC_ATK_101_02_S = 0x109;			// 剣_氷_小
    public const int PC_ATK_101_02_L = 0x10A;			// 剣_氷_大
    public const int PC_ATK_101_02_REV = 0x10B;			// 剣_氷_反
    public const int PC_ATK_101_02_S_REV = 0x10C;		// 剣_氷_小_反
    public const int PC_ATK_101_02_L_REV = 0x10D;		// 剣_氷_大_反
    public const int PC_ATK_104_01 = 0x10E;				// 槍_通常
    public const int PC_ATK_104_02 = 0x10F;				// 槍_サイダー
    public const int PC_ATK_104_03 = 0x110;				// 槍_ミルク
    public const int PC_ATK_104_04 = 0x111;				// 槍_カフェオレ
    public const int PC_ATK_105_01 = 0x112;				// ハンマー_通常
    /// <summary>
    /// 0x113 = 275 is the last row, which makes EffectList 276 rows long and sets EffectNum to 276.
    /// </summary>
    public const int PC_ATK_105_02 = 0x113;				// グランハンマー
    //武器エフェクトここまで/////////////////////

    public const int PC_SUMMON_SHOW = 1301;
    /// <summary>
    /// 1301 and 1302 lie beyond the 276 table rows, so they are not valid indexes for EffectLoadAt
    /// or EffectSource.
    /// </summary>
    public const int PC_SUMMON_HIDE = 1302;

    /// <summary>
    /// Like the summon ids, 1998 and 2000 exceed the table length.
    /// </summary>
    public const int CAMERA_SHAKE = 1998;
    /// <summary>
    /// EMPTY is the one out-of-range id that EffectLoadAt checks for and skips.
    /// </summary>
    public const int EMPTY = 1999;
    public const int DUMMY = 2000;


    /// <summary>
    /// Column indexes into an EffectList row. EffectLoadAt reads only this name column, appending
    /// it to the folder prefix.
    /// </summary>
    public const int LIST_NAME = 0;		// エフェクトの名称
    /// <summary>
    /// Every row in EffectList stores 0 in the three position columns.
    /// </summary>
    public const int LIST_POS_X = 1;		// エフェクトの中心x座標
    public const int LIST_POS_Y = 2;		// エフェクトの中心y座標
    public const int LIST_POS_Z = 3;		// エフェクトの中心z座標
    /// <summary>
    /// The frame column is also 0 in every row.
    /// </summary>
    public const int LIST_FRAME = 4;		// エフェクトの終了時間

    /// <summary>
    /// One row per effect id, in id order. Column 0 is the resource name without folder, followed
    /// by x, y, z and frame as boxed ints. The row index must match the constant's value, because
    /// EffectLoadAt indexes this table directly with the id.
    /// </summary>
    private static object[][] EffectList = new object[][]{

        //共通エフェクト
		new object[]{ "pc_com_001", 0, 0, 0, 0},   //PC_COM_001        // ダメージエフェクト
		new object[]{ "pc_com_002", 0, 0, 0, 0},   //PC_COM_002				// 打撃エフェクト
		new object[]{ "pc_com_003", 0, 0, 0, 0},   //PC_COM_003				// 切断エフェクト
		new object[]{ "pc_com_004", 0, 0, 0, 0},   //PC_COM_004				// 突撃エフェクト
		new object[]{ "pc_com_005", 0, 0, 0, 0},   //PC_COM_005				// ヒールエフェクト
		new object[]{ "pc_com_006", 0, 0, 0, 0},   //PC_COM_006				// 剣振りエフェクト
		new object[]{ "pc_com_007", 0, 0, 0, 0},   //PC_COM_007				// 鉈振りエフェクト
		new object[]{ "pc_com_008", 0, 0, 0, 0},   //PC_COM_008				// 剣闇エフェクト
		new object[]{ "pc_com_009", 0, 0, 0, 0},   //PC_COM_009				// 剣氷エフェクト
		new object[]{ "pc_com_010", 0, 0, 0, 0},   //PC_COM_010				// 剣火エフェクト
		new object[]{ "pc_com_011", 0, 0, 0, 0},   //PC_COM_011				// 剣雷エフェクト
		new object[]{ "pc_com_012", 0, 0, 0, 0},   //PC_COM_012				// 剣風エフェクト
		new object[]{ "pc_com_013", 0, 0, 0, 0},   //PC_COM_013				// 剣土エフェクト
		new object[]{ "pc_com_014", 0, 0, 0, 0},   //PC_COM_014				// 鉈闇エフェクト
		new object[]{ "pc_com_015", 0, 0, 0, 0},   //PC_COM_015				// 鉈氷エフェクト
		new object[]{ "pc_com_016", 0, 0, 0, 0},   //PC_COM_016				// 鉈火エフェクト
		new object[]{ "pc_com_017", 0, 0, 0, 0},   //PC_COM_017				// 鉈雷エフェクト
		new object[]{ "pc_com_018", 0, 0, 0, 0},   //PC_COM_018				// 鉈風エフェクト
		new object[]{ "pc_com_019", 0, 0, 0, 0},   //PC_COM_019				// 鉈土エフェクト
		new object[]{ "pc_com_020", 0, 0, 0, 0},   //PC_COM_020				// 槍闇エフェクト
		new object[]{ "pc_com_021", 0, 0, 0, 0},   //PC_COM_021				// 槍氷エフェクト
		new object[]{ "pc_com_022", 0, 0, 0, 0},   //PC_COM_022				// 槍火エフェクト
		new object[]{ "pc_com_023", 0, 0, 0, 0},   //PC_COM_023				// 槍雷エフェクト
		new object[]{ "pc_com_024", 0, 0, 0, 0},   //PC_COM_024				// 槍風エフェクト
		new object[]{ "pc_com_025", 0, 0, 0, 0},   //PC_COM_025				// 槍土エフェクト
		new object[]{ "pc_com_026", 0, 0, 0, 0},   //PC_COM_026				// 彗星闇エフェクト
		new object[]{ "pc_com_027", 0, 0, 0, 0},   //PC_COM_027				// 彗星氷エフェクト
		new object[]{ "pc_com_028", 0, 0, 0, 0},   //PC_COM_028				// 彗星火エフェクト
		new object[]{ "pc_com_029", 0, 0, 0, 0},   //PC_COM_029				// 彗星雷エフェクト
		new object[]{ "pc_com_030", 0, 0, 0, 0},   //PC_COM_030				// 彗星風エフェクト
		new object[]{ "pc_com_031", 0, 0, 0, 0},   //PC_COM_031				// 彗星土エフェクト
		new object[]{ "pc_com_032", 0, 0, 0, 0},   //PC_COM_032				// ハンマー闇エフェクト
		new object[]{ "pc_com_033", 0, 0, 0, 0},   //PC_COM_033				// ハンマー氷エフェクト
		new object[]{ "pc_com_034", 0, 0, 0, 0},   //PC_COM_034				// ハンマー火エフェクト
		new object[]{ "pc_com_035", 0, 0, 0, 0},   //PC_COM_035				// ハンマー雷エフェクト
		new object[]{ "pc_com_036", 0, 0, 0, 0},   //PC_COM_036				// ハンマー風エフェクト
		new object[]{ "pc_com_037", 0, 0, 0, 0},   //PC_COM_037				// ハンマー土エフェクト
		new object[]{ "pc_com_038", 0, 0, 0, 0},   //PC_COM_038				// グランハマー闇エフェクト
		new object[]{ "pc_com_039", 0, 0, 0, 0},   //PC_COM_039				// グランハマー氷エフェクト
		new object[]{ "pc_com_040", 0, 0, 0, 0},   //PC_COM_040				// グランハマー火エフェクト
		new object[]{ "pc_com_041", 0, 0, 0, 0},   //PC_COM_041				// グランハマー雷エフェクト
		new object[]{ "pc_com_042", 0, 0, 0, 0},   //PC_COM_042				// グランハマー風エフェクト
		new object[]{ "pc_com_043", 0, 0, 0, 0},   //PC_COM_043				// グランハマー土エフェクト
		new object[]{ "pc_com_044", 0, 0, 0, 0},   //PC_COM_044				// 大鎌闇エフェクト
		new object[]{ "pc_com_045", 0, 0, 0, 0},   //PC_COM_045				// 大鎌氷エフェクト
		new object[]{ "pc_com_046", 0, 0, 0, 0},   //PC_COM_046				// 大鎌火エフェクト
		new object[]{ "pc_com_047", 0, 0, 0, 0},   //PC_COM_047				// 大鎌雷エフェクト
		new object[]{ "pc_com_048", 0, 0, 0, 0},   //PC_COM_048				// 大鎌風エフェクト
		new object[]{ "pc_com_049", 0, 0, 0, 0},   //PC_COM_049				// 大鎌土エフェクト

        //通常攻撃
		new object[]{ "pc_atk_001", 0, 0, 0, 0},   //PC_ATK_001				// 剣振り
		new object[]{ "pc_atk_002", 0, 0, 0, 0},   //PC_ATK_002				// 鉈振り
		new object[]{ "pc_atk_003", 0, 0, 0, 0},   //PC_ATK_003				// 槍振り
		new object[]{ "pc_atk_004", 0, 0, 0, 0},   //PC_ATK_004				// 大剣振り
		new object[]{ "pc_atk_005", 0, 0, 0, 0},   //PC_ATK_005				// ハンマー振り
		new object[]{ "pc_atk_006", 0, 0, 0, 0},   //PC_ATK_006				// グランハマー振り
		new object[]{ "pc_atk_007", 0, 0, 0, 0},   //PC_ATK_007				// 大鎌振り
		new object[]{ "pc_atk_008", 0, 0, 0, 0},   //PC_ATK_008				// きりさく
		new object[]{ "pc_atk_009", 0, 0, 0, 0},   //PC_ATK_009				// ともえいれん
		new object[]{ "pc_atk_010", 0, 0, 0, 0},   //PC_ATK_010				// 八回斬り
		new object[]{ "pc_atk_011", 0, 0, 0, 0},   //PC_ATK_011				// 斬撃の戦槌
		new object[]{ "pc_atk_012", 0, 0, 0, 0},   //PC_ATK_012				// 翠風の陣
		new object[]{ "pc_atk_013", 0, 0, 0, 0},   //PC_ATK_013				// 万全装備突撃
		new object[]{ "pc_atk_014", 0, 0, 0, 0},   //PC_ATK_014				// 体光突撃
		new object[]{ "pc_atk_015", 0, 0, 0, 0},   //PC_ATK_015				// 失神し槌
		new object[]{ "pc_atk_016", 0, 0, 0, 0},   //PC_ATK_016				// チャージスラッシュ
		new object[]{ "pc_atk_017", 0, 0, 0, 0},   //PC_ATK_017				// ハンマーアタック
		new object[]{ "pc_atk_018", 0, 0, 0, 0},   //PC_ATK_018				// スイング
		new object[]{ "pc_atk_019", 0, 0, 0, 0},   //PC_ATK_019				// 断撃
		new object[]{ "pc_atk_020", 0, 0, 0, 0},   //PC_ATK_020				// 重撃
		new object[]{ "pc_atk_021", 0, 0, 0, 0},   //PC_ATK_021				// 地表斬
		new object[]{ "pc_atk_022", 0, 0, 0, 0},   //PC_ATK_022				// 地連斬
		new object[]{ "pc_atk_023", 0, 0, 0, 0},   //PC_ATK_023				// 追突
		new object[]{ "pc_atk_024", 0, 0, 0, 0},   //PC_ATK_024				// 飛突
		new object[]{ "pc_atk_025", 0, 0, 0, 0},   //PC_ATK_025				// 猛撃
		new object[]{ "pc_atk_026", 0, 0, 0, 0},   //PC_ATK_026				// 一閃
		new object[]{ "pc_atk_027", 0, 0, 0, 0},   //PC_ATK_027				// 空降破
		new object[]{ "pc_atk_028", 0, 0, 0, 0},   //PC_ATK_028				// 流星破
		new object[]{ "pc_atk_029", 0, 0, 0, 0},   //PC_ATK_029				// 座標斬り
		new object[]{ "pc_atk_030", 0, 0, 0, 0},   //PC_ATK_030				// 三段突き
		new object[]{ "pc_atk_031", 0, 0, 0, 0},   //PC_ATK_031				// 円舞
		new object[]{ "pc_atk_032", 0, 0, 0, 0},   //PC_ATK_032				// 物質同化
		new object[]{ "pc_atk_033", 0, 0, 0, 0},   //PC_ATK_033				// 二連星
		new object[]{ "pc_atk_034", 0, 0, 0, 0},   //PC_ATK_034				// 衝撃
		new object[]{ "pc_atk_035", 0, 0, 0, 0},   //PC_ATK_035				// 聖光
		new object[]{ "pc_atk_036", 0, 0, 0, 0},   //PC_ATK_036				// 四散
		new object[]{ "pc_atk_037", 0, 0, 0, 0},   //PC_ATK_037				// 滅界
		new object[]{ "pc_atk_038", 0, 0, 0, 0},   //PC_ATK_038				// ジャックラビット
		new object[]{ "pc_atk_039", 0, 0, 0, 0},   //PC_ATK_039				// ダブルジャックラビット
		new object[]{ "pc_atk_040", 0, 0, 0, 0},   //PC_ATK_040				// ジャックラビットX2
		new object[]{ "pc_atk_041", 0, 0, 0, 0},   //PC_ATK_041				// ベリアルラビット
		new object[]{ "pc_atk_042", 0, 0, 0, 0},   //PC_ATK_042				// 水面陸掌
		new object[]{ "pc_atk_043", 0, 0, 0, 0},   //PC_ATK_043				// 大團円
		new object[]{ "pc_atk_044", 0, 0, 0, 0},   //PC_ATK_044				// 双せき
		new object[]{ "pc_atk_045", 0, 0, 0, 0},   //PC_ATK_045				// 大地割り
		new object[]{ "pc_atk_046", 0, 0, 0, 0},   //PC_ATK_046				// クイック・スティンガー
		new object[]{ "pc_atk_047", 0, 0, 0, 0},   //PC_ATK_047				// 朔月
		new object[]{ "pc_atk_048", 0, 0, 0, 0},   //PC_ATK_048				// 裂空
		new object[]{ "pc_atk_049", 0, 0, 0, 0},   //PC_ATK_049				// 魔女殺し
		new object[]{ "pc_atk_050", 0, 0, 0, 0},   //PC_ATK_050				// アークスラスト
		new object[]{ "pc_atk_051", 0, 0, 0, 0},   //PC_ATK_051				// カタストロフィ
		new object[]{ "pc_atk_052", 0, 0, 0, 0},   //PC_ATK_052				// サテライトスマッシュ
		new object[]{ "pc_atk_053", 0, 0, 0, 0},   //PC_ATK_053				// ディザスター
		new object[]{ "pc_atk_054", 0, 0, 0, 0},   //PC_ATK_054				// リーバーエッジ
		new object[]{ "pc_atk_055", 0, 0, 0, 0},   //PC_ATK_055				// ライフドレイン
		new object[]{ "pc_atk_056", 0, 0, 0, 0},   //PC_ATK_056				// ソウルイーター

        //サポート効果
		new object[]{ "pc_sup_001", 0, 0, 0, 0},   //PC_SUP_001				// バインドエフェクト
		new object[]{ "pc_sup_002", 0, 0, 0, 0},   //PC_SUP_002				// 戦神降臨
		new object[]{ "pc_sup_003", 0, 0, 0, 0},   //PC_SUP_003				// 魔導封印
		new object[]{ "pc_sup_004", 0, 0, 0, 0},   //PC_SUP_004				// 結魂兆符
		new object[]{ "pc_sup_005", 0, 0, 0, 0},   //PC_SUP_005				// 魔具抽出
		new object[]{ "pc_sup_006", 0, 0, 0, 0},   //PC_SUP_006				// 増幅アゾット
		new object[]{ "pc_sup_007", 0, 0, 0, 0},   //PC_SUP_007				// 魔導血盟書
		new object[]{ "pc_sup_008", 0, 0, 0, 0},   //PC_SUP_008				// デモンズヒール
		new object[]{ "pc_sup_009", 0, 0, 0, 0},   //PC_SUP_009				// 災厄集魂義
		new object[]{ "pc_sup_010", 0, 0, 0, 0},   //PC_SUP_010				// 乾坤一擲
		new object[]{ "pc_sup_011", 0, 0, 0, 0},   //PC_SUP_011				// デステニー
		new object[]{ "pc_sup_012", 0, 0, 0, 0},   //PC_SUP_012				// セレスティアルブレス
		new object[]{ "pc_sup_013", 0, 0, 0, 0},   //PC_SUP_013				// 星縄
		new object[]{ "pc_sup_014", 0, 0, 0, 0},   //PC_SUP_014				// 百眼巨星
		new object[]{ "pc_sup_015", 0, 0, 0, 0},   //PC_SUP_015				// 刻
		new object[]{ "pc_sup_016", 0, 0, 0, 0},   //PC_SUP_016				// ディザスタードクトリン
		new object[]{ "pc_sup_017", 0, 0, 0, 0},   //PC_SUP_017				// カースオブベルゼバット

        //ステータス上昇
		new object[]{ "pc_sta_001", 0, 0, 0, 0},   //PC_STA_001				// ATK上昇
		new object[]{ "pc_sta_002", 0, 0, 0, 0},   //PC_STA_002				// DEF上昇
		new object[]{ "pc_sta_003", 0, 0, 0, 0},   //PC_STA_003				// ATK減少
		new object[]{ "pc_sta_004", 0, 0, 0, 0},   //PC_STA_004				// DEF減少
		new object[]{ "pc_sta_005", 0, 0, 0, 0},   //PC_STA_005				// 攻撃速度上昇
		new object[]{ "pc_sta_006", 0, 0, 0, 0},   //PC_STA_006				// 攻撃速度減少
		new object[]{ "pc_sta_007", 0, 0, 0, 0},   //PC_STA_007				// CRT(55)増幅
		new object[]{ "pc_sta_008", 0, 0, 0, 0},   //PC_STA_008				// CRT(55)増減
		new object[]{ "pc_sta_009", 0, 0, 0, 0},   //PC_STA_009				// CRT(70)増幅
		new object[]{ "pc_sta_010", 0, 0, 0, 0},   //PC_STA_010				// CRT(70)増減
		new object[]{ "pc_sta_011", 0, 0, 0, 0},   //PC_STA_011				// HP(55)増幅
		new object[]{ "pc_sta_012", 0, 0, 0, 0},   //PC_STA_012				// HP(55)増減
		new object[]{ "pc_sta_013", 0, 0, 0, 0},   //PC_STA_013				// HP(70)増幅
		new object[]{ "pc_sta_014", 0, 0, 0, 0},   //PC_STA_014				// HP(70)増減
		new object[]{ "pc_sta_015", 0, 0, 0, 0},   //PC_STA_015				// MAT(55)増幅
		new object[]{ "pc_sta_016", 0, 0, 0, 0},   //PC_STA_016				// MAT(55)増減
		new object[]{ "pc_sta_017", 0, 0, 0, 0},   //PC_STA_017				// MAT(70)増幅
		new object[]{ "pc_sta_018", 0, 0, 0, 0},   //PC_STA_018				// MAT(70)増減
		new object[]{ "pc_sta_019", 0, 0, 0, 0},   //PC_STA_019				// MND(55)増幅
		new object[]{ "pc_sta_020", 0, 0, 0, 0},   //PC_STA_020				// MND(55)増減
		new object[]{ "pc_sta_021", 0, 0, 0, 0},   //PC_STA_021				// MND(70)増幅
		new object[]{ "pc_sta_022", 0, 0, 0, 0},   //PC_STA_022				// MND(70)増減
		new object[]{ "pc_sta_023", 0, 0, 0, 0},   //PC_STA_023				// STR(55)増幅
		new object[]{ "pc_sta_024", 0, 0, 0, 0},   //PC_STA_024				// STR(55)増減
		new object[]{ "pc_sta_025", 0, 0, 0, 0},   //PC_STA_025				// STR(70)増幅
		new object[]{ "pc_sta_026", 0, 0, 0, 0},   //PC_STA_026				// STR(70)増減
		new object[]{ "pc_sta_027", 0, 0, 0, 0},   //PC_STA_027				// VIT(55)増幅
		new object[]{ "pc_sta_028", 0, 0, 0, 0},   //PC_STA_028				// VIT(55)増減
		new object[]{ "pc_sta_029", 0, 0, 0, 0},   //PC_STA_029				// VIT(70)増幅
		new object[]{ "pc_sta_030", 0, 0, 0, 0},   //PC_STA_030				// VIT(70)増減
		new object[]{ "pc_sta_031", 0, 0, 0, 0},   //PC_STA_031				// INT(55)増幅
		new object[]{ "pc_sta_032", 0, 0, 0, 0},   //PC_STA_032				// INT(55)増減
		new object[]{ "pc_sta_033", 0, 0, 0, 0},   //PC_STA_033				// INT(70)増幅
		new object[]{ "pc_sta_034", 0, 0, 0, 0},   //PC_STA_034				// INT(70)増減
		new object[]{ "pc_sta_035", 0, 0, 0, 0},   //PC_STA_035				// チャージ上昇
		new object[]{ "pc_sta_036", 0, 0, 0, 0},   //PC_STA_036				// チャージ上昇減
		new object[]{ "pc_sta_037", 0, 0, 0, 0},   //PC_STA_037				// タイムリミット減
		new object[]{ "pc_sta_038", 0, 0, 0, 0},   //PC_STA_038				// 被ダメUP

        //BOSS専用
        new object[]{ "boss_com_001", 0, 0, 0, 0},  //BOSS_COM_001  // ダメージエフェクト
        new object[]{ "boss_com_002", 0, 0, 0, 0},  //BOSS_COM_002  // 打撃エフェクト
        new object[]{ "boss_com_003", 0, 0, 0, 0},  //BOSS_COM_003  // 切断エフェクト
        new object[]{ "boss_com_004", 0, 0, 0, 0},  //BOSS_COM_004  // 突撃エフェクト
        new object[]{ "boss_com_005", 0, 0, 0, 0},  //BOSS_COM_005  // ヒールエフェクト
        new object[]{ "boss_com_006", 0, 0, 0, 0},  //BOSS_COM_006  // 剣振りエフェクト
        new object[]{ "boss_com_007", 0, 0, 0, 0},  //BOSS_COM_007  // 鉈振りエフェクト
        new object[]{ "boss_com_008", 0, 0, 0, 0},  //BOSS_COM_008  // 剣闇エフェクト
        new object[]{ "boss_com_009", 0, 0, 0, 0},  //BOSS_COM_009  // 剣氷エフェクト
        new object[]{ "boss_com_010", 0, 0, 0, 0},  //BOSS_COM_010  // 剣火エフェクト
        
        new object[]{ "boss_atk_001", 0, 0, 0, 0},  //BOSS_ATK_001  // 剣振り
        new object[]{ "boss_atk_003", 0, 0, 0, 0},  //BOSS_ATK_003  // 槍振り
        new object[]{ "boss_atk_004", 0, 0, 0, 0},  //BOSS_ATK_004  // 大剣振り
        new object[]{ "boss_atk_005", 0, 0, 0, 0},  //BOSS_ATK_005  // ハンマー振り
        new object[]{ "boss_atk_007", 0, 0, 0, 0},  //BOSS_ATK_007  // 大鎌振り
        new object[]{ "boss_atk_008", 0, 0, 0, 0},  //BOSS_ATK_008  // きりさく
        new object[]{ "boss_atk_009", 0, 0, 0, 0},  //BOSS_ATK_009  // ともえいれん
        new object[]{ "boss_atk_010", 0, 0, 0, 0},  //BOSS_ATK_010  // 八回斬り
        new object[]{ "boss_atk_011", 0, 0, 0, 0},  //BOSS_ATK_011  // 斬撃の戦槌
        new object[]{ "boss_atk_012", 0, 0, 0, 0},  //BOSS_ATK_012  // 翠風の陣
        new object[]{ "boss_atk_013", 0, 0, 0, 0},  //BOSS_ATK_013  // 万全装備突撃
        new object[]{ "boss_atk_014", 0, 0, 0, 0},  //BOSS_ATK_014  // 体光突撃
        new object[]{ "boss_atk_015", 0, 0, 0, 0},  //BOSS_ATK_015  // 失神し槌
        new object[]{ "boss_atk_016", 0, 0, 0, 0},  //BOSS_ATK_016  // チャージスラッシュ
        new object[]{ "boss_atk_017", 0, 0, 0, 0},  //BOSS_ATK_017  // ハンマーアタック
        new object[]{ "boss_atk_018", 0, 0, 0, 0},  //BOSS_ATK_018  // スイング
        new object[]{ "boss_atk_019", 0, 0, 0, 0},  //BOSS_ATK_019  // 断撃
        new object[]{ "boss_atk_020", 0, 0, 0, 0},  //BOSS_ATK_020  // 重撃
        new object[]{ "boss_atk_021", 0, 0, 0, 0},  //BOSS_ATK_021  // 地表斬
        new object[]{ "boss_atk_022", 0, 0, 0, 0},  //BOSS_ATK_022  // 地連斬
        new object[]{ "boss_atk_023", 0, 0, 0, 0},  //BOSS_ATK_023  // 追突
        new object[]{ "boss_atk_024", 0, 0, 0, 0},  //BOSS_ATK_024  // 飛突
        new object[]{ "boss_sup_001", 0, 0, 0, 0},  //BOSS_SUP_001  // バインドエフェクト
        new object[]{ "boss_sup_002", 0, 0, 0, 0},  //BOSS_SUP_002  // 戦神降臨
        new object[]{ "boss_sta_001", 0, 0, 0, 0},  //BOSS_STA_001  // ATK上昇
        new object[]{ "boss_sta_002", 0, 0, 0, 0},  //BOSS_STA_002  // DEF上昇
        new object[]{ "boss_sta_003", 0, 0, 0, 0},  //BOSS_STA_003  // ATK減少
        
		//追加効果([55])
		new object[]{"pc_sta_007_55", 0, 0, 0, 0},  //PC_STA_007_55		// CRT(55)増幅
		new object[]{"pc_sta_007_70", 0, 0, 0, 0},  //PC_STA_007_70		// CRT(70)増幅
		new object[]{"pc_sta_008_55", 0, 0, 0, 0},  //PC_STA_008_55		// CRT(55)増減
		new object[]{"pc_sta_008_70", 0, 0, 0, 0},  //PC_STA_008_70		// CRT(70)増減
		new object[]{"pc_sta_009_55", 0, 0, 0, 0},	//PC_STA_009_55		// CRT(55)増幅
		new object[]{"pc_sta_009_70", 0, 0, 0, 0},	//PC_STA_009_70		// CRT(70)増幅
		new object[]{"pc_sta_010_55", 0, 0, 0, 0},	//PC_STA_010_55		// CRT(55)増減
		new object[]{"pc_sta_010_70", 0, 0, 0, 0},	//PC_STA_010_70		// CRT(70)増減
		new object[]{"pc_sta_011_55", 0, 0, 0, 0},  //PC_STA_011_55		// HP(55)増幅
		new object[]{"pc_sta_011_70", 0, 0, 0, 0},  //PC_STA_011_70		// HP(70)増幅
		new object[]{"pc_sta_012_55", 0, 0, 0, 0},	//PC_STA_012_55		// HP(55)増減
		new object[]{"pc_sta_012_70", 0, 0, 0, 0},	//PC_STA_012_70		// HP(70)増減
		new object[]{"pc_sta_013_55", 0, 0, 0, 0},	//PC_STA_013_55		// HP(55)増幅
		new object[]{"pc_sta_013_70", 0, 0, 0, 0},	//PC_STA_013_70		// HP(70)増幅
		new object[]{"pc_sta_014_55", 0, 0, 0, 0},	//PC_STA_014_55		// HP(55)増減
		new object[]{"pc_sta_014_70", 0, 0, 0, 0},	//PC_STA_014_70		// HP(70)増減
		new object[]{"pc_sta_015_55", 0, 0, 0, 0},	//PC_STA_015_55		// MAT(55)増幅
		new object[]{"pc_sta_015_70", 0, 0, 0, 0},	//PC_STA_015_70		// MAT(70)増幅
		new object[]{"pc_sta_016_55", 0, 0, 0, 0},	//PC_STA_016_55		// MAT(55)増減
		new object[]{"pc_sta_016_70", 0, 0, 0, 0},	//PC_STA_016_70		// MAT(70)増減
		new object[]{"pc_sta_017_55", 0, 0, 0, 0},	//PC_STA_017_55		// MAT(55)増幅
		new object[]{"pc_sta_017_70", 0, 0, 0, 0},	//PC_STA_017_70		// MAT(70)増幅
		new object[]{"pc_sta_018_55", 0, 0, 0, 0},	//PC_STA_018_55		// MAT(55)増減
		new object[]{"pc_sta_018_70", 0, 0, 0, 0},	//PC_STA_018_70		// MAT(70)増減
		new object[]{"pc_sta_019_55", 0, 0, 0, 0},	//PC_STA_019_55		// MND(55)増幅
		new object[]{"pc_sta_019_70", 0, 0, 0, 0},	//PC_STA_019_70		// MND(70)増幅
		new object[]{"pc_sta_020_55", 0, 0, 0, 0},	//PC_STA_020_55		// MND(55)増減
		new object[]{"pc_sta_020_70", 0, 0, 0, 0},	//PC_STA_020_70		// MND(70)増減
		new object[]{"pc_sta_021_55", 0, 0, 0, 0},	//PC_STA_021_55		// MND(55)増幅
		new object[]{"pc_sta_021_70", 0, 0, 0, 0},	//PC_STA_021_70		// MND(70)増幅
		new object[]{"pc_sta_022_55", 0, 0, 0, 0},	//PC_STA_022_55		// MND(55)増減
		new object[]{"pc_sta_022_70", 0, 0, 0, 0},	//PC_STA_022_70		// MND(70)増減
		new object[]{"pc_sta_023_55", 0, 0, 0, 0},	//PC_STA_023_55		// STR(55)増幅
		new object[]{"pc_sta_023_70", 0, 0, 0, 0},	//PC_STA_023_70		// STR(70)増幅
		new object[]{"pc_sta_024_55", 0, 0, 0, 0},	//PC_STA_024_55		// STR(55)増減
		new object[]{"pc_sta_024_70", 0, 0, 0, 0},	//PC_STA_024_70		// STR(70)増減
		new object[]{"pc_sta_025_55", 0, 0, 0, 0},	//PC_STA_025_55		// STR(55)増幅
		new object[]{"pc_sta_025_70", 0, 0, 0, 0},	//PC_STA_025_70		// STR(70)増幅
		new object[]{"pc_sta_026_55", 0, 0, 0, 0},	//PC_STA_026_55		// STR(55)増減
		new object[]{"pc_sta_026_70", 0, 0, 0, 0},	//PC_STA_026_70		// STR(70)増減
		new object[]{"pc_sta_027_55", 0, 0, 0, 0},	//PC_STA_027_55		// VIT(55)増幅
		new object[]{"pc_sta_027_70", 0, 0, 0, 0},	//PC_STA_027_70		// VIT(70)増幅
		new object[]{"pc_sta_028_55", 0, 0, 0, 0},	//PC_STA_028_55		// VIT(55)増減
		new object[]{"pc_sta_028_70", 0, 0, 0, 0},	//PC_STA_028_70		// VIT(70)増減
		new object[]{"pc_sta_029_55", 0, 0, 0, 0},	//PC_STA_029_55		// VIT(55)増幅
		new object[]{"pc_sta_029_70", 0, 0, 0, 0},	//PC_STA_029_70		// VIT(70)増幅
		new object[]{"pc_sta_030_55", 0, 0, 0, 0},	//PC_STA_030_55		// VIT(55)増減
		new object[]{"pc_sta_030_70", 0, 0, 0, 0},	//PC_STA_030_70		// VIT(70)増減
		new object[]{"pc_sta_031_55", 0, 0, 0, 0},	//PC_STA_031_55		// INT(55)増幅
		new object[]{"pc_sta_031_70", 0, 0, 0, 0},	//PC_STA_031_70		// INT(70)増幅
		new object[]{"pc_sta_032_55", 0, 0, 0, 0},	//PC_STA_032_55		// INT(55)増減
		new object[]{"pc_sta_032_70", 0, 0, 0, 0},	//PC_STA_032_70		// INT(70)増減
		new object[]{"pc_sta_033_55", 0, 0, 0, 0},	//PC_STA_033_55		// INT(55)増幅
		new object[]{"pc_sta_033_70", 0, 0, 0, 0},	//PC_STA_033_70		// INT(70)増幅
		new object[]{"pc_sta_034_55", 0, 0, 0, 0},	//PC_STA_034_55		// INT(55)増減
		new object[]{"pc_sta_034_70", 0, 0, 0, 0},	//PC_STA_034_70		// INT(70)増減
		new object[]{"pc_sta_038_55", 0, 0, 0, 0},	//PC_STA_038_55		// 被ダメ上昇
		new object[]{"pc_sta_038_70", 0, 0, 0, 0},	//PC_STA_038_70		// 被ダメ上昇
		new object[]{"pc_atk_058", 0, 0, 0, 0},		//PC_ATK_058		// 凶器乱舞
		new object[]{"pc_sta_038", 0, 0, 0, 0},		//PC_DUMMY_EFFECT_ID	// ダミーエフェクト

		//武器効果ここから
		new object[]{"pc_atk_100_01", 0, 0, 0, 0},		//PC_ATK_100_01			// 通常剣武器効果
		new object[]{"pc_atk_101_01", 0, 0, 0, 0},		//PC_ATK_101_01			// ナイトメア武器効果
		new object[]{"pc_atk_101_01_s", 0, 0, 0, 0},	//PC_ATK_101_01_S		// ナイトメア武器効果_小
		new object[]{"pc_atk_101_01_l", 0, 0, 0, 0},	//PC_ATK_101_01_L		// ナイトメア武器効果_大
		new object[]{"pc_atk_101_01_rev", 0, 0, 0, 0},  //PC_ATK_101_01_REV		// ナイトメア武器効果_反
		new object[]{"pc_atk_101_01_s_rev", 0, 0, 0, 0},//PC_ATK_101_01_S_REV	// ナイトメア武器効果_小_反
		new object[]{"pc_atk_101_01_l_rev", 0, 0, 0, 0},//PC_ATK_101_01_L_REV	// ナイトメア武器効果_大_反
		new object[]{"pc_atk_101_02", 0, 0, 0, 0},		//PC_ATK_101_02			// コキュートス武器効果
		new object[]{"pc_atk_101_02_s", 0, 0, 0, 0},	//PC_ATK_101_02_S		// コキュートス武器効果_小
		new object[]{"pc_atk_101_02_l", 0, 0, 0, 0},	//PC_ATK_101_02_L		// コキュートス武器効果_大
		new object[]{"pc_atk_101_02_rev", 0, 0, 0, 0},  //PC_ATK_101_02_REV		// コキュートス武器効果_反
		new object[]{"pc_atk_101_02_s_rev", 0, 0, 0, 0},//PC_ATK_101_02_S_REV	// コキュートス武器効果_小_反
		new object[]{"pc_atk_101_02_l_rev", 0, 0, 0, 0},//PC_ATK_101_02_L_REV	// コキュートス武器効果_大_反
		new object[]{"pc_atk_104_01", 0, 0, 0, 0},		//PC_ATK_104_01			// 槍エフェクト
		new object[]{"pc_atk_104_02", 0, 0, 0, 0},		//PC_ATK_104_02			// サイダー槍エフェクト
		new object[]{"pc_atk_104_03", 0, 0, 0, 0},		//PC_ATK_104_03			// ミルク槍エフェクト
		new object[]{"pc_atk_104_04", 0, 0, 0, 0},		//PC_ATK_104_04			// カフェオレ槍エフェクト
		new object[]{"pc_atk_105_01", 0, 0, 0, 0},		//PC_ATK_105_01			// ハンマーエフェクト
		new object[]{"pc_atk_105_02", 0, 0, 0, 0}		//PC_ATK_105_02			// グランハンマーエフェクト
		//武器効果ここまで
	};
    //武器エフェクトの各武器独自の設定ここから
    public static object[][] EffectWeaponEffect =
			new object[][]{
        //武器エフェクトを武器により６パターン仕分け
        /////////通常剣
        new object[]{
            128, 17, 1.356f, -3.01f, 120.613f, 0,
            15,197, 198, 3.01f, new Vector3(0,0,180 )
        },
        new object[]{
            129, 17, 0.346f, -2.843f, 145.405f, 0,
            30, 199, 200, 2.843f, new Vector3(0,0,180 )
        },
        new object[]{
            130, 17, 0.74f, -10f, 169.97f, 0,
            45, 201, 202, 10, new Vector3(0,0,180 )
        },
        /////渚
        new object[]{
			131, 17, 1.356f, -3.01f, 120.613f, 0,
			15,203, 204, 3.01f,new Vector3(0,0,180 )
        },
        new object[]{
            132, 17, 0.346f, -2.843f, 145.405f, 0,
            30,205, 206, 2.843f, new Vector3(0,0,180 )
        },
        new object[]{
            133, 17, 0.74f, -3.81f, 169.97f, 0,
            45,207, 208, 3.81f, new Vector3(0,0,180 )
        },
        ////////斬月
        new object[]{
            134, 17, 1.356f, -3.01f, 120.613f, 0,
            15,209, 210, 3.01f,new Vector3(0,0,180 )
        },
        new object[]{
            135, 17, 0.346f, -2.843f, 145.405f, 0,
            30,211, 212, 2.843f, new Vector3(0,0,180 )
        },
        new object[]{
            136, 17, 0.74f, -3.81f, 169.97f, 0,
            45,213, 214, 3.81f, new Vector3(0,0,180 )
        },
		////みかづき
		new object[]{
			137, 17, 0.807f, -3.089f, 126.84f, 0,
			15,215, 216,3.089f, new Vector3(0,0,180 )
		},
		new object[]{
			138, 17, 0.382f, -5.128f, 174.29f, 0,
			30,217, 218,5.128f, new Vector3(0,0,180 )
		},
		new object[]{
			139, 17, 0.092f, -7.518f, 271.067f, 0,
			45,219, 220, 7.518f,new Vector3(0,0,180 )
		},
		//////水無月
		new object[]{
			140, 17, 0.653f, -3.919f, 126.775f, 0,
			15,221, 222, 3.919f ,new Vector3(0,0,180 )
		},
		new object[]{
			141, 17, 0.966f, -4.228f, 217.224f, 0,
			30,223, 224, 4.228f,new Vector3(0,0,180 )
		},
		new object[]{
			142, 17, 0.709f, -6.028f, 272.023f, 0,
			45,225, 226, 6.028f,new Vector3(0,0,180 )
		},
		////半月
		new object[]{
			143, 17, -1.766f, -2.709f, 68.693f, 0,
			15,227, 228, 2.709f ,new Vector3(0,0,180 )
		},
		new object[]{
			144, 17, 1.043f, -5.975f, 218.18f, 0,
			30,229, 230, 5.975f ,new Vector3(0,0,180 )
		},
		new object[]{
			145, 17, 1.117f, -7.25f, 270.42f, 0,
			45,231, 232, 7.25f ,new Vector3(0,0,180 )
		},
		///護軍
		new object[]{
			146, 17, -0.205f, -7.626f, 144.65f, 0,
			15,233, 234, 7.626f,new Vector3(0,0,180 )
		},
		///アレイ・サ・シレン
		new object[]{
			147, 17, -13.04f, -7.416f, 312.86f, 0,
			15,235, 236, 7.416f,new Vector3(0,0,180 )
		},
		///諸刃
		new object[]{
			148, 17, 0.617f, -0.69f, 270.32f, 0,
			15,237, 238, -0.69f, new Vector3(0,0,180 ) //特殊
		},
		///レヴェリー
		new object[]{
			149, 17, 0.287f, -5.22f, 212.65f, 0,
			15,239, 240, 5.22f, new Vector3(0,0,180 )
		},
		///ドラゴンハート
		new object[]{
			150, 17, 0f, 0f, 0f, 0,
			15,241, 242, 0f, new Vector3(0,0,180 )
		},
		///グランラケーテ
		new object[]{
			151, 17, -18.700f, 2.100f, 230.350f, 0,
			15,243, 244, -5.75f, new Vector3(0,270f,180f )  //特殊
		},
		///ラティウム
		new object[]{
			152, 17, 1.87f, -5.791f, 175.94f, 0,
			15,245, 246, 5.791f, new Vector3(0,0,180 )
		},
        /////ロータス・グレイビー
        new object[]{
            153, 0, 9.45f, 2.36f, 27.46f, 0,
            15,247, 248, -2.36f,new Vector3(0,0,180 )
        },
        new object[]{
            153, 0, 22.61f, 2.330f, -12.39f, 0,
            15,247, 248, -2.33f,new Vector3(0,0,180 )
        },
		///五大元素
            /////闇
            new object[]{
				154, 2, -6.49f, -19.21f, -1.99f, 0,
				15,249, 250, -19.21f ,new Vector3(0,0,180 )
			},
            /////氷
            new object[]{
				155, 2, -6.49f, -19.21f, -1.99f, 0,
				15,251, 252, -19.21f,new Vector3(0,0,180 )
			},
            /////火
            new object[]{
				155, 2, -6.49f, -19.21f, -1.99f, 0,
				15,251, 252, -19.21f ,new Vector3(0,0,180 )
			},
		////ディザスターズ
		new object[]{
			156, 17, 0, 0, 0, 0,
			15,156	, 156	, 0, new Vector3(0,0,180 )
		},
		////フォライトガン
		new object[]{
			157, 17, 0, 0, 0, 0,
			15,157	, 157	, 0, new Vector3(0,0,180 )
		},
		////ダークカレス
		new object[]{
			158, 17, 0, 0, 0, 0,
			15,158	, 158	, 0, new Vector3(0,0,180 )
		},
		////フレイム
		new object[]{
			194,17,0,-20,270,0,
			0,194,194,20, new Vector3(0,0,180 )
		},
		////ピアス
		new object[]{
			194,0,0,10,270,0,
			0,194,194,-1, new Vector3(0,0,180 )
		},
		////キッチンヴァニア
		new object[]{
			194,6,0,-10,270,0,
			0,194,194,0, new Vector3(90,0,0 )
		},
		////プロトン
		new object[]{
			194,0,0,-20,90,0,
			0,194,194,20,new Vector3(-90,0,0  )
		},
		///ハートブレイク
		new object[]{
			194,0,0,-20,270,0,
			0,194,194,20,new Vector3(-90,0,0  )
		},


        //////ディザ1
        new object[]{
			137, 17,0,-5,0,0,
			0,215,216,5,new Vector3(0,0,180 )
		},
		////ディザ2
		new object[]{
			138, 17,0,-5,0,0,
			0,217,218,5,new Vector3(0,0,180 )
		},
		////ディザ3
		new object[]{
			139, 17,0,-5,0,0,
			0,219,220,5,new Vector3(0,0,180 )
		},
		////ディザ4
		new object[]{
			140, 17,0,-5,0,0,
			0,221,222,5,new Vector3(0,0,180 )
		},
		////ディザ5
		new object[]{
			141, 17,0,-5,0,0,
			0,223,224,5,new Vector3(0,0,180 )
		},
		////ディザ6
		new object[]{
			142, 17,0,-5,0,0,
			0,225,226,5,new Vector3(0,0,180 )
		},
		////ディザ7
		new object[]{
			143, 17,0,-5,0,0,
			0,227,228,5,new Vector3(0,0,180 )
		},
		////ディザ8
		new object[]{
			144, 17,0,-5,0,0,
			0,229,230,5,new Vector3(0,0,180 )
		},
		////ディザ9
		new object[]{
			145, 17,0,-5,0,0,
			0,231,232,5,new Vector3(0,0,180 )
		},
		////ディザ10
		new object[]{
			146, 17,0,-5,0,0,
			0,233,234,5,new Vector3(0,0,180 )
		},
		////ディザ11
		new object[]{
			147, 17,0,-5,0,0,
			0,235,236,5,new Vector3(0,0,180 )
		},
		////ディザ12
		new object[]{
			148, 17,0,-5,0,0,
			0,237,238,5,new Vector3(0,0,180 )
		},
		////ディザ13
		new object[]{
			149, 17,0,-5,0,0,
			0,239,240,5,new Vector3(0,0,180 )
		},
		////ディザ14
		new object[]{
			150, 17,0,-5,0,0,
			0,241,242,5,new Vector3(0,0,180 )
		},
		////ディザ15
		new object[]{
			151, 17,0,-5,0,0,
			0,243,244,5,new Vector3(0,270f,180f )
		},
		////ディザ16
		new object[]{
			152, 17,0,-5,0,0,
			0,245,246,5,new Vector3(0,0,180 )
		},
		////ディザ17
		new object[]{
			151, 17,0,-5,0,0,
			0,243,244,5,new Vector3(0,270f,90f )
		},
	};
    //武器エフェクトの各武器独自の設定ここまで

    public static int[][] AttackEffectFrame =
		new int[][]{
		new int[]{14,-2},		////剣１
		new int[]{16,-2},		////大剣１
		new int[]{13,-2},		////大鎌
		new int[]{15,-2},		////槍
		new int[]{26,-2},		////ハマー
		new int[]{12,-2},		////通常攻撃
		new int[]{-2,-2},		////モーションなし
		new int[]{12,35},		////きりさく
		new int[]{27,66},		////ぐらんハマー
        new int[]{16, -2},      ////ディジェネレイト専用
		new int[]{17,-2},		////ハマー大振り
		new int[]{16,-2},		////グラン大振り
	};
    /// <summary>
    /// 276, fixed once when the type is initialized. Static initializers run in text order, so
    /// EffectList has to stay declared above this line. Otherwise it would still be null when its
    /// Length is read.
    /// </summary>
    public static int EffectNum = EffectList.Length;
    /// <summary>
    /// Prefab cache indexed like EffectList, one slot per id. A slot stays null until EffectLoadAt
    /// fills it. SetEquipEffect instantiates from the slot numbers stored in EffectWeaponEffect
    /// columns 0, 7 and 8, so those slots must be loaded first.
    /// </summary>
    public static GameObject[] EffectSource = new GameObject[EffectNum];
	/// <summary>
	/// Fills EffectSource[idx] with the prefab named in EffectList[idx]. For example, idx 0x31
	/// loads "Effect/pc_atk_001", and idx 0x10E loads "EffectNew/pc_atk_104_01". A path with no
	/// asset makes Resources.Load return null, and the as cast gives null for a non-GameObject
	/// asset, so the slot can end up null without an error. Loading again overwrites the slot.
	/// </summary>
	public static void EffectLoadAt(int idx){
		// 1999 would index past the 276 slots, so it returns before any lookup. Every other idx
		// must be below EffectNum, because it indexes both arrays directly.
		if (idx == EMPTY){
			return;
		}
		// The comparison includes 256, so the dummy row still comes from "Effect/". Only ids 257
		// to 275 use the other folder.
		if (idx <= PC_DUMMY_EFFECT_ID){
			EffectSource[idx] = Resources.Load("Effect/" + EffectList[idx][LIST_NAME]) as GameObject;
		} else {
			EffectSource[idx] = Resources.Load("EffectNew/" + EffectList[idx][LIST_NAME]) as GameObject;
		}
	}
    //装備武器エフェクト消去
    public static void ClearEquipEffect(bool _charaDirection, GameObject _parentParts, List<GameObject> _equipEffectArray)
    {
        // Destroys every GameObject in the caller's list and leaves the list empty. A null list is
        // replaced only in this local parameter, so the caller still holds null and nothing is
        // destroyed.
        if (_equipEffectArray == null)
        {
            _equipEffectArray = new List<GameObject>();
        }
        else
        {
            // Walks from the last index down, so each RemoveAt(i) never shifts an element that is
            // still to be visited. For three items it removes indexes 2, 1 and 0.
            for (int i = _equipEffectArray.Count - 1; i >= 0; i--)
            {
                GameObject tmp = _equipEffectArray[i];
                _equipEffectArray.RemoveAt(i);

                // Unity delays the actual destruction until after the current Update loop. The
                // object may still exist for the rest of this frame, even though it has already
                // left the list.
                UnityEngine.Object.Destroy(tmp);
            }
        }
    }
	/// <summary>
	/// Rebuilds the caller's list of weapon effect instances for one card under _parentParts. It
	/// returns true only when placement runs to the end. The old instances are destroyed before any
	/// check, so every false return still leaves the caller's list empty.
	/// </summary>
	public static bool SetEquipEffect(bool _charaDirection, GameObject _parentParts, List<GameObject> _equipEffectArray, int _setCardID, bool _animation,float _scale)
		{
		// With a null argument, a new local list is used. Instances created later are still built
		// and parented, but they are added only to this local list, which the caller never sees.
		if (_equipEffectArray == null)
		{
			_equipEffectArray = new List<GameObject>();
		}
		else
		{
			// Same backward remove-then-destroy as ClearEquipEffect, done before validation, so
			// any later early return still leaves the list emptied.
			for (int i = _equipEffectArray.Count - 1; i >= 0; i--)
			{
                GameObject tmp = _equipEffectArray[i];
                _equipEffectArray.RemoveAt(i);
                UnityEngine.Object.Destroy(tmp);
			}
		}
		// A negative card id returns false without a card lookup.
		if (_setCardID < 0 )
		{
			return false;
		}
		// Snaps any scale strictly between 0.7 and 1.9 down to 0.7. For example, 1.0 becomes 0.7,
		// while 1.9 itself stays 1.9 and is rejected by the next check.
		if (_scale > 0.7f && _scale < 1.9f){
			_scale = 0.7f;
		}
		// Only the three exact float values are accepted, and each picks a column below. 0.35
		// picks column 0, 0.55 picks column 7 and 0.7 picks column 8. A value such as 0.5 returns
		// false.
		if(_scale != 0.35f && _scale != 0.55f && _scale !=0.7f){
			return false;
		}
			
		// The card data is fetched before the animation flag is checked. Its "effect" entry is
		// read only inside the try block below.
		Dictionary<string, string> tmpcard = CardMaster.GetCardData(_setCardID);
		// Without animation the method returns false with the old instances already destroyed,
		// which amounts to a clear.
		if (!_animation)
		{
			return false;
		}
		// Defaults used if parsing stops early. effecttmppc stays -1 only when no scale branch
		// sets it, which the scale check above rules out.
		string[] effecttmp = { };
		int effectnum = 0;
		Vector3 pos = new Vector3(0f, 0f, 0f);
		GameObject tmpEffect = null;
		int effecttmppc = -1;
        int parts = -1;
        try {
            // Concatenating with String.Empty turns a null value into "". Split then gives [""],
            // and int.Parse("") throws into the catch. A missing "effect" key or a null card
            // dictionary also ends in the catch.
            String tmpEffectString = String.Empty + tmpcard["effect"];
            // The expected shape is "N", or "N/" followed by groups such as "(x|z|scale|y|rotX)".
            // Only the first two '/' pieces are read later.
            effecttmp = tmpEffectString.Split('/');
            // The leading number selects EffectWeaponEffect row N-1, so N must be between 1 and
            // 55. This lookup happens outside the try, so a larger N is not turned into false.
            effectnum = int.Parse(String.Empty +effecttmp[0]);
            // Thousands digit of the card id. For example, 7045 gives 7. Only 6, 7 and 8 change
            // how the coordinates are arranged below.
            parts = (int)Mathf.Floor( _setCardID /1000f );

        }catch {
            // Any parse or lookup failure above returns false, and the old instances are already
            // gone by then.
            return false;
        }
		// 0 or a negative number, for example an "effect" value of "0/(1|2)", returns false before
		// any instance is made.
		if (effectnum <= 0)
		{
			return false;
		}
			
		//<mod>11.1.18:武器の表裏を考慮した座標調整ここから
		if(effecttmp.Length == 1 || effectnum < PC_COM_035){
			// Single-instance path, taken when there is no '/' part or the number is below 34. It
			// creates exactly one instance at the row's own coordinates.
			pos = new Vector3(0f, 0f, 0f);
			if(_scale == 0.35f){
				// Column 0 holds the prefab slot for scale 0.35. For N = 1 (row 0) that is 128.
				effecttmppc = (int)((object[])(EffectWeaponEffect[effectnum-1]))[0];
			}
			if(_scale == 0.55f){
				// Column 7 holds the slot for 0.55. For N = 1 that is 197.
				effecttmppc = (int)((object[])(EffectWeaponEffect[effectnum-1]))[07];
			}
			if(_scale == 0.7f){
				// Column 8 holds the slot for 0.7. For N = 1 that is 198.
				effecttmppc = (int)((object[])(EffectWeaponEffect[effectnum-1]))[08];
			}
			// Instantiates from the cache slot chosen above. That slot must already be loaded by
			// EffectLoadAt, or it holds null.
			tmpEffect = UnityEngine.Object.Instantiate(EffectSource[effecttmppc], pos, Quaternion.identity) as GameObject;
			// Setting parent this way keeps the world pose and adjusts the local values. Position,
			// rotation and scale are all overwritten right after, so the result depends only on
			// the table.
			tmpEffect.transform.parent = _parentParts.transform;
			if(!_charaDirection){
				// When the direction flag is false, y comes from column 9, which in most rows is
				// column 3 with its sign flipped. For N = 1 this gives (1.356, 3.01, 120.613) with
				// the column 10 rotation (0, 0, 180).
				tmpEffect.transform.localPosition = new Vector3(System.Convert.ToSingle(((object[])(EffectWeaponEffect[effectnum-1]))[02]),System.Convert.ToSingle(((object[])(EffectWeaponEffect[effectnum-1]))[9]) ,System.Convert.ToSingle(((object[])(EffectWeaponEffect[effectnum-1]))[04]));
				tmpEffect.transform.localEulerAngles = (Vector3)(((object[])(EffectWeaponEffect[effectnum-1]))[PC_COM_011]);
			}else{
				// When the direction flag is true, y comes from column 3 and rotation is cleared.
				// For N = 1 this gives (1.356, -3.01, 120.613).
				tmpEffect.transform.localPosition = new Vector3(System.Convert.ToSingle(((object[])(EffectWeaponEffect[effectnum-1]))[02]), System.Convert.ToSingle(((object[])(EffectWeaponEffect[effectnum-1]))[03]), System.Convert.ToSingle(((object[])(EffectWeaponEffect[effectnum-1]))[04]));
				tmpEffect.transform.localEulerAngles = new Vector3(0f, 0f, 0f );
			}

			// Resets the local scale that the parenting step may have changed to offset the
			// parent's scale.
			tmpEffect.transform.localScale = new Vector3(1f, 1f, 1f);
			_equipEffectArray.Add(tmpEffect);
		}else{
			// Multi-instance path. Every group uses the same prefab slot, chosen by scale from row
			// N-1. For N = 34 all three columns hold 194.
			if(_scale == 0.35f){
				effecttmppc = (int)((object[])(EffectWeaponEffect[effectnum-1]))[0];
			}
			if(_scale == 0.55f){
				effecttmppc = (int)((object[])(EffectWeaponEffect[effectnum-1]))[07];
			}
			if(_scale == 0.7f){
				effecttmppc = (int)((object[])(EffectWeaponEffect[effectnum-1]))[08];
			}
			// Each group instance is created at the origin, then placed through localPosition.
			pos = new Vector3(0f, 0f, 0f);
			// The list is already empty from the destroy loop above, so this only restates that
			// state.
			_equipEffectArray.Clear();
			// Splitting at ')' gives one piece per group. "(1.5|2|0.8)(-1.5|2)" becomes
			// ["(1.5|2|0.8", "(-1.5|2", ""].
			string[] effecttmp2 = effecttmp[1].Split(')');
			for (int effect2step = 0;	effect2step < effecttmp2.Length;effect2step++){
				// Skips the empty piece left after the final ')' and any empty piece from "))".
				if(effecttmp2[effect2step] == string.Empty){
					continue;
				}
				// Keeps the text after the first '(' and ignores anything before it. A piece with
				// no '(' throws, because index 1 does not exist, and that throw is outside the
				// try.
				string[] effecttmp3 = effecttmp2[effect2step].Split('(');
				// Fields inside a group are separated by '|'. At least two fields are required.
				effecttmp3 = effecttmp3[1].Split('|');
				// InvariantCulture makes '.' the decimal separator on every device locale. The
				// first field is the local x.
				float tmpPosx = float.Parse(effecttmp3[0], CultureInfo.InvariantCulture);
				// The second field is the local z before any axis swap.
				float tmpPosz = float.Parse(effecttmp3[1], CultureInfo.InvariantCulture);
				// -1 marks that no fourth field was given. The value itself never becomes a
				// coordinate; it is only compared with -1 to choose which table y to use.
				float tmpPosy = -1f;
				// -1 marks that no size was given, and it skips the SetSize call below.
				float tmpScale = -1f;
				float tmpRotationX = 0f;
				// A negative third field also leaves the size unset. Otherwise the size is scaled
				// by _scale. For example, "2" at scale 0.55 gives 1.1.
				if(effecttmp3.Length > 2 && float.Parse(effecttmp3[2], CultureInfo.InvariantCulture) >= 0f){
					tmpScale = float.Parse(effecttmp3[2], CultureInfo.InvariantCulture)* _scale;
				}
				// Any fourth value other than -1 switches the table y column to the opposite one
				// from the default.
				if(effecttmp3.Length > 3){
					tmpPosy = float.Parse(effecttmp3[3], CultureInfo.InvariantCulture);
				}
				// The fifth field is a number of degrees added to the final X rotation.
				if(effecttmp3.Length > 4){
					tmpRotationX = float.Parse(effecttmp3[4], CultureInfo.InvariantCulture);
				}
				// One new instance per group, all from the same cache slot.
				tmpEffect = UnityEngine.Object.Instantiate(EffectSource[effecttmppc], pos, Quaternion.identity) as GameObject;
				tmpEffect.transform.parent = _parentParts.transform;
				// Holds the y taken from the table. For parts 6 to 8 it becomes the third
				// coordinate instead.
				float tmpPosyver;
				// When the direction flag is false, rotation always comes from column 10. The
				// repeated assignments in the parts branches write that same value again.
				if(!_charaDirection){
					// With no fourth field, y is read from column 9, matching the single-instance
					// path. For row 33 that is 20.
					if(tmpPosy == -1){
						tmpPosyver = System.Convert.ToSingle(((object[])(EffectWeaponEffect[effectnum-1]))[9]);
						// Default order (x, y, z). Group "(1.5|2)" on row 33 gives (1.5, 20, 2).
						tmpEffect.transform.localPosition = new Vector3(tmpPosx, tmpPosyver,tmpPosz );
						tmpEffect.transform.localEulerAngles = (Vector3)(((object[])(EffectWeaponEffect[effectnum-1]))[PC_COM_011]);	
						// Parts 6 reorders to (z, x, y). The same group becomes (2, 1.5, 20).
						if(parts == 6){//座標傾き対象＿突き
							tmpEffect.transform.localPosition  = new Vector3(tmpPosz,tmpPosx,tmpPosyver );
							tmpEffect.transform.localEulerAngles = (Vector3)( ( (object[])(EffectWeaponEffect[effectnum-1]))[PC_COM_011]);
						}
                        // Parts 7 uses the same order as parts 6.
                        if (parts == 7)//座標傾き対象＿斬
                        {
                            tmpEffect.transform.localPosition = new Vector3(tmpPosz, tmpPosx, tmpPosyver);
                            tmpEffect.transform.localEulerAngles = (Vector3)(((object[])(EffectWeaponEffect[effectnum - 1]))[PC_COM_011]);
                        }
                        // Parts 8 keeps x first and puts the group's z second: (1.5, 2, 20).
                        if (parts == 8)//座標傾き対象＿打
                        {
                            tmpEffect.transform.localPosition = new Vector3( tmpPosx,tmpPosz,tmpPosyver);
                            tmpEffect.transform.localEulerAngles = (Vector3)(((object[])(EffectWeaponEffect[effectnum - 1]))[PC_COM_011]);
                        }
					}else{
						// With a fourth field present, y is read from column 3 instead. For row 33
						// that is -20, so (1.5, -20, 2) under the default order.
						tmpPosyver = System.Convert.ToSingle(((object[])(EffectWeaponEffect[effectnum-1]))[03]);
						tmpEffect.transform.localPosition = new Vector3(tmpPosx, tmpPosyver,tmpPosz );
						tmpEffect.transform.localEulerAngles = (Vector3)(((object[])(EffectWeaponEffect[effectnum-1]))[PC_COM_011]);	
						if(parts == 6){//座標傾き対象＿突き
							tmpEffect.transform.localPosition  = new Vector3(tmpPosz,tmpPosx,tmpPosyver);
							tmpEffect.transform.localEulerAngles = (Vector3)(((object[])(EffectWeaponEffect[effectnum-1]))[PC_COM_011]);
						}
						if(parts == 7){//座標傾き対象＿斬
							tmpEffect.transform.localPosition  = new Vector3(tmpPosz,tmpPosx,tmpPosyver);
							tmpEffect.transform.localEulerAngles = (Vector3)(((object[])(EffectWeaponEffect[effectnum-1]))[PC_COM_011]);
						}
                        if (parts == 8)//座標傾き対象＿打
                        {
                            tmpEffect.transform.localPosition = new Vector3(tmpPosx, tmpPosz, tmpPosyver);
                            tmpEffect.transform.localEulerAngles = (Vector3)(((object[])(EffectWeaponEffect[effectnum - 1]))[PC_COM_011]);
                        }
					}

				}else{
					// When the direction flag is true, the columns swap roles: with no fourth
					// field, y comes from column 3, so row 33 gives (1.5, -20, 2).
					if(tmpPosy == -1){
						tmpPosyver = System.Convert.ToSingle(((object[])(EffectWeaponEffect[effectnum-1]))[03]);
						tmpEffect.transform.localPosition = new Vector3(tmpPosx, tmpPosyver,tmpPosz );
						// For the default case, rotation is cleared. Only parts 6 and 7 tilt the
						// instance.
						tmpEffect.transform.localEulerAngles = new Vector3(0f,0f,0f);
						if(parts == 6){//座標傾き対象＿突き
							tmpEffect.transform.localPosition  = new Vector3(tmpPosz,tmpPosx,tmpPosyver );
							// Parts 6 turns the instance 270 degrees about X after the (z, x, y)
							// reorder.
							tmpEffect.transform.localEulerAngles = new Vector3(270f,0f,0f);
						}
						if(parts == 7){//座標傾き対象＿斬
							tmpEffect.transform.localPosition  = new Vector3(tmpPosz,tmpPosx,tmpPosyver);
							// Parts 7 turns it 90 degrees about X.
							tmpEffect.transform.localEulerAngles = new Vector3(90f,0f,0f);
						}
                        if (parts == 8)//座標傾き対象＿打
                        {
                            tmpEffect.transform.localPosition = new Vector3(tmpPosx, tmpPosz, tmpPosyver);
                            // Parts 8 keeps zero rotation.
                            tmpEffect.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                        }

					}else{
						// With a fourth field present, y comes from column 9. For row 33 that is
						// 20.
						tmpPosyver = System.Convert.ToSingle(((object[])(EffectWeaponEffect[effectnum-1]))[9]);
						tmpEffect.transform.localPosition =new Vector3(tmpPosx, tmpPosyver,tmpPosz );
						tmpEffect.transform.localEulerAngles = new Vector3(0f,0f,0f);
						if(parts == 6){//座標傾き対象＿突き
							tmpEffect.transform.localPosition  = new Vector3(tmpPosz,tmpPosx,tmpPosyver);
							tmpEffect.transform.localEulerAngles = new Vector3(270f,0f,0f);
						}
						if(parts == 7){//座標傾き対象＿斬
							tmpEffect.transform.localPosition  = new Vector3(tmpPosz,tmpPosx,tmpPosyver);
							tmpEffect.transform.localEulerAngles = new Vector3(90f,0f,0f);
						}
                        if (parts == 8)//座標傾き対象＿打
                        {
                            tmpEffect.transform.localPosition = new Vector3(tmpPosx, tmpPosz, tmpPosyver);
                            tmpEffect.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                        }
					}
				}
				// Resets any scale change from parenting, so only SetSize alters the visible size.
				tmpEffect.transform.localScale = new Vector3(1f, 1f, 1f);
				// Runs only when the third field gave a non-negative size.
				if(tmpScale != -1f){
                    // Logs the instance to the Unity console every time a sized effect is created.
                    Debug.Log(tmpEffect);
					// The prefab must carry a ParticleController. The computed size is passed as
					// both vector components, with -1 as the second argument.
					tmpEffect.GetComponent<ParticleController>().SetSize(new Vector2(tmpScale,tmpScale),-1);
				}
				// A zero fifth field, or none, leaves the rotation chosen above untouched.
				if(tmpRotationX != 0f){
					// Reads the angles back before adding. Unity may report them in an equivalent
					// normalized form, so the addition applies to that form.
					Vector3 temptmp = tmpEffect.transform.localEulerAngles;
					temptmp.x += tmpRotationX;
					tmpEffect.transform.localEulerAngles = temptmp;
				}
				// The method still reaches true when no group produced an instance, for example
				// with an empty '/' part, and the list is then left empty.
				_equipEffectArray.Add(tmpEffect);
			}
		}
		//</mod>11.1.18:武器の表裏を考慮した座標調整ここまで
		return true;
	}

}
