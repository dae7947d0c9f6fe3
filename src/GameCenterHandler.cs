/*
 * Signs the player into Google Play Games through Unity's Social API and opens its leaderboard.
 * The first handler becomes the shared inst. The static init flag makes configuration, activation
 * and sign-in run a single time per app run, even when scenes reload and new handlers start.
 * ShowLeaderBoard signs in first when the user is not yet authenticated.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

public class GameCenterHandler : MonoBehaviour
{
    public static GameCenterHandler inst = null;
    private static bool init = false;

    void Awake()
    {
        if (inst == null)
        {
            inst = this;
        }
        else
        {
            // Removes only this component, not its GameObject.
            Destroy(this);
        }


    }

    void Start()
    {
        if (!init)
        {
            init = true;
            // Default configuration; the platform is initialised and activated before Social calls
            // so they go to Play Games.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;

            PlayGamesPlatform.Activate();

            Debug.Log("About to auth");
            // The sign-in result arrives later through the callback, which only logs it.
            Social.localUser.Authenticate((bool success) => ProcessAuthentication(success));

            Debug.Log("Attempting initialisation");
        }

    }

    void ProcessAuthentication(bool success)
    {
        if(success)
        {
            Debug.Log("Authentication successful");
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }

    void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        if(achievements.Length == 0)
        {
            Debug.Log("Error: no achievements found");
        }
        else
        {
            Debug.Log("Got " + achievements.Length + " achievements");
        }

        // Reports 100 percent for this achievement whatever the loaded list held, even when it was
        // empty.
        Social.ReportProgress("Achievement01", 100.0f, result =>
        {
            if(result)
            {
                Debug.Log("Successfully reported achievement progress");
            }
            else
            {
                Debug.Log("Failed to report achievement");
            }
        });
    }

    public void ShowLeaderBoard()
    {
        if (!Social.localUser.authenticated)
        {
            // Sign-in answers later, so the leaderboard shows from its callback.
            Social.localUser.Authenticate((bool success) =>
            {
                ProcessAuthentication(success);
                if (success) PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
            });
        }
        else
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
        }
    }

}
