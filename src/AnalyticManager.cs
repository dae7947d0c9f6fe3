using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Sends the game's custom analytics events.
/// </summary>
public class AnalyticManager : MonoBehaviour
{
    public static AnalyticManager inst;

    void Awake()
    {
        inst = this;
    }

    public void CompleteChallengeLevel(challengeTypes type, int levelID)
    {
        Analytics.CustomEvent("CompleteChallengeLevel", new Dictionary<string, object> { { "challenge", type.ToString() }, { "levelID", levelID } });
    }

    public void UnlockCharacterEvent(string name)
    {
        Analytics.CustomEvent("UnlockCharacter", new Dictionary<string, object> { { "character", name } });
    }

    public void TrackAdWatched(string placement)
    {
        Analytics.CustomEvent("AdWatched", new Dictionary<string, object> { { "placement", placement } });
    }

    public void PlayerDeathEvent()
    {
        Analytics.CustomEvent("PlayerDeath", new Dictionary<string, object> { { "score", PlayerController.instance.score }, { "roundsPlayed", GameController.totalRoundsPlayed } });
    }
}
