/*
 * Sends one JSON request per instance to a URL and hands back the decoded JSON reply. Create
 * builds a GameObject that survives scene loads and carries the component. Callers add fields with
 * AddField and then run connect, which sets _is_doing and waits until it clears. Start, already
 * waiting for that flag, serializes and compresses the fields, posts them with WWW, and fills
 * _resp and _is_success. It then invokes the callback and destroys the GameObject two frames
 * later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class APIConnecter : MonoBehaviour {
	/// <summary>
	/// With a value of 2 the request is posted at most twice: a first try plus one retry.
	/// </summary>
	private const int RETRY_MAX = 2;
	
	private bool						_is_doing;			// 通信中は1辺り
	private bool						_is_backgroung;		// Wifi通信中は1辺り
	private string						_api_url;			// 通信先のURL（ドメイン以下がついているのみ可）
	private bool						_is_success;		// 通信に成功し、レスポンスをJSONとしてデコードできた場合にtrue
	private Dictionary<string, object>	_fields;			// 送信時に引数としてフォームを作った場合に保存されている。
	private Dictionary<string, object>	_resp;				// サーバーから帰ってきたJSONをデコードしたもの。送信時に指定したKeyからDictionay
	private WWW							_www;				// 通信用インスタンス
	private Action<bool, Dictionary<string, object>>	_callback;	// 通信終了時用のコールバック

	public static int DoingCnt = 0;


	static public APIConnecter Create(string api_url)
	{
		GameObject go = new GameObject( api_url , typeof(APIConnecter));

		APIConnecter conn = go.GetComponent<APIConnecter>();
		conn._is_doing = false;
		conn._api_url = api_url;
		conn._fields = new Dictionary<string, object>();
		DontDestroyOnLoad(go);

		return conn;
	}
	
	
	public IEnumerator connect(Action<bool, Dictionary<string, object>> cb = null)
	{
		// クライアントのバージョン情報を乗っける
		// サーバー側で最終バージョンをチェックしているため。
		AddField( "app_ver" , 2.9f );
		
		// Lowered again at the end of Start, so DoingCnt counts requests in flight across all
		// instances.
		DoingCnt++;
		_is_doing = true;
		_callback = cb;
		// Keeps the caller's coroutine alive until Start clears _is_doing, so yielding on connect
		// resumes only once the result is ready.
		while(_is_doing)
		{
			yield return 1;
		}
	}

	public string GetText()
	{
		if (_www.text != null)
		{
	        return _www.text;
		}
		return "response nothing";
	}

	public Dictionary<string, object> GetResponse()
	{
		return _resp;
	}
	
	public bool IsError()
	{
		return !_is_success;
	}

	public string GetError()
	{
		string err = null;
		if( _www != null )
		{
			err = _www.error;
			if( err == null )
			{
				// With a WWW present but no error, the transfer worked and decoding failed, so the
				// raw text is reported.
				err = "Response is not json format. [" + _www.text + "]";
			}
		}
		return err;
	}
	

	public void AddField(string key , object values)
	{
		if(values == null)
		{
			return;
		}
		_fields[key] = values;
	}
	
	public int GetDataCount()
	{
		return _fields.Keys.Count;
	}
	
	IEnumerator Start()
	{

		// Start runs as soon as the component exists, so it idles here until connect has added
		// app_ver and raised the flag.
		while( _is_doing == false )
		{
			yield return 1;
		}

        Hashtable headers = new Hashtable();
        headers["Content-Type"] = "application/zip";

		string jsonstr = Json.Serialize (_fields);
		Debug.Log( _api_url );

		Debug.Log (" -> send["+jsonstr+"]");
		
		byte[] data = null;
		data = Dynolib.ZipEncodeStr (jsonstr,"cheese_cake");
		
		int retry = 0;
        while(retry < RETRY_MAX){
			_www = new WWW(_api_url, data, headers);
			yield return _www;

			_fields = null;
			_resp = new Dictionary<string, object>();
			_is_success  = false;
			
			// A transport error skips decoding, and a reply that cannot be unzipped or is not a
			// JSON object also counts as failure, so either case is retried.
			if ( (string.IsNullOrEmpty( _www.error ) ) )
			{
				_resp = JsonToDict(_www.bytes);
			
				if ( _resp != null )
		        {
					_is_success  = true;
					break;
				}
			}else{
				Debug.Log (string.IsNullOrEmpty( _www.error ) );
				Debug.Log(_www.error);
			}
			retry++;
		}
		_is_doing = false;
		
		if(_callback != null)
		{
			_callback( _is_success ,_resp);
		}

		yield return 1;

		yield return 1;

		DoingCnt--;
		Destroy(this.gameObject);
	}
	


	Dictionary<string, object> JsonToDict(byte[] src_buf, string src_txt = null)
	{
		Dictionary<string, object> resp = null;
		
		try
		{
			string txt = null;
			// Any exception while unzipping or parsing yields null, which Start treats as a failed
			// attempt.
			if (src_buf != null)
			{
				txt = Dynolib.ZipDecodeBytes(src_buf);
			}
			else
			{
				txt = _www.text;
			}
			Debug.Log (" -> resp["+txt+"]");
			resp = Json.Deserialize(txt) as Dictionary<string, object>;
		}
		catch(System.Exception ee)
		{
			Debug.Log(" -> error " + ee);
		}
			
		return resp;
	}
	
	/// <summary>
	/// 接続先URLを文字列で返す。
	/// FunctNetworkでは_api_urlは隠しアクセスチェック用にprivateにしたいので用意
	/// </summary>
	/// <returns>API通信先の文字列</returns>
	public string GetAPIUrlStr()
	{
		return _api_url;
	}
}
