/*
 * Shows a card or item icon with a frame texture on two child objects. Set routes by ID. Values of
 * 100000 and above go to SetItemTexture, which loads the item's image and uses the normal frame.
 * Lower values go to SetTexture, which loads the card's icon and picks a frame by rarity. Image
 * loads finish later, in callbacks passed to AssetBundleManager.
 */
using UnityEngine;

public class IconImageController : MonoBehaviour
{
    public GameObject IconImage;
    public GameObject IconFrameImage;
    public Texture IconFrameBronze;
    public Texture IconFrameSilver;
    public Texture IconFrameGold;
    public Texture IconFramePlatinum;
    public Texture IconFrameSuper;
    public Texture IconFrameSSuper;
    public Texture IconFrameNormal;
    public GameObject IconParts;

    private void Clear()
    {
        IconImage.SetActive(false);
        IconFrameImage.SetActive(false);
    }

    public void Set(int card_id)
    {
        // IconParts is hidden before the active check, so it is hidden even when the call returns
        // early on an inactive object.
        if (IconParts)
        {
            IconParts.SetActive(false);
        }
        if (!gameObject.activeSelf) return;
        if (card_id >= 100000)
        {
            SetItemTexture(card_id);            
        }
        else
        {
            SetTexture(card_id);            
        }
    }

    /// <summary>
    /// Runs Set and then destroys IconParts. Later Set calls still pass the IconParts check,
    /// because Unity's bool test on a destroyed object is false.
    /// </summary>
    public void SetDestoryIcon(int card_id)
    {
        Set(card_id);
        Destroy(IconParts);
    }

    public void SetItemTexture(int cardID)
    {
        if (IconParts)
        {
            IconParts.SetActive(false);
        }
        string filename = ItemMaster.GetFileName(cardID);

        AssetBundleManager.LoadLocalAsset(filename, false, (asset, url) =>
        {
            IconImage.renderer.material.mainTexture = asset as Texture2D;
            // The normal frame is applied inside the callback, so it appears at the same moment as
            // the item image.
            IconFrameImage.renderer.material.mainTexture = IconFrameNormal;
        });
    }

    public void SetTexture(int cardID)
    {
        string filename = CardMaster.GetIcon(cardID);
        int rare = CardMaster.GetRare(cardID);

        AssetBundleManager.LoadLocalAsset(filename, false, (asset, url) =>
        {
            IconImage.renderer.material.mainTexture = asset as Texture2D;
        });
        // The frame is set right away, while the icon image arrives later through the callback
        // above. A rarity outside 0 to 5 leaves the previous frame texture in place.
        switch (rare)
        {
                case 0:
                {
                    IconFrameImage.renderer.material.mainTexture = IconFrameBronze;
                    break;
                }
                case 1:
                {
                    IconFrameImage.renderer.material.mainTexture = IconFrameSilver;
                    break;
                }
                case 2:
                {
                    IconFrameImage.renderer.material.mainTexture = IconFrameGold;
                    break;
                }
                case 3:
                {
                    IconFrameImage.renderer.material.mainTexture = IconFramePlatinum;
                    break;
                }
                case 4:
                {
                    IconFrameImage.renderer.material.mainTexture = IconFrameSuper;
                    break;
                }
                case 5:
                {
                    IconFrameImage.renderer.material.mainTexture = IconFrameSSuper;
                    break;
                }
        }
    }
   
}
