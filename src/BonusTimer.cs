/*
 * Counts down to an end time measured in LocalTime.time and lets the countdown be paused. While
 * paused, mPauseTime holds when pausing began and GetEndTime pushes the end back by the time since
 * then; Resume folds that delay into mEndTime and sets mPauseTime to 0. Init and StartAndPause
 * both leave the timer paused, so it runs only after Resume.
 */
using System;
using Random=UnityEngine.Random;using UnityEngine;

//ボーナスタイマー
public class BonusTimer
{
	private int mEndTime;
	private bool mPauseFlag;
	private int mPauseTime;

	public BonusTimer()
	{
		mEndTime = 0;
	}

	public void Init(int _endTime)
	{
		mEndTime = _endTime;
		mPauseTime = LocalTime.time;
		mPauseFlag = true;
	}

	public void StartAndPause(int _interval)
	{
		mEndTime = LocalTime.time + _interval;
		mPauseTime = LocalTime.time;
		mPauseFlag = true;
	}

	public int GetEndTime()
	{
        if (mEndTime < 0)
        {
            return 0;
        }

        int pause_interval = 0;
        if( mPauseTime > 0 )
        {
            pause_interval = LocalTime.time - mPauseTime;
        }

        if( pause_interval < 0 )
        {
            pause_interval = 0;
        }
        // Example: mEndTime 100, paused at 40, now 70 gives 130, so the remaining time stays 60.
        int endTime = mEndTime + pause_interval;
        return endTime;
	}

	public int GetRemaininingTimeInt()
	{
		int remainingTime = GetEndTime() - LocalTime.time;
        if (remainingTime < 0)
        {
            remainingTime = 0;
        }
		return remainingTime;
	}

    public string GetRemaininingTimeStr()
    {
        int remaining_time = GetRemaininingTimeInt();
        // Example: 125 gives "02:05".
        string remainStr = string.Format("{0:D2}", remaining_time / 60) + ":" + string.Format("{0:D2}", remaining_time % 60);
        return remainStr;
    }

	public bool IsEnd()
	{
		if(GetRemaininingTimeInt()<=0)
		{
			return true;
		}
		return false;
	}

	public void Pause()
	{
		// A repeated Pause keeps the first pause moment.
		if(mPauseFlag==false)
		{
			mPauseTime = LocalTime.time;				
		}
		mPauseFlag = true;
	}
	public void Resume()
	{
		if(mPauseFlag)
		{
            mEndTime = GetEndTime();
			mPauseTime = 0;
		}
		mPauseFlag = false;
	}
}
