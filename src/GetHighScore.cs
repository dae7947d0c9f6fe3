/*
 * Shows the saved high score, read again each time the text is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetHighScore : MonoBehaviour
{
    void OnEnable()
    {
        GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore").ToString();
    }
}
