/*
 * Animates an experience gain with digit meshes and a gauge. Set stores the starting level and
 * points, takes the current and previous thresholds from LevelMaster.GetNextExp, draws once and
 * holds still for 0.5 seconds. After that, Update moves one point per frame from GetExp to NowExp
 * and redraws. Output also advances the level whenever NowExp reaches MaxExp and plays the
 * level-up effect. Skip jumps to the final value, and IsCountEnd reports when the count has run
 * out.
 */
using UnityEngine;
using System.Collections;

public class ExpCounter : MonoBehaviour {
	public GameObject GetExp1;
	public GameObject GetExp10;
	public GameObject GetExp100;
	public GameObject GetExp1000;
	public GameObject GetExp10000;
	public GameObject GetExp100000;

	public GameObject NextExp1;
	public GameObject NextExp10;
	public GameObject NextExp100;
	public GameObject NextExp1000;
	public GameObject NextExp10000;
	public GameObject NextExp100000;

	public GameObject ExpGauge;

	public GameObject LevelUp;

	//数値メッシュ
	public Mesh MeshNumber0;
	public Mesh MeshNumber1;
	public Mesh MeshNumber2;
	public Mesh MeshNumber3;
	public Mesh MeshNumber4;
	public Mesh MeshNumber5;
	public Mesh MeshNumber6;
	public Mesh MeshNumber7;
	public Mesh MeshNumber8;
	public Mesh MeshNumber9;
	
	//セットしたレベル
	private int NowLevel = 0;
	//獲得経験値
	private float GetExp = 0;
	//現在の経験値
	private float NowExp = 0;
	//現在のレベルまでの最大経験値
	private float MaxExp = 0;
	// 1つ前のレベルの最大経験値
	private float BackExp = 0;

	//待ち状態フラグ
	private bool WaitFlag = false;
	//終了フラグ
	private bool isCountEnd = false;


	/**
	 * さまざまな値を初期化する。
	 *  nowLevel : もともとのレベル
	 *  nowExp : もともとの経験値
	 *  getExp : 獲得した経験値
	 */
	public void Set(int nowLevel, float nowExp, float getExp)
	{
		StartCoroutine (_Set (nowLevel, nowExp, getExp));
	}
	IEnumerator _Set(int nowLevel, float nowExp, float getExp)
	{
		isCountEnd = false;
		NowLevel = nowLevel;
		GetExp = getExp;
		NowExp = nowExp;
		MaxExp = LevelMaster.GetNextExp(nowLevel);
		if (nowLevel > 1) {
			BackExp = LevelMaster.GetNextExp (nowLevel - 1);
		} else {
			BackExp = 0;
		}
		Debug.Log("Exp:" + GetExp + "," + NowExp + "," + MaxExp);
		LevelUp.SetActive (false);
		Output();
		// WaitFlag keeps Update from counting while the starting values stay on screen.
		WaitFlag = true;
		yield return new WaitForSeconds (0.5f);
		WaitFlag = false;
	}

	/**
	 * 対象のGameObjectのメッシュを数値に応じて変更する。
	 */
	private void SetMesh(GameObject obj, int val)
	{
		// Values outside 0 to 9, such as a negative remainder, match no case and leave the mesh
		// unchanged.
		switch(val)
		{
		case 0:
			obj.GetComponent<MeshFilter>().mesh = MeshNumber0;
			break;
		case 1:
			obj.GetComponent<MeshFilter>().mesh = MeshNumber1;
			break;
		case 2:
			obj.GetComponent<MeshFilter>().mesh = MeshNumber2;
			break;
		case 3:
			obj.GetComponent<MeshFilter>().mesh = MeshNumber3;
			break;
		case 4:
			obj.GetComponent<MeshFilter>().mesh = MeshNumber4;
			break;
		case 5:
			obj.GetComponent<MeshFilter>().mesh = MeshNumber5;
			break;
		case 6:
			obj.GetComponent<MeshFilter>().mesh = MeshNumber6;
			break;
		case 7:
			obj.GetComponent<MeshFilter>().mesh = MeshNumber7;
			break;
		case 8:
			obj.GetComponent<MeshFilter>().mesh = MeshNumber8;
			break;
		case 9:
			obj.GetComponent<MeshFilter>().mesh = MeshNumber9;
			break;
		}
	}

	/**
	 * 毎フレーム処理
	 */
	void Update () {
		// Counting continues while GetExp is 0, so isCountEnd becomes true only after the frame
		// that displayed 0.
		if (GetExp >= 0 && !WaitFlag) {
			Output();
			GetExp--;
			NowExp++;
			if (GetExp < 0)
			{
				isCountEnd = true;
			}
		}
	}

	/**
	 * 値を遷移させる前に、最終値から表示を行う。
	 */
	public void Skip()
	{
		// NowExp is capped at the current MaxExp, so at most one level-up follows from the Output
		// call below.
		NowExp += GetExp;
		if (NowExp >= MaxExp)
		{
			NowExp = MaxExp;
		}
		GetExp = 0;
		Output();
	}

	private void Output()
	{
		int wk;

		// Digits are taken lowest first, e.g. 1234 shows 4, 3, 2, 1, 0, 0; digits above the sixth
		// are not displayed.
		wk = (int)GetExp;
		SetMesh(GetExp1, wk % 10);
		wk /= 10;
		SetMesh(GetExp10, wk % 10);
		wk /= 10;
		SetMesh(GetExp100, wk % 10);
		wk /= 10;
		SetMesh(GetExp1000, wk % 10);
		wk /= 10;
		SetMesh(GetExp10000, wk % 10);
		wk /= 10;
		SetMesh(GetExp100000, wk % 10);

		wk = (int)(MaxExp - NowExp);
		SetMesh(NextExp1, wk % 10);
		wk /= 10;
		SetMesh(NextExp10, wk % 10);
		wk /= 10;
		SetMesh(NextExp100, wk % 10);
		wk /= 10;
		SetMesh(NextExp1000, wk % 10);
		wk /= 10;
		SetMesh(NextExp10000, wk % 10);
		wk /= 10;
		SetMesh(NextExp100000, wk % 10);

		// Gauge fill is progress within the current level, e.g. BackExp 100, MaxExp 300, NowExp
		// 250 gives 0.75; a zero or negative span or progress leaves it at 0.
		float wgauge = MaxExp - BackExp;
		float workGaugeScale = 0;
		if (wgauge > 0)
		{
			wgauge = (NowExp - BackExp) / wgauge;
			if (wgauge > 0)
			{
				workGaugeScale = wgauge;
			}
		}
		ExpGauge.transform.SetLocalScaleX(workGaugeScale);

		// On reaching the threshold the old MaxExp becomes the new lower bound and the next
		// threshold is fetched for the new level, so the gauge restarts from 0.
		if ((int)NowExp >= (int)MaxExp)
		{
			NowLevel++;
			BackExp = MaxExp;
			MaxExp = LevelMaster.GetNextExp(NowLevel);
			LevelUpEffect();
		}
	}

	private void LevelUpEffect()
	{
		StartCoroutine (_LevelUpEffect());
	}
	private IEnumerator _LevelUpEffect()
	{
		// The sound object is found by the name "GameSe"; the LevelUp object is shown for 2
		// seconds.
		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();
		SePlay.Play(SoundSe.SE_CMN_LEVELUP);
		LevelUp.SetActive (true);
		yield return new WaitForSeconds(2f);
		LevelUp.SetActive (false);
	}

	/**
	 * カウント終了トリガー取得
	 */
	public bool IsCountEnd()
	{
		return isCountEnd;
	}
}
