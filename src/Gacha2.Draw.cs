using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The draw itself, the other half of Gacha2.
/// </summary>
public partial class Gacha2
{
	/// <summary>
	/// Pays the chosen pool's cost, orbs of its color first when the pool takes them, else gems
	/// through /buy_item_log/.
	/// A pool that can't be paid for, or whose limit is used up, ends in a dialog. Otherwise the
	/// cards are drawn through the pool's tables (main, then last-draw, with the rare-repeat rule
	/// inside the lottery), added to the player and handed to the result scene. The bonuses are
	/// granted now and shown when the scene reopens on this pool after the result.
	/// </summary>
	IEnumerator _GachaState( int idx, uint loop, System.Object dlv )
	{
		using( mStm.Bind( idx ) ) {
			if ( loop != 0 ) {
				yield break;
			}

			GachaData dat = GachaMaster2.GetGachaData( SelectGrimoireId );
			bool pay_orb = dat.OrbCost > 0 && Player.Orb[dat.ColorType] >= dat.OrbCost;
			bool pay_gem = ! pay_orb && dat.GemCost > 0 && Player.Gem >= dat.GemCost;
			if ( dat.LimitCnt == 0 || ( ! pay_orb && ! pay_gem ) ) {
				string msg = ( dat.GemCost > 0 ) ? "GEMが不足しています" : "オーブが不足しています";
				mStm.ReplaceState( idx, DialogState, null
					, new DialogParam( msg, true, false, true )
				);
				yield break;
			}

			if ( pay_orb ) {
				Player.Orb[dat.ColorType] -= dat.OrbCost;
				Player.SaveOrb();
			}
			else {
				// Gems are the server's: the draw is logged as ShopItem logs a purchase, the reply
				// gives the balance, and nothing is drawn unless it succeeds.
				DataMgr.AddSaveCnt( 10 );
				DataMgr.Save( 1 );

				APIConnecter conn = APIConnecter.Create( Const.HOUND_API_BUY_ITEM_LOG );
				conn.AddField( "pid", "" + Player.Pid );
				conn.AddField( "save_cnt", "" + DataMgr.GetSaveCnt() );
				conn.AddField( "login_time", "" + Player.LoginTime );
				conn.AddField( "use_gem", dat.GemCost );
				conn.AddField( "item_id", SelectGrimoireId );
				conn.AddField( "item_cnt", 1 );

				SetLoading( true );
				yield return StartCoroutine( conn.connect( null ) );
				SetLoading( false );

				// A failed call gets the dialog of a refused one.
				Dictionary<string, System.Object> resp = conn.GetResponse();
				APIResponseReply reply_flag = conn.IsError() ? APIResponseReply.RESPONSE_REPLAY_SERVER_ERROR
					: (APIResponseReply)resp.GetInt( "reply_flag" );
				if ( reply_flag == APIResponseReply.RESPONSE_REPLAY_MAINTE ) {
					mStm.ReplaceState( idx, DialogState, null
						, new DialogParam( "ただいまメンテナンス中です", true, false, true )
					);
					yield break;
				}
				else if ( ReplyFlagErrPage.CheckReplyFlag99( reply_flag ) ) {
					yield break;
				}
				else if ( reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS ) {
					mStm.ReplaceState( idx, DialogState, null
						, new DialogParam( "通信に失敗しました\n電波の届く場所で\nリトライして下さい", true, false, true )
					);
					yield break;
				}
				Player.Gem = resp.GetInt( "gem" );
				Player.Gem1Info = resp.GetInt( "gem1" );
				Player.Gem2Info = resp.GetInt( "gem2" );
			}
			if ( dat.LimitCnt > 0 ) {
				dat.LimitCnt--;
			}

			List<int> item_ids = GachaMaster2.GetLotteryItemIdList( SelectGrimoireId );
			foreach ( int item_id in item_ids ) {
				Player.AddCard( item_id, 1 );
			}

			List<Dictionary<string, System.Object>> omake = GachaMaster2.GetOmakeItemIdList( SelectGrimoireId );
			foreach ( Dictionary<string, System.Object> dic in omake ) {
				int num = (int)dic["item_num"];
				int added = Player.AddEveryItem( (int)dic["item_id"], num, false );
				dic["item_is_over"] = ( added < num ) ? 1 : 0;
			}

			GachaResult.SetItemIds( item_ids );
			sPoolGrimoireId = SelectGrimoireId;
			sOmakePool = omake;

			SetBlackOut( false );
			yield return StartCoroutine( GrimoireDetailCtl.Hide( true ) );
			mStm.ReplaceState( idx, MovieState );
		}
	}
}
