/*
 * Plays the gacha movie as its own scene on a fixed 4.5 s timeline and then loads 07_GachaResult;
 * releasing the mouse while IsSkipEnabled is true skips straight to that scene.
 */
using UnityEngine;
using System.Collections;

public class GachaMovie : SceneBase {
	public GameObject WhiteOut;
	public GameObject MovieObject;
	public GameObject UI003;
	public GameObject UI004;
	public GameObject UI012;
	bool IsSkipEnabled;


	protected override void Awake()
	{
		base.Awake();
	}
	
	// Use this for initialization
	IEnumerator Start()
	{
		SePlay.Play( 80 ); // アタタタタ
		IsSkipEnabled = true;

		yield return new WaitForSeconds( 0.5f );
		
		BlackOut.animation.Play( "Default_fadeout 10" );
		
		yield return new WaitForSeconds( 0.5f );
		BlackOut.SetActive( false );

		yield return new WaitForSeconds( 2.0f );

		// カードが光る部分
		UI004.SetActive( true );
		UI012.SetActive( true );
		yield return new WaitForSeconds( 0.3f );
		WhiteOut.SetActive( true );
		WhiteOut.animation.Play( "07_02_07_white_in" );
		yield return new WaitForSeconds( 1.2f );

		PerformSceneChange( "07_GachaResult", false, true );
	}

	/// <summary>
	/// Clears IsSkipEnabled so only one skip starts, stops the sound and glow objects, then changes
	/// scene a frame later with use_loading false, unlike the normal end.
	/// </summary>
	IEnumerator _Skip()
	{
		IsSkipEnabled = false;
		SePlay.Stop();
		UI004.SetActive( false );
		UI012.SetActive( false );
		yield return 1;
		PerformSceneChange( "07_GachaResult", false, false );
	}
	
	// Update is called once per frame
	void Update()
	{
		// マウスのボタンが離された時の処理
		if (Input.GetMouseButtonUp(0) && IsSkipEnabled)
		{
			StartCoroutine( _Skip() );
		}
	}
}
