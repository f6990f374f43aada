/*
 * Regenerates the player's AP and BP over time, one AP every HEAL_TIME seconds and one BP every
 * HEAL_TIME_BP seconds, counted on LocalTime.time rather than the engine clock. Init1st must run
 * first: it credits the points earned since the saved stamps, clamps them to the maxima and sets
 * IsStarted. After that, each Update runs CalcApBp and saves the stamps back through
 * Player.SaveApBpTime. A stamp holds the time of the last whole recovery, so a partly served
 * interval carries over to the next launch.
 */
using System;
using UnityEngine;

public class ApBpTimer : MonoBehaviour
{
	//環境依存のLocalTimeを使用していたため、ローカル時間を調整して動作しないケースに対応するためサーバから時刻を取得するように対応
	public static int HEAL_TIME = 180;
	public static int HEAL_TIME_BP = 600;
	public static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	int ApTimeStamp;
	int BpTimeStamp;
	bool IsApTimerStarted;
	bool IsBpTimerStarted;
	bool IsStarted;
	int StartTime;
	
	void OnGUI()
	{
	}

	void Awake()
	{
		ApTimeStamp = 0;
		BpTimeStamp = 0;
	}

	public void Init1st() //ネットワークから時刻が取れるのでそれを元に計算
	{
		StartTime = LocalTime.time;
		// Seconds since the saved stamp, floored at zero so a stamp ahead of the clock credits
		// nothing.
		int ApDiff = StartTime - Player.ApLocalTime;
		if(ApDiff < 0) ApDiff = 0;
		int BpDiff = StartTime - Player.BpLocalTime;
		if(BpDiff < 0) BpDiff = 0;
		// Example: StartTime 1000 and ApLocalTime 400 give ApDiff 600, so 3 AP are added and the
		// stamp becomes 1000 - 600 % 180 = 940, keeping the 60 seconds already served.
		ApTimeStamp = StartTime - ApDiff % HEAL_TIME;
		BpTimeStamp = StartTime - BpDiff % HEAL_TIME_BP;
		int addAp = ApDiff / HEAL_TIME;
		int addBp = BpDiff / HEAL_TIME_BP;
		Player.NowAp += addAp;
		IsApTimerStarted = true;
		// At or above the maximum the gauge is clamped and its timer stopped; CalcApBp restarts it
		// once NowAp falls below MaxAp.
		if(Player.NowAp >= Player.MaxAp)
		{
			Player.NowAp = Player.MaxAp; // 超えてたら修正
			IsApTimerStarted = false;
			Player.ApLastTime = 0;
		}
		Player.NowBp += addBp;
		IsBpTimerStarted = true;
		if(Player.NowBp >= Player.MaxBp)
		{
			Player.NowBp = Player.MaxBp; // 超えてたら修正
			IsBpTimerStarted = false;
			Player.BpLastTime = 0;
		}
		DataMgr.SetInt("NowAp", Player.NowAp);
		DataMgr.SetInt("NowBp", Player.NowBp);
		IsStarted = true;
	}

	void Update()
	{
		if(!IsStarted) return;
		long nowTime = LocalTime.time;
		CalcApBp(nowTime,nowTime);
		Player.ApLocalTime = ApTimeStamp;
		Player.BpLocalTime = BpTimeStamp;
		Player.SaveApBpTime(Player.ApLocalTime,Player.BpLocalTime);
	}

	void CalcApBp(long NowTImeAp, long NowTImeBp)
	{
		if(IsApTimerStarted)
		{
			//Time.time(秒をfloatで返す。少数もありうるhはず)は起動時間を元にしてるはずなので使わない
			long diffAp = NowTImeAp - ApTimeStamp;	//AP直前に回復した時刻から現在までの秒数
			//iOS端末でフリーズする不具合を修正
			for (; diffAp > HEAL_TIME; diffAp -= HEAL_TIME) {
				Player.NowAp++; //180秒毎にAPを回復
				DataMgr.SetInt("NowAp", Player.NowAp);
				if(Player.NowAp > Player.MaxAp) //最大値になったら規定値に
				{
					Player.NowAp = Player.MaxAp;
					break;
				}
				ApTimeStamp += HEAL_TIME;//回復を行う度に時刻を更新
				Player.ApLastTime = HEAL_TIME;
			}
			// Example: diffAp 400 passes the loop twice (400, then 220), adding 2 AP and moving
			// the stamp 360 seconds, so ApLastTime is 180 - 40 = 140.
			Player.ApLastTime = HEAL_TIME - (int)diffAp;//時間(秒)
		}
		else
		{
			if(Player.NowAp < Player.MaxAp)//最大値に達してないなら計測開始
			{
				IsApTimerStarted = true;
				ApTimeStamp = (int)NowTImeAp;
				Player.ApLastTime = HEAL_TIME;
			}
		}
		if(Player.NowAp == Player.MaxAp)//時計を止める
		{
			IsApTimerStarted = false;
			ApTimeStamp = 0;
			Player.ApLastTime = 0;
		}

		if(IsBpTimerStarted)
		{
			//Time.time(秒をfloatで返す。少数もありうるhはず)は起動時間を元にしてるはずなので使わない
			long diffBp = NowTImeBp - BpTimeStamp;	//BP直前に回復した時刻から現在までの秒数
			//iOS端末でフリーズする不具合を修正
			for (; diffBp > HEAL_TIME_BP; diffBp -= HEAL_TIME_BP) {
				Player.NowBp++; //600秒毎にBPを回復
				DataMgr.SetInt("NowBp", Player.NowBp);
				if(Player.NowBp > Player.MaxBp) //最大値になったら規定値に
				{
					Player.NowBp = Player.MaxBp;
					break;
				}
				BpTimeStamp += HEAL_TIME_BP;//回復を行う度に時刻を更新
				Player.BpLastTime = HEAL_TIME_BP;
			}
			Player.BpLastTime = HEAL_TIME_BP - (int)diffBp;//時間(秒)
		}
		else
		{
			if(Player.NowBp < Player.MaxBp)//最大値に達してないなら計測開始
			{
				IsBpTimerStarted = true;
				BpTimeStamp = (int)NowTImeBp;
				Player.BpLastTime = HEAL_TIME_BP;
			}
		}
		if(Player.NowBp == Player.MaxBp)//時計を止める
		{
			IsBpTimerStarted = false;
			BpTimeStamp = 0;
			Player.BpLastTime = 0;
		}
	}
}
