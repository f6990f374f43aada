/*
 * Plays the given closing animation, waits 0.4 seconds, then deactivates this GameObject.
 */
using UnityEngine;
using System.Collections;

public class CloseController : MonoBehaviour
{
	public void Close(string anime) 
	{
		StartCoroutine(_Close(anime));
	}
	
	private IEnumerator _Close(string anime) 
	{
		gameObject.animation.Play(anime);
		yield return new WaitForSeconds(0.4f);
		gameObject.SetActive(false);
	}
}
