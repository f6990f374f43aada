/*
 * A snapshot of one party member's look and equipment, built by Create from the static Player
 * arrays. equipDataIndex holds card slot indices, one per equipment type. The getters use these
 * indices to read the card's current ID, level and experience from Player.CardId, Player.CardLevel
 * and Player.CardExp. The slot indices themselves change only through SetIndex or RivisionCard.
 */
using System;

public class TPlayerEquip
{
    /// <summary>
    /// One entry per Const.EQUIP_* slot, all starting empty.
    /// </summary>
    private int[] equipDataIndex = new int[]
    {
        -1,
        -1,
        -1,
        -1,
        -1,
        -1,
    };

    // プレイヤー（パーティ）番号0〜2
    public int PlayerIndex
    {
        get;
        set;
    }

    // プレイヤー設定の性別
    public int GenderType
    {
        get;
        set;
    }

    // プレイヤー設定の髪形
    public int HairType
    {
        get;
        set;
    }

    // プレイヤー設定の髪色
    public int HairColor
    {
        get;
        set;
    }

    /// <summary>
    /// カードのインデックスの参照を返す
    /// </summary>
    public int[] GetEquipDataIndex()
    {
        // Returns the array itself, so anything a caller writes to it changes this object's
        // equipment directly.
        return this.equipDataIndex;
    }

    /// <summary>
    /// 指定した装備タイプのカードのインデックスを取得
    /// </summary>
    /// <param name="equipType">Const.EQUIP_~</param>
    /// <returns>カードのインデックス</returns>
    public int GetIndex(int equipType)
    {
        // A type at or past the array length gives -1; an empty slot also gives -1, its stored
        // value.
        if (this.equipDataIndex.Length <= equipType)
        {
            return -1;
        }
        return this.equipDataIndex[equipType];
    }

    /// <summary>
    /// 指定した装備タイプのカードのレベルを取得
    /// </summary>
    /// <param name="equipType">Const.EQUIP_~</param>
    /// <returns>カードのレベル</returns>
    public int GetLevel(int equipType)
    {
        // The slot check comes first, so an empty position never indexes Player.CardLevel with -1.
        if ((this.equipDataIndex.Length <= equipType) || this.equipDataIndex[equipType] < 0)
        {
            return -1;
        }
        // The level is read live from Player.CardLevel, so it reflects changes made after this
        // snapshot was taken.
        return Player.CardLevel[this.equipDataIndex[equipType]];
    }

    /// <summary>
    /// 指定した装備タイプのカードの経験値を取得
    /// </summary>
    /// <param name="equipType">Const.EQUIP_~</param>
    /// <returns>カードの経験値</returns>
    public int GetExp(int equipType)
    {
        if ( (this.equipDataIndex.Length <= equipType) || this.equipDataIndex[equipType] < 0)
        {
            return -1;
        }
        return Player.CardExp[this.equipDataIndex[equipType]];
    }

    /// <summary>
    /// 指定した装備タイプのカードIDを取得
    /// </summary>
    /// <param name="equipType">Const.EQUIP_~</param>
    /// <returns>カードID</returns>
    public int GetCardID(int equipType)
    {
        if ((this.equipDataIndex.Length <= equipType) || this.equipDataIndex[equipType] < 0)
        {
            return -1;
        }
        // The ID is read live, like the level and experience, so it follows later changes to
        // Player.CardId at that slot.
        return Player.CardId[this.equipDataIndex[equipType]];
    }

    /// <summary>
    /// 指定した装備タイプにカードのインデックスを設定
    /// </summary>
    /// <param name="equipType">Const.EQUIP_~</param>
    /// <param name="cardIndex">カードインデックス</param>
    public void SetIndex(int equipType, int cardIndex)
    {
        // An out-of-range type is dropped silently: nothing is stored and no exception is raised.
        if ( (this.equipDataIndex.Length <= equipType) || (equipType < 0))
        {
            return;
        }
        this.equipDataIndex[equipType] = cardIndex;
    }

