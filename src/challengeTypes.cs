/// <summary>
/// The challenges; the values start at 1 (EnterChallengeLevel.Init fills 1 and 2).
/// </summary>
public enum challengeTypes
{
    christmas = 1,
    kitten = 2
}
