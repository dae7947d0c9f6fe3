using UnityEngine;

/// <summary>
/// Shows the panels of the current game state and quits on the back key that no screen used.
/// </summary>
public class UIHandler : MonoBehaviour
{
    public static UIHandler instance;
    /// <summary>
    /// Set by a screen that used Escape this frame; cleared in LateUpdate.
    /// </summary>
    public static bool ESCConsumed;

    // State panels, shown and hidden by UpdateUI.
    public GameObject mainMenu;
    public GameObject gameUI;
    public GameObject endOfRound;
    public GameObject characterSelect;

    // Popups and reward screens, opened by the code that needs them.
    public GameObject FPPPopup;
    public GameObject rateMePopup;
    public GameObject FPP_SOR_Button;
    public GameObject Reward_UI;
    public GameObject AdventUI;
    public GameObject KittenUI;
    public GameObject AdventReward_UI;
    public GameObject KittenReward_UI;
    public GameObject AdventUnlockPopup;
    public GameObject AdventSkipUI;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateUI();
    }

    void LateUpdate()
    {
        // Runs after the screens' Update, so they can consume the key first.
        if (Input.GetKeyDown(KeyCode.Escape) && !ESCConsumed)
        {
            Application.Quit();
        }
        ESCConsumed = false;
    }

    public void UpdateUI()
    {
        GameStates state = GameController.currentState;
        mainMenu.SetActive(state == GameStates.MAIN_MENU);
        gameUI.SetActive(state == GameStates.SOR || state == GameStates.PLAYING || state == GameStates.EOR);
        endOfRound.SetActive(state == GameStates.EOR);
        characterSelect.SetActive(state == GameStates.CHARSELECT);
    }

    /// <summary>
    /// Replaces the in-game UI (challenge levels bring their own), hiding the old one.
    /// </summary>
    public void SetGameUI(GameObject ui)
    {
        if (gameUI && gameUI != ui)
        {
            gameUI.SetActive(false);
        }
        gameUI = ui;
    }

    public void PopupFPP()
    {
        FPPPopup.SetActive(true);
    }

    public void RateMePopup()
    {
        rateMePopup.SetActive(true);
    }

    public void OpenCharacterSelect()
    {
        GameController.instance.SetGameStateCharacterSelect();
        UpdateUI();
    }

    /// <summary>
    /// The main menu's play button: starts a round, which waits for the first touch.
    /// </summary>
    public void PlayButton()
    {
        GameController.currentState = GameStates.SOR;
        UpdateUI();
    }
}
