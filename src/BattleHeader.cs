/*
 * Holds one shared battle state, created lazily by GetInstance with 20 character slots and 2000
 * effect slots that are all built once in the constructor and then reused. AssignCharaEffect hands
 * out effect slots in ring order. DeleteInstance needs a prior GetInstance: it destroys the slots'
 * Unity objects and drops the instance, so the next GetInstance builds fresh slots.
 */
using UnityEngine;

public class BattleHeader
{
    public const int MEMBER_TOTAL = 20; //最大同時戦闘人数
    static BattleHeader Instance;

    public const int CHARA_EFFECT_TOTAL = 2000;
    int CharaEffectRingIndex;
    public int EffectSkillCharaIndex = -1; //スキル時スキル発動キャラ index
    public int EffectSkillIndex = -1;      //スキル時スキル順 index

    /// <summary>
    /// The constructor creates no TSummon objects, so each of these 20 entries is null until one is
    /// assigned.
    /// </summary>
    public TSummon[] SummonData = new TSummon[20];
    public TChara[] Chara = new TChara[MEMBER_TOTAL];
    public TCharaEffect[] CharaEffect = new TCharaEffect[CHARA_EFFECT_TOTAL];

    BattleHeader()
    {
        for (int i = 0; i < MEMBER_TOTAL; ++i) {
            Chara[i] = new TChara ();
        }
        for (int i = 0; i < CHARA_EFFECT_TOTAL; ++i) {
            CharaEffect [i] = new TCharaEffect ();
        }
    }
    public static readonly float[] AlwaysDataDefault = { 1.0f, -1.0f };

    public static BattleHeader GetInstance()
    {
        if (Instance != null) {
            return Instance;
        }
        Instance = new BattleHeader ();
        return Instance;
    }

    //使い終わったら呼び出す
    public static void DeleteInstance ()
    {
        //キャラのモデルを消す
        for (int i = Player.CharacterNum; i < MEMBER_TOTAL; ++i) {

            // Slots below Player.CharacterNum are skipped, so their control objects are left
            // alive; only the later slots are torn down.
            TChara chara = Instance.Chara [i];

            for (int j = 0; j < 2; ++j) {
                if (chara.GObjCtrl [j] == null)
                    continue;

                GameObject.Destroy (chara.GObjCtrl [j]);
                chara.GObjCtrl [j] = null;
            }
        }

        for (int i = 0; i < CHARA_EFFECT_TOTAL; ++i) {

            TCharaEffect effect = Instance.CharaEffect [i];

            for (int j = 0; j < effect.GObj.Length; ++j) {
                if (effect.GObj [j] == null)
                    continue;

                GameObject.Destroy (effect.GObj [j]);
                effect.GObj [j] = null;
            }
        }

        // After this, GetInstance must run before DeleteInstance is called again, because
        // DeleteInstance reads Instance without a null check.
        Instance = null;
    }

    /// <summary>
    /// 使用するエフェクトの初期化していないデータを取得
    /// </summary>
    /// <returns>戻り値の値はDestroyしないこと</returns>
    public TCharaEffect AssignCharaEffect()
    {
        TCharaEffect charaEffect = CharaEffect [CharaEffectRingIndex];
        // The index wraps without checking whether a slot is still in use: from 1999, (1999 + 1) %
        // 2000 = 0, so the 2001st call returns the first slot again.
        CharaEffectRingIndex = (CharaEffectRingIndex + 1) % CHARA_EFFECT_TOTAL;
        return charaEffect;
    }
}
