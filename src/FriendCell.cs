/*
 * Shows one friend list entry: name, level, a relationship badge, help texts, a call button and
 * the equipped character drawn by CharaEquipController. The Open and Close methods slide the
 * cell's top object in or out. After a close, Update deactivates it once the slide animation has
 * stopped. Release clears the character's textures and effects.
 */
using UnityEngine;

public class FriendCell : MonoBehaviour
{
	/// <summary>
	/// Status values checked by Set. STATUS_NONE and any unlisted value show no badge.
	/// </summary>
	public const int STATUS_NONE = -1;
	public const int STATUS_FOLLOW = 0;
	public const int STATUS_FRIEND = 1;
	public const int STATUS_FOLLOWER = 2;
	public const int STATUS_BUDDY = 3;
	
	public GameObject CellTop;
	
	public GameObject CellCharacter;
	public GameObject CellName;
	public GameObject CellLevel;
	public GameObject CellStatusFollow;
	public GameObject CellStatusFollower;
	public GameObject CellStatusFriend;
	public GameObject CellStatusFamily;
	public GameObject CellButtonCall;
	public GameObject CellHelpLogText;
	public GameObject CellHelpIntervalText;
	
	
	/// <summary>
	/// Set to false by a close call, which lets Update hide CellTop when its animation stops.
	/// </summary>
	private bool isAnimOpen = true;
	
	/// <summary>
	/// Example: status 3 (STATUS_BUDDY) shows only CellStatusFamily, and status -1 hides all four
	/// badges. The help texts default to empty strings, which clears any earlier text.
	/// </summary>
	public void Set(string name, int level, int gender, int hair_type, int hair_color, int weapon, int helmet, int mask, int armor, int shield, int acce, int status, bool use_button, string help_log="", string help_interval="") {
		// The call button's active state follows use_button.
		if(use_button) {
			CellButtonCall.SetActive(use_button);
		}else{
			CellButtonCall.SetActive(use_button);
		}
		
		
		CellName.GetComponent<TextMesh>().text = name;
		CellLevel.GetComponent<TextMesh>().text = "" + level;
		if(status == STATUS_FOLLOW) {
			CellStatusFollow.SetActive(true);
			CellStatusFollower.SetActive(false);
			CellStatusFriend.SetActive(false);
			CellStatusFamily.SetActive(false);
		} else if(status == STATUS_FOLLOWER) {
			CellStatusFollow.SetActive(false);
			CellStatusFollower.SetActive(true);
			CellStatusFriend.SetActive(false);
			CellStatusFamily.SetActive(false);
		} else if(status == STATUS_FRIEND) {
			CellStatusFollow.SetActive(false);
			CellStatusFollower.SetActive(false);
			CellStatusFriend.SetActive(true);
			CellStatusFamily.SetActive(false);
		} else if(status == STATUS_BUDDY) {
			CellStatusFollow.SetActive(false);
			CellStatusFollower.SetActive(false);
			CellStatusFriend.SetActive(false);
			CellStatusFamily.SetActive(true);
		} else {
			CellStatusFollow.SetActive(false);
			CellStatusFollower.SetActive(false);
			CellStatusFriend.SetActive(false);
			CellStatusFamily.SetActive(false);
		}
		
		CellHelpLogText.GetComponent<TextMesh>().text = help_log;
		CellHelpIntervalText.GetComponent<TextMesh>().text = help_interval;
		
		CharaEquipController characontrol = CellCharacter.GetComponent<CharaEquipController>();
		characontrol.Set(gender, hair_type, hair_color, weapon, helmet, mask, armor, shield, acce, true);
	}
	
	public void Release() {
		CharaEquipController characontrol = CellCharacter.GetComponent<CharaEquipController>();
		characontrol.Release();
	}
	/// <summary>
	/// Open calls reactivate CellTop and stop Update from hiding it.
	/// </summary>
	public void OpenR() {
		isAnimOpen = true;
		CellTop.SetActive(true);
		CellTop.animation.Play ("Default_slide_In_R");
	}
	
	public void CloseL () {
		isAnimOpen = false;
		// CellTop is activated first so the slide-out animation can play even on a hidden cell.
		CellTop.SetActive(true);
		CellTop.animation.Play ("Default_slide_Out_L");
	}
	
	public void OpenL() {
		isAnimOpen = true;
		CellTop.SetActive(true);
		CellTop.animation.Play ("Default_slide_In_L");
	}
	
	public void CloseR() {
		isAnimOpen = false;
		CellTop.SetActive(true);
		CellTop.animation.Play ("Default_slide_Out_R");
	}
	
	void Update() {
		if (!isAnimOpen){
			if (!CellTop.animation.isPlaying){
				CellTop.SetActive(false);
			}
		}
	}
	
}
