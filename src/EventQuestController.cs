using UnityEngine;

public class EventQuestController : MonoBehaviour
{
	
	public GameObject ArenaProgramName;
	public GameObject ArenaProgramOpenTime;
	public GameObject ArenaProgramCloseTime;
	public GameObject ArenaProgramNumRank;
	public GameObject ArenaProgramTextRank;
	public GameObject ArenaProgramTextResult;
	
	/// <summary>
	/// Open cells show start and end times; closed cells show rank. Daily rules hide rank, and an
	/// open ranking shows a placeholder instead of a number.
	/// </summary>
	public void SetProgram(EventQuestCellType cellType, TEventQuestInfo info)
	{
		ArenaProgramName.SetText(info.Name);
		if(cellType == EventQuestCellType.OPEN) {
			ArenaProgramOpenTime.SetText(info.StartTime);
			ArenaProgramCloseTime.SetText(info.EndTime);
		} else {
			if(info.Rule == EventQuestRule.DAILY){
				ArenaProgramNumRank.SetActive(false);
				ArenaProgramTextRank.SetActive(false);
				ArenaProgramTextResult.SetActive(false);
			} else {
				if(info.isClose()){
					// A rank number is shown only after the event has closed.
					ArenaProgramNumRank.SetText("" + info.MyRank);
					ArenaProgramTextRank.SetActive(true);
				} else {
					ArenaProgramNumRank.SetText("集計中");
					ArenaProgramTextRank.SetActive(false);
				}
				ArenaProgramTextResult.SetActive(true);
				ArenaProgramNumRank.SetActive(true);
			}
		}
	}
}
