using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The names of the unlocked characters, kept in PlayerPrefs as names joined by '+'.
/// </summary>
public static class SkinManager
{
    private static List<string> unlocked;

    /// <summary>
    /// Read from PlayerPrefs on first use; unlocks are appended, so the last entry is the newest.
    /// </summary>
    public static List<string> unlockedCharacters
    {
        get
        {
            if (unlocked == null)
            {
                unlocked = new List<string>();
                string saved = PlayerPrefs.GetString("UnlockedCharacters", string.Empty);
                if (saved != string.Empty)
                    unlocked.AddRange(saved.Split('+'));
            }
            return unlocked;
        }
    }

    public static void UnlockChar(string charName)
    {
        if (!unlockedCharacters.Contains(charName))
        {
            unlocked.Add(charName);
            PlayerPrefs.SetString("UnlockedCharacters", string.Join("+", unlocked));
        }
    }

    public static void SavePurchases()
    {
        PlayerPrefs.Save();
    }
}
