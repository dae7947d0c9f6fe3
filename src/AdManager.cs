using System;
using UnityEngine;

/// <summary>
/// The game's side of the ad network: starts it on first use and turns the way each ad ends into
/// the caller's callbacks.
/// </summary>
public static class AdManager
{
    static bool StartNetwork()
    {
        if (!AdNetwork.Initialized)
            AdNetwork.Start();
        return AdNetwork.Initialized;
    }

    public static bool HZInitialized()
    {
        return StartNetwork();
    }

    public static bool IncentivizedAdAvaialable()
    {
        return StartNetwork() && AdNetwork.IsAvailable(AdKind.Incentivized);
    }

    // Bought ad removal ("noAds", see NoAds) stops the interstitials.
    public static bool InterstitialAdAvailable()
    {
        return StartNetwork() && PlayerPrefs.GetInt("noAds") != 1 && AdNetwork.IsAvailable(AdKind.Interstitial);
    }

    // A closed or skipped video gives no reward.
    public static void ShowVideoAd(Action watched, Action failedToLoad, Action skipped)
    {
        StartNetwork();
        AdNetwork.Show(AdKind.Incentivized, result =>
        {
            if (result == AdResult.Watched)
                watched();
            else if (result == AdResult.FailedToLoad)
                failedToLoad();
            else
                skipped();
        });
    }

    public static void ShowIntersitialAd(Action closed, Action failed)
    {
        StartNetwork();
        AdNetwork.Show(AdKind.Interstitial, result =>
        {
            if (result == AdResult.FailedToLoad)
                failed();
            else
                closed();
        });
    }

    public static void HideBanner()
    {
        StartNetwork();
        AdNetwork.HideBanner();
    }
}
