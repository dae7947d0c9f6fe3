using UnityEngine;

public class JackpotBonus : MonoBehaviour
{
    public static JackpotBonus inst;

    // Set by the end-of-round screen once it has shown the cross-promo icon, so it isn't shown again.
    public bool blocker;

    void Awake()
    {
        inst = this;
    }
}
