/// <summary>
/// Counts down seconds against LocalTime.time. Set stores an end time, GetLeftTime clamps the
/// remainder at zero, and GetLeftTimeStr formats it, so 125 seconds becomes 02:05.
/// </summary>
public class SimpleTimer
{
	private int mEndTime;

	public SimpleTimer()
	{
	}
	
	//タイマー時間を設定する。
	public void Set( int term ){
		mEndTime = LocalTime.time + term;
	}
	
	//残りの秒数を返します。
	public int GetLeftTime(){
		int work;
		work = mEndTime - LocalTime.time;
		if( work < 0 ) work = 0;
		return( work );
	}
	
	
    //残り時間を「分:秒」の文字列で返します。
	public string GetLeftTimeStr(){
		int worktm;
		worktm = GetLeftTime();
		return(string.Format("{0:D2}",(worktm/60)) + ":" + string.Format("{0:D2}",(worktm%60)));
	}
	
	
	//残り秒数が０の時trueを返します。
	public bool IsEnd(){
		if( GetLeftTime() <= 0 ) return true;
		return false;	
	}
}
