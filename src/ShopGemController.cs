using UnityEngine;

public class ShopGemController : MonoBehaviour {

    public GameObject ShopGemNum;
    public GameObject ShopGemTxt;
    public GameObject ShopGemNum2;
    public GameObject ShopGemTxt2;
    public GameObject ShopGemPrice;

    public GameObject PriceTitleTxt;
    public GameObject RewardGemTxt;
    public GameObject RewardTxt;

    public GameObject GemWindow;


    /// <summary>
    /// Shows the base gem count, the bonus gem count and the price. A count or price of zero or
    /// less switches the panel to its reward layout. The bonus branch shows its objects for a
    /// positive bonus and hides them otherwise.
    /// </summary>
    public void Set(int gem1, int gem2, int price) {

        if (gem1 > 0) {
            ShopGemNum.SetActive(true);
            ShopGemTxt.SetActive(true);
            RewardGemTxt.SetActive(false);
            ShopGemNum.GetComponent<TextMesh>().text = "" + gem1;
        } else {
            ShopGemNum.SetActive(false);
            ShopGemTxt.SetActive(false);
            RewardGemTxt.SetActive(true);
        }

        if (gem2 > 0) {
            ShopGemNum2.SetActive(true);
            ShopGemTxt2.SetActive(true);
            ShopGemNum2.GetComponent<TextMesh>().text = "+" + gem2;
        } else {
            ShopGemNum2.SetActive(false);
            ShopGemTxt2.SetActive(false);
        }

        // A price of zero or less shows the reward caption and a plain "0" instead of the price
        // title.
        if (price > 0) {
            ShopGemPrice.GetComponent<TextMesh>().text = "" + price;

            PriceTitleTxt.SetActive(true);
            RewardTxt.SetActive(false);
        } else {
            PriceTitleTxt.SetActive(false);
            RewardTxt.SetActive(true);
            ShopGemPrice.GetComponent<TextMesh>().text = "0";
        }
    }

    public void Play(string anime) {
        GemWindow.animation.Play(anime);
    }
}
