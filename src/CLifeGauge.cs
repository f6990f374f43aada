using UnityEngine;

/// <summary>
/// Has no behaviour; the gauge logic is in CSCharacterLifeGauge.
/// </summary>
public class CLifeGauge : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
