using UnityEngine;

/// <summary>
/// The rope between the players; its segments are its children.
/// </summary>
public class Rope : MonoBehaviour
{
    public static Rope instance;

    private void Awake()
    {
        instance = this;
    }

    public void HideRope()
    {
        gameObject.SetActive(false);
    }
}
