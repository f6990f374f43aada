/*
 * Keeps named GameObjects alive across scene loads by parenting them under one root object marked
 * DontDestroyOnLoad. getInstance lazily builds the single instance, whose constructor creates that
 * root from an empty prefab along with the name-to-object dictionary. Both are static, so every
 * instance method relies on getInstance having run first. A pushed object stays under the root
 * until it is popped (removed from the dictionary and handed back), copied (cloned with the entry
 * kept) or destroyed by clearAllCache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// オブジェクトをキャッシュして使いまわすクラス
/// 
/// ・Singleton
/// ・DontDestoryOnLoad
/// ・メモリにキャッシュ溜まる前に自動消去無し
/// </summary>
public class GameObjectCache {
	private static GameObjectCache Inst = null;
	
	private static GameObject CacheRoot;
	private static Dictionary<string,GameObject> CacheHash;
	
	
	/// <summary>
	/// Constracta
	/// </summary>
	private GameObjectCache()
    {
		Debug.Log("/* ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ */");
		Debug.Log("【ObjectCache】 -Constracta");
		//キャッシュ格納用のSharedオブジェクト作成(空オブジェクト)
		CacheRoot = GameObject.Instantiate( Resources.Load("Prefabs/EmptyObject") ) as GameObject;
		//名前を変えてDontDestoryに登録する
		CacheRoot.name = "DontDestory_ObjectCache";
		GameObject.DontDestroyOnLoad(CacheRoot);
		CacheHash = new Dictionary<string,GameObject>();
	}


	/// <summary>
	/// Instance取得
	/// 
	/// 使用前に必ず呼び出して下さい。
	/// ＜使用サンプル＞
	/// 　GameObjectCache Cc = GameObjectCache.getInstance();
	/// </summary>
	/// <returns></returns>
	public static GameObjectCache getInstance(){
		Debug.Log("/* ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ */");
		Debug.Log("【ObjectCache】 -getInstance");
		// Later calls return the same instance, so the root object is created only once.
		if(Inst != null){
			Debug.Log(">>>return Instance");
			//すでにインスタンスがあればそれを返す
			return Inst;
		}
		Debug.Log(">>>Create Instance");
		//初回アクセスはインスタンスを作成して返す
		Inst = new GameObjectCache();
		return Inst;
	}

	
	
	
	/// <summary>
	/// オブジェクトチェック
	/// 
	/// 指定したキャッシュオブジェクトがキャッシュに存在しているかチェックする
	/// </summary>
	/// <returns></returns>
	public bool checkKye(string caheObjectName){
		Debug.Log("/* ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ */");
		Debug.Log("【ObjectCache】 -checkKye:"+caheObjectName);
		if(CacheHash.ContainsKey(caheObjectName)){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Removes the entry but does not reparent the object, so it stays under the persistent root
	/// until the caller moves it; returns null when the name is absent.
	/// </summary>
	public GameObject popCacheObject(string caheObjectName){
		Debug.Log("/* ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ */");
		Debug.Log("【ObjectCache】 -popCacheObject:"+caheObjectName);
		if(CacheHash.ContainsKey(caheObjectName)){
			GameObject popObject = CacheHash[caheObjectName];
			CacheHash.Remove(caheObjectName);
			Debug.Log("CacheGet!!");
			return popObject;
		}
		Debug.Log("NoCacheObject...");
		return null;
		
	}
	
	/// <summary>
	/// キャッシュオブジェクトコピー取得
	/// </summary>
	/// <returns>The cache object copy.</returns>
	/// <param name="caheObjectName">Cahe object name.</param>
	public GameObject getCacheObjectCopy(string caheObjectName){
		// Leaves the cached original in place and returns a fresh Instantiate clone, which this
		// method does not parent anywhere.
		Debug.Log("/* ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ */");
		Debug.Log("【ObjectCache】 -getCacheObjectCopy:"+caheObjectName);
		if(CacheHash.ContainsKey(caheObjectName)){
			Debug.Log("CacheGet!!");
			GameObject popObject = CacheHash[caheObjectName];
			return GameObject.Instantiate(popObject)  as GameObject;
		}
		Debug.Log("NoCacheObject...");
		return null;
	}
	
	/// <summary>
	/// キャッシュにオブジェクトをPUSH
	/// </summary>
	/// <param name="cacheName">Cache name.</param>
	/// <param name="cacheObject">Cache object.</param>
	public void pushCacheObject(string cacheName,GameObject cacheObject){
		Debug.Log("/* ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ */");
		Debug.Log("【ObjectCache】 -pushCacheObject:"+cacheName);
		// Reparents under the root so the object outlives its scene; an existing entry under the
		// same name is replaced and destroyed.
		GameObject oldObject;
		// The reference check keeps a repeated push of the same object from destroying it.
		if(CacheHash.TryGetValue(cacheName, out oldObject) && oldObject != cacheObject){
			GameObject.Destroy(oldObject);
		}
		cacheObject.transform.parent = CacheRoot.transform;
		CacheHash[cacheName] = cacheObject;
	}
	
	
	/// <summary>
	/// オブジェクトキャッシュのクリア処理
	/// GameObjectは開放処理を呼びます。
	/// </summary>
	public void clearAllCache(){
		Debug.Log("/* ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ */");
		Debug.Log("【ObjectCache】 -clearAllCache");
		// Destroy does not modify the dictionary, so enumerating its keys while destroying works,
		// and Clear runs only after the loop. The root object itself is kept.
		IEnumerator itr = CacheHash.Keys.GetEnumerator();
		while( itr.MoveNext() ){
			string key = (string)itr.Current;
			GameObject obj = CacheHash[key];
			Debug.Log("【Destroy】CacheName:"+key+" Object:"+obj.name);
			GameObject.Destroy(obj);
		}
		CacheHash.Clear();
	}
	
	
	
}
