/*
 * Runs a challenge level packaged as a prefab. Awake claims inst, disables the ground spawner,
 * numbers the child platforms from left to right, finds the unlock skin and sets up the challenge
 * UI and play state. The level finishes when both players stand on the last platform or when Win
 * is called. GiveReward unlocks a character and advances saved progress only if the stored level
 * matches levelID; otherwise it ends the run through Die. On the next scene change, OnReload
 * replaces the registered instance with a fresh copy of myPrefab and reopens the challenge UI.
 */
using UnityEngine;

public class ChallengeModePrefab : MonoBehaviour
{
    public static ChallengeModePrefab inst = null;

    [Tooltip("Only neccessary so that I can unlock the next level appropriately")]
    public int levelID;

    [Header("Character Unlock")]
    [Tooltip("Pass character name strings to be unlocked!")]
    [SerializeField]
    string characterUnlock = "Christmas Elves";
    /// <summary>
    /// Stays 0 if no skin name matches characterUnlock.
    /// </summary>
    int characterUnlockID;

    [SerializeField]
    challengeTypes challengeType = challengeTypes.christmas;

    int platformCount;
    PlayerObject[] players;
    bool complete;

    [HideInInspector]
    public GameObject myPrefab;

    [HideInInspector]
    public static bool quitting = false;

    void OnReload ( UnityEngine.SceneManagement.Scene a, UnityEngine.SceneManagement.Scene b ) {
        // Unsubscribes first, so each instance reacts to one scene change only.
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= OnReload;

        if ( inst != null && inst == this && !quitting ) {
            // Clearing inst lets the new copy's Awake claim it.
            inst = null;
            var newGO = Instantiate ( myPrefab );
            var newEnv = newGO.GetComponent<ChallengeModePrefab> ();
            // myPrefab is not serialized on the prefab itself, so it is handed on to let the copy
            // respawn again later.
            newEnv.myPrefab = myPrefab;
            newGO.name = newGO.name.TrimEnd ( "(Clone)".ToCharArray () );
            DontDestroyOnLoad ( newGO );
            Destroy ( gameObject );
        }

        // Reset here, so a quitting flag set by GiveReward blocks only one respawn.
        quitting = false;

        if ( EnterChallengeLevel.ShouldPlayUnlockAnim[challengeType] || EnterChallengeLevel.ShouldShowOnReload ) {
            switch ( challengeType ) {
                case challengeTypes.christmas:
                    UIHandler.instance.AdventUI.SetActive ( true );
                    EnterChallengeLevel.ShouldShowOnReload = false;
                    break;
                case challengeTypes.kitten:
                    UIHandler.instance.KittenUI.SetActive ( true );
                    EnterChallengeLevel.ShouldShowOnReload = false;
                    break;

                default:
                    break;
            }
        }
    }

    void Awake()
    {
        // Only the first instance becomes inst, but every instance still runs the setup below.
        if ( inst == null ) {
            inst = this;
        }

        if (GroundSpawner.instance != null )
        {
            GroundSpawner.instance.enabled = false;
        }

        // Number the platforms from left to right
        GroundScorer[] grounds = GetComponentsInChildren<GroundScorer> ();
        // After sorting by x, groundID 0 is the leftmost platform and platformCount - 1 is the
        // rightmost, which Update treats as the finish.
        System.Array.Sort ( grounds, delegate ( GroundScorer x, GroundScorer y ) {
            var a = x.transform.position.x;
            var b = y.transform.position.x;
            return a.CompareTo ( b );
        } );

        platformCount = grounds.Length;
        for ( int i = 0; i < platformCount; i++ )
        {
            grounds[i].groundID = i;
        }

        // Set up character unlock
        int skins = PlayerController.instance.skinInfo.Length;
        for (int i = 0; i < skins; i++)
        {
            if (PlayerController.instance.skinInfo[i].name.Equals(characterUnlock))
            {
                characterUnlockID = i;
                break;
            }
        }

        UIHandler.instance.SetGameUI ( UIChallengeScoreUpdater.inst.gameObject );
        GameController.currentState = GameStates.PLAYING;
        UIHandler.instance.UpdateUI ();

        UIChallengeScoreUpdater.inst.SetTotalPlatforms(platformCount);
        UIChallengeScoreUpdater.inst.UpdateText(0);

        // Update indexes 0 and 1, so at least two PlayerObjects must exist.
        players = FindObjectsOfType<PlayerObject>();

        UnityEngine.SceneManagement.SceneManager.activeSceneChanged += OnReload;
}

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (players[0].myLastBlock == platformCount - 1 && players[1].myLastBlock == platformCount - 1 && !complete)
        {
            GiveReward();
            complete = true;
            // Children are detached before the object is destroyed, so they stay in the scene.
            transform.DetachChildren ();
            Destroy ( gameObject );
        }
    }

    /// <summary>
    /// Guarded by complete; unlike the Update path, it also reports analytics and sets
    /// inChallengeMode.
    /// </summary>
    public void Win()
    {
        if ( complete == false ) {
            GiveReward ();
            complete = true;
            AnalyticManager.inst.CompleteChallengeLevel ( challengeType, levelID );
            GameController.instance.inChallengeMode = true;
            Destroy ( gameObject );
        }
    }

    public void GiveReward()
    {
        // Capitalizes the enum name and adds "Challenge"; christmas gives "ChristmasChallenge". A
        // missing key reads as level 1.
        string PrefKey = char.ToUpper ( challengeType.ToString () [ 0 ] ) + challengeType.ToString ().Substring ( 1 ) + "Challenge";
        // Only the level currently unlocked in prefs grants the reward; any other levelID goes to
        // the else branch.
        if ( PlayerPrefs.GetInt ( PrefKey, 1 ) == levelID ) {
            // Give reward character
            GameSkin gs = PlayerController.instance.skinInfo[characterUnlockID];
            AdventRewardMeshSpawner.instances[challengeType].SetObjectsToSpawn ( gs.player1Model, gs.player2Model, gs.name );
            string CharKey = gs.name;
            SkinManager.UnlockChar(CharKey);

            AnalyticManager.inst.UnlockCharacterEvent ( CharKey );

            switch ( challengeType ) {
                case challengeTypes.christmas:
                    UIHandler.instance.AdventReward_UI.SetActive ( true );
                    break;
                case challengeTypes.kitten:
                    UIHandler.instance.KittenReward_UI.SetActive ( true );
                    break;

                default:
                    break;
            }
            AdventRewardMeshSpawner.instances[challengeType].SetupEquipNowButton(characterUnlockID);
            SkinManager.SavePurchases();
            EnterChallengeLevel.ShouldShowOnReload = true;

            if ( PlayerPrefs.GetInt ( PrefKey, 1 ) == levelID )
            {
                // Stores the next level, so finishing levelID 3 sets the key to 4.
                PlayerPrefs.SetInt ( PrefKey, levelID + 1 );
                EnterChallengeLevel.ShouldPlayUnlockAnim[challengeType] = true;
            }
        }
        else
        {
            EnterChallengeLevel.ShouldShowOnReload = true;
            // Setting quitting stops OnReload from respawning the prefab after Die.
            quitting = true;
            GameController.instance.Die ();
        }
    }
    
    public int GetPlatformCount()
    {
        return platformCount;

    }
}
