/*
 * Runs a full System.GC.Collect only on every fifth call to GC.
 */
using System;
using UnityEngine;

//雑多
public static class Misc
{
	//Desctructer処理待ちするとたまにメモリが足りないと怒られる
	//大抵Texture画像が切り替わる直後
	private static int sGcCnt = 0;

	public static void GC()
	{
		sGcCnt++;

		if(sGcCnt % 5 == 0) {
			Debug.Log("GC");
			System.GC.Collect();
			sGcCnt = 0;
		}
	}
}
