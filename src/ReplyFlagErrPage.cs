/*
 * Shows a fatal data-mismatch dialog asking the player to restart. Other code calls
 * CheckReplyFlag99 with a reply flag, and on RESPONSE_REPLAY_SYSTEM_ERROR it loads the
 * 00_ReplyFlagErrPage scene and returns true. In that scene, OnEnable starts EffectEnterScene,
 * which fades out SceneChangeBg and then opens the dialog over BlackOut.
 */
using System.Collections;
using jp.co.quaronex.common;
using UnityEngine;

public class ReplyFlagErrPage : SceneBase
{
	
	public ReplyFlagErrPage ()
	{
	}
	
	// オブジェクト
	public GameObject Dialog;


	protected override void Awake()
	{
		base.Awake();
	}



	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	
	// リプライフラグ:99のダイアログ(データ不整合が発生したため、ゲームの続行が不可能です。)
	private void OpenReplyErrWindow()
	{
		Debug.Log("OpenReplyErrWindow !!!");
		Dialog.SetActive(true);
		Dialog.animation.Play("Window_zoom_in");
		DialogText.GetComponent<TextMesh>().text = "データ不整合が発生したため\nゲームの続行が不可能です\n\n再起動をお願いいたします";
		BlackOut.SetActive(true);
	}
	
	
	// リプライフラグがSYSTEM_ERRORだった場合シーンを遷移
	public static void SceneChange()
	{
		Application.LoadLevel("00_ReplyFlagErrPage");
	}
	
	// リプライフラグがSYSTEM_ERROR(99)か否か判定をする
	public static bool CheckReplyFlag99(APIResponseReply ReplyFlagNo)
	{
		// リプライフラグがSYSTEM_ERRORのときシステムエラーのページに遷移する
		if (ReplyFlagNo == APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR)
		{
			SceneChange();
			return true;
		}
		
		return false;
	}
	
	IEnumerator EffectEnterScene()
	{
		SceneChangeBg.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		SceneChangeBg.animation.Play("Default_fadeout");
		yield return new WaitForSeconds(0.2f);
		SceneChangeBg.SetActive(false);
		// The dialog opens only after the fade has finished, about 0.7 s (0.5 + 0.2) after the
		// component is enabled.
		OpenReplyErrWindow();
	}
	
	void OnEnable()
	{
		StartCoroutine(EffectEnterScene());
	}

}
