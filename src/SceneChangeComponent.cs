/*
 * Logs a bannered message each time the object is enabled or disabled, and does nothing else.
 */
using UnityEngine;

public class SceneChangeComponent : MonoBehaviour {
	
	void OnEnable() {
        Debug.Log("//▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲");
        Debug.Log("【SceneChangeComponent】 OnEnable()");
        Debug.Log("//▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲");
	}
	
	void OnDisable() {
        Debug.Log("//▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲");
        Debug.Log("【SceneChangeComponent】 OnDisable()");
        Debug.Log("//▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲");
	}
}
