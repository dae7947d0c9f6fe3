using UnityEngine;

/// <summary>
/// The high-score flag; once active it pulses the _Flash value of its materials.
/// </summary>
public class flagflash : MonoBehaviour
{
    public bool active;
    public float flashSpeed = 2f;

    private Renderer[] renderers;

    void Start()
    {
        renderers = GetComponentsInChildren<Renderer>();
    }

    void Update()
    {
        if (!active)
            return;

        // Goes from 0 to 1 and back flashSpeed times a second.
        float flash = Mathf.PingPong(Time.time * flashSpeed * 2, 1);
        foreach (Renderer renderer in renderers)
        {
            foreach (Material mat in renderer.materials)
            {
                mat.SetFloat("_Flash", flash);
            }
        }
    }
}
