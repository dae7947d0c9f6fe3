using UnityEngine;

public class JackpotBonus : MonoBehaviour
{
    public static JackpotBonus inst;

    // Set by the end-of-round screen once it has shown the cross-promo icon, so it isn't shown again.
    public bool blocker;

    // One instance outlives the scene reloads, so the blocker holds for the whole session; the copy
    // in a reloaded scene removes itself.
    void Awake()
    {
        if (inst != null && inst != this)
        {
            Destroy(gameObject);
            return;
        }
        inst = this;
        DontDestroyOnLoad(gameObject);
    }
}
