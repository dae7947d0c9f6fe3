/*
 * Opens external pages: the Android market listing for AndroidBundleID, after logging an analytics
 * event, or the serialized WebsiteUrl.
 */
using UnityEngine;
using UnityEngine.Analytics;
using VelteNor;

public class OpenAppstoreURL : MonoBehaviour {

    [SerializeField]
    private string AppStoreID;
    public string AndroidBundleID;

    [SerializeField]
    private string WebsiteUrl;

    public void Open()
    {
        // The bundle id is part of the event name, so each target app is logged as its own event.
        Analytics.CustomEvent("Going to App Store: " + AndroidBundleID);
        Application.OpenURL("market://details?id=" + AndroidBundleID);
    }

    public void OpenWebsite()
    {
        Application.OpenURL(WebsiteUrl);
    }
}
