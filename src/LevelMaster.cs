/*
 * Reads level rows from the CSV text in LevelDataFile, which must be set first, as
 * MasterDataManager.LoadCSV does. GetLevelData returns the row's raw strings keyed by column name,
 * and each getter reads the whole text again and parses one value to int.
 */
using System.Collections;
using System;

public static class LevelMaster
{
    public static string LevelDataFile { get { return _levelDataFile; } set { _levelDataFile = value; } }

    /// <summary>
    /// Column positions within each CSV row; a row needs at least five columns, or reading it
    /// throws IndexOutOfRangeException.
    /// </summary>
    private static int LEVEL_DATA_LEVEL = 0;
    private static int LEVEL_DATA_EXP = 1;
    private static int LEVEL_DATA_AP = 2;
    private static int LEVEL_DATA_HP = 3;
    private static int LEVEL_DATA_WP = 4;

    public static Hashtable GetLevelData(int level)
    {
        Hashtable map = new Hashtable();
        // Levels start at 1, so level 1 reads row 0 and level 10 reads row 9.
        level--;
        int columnLength;
        int rowLength;
        string[] rows = _levelDataFile.Split("\n"[0]);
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
            if (i == level)
            {
                map["level"] = cols[LEVEL_DATA_LEVEL];
                map["exp"] = cols[LEVEL_DATA_EXP];
                map["ap"] = cols[LEVEL_DATA_AP];
                map["hp"] = cols[LEVEL_DATA_HP];
                map["wp"] = cols[LEVEL_DATA_WP];
            }
        }
        // The map is empty for a level with no row. The getters then parse an empty string,
        // because "" + null is "", and int.Parse throws FormatException.
        return map;
    }

    public static int GetNextExp(int level)
    {
        Hashtable map = GetLevelData(level);
        return int.Parse("" + map["exp"]);
    }
    
    public static int GetHp(int level)
    {
        Hashtable map = GetLevelData(level);
        return int.Parse("" + map["hp"]);
    }

    public static int GetWp(int level)
    {
        Hashtable map = GetLevelData(level);
        return int.Parse("" + map["wp"]);
    }
    
    public static int GetAp(int level)
    {
        Hashtable map = GetLevelData(level);
        return int.Parse("" + map["ap"]);
    }

    private static string _levelDataFile;
}
