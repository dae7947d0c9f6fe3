/*
 * Initializes the Facebook SDK if needed and logs an app activation at startup and on each resume,
 * skipping activation while the SDK is not initialized.
 */
using UnityEngine;
using Facebook.Unity;
public class FacebookManager : MonoBehaviour
{
    void Awake()
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(OnInitComplete, null);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void OnInitComplete()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.LogError("Facebook failed to load");
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // A resume arrives with pauseStatus false.
        if (!pauseStatus && FB.IsInitialized)
        {
            FB.ActivateApp();
        }
    }
}
