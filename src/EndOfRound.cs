/*
 * Runs the end-of-round screen. It offers a jackpot wheel, opened by watching a rewarded video
 * once every turnsBetweenJackpot rounds, and a button that spends unlockCost coins on a random
 * character. OnEnable sets the button states and starts LerpSliders; OnDisable counts the jackpot
 * turn down and saves it. The jackpot path goes through JackpotbuttonPress, then Yes, then the ad
 * callbacks, and createJackpotIllusion computes the payout. A character unlock picks a rarity tier
 * by chance and by the unlock count, then draws from that tier's pool in Unlock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndOfRound : MonoBehaviour
{
    public Slider jackPotSlider;
    public Slider coinSlider;
    public Button jackPotButton;

    [SerializeField] Text[] MultiplierTextContainers;
    [SerializeField] Text CollectedCoins;

    /// <summary>
    /// Rounds left before the jackpot opens, persisted under JackpotTurns; the jackpot opens once
    /// the value is 1 or less.
    /// </summary>
    private int turnsUntilJackpot;
    public int turnsBetweenJackpot = 10, unlockCost = 50;

    public GameObject jackPotPanel;
    public Text jackPotResultText;
    public Text addedCoinsResultText;
    public Text[] gameOverText;
    public GameObject multiplierObject;
    public GameObject scrollRectContents;

    public ScrollRect scroll;

    public Button unlockCharButton;

    /// <summary>
    /// The number of characters bought so far, persisted under TotalUnlocks and compared with
    /// rarityUnlocks to lock the higher tiers.
    /// </summary>
    private int characterUnlocks;
    /// <summary>
    /// Indexed by rarity: rarityUnlocks holds the unlock count a tier needs before it can be drawn,
    /// and unlockChance holds its roll threshold.
    /// </summary>
    public int[] rarityUnlocks;
    public int[] unlockChance;

    private void Awake()
    {
        jackPotSlider.value = PlayerPrefs.GetInt("JackpotTurns");
        coinSlider.value = 50 - GameController.instance.CoinParam;
    }

    void OnEnable()
    {
        AudioController.Play("Fail");
        characterUnlocks = PlayerPrefs.GetInt("TotalUnlocks");

        // The unlock button is locked, with its IdleLocked animation, when the coins fall short of
        // unlockCost.
        if (GameController.instance.CoinParam >= unlockCost) unlockCharButton.interactable = true;
        else
        {
            unlockCharButton.interactable = false;
            unlockCharButton.GetComponent<Animator>().Play("IdleLocked");
        }
        // Outside the editor the jackpot button is hidden unless the ad SDK is initialised and a
        // rewarded ad is ready; in the editor it always shows.
        if ((!AdManager.HZInitialized() || !AdManager.IncentivizedAdAvaialable()) && !Application.isEditor)
        {
            jackPotButton.gameObject.SetActive(false);
        }
        else
        {
            jackPotButton.gameObject.SetActive(true);
        }

        // On the first round the stored counter is reset to a full interval before it is read.
        if (GameController.totalRoundsPlayed == 0)
            PlayerPrefs.SetInt("JackpotTurns", turnsBetweenJackpot);

        turnsUntilJackpot = PlayerPrefs.GetInt("JackpotTurns");
        jackPotSlider.maxValue = turnsBetweenJackpot;
        jackPotSlider.value = turnsUntilJackpot;
        StartCoroutine(LerpSliders(2f));

        // The jackpot is offered only when the counter is 1 or less and an ad can play. With no
        // coins collected this round, the button stays pressable but shows the locked animation,
        // and pressing it gives the 'Earn coins' popup.
        if (turnsUntilJackpot <= 1)
        {
            if (AdManager.IncentivizedAdAvaialable() || Application.isEditor)
            {
                jackPotButton.interactable = true;
                if (PlayerController.instance.coinsCollectedThisRound == 0)
                    jackPotButton.GetComponent<Animator>().Play("IdleLocked");
            }

            else
            {
                jackPotButton.interactable = false;
                jackPotButton.GetComponent<Animator>().Play("IdleLocked");
            }
        }
        else
        {
            jackPotButton.interactable = false;
            jackPotButton.GetComponent<Animator>().Play("IdleLocked");
        }


        if (CrossPromoPopUp.instance != null && !GameController.instance.inChallengeMode && !JackpotBonus.inst.blocker)
        {
            if (iPhoneXCompliance.iPhoneX)
                CrossPromoPopUp.instance.ShowSmallIcon();
            else
                CrossPromoPopUp.instance.ShowSmallIcon();
        }

        // Set after the check, so the small cross-promo icon shows only while the blocker was
        // still unset.
        JackpotBonus.inst.blocker = true;
    }
    public static int valRemaining = 0;

    /// <summary>
    /// Eases both sliders over lerpTime seconds: the jackpot slider toward one turn fewer than
    /// turnsUntilJackpot, and the coin slider toward the coins still needed for an unlock.
    /// </summary>
    IEnumerator LerpSliders(float lerpTime)
    {
        float timer = 0;
        float startingCoinVal = coinSlider.value;
        float startingJackpotVal = jackPotSlider.value;

        while (timer < lerpTime)
        {
            timer += Time.deltaTime;
            float t = timer / lerpTime;

            // Mathf.Lerp clamps t, so the last frame's overshoot past lerpTime lands exactly on
            // the targets; for example, with 5 turns left the slider moves from 5 to 4 over 2
            // seconds.
            jackPotSlider.value = Mathf.Lerp(startingJackpotVal, turnsUntilJackpot - 1, t);
            coinSlider.value = Mathf.Lerp(startingCoinVal, unlockCost - GameController.instance.CoinParam, t);
            yield return null;
        }
    }

    void OnDisable()
    {
        // Each close of the screen uses up one turn, clamped to the range 0 to
        // turnsBetweenJackpot, and saves the result so it survives a restart.
        turnsUntilJackpot = Mathf.Clamp(turnsUntilJackpot - 1, 0, turnsBetweenJackpot);
        PlayerPrefs.SetInt("JackpotTurns", turnsUntilJackpot);
        PlayerPrefs.Save();

        StopCoroutine("LerpSliders");
        coinSlider.value = unlockCost - GameController.instance.CoinParam;
        jackPotSlider.value = turnsUntilJackpot;
        if (CrossPromoPopUp.instance != null)
            CrossPromoPopUp.instance.RemoveSmallIcon(
            delegate
            {

            }
        );
    }

    public void JackpotbuttonPress()
    {
        // The wheel multiplies this round's coins, so it opens only when some were collected;
        // otherwise a popup explains why and the button stays locked.
        if (PlayerController.instance.coinsCollectedThisRound > 0)
        {
            AudioController.Play("Jackpot_Enter");
            jackPotPanel.SetActive(true);

            for (int i = 0; i < gameOverText.Length; i++)
            {
                gameOverText[i].gameObject.SetActive(false);
            }
            
            CollectedCoins.text = PlayerController.instance.coinsCollectedThisRound.ToString();
        }
        else
        {
            UIPopup.DisplayTextSingleButton("Earn coins during a round to spin the Wheel!", "Okay");
            jackPotButton.GetComponent<Animator>().SetTrigger("IdleLocked");
        }
        if (CrossPromoPopUp.instance != null)
            CrossPromoPopUp.instance.RemoveSmallIcon(
            delegate
            {

            }
        );
    }

    public void Yes()
    {
        // Shows a rewarded video; AdSuccess, AdFetchFail and UserCancelledAd handle its three
        // outcomes.
        AdManager.ShowVideoAd(AdSuccess, AdFetchFail, UserCancelledAd);
    }

    void AdSuccess()
    {
        jackPotPanel.GetComponent<Animator>().Play("Spin");
        AudioController.Play("Jackpot_Spin");
        // Set one above the interval because OnDisable subtracts one: with 10 rounds between
        // jackpots it stores 11 and saves 10.
        turnsUntilJackpot = turnsUntilJackpot = turnsBetweenJackpot + 1;
        createJackpotIllusion();
        AnalyticManager.inst.TrackAdWatched("Jackpot");
    }

    public void createJackpotIllusion()
    {
        // The payout shown is the round's coins times the rounded multiplier, but the balance
        // grows only by the difference: 12 coins at X3 shows 36 and adds 24.
        int jackpotBonus = Mathf.RoundToInt(Jackpot.JackPot());
        int jackpotCollectedCoins = PlayerController.instance.coinsCollectedThisRound * jackpotBonus;

        addedCoinsResultText.text = jackpotCollectedCoins.ToString();
        GameController.instance.CoinParam = GameController.instance.CoinParam + jackpotCollectedCoins - PlayerController.instance.coinsCollectedThisRound;
        MultiplierTextContainers[1].text = "X " + jackpotBonus.ToString();

        // Fills the two side slots with other values from Jackpot.instance.jackpotMultiples. The
        // won value has to be among the rounded multiples, and at least three are needed for two
        // distinct picks.
        List<int> jackPotMults = new List<int>();
        for (int j = 0; j < Jackpot.instance.jackpotMultiples.Length; j++)
        {
            jackPotMults.Add(Mathf.RoundToInt(Jackpot.instance.jackpotMultiples[j].jackPotMultiplier));
        }

        jackPotMults.RemoveAt(jackPotMults.FindIndex(x => x.Equals(jackpotBonus)));
        int temp = UnityEngine.Random.Range(0, jackPotMults.Count);

        MultiplierTextContainers[0].text = "X " + jackPotMults[temp];
        jackPotMults.RemoveAt(temp);
        temp = UnityEngine.Random.Range(0, jackPotMults.Count);

        MultiplierTextContainers[2].text = "X " + jackPotMults[temp];
        jackPotButton.interactable = false;
        jackPotButton.GetComponent<Animator>().SetTrigger("IdleLocked");
        // The jackpot slider is shown full, and the unlock button reopens if the payout now covers
        // unlockCost.
        jackPotSlider.value = jackPotSlider.maxValue;

        if(GameController.instance.CoinParam >= unlockCost)
        {
            unlockCharButton.interactable = true;
            unlockCharButton.GetComponent<Animator>().SetTrigger("Idle");
        } 

        // Stores the current unscaled time plus interstitialTimer under the Interstitial key.
        PlayerPrefs.SetInt("Interstitial", (int)Time.unscaledTime + GameController.instance.interstitialTimer);
        StartCoroutine(LerpSliders(1f));
    }

    public void UnlockRandomCharacter()
    {
        // With every rarity pool empty there is nothing to draw, so only a popup is shown and no
        // coins are taken.
        if (PlayerController.instance.uncommons.Count == 0 && PlayerController.instance.commons.Count == 0 && PlayerController.instance.rares.Count == 0 && PlayerController.instance.epics.Count == 0)
        {
            UIPopup.DisplayTextSingleButton("There are no more characters to unlock.", "Okay");
            if (CrossPromoPopUp.instance != null)
                CrossPromoPopUp.instance.RemoveSmallIcon(
                delegate
                {

                }
            );

            return;
        }
            
        if (GameController.instance.CoinParam >= unlockCost)
        {
            AudioController.Play("Bonus");
            AudioController.Play("UI_Purchase");

            // rand runs from 0 to 100 inclusive. Tiers are tried in index order and the first
            // whose unlockChance is above rand wins, so the thresholds act as rising bounds: with
            // 60, 85, 97 and 101, a roll of 70 picks index 1.
            int rand = UnityEngine.Random.Range(0, 101);
            for (int i = 0; i < unlockChance.Length; i++)
            {
                // A tier that needs more unlocks than characterUnlocks sends the search back one
                // index (i -= 2, then the loop's i++) with rand forced to 0. For example, at 3
                // unlocks with rarityUnlocks[2] = 5, a roll that reaches index 2 falls back to
                // index 1.
                if (rarityUnlocks[i] > characterUnlocks)
                {
                    rand = 0;
                    i -= 2;
                }
                else if (rand < unlockChance[i])
                {
                    // The index is cast to RarityLevel; Unlock may still move to a neighbouring
                    // tier if this tier's pool is empty.
                    switch ((RarityLevel)i)
                    {
                        case RarityLevel.COMMON:
                            Unlock(RarityLevel.COMMON);
                            break;
                        case RarityLevel.UNCOMMON:
                            Unlock(RarityLevel.UNCOMMON);
                            break;
                        case RarityLevel.RARE:
                            Unlock(RarityLevel.RARE);
                            break;
                        case RarityLevel.EPIC:
                            Unlock(RarityLevel.EPIC);
                            break;
                    }
                    break;
                }
            }
            // Coins are taken and the unlock count is saved after the draw; if the remaining coins
            // fall below unlockCost, the button locks and the coin slider eases to the new gap.
            GameController.instance.CoinParam -= unlockCost;
            characterUnlocks += 1;
            PlayerPrefs.SetInt("TotalUnlocks", characterUnlocks);
            PlayerPrefs.Save();

            if(GameController.instance.CoinParam < unlockCost)
            {
                unlockCharButton.interactable = false;
                unlockCharButton.GetComponent<Animator>().SetTrigger("IdleLocked");
                StartCoroutine(LerpSliders(1f));
            } 
            
        }

        else
        {
            // Kept static so the popup can fill in the number of coins still needed; set before
            // the popup reads it.
            valRemaining = unlockCost - GameController.instance.CoinParam;
            UIPopup.DisplayTextSingleButton("You need ## More coins to unlock a new character", "Okay");
        }
        if (CrossPromoPopUp.instance != null)
            CrossPromoPopUp.instance.RemoveSmallIcon(
            delegate
            {

            }
        );
    }

    /// <summary>
    /// Picks a random character from the pool for this rarity and removes it, so it can't be drawn
    /// again. An empty pool falls back to a neighbouring rarity: common to uncommon, uncommon to
    /// common and then rare, rare to epic when uncommons are empty and epics are not, else to
    /// uncommon, and epic to rare. The caller checks first that not every pool is empty.
    /// </summary>
    void Unlock(RarityLevel level)
    {
        string output = string.Empty;
        int id = 0;
        if (level == RarityLevel.COMMON)
        {
            if (PlayerController.instance.commons.Count == 0)
            {
                Unlock(RarityLevel.UNCOMMON);
                return;
            }
            int randInt = UnityEngine.Random.Range(0, PlayerController.instance.commons.Count);
            id = PlayerController.instance.commons[randInt];
            SkinManager.UnlockChar(PlayerController.instance.skinInfo[id].name);
            AnalyticManager.inst.UnlockCharacterEvent(PlayerController.instance.skinInfo[id].name);
            PlayerController.instance.commons.RemoveAt(randInt);
        }

        if (level == RarityLevel.UNCOMMON)
        {
            if(PlayerController.instance.uncommons.Count == 0)
            {
                if(PlayerController.instance.commons.Count != 0)
                {
                    Unlock(RarityLevel.COMMON);
                    return;
                }
                Unlock(RarityLevel.RARE);
                return;
            }

            int randInt = UnityEngine.Random.Range(0, PlayerController.instance.uncommons.Count);
            id = PlayerController.instance.uncommons[randInt];
            SkinManager.UnlockChar(PlayerController.instance.skinInfo[id].name);
            AnalyticManager.inst.UnlockCharacterEvent(PlayerController.instance.skinInfo[id].name);
            PlayerController.instance.uncommons.RemoveAt(randInt);
        }

        if (level == RarityLevel.RARE)
        {
            if (PlayerController.instance.rares.Count == 0)
            {
                if (PlayerController.instance.uncommons.Count != 0 || PlayerController.instance.epics.Count == 0)
                {
                    Unlock(RarityLevel.UNCOMMON);
                    return;
                }
                Unlock(RarityLevel.EPIC);
                return;
            }
            int randInt = UnityEngine.Random.Range(0, PlayerController.instance.rares.Count);
            id = PlayerController.instance.rares[randInt];
            SkinManager.UnlockChar(PlayerController.instance.skinInfo[id].name);
            AnalyticManager.inst.UnlockCharacterEvent(PlayerController.instance.skinInfo[id].name);
            PlayerController.instance.rares.RemoveAt(randInt);
        }

        if (level == RarityLevel.EPIC)
        {
            if (PlayerController.instance.epics.Count == 0)
            {
                Unlock(RarityLevel.RARE);
                return;
            }
            int num = UnityEngine.Random.Range(0, PlayerController.instance.epics.Count);
            id = PlayerController.instance.epics[num];
            SkinManager.UnlockChar(PlayerController.instance.skinInfo[id].name);
            AnalyticManager.inst.UnlockCharacterEvent(PlayerController.instance.skinInfo[id].name);
            PlayerController.instance.epics.RemoveAt(num);
        }

        // Uses the last entry of SkinManager.unlockedCharacters as the new character for the
        // reward display.
        RewardMeshSpawner.instance.SetObjectsToSpawn(PlayerController.instance.skinInfo[id].player1Model, PlayerController.instance.skinInfo[id].player2Model, SkinManager.unlockedCharacters[SkinManager.unlockedCharacters.Count - 1]);
        output = SkinManager.unlockedCharacters[SkinManager.unlockedCharacters.Count - 1];
        UIHandler.instance.Reward_UI.SetActive(true);
        // The listeners are cleared first, so pressing equip applies only this unlock's character
        // id.
        RewardMeshSpawner.instance.equipNowButton.onClick.RemoveAllListeners();
        RewardMeshSpawner.instance.equipNowButton.onClick.AddListener( ()=> { ChangeSkinAndPlay(id); } );
        SkinManager.SavePurchases();
    }

    void ChangeSkinAndPlay(int id)
    {
        PlayerController.instance.Players[0].Reset();
        PlayerController.instance.Players[1].Reset();
        PlayerController.instance.SetSkin(id);
        GameController.instance.Die();
    }

    void AdFetchFail()
    {
        UIPopup.Close();
    }

    void UserCancelledAd()
    {
        // A skipped ad still sets the counter to 11, which OnDisable saves as 10.
        turnsUntilJackpot = 11;
        UIPopup.DisplayTextSingleButton("No reward given because ad was skipped", "Okay");
    }

    void Update()
    {
        // Escape closes an open jackpot panel; while the reward screen is up, Escape is marked
        // consumed without this method closing anything.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (jackPotPanel.activeInHierarchy)
            {
                jackPotPanel.SetActive(false);
                UIHandler.ESCConsumed = true;
            }
            if (UIHandler.instance.Reward_UI.activeInHierarchy)
            {
                UIHandler.ESCConsumed = true;
            }
        }
    }
}
