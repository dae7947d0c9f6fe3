/*
 * Fills the info panel's header and body text with a trophy's emoji name and unlock text.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmojiTrophyInfo : MonoBehaviour
{
    [SerializeField] Text header;
    [SerializeField] Text info;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Init(string _name, string _infoText)
    {
        header.text = _name;
        info.text = _infoText;
    }

}
