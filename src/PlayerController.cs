/*
 * Keeps six scene object references, three N and three R, alive across scene loads.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	public GameObject pc0N;
	public GameObject pc1N;
	public GameObject pc2N;	
	
	public GameObject pc0R;
	public GameObject pc1R;
	public GameObject pc2R;	

	void Awake(){
		DontDestroyOnLoad(this.transform.gameObject);
	}
}
