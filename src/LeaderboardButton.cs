/*
 * Hooks the Button on this GameObject so each click asks the shared GameCenterHandler instance to
 * show the leaderboard.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using SocialPlatforms = UnityEngine.SocialPlatforms;

public class LeaderboardButton : MonoBehaviour {

    private void Awake()
    {
        this.GetComponent<Button>().onClick.AddListener(delegate
        {
            GameCenterHandler.inst.ShowLeaderBoard();
        });
    }

}
