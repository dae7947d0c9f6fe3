/*
 * Shows emoji bubbles above a player, looking up each sprite by name from the inspector list.
 * DrawEmojis shows a name once per scene, tracked in the static allCollectedEmoji set, while
 * DrawEmojisRepeatable shows it on every call. When CanAddEmoji refuses, either method parks the
 * name in EmojiQueue and a coroutine retries it. Each new bubble fades the previous one, and
 * bubbles are reused through a RecycleStack. SaveEmojis merges the shown names into the list
 * stored in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


[System.Serializable]
public class Emoji
{
    public string name;
    public Sprite emojiSprite;
}

public class EmojiHandler : MonoBehaviour
{
    [SerializeField] Emoji[] emojis;
    public Dictionary<string, Sprite> emojiDictionary = new Dictionary<string, Sprite>();

    public Image emojiUIObject;

    [SerializeField] float currentIdleTime, idleTime = 20f;
    [SerializeField] string[] idleEmojis;

    [SerializeField] GameObject emojiBubblePrefab;
    RecycleStack emojiBubbles;

    EmojiPopup activeEmoji;

    List<string> EmojiQueue = new List<string>();

    void Awake()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void Start()
    {
        for (int i = 0; i < emojis.Length; i++)
        {
            // Dictionary.Add throws on a repeated name, so each entry in emojis needs a distinct
            // name.
            emojiDictionary.Add(emojis[i].name, emojis[i].emojiSprite);
        }

        // This is the float overload of Random.Range, so a base of 20 becomes a threshold
        // somewhere between 20 and 40 seconds.
        idleTime += UnityEngine.Random.Range(0, idleTime);

        emojiBubbles = new RecycleStack();
    }

    public void DrawEmojis(string EmojiToPass, EmojiHandler otherPlayer = null)
    {
        // A reaction shows once a scene; the collected names are cleared on scene load.
        if (allCollectedEmoji.Contains(EmojiToPass) || !emojiDictionary.ContainsKey(EmojiToPass))
        {
            return;
        }
        if (!CanAddEmoji())
        {
            QueueEmoji(EmojiToPass, DrawEmojiWhenAvailable(EmojiToPass, otherPlayer));
            return;
        }
        allCollectedEmoji.Add(EmojiToPass);
        ShowEmoji(EmojiToPass, otherPlayer);
    }
    public void DrawEmojisRepeatable(string EmojiToPass, EmojiHandler otherPlayer = null)
    {
        // Shows on every call and collects nothing.
        if (!CanAddEmoji())
        {
            QueueEmoji(EmojiToPass, DrawEmojiWhenAvailableRepeatable(EmojiToPass, otherPlayer));
            return;
        }
        ShowEmoji(EmojiToPass, otherPlayer);
    }
    void QueueEmoji(string EmojiToPass, IEnumerator drawWhenAvailable)
    {
        // A name that is already waiting is not queued again, so at most one retry coroutine runs
        // per name.
        if (!EmojiQueue.Contains(EmojiToPass))
        {
            EmojiQueue.Add(EmojiToPass);
            StartCoroutine(drawWhenAvailable);
        }
    }
    void ShowEmoji(string EmojiToPass, EmojiHandler otherPlayer)
    {
        Sprite sprite;
        if (emojiDictionary.TryGetValue(EmojiToPass, out sprite))
        {
            CreateEmoji(sprite);
        }
        // A shared reaction shows above the other player too, with that player's sprite.
        if (otherPlayer != null && otherPlayer.emojiDictionary.TryGetValue(EmojiToPass, out sprite))
        {
            otherPlayer.CreateEmoji(sprite);
        }
    }
    IEnumerator DrawEmojiWhenAvailable(string EmojisToPass, EmojiHandler otherPlayer = null)
    {
        // Waits at least one frame before checking, then removes every queued copy of the name
        // before drawing it.
        yield return null;
        while (!CanAddEmoji())
        {
            yield return null;
        }
        EmojiQueue.RemoveAll(x => x.Equals(EmojisToPass));

        DrawEmojis(EmojisToPass, otherPlayer);
    }
    IEnumerator DrawEmojiWhenAvailableRepeatable(string EmojisToPass, EmojiHandler otherPlayer = null)
    {
        yield return null;
        while (!CanAddEmoji())
        {
            yield return null;
        }
        EmojiQueue.RemoveAll(x => x.Equals(EmojisToPass));

        DrawEmojisRepeatable(EmojisToPass, otherPlayer);
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        allCollectedEmoji.Clear();
    }

    /// <summary>
    /// Static, so every handler shares it: a name shown above one player counts as shown for all
    /// players until the next scene load.
    /// </summary>
    static HashSet<string> allCollectedEmoji = new HashSet<string>();
    void Update()
    {
        currentIdleTime += Time.deltaTime;
        if (currentIdleTime > idleTime)
        {
            // After idleTime seconds with no click or touch, each frame has a one-in-a-hundred
            // chance to show a random idle emoji; the second call fades the '...' bubble at once.
            if (UnityEngine.Random.Range(0, 100) == 1)
            {
                DrawEmojisRepeatable("...");
                int temp = UnityEngine.Random.Range(0, idleEmojis.Length);
                DrawEmojisRepeatable(idleEmojis[temp]);
            }
        }
        if (currentIdleTime > idleTime - 5)
        {
        }
        if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
        {
            currentIdleTime = 0;
        }
        if (Input.GetKeyDown(KeyCode.T))
        {
            DrawEmojisRepeatable("MoneyBag");
        }

    }

    bool CanAddEmoji()
    {
        return true;
    }

    void CreateEmoji(Sprite _sprite)
    {
        // Only one bubble is active per handler: the current one is faded before a new one takes
        // its place.
        if (activeEmoji)
        {
            activeEmoji.FadeOut();
        }
        GameObject temp = emojiBubbles.RetrieveOrCreate(emojiBubblePrefab);

        activeEmoji = temp.GetComponent<EmojiPopup>();
        activeEmoji.Init(_sprite, this);
    }

    public void ReturnEmojiToStack(GameObject _popup)
    {
        // Cleared only if the returned bubble is still the active one, so returning an older,
        // faded bubble keeps the newer one tracked.
        if (_popup == activeEmoji.gameObject)
        {
            activeEmoji = null;
        }
        emojiBubbles.Recycle(_popup);
    }

    public void SaveEmojis()
    {
        string emojiString = PlayerPrefs.GetString("EmojiUnlocked", string.Empty);
        // The trailing '+' is trimmed before splitting; an empty stored string still splits into
        // one empty name, which is merged like any other.
        emojiString = emojiString.TrimEnd('+');
        string[] savedEmoji = emojiString.Split('+');
        int n = savedEmoji.Length;

        for (int i = 0; i < n; i++)
        {
            if (!allCollectedEmoji.Contains(savedEmoji[i]))
            {
                allCollectedEmoji.Add(savedEmoji[i]);
            }
        }

        string newEmojiString = string.Empty;
        n = allCollectedEmoji.Count;
        // Rewrites the whole list in the set's enumeration order; for example, stored 'A+B' and
        // the set {B, C} give all three names joined by '+'.
        foreach (var item in allCollectedEmoji)
        {
            newEmojiString = newEmojiString + item + "+";
        }
        newEmojiString = newEmojiString.TrimEnd('+');

        PlayerPrefs.SetString("EmojiUnlocked", newEmojiString);
        PlayerPrefs.Save();
    }
}
