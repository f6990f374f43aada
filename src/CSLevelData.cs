/*
 * Holds level definitions as text lines, one per level, split on demand into comma-separated
 * fields. The single instance is created lazily by getInstance. InitializeData must run before
 * getLevelData, which otherwise returns null.
 */
using UnityEngine;
using System;
using System.Collections;

public class CSLevelData {
    private static CSLevelData Instance = null;

    //リソースデータ
    private System.Collections.ArrayList LevelDataFile = null;

    private CSLevelData(){

    }
    
    public static CSLevelData getInstance(){
        if(Instance != null){
            return Instance;
        }
        Instance = new CSLevelData();
        return Instance;

    }
    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="levelData">初期化データ</param>
    public void InitializeData(string levelData){
       Debug.Log(">>>CSLevelData Initialize");
       try{
            LevelDataFile = new System.Collections.ArrayList();

            // Splitting on both '\r' and '\n' handles CRLF endings; the empty pieces this
            // produces are skipped below.
            string[] line = levelData.Split(new char[]{'\r', '\n'});
            foreach(string lineStr in line){
                // Blank lines are dropped, so level N is the Nth non-empty line counting from
                // zero.
                if(lineStr.Equals(string.Empty)){
                    continue;
                }
                Debug.Log("LevelData:[" + lineStr + "]");
                LevelDataFile.Add(lineStr);
            }
        }catch{
            Debug.Log(">>>CSLevelData InitializeData Error!!");
        }

        Debug.Log(">>>CSLevelData Initialize End...");
    }

    public string[] getLevelData(int level){
        Debug.Log(">>>CSLevelData getLevelData");
        try{
            string rowData = (string)LevelDataFile[level];
            Debug.Log("return Data:[" + rowData + "]");

            // "1,5,20" yields {"1","5","20"}. An out-of-range level, or a call made before
            // initialization, is caught and null is returned.
            return (rowData.Split(','));
        }catch{
            Debug.Log(">>>CSLevelData getLevelData Error!!");
        }
        return null;
    }


}
