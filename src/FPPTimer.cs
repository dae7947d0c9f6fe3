/*
 * Counts down 48 hours from the saved "FPPTime" start, a Unix time in seconds written by FPPUI. It
 * shows hh:mm:ss each frame and hides its parent when secondsLeft % 60 is negative, which C# gives
 * only for a negative secondsLeft.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPPTimer : MonoBehaviour
{
    private int FPPTimerStart;
    private Text timerText;
    private int totalSeconds;
    private Transform myTransform;
    private void Start()
    {
        timerText = GetComponent<Text>();
        totalSeconds = (60 * 60) * 48; //48only
        myTransform = transform;
    }

    private void OnEnable()
    {
        // Re-read on each enable so a start time just written by FPPUI.OnEnable is picked up.
        FPPTimerStart = PlayerPrefs.GetInt("FPPTime");
    }

    private void Update()
    {
        int now = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1).ToUniversalTime()).TotalSeconds;
        int elapsedSeconds = now - FPPTimerStart;
        int secondsLeft = totalSeconds - elapsedSeconds;

        if (secondsLeft % 60 < -0.1f)
        {
            myTransform.parent.gameObject.SetActive(false);
        }
        else
        {
            // Integer division already floors; e.g. 3725 seconds left shows 01:02:05.
            timerText.text = Mathf.Floor(secondsLeft / 60 / 60).ToString("00") + ":" +
                (Mathf.Floor(secondsLeft / 60) % 60).ToString("00") + ":" +
                (secondsLeft % 60).ToString("00");
        }
    }
}
