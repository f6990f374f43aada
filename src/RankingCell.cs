/*
 * Fills and animates one ranking row. Set writes the text fields, shows a single flag, dresses the
 * character, and shows an up or down arrow by the sign of arrow_type. The Open and Close methods
 * slide CellTop in or out from either side. Update hides CellTop once a close animation has
 * finished, so a closed row stays active only while its slide-out plays.
 */
using UnityEngine;

public class RankingCell : MonoBehaviour {
	public const int STATUS_NONE = -1;
	public const int STATUS_FOLLOW = 0;
	public const int STATUS_FRIEND = 1;
	public const int STATUS_FOLLOWER = 2;
	public const int STATUS_BUDDY = 3;

	public GameObject CellTop;
	public GameObject CellCharacter;
	public GameObject CellName;
	public GameObject CellRank;
	public GameObject CellPoint;
	public GameObject CellArrowUp;
	public GameObject CellArrowDown;
	public GameObject CellRankTitle;
	public GameObject[] CellFlags;

	public bool isCallButtonDown = false;

	/// <summary>
	/// False after a Close call; Update uses it to deactivate CellTop once the slide-out animation
	/// stops.
	/// </summary>
	private bool isAnimOpen = true;

	public void Set(string name, string rank, string point, int flag_no,string rank_title, 
					int gender, int hair_type, int hair_color, int weapon, int helmet, 
				int mask, int armor, int shield, int acce, int arrow_type = 0 ) {
		CellName.GetComponent<TextMesh>().text = name;
		CellRank.GetComponent<TextMesh>().text = rank;
		CellPoint.GetComponent<TextMesh>().text = point;
		CellRankTitle.GetComponent<TextMesh>().text = rank_title;


		// All flags are hidden first so that only flag_no stays shown; flag_no must be a valid
		// index into CellFlags.
		for (int i = 0; i < CellFlags.Length; i++)
		{
			CellFlags[i].SetActive(false);
		}
		CellFlags[flag_no].SetActive(true);
	
		CharaEquipController chara = CellCharacter.GetComponent<CharaEquipController>();
		chara.Set (gender, hair_type, hair_color, weapon, helmet, mask, armor, shield, acce, true);	

		CellArrowUp.SetActive(false);
		CellArrowDown.SetActive(false);

		// A positive arrow_type shows the up arrow, a negative one the down arrow, and zero (the
		// default) shows neither.
		if (arrow_type > 0)
		{
			CellArrowUp.SetActive(true);
		}
		else if (arrow_type < 0)
		{
			CellArrowDown.SetActive(true);
		}
	}


	/// <summary>
	/// Forwards to the character's Release; the text and flags are left as they are.
	/// </summary>
	public void Release() {
		CharaEquipController chara = CellCharacter.GetComponent<CharaEquipController>();
		chara.Release ();
	}


	public void OpenR(){
		isAnimOpen = true;
		CellTop.SetActive (true);
		CellTop.animation.Play ("Default_slide_In_R");
	}

	public void CloseL(){
		isAnimOpen = false;
		// CellTop is reactivated first, since Update may have hidden it after an earlier close and
		// the animation must run on an active object.
		CellTop.SetActive (true);
		CellTop.animation.Play ("Default_slide_Out_L");
	}


	public void OpenL(){
		isAnimOpen = true;
		CellTop.SetActive (true);
		CellTop.animation.Play ("Default_slide_In_L");
	}
	
	public void CloseR(){
		isAnimOpen = false;
		CellTop.SetActive (true);
		CellTop.animation.Play ("Default_slide_Out_R");
	}

	// Update is called once per frame
	void Update () {
		if( !isAnimOpen && !CellTop.animation.isPlaying )
		{
			CellTop.SetActive( false );
		}
	}
}
