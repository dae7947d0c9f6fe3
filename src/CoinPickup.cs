using UnityEngine;

/// <summary>
/// On the platform coin (GameController.PlatformCoin): a player touching it adds one coin and hides
/// it until it is recycled.
/// </summary>
public class CoinPickup : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D col)
    {
        if (!gameObject.activeInHierarchy)
            return;

        if (col.GetComponentInParent<PlayerObject>() != null)
        {
            GameController.instance.CoinParam += 1;
            gameObject.SetActive(false);
        }
    }
}
