/*
 * Shows another player's characters and their equipment, with a StateMachine that Start creates
 * and seeds with the load state. The load state requests the character list for OtherPid and
 * builds one EquipItem per entry. It places one Player model per character 600 units apart, waits
 * for asset bundles, shows the UI, then pushes the main state. Each frame the main state eases the
 * models toward their CharaPosX targets. Its arrows change CharaIdx and shift every target, while
 * its equipment buttons push a detail state carrying the item id. Load failures replace the load
 * state with a dialog whose cancel leaves for the last history scene or for "03_Home".
 */
using jp.co.quaronex.common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OthersEquip : SceneBase {

	public GameObject ArrowLeft;
	public GameObject ArrowRight;
	public GameObject UiTop;
	public GameObject UiTutorialTop;
	
	public GameObject EquipWeapon;
	public GameObject EquipShield;
	public GameObject EquipArmor;
	public GameObject EquipHelmet;
	public GameObject EquipMask;
	public GameObject EquipAcce;
	public GameObject ButtonWeapon;
	public GameObject ButtonShield;
	public GameObject ButtonArmor;
	public GameObject ButtonHelmet;
	public GameObject ButtonMask;
	public GameObject ButtonAcce;

	public GameObject ItemDetail;
	public GameObject ItemDetailCancel;

	public GameObject WindowFrame;
	public GameObject WindowButtonMsg;
	public GameObject WindowFullText;

	public GameObject MainMenu;

	/// <summary>
	/// Read by the load state as "other_pid"; being static, its value outlasts scene loads.
	/// </summary>
	public static long OtherPid;
	private CommonDialog CommonDialogInst = null;
	/// <summary>
	/// Index of the character shown in the UI. The arrows appear only while a step stays inside
	/// EquipItems, and that keeps this index in range.
	/// </summary>
	private int CharaIdx = 0;
	private EquipItem[] EquipItems;
	/// <summary>
	/// Target x for each model; StateMain moves the models toward these values every frame.
	/// </summary>
	private int[] CharaPosX;

	//Called at the time of debug
	void OnGUI() {
		if (Const.IsDebugBuild() == false) {
			return;
		}
	}
	
	// Initialize the scene
	protected override void Awake() {
		base.Awake();
	}

	//Initialize the state in the scene
	void Start() {
		sm = new StateMachine(1, 10);
		Player.SetHistory(Application.loadedLevelName , false);
		if (SoundPlay.isPlayingIndex() != 0) {
			SoundPlay.Play(0);
		}
		Player.HideGameObject();
		
		// The load state is the first state; StateMain is pushed from it once loading succeeds.
		sm.PushState(0, StateLoadModel, null, null);
	}

	// Update is called once per frame
	void Update() {
		sm.UpdateAll();
	}

	void StateLoadModel(int idx, uint loop, object dlv) {
		// State functions start a coroutine. The body under loop == 0 runs only on the first call
		// for the state.
		StartCoroutine(_StateLoadModel(idx, loop, dlv));
	}

	IEnumerator _StateLoadModel(int idx, uint loop, object dlv) {
		using (sm.Bind(idx)) {
			if (loop == 0) {
				CharaIdx = 0;
				APIConnecter conn = APIConnecter.Create(Const.HOUND_API_CHARA_RETRIEVE);
				conn.AddField("pid", ""+Player.Pid);
				conn.AddField("other_pid", ""+OtherPid);

				UiTop.SetActive(false);
				BlackOut.SetActive(true);
				SceneBase.Loading1.SetActive(true);
				SceneBase.Loading2.SetActive(true);
				yield return StartCoroutine(conn.connect());

				SceneBase.Loading1.SetActive(false);
				SceneBase.Loading2.SetActive(false);

				// Each failure below replaces this state with StateDialog instead of continuing.
				// The maintenance message keeps the default gray frame, while the others set
				// is_gray false.
				if (conn.IsError()) {
					DialogParams prm = new DialogParams();
					prm.msg = "ネットワークの接続に\n失敗しました。\n通信環境の良いところで\nアプリを再起動して下さい";
					prm.is_gray = false;
					sm.ReplaceState(idx, StateDialog, null, prm);
					yield break;
				}
				
				Dictionary<string, object> resp = conn.GetResponse();
				var reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
				if (reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE) {
					DialogParams prm = new DialogParams();
					prm.msg = "ただいまメンテナンス中です";
					sm.ReplaceState(idx, StateDialog, null, prm);
					yield break;
				}
				if (reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS) {
					DialogParams prm = new DialogParams();
					prm.msg = "ネットワークの接続に\n失敗しました。\n通信環境の良いところで\nアプリを再起動して下さい";
					prm.is_gray = false;
					sm.ReplaceState(idx, StateDialog, null, prm);
					yield break;
				}
				
				List<Dictionary<string, object>> chara_list_obj = resp.GetList("chara_list");
				// A null or empty list also ends in the dialog, so the code below always has at
				// least one character.
				if (chara_list_obj == null || chara_list_obj.Count <= 0) {
					DialogParams prm = new DialogParams();
					prm.msg = "ユーザーデータが\n存在しませんでした";
					prm.is_gray = false;
					sm.ReplaceState(idx, StateDialog, null, prm);
					yield break;
				}

				// Both arrays are sized by the response, and Player.ObjectN and ControllerN are
				// indexed by the same i, so they need at least as many entries.
				EquipItems = new EquipItem[chara_list_obj.Count];
				CharaPosX = new int[chara_list_obj.Count];
				for (int i = 0; i < chara_list_obj.Count; i++) {
					Dictionary<string, object> item = chara_list_obj[i];
					EquipItems[i] = new EquipItem();
					EquipItems[i].gender     = item.GetInt("gender");
					EquipItems[i].hair_type  = item.GetInt("hair_type");
					EquipItems[i].hair_color = item.GetInt("hair_color");
					EquipItems[i].weapon     = item.GetInt("weapon_id");
					EquipItems[i].helmet     = item.GetInt("helmet_id");
					EquipItems[i].mask       = item.GetInt("mask_id");
					EquipItems[i].armor      = item.GetInt("armor_id");
					EquipItems[i].shield     = item.GetInt("shield_id");
					EquipItems[i].acce       = item.GetInt("acce_id");

					Player.ControllerN[i].DestroyAllEffect();
					// Base positions step 600 left per index: index 0 at 109, 1 at -491, 2 at
					// -1091. The shift by 600*CharaIdx adds nothing here because CharaIdx was just
					// set to 0.
					CharaPosX[i] = 109-600*i;
					Player.ObjectN[i].transform.position = new Vector3(CharaPosX[i], -122.0f, -20.0f);
					Player.ObjectN[i].transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
					Player.ObjectN[i].transform.SetPositionX(Player.ObjectN[i].transform.position.x + 600*CharaIdx);
					Player.ControllerN[i].Set(EquipItems[i].gender, EquipItems[i].hair_type, EquipItems[i].hair_color, EquipItems[i].weapon, EquipItems[i].helmet, EquipItems[i].mask, EquipItems[i].armor, EquipItems[i].shield, EquipItems[i].acce, false, false);
					Player.ControllerN[0].Scale(0.55f, true);
				}

				// Models are set up before this wait and only activated after it, once the bundles
				// they need have loaded.
				yield return StartCoroutine(AssetBundleManager.WaitRoutine());

				for (int i = 0; i < chara_list_obj.Count; i++) {
					Player.ControllerN[i].Active(true);
					// One frame passes between activating each model and starting its idle
					// animation.
					yield return 1;
					Player.ControllerN[i].Anime("idle", "facial_common");
				}
				
				BlackOut.SetActive(false);
				UiTop.SetActive(true);
				SetUiText(CharaIdx);
				// Uses EquipItems.Length here, as in StateMain, when choosing
				// whether the right arrow shows.
				if (CharaIdx+1 < EquipItems.Length) {
					ArrowRight.SetActive(true);
				} else {
					ArrowRight.SetActive(false);
				}
				// The left arrow is hidden at index 0, so CharaIdx cannot go below zero.
				if (CharaIdx > 0) {
					ArrowLeft.SetActive(true);
				} else {
					ArrowLeft.SetActive(false);
				}

				//Shift to main state
				sm.PushState(idx, StateMain, null, null);
			}
		}
	}

	void StateMain(int idx, uint loop, object dlv) {
		for (int i = 0; i < CharaPosX.Length; i++) {
			// Eases each model a fifth of the way to its target per frame: new = (target +
			// 4*current)/5, e.g. target 709 and current 109 give 229.
			float pos = (CharaPosX[i] + Player.ObjectN[i].transform.position.x*4) / 5;
			Player.ObjectN[i].transform.SetPositionX(pos);
		}

		// Clicks are ignored while the main menu or the blackout is up; the blackout also covers
		// the detail and dialog states.
		if (MainMenu.activeSelf == true) {
			return;
		}
		if (BlackOut.activeSelf == true) {
			return;
		}

		GameObject clk = Clicker.Get();
		if (clk == null) { 
			return;
		}
		
		if (clk == ArrowRight) {
			SePlay.Play(6);
			CharaIdx++;
			SetUiText(CharaIdx);
			for (int i = 0; i < CharaPosX.Length; i++) {
				// Targets become 109-600*i+600*CharaIdx, so the selected character always sits at
				// 109. With CharaIdx 1, index 1 goes to 109 and index 0 to 709.
				CharaPosX[i] = 109-600*i + (CharaIdx*600);
			}
			// The right arrow hides on the last character, and the left arrow always shows after a
			// step right.
			if (EquipItems.Length > (CharaIdx+1)) {
				ArrowRight.SetActive(true);
			} else {
				ArrowRight.SetActive(false);
			}
			ArrowLeft.SetActive(true);
		}
		if (clk == ArrowLeft) {
			SePlay.Play(6);
			CharaIdx--;
			SetUiText(CharaIdx);
			for (int i = 0; i < CharaPosX.Length; i++) {
				CharaPosX[i] = 109-600*i + (CharaIdx*600);
			}
			if (CharaIdx > 0) {
				ArrowLeft.SetActive(true);
			} else {
				ArrowLeft.SetActive(false);
			}
			ArrowRight.SetActive(true);
		}

		if (clk == ButtonArmor) {
			// A negative id marks an empty slot, and then no detail opens.
			if (EquipItems[CharaIdx].armor >= 0)
			{
				SePlay.Play(4);
				sm.PushState(idx, StateEquipDetail, null, EquipItems[CharaIdx].armor);
			}
		}
		else if (clk == ButtonWeapon) {
			if (EquipItems[CharaIdx].weapon >= 0)
			{
				SePlay.Play(4);
				sm.PushState(idx, StateEquipDetail, null, EquipItems[CharaIdx].weapon);
			}
		}
		else if (clk == ButtonShield) {
			if (EquipItems[CharaIdx].shield >= 0)
			{
				SePlay.Play(4);
				sm.PushState(idx, StateEquipDetail, null, EquipItems[CharaIdx].shield);
			}
		}
		else if (clk == ButtonHelmet) {
			if (EquipItems[CharaIdx].helmet >= 0)
			{
				SePlay.Play(4);
				sm.PushState(idx, StateEquipDetail, null, EquipItems[CharaIdx].helmet);
			}
		}
		else if (clk == ButtonMask) {
			if (EquipItems[CharaIdx].mask >= 0)
			{
				SePlay.Play(4);
				sm.PushState(idx, StateEquipDetail, null, EquipItems[CharaIdx].mask);
			}
		}
		else if (clk == ButtonAcce) {
			if (EquipItems[CharaIdx].acce >= 0)
			{
				SePlay.Play(4);
				sm.PushState(idx, StateEquipDetail, null, EquipItems[CharaIdx].acce);
			}
		}
	}

	/// <summary>
	/// Fills the six slot labels with names from CardMaster for the character at idx.
	/// </summary>
	void SetUiText(int idx) {
		EquipWeapon.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].weapon);
		EquipShield.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].shield);
		EquipArmor.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].armor);
		EquipHelmet.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].helmet);
		EquipMask.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].mask);
		EquipAcce.GetComponent<TextMesh>().text = CardMaster.GetName(EquipItems[idx].acce);
	}

