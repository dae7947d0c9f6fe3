/*
 * Scene tests for a round and the systems around it. They cover state and score through a round,
 * camera follow, shake and view checks, spawning and removing platforms, falling and tilting
 * platforms, the high-score flag and HUD, saved coins, interstitial pacing, pause, and the
 * ChangeValue settings control. Follow and Hop drive the players through Program helpers.
 * DieShowsAd sets the ad-pacing fields, loads an interstitial and calls Die; every ad test reads
 * whether an ad was shown from whether that loaded ad was used up.
 */
using MoreMountains.NiceVibrations;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Program;

public class RoundTests : SceneTest
{
    // Play, the first touch, then the players put at x for the camera to follow.
    static void Follow(float x)
    {
        Press("Play");
        Jump(0);
        // Player 2 stands 1.2 to the right, and the tests expect the camera at x + 1.2: 11.2 for x
        // = 10 and 9.2 for x = 8.
        Players[0].transform.position = new Vector3(x, 1, 0);
        Players[1].transform.position = new Vector3(x + 1.2f, 1, 0);
        Engine.Frames(10);
    }

    static void Hop(PlayerObject player, GroundScorer ground)
    {
        Jump(0);
        Land(player, ground);
    }

    // Ends the round through GameController.Die with an interstitial loaded; true when it was shown.
    static bool DieShowsAd(bool shortGamesAdOffsets = false, int ratio = 3, int score = 0)
    {
        // The fields and score are set before every death. HZInitialized readies the ad manager,
        // and an interstitial still available two frames later means none was shown.
        GameController.instance.shortGamesAdOffsets = shortGamesAdOffsets;
        GameController.instance.shortGameDeathRatio = ratio;
        PlayerController.instance.score = score;
        AdManager.HZInitialized();
        AdNetwork.Load(AdKind.Interstitial, AdResult.Closed);
        GameController.instance.Die();
        Engine.Frames(2);
        return !AdNetwork.IsAvailable(AdKind.Interstitial);
    }

    [Fact]
    public void ARoundRunsFromPlayToTheTapThatEndsIt()
    {
        PlayerController first = PlayerController.instance;
        var steps = new List<string>();
        // PlayRound calls the lambda at each step, and each call records one line of state.
        PlayRound(_ => steps.Add(GameController.currentState + " " + PlayerController.instance.score + " " + Players[1].myTurn + " "
            + Players[0].transform.position.x.ToString("0.0") + " " + Players[1].characterArt.activeSelf + " " + UIHandler.instance.endOfRound.activeSelf));
        // state, score, player 2's turn, player 1's x, player 2 alive, end-of-round screen shown; a held
        // jump follows its curve and the turn passes once it is let go
        Assert.Equal(new[] { "SOR 0 False -0.6 True False", "PLAYING 0 False 3.7 True False", "PLAYING 0 True 3.9 True False", "PLAYING 100 True 5.0 True False",
            "PLAYING 200 False 5.0 True False", "EOR 200 False 5.0 False True", "SOR 0 False -0.6 True False" }, steps);
        // The PlayerController from before the round is destroyed by the reload after it, and one
        // round is counted and saved.
        Assert.False(first);
        Assert.Equal(1, GameController.totalRoundsPlayed);
        Assert.Equal(1, PlayerPrefs.GetInt("RoundsPlayed"));
        Assert.Equal(200, PlayerPrefs.GetInt("HighScore"));
        // Two light haptics and then one heavy haptic are played, in that order.
        Assert.Equal(new[] { HapticTypes.LightImpact, HapticTypes.LightImpact, HapticTypes.HeavyImpact }, MMVibrationManager.played);
    }

    [Fact]
    public void TheCameraFollowsShakesSeesAndResets()
    {
        Follow(10);
        CameraScript cam = CameraScript.instance;
        Assert.Equal(11.2f, cam.transform.position.x, 3);
        // The shake moves the camera off its follow point on the next frame, and after twenty more
        // frames it is back at 11.2.
        cam.Shake(new Vector2(2, 0), 5, 0.1f);
        Engine.Frame();
        Assert.NotEqual(11.2f, cam.transform.position.x, 3);
        Engine.Frames(20);
        Assert.Equal(11.2f, cam.transform.position.x, 3);

        Vector3 p = cam.transform.position;
        p.z = 0;
        // The player is in view and platform 5 is not. A point 5 to the right counts with
        // half-width 2 but not 0.5, and a unit box 8.4 above the centre is in view while one at 9
        // is not.
        Assert.True(cam.CheckPointInCamera(Players[0].transform));
        Assert.False(cam.CheckPointInCamera(Platform(5).transform));
        Assert.True(cam.CheckPointInCamera(p + Vector3.right * 5, new Vector3(2, 1, 1)));
        Assert.False(cam.CheckPointInCamera(p + Vector3.right * 5, new Vector3(0.5f, 1, 1)));
        Assert.True(cam.CheckPointInCamera(new Bounds(p + Vector3.up * 8.4f, Vector3.one)));
        Assert.False(cam.CheckPointInCamera(new Bounds(p + Vector3.up * 9, Vector3.one)));

        // Reset brings the camera back to (0, 2, -10) within five frames.
        cam.Reset();
        Engine.Frames(5);
        Assert.Equal(new Vector3(0, 2, -10), cam.transform.position);
    }

