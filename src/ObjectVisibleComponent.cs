/*
 * Enables this component when its object becomes visible to a camera and disables it when
 * invisible.
 */
using UnityEngine;
 
public class ObjectVisibleComponent : MonoBehaviour {
 
	void OnBecameVisible() {
		Debug.Log("###OnBecameVisible");
		this.enabled = true;
	}
 
	void OnBecameInvisible() {
		Debug.Log("###OnBecameInvisible");
		this.enabled = false;
	}
}