///////////////////////////////////////////////////////////////////////////////

	void StateEquipDetail(int idx, uint loop, object dlv) {
		StartCoroutine(_StateEquipDetail(idx, loop, dlv));
	}

	IEnumerator _StateEquipDetail(int idx, uint loop, object dlv) {
		using (sm.Bind(idx)) {
			if (loop == 0) {
				// dlv carries the boxed item id from StateMain; a negative id pops straight back.
				int item_id = (int)dlv;
				if (item_id < 0) {
					sm.PopState(idx);
					yield break;
				}

				BlackOut.SetActive(true);
				// The panel stays hidden while Set runs and the asset wait completes, then it
				// zooms in.
				ItemDetail.SetActive(false);
				ItemDetailController c = ItemDetail.GetComponent<ItemDetailController>();
				c.Set(item_id, 1, 0, false, true);
				yield return StartCoroutine(AssetBundleManager.WaitRoutine());
				ItemDetail.SetActive(true);
				ItemDetail.animation.Play("Window_zoom_in");
			}

			// On later calls the state polls for a click on the cancel button.
			GameObject clk = Clicker.Get();
			if (clk == null) { 
				yield break;
			}
			
			if (clk == ItemDetailCancel) {
				ItemDetail.animation.Play("Window_zoom_out");
				BlackOut.SetActive(false);
				// Waits for the zoom-out before hiding the panel and popping back to StateMain.
				yield return new WaitForSeconds(0.3f);
				ItemDetail.SetActive(false);
				sm.PopState(idx);
			}
		}
	}
