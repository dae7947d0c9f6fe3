/*
 * Each time the panel is enabled, rebuilds the static unlockedEmoji list from the '+'-separated
 * EmojiUnlocked entry in PlayerPrefs. It then enables each trophy whose emoji name appears in that
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmojiTrophyPanel : MonoBehaviour
{
    [SerializeField] EmojiTrophy[] trophies;

    public static List<string> unlockedEmoji;

    void OnEnable()
    {
        // The list is cleared rather than reallocated, so after each enable it holds just the
        // freshly loaded names.
        if (unlockedEmoji == null)
        {
            unlockedEmoji = new List<string>();
        }
        else
        {
            unlockedEmoji.Clear();
        }
        string emojiString = PlayerPrefs.GetString("EmojiUnlocked", string.Empty);
        emojiString = emojiString.TrimEnd('+');
        string[] savedEmoji = emojiString.Split('+');
        for (int i = 0, n = savedEmoji.Length; i < n; i++)
        {
            unlockedEmoji.Add(savedEmoji[i]);
        }

        for (int j = 0; j < trophies.Length; j++)
        {
            trophies[j].Check(unlockedEmoji.Contains(trophies[j].emojiName));
        }
    }

    void Update()
    {

    }

}
