/*
 * Sets up the first-purchase offer each time it is shown. It records the first showing as Unix
 * seconds in "FPPTime", the start that FPPTimer counts from. It also wires the purchase button to
 * a non-consumable IAP and shows its price. A successful purchase marks the offer bought and
 * unlocks the Dragons characters.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPPUI : MonoBehaviour
{
    public static int FPPStartTime = 0;

    [SerializeField]
    private Button purchaseButton;

    private void OnEnable()
    {
        FPPStartTime = PlayerPrefs.GetInt("FPPTime");
        // Zero means the offer was never shown, so the start time is written once and later
        // showings keep counting from it.
        if (FPPStartTime == 0)
        {
            FPPStartTime = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1).ToUniversalTime()).TotalSeconds;
            PlayerPrefs.SetInt("FPPTime", FPPStartTime);
            PlayerPrefs.Save();
        }

        purchaseButton.onClick.RemoveAllListeners();
        purchaseButton.onClick.AddListener(
            () => { IAPManager.BuyNonConsumable("first_purchase_package", PurchaseSucess, PurchaseFailed); });

        purchaseButton.GetComponentInChildren<Text>().text = IAPManager.GetCostText("first_purchase_package");
    }

    private void PurchaseSucess(string _message)
    {
        // GameController.Start offers the package only while "FPPTime" is 0, so the value 1 keeps
        // it from popping up again.
        PlayerPrefs.SetInt("FPPTime", 1); //if FPPTime == 1 then it will NEVER show the ad again.
        PlayerPrefs.SetInt("HasFPP", 1);

        SkinManager.UnlockChar("Dragons");
        UIHandler.instance.FPP_SOR_Button.SetActive(false);

        PlayerPrefs.Save();

        UIPopup.DisplayTextSingleButton("Purchase successful!", "Okay");
    }

    private void PurchaseFailed(string _message)
    {
        UIPopup.DisplayTextSingleButton("Purchase Failed", "Okay");
    }
 
}
