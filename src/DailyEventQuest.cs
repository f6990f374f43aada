/*
 * Drives a daily event quest scene on top of the shared EventQuest base. At start it loads this
 * event's master data, requests the event index from the server, keeps the parsed response in
 * ApiRespCache and moves Player.EventBoothNo to the furthest booth reached through an unbroken run
 * of released booths. The clear dialog, the event info panel and the give-up confirmation all run
 * as state-machine handlers. Each handler builds its UI when loop is 0 and, on later loops, polls
 * Clicker for a pressed button. ApiRespCache feeds the clear dialog's description and is handed to
 * the info panel as its state data. A debug-only OnGUI overlay can jump booths or leave the event.
 */
using jp.co.quaronex.common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyEventQuest : EventQuest
{
	/// <summary>
	/// Scene objects for the event info panel, which _EventQuestInfoState fills in and shows, hides
	/// or labels.
	/// </summary>
	public GameObject EventQuestInfoTop;
	public GameObject EventQuestInfoDetail;
	public GameObject EventQuestInfoButtonDecide;
	public GameObject EventQuestInfoButtonDecideOnText;
	public GameObject EventQuestInfoButtonDecideOff;
	public GameObject EventQuestInfoButtonDecideOffText;
	public GameObject EventQuestInfoButtonCancel;
	public GameObject EventQuestInfoStripClose;
	public GameObject EventQuestInfoStripCloseBar;
	public GameObject EventQuestInfoTime;
	public GameObject EventQuestInfoComment;
	public GameObject EventQuestInfoMemberMax;
	public GameObject EventQuestInfoMemberMaxString;
	public GameObject EventQuestInfoMemberNumText;

	/// <summary>
	/// Parsed event index response from _OnStartBefore. It holds null if parsing reported an error,
	/// and both the clear dialog and the info panel read it.
	/// </summary>
	private Dictionary<string,object> ApiRespCache = null;

	/// <summary>
	/// Debug overlay. It returns at once outside debug builds, and each control takes one row of
	/// height Screen.height / 16, with pos counting rows.
	/// </summary>
	private void OnGUI()
	{
		if(!Const.IsDebugBuild())
		{
			return;
		}

		int screen_height = Screen.height / 16;

		int pos = 0;
		if(GUI.Button(new Rect(0, pos * screen_height, 300, screen_height), "ESC emurate"))
		{
			AppLifecycleComponent.ForceBackKey();
		}
		pos++;
		GUI.Button(new Rect(0, pos * screen_height, 300, screen_height), "cur : " + sm.DebugCurState(0));
		pos++;
		GUI.Button(new Rect(0, pos * screen_height, 300, screen_height), "prev: " + sm.DebugPrevState(0));
		pos++;

		int booth_no = Player.EventBoothNo;

		if(booth_no >= 0)
		{
			GUI.Button(new Rect(0, pos * screen_height, 300, screen_height), "" + booth_no + " Booth Release : " + Player.EventBoothRelease[booth_no]);
			pos++;
			GUI.Button(new Rect(0, pos * screen_height, 300, screen_height), "" + booth_no + " Booth Boss : " + Player.EventBoothBoss[booth_no]);
			pos++;
			GUI.Button(new Rect(0, pos * screen_height, 300, screen_height), "" + ( booth_no + 1 ) + " Next Booth Release : " + Player.EventBoothRelease[booth_no + 1]);
			pos++;
			GUI.Button(new Rect(0, pos * screen_height, 300, screen_height), "" + ( booth_no + 1 ) + " Next Booth Boss : " + Player.EventBoothBoss[booth_no + 1]);
			pos++;
		}
		pos++;

		// Jumps five booths ahead. For example, at booth 3 with 6 booths, 3 + 5 = 8 is clamped to
		// 5. Every lower booth is then marked released with its boss cleared, and the scene
		// reloads.
		if(GUI.Button(new Rect(0, ( pos ) * screen_height, 200, screen_height * 2), "@ Next 5 Booth !!!"))
		{
			Player.EventBoothNo += 5; // 5部屋進む

			int booth_max = EventQuestMaster.GetBoothCount();
			if(Player.EventBoothNo >= booth_max)
			{
				Player.EventBoothNo = booth_max - 1;
			}

			// とりあえず開放
			for(int i = 0;i < Player.EventBoothNo;i++)
			{
				Player.EventBoothRelease[i] = 1;
				Player.EventBoothBoss[i] = (int)QuestBossState.CLEAR;
			}
			Player.EventBoothRelease[Player.EventBoothNo] = 1;

			SceneChange(Application.loadedLevelName, false);
		}
		// Same as the five-booth jump but six booths ahead, still clamped to the last booth index.
		if(GUI.Button(new Rect(200, pos * screen_height, 200, screen_height * 2), "@ Next Floor !!!"))
		{
			Player.EventBoothNo += 6; // 6部屋進む

			int booth_max = EventQuestMaster.GetBoothCount();
			if(Player.EventBoothNo >= booth_max)
			{
				Player.EventBoothNo = booth_max - 1;
			}

			// とりあえず開放
			for(int i = 0;i < Player.EventBoothNo;i++)
			{
				Player.EventBoothRelease[i] = 1;
				Player.EventBoothBoss[i] = (int)QuestBossState.CLEAR;
			}
			Player.EventBoothRelease[Player.EventBoothNo] = 1;

			SceneChange(Application.loadedLevelName, false);
		}
		pos++;
		pos++;
		pos++;
		// Leaves the event and loads the event entry scene.
		if(GUI.Button(new Rect(0, ( pos++ ) * screen_height, 300, screen_height * 2), "EVENT ESCAPE"))
		{
			Player.ExitEventQuest();
			SceneChange("20_EventQuestEntry", false);
		}
	}

	protected override IEnumerator _OnStartBefore(int idx)
	{
		Player.Menu = 3;
		EventQuestEnemyMaster.ChangeData(GetType());
		EventQuestMaster.ChangeData(GetType());
		EventQuestMaster.SetEventId(Player.EventId);
		if(EventQuest.UiStatus == QuestUiStatus.BATTLE_RESULT)
		{
			if(BattleResultWin == false)
			{
				EventQuest.ResultProgress = 0; // ゲームオーバー
			}
		}

		// Keeps a negative booth number from reaching SaveEventQuest when no booth is released.
		if(Player.EventBoothNo < 0)
		{
			Player.EventBoothNo = 0;
		}

		yield return StartCoroutine(APIEventQuestIndex((APIConnecter conn) =>
		{
			// The return below only leaves this callback, not the coroutine, and the UI status is
			// set to ERROR when parsing fails.
			ApiRespCache = ParseAndProcessError(0, conn, new FuncStateUpdate(SceneChangeOnErrorState));
			if(ApiRespCache == null)
			{
				EventQuest.UiStatus = QuestUiStatus.ERROR;
				return;
			}
		}));

		// Walks the release flags from booth 0 and stops at the first booth not released, so the
		// current booth is the last one in the unbroken run. For example, flags 1,1,1,0,1 give
		// booth 2. If booth 0 is not released, the earlier value is kept.
		int max = EventQuestMaster.GetBoothCount();

		for(int i = 0;i < max;i++)
		{
			if(Player.EventBoothRelease[i] != 1)
			{
				break;
			}
			Player.EventBoothNo = i;
		}

		// Saves the resolved booth number.
		Player.SaveEventQuest(Player.EventBoothNo);
		yield break;
	}

	protected override IEnumerator _OnStartAfter(int idx)
	{
		yield break;
	}

	protected override IEnumerator _OnBattleStart(int idx)
	{
		yield break;
	}

	// ボス戦ウィンドウのセットアップ
	protected override void SetupQuestBossWindow()
	{
		// The boss window always shows full progress, 100 with the gauge scale at 1, and swaps the
		// normal decide buttons for the boss decide button.
		QuestWindowProgress.GetComponent<TextMesh>().text = "" + 100;
		QuestWindowGauge.transform.SetLocalScaleX(1f);

		QuestWindowButtonDecide.SetActive(false);
		QuestWindowButtonDecideOff.SetActive(false);

		QuestBossButtonDecide.SetActive(true);
		QuestBossButtonDecideOff.SetActive(false);
	}

	protected override void OnClickEventOptionalButton()
	{
		SceneBase.SePlay.Play((int)SceneCommon.SeList.DECIDE_1);
		// Opens the event info panel and passes the cached index response as its state data.
		sm.PushState(0, EventQuestInfoState, null, ApiRespCache);
	}

	/// <summary>
	/// Sends the event index request with the player, event, open ids, card capacity and counts,
	/// and item counts. It invokes cb with the connecter when the request finishes, and leaves
	/// error handling to the callback.
	/// </summary>
	private IEnumerator APIEventQuestIndex(Action<APIConnecter> cb = null)
	{
		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_EVENT_QUEST_INDEX);
		conn.AddField("pid", "" + Player.Pid);
		conn.AddField("event_id", "" + Player.EventId);
		conn.AddField("open_id", "" + Player.EventOpenId);
		conn.AddField("invent_max", Player.CardMaxNum);
		conn.AddField("invent_num", Player.CardNowNum);
		conn.AddField("invent_item_num_list", new List<int>(Player.ItemNum));

		// ローディングアニメ開始
		SceneBase.Loading1.SetActive(true);
		SceneBase.Loading2.SetActive(true);

		yield return StartCoroutine(conn.connect());

		SceneBase.Loading1.SetActive(false);
		SceneBase.Loading2.SetActive(false);

		if(cb != null)
		{
			cb.Invoke(conn);
		}
	}

	protected override void ClearDialogState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_ClearDialogState(idx, loop, dlv));
	}

	/// <summary>
	/// Loop 0 plays the floor-clear sequence: a half-second blackout delay, then the clear banner
	/// for three seconds, then the dialog. Later loops react only to the cancel button.
	/// </summary>
	protected IEnumerator _ClearDialogState(int idx, uint loop, object dlv)
	{
		using(sm.Bind(idx))
		{
			if(loop == 0)
			{
				EventQuest.IsEventClear = false;

				SetBlackOut(true, true);

				yield return new WaitForSeconds(0.5f);

				SceneBase.SePlay.Play((int)SceneCommon.SeList.EV_IMPACT);
				QuestFloorClear.SetActive(true);
				yield return new WaitForSeconds(3.0f);
				QuestFloorClear.SetActive(false);

				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_in");
				QuestDialogBtnMsg.SetActive(false);
				QuestDialogResult.SetActive(false);
				QuestDialogButtonTop.SetActive(false);
				QuestDialogButtonCancel.SetActive(true);
				QuestDialogText1.SetActive(true);
				QuestDialogText1.GetComponent<TextMesh>().text = "イベントクエストを\nクリアしました。";

				// Replaces the generic clear text with the matching event's description when the
				// cached response holds an entry whose event_id equals Player.EventId. A missing
				// id reads as -1.
				if(ApiRespCache != null)
				{
					List<Dictionary<string,object>> event_list = ApiRespCache.GetList("event_list");
					if(event_list != null)
					{
						Dictionary<string,object> select_event = event_list.Find((i) => {
							return i.GetInt("event_id", -1) == Player.EventId;
						});

						if(select_event != null)
						{
							TEventQuestInfo info = TEventQuestInfo.infoWithDictionary(select_event);
							QuestDialogText1.GetComponent<TextMesh>().text = info.Description + "\nをクリアしました。";
						}
					}
				}
			}

			GameObject clk = Clicker.Get();
			if(clk == null)
			{
				yield break;
			}
	
			// Closing the dialog logs the ids and points, leaves the event and returns to the
			// event entry scene.
			if(clk == QuestDialogButtonCancel)
			{
				QuestDialogTop.SetActive(true);
				QuestDialogTop.animation.Play("Window_zoom_out");
				yield return new WaitForSeconds(0.3f);
				QuestDialogTop.SetActive(false);
				Player.SendLog("Daily Event Escape " + Player.EventId + ", " + Player.EventOpenId + ", " + Player.EventPoint );
				Player.ExitEventQuest();
				SceneChange("20_EventQuestEntry", false);
				yield break;
			}
		}
	}

	private void EventQuestInfoState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_EventQuestInfoState(idx, loop, dlv));
	}

	private IEnumerator _EventQuestInfoState(int idx, uint loop, object dlv)
	{
		using(sm.Bind(idx))
		{
			if(loop == 0)
			{
				// dlv is the ApiRespCache passed by OnClickEventOptionalButton. The state pops
				// itself if the event list or the current event is absent.
				Dictionary<string,object> resp = ( dlv as Dictionary<string,object> );
				List<Dictionary<string,object>> event_list = resp.GetList("event_list");
				if(event_list == null)
				{
					sm.PopState(idx);
					yield break;
				}
				
				Dictionary<string,object> select_event = event_list.Find((i) => {
					return i.GetInt("event_id", -1) == Player.EventId;
				});
				
				if(select_event == null)
				{
					sm.PopState(idx);
					yield break;
				}
				
				TEventQuestInfo SelectInfo = TEventQuestInfo.infoWithDictionary(select_event);
				
				ScrollController scl = EventQuestInfoTop.GetComponent<ScrollController>();
				// Setting both scroll limits to 40 pins the panel at that position.
				scl.ScrollYto(40f);
				scl.Limit_y_min = 40f;
				scl.Limit_y_max = 40f;
				
				EventQuestInfoDetail.SetActive(true);
				EventQuestInfoTop.SetActive(false);
				EventQuestInfoStripClose.SetActive(false);
				EventQuestInfoStripCloseBar.SetActive(true);
				EventQuestInfoTime.SetActive(false);
				
				EventQuestInfoButtonDecideOff.SetActive(false);

				EventQuestController eventQuestController = EventQuestInfoDetail.GetSafeComponent<EventQuestController>();
				eventQuestController.SetProgram(EventQuestCellType.OPEN, SelectInfo);

				string stringArenaDetailComment = SelectInfo.Description;
				string stringArenaDetailMemberMax = "";
				string stringArenaDetailMemberMaxString = "";

				// Only weekly events show the room member count, taken from Group.
				if(SelectInfo.Rule == EventQuestRule.WEEKLY)
				{
					stringArenaDetailComment += "\n\n部屋人数";
					stringArenaDetailMemberMax = "" + SelectInfo.Group;
					stringArenaDetailMemberMaxString = "人";
				}

				EventQuestInfoComment.SetText(stringArenaDetailComment);
				EventQuestInfoMemberMax.SetText(stringArenaDetailMemberMax);
				EventQuestInfoMemberMaxString.SetText(stringArenaDetailMemberMaxString);

				// An open event gets an active give-up button. Otherwise the inactive button is
				// shown with a not-ready label.
				if(SelectInfo.isOpen())
				{
					EventQuestInfoButtonDecide.SetActive(true);
					EventQuestInfoButtonDecideOff.SetActive(false);
					EventQuestInfoButtonDecideOnText.GetComponent<TextMesh>().text = "ギブアップ";
				}
				else
				{
					EventQuestInfoButtonDecide.SetActive(false);
					EventQuestInfoButtonDecideOff.SetActive(true);
					EventQuestInfoButtonDecideOffText.GetComponent<TextMesh>().text = "準備中";
				}
				
				PrizeListController.getInstance().SetPrizeList(
					SelectInfo.PrizeMax,
					SelectInfo.PrizeItem,
					SelectInfo.PrizeType,
					SelectInfo.PrizePoint,
					SelectInfo.PrizeNum
					);
				
				GameObject prizeListObj = EventQuestInfoDetail.transform.Find("Prize_list").gameObject;
				
				PrizeListController.getInstance().SetPrizeList(
					SelectInfo.PrizeMax,
					SelectInfo.PrizeItem,
					SelectInfo.PrizeType,
					SelectInfo.PrizePoint,
					SelectInfo.PrizeNum
					);
				
					PrizeListController.getInstance().ApplyPrizeList(
					prizeListObj,
					EventQuestInfoTop,
					BlackOut
					);
				
				// Blacks out the background and disables scrolling while the panel is up. Cancel
				// here, or in the give-up dialog, undoes both.
				SetBlackOut(true, true);
				Scroller.Invalid_all = true;
				scl.Invalid_all = true;
	
				yield return StartCoroutine(AssetBundleManager.WaitAndActive(
					EventQuestInfoTop,
					null));
			}
			
			GameObject clk = Clicker.Get();
			// Clicks are ignored while the main menu object is active.
			if(clk == null || MainMenuObject.activeSelf)
			{
				yield break;
			}
			
			// Slides the panel out, restores the background and scrolling, and pops back to the
			// state below.
			if(clk == EventQuestInfoButtonCancel)
			{
				SceneBase.SePlay.Play((int)SceneCommon.SeList.CANCEL_3);

				EventQuestInfoDetail.animation.Play("Default_slide_Out_L");
				yield return new WaitForSeconds(0.4f);
				EventQuestInfoTop.SetActive(false);
				
				SetBlackOut(false, false);
				Scroller.Invalid_all = false;
				sm.PopState(idx);
				yield break;
			}
			
			// Keeps the blackout and pushes the give-up confirmation over this state.
			if(clk == EventQuestInfoButtonDecide)
			{
				SceneBase.SePlay.Play((int)SceneCommon.SeList.GACHA_DECIDE);
	
				EventQuestInfoDetail.animation.Play("Default_slide_Out_L");
				yield return new WaitForSeconds(0.4f);
				EventQuestInfoTop.SetActive(false);
				sm.PushState(idx, GiveUpDialogState, null, null);
				yield break;
			}
		}
	}

	protected void GiveUpDialogState(int idx, uint loop, object dlv)
	{
		StartCoroutine(_GiveUpDialogState(idx, loop, dlv));
	}

	/// <summary>
	/// Loop 0 configures and opens the shared confirmation dialog and returns at once. Later loops
	/// handle decide or cancel.
	/// </summary>
	protected IEnumerator _GiveUpDialogState(int idx, uint loop, object dlv)
	{
		using(sm.Bind(idx))
		{
			string msg = (string)dlv;
			CommonDialog dlg = GetCommonDialog();

			if(loop == 0)
			{
				dlg.GetBase().transform.SetPositionZ(100f);
				dlg.SetFrame(false);
				dlg.SetDetailText("ここまでのイベントクリア\nデータは消去されますが、\nよろしいですか？");
				dlg.SetButtonActive("cancelButton", true);
				dlg.SetButtonActive("Decide_Button_ON", true);
				dlg.SetDetailFontSize(5);
				dlg.SetDetailAnchor(TextAnchor.MiddleCenter);
				dlg.SetDetailAlignment(TextAlignment.Center);
				dlg.OpenAnimation();
				dlg.SetStatus(0);

				yield break;
			}

			GameObject clk = Clicker.Get();
			if(clk == null)
			{
				yield break;
			}

			// Decide pushes a state with no handler over this one before the one-second close
			// wait. It then leaves the event, saves all event data, pops the pushed state and
			// returns to the entry scene.
			if(dlg.IsDecideClick(clk))
			{
				sm.PushState(idx, null, null, null);
				SceneBase.SePlay.Play((int)SceneCommon.SeList.DECIDE_1);
				dlg.CloseAnimation();
				yield return new WaitForSeconds(1f);

				Player.ExitEventQuest();
				Player.SaveEventQuestAll();
				sm.PopState(idx);
				SceneChange("20_EventQuestEntry", false);
				yield break;
			}

			// Cancel pops twice, first this dialog and then the info panel that pushed it, and
			// restores the background and scrolling that the info panel disabled.
			if(dlg.IsCancelClick(clk))
			{
				SceneBase.SePlay.Play((int)SceneCommon.SeList.CANCEL_3);
				SetBlackOut(false, false);
				dlg.CloseAnimation();
				yield return new WaitForSeconds(1f);

				Scroller.Invalid_all = false;
				sm.PopState(idx);
				sm.PopState(idx);
				yield break;
			}
		}
	}
}
