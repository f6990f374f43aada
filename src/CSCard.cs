/*
 * Lazily created singleton holding equipment card rows parsed once from text. InitializData splits
 * each category's text into non-empty lines, and getEquipData picks a line by category and row and
 * returns its comma-separated fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSCard {
	private static CSCard Instance;
	#region カードデータ系
	private string[] hashName = {"sword_data","axe_data","hammer_data","dagger_data","staff_data","wand_data","helmet_data","mask_data","armor_data","shield_data","acce_data"};
	
	private Hashtable CardData;
	#endregion
	
	private CSCard(){}
	public static CSCard getInstance(){
		if(Instance == null) Instance = new CSCard();
		return Instance;
	}
	
	/// <summary>
	/// Runs only once; later calls are ignored even with different data. A key from hashName
	/// missing in data throws KeyNotFoundException from the dictionary indexer.
	/// </summary>
	public void InitializData (Dictionary<string,string> data) {
		if(CardData!=null) return;
		
		CardData = new Hashtable();
		
		foreach(string _hashName in hashName){
			ArrayList array = new ArrayList();
			string txt = string.Empty+data[_hashName];
			string[] lines = txt.Split ("\n"[0]);
			foreach(string _t in lines){
				if(_t.Equals(string.Empty)) continue;
				array.Add (_t);
			}
			CardData.Add(_hashName,array);
		}
	}
	
	/// <summary>
	/// The thousands part selects the category in hashName order and the rest the row, e.g. 2005
	/// gives hammer_data row 5. Any exception, such as a negative id, a category past acce_data or
	/// uninitialised data, is logged and null is returned.
	/// </summary>
	public string[] getEquipData(int equipID){
		try{
			int id_set = equipID/1000;
			int id_num = equipID%1000;
			
			string hash = hashName[id_set];
			ArrayList d = (ArrayList)CardData[hash];
			// A row past the end falls back to row 0.
			if(id_num >= d.Count){
				id_num = 0;//空白用端数
			}
			string data = (string)d[id_num];
			return data.Split (","[0]);
		}catch(System.Exception e){
			Debug.Log (">>>CSCard getEquipData Error!! :" + e);
		}
		return null;
	}
}
