/*
 * Drives a number display made of four digit objects (ones, tens, hundreds, thousands).
 * setNumberActive shows or hides them together, building the digit list on first use. LoadMesh
 * loads per-digit resources for white, red and heal variants, calling CreateMeshArray first so the
 * three mesh lists exist.
 */
using UnityEngine;
using System.Collections;

public class CCharacterParts_Number : MonoBehaviour {

	ArrayList NumObjectArray;
	public GameObject ObjectRoot;
	public GameObject NumberObject_1;
	public GameObject NumberObject_10;
	public GameObject NumberObject_100;
	public GameObject NumberObject_1000;
	
	ArrayList MeshArray_White;
	ArrayList MeshArray_Red;
	ArrayList MeshArray_Green;
	
	/// <summary>
	/// Builds the list lazily, so the four inspector references must be assigned before the first
	/// call.
	/// </summary>
	public void setNumberActive(bool _active){
		CreateNumArray();
		foreach(GameObject _obj in NumObjectArray){
			_obj.SetActive(_active);
		}
	}
	
	void CreateNumArray(){
		// The list is built once; reassigning the public digit objects afterwards does not change
		// what setNumberActive toggles.
		if(NumObjectArray==null){
			NumObjectArray = new ArrayList();
			NumObjectArray.Add(NumberObject_1);
			NumObjectArray.Add(NumberObject_10);
			NumObjectArray.Add(NumberObject_100);
			NumObjectArray.Add(NumberObject_1000);
		}
	}
	
	void LoadMesh(){
		CreateMeshArray();
		// Digits 0 to 9 are appended to each path, giving ten resources per colour.
		for(int i=0; i<10; i++){
			Resources.Load("UI/Polygon/13_battle/13_01_01_btx_wht_"+i);
			Resources.Load("UI/Polygon/13_battle/13_01_01_btx_red_"+i);
			Resources.Load("UI/Polygon/13_battle/13_01_01_btx_heal_"+i);
		}
	}
	
	void CreateMeshArray(){
		if(MeshArray_White==null){
			MeshArray_White = new ArrayList();
		}
		if(MeshArray_Red==null){
			MeshArray_Red = new ArrayList();
		}
		if(MeshArray_Green==null){
			MeshArray_Green = new ArrayList();
		}
	}
}
