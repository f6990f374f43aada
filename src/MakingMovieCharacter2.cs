/*
 * Plays the book movie with its BGM while the player object is hidden, and moves to the
 * character-making scene when the movie stops. When enabled, it waits 1 s, closes the book and
 * shows the character page, flashes the black-out for 0.5 s, and after 3 s more shows the
 * white-out.
 */
using UnityEngine;
using System.Collections;

public class MakingMovieCharacter2 : SceneBase
{
    public GameObject WhiteOut;
    public GameObject MovieObject;
    public GameObject MovieBookClose;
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
        SceneBase.SoundPlay.Play((int)BGM_LIST.MOVIE_BOOK);
        
        // プレイヤーオブジェクトを隠す
        Player.HideGameObject();
        MovieObject.animation.Play("Take 001");
	}
	
	// Update is called once per frame
	void Update()
    {
        if (!MovieObject.animation.isPlaying)
        {
            PerformSceneChange("01_41_MakingCharacter", false, true);
        }
    }
	/// <summary>
	/// OnEnable goes through this wrapper to start the coroutine.
	/// </summary>
	private void EffectEnterScene()
	{
		StartCoroutine(_EffectEnterScene());
	}
    private IEnumerator _EffectEnterScene()
    {
		yield return new WaitForSeconds(1f);
        MovieBookClose.animation.Play("Take 001");
        MoviePageChr.SetActive(true);
        MoviePageChr.animation.Play("01_01_01_page");
        this.BlackOut.SetActive(true);
		yield return new WaitForSeconds(0.5f);
        this.BlackOut.SetActive(false);
		yield return new WaitForSeconds(3f);
        this.WhiteOut.SetActive(true);
    }

    void OnEnable()
    {
        EffectEnterScene();
    }
	
}
