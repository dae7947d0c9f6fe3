/*
 * Makes a trophy button that is enabled only for unlocked emoji and that, when pressed, opens the
 * shared info panel with this trophy's name and unlock text.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmojiTrophy : MonoBehaviour
{
    [SerializeField] EmojiTrophyInfo infoPanel;

    public string emojiName;

    [SerializeField] string unlockText;

    Button button;
    bool initialised;

    void Awake()
    {
        if (!initialised)
        {
            Init();
        }
    }

    void Init()
    {
        initialised = true;
        button = GetComponent<Button>();
        button.onClick.AddListener(() => { OnPress(); });
    }

    void Update()
    {

    }

    public void Check(bool _unlocked)
    {
        // Check may run before Awake, so either path initialises, and the flag keeps the click
        // listener from being added twice.
        if (!initialised)
        {
            Init();
        }
        button.interactable = _unlocked;
    }

    public void OnPress()
    {
        infoPanel.gameObject.SetActive(true);
        infoPanel.Init(emojiName, unlockText);
    }
}
