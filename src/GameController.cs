/*
 * Central game state: the coin total, round counters, pause flag and interstitial ad timing, all
 * kept in PlayerPrefs. Start loads these values, shows the first-purchase and rate-me popups at
 * set round counts and sets the next ad due time. Die ends a run and counts the round. It then
 * decides whether an interstitial plays and reloads scene 0 through Reset, so each game starts
 * from a fresh scene. UI scripts set InputConsumed during Update, and LateUpdate clears it.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public static GameController instance;
    public static GameStates currentState = GameStates.MAIN_MENU;
    public static bool PAUSE;
    /// <summary>
    /// True for the rest of a frame in which the pointer was over UI.
    /// </summary>
    public static bool InputConsumed;

    public int FlyingCoinChance;

    public GameObject JackPotCoin;
    public GameObject PlatformCoin;

    private int coins;

    public Text[] coinCounterText;
    public static bool CheckpointSystem;
    public bool useCheckpoints;

    //specific only for the MP releases.
    public bool shortGamesAdOffsets;
    /// <summary>
    /// Static so the count of short runs carries over the scene reload after each death.
    /// </summary>
    private static int successiveShortGames = 0;
    private int totalRoundsPlayedSession;
    public static int totalRoundsPlayed;
    
    [TooltipAttribute("Allows you to soften ad frequency on shorter runs EG. X short runs = Interstitial Ad Turn. 0 = no ads on short runs")]
    public int shortGameDeathRatio = 3;
    
    [SerializeField]
    private int roundNumberToShowFPP;
    [SerializeField]
    private int roundNumberToShowRateMe;

    private bool isResetting;
    /// <summary>
    /// Starts true so the first Start of an app run sets a fresh ad due time; Die sets it again
    /// after an ad so the countdown restarts on the next load.
    /// </summary>
    private static bool shouldResetInterstitialTime = true;
    public int interstitialTimer = 90;
    public int scoreThreshold = 1000;

    [SerializeField]
    private EmojiHandler[] emojiHandlers;

    [HideInInspector]
    public bool inChallengeMode;

    public int CoinParam
    {
        set
        {
            // Only gains count toward the round's collected coins; a lower value changes the total
            // without touching that count.
            if (value > coins)
            {
                PlayerController.instance.coinsCollectedThisRound += (value - coins);
            }

            coins = value;

            // The sound and pop animation run once per counter text, not once per change.
            foreach (Text coins_text in coinCounterText)
            {
                coins_text.text = coins.ToString();
                AudioController.Play("Coin");
                if (CoinAnimation.m_anim)
                    CoinAnimation.m_anim.Play("Pop");
            }


            PlayerPrefs.SetInt("Coins", coins);
        }
        get
        {
            return coins;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }

        CheckpointSystem = useCheckpoints;

        RemoteSettings.Updated += UpdateRemoteSettings;       
        
         // This keeps the default until UpdateRemoteSettings has stored a cooldown.
         interstitialTimer = PlayerPrefs.GetInt("Interstital_Cooldown", interstitialTimer);
    }

    private void OnDestroy()
    {
        RemoteSettings.Updated -= UpdateRemoteSettings;
    }

    private void UpdateRemoteSettings()
    {
        // Stores the remote cooldown (90 if the key is absent) so later launches read it in Awake
        // before remote settings arrive.
        PlayerPrefs.SetInt("Interstital_Cooldown", RemoteSettings.GetInt("Interstital_Cooldown", 90));
        interstitialTimer = PlayerPrefs.GetInt("Interstital_Cooldown");
    }

    private void Start()
    {
        EnterChallengeLevel.Init();

        totalRoundsPlayed = PlayerPrefs.GetInt("RoundsPlayed");
        totalRoundsPlayedSession = PlayerPrefs.GetInt("RoundsPlayedSession");

        // The round must match exactly, so each popup appears only when the saved count equals its
        // configured round. The offer also needs "FPPTime" still 0 and no purchase.
        if (totalRoundsPlayed == roundNumberToShowFPP && PlayerPrefs.GetInt("FPPTime") == 0 && PlayerPrefs.GetInt("HasFPP") != 1)
            UIHandler.instance.PopupFPP();

        if (totalRoundsPlayed == roundNumberToShowRateMe && PlayerPrefs.GetInt("RateMeShown") != 1)
        {
            UIHandler.instance.RateMePopup();
            PlayerPrefs.SetInt("RateMeShown", 1);
            PlayerPrefs.Save();
        }


        coins = PlayerPrefs.GetInt("Coins");
        foreach (Text coins_text in coinCounterText)
        {
            coins_text.text = coins.ToString();
        }
        
        //Reset interstitial timer due to bug in AdTime Functionality
        if (PlayerPrefs.GetInt("Interstitial", interstitialTimer * 2) - Time.unscaledTime <= 0 || shouldResetInterstitialTime)
        {
            // "Interstitial" holds the Time.unscaledTime at which the next ad is due. unscaledTime
            // restarts from zero each app run, so a stale value is replaced; e.g. a cooldown of 90
            // at unscaledTime 12 stores 102.
            PlayerPrefs.SetInt("Interstitial", (int)(Time.unscaledTime) + interstitialTimer);
            PlayerPrefs.Save();
            shouldResetInterstitialTime = false;
        }

        AudioController.SetGlobalVolume(PlayerPrefs.GetInt("Mute", 1));

        // "ChristmasUnlock" holds a DateTime.ToBinary value as text; once that moment has passed,
        // the pending notification is cancelled and the key removed.
        if(PlayerPrefs.HasKey("ChristmasUnlock") && System.DateTime.Now > System.DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("ChristmasUnlock"))))
        {
            NotificationManager.CancelChristmasNotif();
            PlayerPrefs.DeleteKey("ChristmasUnlock");
        }
           

        NotificationManager.Init();
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            // The 9 key adds 100 coins through CoinParam, so they are saved and counted for the
            // round.
            CoinParam += 100;
        }
        // LateUpdate runs after every Update, so checks made in Update see the flag for the whole
        // frame before it is cleared.
        InputConsumed = false;
    }

    public void Die()
    {
        if (!isResetting)
        {
            // Ignores further calls until the scene reloads, so a death and a level button in the
            // same scene count one round.
            isResetting = true;
            totalRoundsPlayed++;
            PlayerPrefs.SetInt("RoundsPlayed", totalRoundsPlayed);
            totalRoundsPlayedSession++;
            PlayerPrefs.SetInt("RoundsPlayedSession", totalRoundsPlayedSession);
            currentState = GameStates.SOR;
            PlayerController.instance.ResetPlayers();

            for (var i=0; i< emojiHandlers.Length; i++)
                emojiHandlers[i].SaveEmojis();

            if (shortGamesAdOffsets)
            {
                
                if(PlayerController.instance.score < scoreThreshold)
                {
                    //on second, third etc.. submission, do nothing (So we get 1 ad every DeathRatio deaths
                    successiveShortGames++;
                    // With a ratio of 3, short runs 1 and 2 go straight to Reset and run 3 goes on
                    // to the ad check; a ratio of 0 skips ads for all short runs. A run at or
                    // above scoreThreshold resets the count.
                    if (shortGameDeathRatio==0 || successiveShortGames % shortGameDeathRatio != 0)
                    {
                        Reset();
                        return;
                    }                    
                }
                else
                {
                    successiveShortGames = 0;
                }
            }

            float curTime = Time.unscaledTime;

            // Reached once the due time has passed. With no ad loaded, the scene reloads and the
            // due time stays in the past, so the next death tries again.
            if (PlayerPrefs.GetInt("Interstitial") - (int)curTime <= 0)
            {
                // show the interstitial ad
                if (AdManager.InterstitialAdAvailable())
                {
                    shouldResetInterstitialTime = true;
                    // Both callbacks reload the scene, so play continues whether the ad finishes
                    // or fails.
                    AdManager.ShowIntersitialAd(() => Reset(), () => Reset());
                }
                else
                {
                    Reset();
                    return;
                }
            }
            else
            {
                Reset();
            }
        }
    }

    private void Reset()
    {
        UIHandler.instance.UpdateUI();
        // Reloading scene 0 rebuilds the scene; progress carries over only through statics and
        // PlayerPrefs.
        SceneManager.LoadScene(0);
    }

    public void Pause()
    {
        StartCoroutine(PauseRoutine());
    }

    public IEnumerator PauseRoutine()
    {
        // Waits to the end of the frame before toggling, so the current frame finishes at the old
        // time scale.
        yield return new WaitForEndOfFrame();

        // A running game freezes and a frozen one resumes at normal speed.
        if (Time.timeScale > 0)
        {
            Time.timeScale = 0;
            PAUSE = true;
        }
        else if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
            PAUSE = false;
        }
    }

    public void SetGameStateCharacterSelect()
    {
        currentState = GameStates.CHARSELECT;
    }

    void OnApplicationQuit()
    {
        AnalyticManager.inst.PlayerDeathEvent();
    }
}
