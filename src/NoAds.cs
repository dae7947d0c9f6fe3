/*
 * Sells the remove_ads non-consumable through IAPManager. A successful purchase saves a noAds flag
 * in PlayerPrefs and hides this object and the banner ad, and a saved flag hides the object
 * whenever it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class NoAds : MonoBehaviour {

    void OnEnable()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so the object stays visible until a
        // purchase has been saved.
        if (PlayerPrefs.GetInt("noAds") == 1)
        {
            gameObject.SetActive(false);
        }
    }

    public void NoAdsPurchase()
    {
        IAPManager.BuyNonConsumable("remove_ads", NoAdsSucess, NoAdsFailed);
    }

    private void NoAdsSucess(string _message)
    {
        UIPopup.DisplayTextSingleButton("Purchase Successful!", "Okay", null);
        PlayerPrefs.SetInt("noAds", 1);
        PlayerPrefs.Save();
        gameObject.SetActive(false);
        AdManager.HideBanner();
    }

    private void NoAdsFailed(string _message)
    {
        UIPopup.DisplayTextSingleButton("Purchase Failed", "Okay", null);
    }
}
