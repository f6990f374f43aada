/*
 * Finds item rows in the CSV text stored in ItemDataFile and reads item counts from
 * Player.ItemNum. GetItemData scans the whole text again on every call, and GetName, GetFileName
 * and GetDetail each call it once. ItemDataFile must be set before any lookup, which
 * MasterDataManager.LoadCSV does.
 */
using System;
using System.Collections.Generic;

public class ItemMaster
{
    public static string ItemDataFile;

    public static Dictionary<string, string> GetItemData(int item_id)
    {
        Dictionary<string, string> map = new Dictionary<string, string>();
        int columnLength;
        int rowLength;
        // Rows are matched by position, so ID 100000 reads row 0 and 100003 reads row 3.
        int item_num = item_id - 100000;
        string[] rows = ItemDataFile.Split("\n"[0]);
        rowLength = rows.Length;
        // A trailing newline leaves an empty last row, which is left out of the scan.
        if (rows[rows.Length - 1].Trim() == string.Empty)
            rowLength--;
        string[] cols = rows[0].Split(","[0]);
        columnLength = cols.Length;
        if (cols[cols.Length - 1].Trim() == string.Empty)
            columnLength--;
        for (int i = 0; i < rowLength; i++)
        {
            cols = rows[i].Split(","[0]);
            if (i == item_num)
            {
                map["id"] = cols[0];
                map["name"] = cols[1];
                map["comment"] = cols[2];
                map["icon"] = cols[3];
            }
        }
        // The map is empty when no row matches; the getters below then throw KeyNotFoundException
        // from the dictionary indexer.
        return map;
    }

    public static string GetName(int item_id)
    {
        Dictionary<string, string> map = GetItemData(item_id);
        return map["name"];
    }

    public static string GetFileName(int item_id)
    {
        Dictionary<string, string> map = GetItemData(item_id);
        return map["icon"];
    }

    public static string GetDetail(int item_id)
    {
        Dictionary<string, string> map = GetItemData(item_id);
        return map["comment"];
    }

    public static int GetItemNum(int item_id)
    {
        int itemIndex = -1;
        itemIndex = 0;
        // IDs 100000 to 100004 map to indices 0 to 4. Any other ID reads index 10 if the array is
        // long enough, and otherwise gets 0.
        if (item_id == 100000) { itemIndex = 0; }
        else if (item_id == 100001) { itemIndex = 1; }
        else if (item_id == 100002) { itemIndex = 2; }
        else if (item_id == 100003) { itemIndex = 3; }
        else if (item_id == 100004) { itemIndex = 4; }
        else { itemIndex = 10; }
        if (itemIndex >= 0 && itemIndex < Player.ItemNum.Length)
        {
            return Player.ItemNum[itemIndex];
        }
        return 0;
    }

    public static bool UsePotion()
    {
        // Index 4 is the counter that GetItemNum uses for ID 100004; the new count is saved right
        // after the decrement.
        if(Player.ItemNum[4] > 0)
        {
            Player.ItemNum[4]--;
            Player.SaveItem();
            return true;
        }
        return false;
    }
}
