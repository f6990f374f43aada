/*
 * Measures elapsed real time in seconds since construction or the last ResetStartTime, using
 * Time.realtimeSinceStartup so Time.timeScale does not affect it; getSpeed returns that value and
 * outputDebugLog logs it between separator lines.
 */
using UnityEngine;

public class CheckSpeed {
    float StartTime;
    
	public CheckSpeed () {
        StartTime = Time.realtimeSinceStartup;
	}
    
    public void ResetStartTime(){
        this.StartTime = Time.realtimeSinceStartup;
    }

    public float getSpeed(){
        float endTime = Time.realtimeSinceStartup;
        float speed = endTime - this.StartTime;
        return speed;
    }
    
    public void outputDebugLog(){
        Debug.Log("/* ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ */");
        Debug.Log("【TimeCheck】 -Time:" + (Time.realtimeSinceStartup - this.StartTime));
        Debug.Log("/* ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ */");
    }
}