    [Fact]
    public void PlatformsBehindTheCameraGiveWayToNewOnesAhead()
    {
        // The camera goes to 9.2: platform 0 is out of view, platform 1 is behind it but still seen.
        Follow(8);
        // Platform 0 is removed and 6 added, keeping six in the scene. The new one sits the
        // spawner's current gap after platform 5, measured between collider edges.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Engine.SceneComponents<GroundScorer>().Select(g => g.groundID).OrderBy(i => i));
        Assert.Equal(GroundSpawner.instance.currentGap, Platform(6).GetComponent<Collider2D>().bounds.min.x - Platform(5).GetComponent<Collider2D>().bounds.max.x, 3);
    }

    [Fact]
    public void ScoredPlatformsFallAndTipAndTheirCoinsAreCollected()
    {
        Press("Play");
        GroundSpawner spawner = GroundSpawner.instance;
        foreach (PlatformType type in new[] { PlatformType.FALLING, PlatformType.TILTING })
        {
            // Limiting the second size's types to one and spawning makes platform 6 falling and
            // platform 7 tilting.
            spawner.sizes[1].platformToSpawn = new[] { type };
            spawner.SpawnGround();
        }
        GroundScorer falling = Platform(6), tipping = Platform(7);
        Vector3 start = falling.transform.position;
        // Landing on platform 1 collects its coin and leaves the later platforms untouched: the
        // falling one stays put and the tilting one stays kinematic.
        Hop(Players[0], Platform(1));
        Assert.Equal(1, GameController.instance.CoinParam);
        Assert.Null(Platform(1).GetComponentInChildren<CoinPickup>());
        Assert.Equal(start, falling.transform.position);
        Assert.True(tipping.GetComponent<Rigidbody2D>().isKinematic);

        // A landing drops the falling platform more than 0.4 within 60 frames and makes the
        // tilting one non-kinematic within 40.
        Hop(Players[1], falling);
        Engine.Frames(60);
        Assert.True(falling.transform.position.y < start.y - 0.4f);
        Hop(Players[0], tipping);
        Engine.Frames(40);
        Assert.False(tipping.GetComponent<Rigidbody2D>().isKinematic);
    }

    [Fact]
    public void TheHighScoreFlagFlashesOnThePlatformOfItsBand()
    {
        flagflash flag = GroundSpawner.instance.flagInstance.GetComponent<flagflash>();
        Assert.False(flag.active);
        // A saved 200 makes the reloaded scene put the active flag on platform 2 with a positive
        // _Flash value.
        PlayerPrefs.SetInt("HighScore", 200);
        Reload();
        Engine.Frames(10);
        flag = GroundSpawner.instance.flagInstance.GetComponent<flagflash>();
        Assert.True(flag.active);
        Assert.Equal(2, flag.transform.parent.GetComponent<GroundScorer>().groundID);
        Assert.True(flag.GetComponent<MeshRenderer>().material.GetFloat("_Flash") > 0);
    }

    [Fact]
    public void LandingsScoreSkippedPlatformsAndNothingForOnesAlreadyScored()
    {
        Press("Play");
        // Reaching platform 3 first scores 400. Landing on 3 again and then on 2 adds nothing, and
        // platform 5 adds 250 for a total of 650.
        Hop(Players[0], Platform(3));
        Assert.Equal(400, PlayerController.instance.score);
        Hop(Players[1], Platform(3));
        Hop(Players[0], Platform(2));
        Assert.Equal(400, PlayerController.instance.score);
        Hop(Players[1], Platform(5));
        Assert.Equal(650, PlayerController.instance.score);
    }

