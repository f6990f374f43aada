/*
 * Animates the ranking screen's two buttons and its telop: Awake parks the buttons at y -200 and
 * hides the telop, Show slides them up and plays the telop's in animation, and Hide slides them
 * back down and plays the out animation.
 */
using UnityEngine;

public class RankingUiAnimCtrl : MonoBehaviour {
	
	public GameObject BtnYellow;
	public GameObject BtnInfo;
	
	public GameObject Telop;
	public GameObject TelopTxt;

	
	void Awake () {
		BtnInfo.transform.SetLocalPositionY(-200f);
		BtnYellow.transform.SetLocalPositionY(-200f);
		Telop.SetActive(false);
	}
	
	public void Show(string telop_str=null){
		// Null or blank text leaves the telop inactive, though its in animation still plays.
		if (telop_str != null && telop_str.Trim().Length > 0){
			Telop.SetActive(true);
			TelopTxt.GetComponent<TextMesh>().text = telop_str;
		}
		Telop.animation.PlayHead("06_03_04_Bonus_win_IN");
		
		// Raises the target from -132 to -108.
		int add_y = 24;
		iTween.MoveTo(BtnYellow,iTween.Hash("y",-132+add_y,"time",.4f,"easetype",iTween.EaseType.easeOutBack, "delay",.5f));
		iTween.MoveTo(BtnInfo,iTween.Hash("y",-132+add_y,"time",.4f,"easetype",iTween.EaseType.easeOutBack, "delay",.8f));
	}
	
	public void Hide(){
		iTween.MoveTo(BtnYellow,iTween.Hash("y",-200,"time",.3f,"easetype",iTween.EaseType.easeOutBack));
		iTween.MoveTo(BtnInfo,iTween.Hash("y",-200,"time",.3f,"easetype",iTween.EaseType.easeOutBack));
		Telop.animation.PlayHead("06_03_04_Bonus_win_Out");
	}
}
