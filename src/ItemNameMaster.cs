/*
 * A fixed table of display names for item and currency IDs. GetName returns null for an ID not in
 * the table; THomeBonus then treats that ID as a card and gets its name from CardMaster.
 */
using System.Collections.Generic;

public class ItemNameMaster
{
    private static Dictionary<int, string> NameDic = new Dictionary<int, string>()
    {
        {100000, "AP回復薬(小)"},
        {100001, "AP回復薬(大)"},
        {100002, "BP回復薬(小)"},
        {100003, "BP回復薬(大)"},
        {100004, "ポーション"},
        {100005, "トランク"},
        {100100, "レッドオーブ"},
        {100101, "ブルーオーブ"},
        {100102, "グリーンオーブ"},
        {100103, "パープルオーブ"},
        {100104, "イエローオーブ"},
        {100105, "オレンジオーブ"},
        {100106, "ブラックオーブ"},
        {100107, "ホワイトオーブ"},
        {100108, "グレーオーブ"},
        {100109, "ピンクオーブ"},
        {100150, "聖石"},
        {110000, "GEM"},
        {110001, "ゴールド"},
        {110002, "コイン"},
    };

    public static string GetName(int item_id)
    {
        string name;
        // TryGetValue avoids the exception the indexer would throw for an ID not in the table.
        if (NameDic.TryGetValue(item_id, out name))
        {
            return name;
        }
        else
        {
            return null;
        }
    }
}
