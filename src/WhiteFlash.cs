using UnityEngine;

/// <summary>
/// The full-screen white flash on death; needs an Animator with a state named Flash.
/// </summary>
public class WhiteFlash : MonoBehaviour
{
    public static WhiteFlash instance;

    private Animator m_anim;

    private void Awake()
    {
        instance = this;
        m_anim = GetComponent<Animator>();
    }

    public void Flash()
    {
        m_anim.Play("Flash");
    }
}
