using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the two players, the round's score and coins, and the skins with the pools of those
/// still locked.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;
    /// <summary>
    /// Static so the chosen skin survives the scene reload.
    /// </summary>
    public static int currentSkin = 0;

    public PlayerObject[] Players = new PlayerObject[2];
    public float ropeLen;
    public int score;
    public int coinsCollectedThisRound;
    public GameSkin[] skinInfo;

    [HideInInspector]
    public bool pullFrame;

    // Indexes into skinInfo of the skins not unlocked yet, by rarity.
    [HideInInspector]
    public List<int> commons = new List<int>();
    [HideInInspector]
    public List<int> uncommons = new List<int>();
    [HideInInspector]
    public List<int> rares = new List<int>();
    [HideInInspector]
    public List<int> epics = new List<int>();

    private void Awake()
    {
        instance = this;

        // Skin 0 is the players' own from the start, so it is in no pool. The pools follow RarityLevel's order.
        List<int>[] pools = { commons, uncommons, rares, epics };
        for (int i = 1; i < skinInfo.Length; i++)
        {
            if (!SkinManager.unlockedCharacters.Contains(skinInfo[i].name))
                pools[(int)skinInfo[i].rarity].Add(i);
        }
    }

    void Start()
    {
        // The players of a reloaded scene put on the skin chosen before the reload.
        if (currentSkin != 0)
        {
            Players[0].SwapSkin();
            Players[1].SwapSkin();
        }
    }

    void FixedUpdate()
    {
        // The rope pulls in a step where the players are further apart than its length.
        pullFrame = Vector2.Distance(Players[0].transform.position, Players[1].transform.position) > ropeLen;
    }

    /// <summary>
    /// Saves the score as the high score where it beats it, then resets both players.
    /// </summary>
    public void ResetPlayers()
    {
        if (score > PlayerPrefs.GetInt("HighScore"))
        {
            PlayerPrefs.SetInt("HighScore", score);
        }

        Players[0].Reset();
        Players[1].Reset();
    }

    public void SetSkin(int skinID)
    {
        currentSkin = skinID;
        Players[0].SwapSkin();
        Players[1].SwapSkin();
    }

    public GameSkin GetCurrentSkinInfo()
    {
        return skinInfo[currentSkin];
    }
}
