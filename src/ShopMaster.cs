/*
 * Reads shop rows from comma-separated text held in ShopDataFile, one row per line, where a row's
 * zero-based line position is its shop ID. GetShopData finds a row and maps its columns to named
 * keys, and the item, price and text getters each re-split the whole text through it. ShopDataFile
 * must be assigned before any getter is called.
 */
using System;
using System.Collections;
using UnityEngine;

/*
 * すべての商品情報は0から開始 (実際の番地で指定する)
 */

public class ShopMaster
{
	// 読み出し用
    private const int SHOP_DATA_ID     = 0;
    private const int SHOP_DATA_ITEM   = 1;
    private const int SHOP_DATA_NUM    = 2;
    private const int SHOP_DATA_PRICE  = 3;
    private const int SHOP_DATA_TEXT   = 4;

    private static string _shopDataFile;        //ショップデータファイルの読みだし領域
    private static int ShopDataNum;             //ショップデータの行数

    //***メソッド***
    public static string ShopDataFile{
		get{
			return _shopDataFile;
		}
		set{ 
			_shopDataFile = value;
		}
	}

    // ショップ情報を ハッシュ形式 で取得する
    // shop_id: ID番号
    public static Hashtable GetShopData(int shop_id) {
        Hashtable parameters = new Hashtable();

        System.Int32 i, j;
        string[] dataFile = _shopDataFile.Split('\n');    //改行単位で切り出し
        // A trailing newline leaves an empty last element, so it is not counted as a row; for
        // example "a\nb\n" splits into 3 pieces and gives 2 rows.
        j = dataFile.Length;
        if (dataFile[dataFile.Length - 1].Trim() == string.Empty)
        {
            j--;
        }
        string[] dataString = dataFile[0].Split(',');   //カンマ区切りで切り出しToリスト
		i = dataString.Length;
		if (dataString[dataString.Length - 1].Trim() == string.Empty)
        {
            i--;
        }

        for (i = 0; i < j; i++)
        {
            dataString = dataFile[i].Split(',');   //カンマ区切りで切り出しToリスト
            // Rows match by line position, not by the ID column, so an out-of-range shop_id leaves
            // the table empty.
            if (i == shop_id) {
				parameters["id"] = dataString[SHOP_DATA_ID ];
				parameters["item"] = dataString[SHOP_DATA_ITEM ];
				parameters["price"] = dataString[SHOP_DATA_PRICE ];
				parameters["text"] = dataString[SHOP_DATA_TEXT ];
			}
		}
		return parameters;
	}
	

	public static int GetItemNum() {

        System.Int32 i;
        string[] dataFile = _shopDataFile.Split('\n');    //改行単位で切り出し
        i = dataFile.Length;
        if (dataFile[dataFile.Length - 1].Trim() == string.Empty)
        {
            i--;
        }
		
		return i;
	}

	public static int GetItemId(int shop_id) {
		Hashtable parameters = GetShopData(shop_id);
		// For a missing row the key is absent, so this concatenation gives "" and int.Parse
		// throws.
		return int.Parse(""+parameters["item"]);
	}

	public static int GetItemPrice(int shop_id) {
		Hashtable parameters = GetShopData(shop_id);
		return int.Parse(""+parameters["price"]);
	}

    public static string GetItemText(int shop_id) {
        Hashtable parameters = GetShopData(shop_id);
        return "" + parameters["text"];
    }
}
