using UnityEngine;

/// <summary>
/// The coin counter's icon; GameController plays its Pop state when the coins change.
/// </summary>
public class CoinAnimation : MonoBehaviour
{
    public static Animator m_anim;

    private void Awake()
    {
        m_anim = GetComponent<Animator>();
    }
}
