/*
 * Drives the game's purchase, ad, offer, notification, attribution, leaderboard, Facebook and
 * rating code through scene 0, then checks the UI, PlayerPrefs and the calls recorded by the
 * service classes. Each test starts from SceneTest's fresh scene and sets prefs or store state. It
 * then reloads, presses buttons or plays a round, and reads the results back. In the purchase
 * tests, a press made before AppStore.ApproveNext names the product ends in "Purchase Failed", so
 * each of those tests checks both outcomes.
 */
using System;
using System.Linq;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using VelteNor;
using Xunit;
using static Program;

public class ServiceTests : SceneTest
{
    static UIHandler UI => UIHandler.instance;
    /// <summary>
    /// Seconds since the Unix epoch in UTC, the unit the FPPTime pref is compared in here.
    /// </summary>
    static int Now() => (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
    /// <summary>
    /// A local time the given number of days away, stored with ToBinary as a decimal string; the
    /// notification test reads it back with DateTime.FromBinary(long.Parse).
    /// </summary>
    static string Soon(int days) => DateTime.Now.AddDays(days).ToBinary().ToString();

    /// <summary>
    /// Matches the text exactly, since the success messages differ in case and punctuation from
    /// product to product.
    /// </summary>
    static void Popup(string message)
    {
        UIPopup p = Find<UIPopup>();
        Assert.True(p.panel.activeSelf);
        Assert.Equal(message, p.messageText.text);
    }

    [Fact]
    public void RemoveAdsFailsUnpaidAndHidesButtonAndBannerWhenPaid()
    {
        Press("NoAds");
        Popup("Purchase Failed");
        Assert.True(Find<NoAds>().gameObject.activeSelf && !AdNetwork.BannerHidden && PlayerPrefs.GetInt("noAds") == 0);
        AppStore.ApproveNext("remove_ads");
        Press("NoAds");
        Popup("Purchase Successful!");
        Assert.True(!Find<NoAds>().gameObject.activeSelf && AdNetwork.BannerHidden && PlayerPrefs.GetInt("noAds") == 1);
        // After a reload the button stays hidden, which shows it is restored from the saved noAds
        // pref and not only from the change made in the scene.
        Reload();
        Assert.False(Find<NoAds>().gameObject.activeSelf);
    }

    [Fact]
    public void FirstPurchasePackageShowsPriceAndTimerAndUnlocksWhenPaid()
    {
        AppStore.List("first_purchase_package", "$4.99");
        // Three rounds played is the round on which the offer pops, and this reload stamps FPPTime
        // with the current time.
        PlayerPrefs.SetInt("RoundsPlayed", 3);
        Reload();
        Assert.InRange(Now() - PlayerPrefs.GetInt("FPPTime"), 0, 2);
        // The timer shows 48 hours less the 0 to 2 seconds allowed above, so 48:00:00, 47:59:59 or
        // 47:59:58.
        Assert.Matches("^(48:00:00|47:59:5[89])$", Find<Text>("Timer").text);
        Assert.Equal("$4.99", Find<Button>("Buy").GetComponentInChildren<Text>().text);
        Press("Buy");
        Popup("Purchase Failed");
        Assert.True(PlayerPrefs.GetInt("HasFPP") == 0 && !SkinManager.unlockedCharacters.Contains("Dragons") && UI.FPP_SOR_Button.activeSelf);
        AppStore.ApproveNext("first_purchase_package");
        Press("Buy");
        Popup("Purchase successful!");
        Assert.True(PlayerPrefs.GetInt("HasFPP") == 1 && PlayerPrefs.GetInt("FPPTime") == 1 && SkinManager.unlockedCharacters.Contains("Dragons") && !UI.FPP_SOR_Button.activeSelf);
    }

    [Theory, InlineData(3725, true), InlineData(-90, false)]
    public void OfferTimerCountsDownAndHidesOnceOver(int secondsLeft, bool shown)
    {
        // Places the offer start so that secondsLeft remain of its 48 hours. With 3725 the timer
        // reads 01:02:05, and the regex allows two seconds of drift; with -90 the offer ended 90 s
        // ago, so the popup stays hidden and the timer is empty.
        PlayerPrefs.SetInt("FPPTime", Now() - 48 * 3600 + secondsLeft);
        Press("FPPButton");
        Assert.Equal(shown, UI.FPPPopup.activeSelf);
        Assert.Matches(shown ? "^01:02:0[345]$" : "^$", Find<Text>("Timer").text);
    }

    [Theory, InlineData(3, true, false), InlineData(5, false, true), InlineData(6, false, false)]
    public void StartPopsOfferAndRatingOnlyOnTheirRoundOnce(int rounds, bool offer, bool rate)
    {
        PlayerPrefs.SetInt("RoundsPlayed", rounds);
        Reload();
        // The offer pops at 3 rounds and the rating prompt at 5; the second reload shows that
        // neither pops again.
        Assert.Equal((offer, rate), (UI.FPPPopup.activeSelf, UI.rateMePopup.activeSelf));
        Reload();
        Assert.False(UI.FPPPopup.activeSelf || UI.rateMePopup.activeSelf);
    }

    [Fact]
    public void TimeSkipFailsUnpaidAndEndsTheChristmasWaitWhenPaid()
    {
        AppStore.List("challenge_mode_unlock", "$0.99");
        UI.AdventUI.SetActive(true);
        PlayerPrefs.SetString("ChristmasUnlock", Soon(1));
        NotificationManager.ScheduleChristmasNotif();
        UI.AdventSkipUI.SetActive(true);
        Assert.Equal("$0.99", Find<Text>("Price").text);
        Animator level = Find<Animator>("Level2");
        // The state is blanked so that the closing "Idle" check proves the paid skip set it.
        level.currentState = "";
        Press("Skip");
        Popup("Purchase Failed");
        Assert.True(PlayerPrefs.HasKey("ChristmasUnlock") && NotificationService.scheduled.Count == 1 && !UI.AdventUnlockPopup.activeSelf);
        AppStore.ApproveNext("challenge_mode_unlock");
        Press("Skip");
        Popup("Purchase successful");
        Assert.True(!PlayerPrefs.HasKey("ChristmasUnlock") && NotificationService.scheduled.Count == 0 && UI.AdventUnlockPopup.activeSelf);
        Assert.Contains("UI_Xmas_Alert", AudioController.played);
        Assert.Equal("Idle", level.currentState);
    }

    [Theory, InlineData(4, 1), InlineData(5, 0)]
    public void RoundEndReportsMilestoneToAttribution(int rounds, int reported)
    {
        // From 4 rounds, the round played ends at 5 and reports "rounds_played_5" once. From 5, it
        // ends at 6 and reports nothing, because Enumerable.Repeat with count 0 is empty.
        PlayerPrefs.SetInt("RoundsPlayed", rounds);
        Reload();
        PlayRound(_ => { });
        Assert.Equal(rounds + 1, GameController.totalRoundsPlayed);
        Assert.Equal(Enumerable.Repeat("rounds_played_" + (rounds + 1), reported), AttributionService.events);
    }

    [Theory, InlineData(-1), InlineData(1)]
    public void ChristmasNotificationScheduledAndCancelledByStartOncePassed(int days)
    {
        Assert.Equal("Game Notifications", NotificationService.channels["default"]);
        // With -1 the unlock time has passed, so the Start run by Reload deletes the pref and
        // cancels the notification. With 1, both are kept.
        string at = Soon(days);
        PlayerPrefs.SetString("ChristmasUnlock", at);
        NotificationManager.ScheduleChristmasNotif();
        NotificationService.Notification n = Assert.Single(NotificationService.scheduled);
        Assert.Equal(DateTime.FromBinary(long.Parse(at)), n.fireTime);
        Assert.True(n.header.Contains("Christmas") && n.body.Contains("Christmas"));
        Reload();
        Assert.Equal(days > 0, PlayerPrefs.HasKey("ChristmasUnlock"));
        Assert.Equal(days > 0 ? 1 : 0, NotificationService.scheduled.Count);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void LeaderboardShownOnlyWhenSignedIn(bool refuse)
    {
        PlayGamesPlatform.refuseSignIn = refuse;
        // Clearing init lets the next Start sign in again under the chosen refuse setting.
        SetStatic(typeof(GameCenterHandler), "init", false);
        Reload();
        Press("Leaderboard");
        Assert.Equal(refuse ? null : "YOUR_LEADERBOARD_ID", PlayGamesPlatform.shownLeaderboard);
    }

    [Fact]
    public void FacebookInitialisedAndActivatedAgainOnResume()
    {
        Assert.True(FB.IsInitialized);
        Assert.Equal(1, FB.activations);
        FacebookManager fb = Find<FacebookManager>();
        // Pausing does not activate Facebook again; resuming does, and the reloaded scene adds one
        // more activation.
        fb.SendMessage("OnApplicationPause", true);
        Assert.Equal(1, FB.activations);
        fb.SendMessage("OnApplicationPause", false);
        Assert.Equal(2, FB.activations);
        Reload();
        Assert.Equal(3, FB.activations);
    }

    [Fact]
    public void StorePageOpensAddressWithEventAndWebsite()
    {
        OpenAppstoreURL store = Find<OpenAppstoreURL>();
        store.Open();
        Assert.Equal("market://details?id=com.example.ropegame", Application.lastURL);
        Assert.Equal("Going to App Store: com.example.ropegame", Analytics.events.Last().name);
        store.OpenWebsite();
        Assert.Equal("https://example.com", Application.lastURL);
    }

    [Fact]
    public void RatingPromptOnlyAtOneUnlockAndOnce()
    {
        // The rating prompt shows only when TotalUnlocks is exactly 1, and only once: calls at 0
        // and 2 show nothing, and two calls at 1 show it a single time.
        OpenRateMe rate = Find<OpenRateMe>();
        foreach (int unlocks in new[] { 0, 2 })
        {
            PlayerPrefs.SetInt("TotalUnlocks", unlocks);
            rate.OpenRate();
        }
        Assert.Equal(0, RateMe.shown);
        PlayerPrefs.SetInt("TotalUnlocks", 1);
        rate.OpenRate();
        rate.OpenRate();
        Assert.Equal(1, RateMe.shown);
    }
}
