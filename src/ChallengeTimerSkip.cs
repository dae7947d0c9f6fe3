/*
 * Sells the consumable "challenge_mode_unlock". On success it cancels the Christmas notification,
 * deletes the ChristmasUnlock pref, shows the unlock popup and a confirmation, and refreshes every
 * EnterChallengeLevel button; on failure it shows a failure popup. The price label is refreshed
 * each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeTimerSkip : MonoBehaviour
{
    [SerializeField]
    private Text price;

    public void PurchaseTimeSkip()
    {
        IAPManager.BuyConsumable("challenge_mode_unlock", PurchaseSucessful, PurchaseFailed);
    }

    private void PurchaseSucessful(string _message)
    {
        NotificationManager.CancelChristmasNotif();

        PlayerPrefs.DeleteKey("ChristmasUnlock");
        UIHandler.instance.AdventUnlockPopup.SetActive(true);
        AudioController.Play("UI_Xmas_Alert");
        UIPopup.DisplayTextSingleButton("Purchase successful", "Okay", null);

        // Each level button re-evaluates its state after the pref key is removed.
        EnterChallengeLevel[] levelButtons = FindObjectsOfType<EnterChallengeLevel>();
        foreach (var button in levelButtons)
        {
            button.RefreshButtonStates();
        }
    }

    private void PurchaseFailed(string _message)
    {
        UIPopup.DisplayTextSingleButton("Purchase Failed", "Okay", null);
    }

    private void OnEnable()
    {
        price.text = IAPManager.GetCostText("challenge_mode_unlock");
    }
}
