using UnityEngine;
/// <summary>
/// 今後いつか、つかったりつかわなかったりするシステムクラス。
/// システムっぽくなかったので、ここに書いていきます。
/// </summary>
public static class CSystem {
    /// <summary>
    /// セーブファイルを保管するパスを取得。
    /// </summary>
    /// <returns></returns>
    public static string getPath()
    {
        // Drops the last 14 characters of the data path and appends the cache folder; a data path
        // shorter than 14 characters makes Substring throw.
        string path = Application.dataPath.Substring(0, Application.dataPath.Length - 14) + "Library/Caches/";
        return path;
    }
}
