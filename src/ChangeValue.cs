/*
 * Keeps a Slider and/or an InputField on the same GameObject filled from a float PlayerPrefs key
 * at start, and lets either setter update both controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeValue : MonoBehaviour
{
    Slider m_slider;
    InputField m_input;
    public string pref;

    // Start is called before the first frame update
    void Start()
    {
        m_slider = GetComponent<Slider> ();
        m_input = GetComponent<InputField> ();

        float val = PlayerPrefs.GetFloat ( pref );

        if ( m_slider != null ) {
            // A stored 0, which is also what GetFloat returns for a missing key, keeps the
            // inspector value.
            m_slider.value = val != 0 ? val : m_slider.value;
        }

        if ( m_input != null ) {
            m_input.text = val != 0 ? val.ToString () : m_input.text;
        }
    }

    public void SetValue ( string val )
    {
        float parsed;
        // The slider changes only when the text parses as a float, but the input text is set
        // either way.
        if ( m_slider != null && float.TryParse ( val, out parsed ) ) {
            m_slider.value = parsed;
        }

        if ( m_input != null ) {
            m_input.text = val;
        }
    }

    /// <summary>
    /// Neither overload writes to PlayerPrefs; pref is only read in Start.
    /// </summary>
    public void SetValue ( float val )
    {
        if ( m_input != null ) {
            m_input.text = val.ToString ();
        }

        if ( m_slider != null ) {
            m_slider.value = val;
        }
    }
}
