/*
 * Toggles three booth objects: Set(true) shows the first two with the second's animation stopped,
 * Set(false) shows only the first, and Open shows all three, plays their fade-in and flash clips
 * and plays sound 20 through the SoundSe on GameSe.
 */
using UnityEngine;

public class BoothController : MonoBehaviour 
{
	public GameObject Booth1;
	public GameObject Booth2;
	public GameObject Booth3;


	public void Set(bool flag)
	{
		if (flag == true) {
			Booth1.SetActive(true);
			Booth2.SetActive(true);
			Booth3.SetActive(false);
			Booth2.animation.Stop();
		}
		else {	
			Booth1.SetActive(true);
			Booth2.SetActive(false);
			Booth3.SetActive(false);
		}
	}

	public void Open() 
	{
		Booth1.SetActive(true);
		Booth2.SetActive(true); // 追加マネキン表示
		Booth3.SetActive(true);
		
		Booth2.animation.Play("04_01_01_booth_fadein");
		Booth3.animation.Play("04_01_01_booth_flash");
		
		GameObject SeIns = GameObject.Find("GameSe");
		SoundSe SePlay = SeIns.GetComponent<SoundSe>();
		SePlay.Play(20); // 新カード入手演出

	}
}
