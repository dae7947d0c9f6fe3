/*
 * Drives one challenge-level button on the menu. RefreshButtonStates runs on every enable and
 * compares the player's saved progress for this challenge type with the level's levelID. From that
 * it picks the animation, border, timer and click handler. Clicking an open level runs EnterLevel,
 * which spawns the level prefab so it survives the scene reload that GameController.Die triggers.
 * The static ShouldPlayUnlockAnim flags, seeded by Init, let a button play its unlock animation a
 * single time after progress moves past its level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EnterChallengeLevel : MonoBehaviour
{
    [SerializeField]
    private GameObject levelPrefab;
    /// <summary>
    /// Read from the levelPrefab asset in Awake, so levelID is the prefab's own value.
    /// </summary>
    private ChallengeModePrefab levelData;
    private Animator m_anim;
    [SerializeField]
    private GameObject unlockedBorder;
    [SerializeField]
    private GameObject timer;
    [SerializeField]
    public challengeTypes challengeType = challengeTypes.christmas;
    /// <summary>
    /// Shared by all buttons and keyed by challenge type; RefreshButtonStates clears a type's flag
    /// after it plays the unlock animation.
    /// </summary>
    public static Dictionary<challengeTypes, bool> ShouldPlayUnlockAnim = new Dictionary<challengeTypes, bool>();

    public static bool ShouldShowOnReload = false;

    public static void Init()
    {
        //Clean up dictionary info
        for (int i = 1; i < 3; i++)
        {
            if(!ShouldPlayUnlockAnim.ContainsKey((challengeTypes)i))
            {
                ShouldPlayUnlockAnim.Add((challengeTypes)i, false);
            }
        }
    }

    private void Awake()
    {
        m_anim = GetComponent<Animator>();
        levelData = levelPrefab.GetComponent<ChallengeModePrefab>();
    }

    public void EnterLevel()
    {
        if(challengeType == challengeTypes.christmas)
        {
            AudioController.Play("UI_Xmas_Enter");
        }
        else
        {
            AudioController.Play("UI_Select");
        }

        // The copy is kept across scene loads because Die reloads scene 0 right after; myPrefab
        // tells the copy which asset it came from.
        GameObject tmpNew = Instantiate(levelPrefab);
        DontDestroyOnLoad(tmpNew);
        tmpNew.GetComponent<ChallengeModePrefab>().myPrefab = levelPrefab;
        // Pushes the saved ad due time (unscaled seconds, see GameController) 5 seconds later
        // before the round ends.
        PlayerPrefs.SetInt("Interstitial", PlayerPrefs.GetInt("Interstitial") + 5);
        GameController.instance.Die();
    }

    public void SkipPrompt()
    {
        UIHandler.instance.AdventSkipUI.SetActive(true);
    }

    private void OnEnable()
    {
        RefreshButtonStates();
    }

    private void Update()
    {
        // Marks this frame's input as taken by UI; GameController.LateUpdate clears the flag
        // again.
        if(EventSystem.current.IsPointerOverGameObject(0) || EventSystem.current.IsPointerOverGameObject())
        {
            GameController.InputConsumed = true;
        }
    }

    public void RefreshButtonStates()
    {
        if (PlayerPrefs.HasKey("ChristmasUnlock"))
            PlayerPrefs.DeleteKey("ChristmasUnlock");

        // Builds the progress key by capitalising the enum name, so christmas gives
        // "ChristmasChallenge"; a missing key counts as level 1.
        string pref = char.ToUpper(challengeType.ToString()[0]) + challengeType.ToString().Substring(1) + "Challenge";
        int curChallengeID = PlayerPrefs.GetInt(pref, 1);
        // Listeners are cleared first because this runs on every enable and would otherwise stack
        // duplicate handlers.
        GetComponent<Button>().onClick.RemoveAllListeners();

        timer.gameObject.SetActive(false);

        // Equal means this is the next level to play. A smaller saved ID leaves the level locked
        // with no listener, and a larger one means it is already beaten and can be replayed.
        if (curChallengeID == levelData.levelID)
        {
            m_anim.Play("Idle");

            if(challengeType == challengeTypes.christmas)
            {

                if (!PlayerPrefs.HasKey("ChristmasUnlock"))
                {
                    unlockedBorder.SetActive(true);
                    GetComponent<Button>().onClick.AddListener(EnterLevel);
                }
                else
                {
                    GetComponent<Button>().onClick.AddListener(SkipPrompt);
                    timer.gameObject.SetActive(true);
                }
                    
            }
            else
            {
                unlockedBorder.SetActive(true);
                GetComponent<Button>().onClick.AddListener(EnterLevel);
            }
            

        }
        else if (curChallengeID < levelData.levelID)
        {
            m_anim.Play("Idle");
            unlockedBorder.SetActive(false);
        }
        else if (curChallengeID > levelData.levelID)
        {
            //keep in mind idle should be the first frame of unlock, this is just for a inital load state

            if(ShouldPlayUnlockAnim[challengeType] && levelData.levelID == curChallengeID -1)
            {
                // Reached when this level is the one just beaten and its flag is set, e.g. saved
                // ID 4 and levelID 3. The flag is cleared so later refreshes show Unlocked_Idle.
                // The dictionary indexer throws for a type that was never added.
                m_anim.Play("Idle");
                ShouldPlayUnlockAnim[challengeType] = false;
                StartCoroutine(playUnlockAnimAfter(1f));
            }
            else
            {
                m_anim.Play("Unlocked_Idle");
            }
            
            
            unlockedBorder.SetActive(false);
            GetComponent<Button>().onClick.AddListener(EnterLevel);
        }
    }

    private IEnumerator playUnlockAnimAfter(float seconds)
    {
        // The realtime wait keeps counting while Time.timeScale is 0 during pause.
        yield return new WaitForSecondsRealtime(seconds);
        m_anim.Play("Unlock");

        if(challengeType == challengeTypes.christmas)
        {
            AudioController.Play("UI_Xmas_Win");
        }
    }
}
