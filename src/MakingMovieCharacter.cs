/*
 * Plays the character-intro movie, starts the map page animation on the 30th frame and moves to
 * the character-making scene once the movie stops. When enabled, it shows the white-out for 1 s,
 * hides it for 2.5 s, then shows it again with its white-in animation.
 */
using UnityEngine;
using System.Collections;

public class MakingMovieCharacter : SceneBase
{
    public GameObject WhiteOut;
    public GameObject MovieObject;
    public GameObject MoviePageMap;

    private int frameCounter;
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
        frameCounter++;
        // The delay is counted in frames, so its length depends on frame rate: 30 frames is 0.5 s
        // at 60 fps.
        if (frameCounter == 30)
        {
            MoviePageMap.animation.Play("Take 001");
        }
        if (!MovieObject.animation.isPlaying)
        {
            PerformSceneChange("01_41_MakingCharacter", false, true);
        }
    }
    private IEnumerator EffectEnterScene()
    {
        this.WhiteOut.SetActive(true);
        yield return new WaitForSeconds(1);
        this.WhiteOut.SetActive(false);
        yield return new WaitForSeconds(2.5f);
        this.WhiteOut.SetActive(true);
        this.WhiteOut.animation.Play("01_03_01_whitein");
    }

    void OnEnable()
    {
        StartCoroutine(EffectEnterScene());
    }
	
}
