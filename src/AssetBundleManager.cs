/**
 * @file AssetBundleManager.cs
 * @brief アセットバンドルマネージャー
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleManager : MonoBehaviour
{
	/// <summary>
	/// Cache entry pairing a bundle with the url and version it was stored under. Unload calls
	/// AssetBundle.Unload(false), which releases the bundle but keeps objects already loaded from
	/// it, then clears the reference so a second call does nothing.
	/// </summary>
	private class AssetBundleRef : ILRUDictionaryValue
	{
		private int _version = 0;
		private string _url = "";
		private AssetBundle _assetBundle = null;
		private int _size = 0;
		
		public AssetBundleRef(string url, int version, AssetBundle assetBundle)
		{
			_url = url;
			_version = version;
			_assetBundle = assetBundle;
			_size = 0;
		}
		
		public int Size()
		{
			return _size;
		}
		
		public AssetBundle assetBundle
		{
			get { return _assetBundle; }
		}
		
		public void Unload()
		{
			if(_assetBundle != null)
			{
				_assetBundle.Unload(false);
			}
			_assetBundle = null;
		}
	}

	/// <summary>
	/// Throttle for _LoadLocalAsset: a coroutine waits while sLoadingCount is above 2, proceeds at
	/// 2 or fewer and then counts itself, e.g. with 2 running a third starts and makes 3.
	/// </summary>
	private const int LOAD_MAX = 2;

	private static AssetBundleManager sInstance = null;
	/// <summary>
	/// sLoadingCount counts loads past the throttle; sWaitingCount counts each load from queueing
	/// to completion and drives IsWaiting, WaitRoutine and WaitAndActive.
	/// </summary>
	private static int sLoadingCount = 0;
	private static int sWaitingCount = 0;
	private static Dictionary<string, AssetBundleRef> dictAssetBundleRefs = new Dictionary<string, AssetBundleRef>();
	private static Dictionary<string, bool> loadingDictionary = new Dictionary<string, bool>();

	public static IEnumerator WaitRoutine()
	{
		// The do-while yields at least one frame even when nothing is waiting.
		do
		{
			yield return null;
		}
		while(sWaitingCount > 0);
	}

	public static IEnumerator WaitAndActive(GameObject gobj, string anim_name = null)
	{
		// The object stays inactive until sWaitingCount drops to zero, then is reactivated and, if
		// anim_name is given, PlayHead is called with it.
		gobj.SetActive(false);

		do
		{
			yield return null;
		}
		while(sWaitingCount > 0);

		gobj.SetActive(true);

		if(anim_name != null) 
		{
			gobj.animation.PlayHead( anim_name );
		}

		yield return null;
		yield break;
	}
	
	private static AssetBundleManager GetInstance()
	{
		if (sInstance == null)
		{
			// Created once and kept across scene loads with DontDestroyOnLoad, so coroutines
			// started on it are not stopped by a scene change.
			GameObject gobj = new GameObject("AssetBundleManager", typeof(AssetBundleManager));
			sInstance = gobj.GetComponent<AssetBundleManager>();
			DontDestroyOnLoad(gobj);
		}
		return sInstance;
	}
	
	public static bool IsWaiting()
	{
		return sWaitingCount > 0;
	}

	public static void ClearWaiting()
	{
		sLoadingCount = 0;
		sWaitingCount = 0;
	}

	public static void UnloadAllAssetBundle()
	{
		// Only asks Unity to free unreferenced assets; bundles held in dictAssetBundleRefs stay
		// loaded.
		Resources.UnloadUnusedAssets();
	}
	
	/**
	 *	ローカルのアセットバンドルをダウンロードして読み込む
	 *	LoadLocalAsset(Prefabs/PlayerA.unity3dを読み込むとき)
	 *	@relativePath : "データセット/Prefabs/PlayerA"
	 */
	public static void LoadLocalAsset(string relativePath, bool convertPathFlg, System.Action<UnityEngine.Object, string> cb) 
	{
		// StartCoroutine runs the coroutine up to its first yield at once, so on a cache hit with
		// a free slot cb is invoked before this call returns; otherwise it arrives on a later
		// frame.
		GetInstance().StartCoroutine(_LoadLocalAsset(relativePath, convertPathFlg, cb));
	}

	private static IEnumerator<WWW> _LoadLocalAsset(string relativePath, bool convertPathFlg, System.Action<UnityEngine.Object, string> cb) 
	{
		// Any ".png" anywhere in the path rejects it; this and the length check return before the
		// counters are touched.
		if(relativePath.LastIndexOf(".png") >= 0)
		{
			Debug.LogError("Expected to unity3d path but found :" + relativePath);
			yield break;
		}

		if(relativePath.Length <= 8)
		{
			Debug.Log("load skip : "+relativePath);
			yield break;
		}
		
		string path = null;
		// Example: "pc/a/b" with the flag becomes "pc_s/a/b_s.unity3d", without it
		// "pc/a/b.unity3d"; both then get the "Android/" prefix and the file URL built from
		// Dynolib.GetDocumentPath().
		if (convertPathFlg) {
			path = relativePath.Replace ("pc/", "pc_s/") + "_s.unity3d";
		} else {
			path = relativePath + ".unity3d";
		}

		path = "Android/" + path; 
		string url = "file://" + Dynolib.GetDocumentPath() + 
			"AssetBundle/" + path;

		sWaitingCount++;

		while (sLoadingCount > LOAD_MAX)
		{
			yield return null;
		}
		sLoadingCount++;

		// Per-url exclusion: a duplicate request waits here until the first removes the url, then
		// usually finds the bundle in the cache below.
		while(loadingDictionary.ContainsKey(url))
		{
			yield return null;
		}

		loadingDictionary.Add(url, true);

		// Local loads use version 1, so their cache key is the url plus "1".
		int version = 1; 
		AssetBundle assetBundle = GetAssetBundle(url, version);
		if(assetBundle != null)
		{
			// Cache hit: both counters and the url lock are released before the callback, as on
			// the download path.
			sLoadingCount--;
			sWaitingCount--;

			loadingDictionary.Remove(url);

			if(cb != null)
			{
				CallCallback(cb, assetBundle.mainAsset, relativePath);
			}
			yield break;
		}

		using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
		{
			yield return www;
			// On error assetBundle stays null, so no callback follows, and the stored "res_ver"
			// preference is set to an empty string.
			if (www.error != null) {
				Debug.LogWarning( "Error LoadLocalAsset :" + www.error + " -> " + url );
				PlayerPrefs.SetString( "res_ver", string.Empty );
			}
			else
			{
				assetBundle = www.assetBundle;
				SetAssetBundle(url, version, assetBundle);
			}
			sLoadingCount--;
			sWaitingCount--;

			loadingDictionary.Remove(url);
		}
		
		if(assetBundle != null && cb != null)
		{
			CallCallback(cb, assetBundle.mainAsset, relativePath);
		}
	}

	private static void CallCallback(System.Action<UnityEngine.Object, string> cb, UnityEngine.Object asset, string url)
	{
		// Exceptions thrown by cb are caught and dropped, so they never reach the calling
		// coroutine.
		try
		{
			cb(asset, url);
		}
		catch(System.Exception)
		{
		}
	}

	public static void DownloadAssetBundle(string url, int version) 
	{
		GetInstance().StartCoroutine(_DownloadAssetBundle(url, version));
	}

	private static IEnumerator<WWW> _DownloadAssetBundle(string url, int version) 
	{
		string keyName = url + version.ToString();
		// Already cached under this url and version: the coroutine ends after one frame without
		// downloading.
		if(dictAssetBundleRefs.ContainsKey(keyName))
		{
			yield return null;
			yield break;
		}

		using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
		{
			yield return www;
			if (www.error != null) {
				Debug.LogError( "Error LoadLocalAsset :" + www.error );
			}
			// The result is stored under the key once the request finishes, whether or not an
			// error was logged.
			AssetBundleRef abRef = new AssetBundleRef(url, version, www.assetBundle);
			dictAssetBundleRefs[keyName] = abRef;
		}
	}

	public static AssetBundle GetAssetBundle(string url, int version) {
		string keyName = url + version.ToString();
		AssetBundleRef abRef = ExtensionDictionary.GetValue( dictAssetBundleRefs, keyName );
		if(abRef != null)
		{
			return abRef.assetBundle;
		}
		return null;
	}

	public static void SetAssetBundle(string url, int version, AssetBundle assetBundle)
	{
		string keyName = url + version.ToString();
		AssetBundleRef abRef = new AssetBundleRef(url, version, assetBundle);
		// An existing entry for the key is replaced.
		dictAssetBundleRefs[keyName] = abRef;
	}

	public static void Unload(string url, int version)
	{
		string keyName = url + version.ToString();
		AssetBundleRef abRef = ExtensionDictionary.GetValue( dictAssetBundleRefs, keyName );
		if(abRef != null)
		{
			abRef.Unload();
			// The entry is removed after its bundle is unloaded, so a later GetAssetBundle for the
			// same key returns null.
			dictAssetBundleRefs.Remove(keyName);
		}
	}

	public static void Clear()
	{
		// The loop only unloads entries; the dictionary is cleared after it, since removing keys
		// inside the foreach would invalidate the enumerator.
		foreach(string key in dictAssetBundleRefs.Keys)
		{
			AssetBundleRef abRef = ExtensionDictionary.GetValue( dictAssetBundleRefs, key );
			if(abRef != null)
			{
				abRef.Unload();
			}
		}
		dictAssetBundleRefs.Clear();
		
		Resources.UnloadUnusedAssets();
	}
}
