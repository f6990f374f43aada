/*
 * Loads a texture asset by path and puts it on a given object's material; FinishFlag is false from
 * Set until the load callback has applied the texture, so callers can poll it.
 */
using UnityEngine;

public class ImageLoadComponent : MonoBehaviour {

	private GameObject ImageSetObject;
	private string FilePath;
	public bool FinishFlag;
	
	public void Set(GameObject _setObject, string _filePath){
		FinishFlag = false;
		ImageSetObject = _setObject;
		FilePath = _filePath;
		SetTexture();
	}
	
	private void SetTexture(){
		AssetBundleManager.LoadLocalAsset(FilePath, false, (asset, url) => {
			ImageSetObject.renderer.material.mainTexture = asset as Texture2D;
			FinishFlag = true;
		}
    );				
	}

}
