/*
 * Turns an APIConnecter result into either the response dictionary or a queued error dialog, for
 * event-quest scenes. ParseAndProcessError checks for a transport error first and then reads
 * reply_flag. On any failure it pushes an optional return state and then ErrorDialogState onto
 * slot idx, so the dialog runs first and the return state takes over after the dialog pops. Every
 * subclass shares a single CommonDialog, created lazily.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using jp.co.quaronex.common;

public abstract class EventQuestBase : SceneBase
{
	/// <summary>
	/// Static, so the first call to GetCommonDialog creates the dialog and every subclass then
	/// reuses it.
	/// </summary>
	private static CommonDialog sCommonDialogInst = null;

	// Use this for initialization
	override protected void Awake () {
		base.Awake ();
	}
	
	protected CommonDialog GetCommonDialog ()
	{
		if (sCommonDialogInst == null) {
			sCommonDialogInst = CommonDialog.Create (true);
		}

		return sCommonDialogInst;
	}

	/// <summary>
	/// Returns the response only when reply_flag is success; every other path pushes states and
	/// returns null. For example, a transport error pushes hook_state with delivery value -1, then
	/// the dialog, and the caller gets null.
	/// </summary>
	protected Dictionary<string,object> ParseAndProcessError(int idx,  APIConnecter conn, FuncStateUpdate hook_state=null)
	{
		// エラー発生です
		if (conn.IsError ()) {
			// エラー後復帰先になる状態を積む
			if (hook_state != null) {
				sm.PushState( idx, hook_state, null, -1 );
			}

			// 「通信できませんでした・・・」という意味のエラーダイアログ表示状態を積む
			sm.PushState( idx, ErrorDialogState, null, "通信に失敗しました\n電波の届く場所で\nリトライして下さい" );

			return null;
		}

		Dictionary<string,object> resp = conn.GetResponse();
		APIResponseReply ret = (APIResponseReply)resp.GetInt("reply_flag");
		switch( ret ) {
		case APIResponseReply.RESPONSE_REPLAY_SUCCESS:
			// 成功時はレスポンスを戻り値で返す
			return resp;
		case APIResponseReply.RESPONSE_REPLAY_MAINTE:
			// エラー後復帰先になる状態を積む
			if (hook_state != null) {
				// The reply code is passed as the hook's delivery value, so the hook can react to
				// the specific reply; the transport-error path passes -1 instead.
				sm.PushState( idx, hook_state, null, ret );
			}
			
			// 「現在メンテナンス中です・・・」という意味のエラーダイアログ表示状態を積む
			sm.PushState( idx, ErrorDialogState, null, "ただいまメンテナンス中です" );
			break;
		case APIResponseReply.RESPONSE_REPLAY_WORN_EVENT_END:
			// エラー後復帰先になる状態を積む
			if (hook_state != null) {
				sm.PushState( idx, hook_state, null, ret );
			}
			
			// 「イベントは終了」という意味のエラーダイアログ表示状態を積む
			sm.PushState( idx, ErrorDialogState, null, "このイベントは終りました。" );
			break;
		case APIResponseReply.RESPONSE_REPLAY_WORN_EVENT_COUNT:
			// エラー後復帰先になる状態を積む
			if (hook_state != null) {
				sm.PushState( idx, hook_state, null, ret );
			}
			
			// 「集計中」という意味のエラーダイアログ表示状態を積む
			sm.PushState( idx, ErrorDialogState, null, "ただいまイベント結果を\n集計中です。\nしばらくお待ちください。" );
			break;
			
		case APIResponseReply.RESPONSE_REPLAY_WORN_EVENT_CANT_ENTRY:
			// エラー後復帰先になる状態を積む
			if (hook_state != null) {
				sm.PushState( idx, hook_state, null, ret );
			}
			
			// 「イベント参加不可」という意味のエラーダイアログ表示状態を積む
			sm.PushState( idx, ErrorDialogState, null, "このイベントは終りました。" );
			break;
		default:
			// エラー後復帰先になる状態を積む
			if (hook_state != null) {
				sm.PushState( idx, hook_state, null, ret );
			}

			// 「通信できませんでした・・・」という意味のエラーダイアログ表示状態を積む
			sm.PushState( idx, ErrorDialogState, null, "通信に失敗しました\n電波の届く場所で\nリトライして下さい" );
			break;
		};


		return null;
	}

	private void ErrorDialogState( int idx, uint loop, object dlv )
	{
		StartCoroutine( _ErrorDialogState(idx, loop, dlv ) );
	}
	/// <summary>
	/// Loop 0 only hides the loading indicators and opens the dialog with the message from dlv.
	/// Later loops poll for a click. On cancel, the dialog closes, the state waits one second for
	/// the close animation, and then pops so the state beneath it resumes.
	/// </summary>
	private IEnumerator _ErrorDialogState( int idx, uint loop, object dlv )
	{
		using( sm.Bind( idx ) ) {
			string msg = (string)dlv;
			CommonDialog dlg = GetCommonDialog ();

			// 初回の処理
			if (loop == 0) {
				Loading1.SetActive (false);
				Loading2.SetActive (false);

				dlg.GetBase ().transform.SetPositionZ (100.0f);
				dlg.SetFrame (true);
				dlg.SetDetailText (msg);
				dlg.SetButtonActive ("cancelButton", true);
				dlg.SetButtonActive ("Decide_Button_ON", false);
				dlg.SetDetailFontSize (5f);
				dlg.SetDetailAnchor (TextAnchor.MiddleCenter);
				dlg.SetDetailAlignment (TextAlignment.Center);
				dlg.OpenAnimation ();
				dlg.SetStatus (0);
				SePlay.Play (4);

				yield break;
			}

			// クリック対象を取得する
			GameObject clk = Clicker.Get ();
			if (clk == null) {
				yield break;
			}

			// キャンセルボタン押下
			if (dlg.IsCancelClick (clk)) {
				//ボタンを押した時のSE
				SePlay.Play (5);

				dlg.CloseAnimation ();
				
				yield return new WaitForSeconds (1.0f);
				
				sm.PopState (idx);

				yield break;
			}
		}
	}
	
}
