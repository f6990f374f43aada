/*
 * Lets a button press fetch the bundle for url and version from AssetBundleManager, downloading it
 * in a coroutine if missing, then puts its main asset on the renderer's material as a texture;
 * disabling the component unloads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class _AssetBundle : MonoBehaviour
{
    public string url;
    public int version;

    private AssetBundle assetBundle;
    public int MainThreadID = -1;

    private void Start()
    {
        var dic = new Dictionary<string, object>()
        {
            {"one", 1},
            {"two", 2},
            {"three", 3},
            {"four", 4},
        };
        var subDic = new Dictionary<string, object>()
        {
            {"eleven", 11},
            {"twelve", 12},
        };
        dic.Add("factor", subDic);
        Debug.Log(dic.GetInt("factor.eleven"));
    }

    private void OnGUI()
    {
        if (GUILayout.Button("Download bundle"))
        {
            assetBundle = AssetBundleManager.GetAssetBundle(url, version);
            // Unity's bool conversion treats a missing bundle as false, so a download starts only
            // when nothing is loaded yet.
            if (!assetBundle)
            {
                StartCoroutine(DownloadAB());
            }
        }
    }

    private IEnumerator DownloadAB()
    {
        AssetBundleManager.DownloadAssetBundle(url, version);
        // Waits for the manager's wait coroutine before reading the bundle back.
        yield return StartCoroutine(AssetBundleManager.WaitRoutine());
        assetBundle = AssetBundleManager.GetAssetBundle(url, version);
        Debug.Log(assetBundle.mainAsset);
        renderer.material.mainTexture = assetBundle.mainAsset as Texture;
    }

    private void OnDisable()
    {
        // Releases this url and version from the manager.
        AssetBundleManager.Unload(url, version);
    }

}