    /// <summary>
    /// オブジェクトのコピー
    /// </summary>
    /// <returns>コピーしたオブジェクト</returns>
    public TPlayerEquip Clone()
    {
        // Copies each index into the new object's own array rather than sharing equipDataIndex, so
        // changing the clone leaves this instance unchanged.
        TPlayerEquip ret = new TPlayerEquip();
        ret.PlayerIndex = this.PlayerIndex;
        ret.GenderType = this.GenderType;
        ret.HairType = this.HairType;
        ret.HairColor = this.HairColor;
        ret.SetIndex(Const.EQUIP_WEAPON, this.GetIndex(Const.EQUIP_WEAPON));
        ret.SetIndex(Const.EQUIP_HELMET, this.GetIndex(Const.EQUIP_HELMET));
        ret.SetIndex(Const.EQUIP_MASK, this.GetIndex(Const.EQUIP_MASK));
        ret.SetIndex(Const.EQUIP_ARMOR, this.GetIndex(Const.EQUIP_ARMOR));
        ret.SetIndex(Const.EQUIP_SHIELD, this.GetIndex(Const.EQUIP_SHIELD));
        ret.SetIndex(Const.EQUIP_ACCE, this.GetIndex(Const.EQUIP_ACCE));

        return ret;
    }

    /// <summary>
    /// TPlayerEquipのインスタンスを作る
    /// </summary>
    /// <param name="playerIndex">プレイヤー番号 0〜2</param>
    /// <returns>作成したTPlayerEquip</returns>
    public static TPlayerEquip Create(int playerIndex)
    {
        TPlayerEquip ret = new TPlayerEquip();

        // PlayerIndex must be set before RivisionCard, which reads row PlayerIndex of
        // Player.EquipCardIndex.
        ret.PlayerIndex = playerIndex;
        // playerIndex must be a valid row of every Player array read here, or the array access
        // throws.
        ret.GenderType = Player.Gender[playerIndex];
        ret.HairType = Player.HairType[playerIndex];
        ret.HairColor = Player.HairColor[playerIndex];
        ret.RivisionCard();
        return ret;
    }

    /// <summary>
    /// 指定したTPlayerEquipインスタンスと同一か否か
    /// </summary>
    /// <param name="playerEquip">比較対象のTPlayerEquip</param>
    /// <returns>装備インデックスが全て同一の場合だけ真、それ以外の場合は偽</returns>
    private bool Equals(TPlayerEquip playerEquip)
    {
        // This method is private and takes a TPlayerEquip, so it is an overload and does not
        // replace object.Equals.
        if (this.equipDataIndex.Length != playerEquip.equipDataIndex.Length)
        {
            return false;
        }

        for (int n = 0; n < this.equipDataIndex.Length; n++)
        {
            // Only the equipment indices are compared; player number, gender and hair are ignored.
            if (this.equipDataIndex[n].Equals(playerEquip.equipDataIndex[n]) == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 装備カードデータ再参照
    /// </summary>
    public void RivisionCard()
    {
        // Reads all six types again from Player.EquipCardIndex, overwriting any SetIndex changes
        // made since the last read.
        this.SetIndex(Const.EQUIP_WEAPON, Player.EquipCardIndex[this.PlayerIndex, Const.EQUIP_WEAPON]);
        this.SetIndex(Const.EQUIP_HELMET, Player.EquipCardIndex[this.PlayerIndex, Const.EQUIP_HELMET]);
        this.SetIndex(Const.EQUIP_MASK, Player.EquipCardIndex[this.PlayerIndex, Const.EQUIP_MASK]);
        this.SetIndex(Const.EQUIP_ARMOR, Player.EquipCardIndex[this.PlayerIndex, Const.EQUIP_ARMOR]);
        this.SetIndex(Const.EQUIP_SHIELD, Player.EquipCardIndex[this.PlayerIndex, Const.EQUIP_SHIELD]);
        this.SetIndex(Const.EQUIP_ACCE, Player.EquipCardIndex[this.PlayerIndex, Const.EQUIP_ACCE]);
    }
}
