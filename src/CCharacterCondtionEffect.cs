using UnityEngine;
using System.Collections;


/// <summary>
/// Shows one status-effect visual per condition; the list index equals the CharacterCondition
/// value, so the field order below must follow the enum.
/// </summary>
public class CCharacterCondtionEffect : MonoBehaviour {

	/// <summary>
	/// 毒のステータス異常状態のエフェクトゲームオブジェクトの参照.
	/// </summary>
	public GameObject ConditionStrEffect_Poison;

	/// <summary>
	/// 麻痺のステータス異常状態のエフェクトゲームオブジェクトの参照.
	/// </summary>
	public GameObject ConditionStrEffect_Paraly;

	/// <summary>
	/// 混乱のステータス異常状態のエフェクトゲームオブジェクトの参照.
	/// </summary>
	public GameObject ConditionStrEffect_Confus;
	
	/// <summary>
	/// 解除のステータス異常状態のエフェクトゲームオブジェクトの参照.
	/// </summary>
	public GameObject ConditionStrEffect_Dispel;

	/// <summary>
	/// 呪いのステータス異常状態のエフェクトゲームオブジェクトの参照.
	/// </summary>
	public GameObject ConditionStrEffect_Down;

	/// <summary>
	/// 吸収のステータス異常状態のエフェクトゲームオブジェクトの参照.
	/// </summary>
	public GameObject ConditionStrEffect_Drain;

	/// <summary>
	/// 固定のステータス異常状態のエフェクトゲームオブジェクトの参照.
	/// </summary>
	public GameObject ConditionStrEffect_Enclos;

	/// <summary>
	/// パワーアップ
	/// </summary>
	public GameObject ConditionStrEffect_Up;

	/// <summary>
	/// リカバ
	/// </summary>
	public GameObject ConditionStrEffect_Recovr;

	/// <summary>
	/// Built lazily on first use so the inspector references are already assigned.
	/// </summary>
	ArrayList ObjectArray = null;

	/// <summary>
	/// 全てのエフェクトを非表示にする。
	/// </summary>
	public void ClearAllEffect () {
		// Every entry must be assigned, since a null slot throws inside the loop.
		CreateObjectArray ();
		foreach( GameObject _effectobject in ObjectArray){
			_effectobject.SetActive(false);
		}
	}

	/// <summary>
	/// Normal hides everything instead of showing slot 0, so the poison object in that slot never
	/// appears for Normal. Other conditions are only switched on here; the previous one stays
	/// visible unless ClearAllEffect runs first.
	/// </summary>
	public void setEffectAnimation(CharacterCondition _condition){
		if (_condition == CharacterCondition.Normal) {
			ClearAllEffect();
			return;
		}
		CreateObjectArray ();
		((GameObject)ObjectArray [(int)_condition]).SetActive (true);
	}

	void CreateObjectArray(){
		if (ObjectArray != null) return;
		ObjectArray = new ArrayList ();
		// Slot 0 is reached only through the Normal index, which setEffectAnimation never uses for
		// activation.
		ObjectArray.Add (ConditionStrEffect_Poison);	 // 無し CharacterCondition.Normal
		ObjectArray.Add (ConditionStrEffect_Paraly);	 // 麻痺 CharacterCondition.Paraly
		ObjectArray.Add (ConditionStrEffect_Confus);	 // 混乱 CharacterCondition.Confus
		ObjectArray.Add (ConditionStrEffect_Dispel);	 // 解除 CharacterCondition.Dispel
		ObjectArray.Add (ConditionStrEffect_Down);		 // 呪い CharacterCondition.Down
		ObjectArray.Add (ConditionStrEffect_Drain);		 // 吸収 CharacterCondition.Drain
		ObjectArray.Add (ConditionStrEffect_Enclos);	 // 固定 CharacterCondition.Enclos
		ObjectArray.Add (ConditionStrEffect_Up);		 // パワーアップ CharacterCondition.Up
		ObjectArray.Add (ConditionStrEffect_Recovr);	 // リカバ CharacterCondition.Recovr
	}
}
