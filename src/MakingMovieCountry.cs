/*
 * Plays the book BGM while the player object is hidden, and moves to the country-selection scene
 * once MovieObject is no longer playing. When enabled, it waits 1 s, shows the black-out, closes
 * the book and opens the map page, then after 3.5 s swaps the black-out for the white-out.
 */
using UnityEngine;
using System.Collections;

public class MakingMovieCountry : SceneBase
{
    public GameObject WhiteOut;
    public GameObject MovieObject;
    public GameObject MovieBookClose;
    public GameObject MoviePageMap;
    
    //===================================================================================================
    //awake
    protected override void Awake( )
    {
        base.Awake();
	}
	
	// Use this for initialization
	void Start()
    {
        Player.HideGameObject();
        SceneBase.SoundPlay.Play((int)BGM_LIST.MOVIE_BOOK);
	}
	
	// Update is called once per frame
	void Update()
    {
        if (!MovieObject.animation.isPlaying)
        {
            PerformSceneChange("01_21_MakingCountry", false, true);
        }
    }
	private IEnumerator EffectEnterScene()
	{
        yield return new WaitForSeconds(1f);
        this.BlackOut.SetActive(true);
        MovieBookClose.animation.Play("Take 001");
        MoviePageMap.SetActive(true);
        MoviePageMap.animation.Play("01_01_01_page");
		yield return new WaitForSeconds(3.5f);
        this.BlackOut.SetActive(false);
        this.WhiteOut.SetActive(true);
    }

    void OnEnable()
    {
        StartCoroutine(EffectEnterScene());
    }
	
}