///////////////////////////////////////////////////////////////////////////////

	internal class EquipItem {
		/// <summary>
		/// Holds the ids read from one chara_list entry; a slot id below zero means nothing is
		/// equipped there.
		/// </summary>
		public int gender;
		public int hair_type;
		public int hair_color;
		public int weapon;
		public int helmet;
		public int mask;
		public int armor;
		public int shield;
		public int acce;
	}

	/// <summary>
	/// Passed as dlv to StateDialog: msg fills the text and is_gray goes to SetFrame. is_gray
	/// defaults to true.
	/// </summary>
	private class DialogParams {
		public string msg = "";
		public bool is_gray = true;
	}

	void StateDialog(int idx, uint loop, object dlv) {
		StartCoroutine(_StateDialog(idx, loop, dlv));
	}

	IEnumerator _StateDialog(int idx, uint loop, object dlv) {
		using (sm.Bind(idx)) {
			if (loop == 0) {
				BlackOut.SetActive(true);

				SceneBase.Loading1.SetActive(false);
				SceneBase.Loading2.SetActive(false);
				DialogParams prm = (DialogParams)dlv;
				// The dialog is created on first use and reused for later dialogs.
				if (CommonDialogInst == null) {
					CommonDialogInst = CommonDialog.Create(false);
				}
				CommonDialogInst.SetFrame(prm.is_gray);
				CommonDialogInst.SetDetailText(prm.msg);
				CommonDialogInst.SetButtonActive("cancelButton", true, null);
				CommonDialogInst.SetButtonActive("Decide_Button_ON", false, null);
				CommonDialogInst.SetDetailFontSize(5.0f);
				CommonDialogInst.SetDetailAnchor(TextAnchor.MiddleCenter);
				CommonDialogInst.SetDetailAlignment(TextAlignment.Center);
				CommonDialogInst.OpenAnimation();
				CommonDialogInst.SetStatus(0);
				SePlay.Play(4);
				yield break;
			}

			GameObject clk = Clicker.Get();
			if (clk == null) { 
				yield break;
			}
			
			// Cancel closes the dialog, waits 1s for its animation, then leaves the scene; the
			// dialog offers no other way out.
			if (CommonDialogInst.IsCancelClick(clk)) {
				CommonDialogInst.CloseAnimation();
				yield return new WaitForSeconds(1.0f);
				SceneChange();
				yield break;
			}
			
		}
	}

///////////////////////////////////////////////////////////////////////////////

	void SceneChange() {
		StartCoroutine(_SceneChange());
	}

	IEnumerator _SceneChange() {
		SceneChangeBg.animation.Play("Default_Fadein");
		SceneBase.Loading1.SetActive(true);
		SceneBase.Loading2.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		// Returns to the scene in the player's history, or to "03_Home" when it is empty or null.
		string scene_name = Player.GetCurHistory();
		if (string.IsNullOrEmpty(scene_name)) {
			Application.LoadLevel("03_Home");
		} else {
			Application.LoadLevel(scene_name);
		}
	}

	void EffectEnterScene() {
		StartCoroutine(_EffectEnterScene());
	}

	/// <summary>
	/// Runs from OnEnable: it holds the fade object for 0.5s, fades it out, and hides the tutorial
	/// top 0.2s later.
	/// </summary>
	IEnumerator _EffectEnterScene() {
		SceneChangeBg.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		SceneChangeBg.animation.Play("Default_fadeout");
		yield return new WaitForSeconds(0.2f);
		UiTutorialTop.SetActive(false);
	}

	void OnEnable() {
		EffectEnterScene();
	}

	void OnDisable() {
		Player.SetupGameObject(false);
	}

}
//end of file