    [Fact]
    public void CoinParamCountsThisRoundsCoinsAndSavesThem()
    {
        GameController gc = GameController.instance;
        // Adding 3 and taking 2 saves and shows 1, while this round's count only grows, to 3.
        // After a reload the saved 1 remains and the round count is 0.
        gc.CoinParam += 3;
        gc.CoinParam -= 2;
        Assert.Equal(3, PlayerController.instance.coinsCollectedThisRound);
        Assert.Equal(1, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("1", gc.coinCounterText[0].text);
        Reload();
        Assert.Equal(1, GameController.instance.CoinParam);
        Assert.Equal(0, PlayerController.instance.coinsCollectedThisRound);
    }

    [Fact]
    public void ShortRunsShowAnInterstitialEveryRatioDeathsAndALongRunResetsTheCount()
    {
        // A launch with a stored cooldown of 0 lets the interstitial show on every death that the ratio allows.
        PlayerPrefs.SetInt("Interstital_Cooldown", 0);
        // The static flag is set before the reload so the new scene resets its interstitial time
        // on start.
        SetStatic(typeof(GameController), "shouldResetInterstitialTime", true);
        Reload();
        // The first death shows an ad. With short-game offsets on, the next two show none and the
        // third shows one. A score of 5000 shows one and the next two none, and a ratio of 0 on
        // the eighth shows none.
        Assert.Equal(new[] { true, false, false, true, true, false, false, false },
            new[] { DieShowsAd(), DieShowsAd(true), DieShowsAd(true), DieShowsAd(true), DieShowsAd(true, 3, 5000), DieShowsAd(true), DieShowsAd(true), DieShowsAd(true, 0) });
        Assert.Equal(8, GameController.totalRoundsPlayed);
    }

    [Fact]
    public void TheRemoteCooldownSetsTheInterstitialDeadline()
    {
        // With no remote value the timer is 90, and a remote 30 is written to the pref.
        RemoteSettings.RaiseUpdated();
        Assert.Equal(90, GameController.instance.interstitialTimer);
        RemoteSettings.Set("Interstital_Cooldown", 30);
        RemoteSettings.RaiseUpdated();
        Assert.Equal(30, PlayerPrefs.GetInt("Interstital_Cooldown"));
        // Before any cooldown is stored, the first deadline takes the default 90 s.
        Assert.False(DieShowsAd());
        // After 91 the ad shows. The next death falls inside the new 30 cooldown and shows none,
        // and after 31 more it shows again.
        Engine.Frame(91);
        Assert.True(DieShowsAd());
        Assert.False(DieShowsAd());
        Engine.Frame(31);
        Assert.True(DieShowsAd());
    }

    [Fact]
    public void PauseStopsTimeAtTheEndOfTheFrameAndResumes()
    {
        // Right after the call timeScale is still 1; only the frame's end sets it to 0, and a
        // second call restores it.
        GameController.instance.Pause();
        Assert.Equal(1, Time.timeScale);
        Engine.Frame();
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameController.PAUSE);
        GameController.instance.Pause();
        Engine.Frame();
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameController.PAUSE);
    }

    [Fact]
    public void TheHudMovesOnAMilestoneAndMarksTheHighScore()
    {
        // The high score lies past the first window, so the marker starts hidden and shows once a
        // milestone moves the window over it.
        PlayerPrefs.SetInt("HighScore", 2150);
        Reload();
        Press("Play");
        Distance distance = Find<Distance>();
        // The label shows the saved 2150. A score of 2000 and 100 frames move the window to
        // 200m–400m with the slider at 0, and the marker's 0.075 matches (2150 − 2000) / (4000 −
        // 2000).
        Assert.Equal("2150", Find<GetHighScore>().GetComponent<Text>().text);
        Assert.False(distance.highScoreMarker.gameObject.activeSelf);
        PlayerController.instance.score = 2000;
        Engine.Frames(100);
        Assert.Equal("200m 400m", distance.minText.text + " " + distance.maxText.text);
        Assert.Equal(0, distance.scoreSlider.value);
        Assert.True(distance.highScoreMarker.gameObject.activeSelf);
        Assert.Equal(0.075f, distance.highScoreMarker.anchorMin.x, 3);

        // Re-enabling the label makes it read the pref again, so it shows 700 without a reload.
        PlayerPrefs.SetInt("HighScore", 700);
        GameObject label = Find<GetHighScore>().gameObject;
        label.SetActive(false);
        label.SetActive(true);
        Assert.Equal("700", label.GetComponent<Text>().text);
    }

    // A ChangeValue on a new object with a Slider (0.3) and an InputField ("none"), its pref saved as given.
    static ChangeValue Control(float saved, out Slider slider, out InputField input)
    {
        // The object stays inactive while the controls get their start values and the pref is
        // named, so ChangeValue starts with them in place.
        PlayerPrefs.SetFloat("Volume", saved);
        var g = new GameObject("Volume");
        g.SetActive(false);
        slider = g.AddComponent<Slider>();
        input = g.AddComponent<InputField>();
        slider.value = 0.3f;
        input.text = "none";
        ChangeValue change = g.AddComponent<ChangeValue>();
        change.pref = "Volume";
        g.SetActive(true);
        Engine.Frame();
        return change;
    }

    [Theory]
    [InlineData(0.5f, 0.5f, "0.5")]
    [InlineData(0f, 0.3f, "none")]
    public void ChangeValueStartsFromItsSavedPrefUnlessZero(float saved, float slider, string text)
    {
        Slider s;
        InputField input;
        Control(saved, out s, out input);
        // A saved 0.5 sets both controls, while a saved 0 leaves the starting 0.3 and none.
        Assert.Equal(slider, s.value);
        Assert.Equal(text, input.text);
    }

    [Fact]
    public void ChangeValueSetsBothControlsFromTextOrNumber()
    {
        Slider s;
        InputField input;
        ChangeValue change = Control(0, out s, out input);
        // A numeric string sets the slider, and a non-numeric one sets only the text, keeping 0.8.
        // A float sets both controls.
        change.SetValue("0.8");
        change.SetValue("loud");
        Assert.Equal("0.8 loud", s.value + " " + input.text);
        change.SetValue(0.25f);
        Assert.Equal("0.25 0.25", s.value + " " + input.text);
    }
}
