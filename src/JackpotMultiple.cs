/// <summary>
/// One slot of the jackpot wheel.
/// </summary>
[System.Serializable]
public class JackpotMultiple
{
    public float jackPotMultiplier;
}
