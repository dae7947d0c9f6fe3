/*
 * Shows the RateMe prompt once, the first time OpenRate runs while TotalUnlocks is exactly 1.
 */
using UnityEngine;
using VelteNor;

public class OpenRateMe : MonoBehaviour
{
    public void OpenRate()
    {
        if (PlayerPrefs.GetInt("TotalUnlocks") == 1 && PlayerPrefs.GetInt("RateMeShown") != 1)
        {
            RateMe.ShowRateMe();
            // Saving this flag keeps the prompt from returning in later sessions, even while
            // TotalUnlocks stays 1.
            PlayerPrefs.SetInt("RateMeShown", 1);
            PlayerPrefs.Save();
        }
    }
}
