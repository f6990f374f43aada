using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The perk (tokuten) detail, the other half of Home.
/// </summary>
public partial class Home
{
	/// <summary>
	/// The code window of a perk notice. The player types the perk's code and sends it to
	/// /tokuten/. The items the server grants are added and shown as a perk bonus; its close
	/// callback shows the server's alert, if any, then pops back to the Home state. A perk the
	/// server has already handed out ends in a dialog.
	/// </summary>
	private IEnumerator _TokutenState (int idx, uint loop, object dlv)
	{
		using (sm.Bind(idx)) {
			BlackOut.SetActive(true);
			if (loop == 0) {
				CodeStr = "";
				Keyboard = null;
				CodeWindowNum.GetComponent<TextMesh>().text = CodeStr;
				CodeWindowButtonOn.SetActive(false);
				SePlay.Play (9);
				OpenCodeWindow();
				yield return new WaitForSeconds (0.3f);
				yield break;
			}
			if (Keyboard != null && Keyboard.done) {
				CodeStr = Keyboard.text.Trim();
				Keyboard = null;
				CodeWindowNum.GetComponent<TextMesh>().text = CodeStr;
				CodeWindowButtonOn.SetActive(CodeStr.Length > 0);
			}
			var clk = Clicker.Get();
			if (clk == null || CodeWindowButtonOff.activeSelf) yield break;
			if (clk == CodeWindowButtonCancel) {
				SePlay.Play (5);
				yield return StartCoroutine (_CloseCodeWindow ());
				BlackOut.SetActive(false);
				sm.PopState(idx);
			}
			else if (clk == CodeInputSpace) {
				SePlay.Play (6);
				Keyboard = TouchScreenKeyboard.Open(CodeStr, TouchScreenKeyboardType.ASCIICapable);
			}
			else if (clk == CodeWindowButtonOn && CodeWindowButtonOn.activeSelf) {
				SePlay.Play (4);
				CodeWindowButtonOff.SetActive(true);
				var conn = APIConnecter.Create(Const.HOUND_API_TOKUTEN);
				conn.AddField("pid", Player.Pid);
				conn.AddField("code", CodeStr);
				Loading1.SetActive(true);
				Loading2.SetActive(true);
				yield return StartCoroutine(conn.connect());
				Loading1.SetActive(false);
				Loading2.SetActive(false);
				yield return StartCoroutine (_CloseCodeWindow ());

				var prm = new DialogParams();
				prm.after_block_off = true;
				var resp = conn.IsError() ? null : conn.GetResponse();
				var reply_flag = (resp == null) ? APIResponseReply.RESPONSE_REPLAY_SYSTEM_ERROR : (APIResponseReply)resp.GetInt("reply_flag");
				if (reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS) {
					prm.msg = (reply_flag == APIResponseReply.RESPONSE_REPLAY_TOKUTEN_ENDED) ? "この特典は終了しました" : "通信に失敗しました\n電波の届く場所で\nリトライして下さい";
					sm.ReplaceState(idx, DialogState, null, prm);
					yield break;
				}
				TokutenAlert = resp.GetStr("alert", "");
				AddItems = resp.GetList("item_list") ?? new List<Dictionary<string, object>>();
				var ids = new int[AddItems.Count];
				var nums = new int[AddItems.Count];
				var types = new BonusType[AddItems.Count];
				for (int i = 0; i < AddItems.Count; i++) {
					ids[i] = AddItems[i].GetInt("item_id");
					nums[i] = Player.AddEveryItem(ids[i], AddItems[i].GetInt("item_num"), false);
					types[i] = BonusType.TokutenBonus;
				}
				// The dock lists the granted cards too.
				this.cardList.SetCardData(Player.CardNowNum, Player.CardId, Player.CardIsNew, Player.CardLevel, null);
				this.cardList.SetEquipNo(Player.EquipCardIndex);
				var bonus = new BonusController();
				if (AddItems.Count > 0 && bonus.SetBonusList(AddItems.Count, ids, nums, types)) {
					var eff = new GameObject("BonusEffectController").AddComponent<BonusEffectController>();
					eff.Init(bonus.GetData(true), "", BlackOut);
					eff.Run(gameObject, CallbackClosedTokutenBonus, idx);
					sm.ReplaceState(idx, null);
				}
				else {
					CallbackClosedTokutenBonus(idx);
				}
			}
		}
	}
}
