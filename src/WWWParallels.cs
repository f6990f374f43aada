/*
 * Runs downloads as coroutines on a host MonoBehaviour and limits how many are in flight at once.
 * Each request waits until a connection slot is free and downloads are not suspended. It then
 * makes up to three attempts, each limited to ten seconds, and finally hands the result and the
 * caller's dt object back through the callback. TotalCnt and ConnCnt are shared counters that
 * every request coroutine updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class WWWParallels
{
    const int RETRY_MAX = 3;		// リトライ回数
    const float TIMEOUT_SEC = 10f;	// timeout秒数

    /// <summary>
    /// The host that runs the coroutines; requests stop if it is destroyed or disabled.
    /// </summary>
    UnityEngine.MonoBehaviour Parent = null;
    int TotalCnt = 0;				// トータルで存在する通信数
    int ConnCnt = 0;				// 実際に通信中の数
    private int MaxConn = 3;		// 最大通信数
    bool IsSuspend =false;

    public WWWParallels(UnityEngine.MonoBehaviour p, int max_conn)
    {
        Init(p, max_conn);
    }

    private void Init(UnityEngine.MonoBehaviour p, int max_conn)
    {
        Parent = p;
        TotalCnt = 0;
        ConnCnt = 0;
        MaxConn = max_conn;
        // A limit of zero or less is raised to 1 so that waiting requests can still proceed.
        if (MaxConn <= 0) MaxConn = 1;
    }

    public void Load(string url, Action<UnityEngine.WWW, System.Object> cb)
    {
        Load(url, cb, null);
    }

    public void Load(string url, Action<UnityEngine.WWW, System.Object> cb, System.Object dt)
    {
        if (url == null) return;

        url = url.Trim();
        // Null, empty or whitespace-only URLs are dropped without calling the callback.
        if (url.Length <= 0) return;

        Parent.StartCoroutine(this.LoadSub(url, cb, dt));
    }

    private IEnumerator LoadSub(string url, Action<UnityEngine.WWW, System.Object> cb, System.Object dt)
    {
        TotalCnt++;
        UnityEngine.WWW www;

        /** 同時アクセス数制限 **/
        while (ConnCnt >= MaxConn || IsSuspend)
        {
            yield return null;
        }
        // The check and this increment run in the same frame with no yield between them, so two
        // waiting coroutines cannot both take the last slot.
        ConnCnt++;

        int retry = 0;
        do
        {
            float req_tm = UnityEngine.Time.time;
            bool is_timeout = false;

            /** 実際のダウンロード **/
            www = new UnityEngine.WWW(url);
            while (!www.isDone)
            {
                // Time.time is scaled game time, so the ten-second limit follows Time.timeScale.
                if(UnityEngine.Time.time - req_tm < TIMEOUT_SEC){
                    yield return null;
                }else{ //通信エラーとみなす
                    is_timeout = true;
                    UnityEngine.Debug.LogWarning("TimeOut");
                    break;
                }
            }

            if (!is_timeout && string.IsNullOrEmpty(www.error))
            { // 通信が成功した時
                break;
            }
            // Example: three attempts that each return an error leave retry at 3, which ends the
            // loop after the third attempt.
            retry++;
        }
        while (retry < RETRY_MAX);

        ConnCnt--;

        // A timed-out final attempt is not done, so the callback receives null. A final attempt
        // that finished with an error passes the finished WWW with its error set.
        if (www.isDone) {
            cb(www, dt);
        } else {
            cb(null, dt);
        }

        TotalCnt--;
    }

    IEnumerator _ResponceCheckForTimeOutWWW(UnityEngine.WWW www, float timeout) {
        yield return null;
    }

    public int Count()
    {
        return TotalCnt + ConnCnt;
    }

    public void Clear()
    {
        Parent = null;
        TotalCnt = 0;
        ConnCnt = 0;
    }

    public void Resume() {
        IsSuspend = false;
    }

    public void Suspend() {
        // Suspending only holds requests still waiting for a slot; downloads already started keep
        // running.
        IsSuspend = true;
    }
}
