using UnityEngine;

/// <summary>
/// The jackpot wheel: its multiples, one of which JackPot draws for a spin.
/// </summary>
public class Jackpot : MonoBehaviour
{
    public static Jackpot instance;

    public JackpotMultiple[] jackpotMultiples;

    void Awake()
    {
        instance = this;
    }

    // Every multiple is equally likely.
    public static float JackPot()
    {
        return instance.jackpotMultiples[Random.Range(0, instance.jackpotMultiples.Length)].jackPotMultiplier;
    }
}
