/*
 * Activates the serialized emojiPopup GameObject whenever OnPress is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenEmojiPopup : MonoBehaviour {

    [SerializeField]
    private GameObject emojiPopup;
    void Start () {
		
	}
	
	void Update () {
		
	}

    public void OnPress() {
        emojiPopup.SetActive(true);
    }
}
