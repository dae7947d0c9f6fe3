/// <summary>
/// The round's states, in the order a round passes through them; CHARSELECT is the character
/// select screen.
/// </summary>
public enum GameStates
{
    MAIN_MENU,
    SOR,
    PLAYING,
    EOR,
    CHARSELECT
}

/// <summary>
/// Skin rarities; EndOfRound casts an index to this, so the order must stay.
/// </summary>
public enum RarityLevel
{
    COMMON,
    UNCOMMON,
    RARE,
    EPIC
}

/// <summary>
/// How a platform behaves once it has been scored.
/// </summary>
public enum groundType
{
    NORMAL,
    FALLING,
    TIPPING
}

/// <summary>
/// One value for each KitObjects array, in the same order.
/// </summary>
public enum PlatformType
{
    SMALL,
    MEDIUM,
    LARGE,
    EXTRA_LARGE,
    LONG_SLOPED,
    SLOPED,
    TILTING,
    FALLING
}
