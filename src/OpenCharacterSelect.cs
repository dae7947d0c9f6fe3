/*
 * Forwards a press to UIHandler.instance to open character select.
 */
using UnityEngine;

public class OpenCharacterSelect : MonoBehaviour {

    public void ButtonPress()
    {
        UIHandler.instance.OpenCharacterSelect();
    }
}
