/*
 * Plays the closing movie after a character is made and, once it stops, routes the player. While
 * the tutorial is unfinished it goes to the tutorial; otherwise it goes home after the first
 * character or to the quest scene after later ones. When enabled, it runs a timed white-in, page
 * animation and black-out.
 */
using UnityEngine;
using System.Collections;

public class MakingMovieFinish : SceneBase
{
    public GameObject WhiteOut;
    public GameObject MovieObject;
    public GameObject MoviePageChr;
    
    //===================================================================================================
    //awake
    protected override void Awake( )
    {
        base.Awake();
	}
	
	// Use this for initialization
	void Start()
    {
        MovieObject.animation.Play("Take 001");
    }
	
	// Update is called once per frame
	void Update()
    {
        if(!MovieObject.animation.isPlaying)
        {
            if ( !Player.IsTutorialEnd(false) )
            {
                PerformSceneChange("16_Tutorial", false, true);
            }
            else
            {
                // CharacterNum was raised when the character was made, so 1 means the first
                // character was just created.
                if (Player.CharacterNum == 1)
                {
                    PerformSceneChange("03_Home", false, true);
                }
                else
                {
                    PerformSceneChange("04_Quest", false, true);
                }
            }
        }
    }
	private IEnumerator EffectEnterScene()
	{
		yield return new WaitForSeconds(0.5f);
        this.WhiteOut.SetActive(true);
        this.WhiteOut.animation.Play("01_05_01_whitein");
		yield return new WaitForSeconds(1f);
        this.WhiteOut.SetActive(false);
        MoviePageChr.animation.Play("Take 001");
		yield return new WaitForSeconds(0.5f);
        this.BlackOut.SetActive(true);
    }

    void OnEnable()
    {
        StartCoroutine(EffectEnterScene());
    }
}
