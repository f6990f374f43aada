/*
 * Fills one arena leaderboard row with a member's rank, name, points and equipped character look,
 * and slides the leaderboard in and out. SetOpenMember and SetCloseMember fill the same display,
 * but only SetOpenMember marks the row open and chooses between the two common buttons. Update
 * runs every frame: it deactivates the leaderboard once a closing slide has finished, and for open
 * rows it picks which challenge button is visible. isArenaOpen links the Set methods to Update,
 * and isAnimOpen links the Open/Close methods to Update.
 */
using UnityEngine;

public class ArenaMemberController : MonoBehaviour {
	public GameObject SceneChangeBg;
	public GameObject Loading1;
	public GameObject Loading2;
	public GameObject ArenaLeaderboads;
	public GameObject ArenaMemberCharacter;
	public GameObject ArenaMemberName;
	public GameObject ArenaMemberRank;
	public GameObject ArenaMemberPoint;
	public GameObject ArenaMemberButton;	// メンバーに挑戦ボタン
	public GameObject ArenaMemberButtonBattle;
	public GameObject ArenaMemberButtonBp;
	public GameObject ThumbHitArea;
	public GameObject ArenaMemberButtonCommon0;
	public GameObject ArenaMemberButtonCommon1;
	public GameObject ArenaMemberStar;

	/// <summary>
	/// Only the value 1 swaps the common buttons in SetOpenMember; any other value leaves the
	/// default pair showing.
	/// </summary>
	public int   ArenaMemberCantFight;	// メンバーが挑戦不可状態かどうか. 0/1
	[HideInInspector]
	public int   ArenaMemberId;
	public int   ArenaMemberComId;
	public long   MemberPts;

	protected bool isArenaOpen;
	/// <summary>
	/// Starts true so Update never deactivates the leaderboard before one of the Close methods has
	/// run.
	/// </summary>
	protected bool isAnimOpen = true;

	#region info_set
	public virtual void SetOpenMember(int id, int com_id, int rank, string name, int point, int gender, int hair_type, int hair_color,
									int weapon, int helmet, int mask, int armor, int shield, int acce, int cant_fight=0) {
		ArenaMemberCantFight=cant_fight;
		ArenaMemberId   = id;
		ArenaMemberComId= com_id;
		MemberPts=point;
		// Concatenating with an empty string turns the integer into its text, so rank 3 is shown
		// as "3".
		ArenaMemberRank.GetComponent<TextMesh>().text  = string.Empty + rank;
		ArenaMemberName.GetComponent<TextMesh>().text  = name;
		ArenaMemberPoint.GetComponent<TextMesh>().text = string.Empty + point;
		CharaEquipController con = ArenaMemberCharacter.GetComponent<CharaEquipController>();
		con.Set(gender, hair_type, hair_color, weapon, helmet, mask, armor, shield, acce, true);
		isArenaOpen     = true;
		// The default is Common0 hidden and Common1 shown, and a cant_fight of 1 swaps them. The
		// null checks let rows without these buttons still be filled.
		if(ArenaMemberButtonCommon0!=null)
		{
			ArenaMemberButtonCommon0.SetActive(false);
		}
		if(ArenaMemberButtonCommon1!=null)
		{
			ArenaMemberButtonCommon1.SetActive(true);
		}
		if(ArenaMemberCantFight==1)
		{
			if(ArenaMemberButtonCommon0!=null)
			{
				ArenaMemberButtonCommon0.SetActive(true);
			}
			if(ArenaMemberButtonCommon1!=null)
			{
				ArenaMemberButtonCommon1.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Unlike SetOpenMember, this leaves ArenaMemberCantFight, MemberPts and the common buttons as
	/// they were. It clears isArenaOpen, so Update skips its button logic for this row.
	/// </summary>
	public virtual void SetCloseMember(int id, int com_id, int rank, string name, int point, int gender, int hair_type, int hair_color,
										int weapon, int helmet, int mask, int armor, int shield, int acce) {

		ArenaMemberId   = id;
		ArenaMemberComId= com_id;
		ArenaMemberRank.GetComponent<TextMesh>().text  = string.Empty + rank;
		ArenaMemberName.GetComponent<TextMesh>().text  = name;
		ArenaMemberPoint.GetComponent<TextMesh>().text = string.Empty + point;
		CharaEquipController con = ArenaMemberCharacter.GetComponent<CharaEquipController>();
		con.Set(gender, hair_type, hair_color, weapon, helmet, mask, armor, shield, acce, true);
		isArenaOpen = false;
	}
	#endregion

	#region preview_animation
	public void OpenR() {
		isAnimOpen = true;
		// Plays the named clip on the leaderboard's legacy Animation component; the Open methods
		// keep the leaderboard active in Update.
		ArenaLeaderboads.animation.Play("Default_slide_In_R");
	}

	public void CloseL() {
		// Clearing the flag makes Update deactivate the leaderboard, but only once the slide-out
		// clip is no longer playing.
		isAnimOpen = false;
		ArenaLeaderboads.animation.Play("Default_slide_Out_L");
	}

	public void OpenL() {
		isAnimOpen = true;
		ArenaLeaderboads.animation.Play("Default_slide_In_L");
	}

	public void CloseR() {
		isAnimOpen = false;
		ArenaLeaderboads.animation.Play("Default_slide_Out_R");
	}
	#endregion

	void Update()
	{
		// The star is switched off on every frame, whatever state the row is in.
		ArenaMemberStar.SetActive(false);
		if (!isAnimOpen && !ArenaLeaderboads.animation.isPlaying)
		{
			ArenaLeaderboads.SetActive(false);
		}

		if(!isArenaOpen)
		{
			return;
		}
		// The checks run in priority order: the Grandprix rule, then the player's own row, then
		// battle points. In the first two branches only ArenaMemberButton is hidden, and the
		// Battle and Bp children keep their last state. With NowBp 0 or less, the Bp button is
		// shown in place of Battle.
		if(Arena.SelectInfo.Rule == ArenaRule.Grandprix)
		{
			// グランプリ対戦不可
			ArenaMemberButton.SetActive(false);
		} else if(ArenaMemberId == Player.Pid)
		{
			// 自分には挑戦できない
			ArenaMemberButton.SetActive(false);
		}else if(Player.NowBp > 0)
		{
			ArenaMemberButtonBattle.SetActive(true);
			ArenaMemberButtonBp.SetActive(false);
		}else{
			ArenaMemberButtonBattle.SetActive(false);
			ArenaMemberButtonBp.SetActive(true);
		}
	}
}
