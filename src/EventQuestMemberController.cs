/*
 * Fills one event quest ranking row, reusing the arena member fields of its base class. SetMember
 * uses the bits of memberType to choose between a member row (name, message, optional leader mark)
 * and a group row. It then sets the rank, star points, the equipped character through
 * CharaEquipController, and which of the two common buttons is shown. Update deactivates the
 * leaderboard object once it is closing and its animation has stopped.
 */
using UnityEngine;

public class EventQuestMemberController : ArenaMemberController
{
	public GameObject arenaMemberRankUnit;
	public GameObject starIconObject;
	public GameObject starNumObject;
	public GameObject messageObject;
	public GameObject messageSelfFrameObject;
	public GameObject messageSelfTextObject;
	public GameObject messageTextObject;
	public GameObject memberNameObject;
	public GameObject groupNameObject;
	public GameObject leaderObject;
	
	void Update()
	{
		// isAnimOpen comes from the base class. While it is false, the leaderboard is hidden as
		// soon as its animation finishes.
		if (!isAnimOpen){
			if (!ArenaLeaderboads.animation.isPlaying){
				ArenaLeaderboads.SetActive(false);
			}
		}
	}
	
	public void SetMember(bool isOpen, int id, int com_id, int rank, string name, long point, int gender, int hair_type, int hair_color, int weapon,int helmet, int mask, int armor, int shield, int acce, string message, EventQuestMemberType memberType = EventQuestMemberType.GROUP)
	{
		if((memberType & EventQuestMemberType.MEMBER) == EventQuestMemberType.MEMBER){
			// The framed self message needs both isOpen and the SELF bit. For example, MEMBER|SELF
			// with isOpen false shows the plain message text.
			if(isOpen && (memberType & EventQuestMemberType.SELF) == EventQuestMemberType.SELF){
				messageSelfTextObject.SetText(message);
				messageSelfFrameObject.SetActive(true);
				messageSelfTextObject.SetActive(true);
				messageTextObject.SetActive(false);
			} else {
				messageSelfFrameObject.SetActive(false);
				messageSelfTextObject.SetActive(false);
				messageTextObject.SetText(message);
				messageTextObject.SetActive(true);
			}
			groupNameObject.SetActive(false);
			memberNameObject.SetText(name);
			memberNameObject.SetActive(true);
			messageObject.SetActive(true);
			leaderObject.SetActive((memberType & EventQuestMemberType.LEADER) == EventQuestMemberType.LEADER);
		} else {
			memberNameObject.SetActive(false);
			groupNameObject.SetText(name);
			groupNameObject.SetActive(true);
			messageObject.SetActive(false);
			leaderObject.SetActive(false);
		}
		
		
		ArenaMemberId = id;
		ArenaMemberComId = com_id;
		MemberPts = point;
		ArenaMemberName.SetText(name);
		// A rank of 0 or below hides both the number and its unit.
		if (rank > 0){
			ArenaMemberRank.SetText("" + rank);
			ArenaMemberRank.SetActive(true);
			arenaMemberRankUnit.SetActive(true);
		}else{
			 ArenaMemberRank.SetActive(false);
			arenaMemberRankUnit.SetActive(false);
		}
		
		string starPath = EventQuestMaster.GetIconAssetPath();
		AssetBundleManager.LoadLocalAsset(starPath, false, (asset , url)=>{
			starIconObject.renderer.material.mainTexture = asset as Texture2D;
			ArenaMemberStar.SetActive(true);
		});
		starNumObject.SetText("" + point);
		
		CharaEquipController charaController = ArenaMemberCharacter.GetComponent<CharaEquipController>();
		charaController.Set(gender, hair_type, hair_color, weapon, helmet, mask, armor, shield, acce, true);
		isArenaOpen = true;
		if (ArenaMemberButtonCommon0 != null){
			ArenaMemberButtonCommon0.SetActive(false);
		}
		if (ArenaMemberButtonCommon1 != null){
			ArenaMemberButtonCommon1.SetActive(true);
		}
		// Button 1 is shown by default, and ArenaMemberCantFight equal to 1 swaps to button 0.
		// Either button may be null and is then skipped.
		if (ArenaMemberCantFight == 1){
			if (ArenaMemberButtonCommon0 != null){
				ArenaMemberButtonCommon0.SetActive(true);
			}
			if (ArenaMemberButtonCommon1 != null){
				ArenaMemberButtonCommon1.SetActive(false);
			}
		}
	}
}
