/*
 * Plays scripted scenes around battles as timed coroutines of dialogue boxes, sound cues, location
 * banners and character swaps. GetMovie reports from a flag table whether a scene id has a scene
 * in a given timing column, while MovieStart and MovieEnd each yield on the matching private
 * coroutine, so they finish only when that scene finishes. All scenes share the inspector-assigned
 * dialogue, banner, effect and camera objects. The end scenes and the third scene of each group
 * also read characters from the BattleHeader cached in Awake. Only ids 2 through 13 have scenes;
 * any other id plays nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every scene runs through StartCoroutine on this component, so the GameObject must stay active
/// for the whole length of a scene or the nested coroutine stops with it.
/// </summary>
public class BattleMovie : MonoBehaviour {
	public GameObject ScriptMain;
	public GameObject BossTypeCObject;
	public GameObject BossTypeCObjectR;
	/// <summary>
	/// Banner root for the location scenes. It is switched on with its name child, and switched off
	/// 2 s after that child is hidden.
	/// </summary>
	public GameObject BattleLocation;
	/// <summary>
	/// Must carry a TextMesh; the banner scenes write the place name into it before the 4 s hold.
	/// </summary>
	public GameObject BattleLocationName;
	/// <summary>
	/// Needs a legacy Animation holding clips named 13_03_02_dialogue_in and 13_03_02_dialogue_out,
	/// since every dialogue step plays them by name. It is left active after a scene's last out
	/// clip.
	/// </summary>
	public GameObject MovieDialog;
	/// <summary>
	/// Must carry a TextMesh. Each dialogue step overwrites its text, so only one line is ever
	/// shown.
	/// </summary>
	public GameObject MovieDialogMessage;
	public GameObject WhiteOut;
	/// <summary>
	/// Switched on midway through the third scene of each group; it must carry a
	/// ParticleController, which is fetched only at that point.
	/// </summary>
	public GameObject EffectChange;
	/// <summary>
	/// Needs a legacy Animation with a clip named Camera_shake, which the third scene of each group
	/// plays and stops twice.
	/// </summary>
	public GameObject CameraShake;

	/// <summary>
	/// Scene ids follow group n, step m -&gt; 2 + 3*(n-1) + (m-1); for example CONTE_3_2 = 2 + 6 +
	/// 1 = 9 and CONTE_4_3 = 2 + 9 + 2 = 13. The same numbers index rows of ConteFlag, whose rows 0
	/// and 1 exist but have no scene here.
	/// </summary>
	private const int CONTE_1_1 = 2;
	private const int CONTE_1_2 = 3;
	private const int CONTE_1_3 = 4;
	private const int CONTE_2_1 = 5;
	private const int CONTE_2_2 = 6;
	private const int CONTE_2_3 = 7;
	private const int CONTE_3_1 = 8;
	private const int CONTE_3_2 = 9;
	private const int CONTE_3_3 = 10;
	private const int CONTE_4_1 = 11;
	private const int CONTE_4_2 = 12;
	private const int CONTE_4_3 = 13;

	/// <summary>
	/// Set once in Awake; the end scenes and the step-3 start scenes index its Chara list with
	/// Battle.TeamNum1, and the step-3 scenes also use the entry after it.
	/// </summary>
	private BattleHeader header;

    //会話イベントフラグ
	private int[][] ConteFlag = {
		new int[2],
		new int[2],
		new int[]{1,1},
		new int[]{1,1},
		new int[]{1,0},
		new int[]{1,1},
		new int[]{1,1},
		new int[]{1,0},
		new int[]{1,1},
		new int[]{1,1},
		new int[]{1,0},
		new int[]{1,1},
		new int[]{1,1},
		new int[]{1,0}};

	/// <summary>
	/// Caches the shared BattleHeader at load; a scene that reads characters would throw on a null
	/// header if this had not run first.
	/// </summary>
	private void Awake () {
		this.header = BattleHeader.GetInstance();
	}

    /// <summary>
    /// Reads ConteFlag, which has 14 rows (ids 0 to 13) of two columns. Rows 0 and 1 are all zero,
    /// and every scene id has 1 in column 0. Among scene ids, column 1 is 0 only for 4, 7, 10 and
    /// 13, the same ids whose MovieEnd case plays nothing. For example, GetMovie(9, 1) returns 1
    /// and GetMovie(10, 1) returns 0.
    /// </summary>
    public int GetMovie(int conte_id, int timing)
    {
		// Only negative ids are filtered, returning 0 without touching the table. The index below
		// accepts ids 0 to 13 and timing 0 or 1; any other value makes the array access throw
		// IndexOutOfRangeException.
		if(conte_id < 0){
			return 0;
		}

        return this.ConteFlag[conte_id][timing];
    }

	/// <summary>
	/// Yielding on StartCoroutine suspends this coroutine until the chosen scene ends, so a caller
	/// yielding on MovieStart waits out the whole scene. Ids that match no case end at once. For
	/// example, MovieStart(5) runs _Movie2_1_Start, three dialogue lines of 4 s each, so about 12
	/// s.
	/// </summary>
	public IEnumerator MovieStart(int conte_id){
		Debug.Log(CONTE_1_1);
		switch(conte_id){
		case CONTE_1_1:
			yield return StartCoroutine(_Movie1_1_Start());
			break;
		case CONTE_1_2:
			yield return StartCoroutine(_Movie1_2_Start());
			break;
		case CONTE_1_3:
			yield return StartCoroutine(_Movie1_3_Start());
			break;
		case CONTE_2_1:
			yield return StartCoroutine(_Movie2_1_Start());
			break;
		case CONTE_2_2:
			yield return StartCoroutine(_Movie2_2_Start());
			break;
		case CONTE_2_3:
			yield return StartCoroutine(_Movie2_3_Start());
			break;
		case CONTE_3_1:
			yield return StartCoroutine(_Movie3_1_Start());
			break;
		case CONTE_3_2:
			yield return StartCoroutine(_Movie3_2_Start());
			break;
		case CONTE_3_3:
			yield return StartCoroutine(_Movie3_3_Start());
			break;
		case CONTE_4_1:
			yield return StartCoroutine(_Movie4_1_Start());
			break;
		case CONTE_4_2:
			yield return StartCoroutine(_Movie4_2_Start());
			break;
		case CONTE_4_3:
			yield return StartCoroutine(_Movie4_3_Start());
			break;
		}
	}

	/// <summary>
	/// Same dispatch for the scenes played after a battle. Ids 4, 7, 10 and 13 fall into empty
	/// cases and return on the first step, which matches column 1 of ConteFlag being 0 for them.
	/// </summary>
	public IEnumerator MovieEnd(int conte_id){
		switch(conte_id){
		case CONTE_1_1:
			yield return StartCoroutine(_Movie1_1_End());
			break;
		case CONTE_1_2:
			yield return StartCoroutine(_Movie1_2_End());
			break;
		// No after-battle scene for this id; the matching start scene ends with the character swap
		// instead.
		case CONTE_1_3:
		break;
		case CONTE_2_1:
			yield return StartCoroutine(_Movie2_1_End());
			break;
		case CONTE_2_2:
			yield return StartCoroutine(_Movie2_2_End());
			break;
		case CONTE_2_3:
		break;
		case CONTE_3_1:
			yield return StartCoroutine(_Movie3_1_End());
			break;
		case CONTE_3_2:
			yield return StartCoroutine(_Movie3_2_End());
			break;
		case CONTE_3_3:
		break;
		case CONTE_4_1:
			yield return StartCoroutine(_Movie4_1_End());
			break;
		case CONTE_4_2:
			yield return StartCoroutine(_Movie4_2_End());
			break;
		case CONTE_4_3:
		break;
		}
	}

//===戦闘１回目の会話開始=========
	private void Movie1_1_Start() {
		// Starts the scene without handing back the coroutine, so nothing can wait for it to end;
		// MovieStart runs _Movie1_1_Start directly instead.
		StartCoroutine(_Movie1_1_Start());
	}

	/// <summary>
	/// Three lines with no banner. Each line is one 4 s step: set the text, play sound 24, hold 3
	/// s, play the out clip, wait 1 s, then play the in clip before the next text. The first line
	/// is shown by SetActive alone with no in clip, and the box stays active after the final out
	/// clip. Total about 12 s.
	/// </summary>
	private IEnumerator _Movie1_1_Start() {

		// Looked up by name on every run. GameObject.Find returns null when no active object named
		// GameSe exists, and the GetComponent call on the next line would then throw.
		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		MovieDialog.SetActive (true);
		MovieDialogMessage.GetComponent<TextMesh> ().text = "貴様、どこの国のものだ？";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		// The text is replaced only after the following 1 s wait, so the outgoing line stays on
		// the box while it animates out.
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "我はガリキア軍グレゴリ";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "外敵はすべて、\n我が剣のサビとなれっ！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
	}
	//===戦闘１回目の会話終了=========

//===戦闘１回目の会話開始=========
	private void Movie1_1_End() {
		// Fire-and-forget form of the end scene; MovieEnd runs _Movie1_1_End directly so it can
		// wait for it.
		StartCoroutine(_Movie1_1_End());
	}

	/// <summary>
	/// Three closing lines followed by the handover of the character to its walking object: 12 s of
	/// text plus 2 s of walking, about 14 s. Unlike the start scenes, it plays the in clip before
	/// the first line, because the start scenes leave the box after an out clip.
	/// </summary>
	private IEnumerator _Movie1_1_End() {
		// Fetched before the dialogue but used only after it, so this Chara entry must stay the
		// same character through the 12 s of text.
		TChara ch = this.header.Chara [Battle.TeamNum1];

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		MovieDialog.SetActive (true);
		MovieDialog.animation.Play ("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "うぐっ。\nまあまあの動きだな・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "今回は手加減してやったが、";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "次は本気で相手してやろう。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

		// The position is copied while object 1 is still shown, and only then is object 1 hidden,
		// so object 0 appears exactly where object 1 stood.
		ch.GObjCtrl [0].transform.position = ch.GObjCtrl [1].transform.position; //人形の位置を戦闘時の位置に同期
		ch.GObjCtrl [1].SetActive (false);
		ch.PartsCtrl [0].Walk (); //走り出す
		// The 2 s wait keeps the coroutine alive while the walk plays, so MovieEnd does not return
		// to its caller until the walk has run for that long.
		yield return new WaitForSeconds(2f);
	}
	//===戦闘1回目の会話終了=========

	//===戦闘２回目の会話開始=========
	private void Movie1_2_Start() {
		StartCoroutine(_Movie1_2_Start());
	}
	/// <summary>
	/// Shows the location banner before the dialogue. The name is visible for 4 s, then it is
	/// hidden while the banner stays 2 s more, then the banner is hidden. Four lines follow, so the
	/// scene lasts 6 + 4 * 4 = 22 s.
	/// </summary>
	private IEnumerator _Movie1_2_Start() {

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		BattleLocation.SetActive (true);
		BattleLocationName.GetComponent<TextMesh> ().text = "ガリキア軍 ガルスの館";
		yield return new WaitForSeconds(4f);
		// The name goes first and the banner 2 s later, so the banner is on screen for a moment
		// with no text.
		BattleLocationName.SetActive (false);
		yield return new WaitForSeconds(2f);
		BattleLocation.SetActive (false);

		// The box is switched on only after the banner is gone, so the banner and the dialogue
		// never overlap.
		MovieDialog.SetActive (true);
		MovieDialogMessage.GetComponent<TextMesh> ().text = "我が研究をじゃまするとは、\nどこのネズミだ。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "グリモアがあると\nかぎつけてきたようだが、";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "残念だが、\n手に入れることはできぬ。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "これから死ぬのだからな";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
	}
	//===戦闘２回目の会話開始終了=========

	//===戦闘２回目の会話開始=========
	private void Movie1_2_End() {
		StartCoroutine(_Movie1_2_End());
	}
	/// <summary>
	/// Four closing lines, then the same handover as _Movie1_1_End: 16 s of text plus 2 s of
	/// walking, 18 s in all.
	/// </summary>
	private IEnumerator _Movie1_2_End() {
		TChara ch = this.header.Chara[Battle.TeamNum1];

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		MovieDialog.SetActive (true);
		MovieDialog.animation.Play ("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "ほう、このガルスに手傷を\n負わせるとは・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "残念だったな。\nここにグリモアはない。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "ウソだと思うなら、\nこの館を探してみるがいい。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "もはや、ここには用はない。\nハッハッハッハッハ！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

		// Same handover order as in _Movie1_1_End: copy the position from object 1, hide object 1,
		// then start object 0 walking.
		ch.GObjCtrl [0].transform.position = ch.GObjCtrl [1].transform.position; //人形の位置を戦闘時の位置に同期
		ch.GObjCtrl [1].SetActive (false);
		ch.PartsCtrl [0].Walk (); //走り出す
		yield return new WaitForSeconds(2f);

	}
	//===戦闘2回目の会話開始終了=========

	//===戦闘３回目の会話開始=========
	private void Movie1_3_Start() {
		StartCoroutine(_Movie1_3_Start());
	}

	/// <summary>
	/// Final scene of group 1: banner, three lines, then a change in which the character at
	/// TeamNum1 leaves the screen and the one at TeamNum1 + 1 takes the stage. Timeline: 6 s
	/// banner, 12 s text, 2 s raise, 2 s first shake, 1.4 s, 0.3 s second shake, 1 s, about 24.7 s.
	/// MovieEnd plays nothing for this id, so this scene carries the whole change.
	/// </summary>
	private IEnumerator _Movie1_3_Start() {
		TChara ch = this.header.Chara[Battle.TeamNum1];
		// Chara must hold an entry right after TeamNum1; the index is not range-checked here.
		TChara ch2 = this.header.Chara[Battle.TeamNum1+1];

		// Hp is zeroed and the second character is set to y -500 before the first yield, so both
		// changes hold for the whole banner and dialogue.
		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		//特徴Ａを勝利状態で終了する
		ch.Hp = 0;

		//特徴Ｃを画面下方向へ移動
		ch2.GObjCtrl [1].transform.SetPositionY(-500f);

		//ロケーション表示
		BattleLocation.SetActive (true);
		BattleLocationName.GetComponent<TextMesh> ().text = "ガリキア軍 黒の塔";
		yield return new WaitForSeconds(4f);
		BattleLocationName.SetActive (false);
		yield return new WaitForSeconds(2f);
		BattleLocation.SetActive (false);

		MovieDialog.SetActive (true);
		MovieDialogMessage.GetComponent<TextMesh> ().text = "また、お前か・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "いいだろう。\nここまで来たほうびに、";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "グリモアの真の力を\n見せてやろう・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

		ch.PartsCtrl[1].Up();   //特徴Ａのアニメをグリモア装備時の動作にする
		// The 2 s pause lets the Up motion play before the effect and shake begin.
		yield return new WaitForSeconds(2f);

		// The effect, the shake and sound 53 start in the same frame; the shake runs through the 2
		// s wait and is stopped only after the swap below.
		EffectChange.SetActive (true);
		CameraShake.animation.Play ("Camera_shake");
		SePlay.Play (53);
		yield return new WaitForSeconds(2f);

		//特徴Ａと特徴Ｂの位置の入れ替え
		ch.GObjCtrl[1].transform.SetPositionY(-500f);
		// After this pair of calls the first character sits at y -500 and the second at y -110.
		// ActionStatus 7 is written in the same frame, before the next yield.
		ch2.GObjCtrl[1].transform.SetPositionY(-110f);
		ch.ActionStatus = 7;

		// Fetched only now; if EffectChange carries no ParticleController, the SetEnergy call
		// throws and the scene stops partway.
		ParticleController particleController =  EffectChange.GetComponent<ParticleController>();
		particleController.SetEnergy ();
		// The first shake ends here, after about 2 s, in the same frame as the second character
		// begins its Down motion; the 1.4 s wait lets that motion play.
		CameraShake.animation.Stop ();
		ch2.PartsCtrl[1].Down();   //特徴Ｂのアニメをグリモア装備時の動作にする
		yield return new WaitForSeconds(1.4f);

		// A second, shorter shake with sound 66 lasts 0.3 s, followed by a 1 s still pause before
		// Idle.
		CameraShake.animation.Play ("Camera_shake");
		SePlay.Play (66);
		yield return new WaitForSeconds(0.3f);
		CameraShake.animation.Stop ();
		yield return new WaitForSeconds(1f);

		// Last step: the second character is left on its Idle motion, and the coroutine ends here,
		// which lets MovieStart(4) finish.
		ch2.PartsCtrl [1].Idle ();
	}
	//===戦闘３回目の会話開始終了=========

//===戦闘１回目の会話開始=========
	private void Movie2_1_Start() {
		StartCoroutine(_Movie2_1_Start());
	}

	/// <summary>
	/// Same 12 s three-line pattern as _Movie1_1_Start: no banner, and the first line is shown by
	/// SetActive rather than the in clip.
	/// </summary>
	private IEnumerator _Movie2_1_Start() {

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		MovieDialog.SetActive (true);
		MovieDialogMessage.GetComponent<TextMesh> ().text = "また会ったな。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "我が剣の前に立つとは・・・\n命をムダにするつもりか？";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "よかろう。かかってこい！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
	}
	//===戦闘４回目の会話終了=========

//===戦闘４回目の会話開始=========
	private void Movie2_1_End() {
		StartCoroutine(_Movie2_1_End());
	}
	/// <summary>
	/// Three lines of 4 s each plus the 2 s walk after the handover, about 14 s before MovieEnd(5)
	/// returns.
	/// </summary>
	private IEnumerator _Movie2_1_End() {

		TChara ch = this.header.Chara[Battle.TeamNum1];

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		MovieDialog.SetActive (true);
		MovieDialog.animation.Play ("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "ほう、我が秘剣を\n受けきるとは・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "だが、その程度では、\nここでは生きてはいけぬぞ。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "早々と本国へ帰るがよい。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

		// Copy the position before hiding object 1, so that object 0 starts walking from object
		// 1's spot.
		ch.GObjCtrl [0].transform.position = ch.GObjCtrl [1].transform.position; //人形の位置を戦闘時の位置に同期
		ch.GObjCtrl [1].SetActive (false);
		ch.PartsCtrl [0].Walk (); //走り出す
		yield return new WaitForSeconds(2f);
	}
	//===戦闘４回目の会話終了=========

	//===戦闘５回目の会話開始=========
	private void Movie2_2_Start() {
		StartCoroutine(_Movie2_2_Start());
	}
	/// <summary>
	/// Banner of 6 s, then four lines of 4 s each, about 22 s. The Chara lookup at the top needs a
	/// valid TeamNum1 entry even though the scene moves no character.
	/// </summary>
	private IEnumerator _Movie2_2_Start() {

		TChara ch = this.header.Chara[Battle.TeamNum1];

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		BattleLocation.SetActive (true);
		BattleLocationName.GetComponent<TextMesh> ().text = "ロダヌス修道院";
		yield return new WaitForSeconds(4f);
		BattleLocationName.SetActive (false);
		yield return new WaitForSeconds(2f);
		BattleLocation.SetActive (false);

		MovieDialog.SetActive (true);
		MovieDialogMessage.GetComponent<TextMesh> ().text = "ほお、このような場所で\n異国のものと会おうとは";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "私はガリキア軍\nゲオルギウス";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "あなた方のような異教徒は、";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "存在自体が罪なのです！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

	}

	//===戦闘６回目の会話開始終了=========
	private void Movie2_2_End() {
		StartCoroutine(_Movie2_2_End());
	}
	/// <summary>
	/// Four lines then the handover walk: 16 s plus 2 s, 18 s before MovieEnd(6) returns.
	/// </summary>
	private IEnumerator _Movie2_2_End() {

		TChara ch = this.header.Chara[Battle.TeamNum1];

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		MovieDialog.SetActive (true);
		MovieDialog.animation.Play ("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "神よなぜ・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "・・・まあいいでしょう\n目的は達しました。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "ここのグリモアは\nすでに運び出しました。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "一足遅かったようですね。\nククククッ";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

		// Same handover order: position first, then hide object 1, then start the walk on object
		// 0.
		ch.GObjCtrl [0].transform.position = ch.GObjCtrl [1].transform.position; //人形の位置を戦闘時の位置に同期
		ch.GObjCtrl [1].SetActive (false);
		ch.PartsCtrl [0].Walk (); //走り出す
		yield return new WaitForSeconds(2f);
	}
	//===戦闘６回目の会話終了=========

	//===戦闘７回目の会話開始=========
	private void Movie2_3_Start() {
		StartCoroutine(_Movie2_3_Start());
	}

	/// <summary>
	/// Same sequence and 24.7 s timeline as _Movie1_3_Start, with its own banner text and lines; it
	/// needs Chara entries at TeamNum1 and TeamNum1 + 1.
	/// </summary>
	private IEnumerator _Movie2_3_Start() {
		TChara ch = this.header.Chara[Battle.TeamNum1];
		TChara ch2 = this.header.Chara[Battle.TeamNum1+1];

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		//特徴Ａを勝利状態で終了する
		ch.Hp = 0;

		//特徴Ｃを画面下方向へ移動
		ch2.GObjCtrl [1].transform.SetPositionY(-500f);

		//ロケーション表示
		BattleLocation.SetActive (true);
		BattleLocationName.GetComponent<TextMesh> ().text = "トリンギア教会";
		yield return new WaitForSeconds(4f);
		BattleLocationName.SetActive (false);
		yield return new WaitForSeconds(2f);
		BattleLocation.SetActive (false);

		MovieDialog.SetActive (true);
		MovieDialogMessage.GetComponent<TextMesh> ().text = "このような場所まで\n追ってこようとは・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "私は神の代理人・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "あなた方に\n罰を差し上げましょう！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

		ch.PartsCtrl[1].Up();   //特徴Ａのアニメをグリモア装備時の動作にする
		// This pause and the one after the shake give each motion 2 s before the positions change.
		yield return new WaitForSeconds(2f);

		EffectChange.SetActive (true);
		CameraShake.animation.Play ("Camera_shake");
		SePlay.Play (53);
		yield return new WaitForSeconds(2f);

		//特徴Ａと特徴Ｂの位置の入れ替え
		ch.GObjCtrl[1].transform.SetPositionY(-500f);
		// The first character moves to y -500 and the second to y -110 in one frame, then
		// ActionStatus 7 is set, all before the next yield.
		ch2.GObjCtrl[1].transform.SetPositionY(-110f);
		ch.ActionStatus = 7;

		ParticleController particleController =  EffectChange.GetComponent<ParticleController>();
		particleController.SetEnergy ();
		// Stopping the shake here cuts it at the 2 s mark, in the same frame as the second
		// character begins to move.
		CameraShake.animation.Stop ();
		ch2.PartsCtrl[1].Down();   //特徴Ｂのアニメをグリモア装備時の動作にする
		yield return new WaitForSeconds(1.4f);

		CameraShake.animation.Play ("Camera_shake");
		SePlay.Play (66);
		yield return new WaitForSeconds(0.3f);
		CameraShake.animation.Stop ();
		yield return new WaitForSeconds(1f);

		// The second character ends on Idle, and MovieStart(7) completes with it.
		ch2.PartsCtrl [1].Idle ();
	}
	//===戦闘７回目の会話開始終了=========

	//===戦闘４回目の会話開始=========
	private void Movie3_1_Start() {
		StartCoroutine(_Movie3_1_Start());
	}

	/// <summary>
	/// Opening of group 3: three lines in the 4 s step, about 12 s, with no banner and no character
	/// changes.
	/// </summary>
	private IEnumerator _Movie3_1_Start() {

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		MovieDialog.SetActive (true);
		MovieDialogMessage.GetComponent<TextMesh> ().text = "この地から\n去れといったはずだが・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "よほど死にたいようだな。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "いいだろう・・・\nここが貴様らの墓場だ！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
	}
	//===戦闘４回目の会話終了=========

	//===戦闘４回目の会話開始=========
	private void Movie3_1_End() {
		StartCoroutine(_Movie3_1_End());
	}

	/// <summary>
	/// Three lines then the handover, about 14 s; the Chara entry at TeamNum1 must exist before the
	/// first line.
	/// </summary>
	private IEnumerator _Movie3_1_End() {

		TChara ch = this.header.Chara[Battle.TeamNum1];

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		MovieDialog.SetActive (true);
		MovieDialog.animation.Play ("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "さすがは、\n我が見こんだ好敵手。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "次に剣を交える時・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "それはどちらかが死ぬ時だ！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

		// Object 0 takes object 1's position before object 1 is hidden, so the walk starts from
		// where the battle left the character.
		ch.GObjCtrl [0].transform.position = ch.GObjCtrl [1].transform.position; //人形の位置を戦闘時の位置に同期
		ch.GObjCtrl [1].SetActive (false);
		ch.PartsCtrl [0].Walk (); //走り出す
		yield return new WaitForSeconds(2f);
	}
	//===戦闘４回目の会話終了=========

	//===戦闘５回目の会話開始=========
	private void Movie3_2_Start() {
		StartCoroutine(_Movie3_2_Start());
	}

	/// <summary>
	/// Banner (4 s with name, 2 s without), then four lines, about 22 s in all.
	/// </summary>
	private IEnumerator _Movie3_2_Start() {

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		BattleLocation.SetActive (true);
		BattleLocationName.GetComponent<TextMesh> ().text = "ガンティア城あと";
		yield return new WaitForSeconds(4f);
		BattleLocationName.SetActive (false);
		yield return new WaitForSeconds(2f);
		BattleLocation.SetActive (false);

		MovieDialog.SetActive (true);
		MovieDialogMessage.GetComponent<TextMesh> ().text = "お前たちか・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "ガリキアの戦士をたおして\nまわっているというのは。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "このグンテウカ・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "仲間のかたき、\n討たせてもらう！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

	}

	//===戦闘６回目の会話開始終了=========
	private void Movie3_2_End() {
		StartCoroutine(_Movie3_2_End());
	}

	/// <summary>
	/// Three lines (12 s) then the handover walk (2 s), about 14 s; it also fetches the entry at
	/// TeamNum1 + 1, so that index must exist here too.
	/// </summary>
	private IEnumerator _Movie3_2_End() {

		TChara ch = this.header.Chara[Battle.TeamNum1];
		TChara ch2 = this.header.Chara[Battle.TeamNum1 + 1];

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		MovieDialog.SetActive (true);
		MovieDialog.animation.Play ("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "さすがに手ごわいな・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "残念だが、\nここにはグリモアはないぞ。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "次はおくれはとらぬ！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

		// The handover acts only on the entry at TeamNum1; the second entry fetched above is left
		// as it is.
		ch.GObjCtrl [0].transform.position = ch.GObjCtrl [1].transform.position; //人形の位置を戦闘時の位置に同期
		ch.GObjCtrl [1].SetActive (false);
		ch.PartsCtrl [0].Walk (); //走り出す
		yield return new WaitForSeconds(2f);
	}
	//===戦闘６回目の会話終了=========

	//===戦闘７回目の会話開始=========
	private void Movie3_3_Start() {
		StartCoroutine(_Movie3_3_Start());
	}

	/// <summary>
	/// Same change sequence as _Movie1_3_Start with its own banner and text; the 2 s, 2 s, 1.4 s,
	/// 0.3 s and 1 s waits give the same 24.7 s total.
	/// </summary>
	private IEnumerator _Movie3_3_Start() {
		TChara ch = this.header.Chara[Battle.TeamNum1];
		TChara ch2 = this.header.Chara[Battle.TeamNum1+1];

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		//特徴Ａを勝利状態で終了する
		ch.Hp = 0;

		//特徴Ｃを画面下方向へ移動
		ch2.GObjCtrl [1].transform.SetPositionY(-500f);

		//ロケーション表示
		BattleLocation.SetActive (true);
		BattleLocationName.GetComponent<TextMesh> ().text = "ブルデガラ城あと";
		yield return new WaitForSeconds(4f);
		BattleLocationName.SetActive (false);
		yield return new WaitForSeconds(2f);
		BattleLocation.SetActive (false);

		MovieDialog.SetActive (true);
		MovieDialogMessage.GetComponent<TextMesh> ().text = "一足おそかったな。\nグリモアは先にいただいた。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "では、この前の借り、\n返させてもらおう。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "この手に入れた力でな！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

		ch.PartsCtrl[1].Up();   //特徴Ａのアニメをグリモア装備時の動作にする
		yield return new WaitForSeconds(2f);

		// The effect starts here and stays active after the scene; nothing below switches it off.
		EffectChange.SetActive (true);
		CameraShake.animation.Play ("Camera_shake");
		SePlay.Play (53);
		yield return new WaitForSeconds(2f);

		//特徴Ａと特徴Ｂの位置の入れ替え
		ch.GObjCtrl[1].transform.SetPositionY(-500f);
		// The first character is sent to y -500 and the second to y -110 in the same frame as
		// ActionStatus is set, before the next yield.
		ch2.GObjCtrl[1].transform.SetPositionY(-110f);
		ch.ActionStatus = 7;

		ParticleController particleController =  EffectChange.GetComponent<ParticleController>();
		particleController.SetEnergy ();
		CameraShake.animation.Stop ();
		ch2.PartsCtrl[1].Down();   //特徴Ｂのアニメをグリモア装備時の動作にする
		yield return new WaitForSeconds(1.4f);

		CameraShake.animation.Play ("Camera_shake");
		SePlay.Play (66);
		yield return new WaitForSeconds(0.3f);
		CameraShake.animation.Stop ();
		yield return new WaitForSeconds(1f);

		// Ends with the second character on Idle, which is when MovieStart(10) returns.
		ch2.PartsCtrl [1].Idle ();
	}
	//===戦闘７回目の会話開始終了=========

	//===戦闘４回目の会話開始=========
	private void Movie4_1_Start() {
		StartCoroutine(_Movie4_1_Start());
	}

	/// <summary>
	/// Opening of group 4: three 4 s lines, about 12 s.
	/// </summary>
	private IEnumerator _Movie4_1_Start() {

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		MovieDialog.SetActive (true);
		MovieDialogMessage.GetComponent<TextMesh> ().text = "決着をつける時が\n来たようだな・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "祖国ガリキアの名にかけて、";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "貴様を討つ！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
	}
	//===戦闘４回目の会話終了=========

	//===戦闘４回目の会話開始=========
	private void Movie4_1_End() {
		StartCoroutine(_Movie4_1_End());
	}

	/// <summary>
	/// Three lines and the 2 s walk, about 14 s; like the other end scenes it plays the in clip
	/// before the first line.
	/// </summary>
	private IEnumerator _Movie4_1_End() {

		TChara ch = this.header.Chara[Battle.TeamNum1];

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		MovieDialog.SetActive (true);
		MovieDialog.animation.Play ("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "ぐはっ！\nやりおるわ・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "だが、まだ敗れるわけには\nいかぬ・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "我が国に\n勝利をもたらすまでは！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

		// Position first, then hide object 1, then walk, so that object 0 takes object 1's place
		// without a jump.
		ch.GObjCtrl [0].transform.position = ch.GObjCtrl [1].transform.position; //人形の位置を戦闘時の位置に同期
		ch.GObjCtrl [1].SetActive (false);
		ch.PartsCtrl [0].Walk (); //走り出す
		yield return new WaitForSeconds(2f);
	}
	//===戦闘４回目の会話終了=========

	//===戦闘５回目の会話開始=========
	private void Movie4_2_Start() {
		StartCoroutine(_Movie4_2_Start());
	}

	/// <summary>
	/// Banner for 6 s, then four lines of 4 s, about 22 s.
	/// </summary>
	private IEnumerator _Movie4_2_Start() {

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		BattleLocation.SetActive (true);
		BattleLocationName.GetComponent<TextMesh> ().text = "イェヌバ神殿";
		yield return new WaitForSeconds(4f);
		BattleLocationName.SetActive (false);
		yield return new WaitForSeconds(2f);
		BattleLocation.SetActive (false);

		MovieDialog.SetActive (true);
		MovieDialogMessage.GetComponent<TextMesh> ().text = "グリモアを求めし者か・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "名乗っておこう。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "ガリキア軍北方師団長\nクロギオ・・・";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "力がほしくば、\nおして通れ！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

	}

	//===戦闘６回目の会話開始終了=========
	private void Movie4_2_End() {
		StartCoroutine(_Movie4_2_End());
	}

	/// <summary>
	/// Four lines then the handover, 16 s plus 2 s, 18 s before MovieEnd(12) returns.
	/// </summary>
	private IEnumerator _Movie4_2_End() {

		TChara ch = this.header.Chara[Battle.TeamNum1];

		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		MovieDialog.SetActive (true);
		MovieDialog.animation.Play ("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "この神殿の\nグリモアだけでなく、";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "すでに多く力が\n我が国に集められた。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "バランスはくずれさり、\n戦争が始まるだろう。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "ムダなのだ。\nお主のやっていることはな";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

		// Same handover order as in the other end scenes.
		ch.GObjCtrl [0].transform.position = ch.GObjCtrl [1].transform.position; //人形の位置を戦闘時の位置に同期
		ch.GObjCtrl [1].SetActive (false);
		ch.PartsCtrl [0].Walk (); //走り出す
		yield return new WaitForSeconds(2f);
	}
	//===戦闘６回目の会話終了=========

	//===戦闘７回目の会話開始=========
	private void Movie4_3_Start() {
		StartCoroutine(_Movie4_3_Start());
	}

	/// <summary>
	/// Last scene of group 4, and the highest id the dispatchers handle; same change sequence and
	/// 24.7 s timeline as _Movie1_3_Start, needing Chara entries at TeamNum1 and TeamNum1 + 1.
	/// </summary>
	private IEnumerator _Movie4_3_Start() {
		TChara ch = this.header.Chara[Battle.TeamNum1];
		TChara ch2 = this.header.Chara[Battle.TeamNum1+1];

		// Same lookup as in every scene: an active GameSe object with a SoundSe component must
		// exist, or the next line throws.
		GameObject SeObject = GameObject.Find("GameSe");
		SoundSe SePlay = SeObject.GetComponent<SoundSe>();

		//特徴Ａを勝利状態で終了する
		ch.Hp = 0;

		//特徴Ｃを画面下方向へ移動
		ch2.GObjCtrl [1].transform.SetPositionY(-500f);

		//ロケーション表示
		BattleLocation.SetActive (true);
		BattleLocationName.GetComponent<TextMesh> ().text = "ゴーシャ神殿";
		yield return new WaitForSeconds(4f);
		BattleLocationName.SetActive (false);
		yield return new WaitForSeconds(2f);
		BattleLocation.SetActive (false);

		MovieDialog.SetActive (true);
		MovieDialogMessage.GetComponent<TextMesh> ().text = "もはや、\n本国での開戦も間近だ。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "人の力では\n抗うことはできぬ。";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);
		MovieDialog.animation.Play("13_03_02_dialogue_in");
		MovieDialogMessage.GetComponent<TextMesh> ().text = "身をもって知るがいい\n我が大いなる力を！！";
		SePlay.Play(24);
		yield return new WaitForSeconds(3f);
		MovieDialog.animation.Play("13_03_02_dialogue_out");
		yield return new WaitForSeconds(1f);

		ch.PartsCtrl[1].Up();   //特徴Ａのアニメをグリモア装備時の動作にする
		yield return new WaitForSeconds(2f);

		// The effect, the shake and sound 53 start together, and the shake runs through the 2 s
		// wait until the stop below.
		EffectChange.SetActive (true);
		CameraShake.animation.Play ("Camera_shake");
		SePlay.Play (53);
		yield return new WaitForSeconds(2f);

		//特徴Ａと特徴Ｂの位置の入れ替え
		ch.GObjCtrl[1].transform.SetPositionY(-500f);
		ch2.GObjCtrl[1].transform.SetPositionY(-110f);
		// ActionStatus is set in the same frame as the two position changes, so the swap and the
		// status change appear together.
		ch.ActionStatus = 7;

		ParticleController particleController =  EffectChange.GetComponent<ParticleController>();
		particleController.SetEnergy ();
		CameraShake.animation.Stop ();
		ch2.PartsCtrl[1].Down();   //特徴Ｂのアニメをグリモア装備時の動作にする
		yield return new WaitForSeconds(1.4f);

		CameraShake.animation.Play ("Camera_shake");
		SePlay.Play (66);
		yield return new WaitForSeconds(0.3f);
		CameraShake.animation.Stop ();
		yield return new WaitForSeconds(1f);

		// Final step: the second character rests on Idle, and MovieStart(13) completes here.
		ch2.PartsCtrl [1].Idle ();
	}
	//===戦闘７回目の会話開始終了=========
}
