/*
 * Downloads a queued list of resource files into the document folder, skipping bundles already on
 * disk. Files are queued with AddLoadFile, LoadStart then creates the parallel loader, and Update
 * feeds it entries each frame. When every entry is dispatched and the loader's count is zero,
 * Update calls the completion callback and drops the loader. Results arrive in _OnLoaded, which
 * counts them and records failures in ErrorFiles; callers follow progress through the counters and
 * IsEnd.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class ResLoaderComponent : MonoBehaviour
{
    const int FILE_IO_MAX = 3;  //同時ファイルIO数

	string DebugMsg = string.Empty;
	string SaveVersion;
    int LoadParaMax;
    Action<ResLoaderComponent> LoadEndCallback;
    bool IsSuspend;
	WWWParallels		Loader;
    Dictionary<string, int> DuplChk;   //重複排除
	List<string>	LoadFiles;
	List<int> LoadFlags;
	int		LoadOrderCnt;
	int		LoadIdx;
	int		LoadedCnt;
    int     FileIoCnt;
    List<string> ErrorFiles;
	
	void Update()
    {
		if ( Loader == null ) return;

        if ( IsSuspend ) return;

        if( FileIoCnt > FILE_IO_MAX ) return;

        // Handles at most 20 entries per frame; _Load returns true for a skipped local file and
        // false after queueing a download, so a frame can skip many files but queues at most one
        // download.
        for( int i = 0; i < 20 && LoadIdx < LoadOrderCnt; i++ ) {
            bool result = _Load(LoadFiles[LoadIdx], LoadFlags[LoadIdx]);
            LoadIdx++;
            if( result == false ) break;
		}
		// Completion needs every entry dispatched and the loader's Count at zero.
		if ( LoadIdx < LoadOrderCnt ) return;
		
		//残数を確認
		if ( Loader.Count() > 0 ) return;

        //コールバック
        if(LoadEndCallback != null) {
            LoadEndCallback(this);
        }
		Loader.Clear();	Loader = null;
        Misc.GC();
	}
	
    //フォルダに同じファイルがあればStreamingAssetsからロードしない
	bool _Load(string name, int ld_flg) {
        // Flag 2 always downloads; other flags skip the download when the name contains .unity3d
        // and that file already exists, and count it as loaded.
        if( ld_flg != 2 ) {
            string path = Dynolib.GetDocumentPath ();
            path = path + "/" + name;
            if(name.LastIndexOf(".unity3d") >= 0 && File.Exists(path) ) {
                LoadedCnt++;
                return true;
            }
        }

        var tag = new Dictionary<string, string> ();
        tag["name"] = name;
        // The version goes in as a query, e.g. res_ver 1.5 gives name?ver=1.5.
        Loader.Load(
            Const.HOUND_RESOURCE_DIR + "/" + name + "?ver=" + SaveVersion
            , _OnLoaded
            , tag
        );
        return false;
	}
	void _OnLoaded(WWW www, object inf) {
		Dictionary<string, string> tag;
		string	name;
		tag = (Dictionary<string, string>)inf;
		name = tag["name"];
		
		// Failures still count as loaded, so LoadedCnt can reach the total and IsEnd can succeed.
		if ( www == null || www.error != null ) {
			LoadedCnt++;
            ErrorFiles.Add(name);
			return;
		}
		
		string path = Dynolib.GetDocumentPath ();
        byte[] buf = www.bytes;
        _OnLoadedSub(buf, name, path);
	}

    void _OnLoadedSub(byte[] buf,  string name, string path)
    {
        LoadedCnt++;
        FileIoCnt++;
        try
        {
            // A name without a / gives -1 here, so Substring throws and the file is recorded as an
            // error.
            int pp = name.LastIndexOf("/");
            string folder = path + name.Substring(0, pp);
            Directory.CreateDirectory(folder);
            // Writes to a .wk file first and only then replaces the target, so a failed write
            // leaves any earlier file in place.
            using( FileStream fs = new FileStream(path + name + ".wk", FileMode.Create) )
            using(var bw = new BinaryWriter(fs)) {
				bw.Write(buf);
			}
			if ( File.Exists(path + name) ) {
	            File.Delete(path + name);
			}
            File.Move(path + name + ".wk", path + name);
		}
        catch(Exception e) {
            ErrorFiles.Add(name);
			Debug.LogError(""+e);
		}
        FileIoCnt--;
	}

    public void AddLoadFile(string fl, int ld_flg) {
        if(LoadFiles == null){
            LoadFiles = new List<string>();
            LoadFlags = new List<int>();
            LoadOrderCnt = 0;
            DuplChk = new Dictionary<string, int>();
        }

        // Duplicates are ignored, so the first flag given for a name is kept.
        if(DuplChk.ContainsKey(fl)){
            return;
        }

        DuplChk[fl] = ld_flg;
        LoadFiles.Add(fl);
        LoadFlags.Add(ld_flg);
		LoadOrderCnt = LoadFiles.Count;
    }

    public void LoadStart(int para_max, float res_ver) {
        LoadStart(para_max, res_ver, null);
    }
    public void LoadStart(int para_max, float res_ver, Action<ResLoaderComponent> callback) {
        if(Loader != null) return;
        IsSuspend = false;
		LoadIdx = 0;
		LoadedCnt = 0;
        ErrorFiles = new List<string>();
        DuplChk = null;

        SaveVersion = "" + res_ver;
        LoadParaMax = para_max;
        LoadEndCallback = callback;
		
		Loader = new WWWParallels(this, LoadParaMax);
	}
	
    public void Resume() {
        Debug.Log("Resume");
        IsSuspend = false;
		if(Loader!=null) Loader.Resume();
	}
	
    public void Suspend() {
        Debug.Log("Suspend");
        IsSuspend = true;
		if(Loader!=null) Loader.Suspend();
	}

    public int GetTotalCnt() {
        return LoadOrderCnt;
    }
    public int GetLoadedCnt() {
        return LoadedCnt;
    }
    public int GetIoCnt() {
        return FileIoCnt;
    }
    public List<string> GetErrorFiles() {
        return ErrorFiles;
    }

    public bool IsError() {
        if(ErrorFiles!=null && ErrorFiles.Count>0) return true;
        return false;
    }
	
    public bool IsEnd() {
        // True once the loader has been dropped, by Update's completion step or by Clear, and the
        // loaded count has reached the total.
        if((LoadedCnt >= LoadOrderCnt) && Loader==null) return true;
        return false;
	}

    public void Clear() {
        SaveVersion = null;
        LoadEndCallback = null;
        Loader = null;
        DuplChk = null;
        LoadFiles = null;
        LoadFlags = null;
        ErrorFiles = null;
	}
	
    public void DestroySelf() {
        UnityEngine.Object.Destroy(this);
    }
}
