/*
 * Gives a seconds clock anchored to a base time that is set once. time returns BaseTime plus the
 * wall-clock seconds elapsed since that call, recomputed only when Unity's whole-second Time.time
 * changes, so a base of 1000 set 75 seconds ago gives 1075.
 */
using System;

public class LocalTime : UnityEngine.MonoBehaviour
{
	private static int TimeTrig = 0;
	private static int StartTime = 0;
	private static int InTime = 0;

		// Time of 1970:01:01 00:00:00 (UTC)
		private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	
	// Baseline time
	private static int BaseTime = -1;

	public static void SetBaseTimeOnlyOnce(int tm)
	{
		if(BaseTime< 0){
			BaseTime = tm;	
			StartTime = (int)Convert.ToInt64((DateTime.Now - EPOCH).TotalSeconds);
			InTime = 0;
		}
	}

	public static void OnResume()
	{
		if(BaseTime< 0){
			return;
		}
		InTime = (int)Convert.ToInt64((DateTime.Now - EPOCH).TotalSeconds)- StartTime;
	}


    public static int time
	{
		get{
			if(TimeTrig != (int)UnityEngine.Time.time){
				TimeTrig = (int)UnityEngine.Time.time;
				InTime = (int)Convert.ToInt64((DateTime.Now - EPOCH).TotalSeconds) - StartTime;
				}
			return (BaseTime + InTime);
		}
	}
}
