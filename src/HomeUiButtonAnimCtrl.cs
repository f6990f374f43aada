/*
 * Slides four home buttons in from off-screen each time the object is enabled. Awake and OnDisable
 * put them back off-screen (y -200, ranking button at x 370), so every enable replays the
 * entrance. The static IsRankingOff flag is read at each enable to hide the ranking button instead
 * of moving it.
 */
using UnityEngine;

public class HomeUiButtonAnimCtrl : MonoBehaviour {
	
	public GameObject BtnItem;
	public GameObject BtnEquip;
	public GameObject BtnInfo;
	public GameObject BtnRank;
	
	/// <summary>
	/// Static, so it is shared by all instances and only takes effect at the next OnEnable.
	/// </summary>
	public static bool IsRankingOff = false;
	
	// Use this for initialization
	void Awake () {
		BtnItem.transform.SetLocalPositionY(-200f);
		BtnEquip.transform.SetLocalPositionY(-200f);
		BtnRank.transform.SetLocalPositionX(370f);
		BtnInfo.transform.SetLocalPositionY(-200f);
	}
	
	void OnEnable(){
		iTween.MoveTo(BtnItem,iTween.Hash("y",-134,"time",.3f,"easetype",iTween.EaseType.easeOutBack, "delay",0f));
		iTween.MoveTo(BtnEquip,iTween.Hash("y",-134,"time",.3f,"easetype",iTween.EaseType.easeOutBack, "delay",.1f));
		if (IsRankingOff) {
			BtnRank.SetActive(false);
		}
		else{
			BtnRank.SetActive(true);
			iTween.MoveTo(BtnRank,iTween.Hash("x",172,"time",.3f, "delay",.4f));
		}
		iTween.MoveTo(BtnInfo,iTween.Hash("y",-134,"time",.3f,"easetype",iTween.EaseType.easeOutBack, "delay",.2f));
	}
	
	void OnDisable(){
		BtnItem.transform.SetLocalPositionY(-200f);
		BtnEquip.transform.SetLocalPositionY(-200f);
		BtnRank.transform.SetLocalPositionX(370f);
		BtnInfo.transform.SetLocalPositionY(-200f);
	}
}
