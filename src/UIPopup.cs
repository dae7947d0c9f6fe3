using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scene's message popup with one button. This object stays active; panel is shown and hidden.
/// </summary>
public class UIPopup : MonoBehaviour
{
    private static UIPopup instance;

    public GameObject panel;
    public Text messageText;
    public Button button;
    public Text buttonText;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shows the text, "##" replaced by EndOfRound.valRemaining; the button runs the action, if any,
    /// and closes the popup.
    /// </summary>
    public static void DisplayTextSingleButton(string text, string buttonText, UnityAction action = null)
    {
        instance.panel.SetActive(true);
        instance.messageText.text = text.Replace("##", EndOfRound.valRemaining.ToString());
        instance.buttonText.text = buttonText;
        instance.button.onClick.RemoveAllListeners();
        instance.button.onClick.AddListener(() =>
        {
            if (action != null)
                action();
            Close();
        });
    }

    public static void Close()
    {
        instance.panel.SetActive(false);
    }
}
