/*
 * Holds one granted reward: its ID, count, card rank and the message shown for it. The first
 * constructor takes a ready-made message. The second builds the message from the BonusType, using
 * MakeGotItemStr to name the reward, and adds point, count and limit where that type's text needs
 * them. Clone gives a memberwise copy.
 */
using System;

public class THomeBonus
{
    public int Id = -1;             //アイテム => アイテムID , カード　=> カードID
    public int Num = 0;             //アイテム => アイテム数 , カード　=> 1
    public int Rank = 0;            //カード　＝> カードランク
    public string Desc = string.Empty; //表示されるメッセージ
    public THomeBonus(int item_id, int num, string desc)
    {
        Id = item_id;
        Num = num;
        Desc = desc;
        Rank = 0;
    }

    /// <summary>
    /// point, count and limit default to -1, and they appear as -1 in the text if a type that uses
    /// them is built without them.
    /// </summary>
    public THomeBonus(int item_id, int num, BonusType type, int point = -1, int count = -1, int limit = -1, int overflow = 0)
    {
        Id = item_id;
        Num = num;
        Desc = string.Empty;
        Rank = 0;
        switch (type)
        {
            case BonusType.DailyBonus:
                Desc = "デイリーボーナス\n" + this.MakeGotItemStr(Id, Num) + " を獲得しました！";
                break;
            case BonusType.TokutenBonus:
                Desc = "特典の対象商品\n" + this.MakeGotItemStr(Id, Num) + " が配布されました。";
                break;
            case BonusType.NoahIncentive:
                Desc = "キャンペーンでもらえる\n" + this.MakeGotItemStr(Id, Num) + " を獲得しました。";
                break;
            case BonusType.BuddyIncentive:
                if (0 != overflow)
                {
                    Desc = count + " 回 バディと共闘したため、\n" + this.MakeGotItemStr(Id, Num) + " を獲得しました。";
                }
                else {
                    Desc = count + " 回 バディと共闘したため、\n" + this.MakeGotItemStr(Id, Num) + " を獲得しました。";
                }
                break;
            case BonusType.FriendIncentive:
                if (0 != overflow)
                {
                    Desc = count + "回 フレンドと共闘したため、\n" + this.MakeGotItemStr(Id, Num) + " を獲得しました。";
                }
                else {
                    Desc = count + "回 フレンドと共闘したため、\n" + this.MakeGotItemStr(Id, Num) + " を獲得しました。";
                }
                break;
            case BonusType.BuddyExIncentive:
                // count is the current number of registrations and limit the maximum, both shown
                // in the text.
                Desc = "バディ登録したので " + this.MakeGotItemStr(Id, Num) + " を獲得しました。\n最大 " + limit + "回 可能です。(現在 " + count + "回)";
                break;
            case BonusType.ArenaSurpriseBonus:
                Desc = "Lucky Bonus !!\n" + this.MakeGotItemStr(Id, Num) + " が配布されました。";
                break;
            case BonusType.RankingBonusWinRatio:
                // In each ranking type, point is shown as the ranking place.
                Desc = "勝率ランキング " + point + "位の報酬として\n" + this.MakeGotItemStr(Id, Num) + " を獲得しました。";
                break;
            case BonusType.RankingBonusHelpWinRatio:
                Desc = "共闘勝率ランキング " + point + "位の報酬として\n" + this.MakeGotItemStr(Id, Num) + " を獲得しました。";
                break;
            case BonusType.RankingBonusMaxDamage:
                Desc = "ダメージランキング " + point + "位の報酬として\n" + this.MakeGotItemStr(Id, Num) + " を獲得しました。";
                break;
            case BonusType.RankingBonusTotal:
                Desc = "総合ランキング " + point + "位の報酬として\n" + this.MakeGotItemStr(Id, Num) + " を獲得しました。";
                break;
            default:
                // IDs below CardIDPrefix.ITEM_ID_START are cards. The num argument then carries
                // the rank, and Num is set to 1 before the message is built.
                if (Id < ((int)CardIDPrefix.ITEM_ID_START))
                {
                    Rank = Num;
                    Num = 1;
                }
                Desc = this.MakeGotItemStr(Id, Num) + " が\n配布されました。";
                break;
        }
    }

    /// <summary>
    /// 獲得アイテムの表示メッセージを作る
    /// </summary>
    private string MakeGotItemStr(int id, int num)
    {
        string name = ItemNameMaster.GetName(id);
        if (name != null)
        {
            // IDs below CardIDPrefix.GEM_ID_START get the count after the name, with a
            // multiplication sign. Other listed IDs get the count before the name, with no space.
            if (id < (int)CardIDPrefix.GEM_ID_START)
            {
                name = name + " × " + num;
            }
            else {
                name = num + name;
            }
        }
        else {
            // An ID missing from ItemNameMaster is looked up as a card. If CardMaster.GetName
            // throws, a generic label is used instead, so a message is always built.
            try {
                name = CardMaster.GetName(id);
            } catch (Exception) {
                name = "アイテム";
            }
        }
        return name;
    }

    public THomeBonus Clone()
    {
        return (THomeBonus)this.MemberwiseClone();
    }
}
