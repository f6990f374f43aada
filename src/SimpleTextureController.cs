/*
 * Loads a local asset by path and, once it arrives, uses it as this object's main texture; a
 * non-texture asset gives null.
 */
using UnityEngine;

public class SimpleTextureController : MonoBehaviour {
    public void SetTexture(string asset_path) {
        AssetBundleManager.LoadLocalAsset(asset_path, false, (asset, url) => {
            gameObject.renderer.material.mainTexture = asset as Texture2D;
        });
    }
}
