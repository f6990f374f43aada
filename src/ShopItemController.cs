/*
 * Drives a shop item panel: Set records the item id, shows its icon inside ItemWindow and fills
 * the name and price texts; Play runs a named animation on ItemWindow. The icon is built once and
 * reused until Clear drops it.
 */
using UnityEngine;

public class ShopItemController : MonoBehaviour {

    public GameObject ShopItemName;
    public GameObject ShopItemPrice;
    public GameObject ShopItemIcon;
    public GameObject ItemWindow;

    public ItemIcon iconItem=null;
    public int ItemId = -1;


    public void Clear() {
        this.iconItem = null;
        this.ShopItemIcon.SetActive(false);
    }
    public void Set(int item_id, int price) {

        this.ItemId = item_id;
        // Only on the first Set after construction or Clear: the icon is parented, scaled and
        // positioned, and the Normal_item child is hidden; later calls just swap the item.
        if (this.iconItem == null) {
            this.iconItem = new ItemIcon(item_id);
            this.iconItem.serParent(ItemWindow);
            this.iconItem.setScale(new Vector3(0.4f,0.4f,1.0f));
            this.iconItem.setPos(new Vector3(64,6,0.2f));

            ItemWindow.transform.Find("Normal_item").gameObject.SetActive(false);

        }
        this.iconItem.setItem(item_id);

        // Ids from 100000 up are named by ItemMaster and lower ids by CardMaster: 100005 uses
        // ItemMaster, 42 uses CardMaster.
        if (this.ItemId >= 100000) {
            ShopItemName.GetComponent<TextMesh>().text = ItemMaster.GetName(ItemId);
        }else{
            ShopItemName.GetComponent<TextMesh>().text = CardMaster.GetName(ItemId);
        }
        ShopItemPrice.GetComponent<TextMesh>().text = "" + price;
    }

    public void Play(string anime) {
        ItemWindow.animation.Play(anime);
    }

    void Update() {
        // ItemId keeps the value from Set only until the next Update resets it to -1.
        if (ItemId >= 0) {
            ItemId = -1;
        }
    }

    void SetTexture() {
        Debug.Log("ITEM_ID:" + ItemId);
        // The icon stays hidden until the asynchronous load callback assigns the texture.
        ShopItemIcon.SetActive(false);
        string path = ItemMaster.GetFileName(ItemId);
        AssetBundleManager.LoadLocalAsset(path, false, (asset, url) => {
            ShopItemIcon.renderer.material.mainTexture = asset as Texture2D;
            ShopItemIcon.SetActive(true);
        });
    }
}
