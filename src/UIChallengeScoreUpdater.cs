using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The challenge level's score UI: the platforms reached out of the level's, e.g. "3/8".
/// </summary>
public class UIChallengeScoreUpdater : MonoBehaviour
{
    public static UIChallengeScoreUpdater inst;

    public Text scoreText;
    private int totalPlatforms;

    void Awake()
    {
        inst = this;
    }

    public void SetTotalPlatforms(int total)
    {
        totalPlatforms = total;
    }

    // groundID 0 is the start platform, so it counts as the first reached and the last platform
    // (totalPlatforms - 1) shows the full count.
    public void UpdateText(int groundID)
    {
        scoreText.text = (groundID + 1) + "/" + totalPlatforms;
    }
}
