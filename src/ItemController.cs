/*
 * Shows an item image with its count, loading the image asynchronously once the object is active.
 * Update retries the load for an item ID stored while the object was inactive.
 */
using UnityEngine;

public class ItemController : MonoBehaviour
{
    public GameObject ItemImage;
    public GameObject ItemTextNum;
    public int ItemId = -1;
    public int ItemNum;

    public void Clear()
    {
        ItemImage.SetActive(false);
        ItemTextNum.SetActive(false);
    }

    public void Set(int itemID,int itemNum)
    {
        ItemId = itemID;
        ItemNum = itemNum;
        if (!gameObject.activeSelf) return;
        if (itemID >= 100000)
        {
            SetItemTexture();
        }
    }

    void Update()
    {
        if (!gameObject.activeSelf) return;
        if (ItemId >= 100000)
        {
            SetItemTexture();
            // Resetting to -1 stops repeated loads. The filename was already read from ItemId
            // inside SetItemTexture, so the pending load is unaffected. A Set on an active object
            // loads once there and again here on the next frame.
            ItemId = -1;
        }
    }

    private void SetItemTexture()
    {
        // Both parts stay hidden until the callback supplies the texture. ItemNum is read inside
        // the callback, so the count shown is its value when the load completes.
        ItemImage.SetActive(false);
        ItemTextNum.SetActive(false);

        string filename = ItemMaster.GetFileName(ItemId);

        AssetBundleManager.LoadLocalAsset(filename, false, (asset, url) =>
        {
            ItemImage.renderer.material.mainTexture = asset as Texture2D;
            ItemTextNum.GetComponent<TextMesh>().text = "" + ItemNum;
            ItemImage.SetActive(true);
            ItemTextNum.SetActive(true);
        });
        
    }
}
