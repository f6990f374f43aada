using UnityEngine;
using System.Collections;

public class Opening : SceneBase
{
	public GameObject MovieObject;
	public GameObject ButtonSkip;
	public GameObject WhiteOut;

	private bool isAnimationFinished;

	protected override void Awake ()
	{
		base.Awake();
	}

	IEnumerator Start ()
	{
		// The player object is hidden while the movie plays, and BlackOut stays on for the first
		// five seconds.
		Player.HideGameObject();
		SoundPlay.Play(6);
		yield return new WaitForSeconds(5f);
		this.BlackOut.SetActive(false);
	}

	void Update ()
	{
		// When the movie animation has stopped, the scene moves on once. The flag keeps this
		// branch from running again on later frames.
		if (!this.MovieObject.animation.isPlaying && !this.isAnimationFinished) {
			this.isAnimationFinished = true;
			this.SceneChange("01_11_MakingMovieCountry");
		}

		GameObject clickGO = Clicker.Get();
		// Skip sets the flag first because _SceneChange does nothing while the flag is false.
		if (clickGO == this.ButtonSkip)
		{
			this.isAnimationFinished = true;
			this.SceneChange("01_11_MakingMovieCountry");
		}
	}

	private void SceneChange (string sceneName) {
		StartCoroutine(this._SceneChange(sceneName));
	}
	IEnumerator _SceneChange (string sceneName) {
		// Nothing happens unless the movie has ended or was skipped. Otherwise the fade runs for
		// one second before the scene changes.
		if (!this.isAnimationFinished) {
			yield break;
		}

		this.SceneChangeBg.SetActive(true);
		this.SceneChangeBg.animation.Play("Default_Fadein 10");

		yield return new WaitForSeconds(1f);

		// シーン変更
		this.PerformSceneChange(sceneName, false, true);
	}

	private void EffectEnterScene () {
		StartCoroutine(this._EffectEnterScene());
	}

	IEnumerator _EffectEnterScene ()
	{
		yield return new WaitForSeconds(5f);
		this.BlackOut.SetActive(false);
	}


	void OnEnable () {
		this.EffectEnterScene();
	}
}
