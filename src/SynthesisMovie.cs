/*
 * Plays a timed forging cutscene, then loads 05_SynthesisResult2, either when the sequence ends or
 * as soon as the mouse button is released. OnEnable starts the coroutine, which fades in from
 * black and starts the hammer and light animations. It then flashes MovieUi002 three times with a
 * sound each and ends on a white-out.
 */
using UnityEngine;
using System.Collections;

public class SynthesisMovie : SceneBase 
{
	public GameObject WhiteOut;
	public GameObject MovieObject;
	public GameObject MovieHammer;
	public GameObject MoviePointLight;
	public GameObject MovieIron;
	public GameObject MovieUi002;
	bool MovieSkip;

	// Use this for initialization
	protected override void Awake() 
	{
		// 基底
		base.Awake();
	}

	void Start () 	
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// A release skips straight to the result scene. MovieSkip silences the remaining sounds
		// while the coroutine keeps running.
		if(Input.GetMouseButtonUp(0)){
			MovieSkip = true;
			PerformSceneChange( "05_SynthesisResult2", false, false );
		}
	}

	void EffectEnterScene()
	{		
		StartCoroutine( _EffectEnterScene() );
	}
	
	IEnumerator _EffectEnterScene()
	{ 
		yield return new WaitForSeconds(1);
		BlackOut.SetActive(true);
		BlackOut.animation.Play("Default_fadeout 10");

		MoviePointLight.animation.Play("05_03_01_pointlight");
		MovieHammer.animation.Play("Take 001");
		
		yield return new WaitForSeconds(0.5f);

		BlackOut.SetActive(false);
		MovieUi002.SetActive(true);

		if(!MovieSkip){
			SePlay.Play(SoundConst.SE_SYNTHESIS_01);
		}
		yield return new WaitForSeconds(0.3f);
		MovieUi002.SetActive(false);
		
		yield return new WaitForSeconds(0.4f);
		MovieUi002.SetActive(true);

		if(!MovieSkip){
			SePlay.Play(SoundConst.SE_SYNTHESIS_01);
		}
		yield return new WaitForSeconds(0.3f);
		MovieUi002.SetActive(false);
		
		yield return new WaitForSeconds(0.7f);

		MovieUi002.SetActive(true);
		
		if(!MovieSkip){
			SePlay.Play(SoundConst.SE_SYNTHESIS_01);
		}
		yield return new WaitForSeconds(0.3f);
		MovieUi002.SetActive(false);
		
		// WhiteOut
		WhiteOut.SetActive(true);

		// シーン遷移
		
		yield return new WaitForSeconds(0.5f);
		PerformSceneChange( "05_SynthesisResult2", false );
	}
  
	void OnEnable () 
	{    
		// 基底のOnEnableをスルー
		EffectEnterScene();
	}
}
