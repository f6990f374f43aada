using UnityEngine;

/// <summary>
/// キャラクター以外の画像を読み込む場合に使います。
/// /// </summary>
public class CSLoadTexture : MonoBehaviour{
	/// <summary>
	/// 読み込み終了しているかどうか
	/// </summary>
	public bool	LoadFinish;
	/// <summary>
	/// 呼び出すだけで読み込みスタート
	/// </summary>
	/// <param name="_path">_path.</param>
    public void Set(string _path)
    {	/// <summary>
		/// 引数にパスを指定して、読み込みを開始してください。
		/// /// </summary>
		LoadFinish = false;
        // AssetBundleから画像データを読み込む
        AssetBundleManager.LoadLocalAsset(
            _path, 
            false, 
            (asset, url) => {
                // 非同期で読み込まれた画像を自分に設定する
                gameObject.renderer.material.mainTexture = asset as Texture2D;
				// Set to true only in the callback, so a load that never calls back leaves this
				// false.
				LoadFinish = true;
            });
    }
}
